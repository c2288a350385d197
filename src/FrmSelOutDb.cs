/*
 * Collects connection settings in the embedded DbcInfo control, opens a geodatabase workspace from
 * them, and can list feature datasets for the user to pick. The open workspace is cached in
 * m_pConnWork. GetWorkspace and LoadDbFeatureDataset reuse it, while the test and OK buttons
 * reopen it through OpenDatabase. Any change to the connection type or connection info goes
 * through ClearSetting, which unchecks the dataset box and closes the workspace.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
	public partial class FrmSelOutDb : Form
	{
		#region 变量

		/// <summary>
		/// Null until OpenDatabase succeeds; OpenDatabase resets it to null before each attempt.
		/// </summary>
		private IWorkspace m_pConnWork = null;

		#endregion

		#region 函数

		public FrmSelOutDb()
		{
			InitializeComponent();
		}

		public FrmSelOutDb(string sText) : this()
		{
			if (sText != null)
				Text = sText;
		}

		/// <summary>
		/// 返回打开的工作区对象
		/// </summary>
		/// <returns></returns>
		public IWorkspace GetWorkspace()
		{
			// Opens lazily, so this still returns null when the input is invalid or the open
			// fails.
			if (m_pConnWork == null)
				OpenDatabase();
			return m_pConnWork;
		}

		/// <summary>
		/// 返回选定的数据集名（数据库模式下有效）
		/// </summary>
		/// <returns></returns>
		public string GetFeatureDataset()
		{
			if (chkFeatDset.Checked)
				return cmbFeatDset.Text;
			else
				return string.Empty;
		}

		/// <summary>
		/// 是否显示数据集选择框
		/// </summary>
		public bool ShowFeatureDataset
		{
			set 
			{ 
				// Unchecking first raises CheckedChanged when the box was checked, and that
				// handler hides the combo.
				chkFeatDset.Checked = false;
				chkFeatDset.Visible = value;
			}
		}

		public int SelDbType
		{
			set
			{
				// Bit 1 enables Access and bit 2 enables Oracle and SQL Server, so 3 enables all
				// three; 0, or a value such as 4 with neither bit set, falls back to ALL.
				int type = 0;
				if ((value & 1) != 0)
					type |= (int)ValidDatabaseType.ACCESS;
				if ((value & 2) != 0)
				{
					type |= (int)ValidDatabaseType.ORACLE;
					type |= (int)ValidDatabaseType.SQLSERVER;
				}
				if (type == 0)
					type = (int)ValidDatabaseType.ALL;
				dbcInfo1.ValidDbType = type;
			}
		}

		#endregion

		#region 事件

		/// <summary>
		/// 打开/取消数据集选择列表
		/// </summary>
		private void chkFeatDset_CheckedChanged(object sender, EventArgs e)
		{
			WinHelper.SetFormCursor(this, true);
			try
			{
				// A failed load sets Checked back to false, which re-enters this handler in the
				// unchecked state.
				if (chkFeatDset.Checked)
					chkFeatDset.Checked = LoadDbFeatureDataset();
			}
			catch (Exception ee)
			{
				WinHelper.ShowExceptionMsg(ee, 0);
				chkFeatDset.Checked = false;
			}
			cmbFeatDset.Visible = chkFeatDset.Checked;
			WinHelper.SetFormCursor(this, false);
		}

		/// <summary>
		/// 装载要素集名称
		/// </summary>
		/// <returns></returns>
		private bool LoadDbFeatureDataset()
		{
			// The list is rebuilt only when there is no workspace or the list is empty, so an
			// already loaded list is kept.
			if (m_pConnWork == null || cmbFeatDset.Items.Count == 0)
			{
				if (m_pConnWork == null && !OpenDatabase())
					return false;
				cmbFeatDset.Items.Clear();
				IEnumDatasetName pEnumName = m_pConnWork.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
				// 添加默认的无要素集
				cmbFeatDset.Items.Add(Utility.TransDatasetName(null, true));
				IDatasetName pName;
				while ((pName = pEnumName.Next()) != null)
				{
					if (DatasetValid(pName))
						cmbFeatDset.Items.Add(pName.Name);
				}
			}
			return true;
		}

		/// <summary>
		/// 判断一个要素集是否有效，是检查其下是否存在相关图层
		/// </summary>
		/// <param name="pName"></param>
		/// <returns></returns>
		private bool DatasetValid(IDatasetName pName)
		{
			if (pName != null)
			{
				string dbName = MapHelper.NameNoPrefix(pName.Name);
				int nameLen = dbName.Length;
				// Only the first child is examined. It counts when its unprefixed name is longer
				// than the dataset's and starts with it, ignoring case: "XF42" with "XF42DLTB"
				// passes, but an empty dataset fails.
				IDatasetName pSubDsName = pName.SubsetNames.Next();
				if (pSubDsName != null)
				{
					string itemName = MapHelper.NameNoPrefix(pSubDsName.Name);
					if (itemName.Length > nameLen && string.Compare(dbName, itemName.Substring(0, nameLen), true) == 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 打开数据库
		/// </summary>
		/// <returns></returns>
		private bool OpenDatabase()
		{
			// Cleared first so that a validation failure or failed open does not leave the
			// previous workspace to be returned.
			m_pConnWork = null;
			if (!dbcInfo1.InputVaild(true))
				return false;

			string server, instance, database, sUser, sPwd;
			DatabaseType dbType = dbcInfo1.GetConnectionInfo(out server, out instance, out database, out sUser, out sPwd);

			m_pConnWork = WorkspaceManage.openWorkspace(dbType, server, instance, database, sUser, sPwd);

			return (m_pConnWork != null);
		}

		/// <summary>
		/// 连接设置区域的值变化时
		/// </summary>
		private void dbcInfo1_OnDbTypeChanged(DatabaseType dbType)
		{
			// 修改目标数据库时，清空选择的信息
			ClearSetting();
		}

		/// <summary>
		/// 清空信息
		/// </summary>
		private void ClearSetting()
		{
			// Unchecking hides the combo, and closing the workspace forces the next use to reopen
			// with the new settings.
			chkFeatDset.Checked = false;
			WorkspaceManage.closeWorkspace(ref m_pConnWork);
		}

		/// <summary>
		/// 测试数据库连接
		/// </summary>
		private void btnTestConn_Click(object sender, EventArgs e)
		{
			WinHelper.SetFormCursor(this, true);
			try
			{
				// On success the workspace stays open in m_pConnWork for later reuse.
				if (OpenDatabase())
					WinHelper.ShowMessage("成功连接到数据库");
			}
			catch (Exception ee)
			{
				MessageBox.Show("连接失败。返回错误信息：\n\n" + ee.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			WinHelper.SetFormCursor(this, false);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			WinHelper.SetFormCursor(this, true);
			try
			{
				if (OpenDatabase())
				{
					// When the open fails without an exception, the dialog stays open.
					DialogResult = DialogResult.OK;
					this.Close();
				}
			}
			catch (Exception ee)
			{
				WinHelper.ShowExceptionMsg(ee, 0);
			}
			WinHelper.SetFormCursor(this, false);
		}

		private void dbcInfo1_OnDbConnInfoChanged(DbcInfo.DbConnInfoItem dbcItem)
		{
			ClearSetting();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The button's DialogResult.Cancel closes the form after this runs.
			if (m_pConnWork != null)
				WorkspaceManage.closeWorkspace(ref m_pConnWork);
		}

		#endregion
	}
}

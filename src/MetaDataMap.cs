/*
 * Wraps metadata records for map data and removes the data those records point to in an attached
 * geodatabase. MetaDataMap resolves tables by the record's SJJMC prefix and, depending on the
 * record type, either deletes rows matching the record's XZQDM and sheet number (Fenfu types) or
 * drops whole datasets (Wufeng types). Four subclasses each bind to one MetaInfoType, load their
 * record through MetaDataManagement by OID, by keys or from a given item, and read the key values
 * from their own field names. MetaDataAttachDb loads, saves and deletes rows of the
 * attached-database table and opens the workspace a row describes; the removal methods reach their
 * target workspace through it.
 */
using System;
using System.Collections;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace MelreRia.CommModule
{
	#region 地图操作元数据

	/// <summary>
	/// Base for the map metadata types; every member works on the inherited metaInfo and treats a
	/// null metaInfo as "nothing loaded", returning null, empty or nothing.
	/// </summary>
	public abstract class MetaDataMap : MetaData
	{
		/// <summary>
		/// Subclasses return string.Empty when no record is loaded or the type has no such key;
		/// removeObjectClassFromFF then stops without deleting anything.
		/// </summary>
		public abstract string getTFH();
		public abstract string getXZQDM();

		/// <summary>
		/// Opens a table in the record's data workspace by prefixing the name with SJJMC; for
		/// example SJJMC "CL" and tableName "X" open "CLX". When SJJMC equals DatasetGlobalFlag no
		/// prefix is used. Returns null when no record is loaded or the workspace is not a feature
		/// workspace.
		/// </summary>
		protected ITable s_getTableFromRow(string tableName)
		{
			if (metaInfo == null)
			{ return null; }

			string strDataSetName = metaInfo.SJJMC;
			if (strDataSetName == DatasetGlobalFlag)
			{ strDataSetName = string.Empty; }

			var ws = metaInfo.DataWorkspace as IFeatureWorkspace;
			if (ws == null)
			{ return null; }

			return ws.OpenTable(strDataSetName + tableName);	// 打开子库要素
		}

		/// <summary>
		/// The cast yields null when the opened table is not a feature class.
		/// </summary>
		protected IFeatureClass s_getFtClassFromRow(string ftClassName)
		{ return s_getTableFromRow(ftClassName) as IFeatureClass; }

        /// <summary>
        /// Deletes each feature the query returns through a recycling cursor, then releases the
        /// cursor even if a delete throws.
        /// </summary>
        static void s_deleteFeaturesByQuery(IFeatureClass fc, IQueryFilter query)
        {
            IFeatureCursor cur = fc.Search(query, true);
            try
            {
                IFeature feature;
                while ((feature = cur.NextFeature()) != null)
                { feature.Delete(); }
            }
            finally
            { if (Marshal.IsComObject(cur)) Marshal.ReleaseComObject(cur); }
        }


		public ITable getTable(string tableName)
		{ return s_getTableFromRow(tableName); }

		public IFeatureClass getFtClass(string ftClassName)
		{ return s_getFtClassFromRow(ftClassName); }

		/// <summary>
		/// Both flags set, so removeObjectClass dispatches on the record type with feature classes
		/// and tables included.
		/// </summary>
		public void removeAllFtClass(LogMessage2 msgLog)
		{ removeObjectClass(true, true, msgLog); }

        /// <summary>
        /// 移除要素类
        /// </summary>
		public void removeObjectClass(bool delFtClass, bool delTable, LogMessage2 msgLog)
		{
			if (metaInfo == null)
			{ return; }

			// Only the four Fenfu and Wufeng types are handled; any other type returns without
			// effect.
			MetaInfoType typeCur = metaInfo.TYPE;
			if (typeCur == MetaInfoType.Fenfu || typeCur == MetaInfoType.SubFenfu)
			{ removeObjectClassFromFF(delFtClass, delTable, msgLog); }
			else if (typeCur == MetaInfoType.Wufeng || typeCur == MetaInfoType.SubWufeng)
			{ removeObjectClassFromWF(delFtClass, delTable, msgLog); }
		}

        /// <summary>
        /// 移除分幅要素类（公共方法）
        /// </summary>
		public void removeObjectClassFromFF(bool delFtClass, bool delTable, LogMessage2 msgLog)
		{ 
			// Removes rows, not datasets: only rows whose SZXZQ and SZTFH match this record are
			// deleted from tables under the SJJMC prefix.
			if ((!delFtClass && !delTable) || metaInfo == null)
			{ return; }

			// A missing SJJMC is treated as corrupt metadata and throws before any workspace is
			// opened.
			string dbName = metaInfo.getValue("SJJMC", string.Empty) as string;
			if (string.IsNullOrEmpty(dbName))
			{ throw new Exception("数据错误：SJJMC字段为空"); }

			MetaDataAttachDb meta = metaInfo.AttachDb;
			meta.getDbLocation();
			// The target is the attached database named by the record, not the record's own
			// workspace.
			IWorkspace metaWs = meta.getWorkspace();

			IQueryFilter queryFilter = new QueryFilterClass();
			string strXzqdm = getXZQDM();
			string strTfh = getTFH();
			// Both keys are required; with either empty the method returns before any edit starts
			// or any progress is logged.
			if (string.IsNullOrEmpty(strXzqdm) || string.IsNullOrEmpty(strTfh))
			{ return; }

			// Single quotes are doubled so the values stay inside the SQL literals; a sheet number
			// A'B becomes 'A''B'.
			queryFilter.WhereClause = string.Format("SZXZQ = '{0}' AND SZTFH = '{1}'", strXzqdm.Replace("'", "''"), strTfh.Replace("'", "''"));

			// An edit session is only opened here when none is running, so a caller's session is
			// left as it is; mgrEdit stays null in that case and nothing is aborted or disposed
			// below.
			WorkspaceEditMgr mgrEdit = null;
			if (!((IWorkspaceEdit)metaWs).IsBeingEdited())
			{ mgrEdit = new WorkspaceEditMgr(metaWs, false); }

			try
			{
				string dbNameUp = dbName.ToUpper();

				IDataset ds = null;
				IEnumDataset ed = null;
				int delCount = 0;

				if (msgLog != null)
				{ msgLog("开始删除", (int)ProcessType.pbsMarquee, null); }

				// 删除要素数据集
				if (delFtClass)
				{
					// Finds the one feature dataset whose unprefixed name equals SJJMC, ignoring
					// case, deletes matching rows from each table subset inside it, then stops
					// searching.
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureDataset);
					while ((ds = ed.Next()) != null)
					{
						string datasetName = MapHelper.NameNoPrefix(ds.BrowseName).ToUpper();
						if (datasetName == dbNameUp)
						{//if DatasetName == dbname, delete it's sub table first
							IFeatureDataset fds = (IFeatureDataset)ds;
							IEnumDataset edSub = fds.Subsets;
							edSub.Reset();
							IDataset dsSub;
							while ((dsSub = edSub.Next()) != null)
							{
								// A subset that is no table, such as a topology, holds no rows to delete.
								if (!(dsSub is ITable))
								{ continue; }

								// delCount is only a running number shown as progress text.
								if (msgLog != null)
								{ msgLog("删除：" + MapHelper.NameNoPrefix(dsSub.BrowseName), (int)ProcessType.pbsNormal, (++delCount).ToString()); }

								(dsSub as ITable).DeleteSearchedRows(queryFilter);
							}

							break;
						}
					}
				}

				//删除要素类
				if (delFtClass)
				{
					// Top-level feature classes match by prefix, so SJJMC "CL" also matches
					// "CL_ANN" and "CLX".
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureClass);
					while ((ds = ed.Next()) != null)
					{
						//删除要素数据集子表要素
						string datasetName = MapHelper.NameNoPrefix(ds.BrowseName).ToUpper();
						if (datasetName.IndexOf(dbNameUp) == 0)
						{
							if (msgLog != null)
							{ msgLog("删除：" + datasetName, (int)ProcessType.pbsNormal, (++delCount).ToString()); }

							(ds as ITable).DeleteSearchedRows(queryFilter);
						}
					}
				}

				if (msgLog != null)
				{ msgLog("删除结束", (int)ProcessType.pbsPermanent, null); }

			}
			catch
			{
				// On any failure the edit opened here is flagged to abort before the finally block
				// disposes the manager, and the exception is rethrown.
				if (mgrEdit != null)
				{ mgrEdit.AbortEdit = true; }

				throw;
			}
			finally
			{
				if (mgrEdit != null)
				{ mgrEdit.Dispose(); }
			}

		}

        /// <summary>
        /// 移除无缝要素类
        /// </summary>
		public void removeObjectClassFromWF(bool delFtClass, bool delTable, LogMessage2 msgLog)
		{ 
			// Unlike the Fenfu variant, this drops whole datasets instead of deleting rows, and
			// opens no edit session.
			if ((!delFtClass && !delTable) || metaInfo == null)
			{ return; }

			string dbName = metaInfo.getValue("SJJMC", string.Empty) as string;
			if (string.IsNullOrEmpty(dbName))
			{ throw new Exception("数据错误：SJJMC字段为空"); }

			MetaDataAttachDb meta = metaInfo.AttachDb;
			meta.getDbLocation();
			IWorkspace metaWs = meta.getWorkspace();

			IDataset ds = null;
			IEnumDataset ed = null;
			int delCount = 0;
			if(msgLog != null)
			{ msgLog("开始删除", (int)ProcessType.pbsMarquee, null); }

			// The global flag means the workspace belongs to this record alone, so every feature
			// dataset, feature class and, with delTable, every table is deleted without any name
			// check.
			if (dbName == DatasetGlobalFlag)
			{
				if (delFtClass)
				{
                    //删除要素数据集
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureDataset);
					while ((ds = ed.Next()) != null)
					{
						if (msgLog != null)
						{ msgLog("删除：" + MapHelper.NameNoPrefix(ds.BrowseName), (int)ProcessType.pbsNormal, (++delCount).ToString()); }

						ds.Delete();
					}

                    //直接删除要素
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureClass);
					while ((ds = ed.Next()) != null)
					{
						if (msgLog != null)
						{ msgLog("删除：" + MapHelper.NameNoPrefix(ds.BrowseName), (int)ProcessType.pbsNormal, (++delCount).ToString()); }

						ds.Delete();
					}
				}

                //直接删除表
				if (delTable)
				{
					ed = metaWs.get_Datasets(esriDatasetType.esriDTTable);
					while ((ds = ed.Next()) != null)
					{
						if (msgLog != null)
						{ msgLog("删除：" + MapHelper.NameNoPrefix(ds.BrowseName), (int)ProcessType.pbsNormal, (++delCount).ToString()); }

						ds.Delete();
					}
				}

			}
			else
			{
				// Otherwise only datasets tied to SJJMC go: the feature dataset with exactly that
				// name, then feature classes and tables whose names start with it.
				string dbNameUp = dbName.ToUpper();

                //删除要素数据集数据集
				if (delFtClass)
				{
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureDataset);
					while ((ds = ed.Next()) != null)
					{
						string datasetName = MapHelper.NameNoPrefix(ds.BrowseName).ToUpper();
						// The comparison is on upper-cased names with any prefix stripped by
						// MapHelper.NameNoPrefix; only the first exact match is deleted.
						if (datasetName == dbNameUp)
						{
							if (msgLog != null)
							{ msgLog("删除：" + datasetName, (int)ProcessType.pbsNormal, (++delCount).ToString()); }

							ds.Delete();
							break;
						}
					}
				}

                //删除数据集子表要素
				if (delFtClass)
				{
                    //要素数据集子要素类似cl,cl_ann
					ed = metaWs.get_Datasets(esriDatasetType.esriDTFeatureClass);
					while ((ds = ed.Next()) != null)
					{
						string datasetName = MapHelper.NameNoPrefix(ds.BrowseName).ToUpper();
						if (datasetName.IndexOf(dbNameUp) == 0)//比如dbNameUp为CL, 则datasetName= CL_ANN也将被删除...
						{
							if (msgLog != null)
							{ msgLog("删除：" + datasetName, (int)ProcessType.pbsNormal, (++delCount).ToString()); }

							ds.Delete();
						}
					}
				}

                //删除表
				if (delTable)
				{
					ed = metaWs.get_Datasets(esriDatasetType.esriDTTable);// 删除Table表
					while ((ds = ed.Next()) != null)
					{
						string datasetName = MapHelper.NameNoPrefix(ds.BrowseName).ToUpper();
						if (datasetName.IndexOf(dbNameUp) == 0)
						{
							if (msgLog != null)
							{ msgLog("删除：" + datasetName, (int)ProcessType.pbsNormal, (++delCount).ToString()); }

							ds.Delete();
						}
					}
				}

			}
			
			// The closing message is only sent when every deletion succeeded; an exception
			// propagates without it.
			if (msgLog != null)
			{ msgLog("删除结束", (int)ProcessType.pbsPermanent, null);}
		}
	}

	#endregion 
	

	#region 无缝子库标准元数据

    /// <summary>
    /// 无缝数据集
    /// </summary>
	public class MetaSubWufengDataset : MetaDataMap
	{
		/// <summary>
		/// Ties this class to SubWufeng records in MetaDataManagement lookups.
		/// </summary>
		private const MetaInfoType DATATYPE = MetaInfoType.SubWufeng;

		public const string FN_XZQDM = "XZQDM";
		public const string FN_ZYZWX = "ZYZWX";// 子图左下X

		public MetaSubWufengDataset(MetaInfoItem metaInfo)
		{ this.metaInfo = metaInfo; }

		public MetaSubWufengDataset(int oid)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid); }

		/// <summary>
		/// Looks the record up by its XZQDM alone; no sheet number applies to this type.
		/// </summary>
		public MetaSubWufengDataset(string xzqdm)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, xzqdm, null); }
        
        /// <summary>
        /// 获取元数据表名
        /// </summary>
        /// <returns> 元数据表名</returns>
		public static string MetaTableName()
		{ return MetaDataManagement.getTableNameFromType(DATATYPE); }

        /// <summary>
        /// 获取元数据表
        /// </summary>
        /// <returns>元数据表 </returns>
		public static ITable MetaTable()
		{ return MetaDataManagement.getMainTableFromType(DATATYPE); }

        /// <summary>
        /// 判断是否有记录
        /// </summary>
        /// <param name="pRow">一行记录</param>
        /// <returns> 后否有元数据</returns>
        public static bool HaveData(IRow pRow)
		{
			// A null row means no record; otherwise the row is wrapped as a SubWufeng item and the
			// inherited HaveData decides.
			if (pRow == null)
			{ return false; }

			MetaSubWufengDataset meta = new MetaSubWufengDataset(new MetaInfoItem(DATATYPE, pRow));
			return meta.HaveData();
		}

        /// <summary>
        /// 判断是否有记录
        /// </summary>
        /// <param name="sXZQDM">行政区代码</param>
        public static bool HaveData(string sXZQDM)
        {
            // The record is found by XZQDM key; the inherited HaveData decides for whatever lookup
            // returns.
            MetaSubWufengDataset meta = new MetaSubWufengDataset(sXZQDM);
            return meta.HaveData();
        }

        /// <summary>
        /// 填充所有的元数据
        /// </summary>
        /// <param name="bEmpty"> 表示空状态</param>
        /// <param name="oCtrlList">显示在视图列表控件上</param>
		public static void FillAllItemToControl(bool bEmpty, Control oCtrlList)
		{
			// With bEmpty true the filter stays null and every record is listed; otherwise only
			// rows with XMAX above ConfHelper.ZeroValue.
			IQueryFilter queryFilter = null;
			if (!bEmpty)
			{
				queryFilter = new QueryFilterClass();
				queryFilter.WhereClause = string.Format("XMAX>{0}", ConfHelper.ZeroValue);
			}

			ITable metaTable = MetaTable();
			// The using block disposes the cursor wrapper once filling ends or a row read throws.
			using (GisCursorWrap curItemList = new GisCursorWrap(metaTable.Search(queryFilter, true)))
			{
				IRow item;
				int sjkbs;
				string xzqdm, mc, sjjmc;

				// Each ListView item shows MC, falling back to XZQDM when MC is empty; Name holds
				// the OID, Tag holds SJKBS, and the last subitem shows the name from
				// Utility.TransDatasetName while its Name keeps the raw SJJMC.
				if (oCtrlList is ListView)
				{
					ListView ctrlListView = oCtrlList as ListView;
					ctrlListView.Items.Clear();
					while ((item = curItemList.Cursor.NextRow()) != null)
					{
						sjkbs = (int)Utility.GetFieldValue(item, "SJKBS", 0);
						sjjmc = Utility.GetFieldValue(item, "SJJMC", string.Empty) as string;
						xzqdm = Utility.GetFieldValue(item, FN_XZQDM, string.Empty) as string;
						mc = Utility.GetFieldValue(item, "MC", string.Empty) as string;
						if (string.IsNullOrEmpty(mc))
						{ mc = xzqdm; }

						ListViewItem newItem = new ListViewItem(mc);
						newItem.Name = item.OID.ToString();
						newItem.Tag = sjkbs;
						newItem.SubItems.Add(xzqdm);
                        mc = Utility.TransDatasetName(sjjmc, true);
                        newItem.SubItems.Add(mc).Name = sjjmc;
						ctrlListView.Items.Add(newItem);
					}

				}
				else if (oCtrlList is ComboBox)
				{
					ComboBox ctrlComboBox = oCtrlList as ComboBox;
					ctrlComboBox.Items.Clear();

					while ((item = curItemList.Cursor.NextRow()) != null)
					{
						sjkbs = (int)Utility.GetFieldValue(item, "SJKBS", 0);
						sjjmc = Utility.GetFieldValue(item, "SJJMC", string.Empty) as string;
						xzqdm = Utility.GetFieldValue(item, FN_XZQDM, string.Empty) as string;
						mc = Utility.GetFieldValue(item, "MC", string.Empty) as string;
						if (string.IsNullOrEmpty(mc))
						{ mc = xzqdm; }

						LCBoxItem newItem = new LCBoxItem(mc);
						ArrayList tag = new ArrayList(4);
						tag.Add(item.OID);
 						tag.Add(xzqdm);
						tag.Add(sjkbs);
						tag.Add(sjjmc);
						newItem.Tag = tag;
						ctrlComboBox.Items.Add(newItem);
					}
				}
			}
		}
		
		public override string getXZQDM()
		{
			if(metaInfo == null)
			{return string.Empty;}

			// ToString turns whatever the field holds into text.
			return metaInfo.getValue(FN_XZQDM, string.Empty).ToString();
		}

		public override string getTFH()
		{ return string.Empty; }

		/// <summary>
        /// 获取数据集范围
		/// </summary>
		public IGeometry getShapeFromControlData()
		{
			// Looks up every feature in the main workspace's XZQ4 class with this record's XZQDM
			// and unions their shapes; two matching polygons give their union, one gives a copy of
			// it.
			IFeatureClass xzqClass = (MapHelper.MainWorkspace as IFeatureWorkspace).OpenFeatureClass("XZQ4");
			IQueryFilter queryF = new QueryFilterClass();
			queryF.WhereClause = string.Format("XZQDM = '{0}'", getXZQDM().Replace("'", "''"));
			IFeatureCursor pCursor = xzqClass.Search(queryF, true);
			try
			{
				IFeature pFeature = pCursor.NextFeature();
				if (pFeature != null)
				{
					IGeometry pGeom = null;
					while (pFeature != null)
					{
						if (pGeom == null)
						{ pGeom = pFeature.ShapeCopy; }
						else
						{ pGeom = (pGeom as ITopologicalOperator).Union(pFeature.ShapeCopy); }

						pFeature = pCursor.NextFeature();
					}

					return pGeom;
				}
				else
				{ return getMetaInfo().getShape(); }
			}
			finally
			{
				// The cursor is released even when reading or the union throws.
				if (pCursor != null)
				{ if (Marshal.IsComObject(pCursor)) Marshal.ReleaseComObject(pCursor); }
			}
		}

	}

	#endregion 


	#region 分幅子库标准元数据

    /// <summary>
    /// 子库分幅数据
    /// </summary>
	public class MetaSubFenfuDataset : MetaDataMap
	{
		/// <summary>
		/// Ties this class to SubFenfu records; its keys are the TFH and SZXZQDM fields.
		/// </summary>
		private const MetaInfoType DATATYPE = MetaInfoType.SubFenfu;
		public const string FN_TFH = "TFH";
		public const string FN_XZQDM = "SZXZQDM";

		public MetaSubFenfuDataset(MetaInfoItem metaInfo)
		{ this.metaInfo = metaInfo; }

		public MetaSubFenfuDataset(int oid)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid); }

		/// <summary>
		/// The lookup uses both keys, XZQDM and then the sheet number.
		/// </summary>
		public MetaSubFenfuDataset(string xzqdm, string tfh)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, xzqdm, tfh); }

		public static string MetaTableName()
		{ return MetaDataManagement.getTableNameFromType(DATATYPE); }

		public static ITable MetaTable()
		{ return MetaDataManagement.getMainTableFromType(DATATYPE); }
		
		public override string getTFH()
		{
			if(metaInfo == null)
			{return string.Empty;}

			// The "as string" cast returns null when the field holds a non-string value.
			return metaInfo.getValue(FN_TFH, string.Empty) as string;
		}

		public override string getXZQDM()
		{
			if (metaInfo == null)
			{ return string.Empty; }

			return metaInfo.getValue(FN_XZQDM, string.Empty).ToString();
		}
	}

	#endregion 
	

	#region 分幅图幅标准元数据

    /// <summary>
    /// 分幅数据
    /// </summary>
	public class MetaFenfuDataset : MetaDataMap
	{
		private const MetaInfoType DATATYPE = MetaInfoType.Fenfu;
		public const string FN_TFH = "TFH";
		public const string FN_XZQDM = "SZXZQDM";

		public MetaFenfuDataset(MetaInfoItem metaInfo)
		{ this.metaInfo = metaInfo; }

		public MetaFenfuDataset(int oid)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid); }

		public MetaFenfuDataset(string xzqdm, string tfh)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, xzqdm, tfh); }

		public static string MetaTableName()
		{ return MetaDataManagement.getTableNameFromType(DATATYPE); }

		public static ITable MetaTable()
		{ return MetaDataManagement.getMainTableFromType(DATATYPE); }
		
		/// <summary>
		/// Maps the last decimal digit of SeamState to a merge status text.
		/// </summary>
		public string getEditStatusStr()
		{
			int seamState = -1;
			if (metaInfo != null)
			{
				// C# keeps the sign in %, so 19 gives 9 and "合并完成", while -1 or -11 give -1 and
				// fall to "不确定", as does a missing record.
				seamState = (int)metaInfo.getValue("SeamState", -1 );
				seamState %= 10;
			}

			switch (seamState)
			{
				case 0: return "未合并";
				case 1: return "正在合并";
				case 9: return "合并完成";
				case 2: return "有部分合并";
				case 3: return "不需要合并";
				default: return "不确定";
			}
		}
		
		public override string getTFH()
		{
			if(metaInfo == null)
			{return string.Empty;}

			// A non-string TFH value comes back as null, not empty.
			return metaInfo.getValue(FN_TFH, string.Empty) as string;
		}

		public override string getXZQDM()
		{
			if (metaInfo == null)
			{ return string.Empty; }

			return metaInfo.getValue(FN_XZQDM, string.Empty).ToString();
		}
	}

	#endregion 


	#region 无缝应用范围标准元数据

    /// <summary>
    /// 无缝数据
    /// </summary>
	public class MetaWufengDataset : MetaDataMap
	{
		private const MetaInfoType DATATYPE = MetaInfoType.Wufeng;
		public const string FN_XZQDM = "XZQDM";

		/// <summary>
		/// Without a code, the record is looked up with an empty key.
		/// </summary>
		public MetaWufengDataset()
		{ metaInfo = MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.Wufeng, string.Empty, null); }

		public MetaWufengDataset(string xzqdm)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.Wufeng, xzqdm, null); }

		public MetaWufengDataset(MetaInfoItem metaInfo)
		{ this.metaInfo = metaInfo; }

		public MetaWufengDataset(int oid)
		{ metaInfo = MetaDataManagement.GetItemOfTypeByOID(MetaInfoType.Wufeng, oid); }

		public static string MetaTableName()
		{ return MetaDataManagement.getTableNameFromType(MetaInfoType.Wufeng); }

		public static ITable MetaTable()
		{ return MetaDataManagement.getMainTableFromType(MetaInfoType.Wufeng); }

		public override string getName()
		{
			if (metaInfo == null)
			{ return string.Empty; }

			// The display name comes from XZQMC rather than the base behaviour.
			return metaInfo.getValue("XZQMC", string.Empty) as string;
		}

		public override bool HaveData()
		{ 
			// metaInfo不要为null
			if (metaInfo == null)
			{ return false; }

			// The record only counts as having data when its JSMJ value exceeds
			// ConfHelper.ZeroValue.
			return (double)metaInfo.getValue("JSMJ", 0.0) > ConfHelper.ZeroValue;
		}

		public override string getXZQDM()
		{
			if (metaInfo == null)
			{ return string.Empty; }

			return metaInfo.getValue(FN_XZQDM, string.Empty).ToString();
		}

		public override string getTFH()
		{ return string.Empty; }
	}

	#endregion 


    #region 附加数据库标准元数据

    /// <summary>
    /// 附加数据库标准元数据
    /// </summary>
	public class MetaDataAttachDb
	{
		/// <summary>
		/// Holds one row of the attached-database table; oid -1 marks an item not yet stored, and
		/// save uses it to choose insert or update.
		/// </summary>
		public const string tableName = "LMS2AttachDb";

		int oid = -1;
		string name;
		string dbLocation;
		string login;
		string passwd;
		int type = -1;

		/// <summary>
        /// 获取附加数据库的元数据表
		/// </summary>
		public static ITable MetaTable()
		{ return MetaDataManagement.getMainTableFromType(MetaInfoType.AttachDB); }

        /// <summary>
        /// 通过oid加载LMS2.0系统维护的数据库信息
        /// </summary>
        /// <param name="oid">要素的id</param>
        /// <returns> 成功返回true，否则返回false</returns>
		public bool loadFromOid(int oid)
		{
			// Loads the row with this OID; setFromRow decides success from DbLocation.
			ITable table = MetaTable();
			IRow row = table.GetRow(oid);
			if (row == null)
			{ return false; }

			return setFromRow(row);
		}

        /// <summary>
        /// 通过路径加载对应环境下的附加数据库信息
        /// </summary>
        /// <param name="workspace">附加数据库的路径</param>
		public bool loadFromWorkspace(IWorkspace workspace)
		{
			ITable table = MetaTable();

			// The workspace is turned into the same location string stored in DbLocation, and rows
			// are matched on it exactly.
			string strIds = WorkspaceManage.Workspace2Ids(workspace);
			IQueryFilter pFilter = new QueryFilterClass();
			pFilter.WhereClause = string.Format("DbLocation = '{0}'", (strIds ?? string.Empty).Replace("'", "''"));

			// Counting first ensures the cursor below has a row; with several matches only the
			// first is loaded.
			int oidCount = table.RowCount(pFilter);
			if (oidCount < 1)
			{ return false; }

			ICursor cursor = table.Search(pFilter, false);
			try
			{
				IRow row = cursor.NextRow();
				return setFromRow(row);
			}
			finally
			{
				if (System.Runtime.InteropServices.Marshal.IsComObject(cursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
				cursor = null;
			}
		}

        /// <summary>
        /// 获取行号
        /// </summary>
		public int getOid()
		{ return oid; }

        /// <summary>
        /// 获取名字
        /// </summary>
		public string getName()
		{ return name; }

        /// <summary>
        /// 获取附加数据库位置
        /// </summary>
		public string getDbLocation()
		{ return dbLocation; }

        /// <summary>
        /// 获得用户名
        /// </summary>
		public string getUserName()
		{ return login; }

        /// <summary>
        /// 获取密码
        /// </summary>
		public string getPassWord()
		{ return passwd; }

        /// <summary>
        /// 表示附加数据库的类型
        /// </summary>
        public static List<MetaDataAttachDb> getAllItem(string sDataType)
		{
			// sDataType is placed unchanged into an IN list, so "1,2" gives "Type in (1,2)"; null
			// or empty lists every row.
			List<MetaDataAttachDb> itemList = new List<MetaDataAttachDb>();
			ITable metaTable = MetaTable();

			IQueryFilter queryFilter = null;
			if (!string.IsNullOrEmpty(sDataType))
			{
				queryFilter = new QueryFilterClass();
				queryFilter.WhereClause = "Type in (" + sDataType + ")";
			}
			using (GisCursorWrap curItemList = new GisCursorWrap(metaTable.Search(queryFilter, true)))
			{
				IRow row;
				while ((row = curItemList.Cursor.NextRow()) != null)
				{
					MetaDataAttachDb ado = new MetaDataAttachDb();
					// The return value of setFromRow is not checked, so a row with empty
					// DbLocation is still added with only its name read.
					ado.setFromRow(row);
					itemList.Add(ado);
				}
			}
			return itemList;
		}

        /// <summary>
        /// 类型
        /// </summary>
		public static void FillAllItemToControl(string sDataType, int iDbPos, Control oCtrlList)
		{
			// iDbPos is a bit mask; a location containing '>' counts as remote. With both
			// FeaturesDbType bits set every item is shown, with one only that kind, with 0 none.
			// Controls other than ListView are not filled.
			List<MetaDataAttachDb> metaAdoCur = getAllItem(sDataType);
			if (oCtrlList is ListView)
			{
				ListView ctrlListView = oCtrlList as ListView;
				ctrlListView.Items.Clear();

				if (metaAdoCur != null && metaAdoCur.Count > 0)
				{
					ListViewItem newItem;
					bool bRemote = false;
					foreach (MetaDataAttachDb metaAdo in metaAdoCur)
					{
						bRemote = metaAdo.getDbLocation().IndexOf('>') >= 0;
						if (
							((iDbPos & (int)FeaturesDbType.REMOTE_DB) != 0 && bRemote != false) ||
							((iDbPos & (int)FeaturesDbType.LOCAL_DB) != 0 && bRemote != true)
						   )
						{
							newItem = new ListViewItem(metaAdo.getName());
							newItem.Name = metaAdo.getOid().ToString();
							newItem.SubItems.Add(metaAdo.getDbLocation());
							newItem.Tag = metaAdo;

							ctrlListView.Items.Add(newItem);
						}
					}
				}
			}
		}

        /// <summary>
        /// 是否远程连接
        /// </summary>
        public bool isRemoteGdb()
		{ return getDbLocation().IndexOf('>') >= 0; }

        /// <summary>
        /// 创建一个新的数据库连接
        /// </summary>
		public void newItem()
		{ oid = type = -1; }

        /// <summary>
        /// 创建新数据库连接的设置
        /// </summary>
		public void set(string name, string sDbLocation, string login, string passwd)
		{
			// Null arguments keep the current value, so only the given parts change; call newItem
			// first so save inserts a new row.
			if (name != null)
			{ this.name = name; }

			if (sDbLocation != null)
			{ dbLocation = sDbLocation; }

			if (login != null)
			{ this.login = login; }

			if (passwd != null)
			{ this.passwd = passwd; }
		}

        /// <summary>
        /// 保存 返回行号
        /// </summary>
		public int save()
		{
			// A negative oid inserts a new row and stores its OID; otherwise the existing row is
			// updated. Either way the current oid is returned.
			if (oid < 0)
			{ insert(); }
			else
			{ saveCurrent(); }

			return oid;
		}

        /// <summary>
        /// 删除
        /// </summary>
		public void deleteByOid(int oid)
		{
 			// Deletes the row with this OID; when it is absent nothing happens.
 			ITable table = MetaTable();
			IQueryFilter pFilter = new QueryFilterClass();
			pFilter.WhereClause = string.Format("{0} = {1}", table.OIDFieldName, oid);

			int oidCount = table.RowCount(pFilter);
			if (oidCount < 1)
			{ return; }

			table.DeleteSearchedRows(pFilter);
		}

        /// <summary>
        /// 删除
        /// </summary>
		public void delete()
		{ deleteByOid(oid); }

        /// <summary>
        /// 统计引用该附加数据库的记录数
        /// </summary>
		public int getReferCount()
		{
			// Sums the rows whose SJKBS equals this item's OID across the seven tables in the main
			// workspace.
			int iCount = 0;
			IQueryFilter queryF = new QueryFilterClass();
			queryF.WhereClause = "SJKBS = " + oid.ToString();
			IFeatureWorkspace featureWS = MapHelper.MainWorkspace as IFeatureWorkspace;

			string[] aTblNames = {"LMS2REGDEM","LMS2REGDOM","LMS2REGCITY", 
								  "LMS2DEGZONE", "LMS2REGDOC", "LMS2CtrlData", "LMS2SBSJ"};

			foreach (string sTblName in aTblNames)
			{
				ITable tbl = featureWS.OpenTable(sTblName);
				iCount += tbl.RowCount(queryF);
			}

			return iCount;
		}
		
        /// <summary>
        /// 获取工作空间
        /// </summary>
        public IWorkspace getWorkspace()
		{ return WorkspaceManage.openWorkspace(dbLocation, login, passwd); }

        /// <summary>
        /// 设置工作空间
        /// </summary>
		public void setWorkspace(IWorkspace workspace)
		{ dbLocation = WorkspaceManage.Workspace2Ids(workspace); }

        /// <summary>
        /// 赋值
        /// </summary>
		void set2row(IRow row)
		{
			// Fields are located by name, and the values are written as held, including login and
			// password.
			int iFldPos;
			iFldPos = row.Fields.FindField("Name");
			row.set_Value(iFldPos, name);

			iFldPos = row.Fields.FindField("DbLocation");
			row.set_Value(iFldPos, dbLocation);
			
			iFldPos = row.Fields.FindField("LOGIN");
			row.set_Value(iFldPos, login);

			iFldPos = row.Fields.FindField("PWD");
			row.set_Value(iFldPos, passwd);

			iFldPos = row.Fields.FindField("Type");
			// Type is only written when positive; newItem and the field initializer set it to -1,
			// and setFromRow does not read it.
			if (type > 0)
			{ row.set_Value(iFldPos, type); }
		}

        /// <summary>
        /// 从记录读取数据库信息
        /// </summary>
		bool setFromRow(IRow row)
		{
			// Name is assigned before the check, so a row with empty DbLocation still overwrites
			// the name but keeps the previous login, password and oid.
			name = Utility.GetFieldValue(row, "Name", string.Empty) as string;
			dbLocation = Utility.GetFieldValue(row, "DbLocation", string.Empty) as string;
			if (string.IsNullOrEmpty(dbLocation))
			{ return false; }

			login = Utility.GetFieldValue(row, "LOGIN", string.Empty) as string;
			passwd = Utility.GetFieldValue(row, "PWD", string.Empty) as string;

			oid = row.OID;

			return true;
		}

        /// <summary>
        /// 插入记录
        /// </summary>
		void insert()
		{
			// The row must be stored before its OID is read back into oid.
			ITable pTable = MetaTable();
			IRow pRow = pTable.CreateRow();

			set2row(pRow);
			pRow.Store();
			oid = pRow.OID;
		}

        /// <summary>
        /// 保存当前行
        /// </summary>
		void saveCurrent()
		{
			ITable pTable = MetaTable();
			IQueryFilter pFilter = new QueryFilterClass();
			pFilter.WhereClause = string.Format("{0} = {1}", pTable.OIDFieldName, oid);

			// If the row no longer exists, nothing is saved and oid is kept.
			int oidCount = pTable.RowCount(pFilter);
			if (oidCount < 1)
			{ return; }

			// A non-recycling update cursor edits the single row with this OID, and it is released
			// whether or not the update succeeds.
			ICursor pCursor = pTable.Update(pFilter, false);
			try
			{
				IRow row = pCursor.NextRow();
				set2row(row);
				pCursor.UpdateRow(row);
			}
			finally
			{
				if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
				pCursor = null;
			}
		}

	}

	#endregion 



	#region 元数据管理相关异常 


    /// <summary>
    /// 元数据尚未设置异常类
    /// </summary>
	public class MetaDataItemNotExist : Exception
	{
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg"> 提示信息</param>
        public MetaDataItemNotExist(string msg)
			: base(msg) { }
	}

	#endregion


}

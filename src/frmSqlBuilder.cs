/*
 * Lets the user build an SQL expression for an ArcGIS table by double-clicking fields and
 * functions and pressing operator buttons, each of which inserts text at the caret of txtWhere.
 * UpdateInfo must be called with a table first: it fills the field lists, seeds the text box from
 * SqlWhereString, and uses SqlFunc to pick the wildcard button texts and the function list for the
 * workspace's database type. SetExpressType switches between a condition and an assignment
 * expression, disabling comparison and logic buttons and reloading the lists if a table is already
 * set. Every insertion goes through SetWhere, where a "{^}" marker in the text decides where the
 * caret lands, and OK copies the text back into SqlWhereString.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    public partial class frmSqlBuilder : Form
    {
        #region 变量和属性
        /// <summary>
        /// True for an assignment expression, which makes UpdateInfo skip fields that are not
        /// editable.
        /// </summary>
        private bool m_bPutValExp = false;
        /// <summary>
        /// Table last passed to UpdateInfo; SetExpressType reloads from it only when it is not
        /// null, so calling SetExpressType first just sets the flag for the later UpdateInfo.
        /// </summary>
        private ITable m_pTable = null;
        /// <summary>
        /// Both input and output: UpdateInfo shows it in the text box, and OK overwrites it with
        /// the edited text.
        /// </summary>
        public string SqlWhereString = string.Empty;
        #endregion
        public frmSqlBuilder()
        {
            InitializeComponent();
        }

        public void SetExpressType(bool bPutVal)        // 是否赋值表达式
        {
            m_bPutValExp = bPutVal;     // 赋值表达式 - 去掉一些逻辑和比较操作符
            btnSingl.Enabled = !bPutVal;
            btnMany.Enabled = !bPutVal;
            btnCondiAND.Enabled = !bPutVal;
            btnCondiGE.Enabled = !bPutVal;
            btnCondiGT.Enabled = !bPutVal;
            btnCondiIN.Enabled = !bPutVal;
            btnCondiLE.Enabled = !bPutVal;
            btnCondiLIKE.Enabled = !bPutVal;
            btnCondiLT.Enabled = !bPutVal;
            btnCondiNE.Enabled = !bPutVal;
            btnCondiNNULL.Enabled = !bPutVal;
            btnCondiNOT.Enabled = !bPutVal;
            btnCondiNULL.Enabled = !bPutVal;
            btnCondiOR.Enabled = !bPutVal;
            btnPutvDot.Visible = bPutVal;   // 赋值逗号

            if (m_pTable != null)
            {
                UpdateInfo(m_pTable);       // 更新列表项
            }
        }

        public void UpdateInfo(ITable pTable)
        {
            // A null value is treated as empty so that the Length read below cannot throw.
            if (SqlWhereString == null)
            {
                SqlWhereString = string.Empty;
            }

            // 清空列表框
            lstAliasN.Items.Clear();
            lstFieldN.Items.Clear();
            // 表达式内容
            txtWhere.Text = SqlWhereString;
            // The caret starts at the end of the seeded text, so new insertions append.
            txtWhere.SelectionStart = SqlWhereString.Length;
            txtWhere.SelectionLength = 0;
            // 更改字段列表
            m_pTable = pTable;

            IFields pFields = m_pTable.Fields;
            IField pField;
            int nCount = pFields.FieldCount;
            string strDisp;
            // Both lists get exactly one entry per kept field in the same order, so an index in
            // lstAliasN names the same field in lstFieldN; lstAliasN_MouseDoubleClick depends on
            // this.
            for (int i = 0; i < nCount; i++)
            {
                pField = pFields.get_Field(i);
                if (MapHelper.IsBlobField(pField))      // 跳过二进制字段
                {
                    continue;
                }

                // 在赋值表达式中，不显示只读字段(AutoInc,FID等)
                if (m_bPutValExp && !pField.Editable)
                {
                    continue;
                }
                strDisp = pField.Name;
                lstFieldN.Items.Add(strDisp);
                // The display falls back to the field name; for example, a string field with alias
                // "名称" shows "名称 - 字符".
                if (!string.IsNullOrEmpty(pField.AliasName))        // 别名
                {
                    strDisp = pField.AliasName;
                }
                if (pField.Type == esriFieldType.esriFieldTypeString)// 增加说明字段
                {
                    strDisp += " - 字符";
                }
                else if (pField.Type == esriFieldType.esriFieldTypeDate)
                {
                    strDisp += " - 日期";
                }
                lstAliasN.Items.Add(strDisp);
            }

            // 设置操作符 - 匹配符
            SqlFunc function = new SqlFunc(((IDataset)m_pTable).Workspace);
            // BtnOrgOpt_Click inserts Text when Tag is empty, so the match characters set here for
            // this workspace are what these buttons insert.
            btnSingl.Text = function.Oper_OnceMatch();
            btnMany.Text = function.Oper_MultiMatch();

            // 函数
            btnOracLink.Visible = false;
            lstOracFunc.Visible = false;
            lstAccFunc.Visible = false;
            lstSqlsFunc.Visible = false;

            if (function.DatabaseType == DatabaseType.Oracle)
            {
                btnOracLink.Visible = true;
                lstOracFunc.Visible = true;     // 显示名称
            }
            else if (function.DatabaseType == DatabaseType.Access)
            {
                lstAccFunc.Visible = true;
            }
            else if (function.DatabaseType == DatabaseType.SqlServer)
            {
                lstSqlsFunc.Visible = true;
            }

            txtWhere.Focus();
        }

        /// <summary>
        /// Tag wins over Text, and the result is padded with spaces so keywords do not run into
        /// neighbouring text; IN yields " IN ({^}) ".
        /// </summary>
        private void BtnOpt_Click(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = (Button)sender;

                string strText = string.Empty;
                if (btn.Tag != null)
                {
                    strText = btn.Tag.ToString();
                }
                if (string.IsNullOrEmpty(strText))
                {
                    strText = btn.Text;
                }
                strText = " " + strText + " ";

                SetWhere(strText);
            }
        }

        // 设置where表达式
        private void SetWhere(string sText)
        {
            // Worked example: " IN ({^}) " has the marker at index 5 and becomes " IN () " (length
            // 7), so nC = 7 - 5 = 2 and the caret ends at start + 7 - 2, between the parentheses.
            // Without a marker nC stays -1 and the caret goes after the inserted text.
            int nC = sText.IndexOf("{^}");         // 带表达式的
            bool bValue = false;
            if (nC >= 0)
            {
                bValue = true;
                sText = sText.Replace("{^}", "");
                nC = sText.Length - nC;             // 文本总长减去插入符位置
            }
            // SelectionStart is read before pasting; the paste replaces the selection from that
            // same start, so the offset stays valid.
            int nPos = txtWhere.SelectionStart + sText.Length;
            if (nC > 0)
            {
                nPos -= nC;
                if (nPos < 0)
                {
                    nPos = 0;
                }
            }

            // Saved before Paste replaces it; when the text has a marker, the old selection is
            // pasted back at the caret, so selecting a field and pressing "( )" wraps it in
            // parentheses.
            string strSelText = txtWhere.SelectedText; // 当前原选中文本
            string oldClip = Clipboard.GetText();      // 当前剪贴板文本
            // Inserting through the clipboard replaces the selection like a user paste; the
            // previous clipboard text is restored afterwards, but only if there was some.
            Clipboard.SetText(sText);                   // 放到剪贴板
            txtWhere.Paste();                           // 选中文本自动替换

            txtWhere.SelectionStart = nPos;             // 设置插入符 - 开始位置
            txtWhere.SelectionLength = 0;
            if (bValue && !string.IsNullOrEmpty(strSelText))
            {
                Clipboard.SetText(strSelText);
                txtWhere.Paste();
            }
            if (!string.IsNullOrEmpty(oldClip))
            {
                Clipboard.SetText(oldClip);             // 还原剪贴板
            }

            txtWhere.Focus();
        }

        // 字段名显示

        private void chkFieldN_CheckedChanged(object sender, EventArgs e)
        {
            // Both lists sit at the same location, so exactly one is visible at a time.
            lstFieldN.Visible = chkFieldN.Checked;
            lstAliasN.Visible = !chkFieldN.Checked;
        }
        // 选定字段名
        private void lstFieldN_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lstFieldN.SelectedIndex < 0)
            {
                return;
            }
            SetWhere(lstFieldN.Items[lstFieldN.SelectedIndex].ToString());
        }
        // 选定别名
        private void lstAliasN_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lstAliasN.SelectedIndex < 0)
            {
                return;
            }
            // The item is taken from lstFieldN at the alias index so the real field name, not the
            // alias text, is inserted.
            SetWhere(lstFieldN.Items[lstAliasN.SelectedIndex].ToString());
        }

        // 需原文的操作符
        private void BtnOrgOpt_Click(object sender, EventArgs e)
        {
            // Inserted without space padding, so "'{^}'" leaves the caret between the quotes.
            if (sender is Button)
            {
                Button btn = (Button)sender;

                string strText = string.Empty;
                if (btn.Tag != null)
                {
                    strText = btn.Tag.ToString();
                }
                if (string.IsNullOrEmpty(strText))
                {
                    strText = btn.Text;
                }
                SetWhere(strText);
            }
        }

        // 确定OK - 最终的SQL条件字符串
        private void btnOK_Click(object sender, EventArgs e)
        {
            SqlWhereString = txtWhere.Text;
            DialogResult = DialogResult.OK;
        }

        // 函数双击
        private void lstFunc_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!(sender is ListBox))
            {
                return;
            }
            object oItem = ((ListBox)sender).SelectedItem;
            if (oItem == null)
            {
                return;
            }
            string strText = oItem.ToString();
            // "Abs({数值}) - 取绝对值" loses its description to become "Abs({数值})", then its first {...}
            // placeholder becomes the marker, giving "Abs()" with the caret inside; later braces
            // and <...> placeholders stay as typed text.
            int nC = strText.LastIndexOf(" - ");       // 可能带说明
            if (nC >= 0)
            {
                strText = strText.Substring(0, nC);
            }

            nC = strText.IndexOf('{');
            if (nC >= 0)
            {
                int nPos = strText.IndexOf('}', nC);
                if (nPos > nC)
                {
                    string strC = strText.Substring(nC, nPos - nC + 1);
                    strText = strText.Substring(0, nC) + "{^}" + strText.Substring(nC + strC.Length);
                }
            }
            SetWhere(strText);
        }

        // 清除
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Only the text box is cleared; SqlWhereString keeps its old value until OK is
            // pressed.
            txtWhere.Text = string.Empty;
        }
    }
}

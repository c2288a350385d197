/*
 * Hosts a spreadsheet ActiveX control (cllMain) in a maximized window, opens a .cll report layout
 * and replaces text cells that start with "%%" with data. LoadData opens the layout and wraps an
 * ArcGIS cursor or table, or a ListView, in DataSource. BindData then runs InitFillInfo over every
 * sheet, which fills single-value, alias, macro and first-record detail cells and collects
 * FillDataInfo entries. FillRowData inserts one copied row per further record and keeps those
 * entries' row positions current, after which FillSumData, DealCmd and CalculateAll finish the
 * report. A second path, LoadTempl then SetCellData per record then FinishCellData, writes records
 * into "%%?" conditional cells and blanks leftover markers. The menu covers opening, saving,
 * printing and export, and closing asks to save while m_bNewFile is set or the control reports
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using AxCELL50Lib;
using System.IO;
using System.Data;

namespace MelreRia.CommModule
{
    public class frmReport : Form
    {
        private IContainer components;
        private MenuStrip mnuMain;
        private ToolStripMenuItem mniFile;
        private ToolStripMenuItem mniFOpen;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mniFSet;
        private ToolStripMenuItem mniFPrint;
        private ToolStripMenuItem mniFExit;
        private ToolStripMenuItem mniExport;
        private ToolStripMenuItem mniEExcel;
        private ToolStripMenuItem mniFPrev;
        private ToolStripMenuItem mniEText;
        private ToolStripMenuItem mniEHtml;
        private ToolStripMenuItem mniEPDF;
        private ToolStripMenuItem mniProp;
        private ToolStripMenuItem mniPCell;
        private AxCell cllMain;
        private ToolStripMenuItem mniPMerge;
        private ToolStripMenuItem mniPUnmerge;
        private ToolStripMenuItem mniFSave;

        /// <summary>
        /// True after construction, LoadTempl and LoadData. It is cleared only by a successful open
        /// or a save made through the dialog. While it is set, closing prompts to save and
        /// SaveNewFile asks for a path.
        /// </summary>
        private bool m_bNewFile;
        /// <summary>
        /// Conditional cells found by InitCondiCell: First is the sheet, Second the row, Third the
        /// column and Four the cell text after "%%?". It stays null until the first SetCellData,
        /// and LoadTempl resets it to null so a newly opened file is scanned again.
        /// </summary>
        private List<TetradPair<int, int, int, string>> m_ltCondiCell;
        /// <summary>
        /// Lookup for "%%$CUS" macro keys used by FillMarcoText. It must be set before LoadData or
        /// FinishCellData, because those calls resolve the macros. A null or empty map turns every
        /// custom macro into an empty cell.
        /// </summary>
        private Dictionary<string, string> m_dicCustomMarco;

        /// <summary>
        /// Selects the branch in SaveToFile. A value cast from an int that is not listed here falls
        /// to the default branch, which saves in the control's own format.
        /// </summary>
        public enum FileFormat
        {
            CELL = 0, EXCEL = 1, PDF = 2, HTML = 3, CSV = 4, TEXT = 5, EXCELXML = 7
        }

        /// <summary>
        /// m_bNewFile starts true, so closing an empty or freshly filled form still asks whether to
        /// save. When Login returns nonzero, the control is passed code 0x0804 for localization.
        /// </summary>
        public frmReport()
        {
            InitializeComponent();
            if (cllMain.Login("YOUR_CELL_USER", "YOUR_CELL_SERIAL", "YOUR_CELL_LICENSE_KEY") != 0)
            {
                cllMain.LocalizeControl(0x0804);
            }
            m_bNewFile = true;
            m_dicCustomMarco = null;
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base form
        /// release the rest, including the hosted control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体布局
        /// <summary>
        /// Designer-style layout. mniECSV is a local variable rather than a field, so it can be
        /// reached only through the Export menu. BeginInit and EndInit bracket the restore of the
        /// control's saved OcxState. Load and FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ToolStripMenuItem mniECSV;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmReport));
            mnuMain = new MenuStrip();
            mniFile = new ToolStripMenuItem();
            mniFOpen = new ToolStripMenuItem();
            mniFSave = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            mniFSet = new ToolStripMenuItem();
            mniFPrev = new ToolStripMenuItem();
            mniFPrint = new ToolStripMenuItem();
            mniFExit = new ToolStripMenuItem();
            mniExport = new ToolStripMenuItem();
            mniEExcel = new ToolStripMenuItem();
            mniEText = new ToolStripMenuItem();
            mniEHtml = new ToolStripMenuItem();
            mniEPDF = new ToolStripMenuItem();
            mniProp = new ToolStripMenuItem();
            mniPCell = new ToolStripMenuItem();
            mniPMerge = new ToolStripMenuItem();
            mniPUnmerge = new ToolStripMenuItem();
            cllMain = new AxCell();
            mniECSV = new ToolStripMenuItem();
            mnuMain.SuspendLayout();
            ((ISupportInitialize)cllMain).BeginInit();
            this.SuspendLayout();
            // 
            // mniECSV
            // 
            mniECSV.Name = "mniECSV";
            mniECSV.Size = new Size(183, 22);
            mniECSV.Text = "CSV文本(&C)";
            mniECSV.Click += new EventHandler(mniECSV_Click);
            // 
            // mnuMain
            // 
            mnuMain.Items.AddRange(new ToolStripItem[] { mniFile, mniExport, mniProp });
            mnuMain.Location = new Point(0, 0);
            mnuMain.Name = "mnuMain";
            mnuMain.Size = new Size(636, 24);
            mnuMain.TabIndex = 0;
            mnuMain.Text = "menuStrip1";
            // 
            // mniFile
            // 
            mniFile.DropDownItems.AddRange(new ToolStripItem[] { mniFOpen, mniFSave, toolStripSeparator1, mniFSet, mniFPrev, mniFPrint, mniFExit });
            mniFile.Name = "mniFile";
            mniFile.Size = new Size(59, 20);
            mniFile.Text = "文件(&F)";
            // 
            // mniFOpen
            // 
            mniFOpen.Name = "mniFOpen";
            mniFOpen.Size = new Size(177, 22);
            mniFOpen.Text = "打开(&O)";
            mniFOpen.Click += new EventHandler(mniFOpen_Click);
            // 
            // mniFSave
            // 
            mniFSave.Name = "mniFSave";
            mniFSave.ShortcutKeys = Keys.Control | Keys.S;
            mniFSave.Size = new Size(177, 22);
            mniFSave.Text = "保存(&S)";
            mniFSave.Click += new EventHandler(mniFSave_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(174, 6);
            // 
            // mniFSet
            // 
            mniFSet.Name = "mniFSet";
            mniFSet.ShortcutKeys = Keys.Control | Keys.W;
            mniFSet.Size = new Size(177, 22);
            mniFSet.Text = "页面设置(&U)";
            mniFSet.Click += new EventHandler(mniFSet_Click);
            // 
            // mniFPrev
            // 
            mniFPrev.Name = "mniFPrev";
            mniFPrev.Size = new Size(177, 22);
            mniFPrev.Text = "打印预览(&V)";
            mniFPrev.Click += new EventHandler(mniFPrev_Click);
            // 
            // mniFPrint
            // 
            mniFPrint.Name = "mniFPrint";
            mniFPrint.ShortcutKeys = Keys.Control | Keys.P;
            mniFPrint.Size = new Size(177, 22);
            mniFPrint.Text = "打印(&P)";
            mniFPrint.Click += new EventHandler(mniFPrint_Click);
            // 
            // mniFExit
            // 
            mniFExit.Name = "mniFExit";
            mniFExit.Size = new Size(177, 22);
            mniFExit.Text = "退出(&X)";
            mniFExit.Click += new EventHandler(mniFExit_Click);
            // 
            // mniExport
            // 
            mniExport.DropDownItems.AddRange(new ToolStripItem[] { mniEExcel, mniEText, mniECSV, mniEHtml, mniEPDF });
            mniExport.Name = "mniExport";
            mniExport.Size = new Size(59, 20);
            mniExport.Text = "导出(&E)";
            // 
            // mniEExcel
            // 
            mniEExcel.Name = "mniEExcel";
            mniEExcel.ShortcutKeys = Keys.Control | Keys.D;
            mniEExcel.Size = new Size(183, 22);
            mniEExcel.Text = "Excel格式(&E)";
            mniEExcel.Click += new EventHandler(mniEExcel_Click);
            // 
            // mniEText
            // 
            mniEText.Name = "mniEText";
            mniEText.Size = new Size(183, 22);
            mniEText.Text = "纯文本(&T)";
            mniEText.Click += new EventHandler(mniEText_Click);
            // 
            // mniEHtml
            // 
            mniEHtml.Name = "mniEHtml";
            mniEHtml.Size = new Size(183, 22);
            mniEHtml.Text = "HTML格式(&H)";
            mniEHtml.Click += new EventHandler(mniEHtml_Click);
            // 
            // mniEPDF
            // 
            mniEPDF.Name = "mniEPDF";
            mniEPDF.Size = new Size(183, 22);
            mniEPDF.Text = "PDF格式(&P)";
            mniEPDF.Click += new EventHandler(mniEPDF_Click);
            // 
            // mniProp
            // 
            mniProp.DropDownItems.AddRange(new ToolStripItem[] { mniPCell, mniPMerge, mniPUnmerge });
            mniProp.Name = "mniProp";
            mniProp.Size = new Size(59, 20);
            mniProp.Text = "格式(&P)";
            // 
            // mniPCell
            // 
            mniPCell.Name = "mniPCell";
            mniPCell.ShortcutKeys = Keys.Control | Keys.H;
            mniPCell.Size = new Size(189, 22);
            mniPCell.Text = "单元格属性(&C)";
            mniPCell.Click += new EventHandler(mniPCell_Click);
            // 
            // mniPMerge
            // 
            mniPMerge.Name = "mniPMerge";
            mniPMerge.Size = new Size(189, 22);
            mniPMerge.Text = "组合单元格";
            mniPMerge.Click += new EventHandler(mniPMerge_Click);
            // 
            // mniPUnmerge
            // 
            mniPUnmerge.Name = "mniPUnmerge";
            mniPUnmerge.Size = new Size(189, 22);
            mniPUnmerge.Text = "解散单元格组合";
            mniPUnmerge.Click += new EventHandler(mniPUnmerge_Click);
            // 
            // cllMain
            // 
            cllMain.Dock = DockStyle.Fill;
            cllMain.Enabled = true;
            cllMain.Location = new Point(0, 24);
            cllMain.Name = "cllMain";
            cllMain.OcxState = (AxHost.State)resources.GetObject("cllMain.OcxState");
            cllMain.Size = new Size(636, 414);
            cllMain.TabIndex = 1;
            // 
            // frmReport
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(636, 438);
            this.Controls.Add(cllMain);
            this.Controls.Add(mnuMain);
            this.MainMenuStrip = mnuMain;
            this.Name = "frmReport";
            this.Text = "统计报表结果";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(frmReport_FormClosing);
            this.Load += new EventHandler(frmReport_Load);
            mnuMain.ResumeLayout(false);
            mnuMain.PerformLayout();
            ((ISupportInitialize)cllMain).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Stores the caller's dictionary itself, so later changes to it affect macros resolved
        /// afterwards.
        /// </summary>
        public void SetCustomMarco(Dictionary<string, string> dicCustom)
        {
            m_dicCustomMarco = dicCustom;
        }

        public bool NewFile
        {
            get { return m_bNewFile; }
            set { m_bNewFile = value; }
        }

        /// <summary>
        /// Writes the current report to sFilePath without a dialog. Any existing file at that path
        /// is deleted first, so a failed export leaves no file there. The return value is true only
        /// when the control reports success for the chosen format.
        /// </summary>
        public bool SaveToFile(string sFilePath, FileFormat ff)
        {
            if (File.Exists(sFilePath))
            {
                File.Delete(sFilePath);
            }

            bool bRet = true;
            switch (ff)
            {
                case FileFormat.CSV:
                    // Only the current sheet goes to CSV, and the control's result is used
                    // directly as the return value.
                    bRet = cllMain.ExportCSVFile(sFilePath, cllMain.GetCurSheet());
                    break;
                case FileFormat.EXCEL:
                    // Excel, HTML, text and native saves count only a return of 1 as success.
                    bRet = (cllMain.ExportExcelFileEx(sFilePath, -1) == 1);
                    break;
                case FileFormat.HTML:
                    bRet = (cllMain.ExportHtmlFile(sFilePath) == 1);
                    break;
                case FileFormat.PDF:
                    {
                        // The PDF page range covers all sheets. For example, sheets of 2 and 3
                        // printed pages give iTotal 5, and pages 1 to 5 are exported.
                        int iCnt = cllMain.GetTotalSheets();
                        int iTotal = 0;
                        for (int i = 0; i < iCnt; i++)
                        {
                            iTotal += cllMain.PrintGetPages(i);
                        }
                        bRet = cllMain.ExportPdfFile(sFilePath, -1, 1, iTotal);
                    }
                    break;
                case FileFormat.TEXT:
                    bRet = (cllMain.ExportTextFile("^", sFilePath, 1) == 1);
                    break;
                case FileFormat.EXCELXML:
                    // The control renders the workbook as an XML string, and SaveXML writes it to
                    // disk.
                    bRet = SaveXML(sFilePath, cllMain.SaveToExcelXML());
                    break;
                case FileFormat.CELL:
                // CELL, and any value without its own case, saves in the control's native format.
                default:
                    bRet = (cllMain.SaveFile(sFilePath, 0) == 1);
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Returns false when the XML is null or empty, or when writing throws. Otherwise the file
        /// is overwritten (append is false) using the system default encoding.
        /// </summary>
        private bool SaveXML(string sFilePath, string sXML)
        {
            if (string.IsNullOrEmpty(sXML))
            {
                return false;
            }
            try
            {
                using (StreamWriter sw = new StreamWriter(sFilePath, false, Encoding.Default))
                {
                    sw.Write(sXML);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        #region 系统菜单
        private void frmReport_Load(object sender, EventArgs e)
        {
        }

        private void mniFExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// SaveEdit runs first so that a cell still being edited is committed before IsModified is
        /// checked. Cancel keeps the form open. Yes saves, and No skips saving. In both of those
        /// cases the file is closed, even if the user then dismisses the save dialog.
        /// </summary>
        private void frmReport_FormClosing(object sender, FormClosingEventArgs e)
        {
            cllMain.SaveEdit();
            if (m_bNewFile || cllMain.IsModified() != 0)
            {
                DialogResult dr = MessageBox.Show("是否保存生成的报表内容？", "保存提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (dr == DialogResult.Yes)
                {
                    SaveNewFile();
                }
            }
            cllMain.closefile();
        }

        /// <summary>
        /// A new report, or one with no file name, gets a save dialog. A report that already has a
        /// name is saved by passing an empty path to SaveFile.
        /// </summary>
        private void SaveNewFile()
        {
            if (m_bNewFile || string.IsNullOrEmpty(cllMain.GetFileName()))
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = ".cll";
                sfd.AddExtension = true;
                sfd.Filter = "报表文件(*.cll)|*.cll|所有文件|*.*";
                sfd.OverwritePrompt = true;
                sfd.Title = "保存报表文件";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    cllMain.SaveFile(sfd.FileName, 0);
                    // The flag is cleared only when the dialog is confirmed. Dismissing the dialog
                    // leaves the report marked as new.
                    m_bNewFile = false;
                }
            }
            else
            {
                cllMain.SaveFile(string.Empty, 0);
            }
        }

        private void mniEExcel_Click(object sender, EventArgs e)
        {
            // The control supplies its own dialog for choosing the file and options.
            cllMain.ExportExcelDlg();
        }

        private void mniEText_Click(object sender, EventArgs e)
        {
            cllMain.ExportTextDlg();
        }

        /// <summary>
        /// Exports only the sheet that is current when the menu item is clicked.
        /// </summary>
        private void mniECSV_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".csv";
            sfd.AddExtension = true;
            sfd.Filter = "CSV文件(*.csv)|*.csv";
            sfd.OverwritePrompt = true;
            sfd.Title = "输入保存数据的CSV文件名";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                cllMain.ExportCSVFile(sfd.FileName, cllMain.GetCurSheet());
            }
        }

        private void mniEHtml_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".htm";
            sfd.AddExtension = true;
            sfd.Filter = "HTML文件(*.htm,*.html)|*.htm;*.html";
            sfd.OverwritePrompt = true;
            sfd.Title = "输入保存数据的HTML文件名";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                cllMain.ExportHtmlFile(sfd.FileName);
            }
        }

        /// <summary>
        /// Computes the same all-sheets page range as the PDF case of SaveToFile before exporting.
        /// </summary>
        private void mniEPDF_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".pdf";
            sfd.AddExtension = true;
            sfd.Filter = "PDF文件(*.pdf)|*.pdf";
            sfd.OverwritePrompt = true;
            sfd.Title = "输入PDF文件名";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                int iCnt = cllMain.GetTotalSheets();
                int iTotal = 0;
                for (int i = 0; i < iCnt; i++)
                {
                    iTotal += cllMain.PrintGetPages(i);
                }
                cllMain.ExportPdfFile(sfd.FileName, -1, 1, iTotal);
            }
        }

        /// <summary>
        /// The open file is closed before the new one is opened. m_bNewFile is cleared whatever
        /// OpenFile returns.
        /// </summary>
        private void mniFOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.CheckFileExists = true;
            ofd.DefaultExt = ".cll";
            ofd.Filter = "报表文件(*.cll)|*.cll|所有文件|*.*";
            ofd.Multiselect = false;
            ofd.Title = "打开报表文件";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                cllMain.closefile();
                cllMain.OpenFile(ofd.FileName, string.Empty);
                m_bNewFile = false;
            }
        }

        private void mniFSave_Click(object sender, EventArgs e)
        {
            SaveNewFile();
        }

        private void mniFSet_Click(object sender, EventArgs e)
        {
            cllMain.PrintPageSetup();
        }

        /// <summary>
        /// Preview and print both act on the current sheet only.
        /// </summary>
        private void mniFPrev_Click(object sender, EventArgs e)
        {
            cllMain.PrintPreview(1, cllMain.GetCurSheet());
        }

        private void mniFPrint_Click(object sender, EventArgs e)
        {
            cllMain.PrintSheet(1, cllMain.GetCurSheet());
        }

        private void mniPCell_Click(object sender, EventArgs e)
        {
            cllMain.CellPropertyDlg();
        }

        /// <summary>
        /// The selection comes back as start column, start row, end column, end row, which is the
        /// order MergeCells takes.
        /// </summary>
        private void mniPMerge_Click(object sender, EventArgs e)
        {
            int iStartCol = -1, iStartRow = -1, iEndCol = -1, iEndRow = -1;
            //鼠标选择的区域   
            cllMain.GetSelectRange(ref iStartCol, ref iStartRow, ref iEndCol, ref iEndRow);
            cllMain.MergeCells(iStartCol, iStartRow, iEndCol, iEndRow);
        }

        private void mniPUnmerge_Click(object sender, EventArgs e)
        {
            int iStartCol = -1, iStartRow = -1, iEndCol = -1, iEndRow = -1;
            int iMStartRow = -1, iMEndRow = -1, iMStartCol = -1, iMEndCol = -1;
            // The selection comes back as start column, start row, end column, end row, the order
            // MergeCells takes. iCol walks the columns and iRow the rows, matching GetMergeRange's
            // (column, row) arguments.
            cllMain.GetSelectRange(ref iStartCol, ref iStartRow, ref iEndCol, ref iEndRow);
            for (int iCol = iStartCol; iCol <= iEndCol; iCol++)
            {
                for (int iRow = iStartRow; iRow <= iEndRow; iRow++)
                {
                    // Every cell in the selection is looked up, so the cells of one merged block
                    // find the same block again and unmerge it repeatedly.
                    cllMain.GetMergeRange(iCol, iRow, ref iMStartCol, ref iMStartRow, ref iMEndCol, ref iMEndRow);
                    cllMain.UnmergeCells(iMStartCol, iMStartRow, iMEndCol, iMEndRow);
                }
            }
        }
        #endregion

        #region 输出内部接口
        /// <summary>
        /// Fills conditional cells from one ArcGIS row. Each marker is split at its first '@' into
        /// a field name and a condition. The field's value is written only when the row has that
        /// field and IsCondiValid accepts the condition. For example, "%%?AREA@CODE=A" writes AREA
        /// when the row's CODE reads "A". Calling this once per row lets later matching rows
        /// overwrite earlier ones.
        /// </summary>
        public void SetCellData(IRow pRow)
        {
            if (m_ltCondiCell == null)
            {
                // The list is built even when pRow is null, so the first call always scans the
                // sheets.
                InitCondiCell();
            }

            if (pRow == null)
            {
                return;
            }

            string sfield, scondi;
            int iIndex = 0;
            int iFieldInx;
            object oFldVal;
            foreach (TetradPair<int, int, int, string> pair in m_ltCondiCell)
            {
                scondi = pair.Four;
                iIndex = scondi.IndexOf('@');
                sfield = scondi.Substring(0, iIndex);
                scondi = scondi.Substring(iIndex + 1);
                iFieldInx = pRow.Fields.FindField(sfield);
                if (iFieldInx >= 0 && IsCondiValid(scondi, pRow))
                {
                    oFldVal = pRow.get_Value(iFieldInx);
                    // Null and DBNull become empty text.
                    if (oFldVal == null || Convert.IsDBNull(oFldVal))
                    {
                        oFldVal = string.Empty;
                    }

                    // Only double, float and decimal values are written as numbers. Integers and
                    // strings go in as text.
                    if (IsReal(oFldVal))
                    {
                        cllMain.D(pair.Third, pair.Second, pair.First, Convert.ToDouble(oFldVal));
                    }
                    else
                    {
                        cllMain.S(pair.Third, pair.Second, pair.First, oFldVal.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Dictionary counterpart of the IRow overload. Field names from the markers are
        /// upper-cased before lookup, so the record's keys must be upper-case to match.
        /// </summary>
        public void SetCellData(Dictionary<string, object> dicRecord)
        {
            if (m_ltCondiCell == null)
            {
                InitCondiCell();
            }

            if (dicRecord == null)
            {
                return;
            }

            string sfield, scondi;
            int iIndex = 0;
            object oFldVal;
            foreach (TetradPair<int, int, int, string> pair in m_ltCondiCell)
            {
                scondi = pair.Four;
                iIndex = scondi.IndexOf('@');
                sfield = scondi.Substring(0, iIndex).ToUpper();
                if (dicRecord.ContainsKey(sfield) && IsCondiValid(scondi.Substring(iIndex + 1), dicRecord))
                {
                    oFldVal = dicRecord[sfield];
                    if (oFldVal == null || Convert.IsDBNull(oFldVal))
                    {
                        oFldVal = string.Empty;
                    }

                    if (IsReal(oFldVal))
                    {
                        cllMain.D(pair.Third, pair.Second, pair.First, Convert.ToDouble(oFldVal));
                    }
                    else
                    {
                        cllMain.S(pair.Third, pair.Second, pair.First, oFldVal.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Runs InitFillInfo with no data source on each sheet, last to first. That resolves "%%$"
        /// macros and blanks alias, value and detail markers, while "%%?" cells survive because no
        /// branch handles '?'. The FillDataInfo list it builds is discarded. The sheet is then
        /// scanned again, and every text cell that starts with "%%?" and has more text is recorded.
        /// </summary>
        private void InitCondiCell()
        {
            m_ltCondiCell = new List<TetradPair<int, int, int, string>>();
            List<FillDataInfo> oListFill = new List<FillDataInfo>();
            for (int i = cllMain.GetTotalSheets() - 1; i >= 0; i--)
            {
                InitFillInfo(i, null, null, ref oListFill);
                int irow = cllMain.GetRows(i);
                int icol = cllMain.GetCols(i);
                int j, k;
                bool ismerge;
                int iMEndRow = -1, iMEndCol = -1, iMStartRow = -1, iMStartCol = -1;
                for (j = 1; j < irow; j++)
                {
                    for (k = 1; k < icol; k++)
                    {
                        ismerge = (cllMain.GetMergeRange(k, j, ref iMStartCol, ref iMStartRow, ref iMEndCol, ref iMEndRow) != 0);
                        // Inside a merged block only the top-left cell is read. Other cells of the
                        // block return the same merge range.
                        if (!ismerge || ((iMStartCol == k) && (iMStartRow == j)))
                        {
                            if (cllMain.GetCellDataType(k, j, i) == 1)
                            {
                                string s = cllMain.GetCellString(k, j, i).Trim();
                                if (s.StartsWith("%%?") && s.Length > 3)
                                {
                                    m_ltCondiCell.Add(new TetradPair<int, int, int, string>(i, j, k, s.Substring(3)));
                                }
                            }
                        }
                        if (ismerge)
                        {
                            // Jumps to the block's last column, so the loop's increment continues
                            // at the first column after the block in this row.
                            k = iMEndCol;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the condition on '&amp;'. Each part is split at its first '=' into a field and an
        /// expected value, and every part must equal the field's value as text, compared
        /// case-sensitively. For example, "CODE=A&amp;KIND=2" needs both to match. An empty
        /// condition returns false, so "%%?AREA@" never fills.
        /// </summary>
        private bool IsCondiValid(string sCondi, IRow pRow)
        {
            if (string.IsNullOrEmpty(sCondi) || pRow == null)
            {
                return false;
            }

            string[] spair = sCondi.Split(new char[] { '&' });
            int iIndex;
            string sfield, sval, sFieldVal;
            foreach (string spa in spair)
            {
                iIndex = spa.IndexOf('=');
                sfield = spa.Substring(0, iIndex);
                sval = spa.Substring(iIndex + 1);
                sFieldVal = Utility.GetFieldValue(pRow, sfield, string.Empty).ToString();
                if (string.Compare(sval, sFieldVal) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule as the IRow overload, with field names upper-cased. The result is false for an
        /// empty record or when any named key is missing.
        /// </summary>
        private bool IsCondiValid(string sCondi, Dictionary<string, object> dicRecord)
        {
            if (string.IsNullOrEmpty(sCondi) || dicRecord == null || dicRecord.Count == 0)
            {
                return false;
            }

            string[] spair = sCondi.Split(new char[] { '&' });
            int iIndex;
            string sfield, sval;
            foreach (string spa in spair)
            {
                iIndex = spa.IndexOf('=');
                sfield = spa.Substring(0, iIndex).ToUpper();
                sval = spa.Substring(iIndex + 1);
                if (!dicRecord.ContainsKey(sfield))
                {
                    return false;
                }
                if (string.Compare(sval, dicRecord[sfield].ToString()) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called after the last SetCellData. Clears leftover markers on every sheet, last to
        /// first, then recalculates formulas so that totals reflect the written values.
        /// </summary>
        public void FinishCellData(bool bClear)
        {
            for (int i = cllMain.GetTotalSheets() - 1; i >= 0; i--)
            {
                ClearToDefault(i);
            }

            cllMain.CalculateAll();
        }

        /// <summary>
        /// Scans the top-left cells of a sheet. Text starting with "%%" that is longer than three
        /// characters is replaced: "%%$" macros are resolved and every other marker becomes empty.
        /// This includes "%%?" cells whose condition no record met.
        /// </summary>
        public void ClearToDefault(int iSheet)
        {
            int irow = cllMain.GetRows(iSheet);
            int icol = cllMain.GetCols(iSheet);
            int i, j;
            bool ismerge;
            int iMEndRow = -1, iMEndCol = -1, iMStartRow = -1, iMStartCol = -1;
            for (i = 1; i < irow; i++)
            {
                for (j = 1; j < icol; j++)
                {
                    ismerge = (cllMain.GetMergeRange(j, i, ref iMStartCol, ref iMStartRow, ref iMEndCol, ref iMEndRow) != 0);
                    if (!ismerge || ((iMStartRow == i) && (iMStartCol == j)))
                    {
                        if (cllMain.GetCellDataType(j, i, iSheet) == 1)
                        {
                            string s = cllMain.GetCellString(j, i, iSheet).Trim();
                            if (s.StartsWith("%%") && s.Length > 3)
                            {
                                if (s[2] == '$')
                                {
                                    FillMarcoText(s, j, i, iSheet);
                                }
                                else
                                {
                                    cllMain.S(j, i, iSheet, string.Empty);
                                }
                            }
                        }
                    }
                    if (ismerge)
                    {
                        j = iMEndCol;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the SetCellData path. It closes the current file, sets the title (falling back
        /// to the default when sTitle is empty) and marks the report new. It also drops the cached
        /// conditional cells so that they are rescanned from this file. Returns true only when
        /// OpenFile returns 1.
        /// </summary>
        public bool LoadTempl(string sTemplPathName, string sTitle)
        {
            cllMain.closefile();
            if (string.IsNullOrEmpty(sTitle))
            {
                this.Text = "统计报表结果";
            }
            else
            {
                this.Text = sTitle;
            }

            m_bNewFile = true;
            m_ltCondiCell = null;
            return (cllMain.OpenFile(sTemplPathName, string.Empty) == 1);
        }
        /// <summary>
        /// Reads every row of the table through a search with no filter and a non-recycling cursor.
        /// The using block disposes the wrapper once filling is done. A null table leaves the form
        /// unchanged.
        /// </summary>
        public void LoadData(ITable pDataSource, string sTemplPathName, string sTitle)
        {
            if (pDataSource != null)
            {
                using (GisCursorWrap gcw = new GisCursorWrap(pDataSource.Search(null, false)))
                {
                    LoadData(gcw.Cursor, sTemplPathName, sTitle);
                }
            }
        }

        /// <summary>
        /// When the file cannot be opened, the message shows the path and the control's return
        /// code, and nothing is filled.
        /// </summary>
        public void LoadData(ICursor pDataSource, string sTemplPathName, string sTitle)
        {
            cllMain.closefile();
            if (string.IsNullOrEmpty(sTitle))
            {
                this.Text = "统计报表结果";
            }
            else
            {
                this.Text = sTitle;
            }

            m_bNewFile = true;
            int iRet = cllMain.OpenFile(sTemplPathName, string.Empty);
            if (iRet != 1)
            {
                WinHelper.ShowMessage(string.Format("打开文件：{0} 出错。错误代码：{1}", sTemplPathName, iRet));
                return;
            }

            // FillItem.ALL is passed, although DataSource ignores the fill mode for cursors.
            DataSource ds = new DataSource(pDataSource, FillItem.ALL);
            BindData(ds);
        }

        /// <summary>
        /// Chooses which ListView items, or DataGridView rows, DataSource reads. DataGridView
        /// treats CHECKED the same as ALL.
        /// </summary>
        public enum FillItem
        {
            ALL, CHECKED, SELECTED
        }

        /// <summary>
        /// ListView counterpart of the cursor overload. emFillItem limits the records to checked or
        /// selected items when requested.
        /// </summary>
        public void LoadData(ListView lstRec, FillItem emFillItem, string sTemplPathName, string sTitle)
        {
            cllMain.closefile();
            if (string.IsNullOrEmpty(sTitle))
            {
                this.Text = "统计报表结果";
            }
            else
            {
                this.Text = sTitle;
            }

            m_bNewFile = true;
            int iRet = cllMain.OpenFile(sTemplPathName, string.Empty);
            if (iRet != 1)
            {
                WinHelper.ShowMessage(string.Format("打开文件：{0} 出错。错误代码：{1}", sTemplPathName, iRet));
                return;
            }

            DataSource ds = new DataSource(lstRec, emFillItem);
            BindData(ds);
        }

        /// <summary>
        /// The first record is written into the layout's own marker rows by InitFillInfo. Each
        /// later record gets an inserted row from FillRowData, and its serial number starts at 2
        /// because the layout row shows 1. Totals and averages are computed only after every detail
        /// row exists, then merge and blank-row commands run, and a full recalculation finishes.
        /// With no records, detail cells end up blank and sums give 0.
        /// </summary>
        private void BindData(DataSource oData)
        {
            object oRow = oData.NextRow();
            List<FillDataInfo> oListFill = new List<FillDataInfo>();
            int iCnt = cllMain.GetTotalSheets();
            for (int i = 0; i < iCnt; i++)
            {
                InitFillInfo(i, oData, oRow, ref oListFill);
            }

            if (oListFill.Count > 0)
            {
                int iSN = 2;
                if (oRow != null)
                {
                    oRow = oData.NextRow();
                    while (oRow != null)
                    {
                        FillRowData(oData, oRow, iSN, ref oListFill);
                        oRow = oData.NextRow();
                        iSN++;
                    }
                }
            }
            FillSumData(oListFill);
            DealCmd(oListFill);
            cllMain.CalculateAll();
        }

        /// <summary>
        /// Handles detail columns carrying CmdMerge or CmdInsertEmpty. Down the filled block it
        /// compares each cell's text, cut by Utility.GetSubstring with iValMS and iValML, against
        /// the text that started the current group. For merges, rows 5 to 9 holding A,A,B,B,B give
        /// merges over 5-6 and 7-9. For blank rows, values A,A,B in rows 5 to 7 get a blank row
        /// inserted at 7 and the B group restarts at row 8.
        /// </summary>
        private void DealCmd(List<FillDataInfo> oListFill)
        {
            int icnt = oListFill.Count;
            FillDataInfo oInfo;
            int i = 0, j;
            List<int> emptyRows = new List<int>();//新插入的空行
            int iBeginRow = 0;
            string sBeginName, sCurName;
            int iCmdVal = 0;
            for (int m = 0; m < icnt; m++)
            {
                oInfo = oListFill[m];
                // The high nibble holds the command, so a Range entry with CmdMerge (0x11) yields
                // 0x10 here.
                iCmdVal = (int)oInfo.iType & 0xf0;
                if (iCmdVal == (int)emFillType.CmdMerge || iCmdVal == (int)emFillType.CmdInsertEmpty)
                {
                    iBeginRow = oInfo.iFillRow;
                    sBeginName = cllMain.GetCellString(oInfo.iFillCol, iBeginRow, oInfo.iSheet);
                    sBeginName = Utility.GetSubstring(sBeginName, oInfo.iValMS, oInfo.iValML);

                    // The end row is pushed down by the count of rows already inserted as blank
                    // rows during this call, including those inserted for earlier entries.
                    j = oInfo.iNextRow + emptyRows.Count;
                    for (i = oInfo.iFillRow + 1; i < j; i++)
                    {
                        sCurName = cllMain.GetCellString(oInfo.iFillCol, i, oInfo.iSheet);
                        sCurName = Utility.GetSubstring(sCurName, oInfo.iValMS, oInfo.iValML);
                        if (string.Compare(sBeginName, sCurName) != 0)
                        {
                            if (iCmdVal == (int)emFillType.CmdMerge)
                            {
                                // A group of one row is left unmerged.
                                if (iBeginRow < i - 1)
                                {
                                    cllMain.MergeCells(oInfo.iFillCol, iBeginRow, oInfo.iFillCol, i - 1);
                                }
                            }
                            else if (iCmdVal == (int)emFillType.CmdInsertEmpty)//插入空行
                            {
                                if (InsertEmptyRow(i, oInfo.iSheet, emptyRows))
                                {
                                    // The inserted row moved the block's last row down by one, so
                                    // the loop end moves with it.
                                    j++;
                                }

                                // Steps past the blank rows to the row that now holds the value
                                // that triggered the insert, and starts the new group there.
                                i = MoveNextRow(i, emptyRows);
                                sCurName = cllMain.GetCellString(oInfo.iFillCol, i, oInfo.iSheet);
                                sCurName = Utility.GetSubstring(sCurName, oInfo.iValMS, oInfo.iValML);
                            }
                            iBeginRow = i;
                            sBeginName = sCurName;
                        }
                    }

                    // Closes the final group, since no change in value follows it inside the loop.
                    if (iBeginRow < i - 1 && iCmdVal == (int)emFillType.CmdMerge)
                    {
                        cllMain.MergeCells(oInfo.iFillCol, iBeginRow, oInfo.iFillCol, i - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row at or after iStart that is not a blank row inserted in this pass.
        /// </summary>
        private int MoveNextRow(int iStart, List<int> lstEmptyRow)
        {
            while (lstEmptyRow.Contains(iStart))//找到下一个合适的行
            {
                iStart++;
            }
            return iStart;
        }

        /// <summary>
        /// Inserts at most one blank row per row index per pass, and reports whether one was
        /// inserted so that the caller can extend its range.
        /// </summary>
        private bool InsertEmptyRow(int iStart, int iSheet, List<int> lstEmptyRow)
        {
            if (lstEmptyRow.Contains(iStart))
            {
                return false;
            }

            cllMain.InsertRow(iStart, 1, iSheet);
            lstEmptyRow.Add(iStart);
            return true;
        }

        /// <summary>
        /// Writes each Sum or Average cell from the detail rows in the same column and sheet,
        /// rounding when a precision was given. For example, rows of 1.5, 2.5 and the text "3" give
        /// a sum of 7.0, and an average of 2.33 with {2}. An average with no counted rows is
        /// written as 0.
        /// </summary>
        private void FillSumData(List<FillDataInfo> oListFill)
        {
            int icnt = oListFill.Count;
            FillDataInfo oInfo;
            int iRecCount = 0;
            double dSum = 0;
            for (int i = 0; i < icnt; i++)
            {
                oInfo = oListFill[i];
                if (oInfo.iType == emFillType.Sum || oInfo.iType == emFillType.Average)
                {
                    dSum = GetDataSum(oListFill, oInfo.iFillCol, oInfo.iSheet, out iRecCount);
                    if (oInfo.iType == emFillType.Sum)
                    {
                        if (oInfo.iPrecision >= 0)
                        {
                            cllMain.D(oInfo.iFillCol, oInfo.iFillRow, oInfo.iSheet, Math.Round(dSum, oInfo.iPrecision));
                        }
                        else
                        {
                            cllMain.D(oInfo.iFillCol, oInfo.iFillRow, oInfo.iSheet, dSum);
                        }
                    }
                    else if (oInfo.iType == emFillType.Average)
                    {
                        if (iRecCount > 0)
                        {
                            if (oInfo.iPrecision >= 0)
                            {
                                cllMain.D(oInfo.iFillCol, oInfo.iFillRow, oInfo.iSheet, Math.Round(dSum / iRecCount, oInfo.iPrecision));
                            }
                            else
                            {
                                cllMain.D(oInfo.iFillCol, oInfo.iFillRow, oInfo.iSheet, dSum / iRecCount);
                            }
                        }
                        else
                        {
                            cllMain.D(oInfo.iFillCol, oInfo.iFillRow, oInfo.iSheet, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds up every Range entry (with or without command bits) in the given column and sheet
        /// over rows iFillRow up to iNextRow. Numeric cells (type 2) are read as doubles, and text
        /// cells (type 1) count when they parse as a number. iRecCount counts every row, blank or
        /// not, so rows of 10, blank and 20 give a sum of 30, a count of 3 and an average of 10.
        /// </summary>
        private double GetDataSum(List<FillDataInfo> oListFill, int iFillCol, int iSheet, out int iRecCount)
        {
            iRecCount = 0;
            int icnt = oListFill.Count;
            FillDataInfo oInfo;
            int i;
            double dSum = 0;
            double dTmp;
            int iType = 0;
            for (int j = 0; j < icnt; j++)
            {
                oInfo = oListFill[j];
                if (((int)oInfo.iType & 0x0f) == (int)emFillType.Range && oInfo.iFillCol == iFillCol && oInfo.iSheet == iSheet)
                {
                    for (i = oInfo.iFillRow; i < oInfo.iNextRow; i++)
                    {
                        iType = cllMain.GetCellDataType(iFillCol, i, iSheet);
                        if (iType == 2)
                        {
                            dSum += cllMain.GetCellDouble(iFillCol, i, iSheet);
                        }
                        else if (iType == 1 && double.TryParse(cllMain.GetCellString(iFillCol, i, iSheet), out dTmp))
                        {
                            dSum += dTmp;
                        }
                        iRecCount++;
                    }
                }
            }
            return dSum;
        }

        /// <summary>
        /// Adds one further record below each detail and serial column. For each such entry, the
        /// row at iNextRow is inserted once per record and sheet, and oListInserted stops sibling
        /// columns that share the same next row from inserting again. The previous row is copied
        /// into the new row so that formats carry over. FixRowInfo then moves every position below
        /// it. For example, a detail row at 5 with iNextRow 6 gets row 6 inserted, and a total at
        /// row 6 moves to 7.
        /// </summary>
        private void FillRowData(DataSource oData, object oRow, int iSN, ref List<FillDataInfo> oListFill)
        {
            List<InsertCellRow> oListInserted = new List<InsertCellRow>();
            InsertCellRow oInsert;
            int iCnt = oListFill.Count;
            FillDataInfo oInfo;
            object oVal;
            double dTmp;
            int iNumType = 0;
            for (int i = 0; i < iCnt; i++)
            {
                oInfo = oListFill[i];
                oInsert = new InsertCellRow();
                oInsert.iSheet = oInfo.iSheet;
                oInsert.iRow = oInfo.iNextRow;
                if ((((int)oInfo.iType & 0x0f) == (int)emFillType.Range) || oInfo.iType == emFillType.SerialNumber)
                {
                    if (!oListInserted.Contains(oInsert))
                    {
                        cllMain.InsertRow(oInsert.iRow, 1, oInfo.iSheet);
                        // CopyRange and Paste take no sheet argument here, so the entry's sheet is
                        // made current first.
                        cllMain.SetCurSheet(oInfo.iSheet);
                        cllMain.CopyRange(0, oInsert.iRow - 1, cllMain.GetCols(oInfo.iSheet) - 1, oInsert.iRow - 1);
                        cllMain.Paste(0, oInsert.iRow, 0, 1, 1);
                        FixRowInfo(oInsert, ref oListFill, ref oListInserted);
                        oListInserted.Add(oInsert);
                    }
                    // oInfo refers to the same object, and oInsert.iRow already holds the row to
                    // write, so this increment only prepares the next record.
                    oListFill[i].iNextRow++;
                }
                else
                {
                    // Sum and average items take no row and no value per record.
                    continue;
                }

                oVal = string.Empty;
                // A field value takes precedence. A serial entry gets the running number, and an
                // entry whose field was not found writes empty text.
                if (oInfo.iField >= 0)
                {
                    oVal = oData.GetFieldValue(oRow, oInfo.iField);
                }
                else if (oInfo.iType == emFillType.SerialNumber)
                {
                    oVal = iSN.ToString();
                }

                iNumType = cllMain.GetCellNumType(oInfo.iFillCol, oInsert.iRow, oInfo.iSheet);
                if (Convert.IsDBNull(oVal) || oVal == null)
                {
                    oVal = string.Empty;
                }
                else
                {
                    // Strings that parse as numbers become doubles, unless no precision was given
                    // and the cell's number type is 0 or 7, in which case the text is kept. The
                    // serial string "2" is handled the same way. Values that are not strings, such
                    // as integers, are never converted and end up as text.
                    bool bConvert = true;
                    if (oInfo.iPrecision < 0)
                    {
                        switch (iNumType)
                        {
                            case 0:
                            case 7:
                                bConvert = false;
                                break;
                        }
                    }
                    if (bConvert && oVal is string && double.TryParse(oVal.ToString(), out dTmp))
                    {
                        oVal = dTmp;
                    }
                }

                if (IsReal(oVal))
                {
                    if (oInfo.iPrecision >= 0)
                    {
                        cllMain.D(oInfo.iFillCol, oInsert.iRow, oInfo.iSheet, Math.Round(Convert.ToDouble(oVal), oInfo.iPrecision));
                    }
                    else
                    {
                        cllMain.D(oInfo.iFillCol, oInsert.iRow, oInfo.iSheet, Convert.ToDouble(oVal));
                    }
                }
                else
                {
                    cllMain.S(oInfo.iFillCol, oInsert.iRow, oInfo.iSheet, oVal.ToString());
                }
            }
        }

        /// <summary>
        /// Keeps row positions valid after a row is inserted at oNewRow.iRow. Entries on the same
        /// sheet that start at or below that row move down one. Earlier inserted rows strictly
        /// below it move too, so the equality check in FillRowData keeps matching.
        /// </summary>
        private void FixRowInfo(InsertCellRow oNewRow, ref List<FillDataInfo> oListFill, ref List<InsertCellRow> oListInserted)
        {
            int iCnt = oListFill.Count;
            int i = 0;
            for (i = 0; i < iCnt; i++)
            {
                if (oNewRow.iSheet == oListFill[i].iSheet && oNewRow.iRow <= oListFill[i].iFillRow)
                {
                    oListFill[i].iFillRow++;
                    oListFill[i].iNextRow++;
                }
            }

            iCnt = oListInserted.Count;
            for (i = 0; i < iCnt; i++)
            {
                if (oNewRow.iSheet == oListInserted[i].iSheet && oNewRow.iRow < oListInserted[i].iRow)
                {
                    oListInserted[i].iRow++;
                }
            }
        }
        #endregion

        #region 填充辅助方法
        /*
        数据格式说明:
        %%?字段@字段1=值1&字段2=值2, 条件满足时填充字段值
        %%$D, 日期
        %%$U, 用户名
        %%$CUS关键字, 自定义文本
        %%^字段, 字段别名
        %%@字段{小数位}, 第一条记录的字段值
        %%!字段{小数位}, 明细数据; %%-..., 横向明细数据
        %%!#, 序号
        %%!~{小数位}, 求和; %%!/{小数位}, 平均值
        %%!M!字段, 相同值合并单元格
        %%!N起始位置,长度!字段, 值变化时插入空行
        */

        private enum DataSourceType
        {
            /// <summary>
            /// Decides how DataSource reads rows and fields from the wrapped object.
            /// </summary>
            ESRICursor, ListView, DataGridView
        }

        /// <summary>
        /// 插入行表
        /// </summary>
        private class InsertCellRow
        {
            public int iSheet;
            public int iRow;

            public InsertCellRow()
            {
                iSheet = -1;
                iRow = -1;
            }

            /// <summary>
            /// Value equality on sheet and row is what lets List.Contains in FillRowData detect a
            /// row that is already inserted.
            /// </summary>
            public override bool Equals(object obj)
            {
                InsertCellRow oTmp = obj as InsertCellRow;
                if (oTmp == null)
                {
                    return false;
                }

                return this.iSheet == oTmp.iSheet && this.iRow == oTmp.iRow;
            }

            public override int GetHashCode()
            {
                // Sheet 1, row 5 hashes to 261 ((1 << 8) | 5). Rows of 256 or more overlap the
                // sheet bits, which affects only hashing, not Equals.
                return ((iSheet << 8) | iRow).GetHashCode();
            }

            public override string ToString()
            {
                return string.Format("{0},{1}", iSheet, iRow);
            }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        private class DataSource
        {
            /// <summary>
            /// Stays at its default (ESRICursor) when the object is none of the three types. A null
            /// source makes NextRow return null, so it yields no records.
            /// </summary>
            private DataSourceType m_dsType;
            private FillItem m_fiType;
            private object m_oDS;
            /// <summary>
            /// Index of the row last returned. It starts at -1 so that the first NextRow reads
            /// index 0, and the cursor branch ignores it.
            /// </summary>
            private int m_iCurrentPos = -1;

            public DataSource(object oDS, FillItem type)
            {
                m_oDS = oDS;
                if (m_oDS is ICursor)
                {
                    m_dsType = DataSourceType.ESRICursor;
                }
                else if (m_oDS is ListView)
                {
                    m_dsType = DataSourceType.ListView;
                }
                else if (m_oDS is DataGridView)
                {
                    m_dsType = DataSourceType.DataGridView;
                }

                m_fiType = type;
                m_iCurrentPos = -1;
            }

            /// <summary>
            /// Returns the next record, or null when the source is exhausted. Cursors advance
            /// themselves. ListView reads Items, CheckedItems or SelectedItems by position
            /// according to the fill mode. DataGridView reads SelectedRows for SELECTED and Rows
            /// otherwise.
            /// </summary>
            public object NextRow()
            {
                object oNxt = null;
                m_iCurrentPos++;
                if (m_oDS != null)
                {
                    if (m_dsType == DataSourceType.ESRICursor)
                    {
                        oNxt = (m_oDS as ICursor).NextRow();
                    }
                    else if (m_dsType == DataSourceType.ListView)
                    {
                        if (m_fiType == FillItem.ALL)
                        {
                            ListView.ListViewItemCollection sitems = (m_oDS as ListView).Items;
                            if (sitems != null && sitems.Count > m_iCurrentPos)
                            {
                                oNxt = sitems[m_iCurrentPos];
                            }
                        }
                        else if (m_fiType == FillItem.CHECKED)
                        {
                            ListView.CheckedListViewItemCollection sitems = (m_oDS as ListView).CheckedItems;
                            if (sitems != null && sitems.Count > m_iCurrentPos)
                            {
                                oNxt = sitems[m_iCurrentPos];
                            }
                        }
                        else if (m_fiType == FillItem.SELECTED)
                        {
                            ListView.SelectedListViewItemCollection sitems = (m_oDS as ListView).SelectedItems;
                            if (sitems != null && sitems.Count > m_iCurrentPos)
                            {
                                oNxt = sitems[m_iCurrentPos];
                            }
                        }
                    }
                    else if (m_dsType == DataSourceType.DataGridView)
                    {
                        if (m_fiType == FillItem.SELECTED)
                        {
                            DataGridViewSelectedRowCollection sitems = (m_oDS as DataGridView).SelectedRows;
                            if (sitems != null && sitems.Count > m_iCurrentPos)
                            {
                                oNxt = sitems[m_iCurrentPos];
                            }
                        }
                        else
                        {
                            DataGridViewRowCollection drows = (m_oDS as DataGridView).Rows;
                            if (drows != null && drows.Count > m_iCurrentPos)
                            {
                                oNxt = drows[m_iCurrentPos];
                            }
                        }
                    }
                }
                return oNxt;
            }

            /// <summary>
            /// Returns the value at a column index, or null for a missing row, an index out of
            /// range or a DBNull. ListView values are always sub-item text, which is why later
            /// steps parse strings into numbers.
            /// </summary>
            public object GetFieldValue(object oRow, int iIndex)
            {
                object oValue = null;
                if (oRow != null && iIndex >= 0)
                {
                    if (m_dsType == DataSourceType.ESRICursor)
                    {
                        IRow pRow = (IRow)oRow;
                        if (pRow.Fields.FieldCount > iIndex)
                        {
                            oValue = pRow.get_Value(iIndex);
                            if (Convert.IsDBNull(oValue))
                            {
                                oValue = null;
                            }
                        }
                    }
                    else if (m_dsType == DataSourceType.ListView)
                    {
                        ListViewItem pRow = (ListViewItem)oRow;
                        if (pRow.SubItems.Count > iIndex)
                        {
                            oValue = pRow.SubItems[iIndex].Text;
                        }
                    }
                    else if (m_dsType == DataSourceType.DataGridView)
                    {
                        DataGridViewRow pRow = (DataGridViewRow)oRow;
                        if (pRow.Cells.Count > iIndex)
                        {
                            oValue = pRow.Cells[iIndex].Value;
                            if (Convert.IsDBNull(oValue))
                            {
                                oValue = null;
                            }
                        }
                    }
                }
                return oValue;
            }

            /// <summary>
            /// Returns -1 when no column matches. Cursors try the field name, then the alias.
            /// ListView tries the key, then Name and header Text without regard to case.
            /// DataGridView tries DataPropertyName, Columns[sName], Name and HeaderText in that
            /// order. The scans run from the last column, so among duplicates the highest index
            /// wins.
            /// </summary>
            public int FindFieldIndex(string sName)
            {
                int iRet = -1;
                if (m_oDS != null)
                {
                    if (m_dsType == DataSourceType.ESRICursor)
                    {
                        ICursor pCursor = (ICursor)m_oDS;
                        iRet = pCursor.FindField(sName);
                        if (iRet < 0)
                        {
                            iRet = pCursor.Fields.FindFieldByAliasName(sName);
                        }
                    }
                    else if (m_dsType == DataSourceType.ListView)
                    {
                        ListView lv = (ListView)m_oDS;
                        if (lv.Columns.ContainsKey(sName))
                        {
                            iRet = lv.Columns[sName].Index;
                        }
                        else
                        {
                            for (int i = lv.Columns.Count - 1; i >= 0; i--)
                            {
                                if (string.Compare(sName, lv.Columns[i].Name, true) == 0)
                                {
                                    iRet = i;
                                    break;
                                }
                            }
                        }

                        if (iRet < 0)
                        {
                            for (int i = lv.Columns.Count - 1; i >= 0; i--)
                            {
                                if (string.Compare(sName, lv.Columns[i].Text, true) == 0)
                                {
                                    iRet = i;
                                    break;
                                }
                            }
                        }
                    }
                    else if (m_dsType == DataSourceType.DataGridView)
                    {
                        DataGridView dgv = (DataGridView)m_oDS;
                        for (int i = dgv.Columns.Count - 1; i >= 0; i--)
                        {
                            if (string.Compare(sName, dgv.Columns[i].DataPropertyName, true) == 0)
                            {
                                iRet = i;
                                break;
                            }
                        }

                        if (iRet < 0)
                        {
                            if (dgv.Columns.Contains(sName))
                            {
                                iRet = dgv.Columns[sName].Index;
                            }
                            else
                            {
                                for (int i = dgv.Columns.Count - 1; i >= 0; i--)
                                {
                                    if (string.Compare(sName, dgv.Columns[i].Name, true) == 0)
                                    {
                                        iRet = i;
                                        break;
                                    }
                                }
                            }
                        }

                        if (iRet < 0)
                        {
                            for (int i = dgv.Columns.Count - 1; i >= 0; i--)
                            {
                                if (string.Compare(sName, dgv.Columns[i].HeaderText, true) == 0)
                                {
                                    iRet = i;
                                    break;
                                }
                            }
                        }
                    }
                }
                return iRet;
            }

            /// <summary>
            /// Returns the display name for a column index: the field alias, the ListView header
            /// text or the grid header text. An index out of range gives empty text.
            /// </summary>
            public string GetAliasName(int iInx)
            {
                string sRet = string.Empty;
                if (m_oDS != null && iInx >= 0)
                {
                    if (m_dsType == DataSourceType.ESRICursor)
                    {
                        IFields pFields = (m_oDS as ICursor).Fields;
                        if (pFields.FieldCount > iInx)
                        {
                            sRet = pFields.get_Field(iInx).AliasName;
                        }
                    }
                    else if (m_dsType == DataSourceType.ListView)
                    {
                        ListView lv = (ListView)m_oDS;
                        if (lv.Columns.Count > iInx)
                        {
                            sRet = lv.Columns[iInx].Text;
                        }
                    }
                    else if (m_dsType == DataSourceType.DataGridView)
                    {
                        DataGridView dv = (DataGridView)m_oDS;
                        if (dv.Columns.Count > iInx)
                        {
                            sRet = dv.Columns[iInx].HeaderText;
                        }
                    }
                }
                return sRet;
            }
        }

        /// <summary>
        /// The low nibble is the kind of fill and the high nibble an optional command. Only Range
        /// values receive command bits, so tests use masks 0x0f and 0xf0, as in GetDataSum, or
        /// exact equality for Sum, Average and SerialNumber.
        /// </summary>
        private enum emFillType
        {
            Unknown = 0x00,
            Range = 0x01,
            SerialNumber = 0x02,
            Sum = 0x03,
            Average = 0x04,
            CmdMerge = 0x10,//增加命令
            CmdInsertEmpty = 0x20,
        }

        /// <summary>
        /// One entry per "%%!" or "%%-" marker found by InitFillInfo. Its row fields are moved by
        /// FillRowData and FixRowInfo as rows are inserted, so iFillRow up to iNextRow - 1 always
        /// spans the rows filled so far. The -1 defaults mean unset.
        /// </summary>
        private class FillDataInfo
        {
            public emFillType iType;//emFillType类型，所有的判断建议以此为主。
            public int iValMS, iValML;//Merge/ InsertEmptyRow, StartPos, Length
            public bool bHorizontal;//横向填充
            public int iField;//字段索引
            public short iPrecision;//double值小数点后保留位
            public int iSheet;
            public int iFillRow;//填充行(数据起始行)
            public int iFillCol;//填充列
            public int iNextRow;//下一行填充行

            public FillDataInfo()
            {
                iValMS = -1;
                iValML = -1;
                iType = emFillType.Unknown;
                bHorizontal = false;
                iField = -1;
                iPrecision = -1;
                iSheet = -1;
                iFillRow = -1;
                iFillCol = -1;
                iNextRow = -1;
            }
        }
        #endregion

        #region 填充辅助方法
        /// <summary>
        /// Scans one sheet and resolves markers against the first record oRow. "%%$" runs
        /// FillMarcoText, "%%^" writes a column alias and "%%@" writes the first record's value.
        /// "%%!" and "%%-" write the first detail value and add a FillDataInfo entry. With oData
        /// null, only macros get content: value and detail markers are blanked and serial cells
        /// show "1".
        /// </summary>
        private void InitFillInfo(int iSheet, DataSource oData, object oRow, ref List<FillDataInfo> oListFill)
        {
            int irow = cllMain.GetRows(iSheet);
            int icol = cllMain.GetCols(iSheet);
            int j, k;
            bool ismerge;
            int iMEndRow = -1, iMEndCol = -1, iMStartRow = -1, iMStartCol = -1;
            int iFieldInx;
            short iPrecision;
            int iPos, iPos2;
            string s, sTmp, sSub;
            char c1, c2;
            object oVal;
            double dTmp;
            int iNumType = 0;
            bool bConvert;
            for (j = 1; j < irow; j++)
            {
                for (k = 1; k < icol; k++)
                {
                    ismerge = (cllMain.GetMergeRange(k, j, ref iMStartCol, ref iMStartRow, ref iMEndCol, ref iMEndRow) != 0);
                    if (!ismerge || ((iMStartRow == j) && (iMStartCol == k))) 
                    {
                        if (cllMain.GetCellDataType(k, j, iSheet) == 1)
                        {
                            s = cllMain.GetCellString(k, j, iSheet).Trim();
                            // A marker needs "%%", a type character and at least one more
                            // character, which keeps s[3] in range below.
                            if (s.StartsWith("%%") && s.Length > 3) 
                            {
                                c1 = s[2];
                                if (c1 == '$')//文本填充
                                {
                                    FillMarcoText(s, k, j, iSheet);
                                }
                                else if (c1 == '^')//alias字符串
                                {
                                    // Empty when there is no source or the field is unknown. A
                                    // field with an empty alias shows the name written in the
                                    // marker.
                                    sTmp = string.Empty;
                                    if (oData != null)
                                    {
                                        iFieldInx = oData.FindFieldIndex(s.Substring(3));
                                        if (iFieldInx >= 0)
                                        {
                                            sTmp = oData.GetAliasName(iFieldInx);
                                            if (string.IsNullOrEmpty(sTmp))
                                            {
                                                sTmp = s.Substring(3);
                                            }
                                        }
                                    }
                                    cllMain.S(k, j, iSheet, sTmp);
                                }
                                else if (c1 == '@')//从数据集中取数据
                                {
                                    iFieldInx = -1;
                                    iPrecision = -1;
                                    sTmp = s.Substring(3);
                                    if (oData != null)
                                    {
                                        // A trailing "{n}" sets the rounding. "AREA{2}" gives iPos
                                        // 4 and the substring from 5 of length 7-2-4=1, which is
                                        // "2", so precision is 2 and the field is "AREA". "{}"
                                        // fails to parse and leaves -1.
                                        if (sTmp[sTmp.Length - 1] == '}')
                                        {
                                            iPos = sTmp.LastIndexOf('{');
                                            if (iPos >= 0)
                                            {
                                                sSub = sTmp.Substring(iPos + 1, sTmp.Length - 2 - iPos);
                                                if (!short.TryParse(sSub, out iPrecision))
                                                {
                                                    iPrecision = -1;
                                                }
                                                sTmp = sTmp.Substring(0, iPos);
                                            }
                                        }
                                        iFieldInx = oData.FindFieldIndex(sTmp);
                                    }

                                    if (iFieldInx < 0)
                                    {
                                        cllMain.S(k, j, iSheet, string.Empty);
                                    }
                                    else
                                    {
                                        // A null oRow, such as from an empty source, makes
                                        // GetFieldValue return null, so the cell becomes empty.
                                        oVal = oData.GetFieldValue(oRow, iFieldInx);
                                        iNumType = cllMain.GetCellNumType(k, j, iSheet);
                                        if (Convert.IsDBNull(oVal) || oVal == null)
                                        {
                                            oVal = string.Empty;
                                        }
                                        else
                                        {
                                            // Same conversion rule as in FillRowData: parsed
                                            // strings become doubles unless no precision was given
                                            // and the cell's number type is 0 or 7.
                                            bConvert = true;
                                            if (iPrecision < 0)
                                            {
                                                switch (iNumType)
                                                {
                                                    case 0:
                                                    case 7:
                                                        bConvert = false;
                                                        break;
                                                }
                                            }
                                            if (bConvert && oVal is string && double.TryParse(oVal.ToString(), out dTmp))
                                            {
                                                oVal = dTmp;
                                            }
                                        }

                                        if (IsReal(oVal))
                                        {
                                            if (iPrecision >= 0)
                                            {
                                                cllMain.D(k, j, iSheet, Math.Round(Convert.ToDouble(oVal), iPrecision));
                                            }
                                            else
                                            {
                                                cllMain.D(k, j, iSheet, Convert.ToDouble(oVal));
                                            }
                                        }
                                        else
                                        {
                                            cllMain.S(k, j, iSheet, oVal.ToString());
                                        }
                                    }
                                }
                                else if (c1 == '!' || c1 == '-')//明细数据,'-':横向
                                {
                                    FillDataInfo oInfo = new FillDataInfo();
                                    if (c1 == '-')
                                        oInfo.bHorizontal = true;
                                    oInfo.iSheet = iSheet;
                                    oInfo.iFillRow = j;
                                    oInfo.iFillCol = k;
                                    // The layout row itself receives the first record, so the next
                                    // record goes one row lower.
                                    oInfo.iNextRow = j + 1;

                                    c2 = s[3];
                                    if (c2 == '#')//序号增加(%%!#...)
                                    {
                                        oInfo.iType = emFillType.SerialNumber;
                                        // The layout row is numbered 1, and FillRowData continues
                                        // from 2.
                                        cllMain.S(k, j, iSheet, "1");
                                    }
                                    else if (c2 == '~' || c2 == '/')//求和/平均类 (%%!~{2} %%!~{} %%!/{2} %%!/{})
                                    {
                                        if (c2 == '~')
                                        {
                                            oInfo.iType = emFillType.Sum;
                                        }
                                        else
                                        {
                                            oInfo.iType = emFillType.Average;
                                        }
                                        oInfo.iPrecision = -1;
                                        // Precision comes from the last '{' in the marker.
                                        // "%%!~{2}" gives iPos 4 and substring (5, 1) = "2". With
                                        // no '{', the value is not rounded.
                                        iPos = s.LastIndexOf('{');
                                        if (iPos > 0)
                                        {
                                            sSub = s.Substring(iPos + 1, s.Length - 2 - iPos);
                                            if (!short.TryParse(sSub, out oInfo.iPrecision))
                                            {
                                                oInfo.iPrecision = -1;
                                            }
                                        }
                                        cllMain.S(k, j, iSheet, string.Empty);
                                    }
                                    else//常规填充 (%%!Field{2} %%!M!Field %%!N4,8!Field)
                                    {
                                        oInfo.iType = emFillType.Range;
                                        iPos = 3;
                                        // An optional command sits between the type character and
                                        // a second copy of it. For "%%!N4,8!NAME", the second '!'
                                        // is at 7, so the command is "N4,8" and the field is
                                        // "NAME". "%%!M!NAME" sets CmdMerge. An unrecognized
                                        // command letter is dropped and the entry stays a plain
                                        // Range.
                                        iPos2 = s.IndexOf(c1, iPos);
                                        if (iPos2 > 0)
                                        {
                                            sSub = s.Substring(iPos, iPos2 - iPos);
                                            iPos = iPos2 + 1;
                                            if (!string.IsNullOrEmpty(sSub))
                                            {
                                                c2 = sSub[0];
                                                if (c2 == 'M')//合并组合
                                                {
                                                    oInfo.iType |= emFillType.CmdMerge;
                                                }
                                                else if (c2 == 'N')//补充空行
                                                {
                                                    oInfo.iType |= emFillType.CmdInsertEmpty;
                                                    sSub = sSub.Substring(1);
                                                    iPos2 = sSub.IndexOf(',');
                                                    if (iPos2 >= 0)
                                                    {
                                                        // A start that fails to parse becomes 0 through
                                                        // TryParse, while a length that fails stays -1.
                                                        // Without a comma, only the start is read.
                                                        int.TryParse(sSub.Substring(0, iPos2).Trim(), out oInfo.iValMS);
                                                        if (!int.TryParse(sSub.Substring(iPos2 + 1).Trim(), out oInfo.iValML))
                                                        {
                                                            oInfo.iValML = -1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        int.TryParse(sSub.Trim(), out oInfo.iValMS);
                                                    }
                                                }
                                            }
                                        }
                                        oInfo.iField = -1;
                                        oInfo.iPrecision = -1;
                                        // iPos is 3 when there is no command, or the position just
                                        // past the command's closing character.
                                        sTmp = s.Substring(iPos);
                                        if (oData != null)
                                        {
                                            if (sTmp[sTmp.Length - 1] == '}')
                                            {
                                                iPos = sTmp.LastIndexOf('{');
                                                if (iPos >= 0)
                                                {
                                                    sSub = sTmp.Substring(iPos + 1, sTmp.Length - 2 - iPos);
                                                    if (!short.TryParse(sSub, out oInfo.iPrecision))
                                                    {
                                                        oInfo.iPrecision = -1;
                                                    }
                                                    sTmp = sTmp.Substring(0, iPos);
                                                }
                                            }
                                            oInfo.iField = oData.FindFieldIndex(sTmp);
                                        }

                                        if (oInfo.iField < 0)
                                        {
                                            cllMain.S(k, j, iSheet, string.Empty);
                                        }
                                        else
                                        {
                                            oVal = oData.GetFieldValue(oRow, oInfo.iField);
                                            iNumType = cllMain.GetCellNumType(k, j, iSheet);
                                            if (Convert.IsDBNull(oVal) || oVal == null)
                                            {
                                                oVal = string.Empty;
                                            }
                                            else
                                            {
                                                bConvert = true;
                                                if (oInfo.iPrecision < 0)
                                                {
                                                    switch (iNumType)
                                                    {
                                                        case 0:
                                                        case 7:
                                                            bConvert = false;
                                                            break;
                                                    }
                                                }
                                                if (bConvert && oVal is string && double.TryParse(oVal.ToString(), out dTmp))
                                                {
                                                    oVal = dTmp;
                                                }
                                            }

                                            if (IsReal(oVal))
                                            {
                                                if (oInfo.iPrecision >= 0)
                                                {
                                                    cllMain.D(k, j, iSheet, Math.Round(Convert.ToDouble(oVal), oInfo.iPrecision));
                                                }
                                                else
                                                {
                                                    cllMain.D(k, j, iSheet, Convert.ToDouble(oVal));
                                                }
                                            }
                                            else
                                            {
                                                cllMain.S(k, j, iSheet, oVal.ToString());
                                            }
                                        }
                                    }
                                    // Detail and serial entries are recorded even when their field
                                    // was not found, so they still get rows inserted and serial
                                    // numbers.
                                    oListFill.Add(oInfo);
                                }
                            }
                        }
                    }
                    if (ismerge)
                    {
                        // Skips the rest of the merged block in this row, as in InitCondiCell.
                        k = iMEndCol;
                    }
                }
            }
        }

        /// <summary>
        /// The letter after "%%$" chooses the text: D is today's date and U is ConfHelper.UserName.
        /// "CUS" uses the rest of the marker after six characters as a key, so "%%$CUSTITLE" looks
        /// up "TITLE". Unknown macros and missing keys leave the cell empty.
        /// </summary>
        private void FillMarcoText(string sText, int icx, int irx, int iSheet)
        {
            char cMacro = sText[3];
            if (cMacro == 'D')//date
            {
                cllMain.S(icx, irx, iSheet, DateTime.Today.ToString("yyyy年MM月dd日"));
            }
            else if (cMacro == 'U')//user name
            {
                cllMain.S(icx, irx, iSheet, ConfHelper.UserName);
            }
            else if (string.Compare(sText, 3, "CUS", 0, 3) == 0) //custom text
            {
                string sKey = sText.Substring(6);
                if (m_dicCustomMarco == null || m_dicCustomMarco.Count == 0 || !m_dicCustomMarco.ContainsKey(sKey))
                {
                    cllMain.S(icx, irx, iSheet, string.Empty);
                }
                else
                {
                    cllMain.S(icx, irx, iSheet, m_dicCustomMarco[sKey]);
                }
            }
            else
            {
                cllMain.S(icx, irx, iSheet, string.Empty);
            }
        }

        /// <summary>
        /// True only for double, float and decimal. Integer field values therefore reach the sheet
        /// through S as text, not as numbers.
        /// </summary>
        private bool IsReal(object oVal)
        {
            if (oVal != null && !Convert.IsDBNull(oVal))
            {
                if (oVal is double || oVal is float || oVal is decimal)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}

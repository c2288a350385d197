/*
 * Exercises the library's Windows Forms helpers on a live message loop. It covers Utility's
 * startup-file and config readers, LogFile, WinHelper's message boxes, status bar, window and list
 * helpers, and the controls CListViewEx, ComboBoxTree, StateInfoListView, ProcessingForm,
 * FrmSelOutDb and frmSqlBuilder. Input is simulated by invoking protected On methods through Raise
 * or small subclasses. Asynchronous effects are awaited with Until, which pumps messages while
 * polling. WithStartupFile swaps in files beside the program and restores them afterwards. Modal
 * message boxes are closed by the timer in Boxes, which records their caption and text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class WindowsTests
    {
        /// <summary>
        /// Invokes a non-public instance method such as OnKeyPress by name with one event argument,
        /// standing in for real input; ReportTests uses it too.
        /// </summary>
        internal static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        private static string Tmp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "WindowsTests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Polls cond, pumping messages and sleeping 10 ms between tries. After ms milliseconds (5
        /// s by default) it returns false instead of throwing, so callers wrap it in Assert.True.
        /// </summary>
        private static bool Until(Func<bool> cond, int ms = 5000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Searches all descendants by name; Single fails unless exactly one control has that name.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Writes a file at the program's folder for the body, then puts back what was there.
        private static void WithStartupFile(string name, string content, Action body)
        {
            string path = Path.Combine(Application.StartupPath, name);
            // The old content is kept as bytes so it comes back exactly, and a file that did not
            // exist is deleted again afterwards.
            byte[] old = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                // Null content removes the file for the body, so tests can check behaviour when it
                // is missing.
                if (content == null) File.Delete(path); else File.WriteAllText(path, content);
                body();
            }
            finally
            {
                if (old == null) File.Delete(path); else File.WriteAllBytes(path, old);
            }
        }

        // Runs the body while a timer on this thread closes every modal box that opens; returns "caption|text" of each.
        private static List<string> Boxes(Action body)
        {
            List<string> seen = new List<string>();
            Stopwatch sw = Stopwatch.StartNew();
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 20 })
            {
                t.Tick += (s, e) =>
                {
                    // After 10 s the timer stops and Application.Exit closes all forms, ending any
                    // modal loop the body is stuck in.
                    if (sw.ElapsedMilliseconds > 10000) { t.Stop(); Application.Exit(); }
                    // FrmSelOutDb is skipped because Pick drives that dialog itself. ToList copies
                    // the list first, since closing forms changes OpenForms.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is FrmSelOutDb)).ToList())
                    {
                        // msgbox_text is the text held privately by Mono's message box form. Other
                        // forms lack the field and are recorded as caption with an empty text.
                        FieldInfo msg = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        seen.Add(box.Text + "|" + (msg == null ? null : msg.GetValue(box)));
                        box.Close();
                    }
                };
                t.Start();
                body();
            }
            return seen;
        }

        [Fact]
        public void J5_StartupExe_RunsTheCommandNamedInSubSystemIni()
        {
            // The command under the wintest key creates this mark file, so the file's appearance
            // shows the command ran.
            string mark = Tmp("j5.mark");
            File.Delete(mark);
            WithStartupFile("SubSystem.ini", "# sub-systems\n[exe]\nother=/bin/false\nwintest=/bin/sh -c \"touch '" + mark + "'\"\n", () =>
            {
                // The upper-case name still finds the lower-case key. The process starts
                // asynchronously, so the mark is awaited. A name not in the file, or no file at
                // all, gives false.
                Assert.True(Utility.StartupExe("WINTEST"));
                Assert.True(Until(() => File.Exists(mark)));
                Assert.False(Utility.StartupExe("missing"));
            });
            WithStartupFile("SubSystem.ini", null, () => Assert.False(Utility.StartupExe("wintest")));
        }

        [Fact]
        public void J6_GetRuleNode_ReadsANodeOfLMSRuleXml()
        {
            // Node paths are relative to the LMSRule root; a missing node and a missing file both
            // give null.
            string xml = "<LMSRule><InitRule><gdbinit><object runat=\"server\" path=\"a.dll\" class=\"A.B\"><param name=\"p\" type=\"workspace\"/></object></gdbinit></InitRule></LMSRule>";
            WithStartupFile("LMSRule.xml", xml, () =>
            {
                System.Xml.XmlNode node = Utility.GetRuleNode("InitRule/gdbinit");
                Assert.Equal("gdbinit", node.Name);
                Assert.Equal("A.B", node.SelectSingleNode("object/@class").Value);
                Assert.Null(Utility.GetRuleNode("Nothing"));
            });
            WithStartupFile("LMSRule.xml", null, () => Assert.Null(Utility.GetRuleNode("InitRule")));
        }

        [Fact]
        public void J7_SaveAppConfig_WritesAppSettingsIntoTheProgramConfig()
        {
            // Under the console runner the program's config is the one of the test's application domain.
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // Confirms that the configuration API writes to the same file the test later reads
            // back with XDocument.
            Assert.Equal(file, System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).FilePath);
            // Content and write time are restored in finally so the config looks untouched after
            // the test.
            byte[] old = File.ReadAllBytes(file);
            DateTime oldTime = File.GetLastWriteTimeUtc(file);
            // Fresh random values, so a value left by an earlier run cannot satisfy the checks.
            string v1 = Guid.NewGuid().ToString("N"), v2 = Guid.NewGuid().ToString("N");
            try
            {
                Assert.True(Utility.SaveAppConfig(new Dictionary<string, string> { { "WinTestA", "a" }, { "WinTestB", v1 } }));
                // The single-key overload replaces WinTestA's value, and WinTestB, written by the
                // dictionary call, stays.
                Assert.True(Utility.SaveAppConfig("WinTestA", v2));
                Dictionary<string, string> saved = XDocument.Load(file).Root.Element("appSettings").Elements("add")
                    .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
                Assert.Equal(v2, saved["WinTestA"]);
                Assert.Equal(v1, saved["WinTestB"]);
            }
            finally
            {
                File.WriteAllBytes(file, old);
                File.SetLastWriteTimeUtc(file, oldTime);
            }
        }

        [Fact]
        public void J16_LogFile_ChineseTextReadsBackAsWritten()
        {
            LogFile log = new LogFile("winlog", "导入日志");
            // Only the item added with true gets a timestamp, as the expected text below shows.
            log.AddItem("图斑面积核对完成", false, ItemLevel.Info);
            log.AddItem("缺少字段DLMC", true, ItemLevel.Error);
            Assert.Equal(2u, log.ItemCount);
            // ShowContent may fail to start a viewer and raise Win32Exception; only the written
            // file matters here.
            try { log.ShowContent(); } catch (System.ComponentModel.Win32Exception) { }
            // The newest winlog_*.log under the Log folder is the one this log wrote.
            string path = Directory.GetFiles(Path.Combine(Application.StartupPath, "Log"), "winlog_*.log").OrderBy(File.GetLastWriteTimeUtc).Last();
            Assert.Contains("缺少字段DLMC", File.ReadAllText(path));
            // The full text is only available after Close, and adding after Close throws; both
            // failures are a plain Exception.
            Assert.Throws<Exception>(() => log.GetAllItem());
            log.Close();
            string nl = Environment.NewLine;
            string all = log.GetAllItem();
            // Layout: %%% and the name, $$$ and the title, one >>> line per item with its level
            // label, then ^^^. The regex turns the item's timestamp into [T].
            Assert.Equal("%%%winlog" + nl + "$$$导入日志" + nl + ">>>(提示)图斑面积核对完成" + nl + ">>>(错误)[T]缺少字段DLMC" + nl + "^^^" + nl,
                System.Text.RegularExpressions.Regex.Replace(all, @"\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\]", "[T]"));
            Assert.Throws<Exception>(() => log.AddItem("x", false, ItemLevel.Info));
            log.Delete();
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void J18_MessageBoxesAndBalloonTips()
        {
            using (Form frm = new Form())
            {
                ListView lv = new ListView { Width = 200 };
                frm.Controls.Add(lv);
                frm.Show();
                Application.DoEvents();
                // The static tooltip field holds the latest call's balloon. Each new call disposes
                // the previous one, as disposed shows.
                FieldInfo fTip = typeof(WinHelper).GetField("m_oToolTip", BindingFlags.NonPublic | BindingFlags.Static);
                WinHelper.ShowBalloonBox("one", lv);
                ToolTip first = (ToolTip)fTip.GetValue(null);
                bool disposed = false;
                first.Disposed += (s, e) => disposed = true;
                Assert.True(first.IsBalloon);
                WinHelper.ShowBalloonBox("two", lv, 5, 5, 0);
                Assert.True(disposed);
                // The longer overload sets the title and icon of the new balloon.
                WinHelper.ShowBalloonBox("three", lv, 5, 5, 300, "标题", ToolTipIcon.Warning);
                ToolTip last = (ToolTip)fTip.GetValue(null);
                Assert.Equal("标题", last.ToolTipTitle);
                Assert.Equal(ToolTipIcon.Warning, last.ToolTipIcon);

                // Boxes closes each message box and records it as caption|text. Levels 1 and 2 and
                // the default level each give the caption asserted here.
                Assert.Equal(new[] { "提示|完成" }, Boxes(() => WinHelper.ShowMessage("完成")));
                Assert.Equal(new[] { "警告|w" }, Boxes(() => WinHelper.ShowExceptionMsg(new Exception("w"), 1)));
                Assert.Equal(new[] { "错误|e" }, Boxes(() => WinHelper.ShowExceptionMsg(new Exception("e"), 2)));
                Assert.Equal(new[] { "提示|i" }, Boxes(() => WinHelper.ShowExceptionMsg(new Exception("i"))));
            }
        }

        [Fact]
        public void J19_WindowHelpersAndWin32Declarations()
        {
            using (Form owner = new Form { Name = "frmMain" })
            using (Form other = new Form())
            using (Form frm = new Form())
            {
                TextBox txt = new TextBox { Name = "txtA" };
                Panel pnl = new Panel();
                pnl.Controls.Add(txt);
                frm.Controls.Add(pnl);
                owner.Show();
                // ActivateWindow shows the form owned by the given window; called again with
                // another window, it switches the owner.
                WinHelper.ActivateWindow(frm, owner);
                Assert.True(frm.Visible);
                Assert.Same(owner, frm.Owner);
                WinHelper.ActivateWindow(frm, other);
                Assert.Same(other, frm.Owner);
                WinHelper.ActivateWindow(frm.Handle);
                WinHelper.DisableSysMenuCloseButton(frm);
                WinHelper.EnableSysMenuCloseButton(frm);
                WinHelper.SetWaitCursor();
                Assert.Equal((IntPtr)WinHelper.OCR_WAIT, WinHelper.SetWaitCursor());
                WinHelper.SetFormCursor(frm, true);
                Assert.True(frm.UseWaitCursor);
                Assert.Same(Cursors.WaitCursor, frm.Cursor);
                WinHelper.SetFormCursor(frm, false);
                Assert.False(frm.UseWaitCursor);
                // GetControl finds nested controls, here the text box inside a panel, by type or
                // by name, and gives null for an unknown name. A null parent searches MainForm.
                Assert.Same(txt, WinHelper.GetControl(frm, typeof(TextBox)));
                Assert.Same(txt, WinHelper.GetControl(frm, "txtA"));
                Assert.Null(WinHelper.GetControl(frm, "none"));
                // MainForm is static, so it is reset in finally to keep other tests from seeing
                // this form.
                WinHelper.MainForm = frm;
                try
                {
                    Assert.Same(frm, WinHelper.MainForm);
                    Assert.Same(pnl, WinHelper.GetControl(null, typeof(Panel)));
                }
                finally { WinHelper.MainForm = null; }

                // A user message the form does not handle returns 0.
                Assert.Equal(0, WinMessage.SendMessage(frm.Handle, WinMessage.WM_USER, 0, 0));
                Assert.Equal(65u, WinMessage.MapVirtualKey(65, 0));
                WinMessage.keybd_event(65, 0, 0, 0);
                string ini = Tmp("j19.ini");
                File.Delete(ini);
                // Section names match without regard to case, and a second write to k1 replaces
                // v1. Chinese text round-trips, a missing key yields the default, and the builder
                // is reused with its capacity of 256.
                WinHelper.WritePrivateProfileString("sec", "k1", "v1", ini);
                WinHelper.WritePrivateProfileString("sec", "k2", "中文", ini);
                WinHelper.WritePrivateProfileString("sec", "k1", "v9", ini);
                StringBuilder sb = new StringBuilder(256);
                WinHelper.GetPrivateProfileString("SEC", "k1", "", sb, 256, ini);
                Assert.Equal("v9", sb.ToString());
                WinHelper.GetPrivateProfileString("sec", "k2", "", sb, 256, ini);
                Assert.Equal("中文", sb.ToString());
                WinHelper.GetPrivateProfileString("sec", "k3", "dflt", sb, 256, ini);
                Assert.Equal("dflt", sb.ToString());
            }
        }

        [Fact]
        public void J20_StatusTextFlashAndProgress()
        {
            Form frm = new Form();
            StatusBar bar = new StatusBar { Width = 400 };
            frm.Controls.Add(bar);
            frm.Show();
            // Without panels the text goes to the bar itself and no operate panel is found. Once
            // panels show, the first panel is used.
            WinHelper.SetOperateInfo(frm, "就绪", false);
            Assert.Equal("就绪", bar.Text);
            Assert.Null(WinHelper.OperateStatusPanel(frm));
            StatusBarPanel panel = new StatusBarPanel { Width = 150 };
            bar.Panels.Add(panel);
            bar.ShowPanels = true;
            Assert.Same(panel, WinHelper.OperateStatusPanel(frm));
            // The panel keeps the raw text with its \x0005 marks. The flashing label, 2 pixels
            // narrower than the 150-wide panel, shows ab  cd e instead.
            WinHelper.SetOperateInfo(frm, "ab\x0005Xcd\x0005e", true);
            Assert.Equal("ab\x0005Xcd\x0005e", panel.Text);
            Label flash = bar.Controls.OfType<Label>().Single();
            Assert.Equal("ab  cd e", flash.Text);
            Assert.Equal(148, flash.Width);
            // Records the thread of each flash colour change; all three happen on the test thread
            // before the label is disposed.
            List<int> threads = new List<int>();
            flash.BackColorChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
            // While work runs, a progress panel with label and bar replaces the panels, and the
            // percent shows with two digits (5 becomes 05%). At 100 the panel is disposed, the
            // panels return, and the status panel gets the caption plus a completion suffix.
            WinHelper.SetOperateProgress(frm, "导入", 5);
            Panel prog = bar.Controls.OfType<Panel>().Single();
            Assert.Equal("导入(05%)", prog.Controls["lblInfo"].Text);
            Assert.Equal(5, ((ProgressBar)prog.Controls["progBar"]).Value);
            Assert.False(bar.ShowPanels);
            WinHelper.SetOperateProgress(frm, "导入", 100);
            Assert.True(prog.IsDisposed);
            Assert.True(bar.ShowPanels);
            Assert.Equal("导入(已完成！)", panel.Text);
            // The flash timer toggles the label on the form's thread.
            Assert.True(Until(() => flash.IsDisposed));
            Assert.Equal(Enumerable.Repeat(Thread.CurrentThread.ManagedThreadId, 3), threads);
            frm.Close();
        }

        [Fact]
        public void J21_ShowProgressFromAndCloseProgressFrom()
        {
            new ProcessingForm(null).Dispose(); // fails here rather than on the dialog's thread, which would end the run
            using (Form frm = new Form())
            {
                StatusBar bar = new StatusBar();
                Button child = new Button();
                frm.Controls.Add(bar);
                frm.Controls.Add(child);
                frm.Show();
                WinHelper.ShowProgressFrom("正在导入");
                // ShowProgressFrom shows the dialog on another thread, so its appearance is
                // awaited.
                Assert.True(Until(() => Application.OpenForms.OfType<ProcessingForm>().Any(f => f.Text == "正在导入" && f.Visible)));
                // Given any control on the form, CloseProgressFrom closes the dialog, leaves the
                // form enabled and writes the completion text to the form's status bar.
                WinHelper.CloseProgressFrom(child, "导入");
                Assert.True(Until(() => !Application.OpenForms.OfType<ProcessingForm>().Any()));
                Assert.True(frm.Enabled);
                Assert.Equal("导入(已完成！)", bar.Text);
            }
        }

        [Fact]
        public void J22_RowRemovalAndFolderCopy()
        {
            DataGridView dgv = new DataGridView { AllowUserToAddRows = false };
            dgv.Columns.Add("a", "a");
            for (int i = 0; i < 6; i++) dgv.Rows.Add("r" + i);
            // Indexes refer to the original rows: removing 1 and 4 from r0..r5 leaves r0, r2, r3
            // and r5.
            WinHelper.DeleteDataGridViewItem(dgv, new List<int> { 1, 4 });
            Assert.Equal(new[] { "r0", "r2", "r3", "r5" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
            dgv.Rows[0].Cells[0].Selected = true;
            Assert.True(WinHelper.DataGridViewCellIsSelected(dgv.Rows[0]));
            // With false nothing is removed here; with true the row holding the selected cell, r0,
            // is removed.
            WinHelper.DeleteDataGridViewSelectItem(dgv, false);
            Assert.Equal(4, dgv.Rows.Count);
            WinHelper.DeleteDataGridViewSelectItem(dgv, true);
            Assert.Equal(new[] { "r2", "r3", "r5" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));

            using (Form frm = new Form())
            {
                ListView lv = new ListView { CheckBoxes = true, View = View.List };
                frm.Controls.Add(lv);
                frm.Show();
                // Trace over a to g: deleting checked b and d leaves a c e f g, and deleting
                // checked index 4 (g) leaves a c e f. Deleting selected a and e leaves c f, and
                // deleting selected c leaves f.
                foreach (string s in "abcdefg".Select(c => c.ToString())) lv.Items.Add(s);
                lv.Items[1].Checked = lv.Items[3].Checked = true;
                WinHelper.DeleteListViewCheckItem(lv);
                lv.Items[4].Checked = true;
                WinHelper.DeleteListViewCheckItem(lv);
                lv.Items[0].Selected = lv.Items[2].Selected = true;
                WinHelper.DeleteListViewSelectItem(lv);
                lv.Items[0].Selected = true;
                WinHelper.DeleteListViewSelectItem(lv);
                Assert.Equal(new[] { "f" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
                lv.Items.Add("h");
                // Index 0 of f, h is f, so only h remains.
                WinHelper.DeleteListViewItem(lv, new List<int> { 0 });
                Assert.Equal(new[] { "h" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));
            }

            string src = Tmp("j22src"), dst = Tmp("j22dst");
            if (Directory.Exists(src)) Directory.Delete(src, true);
            if (Directory.Exists(dst)) Directory.Delete(dst, true);
            Directory.CreateDirectory(Path.Combine(src, "sub", "deep"));
            Directory.CreateDirectory(Path.Combine(src, "empty"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "A");
            File.WriteAllText(Path.Combine(src, "sub", "deep", "b.txt"), "B");
            // The copy recurses into subfolders and also creates empty ones, such as empty.
            WinHelper.CopyDirectory(src, dst);
            Assert.Equal("A", File.ReadAllText(Path.Combine(dst, "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(dst, "sub", "deep", "b.txt")));
            Assert.True(Directory.Exists(Path.Combine(dst, "empty")));
        }

        /// <summary>
        /// Exposes the protected column-click and mouse-up handlers so the list can be driven
        /// without real input.
        /// </summary>
        private class ListViewEx : CListViewEx
        {
            public void ClickColumn(int i) { OnColumnClick(new ColumnClickEventArgs(i)); }
            public void MouseUpAt(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        /// <summary>
        /// Exposes OnKeyDown so a key can be sent to the cell editor.
        /// </summary>
        private class Editor : TextBox
        {
            public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); }
        }

        [Fact]
        public void J23_ListViewWithCellEditorsSortingAndRowHeight()
        {
            using (Form frm = new Form { Width = 400, Height = 300 })
            {
                ListViewEx lv = new ListViewEx { View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Clickable, Dock = DockStyle.Fill };
                lv.Columns.Add("name", 100);
                lv.Columns.Add("num", 100);
                foreach (string[] r in new[] { new[] { "b", "10" }, new[] { "a", "9" }, new[] { "c", "100" } }) lv.Items.Add(new ListViewItem(r));
                frm.Controls.Add(lv);
                frm.Show();
                Application.DoEvents();
                // Row height is set through a small image list of that height; 0 removes the list.
                lv.LineHeight = 24;
                Assert.Equal(24, lv.SmallImageList.ImageSize.Height);
                lv.LineHeight = 0;
                Assert.Null(lv.SmallImageList);
                // With the numeric comparer, the first click on column 1 sorts descending (100,
                // 10, 9) and the second ascending (9, 10, 100), by number rather than by text.
                // Column 0 has no comparer and sorts its text ascending.
                lv.AddItemSorter(1, new LVNumberComparer());
                lv.ClickColumn(1);
                Assert.Equal(new[] { "100", "10", "9" }, lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                lv.ClickColumn(1);
                Assert.Equal(new[] { "9", "10", "100" }, lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                lv.ClickColumn(0);
                Assert.Equal(new[] { "a", "b", "c" }, lv.Items.Cast<ListViewItem>().Select(i => i.Text));

                Editor ed = new Editor { Visible = false };
                // The buddy editor for column 1 appears on mouse-up inside a cell of that column.
                lv.AddItemBuddy(1, ed);
                Assert.Same(ed, lv.GetItemBuddy(1));
                ListViewItem row = lv.Items[1];
                Assert.Equal(1, lv.GetSubItemIndex(row, row.SubItems[1]));
                System.Drawing.Rectangle cell = row.SubItems[1].Bounds;
                // A point 5 and 3 pixels inside the second row's cell. The editor then aligns with
                // the cell's left edge on screen and is the topmost control at that point. Its Tag
                // carries the row's hit-test info.
                lv.MouseUpAt(cell.Left + 5, cell.Top + 3);
                Assert.True(ed.Visible);
                System.Drawing.Rectangle onScreen = lv.RectangleToScreen(cell);
                Assert.Equal(onScreen.Left, ed.Parent.RectangleToScreen(ed.Bounds).Left);
                Assert.Same(ed, frm.GetChildAtPoint(frm.PointToClient(new System.Drawing.Point(onScreen.Left + 5, onScreen.Top + 3))));
                Assert.Same(row, ((ListViewHitTestInfo)ed.Tag).Item);
                // Escape hides the editor and clears Tag.
                ed.Key(Keys.Escape);
                Assert.False(ed.Visible);
                Assert.Null(ed.Tag);
                // A list without columns can be resized.
                using (ListViewEx bare = new ListViewEx { View = View.List }) bare.Width = 300;
            }
        }

        [Fact]
        public void J25_ComboBoxWithDropDownTree()
        {
            using (Form frm = new Form())
            {
                ComboBoxTree cbt = new ComboBoxTree { Width = 200 };
                frm.Controls.Add(cbt);
                TreeNode city = cbt.Nodes.Add("c1", "湖南");
                TreeNode town = city.Nodes.Add("t1", "长沙");
                TreeNode other = city.Nodes.Add("t2", "株洲");
                frm.Show();
                Application.DoEvents();
                List<string> selected = new List<string>();
                int textUpdates = 0;
                cbt.OnSelectNode += (s, e) => selected.Add(e.Node.Text);
                cbt.OnTextUpdate += (s, e) => textUpdates++;
                cbt.SelectedNode = town;
                Assert.Equal("长沙", cbt.Text);
                Assert.Same(town, cbt.SelectedNode);
                Assert.True(textUpdates > 0);
                // Setting the text alone clears the selected node; no node is matched until the
                // drop-down opens.
                cbt.Text = "株洲";
                Assert.Null(cbt.SelectedNode);

                // The inner ComboBox sits inside the control's first child.
                ComboBox box = cbt.Controls[0].Controls.OfType<ComboBox>().Single();
                // The popup is the form that hosts the tree; the using block disposes it.
                using (Form popup = town.TreeView.FindForm())
                {
                    // Layouts on resize keep the popup's height.
                    int height = popup.Height;
                    cbt.Width = 240;
                    cbt.Width = 200;
                    Assert.Equal(height, popup.Height);
                    // Opening the drop-down shows the popup, selects the node whose text equals
                    // the current text and raises OnSelectNode.
                    Raise(box, "OnDropDown", EventArgs.Empty);
                    Assert.True(popup.Visible);
                    Assert.Same(other, town.TreeView.SelectedNode);
                    Assert.Equal("株洲", selected.Last());
                    town.TreeView.SelectedNode = town;
                    // Double-clicking the chosen node closes the popup and puts its text in the
                    // box.
                    Raise(town.TreeView, "OnDoubleClick", EventArgs.Empty);
                    Assert.False(popup.Visible);
                    Assert.Equal("长沙", cbt.Text);
                    Assert.Equal("长沙", selected.Last());
                }

                // With only leaves selectable and '/' as separator, the text becomes the full
                // branch path.
                cbt.AbsoluteChildrenSelectableOnly = true;
                cbt.BranchSeparator = '/';
                cbt.SelectedNode = other;
                Assert.Equal("湖南/株洲", cbt.Text);
                // With true, the path matches and the bare leaf name does not. With false, 2
                // matched the key t2 and 1 matched the text.
                Assert.Same(town, cbt.FindNode("湖南/长沙", true, 1));
                Assert.Null(cbt.FindNode("长沙", true, 1));
                Assert.Same(other, cbt.FindNode("t2", false, 2));
                Assert.Same(other, cbt.FindNode("株洲", false, 1));
            }
        }

        [Fact]
        public void J26_StatusListWithIcons()
        {
            StateInfoListView lv = new StateInfoListView();
            lv.AddInfo("连接", ItemInfoIcon.Disposing, null);
            // UpdateLastInfo changes the last row's text, icon and time; a null text keeps the old
            // one.
            lv.UpdateLastInfo("连接成功", ItemInfoIcon.OK, "1s");
            Assert.Equal(new[] { "连接成功", "1s" }, new[] { lv.Items[0].Text, lv.Items[0].SubItems[1].Text });
            Assert.Equal((int)ItemInfoIcon.OK, lv.Items[0].ImageIndex);
            lv.UpdateLastInfo(null, "2s");
            Assert.Equal("连接成功", lv.Items[0].Text);
            Assert.Equal("2s", lv.Items[0].SubItems[1].Text);
            lv.UpdateLastInfo(ItemInfoIcon.Error);
            Assert.Equal((int)ItemInfoIcon.Error, lv.Items[0].ImageIndex);
            // The UpdateMark flag makes AddInfo update the last row instead of adding one. The
            // flag is stripped from the image index, which leaves Warning.
            lv.AddInfo("改", (ItemInfoIcon)((int)ItemInfoIcon.UpdateMark | (int)ItemInfoIcon.Warning), "3s");
            Assert.Single(lv.Items.Cast<ListViewItem>());
            Assert.Equal((int)ItemInfoIcon.Warning, lv.Items[0].ImageIndex);
            lv.RemoveLastInfo();
            Assert.Empty(lv.Items);
            // A maximum below 200 is raised to 200. Adding 250 rows then keeps the newest 200 and
            // drops i0 to i49.
            lv.MaxItemCount = 50;
            Assert.Equal(200, lv.MaxItemCount);
            for (int i = 0; i < 250; i++) lv.AddInfo("i" + i, ItemInfoIcon.Information, string.Empty);
            Assert.Equal(200, lv.Items.Count);
            Assert.Equal("i50", lv.Items[0].Text);
        }

        [Fact]
        public void J27_ProgressDialogOnItsOwnThreadWithCancel()
        {
            // The dialog runs on a thread of its own, started by Startup; the test reaches it only
            // through its methods and Invoke.
            ProcessingForm frm = new ProcessingForm("处理中");
            frm.ShowProgressBar(true, 0, 10);
            frm.Startup();
            try
            {
                Assert.True(Until(() => frm.Visible));
                Assert.False(frm.IsClose);
                // The caller's updates reach the controls on the dialog's thread.
                List<int> threads = new List<int>();
                // The handlers record the thread each update arrives on. The list must not be
                // empty and must not contain the test thread's id.
                Find<ProgressBar>(frm, "progressBar1").Invalidated += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
                Find<Button>(frm, "btnCancel").TextChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
                // The bar's range is 0 to 10; after setting 20 and adding -2.6, it reads 7.
                frm.SetProgressValue(20);
                frm.ForwardAddValue(-2.6f);
                frm.AddItem("第一步", ItemInfoIcon.OK, "完成");
                frm.AddItem("第二步", ItemInfoIcon.Disposing, "");
                // Changes only the last item, so the second step's time becomes the failure text.
                frm.UpdateLastItem(null, (int)ItemInfoIcon.Error, "失败");
                StateInfoListView items = Find<StateInfoListView>(frm, "stateInfoListView1");
                Assert.Equal(2, items.Items.Count);
                Assert.Equal("失败", items.Items[1].SubItems[1].Text);
                Assert.Equal(7, Find<ProgressBar>(frm, "progressBar1").Value);
                Button btn = Find<Button>(frm, "btnCancel");
                Assert.False(frm.IsCancel);
                // The click runs on the dialog's thread through Invoke. Cancelling sets IsCancel
                // and changes the button text, and Finish changes it again.
                frm.Invoke(new Action(btn.PerformClick));
                Assert.True(frm.IsCancel);
                Assert.Equal("正在取消...", btn.Text);
                frm.Finish();
                Assert.True(frm.IsFinish);
                Assert.Equal("关闭", btn.Text);
                Assert.NotEmpty(threads);
                Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, threads);
                // Abort closes the dialog; IsClose is polled because the close happens on the
                // other thread.
                frm.Abort();
                Assert.True(Until(() => frm.IsClose));
                // The closed dialog shows again on a new thread.
                frm.Restartup(true);
                Assert.True(Until(() => frm.Visible));
                Assert.False(frm.IsClose);
                // A restart clears the item list and resets the button text.
                Assert.Empty(items.Items);
                Assert.Equal("取消", btn.Text);
                frm.Abort();
                Assert.True(Until(() => frm.IsClose));
            }
            finally
            {
                // If a check failed while the dialog was open, the dialog is closed on its own
                // thread before disposal.
                if (!frm.IsClose) frm.Invoke(new Action(frm.Close));
                frm.Dispose();
            }
        }

        [Fact]
        public void J68_SelectOutputDatabaseAndFeatureDataset()
        {
            // The MELRERIA_SDE_FOLDER variable points at a fresh empty folder for the test and is
            // put back in finally.
            string sde = Tmp("sde"), oldSde = Environment.GetEnvironmentVariable("MELRERIA_SDE_FOLDER");
            if (Directory.Exists(sde)) Directory.Delete(sde, true);
            Directory.CreateDirectory(sde);
            Environment.SetEnvironmentVariable("MELRERIA_SDE_FOLDER", sde);
            try { J68InFolder(); }
            finally { Environment.SetEnvironmentVariable("MELRERIA_SDE_FOLDER", oldSde); }
        }

        private static void J68InFolder()
        {
            using (DbcInfo dbc = new DbcInfo())
            {
                List<DbcInfo.DbConnInfoItem> changed = new List<DbcInfo.DbConnInfoItem>();
                // Changing the name and then the port raises DbName and DbServer once each, in
                // that order.
                dbc.OnDbConnInfoChanged += changed.Add;
                Find<TextBox>(dbc, "txtOraName").Text = "orcl";
                Find<TextBox>(dbc, "txtOraPort").Text = "1522";
                Assert.Equal(new[] { DbcInfo.DbConnInfoItem.DbName, DbcInfo.DbConnInfoItem.DbServer }, changed.ToArray());
            }
            string mdb = Tmp("J68/Out.mdb");
            Assert.True(CreateLocalWorkspace.CreateMdb(mdb, 2) >= 0);
            IWorkspace acc = WorkspaceManage.openWorkspace(mdb, "", "");
            // Each database gets the dataset to pick, holding a polygon class named after it plus
            // DLTB, and a dataset ZZ holding point class ABC.
            AddDatasets(acc, "XF42");
            string sdeDb = "WINJ68";
            IWorkspace sde = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, "", "WINSRV", sdeDb, "sa", "pw");
            AddDatasets(sde, "XF43");

            string picked = null;
            // Boxes must see no message box while Pick runs; Pick returns the chosen dataset name.
            Assert.Empty(Boxes(() => picked = Pick(DatabaseType.Access, "", mdb, "", 1)));
            Assert.Equal("XF42", picked);
            Assert.Empty(Boxes(() => picked = Pick(DatabaseType.SqlServer, "WINSRV", sdeDb, "sa", 1)));
            Assert.Equal("XF43", picked);
            Assert.Empty(Boxes(() => picked = Pick(DatabaseType.SqlServer, "WINSRV", sdeDb, "sa", 0)));
            // Index 0 is the root entry, returned as its display text.
            Assert.Equal("<根要素集>", picked);
        }

        private static void AddDatasets(IWorkspace ws, string good)
        {
            ISpatialReference sr = new UnknownCoordinateSystemClass();
            CreateDataset.CreateFeatureDataset(ws, good, sr);
            new CreateDataset(ws, sr, good).createFeatureClass(good + "DLTB", esriGeometryType.esriGeometryPolygon, null, 2);
            CreateDataset.CreateFeatureDataset(ws, "ZZ", sr);
            new CreateDataset(ws, sr, "ZZ").createFeatureClass("ABC", esriGeometryType.esriGeometryPoint, null, 2);
        }

        /// <summary>The host's flow: the dialog runs modal, and the choice is read after it closes.</summary>
        private static string Pick(DatabaseType type, string server, string db, string user, int index)
        {
            using (FrmSelOutDb frm = new FrmSelOutDb("输出库"))
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 20 })
            {
                frm.ShowFeatureDataset = true;
                List<object> items = new List<object>();
                Exception error = null;
                t.Tick += (s, e) =>
                {
                    // Stopped first so the dialog is driven only once.
                    t.Stop();
                    try
                    {
                        // Filling the connection fills the dataset combo. Once checked, it lists
                        // only the root entry and one dataset, although ZZ exists in the
                        // workspace.
                        Find<DbcInfo>(frm, "dbcInfo1").SetInitInfo(type, "", server, db, user, "pw");
                        Find<CheckBox>(frm, "chkFeatDset").Checked = true;
                        ComboBox cmb = Find<ComboBox>(frm, "cmbFeatDset");
                        items.AddRange(cmb.Items.Cast<object>());
                        cmb.SelectedIndex = index;
                        Find<Button>(frm, "btnOK").PerformClick();
                    }
                    catch (Exception ex) { error = ex; }
                    finally { if (frm.DialogResult == DialogResult.None) frm.Close(); }
                };
                t.Start();
                DialogResult result = frm.ShowDialog();
                if (error != null) throw error;
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new object[] { "<根要素集>", items[1] }, items);
                Assert.True(((IWorkspace2)frm.GetWorkspace()).get_NameExists(esriDatasetType.esriDTFeatureDataset, "ZZ"));
                return frm.GetFeatureDataset();
            }
        }

        [Fact]
        public void J69_SqlBuilderListsFieldsAndBuildsTheExpression()
        {
            string mdb = Tmp("J69.mdb");
            Assert.True(CreateLocalWorkspace.CreateMdb(mdb, 2) >= 0);
            IWorkspace ws = WorkspaceManage.openWorkspace(mdb, "", "");
            IFieldEdit2 dlmc = new FieldClass();
            dlmc.Name = "DLMC";
            // DLMC has an alias and TBMJ has none, so the alias list shows both forms.
            dlmc.AliasName = "地类名称";
            dlmc.Type = esriFieldType.esriFieldTypeString;
            dlmc.Length = 60;
            IFieldEdit2 area = new FieldClass();
            area.Name = "TBMJ";
            area.Type = esriFieldType.esriFieldTypeDouble;
            ITable table = (ITable)new CreateDataset(ws, null, "").createFeatureClass("DLTB", esriGeometryType.esriGeometryPolygon, new[] { dlmc, area }, 2);

            using (frmSqlBuilder frm = new frmSqlBuilder())
            {
                // Existing text is kept, and the built condition is appended to it.
                frm.SqlWhereString = "TBMJ > 0 AND ";
                frm.UpdateInfo(table);
                // The alias list follows the check box, also when it is set before the form shows.
                Find<CheckBox>(frm, "chkFieldN").Checked = true;
                frm.Show();
                Application.DoEvents();
                Assert.False(Find<ListBox>(frm, "lstAliasN").Visible);
                Find<CheckBox>(frm, "chkFieldN").Checked = false;
                Application.DoEvents();
                ListBox alias = Find<ListBox>(frm, "lstAliasN"), names = Find<ListBox>(frm, "lstFieldN");
                Assert.Equal(new[] { "OBJECTID", "DLMC", "TBMJ" }, names.Items.Cast<string>());
                // A field with an alias shows the alias and a type label; the others show their
                // name.
                Assert.Equal(new[] { "OBJECTID", "地类名称 - 字符", "TBMJ" }, alias.Items.Cast<string>());
                Assert.Equal("*", Find<Button>(frm, "btnMany").Text);
                Assert.True(Find<ListBox>(frm, "lstAccFunc").Visible);
                CheckBox chk = Find<CheckBox>(frm, "chkFieldN");
                chk.Checked = true;
                Assert.True(names.Visible);
                Assert.False(alias.Visible);
                chk.Checked = false;
                Assert.False(names.Visible);
                Assert.True(alias.Visible);

                // Double-clicking DLMC inserts the field name. The two buttons and the typed value
                // then complete the condition, giving DLMC = '水田' after the prefix.
                alias.SelectedIndex = 1;
                Raise(alias, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 20, 0));
                Find<Button>(frm, "button1").PerformClick();
                Find<Button>(frm, "button17").PerformClick();
                TextBox txt = Find<TextBox>(frm, "txtWhere");
                txt.SelectedText = "水田";
                Find<Button>(frm, "btnOK").PerformClick();
                Assert.Equal("TBMJ > 0 AND DLMC = '水田'", frm.SqlWhereString);

                // Expression mode turns off the AND button and leaves OBJECTID out of the field
                // names.
                frm.SetExpressType(true);
                Assert.False(Find<Button>(frm, "btnCondiAND").Enabled);
                Assert.Equal(new[] { "DLMC", "TBMJ" }, names.Items.Cast<string>());
            }
        }
    }
}

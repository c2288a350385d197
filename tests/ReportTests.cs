/*
 * Drives the report window frmReport through its public load and save calls and through its menus,
 * the way a user would. Templates are CellReport XML written to a temp folder. Results are checked
 * by saving to CSV or another format and reading the text back. Menu clicks a named menu item
 * while a timer answers or closes each modal dialog it opens, and FileName's answer types a path
 * into Mono's file dialog. The private cllMain grid is read directly to check cell values and
 * merge ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxCELL50Lib;
using ESRI.ArcGIS.Geodatabase;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace MelreRia.CommModule.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Shared template: A1 takes the macro title and is merged over four columns, and row 2
        /// takes column captions. Row 3 repeats per record with a row number, a name blanked when
        /// repeated, an area with one decimal and a formula doubling it. C4 sums the area. With
        /// FilledReport's rows the CSV reads 1,a,1.2,2.4 / 2,,2,4 / 3,b,3.5,7 and the sum row reads
        /// 6.7.
        /// </summary>
        private const string Templ =
            "<CellReport><Sheet name=\"R\" cols=\"6\" rows=\"6\">" +
            "<C c=\"1\" r=\"1\" Text=\"%%$CUSTitle\"/><Merge range=\"1,1,4,1\"/>" +
            "<C c=\"1\" r=\"2\" Text=\"No\"/><C c=\"2\" r=\"2\" Text=\"%%^NAME\"/><C c=\"3\" r=\"2\" Text=\"%%^AREA\"/>" +
            "<C c=\"1\" r=\"3\" Text=\"%%!#\"/><C c=\"2\" r=\"3\" Text=\"%%!M!NAME\"/><C c=\"3\" r=\"3\" Text=\"%%!AREA{1}\"/>" +
            "<C c=\"4\" r=\"3\" Formula=\"C3*2\"/><C c=\"3\" r=\"4\" Text=\"%%!~{1}\"/><C c=\"3\" r=\"5\" Text=\"ha\"/></Sheet></CellReport>";

        /// <summary>
        /// All files share one ReportTests folder under the temp path, and a reused name overwrites
        /// the earlier file. With null content nothing is written, so the helper also names output
        /// files and files that must not exist, such as missing.cll.
        /// </summary>
        private static string TempFile(string name, string content)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ReportTests");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            if (content != null)
            {
                File.WriteAllText(path, content);
            }
            return path;
        }

        /// <summary>
        /// Two of the three rows share the name a, so the template's repeated-name merge has rows
        /// to join. The macro Title puts Areas into the title cell, and the column captions Name
        /// and Area fill the header row.
        /// </summary>
        private static frmReport FilledReport()
        {
            ListView lv = new ListView();
            lv.Columns.Add("NAME", "Name");
            lv.Columns.Add("AREA", "Area");
            lv.Items.Add(new ListViewItem(new[] { "a", "1.25" }));
            lv.Items.Add(new ListViewItem(new[] { "a", "2" }));
            lv.Items.Add(new ListViewItem(new[] { "b", "3.5" }));
            frmReport f = new frmReport();
            f.SetCustomMarco(new Dictionary<string, string> { { "Title", "Areas" } });
            f.LoadData(lv, frmReport.FillItem.ALL, TempFile("t.cll", Templ), "T");
            return f;
        }

        /// <summary>Clicks a menu item while a timer answers the modal dialogs it opens, in turn; others (and any
        /// still open after 2 s) are closed. Returns the titles of the dialogs seen, "!" marking closed ones.</summary>
        private static List<string> Menu(frmReport f, string name, params Action<Form>[] answers)
        {
            List<string> seen = new List<string>();
            HashSet<Form> done = new HashSet<Form>();
            Exception error = null;
            Stopwatch sw = Stopwatch.StartNew();
            using (Timer t = new Timer { Interval = 20 })
            {
                t.Tick += (s, e) =>
                {
                    Form d = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible && (!done.Contains(x) || sw.ElapsedMilliseconds > 2000));
                    if (d == null) return;
                    // A dialog is answered only on first sight, only while answers remain, and
                    // only within 2 s. Answers therefore go out in the order dialogs appear. With
                    // one answer, a second dialog is recorded as "!" and closed.
                    bool answer = done.Add(d) && seen.Count < answers.Length && sw.ElapsedMilliseconds <= 2000;
                    seen.Add((answer ? "" : "!") + d.Text);
                    Action<Form> act = answer ? answers[seen.Count - 1] : x => x.Close();
                    // Run outside the tick: Mono holds this timer back while its tick runs.
                    d.BeginInvoke((Action)(() =>
                    {
                        // A throwing answer would leave the dialog up and PerformClick blocked.
                        // Closing the dialog ends its modal loop, and the exception is rethrown
                        // with the titles seen once the click returns.
                        try { act(d); }
                        catch (Exception x) { error = x; d.Close(); }
                    }));
                };
                t.Start();
                // Searches the second-level items of every top menu; Single fails if the name is
                // absent or repeated. PerformClick returns only after every modal dialog it opened
                // has closed, because the timer ticks inside their message loops.
                f.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Name == name).PerformClick();
            }
            // Lets calls still queued by BeginInvoke run before the result is checked.
            Application.DoEvents();
            if (error != null) throw new InvalidOperationException(name + ": " + string.Join("|", seen), error);
            return seen;
        }

        /// <summary>In Mono's file dialog: goes to the path's folder (the remembered one, shared by all Mono programs,
        /// may be gone), types the path and presses the Open/Save button.</summary>
        private static Action<Form> FileName(string path)
        {
            return d =>
            {
                // The visible modal form is Mono's private DialogForm, and its owner field holds
                // the FileDialog. The dialog's private file view, name box and Open/Save button
                // are then read by field name. If any name is absent, the lookup yields null and a
                // NullReferenceException, which Menu reports.
                object dlg = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
                Func<string, Control> get = n => (Control)typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                Control view = get("mwfFileView");
                view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(path) });
                get("fileNameComboBox").Text = path;
                ((Button)get("openSaveButton")).PerformClick();
            };
        }

        /// <summary>
        /// Returns the merged range holding the cell as the four bounds the control writes by ref,
        /// read in column, row, column, row order. An unmerged cell gives its own coordinates, for
        /// example (2,2,2,2).
        /// </summary>
        private static int[] Merged(AxCell cell, int col, int row)
        {
            int[] m = new int[4];
            cell.GetMergeRange(col, row, ref m[0], ref m[1], ref m[2], ref m[3]);
            return m;
        }

        [Fact]
        public void J70_ReportWindow_MenusOpenSaveExportFormatMergeAndClose()
        {
            // B5 is B3+B4 = 1000+3000 = 4000 and C3 is B3/B5 = 0.25. Once B4 becomes 4000 they
            // recalculate to 5000 and 0.2.
            string cll = TempFile("j70.cll", "<CellReport><Sheet name=\"R\" cols=\"5\" rows=\"6\"><C c=\"1\" r=\"1\" Text=\"Alpha\"/>" +
                "<C c=\"2\" r=\"1\" Text=\"Beta\"/><C c=\"1\" r=\"2\" Text=\"Gamma\"/><C c=\"1\" r=\"3\" Text=\"水田\"/><C c=\"2\" r=\"3\" Text=\"1000\"/>" +
                "<C c=\"2\" r=\"4\" Text=\"3000\"/><C c=\"2\" r=\"5\" Formula=\"B3+B4\"/><C c=\"3\" r=\"3\" Formula=\"B3/B5\"/></Sheet></CellReport>");
            // Parallel arrays: menus[i] saves to outs[i], and that file's text must contain
            // expect[i]. outs[0] is the cell format and outs[5] is the PDF.
            string[] menus = { "mniFSave", "mniEExcel", "mniEText", "mniECSV", "mniEHtml", "mniEPDF" };
            string[] outs = new[] { "j70s.cll", "j70.xml", "j70.txt", "j70.csv", "j70.htm", "j70.pdf" }.Select(n => TempFile(n, null)).ToArray();
            string[] expect = { "Text=\"Alpha\"", "<Data ss:Type=\"String\">Alpha</Data>", "Alpha\tBeta", "Alpha,Beta", "font-weight:bold;white-space:nowrap;\">Alpha<", "(Alpha) Tj" };
            foreach (string p in outs) File.Delete(p);
            using (frmReport f = new frmReport())
            {
                f.Show();
                Application.DoEvents();
                AxCell cell = (AxCell)typeof(frmReport).GetField("cllMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                Assert.Equal(new[] { "打开报表文件" }, Menu(f, "mniFOpen", FileName(cll)));
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, new[] { cell.GetCellString(1, 1, 0), cell.GetCellString(2, 1, 0), cell.GetCellString(1, 2, 0) });
                Assert.Equal(new[] { 4000, 0.25 }, new[] { cell.GetCellDouble(2, 5, 0), cell.GetCellDouble(3, 3, 0) });
                // The user types 4000 into B4 and presses Return.
                cell.SetSelectRange(2, 4, 2, 4);
                // A printable key on the grid starts in-cell editing in a TextBox child. Return on
                // that editor commits its text to the selected B4.
                WindowsTests.Raise(cell, "OnKeyPress", new KeyPressEventArgs('4'));
                TextBox editor = cell.Controls.OfType<TextBox>().Single();
                editor.Text = "4000";
                WindowsTests.Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal(new[] { 5000, 0.2 }, new[] { cell.GetCellDouble(2, 5, 0), cell.GetCellDouble(3, 3, 0) });

                cell.SetSelectRange(1, 1, 2, 2);
                // With A1:B2 selected, the properties dialog edits a PropertyGrid object. Setting
                // Bold through its property descriptor and pressing the accept button applies it,
                // as Bold="True" in the saved file shows.
                Assert.Equal(new[] { "Cell properties" }, Menu(f, "mniPCell", d =>
                {
                    object proto = d.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                    TypeDescriptor.GetProperties(proto)["Bold"].SetValue(proto, true);
                    ((Button)d.AcceptButton).PerformClick();
                }));
                // Merge and unmerge act on the A1:B2 selection without any dialog, and Save right
                // after opening writes back to the opened file without asking.
                Assert.Empty(Menu(f, "mniPMerge"));
                Assert.Equal(new[] { 1, 1, 2, 2 }, Merged(cell, 2, 2));
                Assert.Empty(Menu(f, "mniPUnmerge"));
                Assert.Equal(new[] { 2, 2, 2, 2 }, Merged(cell, 2, 2));
                Assert.Empty(Menu(f, "mniFSave"));
                Assert.Contains("Bold=\"True\"", File.ReadAllText(cll));

                // With NewFile set, Save asks for a name, so every menu in the loop, Save
                // included, shows exactly one file dialog; the flag is false afterwards.
                f.NewFile = true;
                for (int i = 0; i < menus.Length; i++)
                {
                    Assert.Single(Menu(f, menus[i], FileName(outs[i])));
                    Assert.Contains(expect[i], File.ReadAllText(outs[i]));
                }
                // Besides the literal (Alpha), the PDF holds a second text operand in hexadecimal
                // form.
                Assert.Contains("<6C347530> Tj", File.ReadAllText(outs[5]));
                Assert.False(f.NewFile);
                // These four items open no dialog here. The last one merges A1:B2 again, leaving
                // unsaved changes for the exit checks.
                foreach (string m in new[] { "mniFSet", "mniFPrev", "mniFPrint", "mniPMerge" })
                {
                    Assert.Empty(Menu(f, m));
                }
                Assert.Equal(new[] { 1, 1, 2, 2 }, Merged(cell, 1, 1));

                // Exit with unsaved changes asks once. Cancel keeps the window shown, and No hides
                // it without saving, so outs[0], saved before the second merge, still has no
                // merge.
                Assert.Equal(new[] { "保存提示" }, Menu(f, "mniFExit", d => d.DialogResult = DialogResult.Cancel));
                Assert.True(f.Visible);
                Assert.Equal(new[] { "保存提示" }, Menu(f, "mniFExit", d => d.DialogResult = DialogResult.No));
                Assert.False(f.Visible);
                Assert.DoesNotContain("<Merge", File.ReadAllText(outs[0]));
            }
        }

        [Fact]
        public void J71_LoadData_FillsMarkersRowsSumsAndMerges()
        {
            // Traces the template: 1.25 shows as 1.2 and doubles to 2.4, the repeated a is blank,
            // the sum row reads 6.7, and the literal ha stays in place.
            using (frmReport f = FilledReport())
            {
                string csv = TempFile("r.csv", null);
                Assert.True(f.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal(new[] { "Areas,,,", "No,Name,Area,", "1,a,1.2,2.4", "2,,2,4", "3,b,3.5,7", ",,6.7,", ",,ha," }, File.ReadAllLines(csv));
            }
            // The same template, filled from a geodatabase cursor. Of the areas 1200.5, 800.5 and
            // 500, the filter keeps the first two, giving doubles 2401 and 1601. Skip(2) passes
            // over the title and header lines.
            ITable t = TestData.Table(TestData.NewMdb("rpt71"), "TB", "NAME", "AREA:d");
            foreach (double area in new[] { 1200.5, 800.5, 500 }) TestData.Row(t, "NAME", "p" + area, "AREA", area);
            using (frmReport g = new frmReport())
            {
                g.LoadData(t.Search(new QueryFilterClass { WhereClause = "AREA > 700" }, false), TempFile("t.cll", Templ), "T");
                string csv = TempFile("r71.csv", null);
                Assert.True(g.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal(new[] { "1,p1200.5,1200.5,2401", "2,p800.5,800.5,1601" }, File.ReadAllLines(csv).Skip(2).Take(2));
            }
        }

        [Fact]
        public void J72_SetCellData_FillsMatchingConditionsAndClearsTheRest()
        {
            // A condition cell takes V when all its keys match. K=x holds for A1, and K=y and J=1
            // hold for B1 (&amp; is an escaped &). C1's K=z never matches, and row 2 holds macros
            // that get no value.
            string templ = "<CellReport><Sheet name=\"S\" cols=\"4\" rows=\"3\"><C c=\"1\" r=\"1\" Text=\"%%?V@K=x\"/>" +
                "<C c=\"2\" r=\"1\" Text=\"%%?V@K=y&amp;J=1\"/><C c=\"3\" r=\"1\" Text=\"%%?V@K=z\"/><C c=\"1\" r=\"2\" Text=\"%%$CUSnone\"/><C c=\"2\" r=\"2\" Text=\"%%$X\"/></Sheet></CellReport>";
            using (frmReport f = new frmReport())
            {
                Assert.True(f.LoadTempl(TempFile("c.cll", templ), null));
                f.SetCellData(new Dictionary<string, object> { { "V", 1.5 }, { "K", "x" } });
                f.SetCellData(new Dictionary<string, object> { { "V", "w" }, { "K", "y" }, { "J", "1" } });
                f.FinishCellData(true);
                string csv = TempFile("c.csv", null);
                Assert.True(f.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal(new[] { "1.5,w" }, File.ReadAllLines(csv));
                Assert.False(f.LoadTempl(TempFile("missing.cll", null), null));
            }
        }

        [Fact]
        public void J73_SaveToFile_EveryFormatReopensAndNewFileFlag()
        {
            string cll = TempFile("saved.cll", "old");
            using (frmReport f = FilledReport())
            {
                Assert.True(f.NewFile);
                f.NewFile = false;
                Assert.False(f.NewFile);
                Assert.True(f.SaveToFile(cll, frmReport.FileFormat.CELL));
                // Each row gives a format name, a file and a fragment. The four-column title merge
                // becomes colspan 4 in HTML and MergeAcross 3 in the EXCEL output. The name merged
                // over two rows gives MergeDown 1, and TEXT separates cells with ^.
                string[][] exports = { new[] { "HTML", "r.htm", "<td colspan=\"4\"" }, new[] { "TEXT", "r.txt", "3^b^3.5^7" },
                    new[] { "EXCELXML", "r.xml", "ss:MergeDown=\"1\"" }, new[] { "EXCEL", "r.xls", "ss:MergeAcross=\"3\"" }, new[] { "PDF", "r.pdf", "(Areas) Tj" } };
                foreach (string[] x in exports)
                {
                    Assert.True(f.SaveToFile(TempFile(x[1], "old"), (frmReport.FileFormat)Enum.Parse(typeof(frmReport.FileFormat), x[0])));
                    Assert.Contains(x[2], File.ReadAllText(TempFile(x[1], null)));
                }
            }
            using (frmReport g = new frmReport())
            {
                // Reopening the saved cell file as a template keeps the filled values, so the
                // third record is the fifth CSV line, and it marks the report as new.
                Assert.True(g.LoadTempl(cll, "again"));
                Assert.True(g.NewFile);
                string csv = TempFile("saved.csv", null);
                Assert.True(g.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal("3,b,3.5,7", File.ReadAllLines(csv)[4]);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class ReportTests
    {
        private const string Templ =
            "<CellReport><Sheet name=\"R\" cols=\"6\" rows=\"6\">" +
            "<C c=\"1\" r=\"1\" Text=\"%%$CUSTitle\"/><Merge range=\"1,1,4,1\"/>" +
            "<C c=\"1\" r=\"2\" Text=\"No\"/><C c=\"2\" r=\"2\" Text=\"%%^NAME\"/><C c=\"3\" r=\"2\" Text=\"%%^AREA\"/>" +
            "<C c=\"1\" r=\"3\" Text=\"%%!#\"/><C c=\"2\" r=\"3\" Text=\"%%!M!NAME\"/><C c=\"3\" r=\"3\" Text=\"%%!AREA{1}\"/>" +
            "<C c=\"4\" r=\"3\" Formula=\"C3*2\"/><C c=\"3\" r=\"4\" Text=\"%%!~{1}\"/></Sheet></CellReport>";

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

        [Fact]
        public void J70_ReportWindow_ExportsEveryFormat()
        {
            using (frmReport f = FilledReport())
            {
                Assert.True(f.SaveToFile(TempFile("r.htm", null), frmReport.FileFormat.HTML));
                Assert.Contains("<td colspan=\"4\"", File.ReadAllText(TempFile("r.htm", null)));
                Assert.True(f.SaveToFile(TempFile("r.txt", null), frmReport.FileFormat.TEXT));
                Assert.Contains("3^b^3.5^7", File.ReadAllText(TempFile("r.txt", null)));
                Assert.True(f.SaveToFile(TempFile("r.xml", null), frmReport.FileFormat.EXCELXML));
                Assert.Contains("ss:MergeDown=\"1\"", File.ReadAllText(TempFile("r.xml", null)));
                Assert.True(f.SaveToFile(TempFile("r.xls", null), frmReport.FileFormat.EXCEL));
                Assert.True(f.SaveToFile(TempFile("r.pdf", null), frmReport.FileFormat.PDF));
                string pdf = File.ReadAllText(TempFile("r.pdf", null));
                Assert.StartsWith("%PDF-1.4", pdf);
                Assert.Contains("(Areas) Tj", pdf);
            }
        }

        [Fact]
        public void J71_LoadData_FillsMarkersRowsSumsAndMerges()
        {
            using (frmReport f = FilledReport())
            {
                string csv = TempFile("r.csv", null);
                Assert.True(f.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal(new[] { "Areas,,,", "No,Name,Area,", "1,a,1.2,2.4", "2,,2,4", "3,b,3.5,7", ",,6.7," }, File.ReadAllLines(csv));
            }
        }

        [Fact]
        public void J72_SetCellData_FillsMatchingConditionsAndClearsTheRest()
        {
            string templ = "<CellReport><Sheet name=\"S\" cols=\"4\" rows=\"3\"><C c=\"1\" r=\"1\" Text=\"%%?V@K=x\"/>" +
                "<C c=\"2\" r=\"1\" Text=\"%%?V@K=y&amp;J=1\"/><C c=\"3\" r=\"1\" Text=\"%%?V@K=z\"/><C c=\"1\" r=\"2\" Text=\"%%$CUSnone\"/></Sheet></CellReport>";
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
        public void J73_SaveToFile_CellFormatReopensAndNewFileFlag()
        {
            string cll = TempFile("saved.cll", "old");
            using (frmReport f = FilledReport())
            {
                Assert.True(f.NewFile);
                f.NewFile = false;
                Assert.False(f.NewFile);
                Assert.True(f.SaveToFile(cll, frmReport.FileFormat.CELL));
            }
            using (frmReport g = new frmReport())
            {
                Assert.True(g.LoadTempl(cll, "again"));
                Assert.True(g.NewFile);
                string csv = TempFile("saved.csv", null);
                Assert.True(g.SaveToFile(csv, frmReport.FileFormat.CSV));
                Assert.Equal("3,b,3.5,7", File.ReadAllLines(csv)[4]);
            }
        }
    }
}

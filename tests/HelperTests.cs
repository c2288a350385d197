/*
 * Checks the static helpers in Utility, the SQL dialect helper and the ListView comparers, using
 * fixed inputs and expected outputs. None of the tests needs a database. The expected strings fix
 * exact formats (hex case, escape tokens, dialect syntax), so any change to a helper's output
 * format breaks an assertion here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class HelperTests
    {
        [Fact]
        public void J1_TransDatasetName_MapsRootAndWholeDatabase()
        {
            // With true, null and {@} become display labels; with false, labels map back, and the
            // root label becomes an empty string. Other names pass through unchanged.
            Assert.Equal("<根要素集>", Utility.TransDatasetName(null, true));
            Assert.Equal("<整个数据库>", Utility.TransDatasetName("{@}", true));
            Assert.Equal("{@}", Utility.TransDatasetName("<整个数据库>", false));
            Assert.Equal(string.Empty, Utility.TransDatasetName("<根要素集>", false));
            Assert.Equal("DLTB", Utility.TransDatasetName("DLTB", true));
        }

        [Fact]
        public void J2_MD5Encrypt_HexWithoutZeroPadding()
        {
            // md5("abc") = 900150983cd24fb0d6963f7d28e17f72: bytes 0x01 and 0x0f lose their zero.
            Assert.Equal("90150983CD24FB0D6963F7D28E17F72", Utility.MD5Encrypt("abc"));
            // Empty input gives an empty string rather than a digest.
            Assert.Equal(string.Empty, Utility.MD5Encrypt(""));
        }

        [Fact]
        public void J3_LoadObjectAndCreateOperateObject()
        {
            Assert.IsType<LVNumberComparer>(Utility.LoadObject(null, "MelreRia.CommModule.LVNumberComparer"));
            string sParam;
            // The text after the comma names the assembly file, and the text after ? comes back
            // through sParam. An empty spec yields null.
            object oCmd = Utility.CreateOperateObject("MelreRia.CommModule.Tests.HelperTests,MelreRia.CommModule.Tests.dll?p=1", typeof(Utility), out sParam);
            Assert.IsType<HelperTests>(oCmd);
            Assert.Equal("p=1", sParam);
            Assert.IsType<LVDateComparer>(Utility.CreateOperateObject("MelreRia.CommModule.LVDateComparer", typeof(Utility), out sParam));
            Assert.Null(Utility.CreateOperateObject("", typeof(Utility), out sParam));
        }

        [Fact]
        public void J4_TextArrayAndValueHelpers()
        {
            // The length is clamped to the end of the string: start 2, length 10 on six characters
            // gives cdef.
            Assert.Equal("cdef", Utility.GetSubstring("abcdef", 2, 10));
            Assert.Equal("bc", Utility.GetSubstring("abcdef", 1, 2));
            // The bool allows decimals: 1.5 fails without it, and 1.2.3 fails even with it.
            Assert.True(Utility.IsNumeric("-12.5", true));
            Assert.False(Utility.IsNumeric("1.2.3", true));
            Assert.False(Utility.IsNumeric("1.5", false));
            Assert.Equal("&lt;a&gt; &amp; &quot;", Utility.ToXmlString("<a> & \""));
            // An & in the input becomes &amp;, so a literal &cr; is not read back as a carriage
            // return. The round trip restores the raw text exactly.
            string sRaw = "a,b&cr;\r\n";
            Assert.Equal("a&com;b&amp;cr;&cr;&lf;", Utility.ToTableString(sRaw));
            Assert.Equal(sRaw, Utility.FromTableString(Utility.ToTableString(sRaw)));
            // A name matches on its own or with an underscore suffix, ignoring case; ROADS does
            // not match ROAD.
            Assert.True(Utility.IsTableName("ROAD_2", "road"));
            Assert.False(Utility.IsTableName("ROADS", "ROAD"));
            Assert.Matches(@"^<\d+:\d+>$", Utility.FormatTime());
            // Returns the index or -1; the bool turns on case-insensitive matching, and lists work
            // as well as arrays.
            Assert.Equal(1, Utility.ArrayFindItem(new[] { "a", "B" }, "b", true));
            Assert.Equal(-1, Utility.ArrayFindItem(new[] { "a", "B" }, "b", false));
            Assert.Equal(0, Utility.ArrayFindItem(new List<string> { "X" }, "x", true));
            Assert.True(Utility.PropSame(1.25, 1.25));
            Assert.False(Utility.PropSame(1.25, 1.5));
            // null and the empty string compare as equal.
            Assert.True(Utility.PropSame(null, ""));
            // Converts the text to the type of the sample value; Chinese-style date text parses
            // too.
            Assert.Equal(12.0, Utility.ToSameTypeValue("12", 0.0));
            Assert.Equal(new DateTime(2023, 5, 6, 7, 8, 9), Utility.ToSameTypeValue("2023年5月6日 7时8分9秒", DateTime.MinValue));
        }

        [Fact]
        public void J15_SqlFunc_DialectFragments()
        {
            SqlFunc sql = new SqlFunc(DatabaseType.SqlServer);
            // SQL Server uses CHARINDEX with the two arguments swapped.
            Assert.Equal("CHARINDEX(b,a)", sql.Func_InStr("a", "b"));
            Assert.Equal("+", sql.Oper_StrAdd());
            // || outside quotes becomes +, while || inside a string literal stays as written.
            Assert.Equal("a+'x||y'", sql.ReplaceStrAdd("a||'x||y'"));
            SqlFunc ora = new SqlFunc(DatabaseType.Oracle);
            // Oracle GUID literals gain braces inside the quotes.
            Assert.Equal("'{x1}'", ora.Func_Toguid("'x1'"));
            Assert.Equal("a||b", ora.ReplaceStrAdd("a||b"));
            SqlFunc acc = new SqlFunc(DatabaseType.Access);
            Assert.Equal("Lcase(x)", acc.Func_Lower("x"));
            // Access uses * as its wildcard, so % is rewritten in the like pattern, while '1%'
            // after = stays.
            Assert.Equal("NAME like 'a*' and CODE='1%'", acc.ReplaceMathOper("NAME like 'a%' and CODE='1%'"));
        }

        [Fact]
        public void J24_ComparersAndDateParsing()
        {
            // Reads both a compact 14-digit stamp and a Chinese date without a time.
            Assert.Equal(new DateTime(2023, 5, 6, 7, 8, 9), LVDateComparer.FormatDate("20230506070809"));
            Assert.Equal(new DateTime(2023, 5, 6), LVDateComparer.FormatDate("2023年5月6日"));
            ListView lsv = new ListView();
            lsv.Columns.Add("a");
            lsv.Columns.Add("n");
            foreach (string n in new[] { "10", "9", "100" }) lsv.Items.Add(new ListViewItem(new[] { n, n }));
            System.Collections.IComparer num = new LVNumberComparer(1, SortOrder.Descending);
            // Descending by number, 10 comes before 9, so comparing item 0 (10) with item 1 (9)
            // gives a negative result.
            Assert.True(num.Compare(lsv.Items[0], lsv.Items[1]) < 0);
            // Blank and text cells sort before the numbers.
            ListViewItem[] mixed = new[] { "10", "", "9", "x", "100" }.Select(n => new ListViewItem(new[] { n, n })).ToArray();
            Array.Sort(mixed, new LVNumberComparer(1, SortOrder.Ascending));
            Assert.Equal(new[] { "9", "10", "100" }, mixed.Skip(2).Select(i => i.Text));
            System.Collections.IComparer txt = new LVBaseComparer(1, SortOrder.Ascending);
            // As text, "10" sorts before "9" because '1' precedes '9'.
            Assert.True(txt.Compare(lsv.Items[0], lsv.Items[1]) < 0);
            // After two calls on the same column, the ListView still has a ListViewItemComparer as
            // its sorter.
            ListViewItemComparer.sortListviewByColumn(lsv, 1);
            ListViewItemComparer.sortListviewByColumn(lsv, 1);
            Assert.IsType<ListViewItemComparer>(lsv.ListViewItemSorter);
        }
    }
}

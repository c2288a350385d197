/*
 * Provides column sorters for a WinForms ListView. LVBaseComparer holds a column index and a
 * SortOrder. Its IComparer.Compare rejects a disabled column, or items with too few subitems, and
 * otherwise calls the virtual CompareOpt, which the date and number subclasses override to parse
 * cell text. The public static FormatDate turns several date-time text layouts into a DateTime and
 * falls back to year 1. ListViewItemComparer is a separate sorter with its own direction flag. Its
 * static sortListviewByColumn flips the direction when the same column is chosen again and
 * installs a fresh sorter for a new column, and column 0 sorts by checkbox state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelreRia.CommModule
{
    //
    // 摘要:
    //     基于列表视图控件的基类对象排序器
    public class LVBaseComparer : IComparerEx, System.Collections.IComparer
    {
        // 变量
        protected int col;
        /// <summary>
        /// Only the CompareOpt overrides read this. Any value other than Descending, None included,
        /// gives ascending order.
        /// </summary>
        protected SortOrder sort;

        // 默认构造函数
        public LVBaseComparer()
            : this(-1, SortOrder.None)
        {
        }

        /// <summary>
        /// A column of -1 makes every pair compare equal, so this sorter then imposes no order.
        /// </summary>
        public LVBaseComparer(int iSortCol, SortOrder iSortType)
        {
            col = iSortCol;
            sort = iSortType;
        }

        //
        // 摘要:
        //     每一次比较的排列的列的数量
        int IComparerEx.SortColumn
        {
            get { return col; }
            // The setter only assigns the field, so the new column is used from the next Compare
            // call and nothing is re-sorted here.
            set { col = value; }
        }
        //
        // 摘要:
        //     每一次比较后的排列状态
        SortOrder IComparerEx.SortType
        {
            get { return sort; }
            set { sort = value; }
        }

        //
        // 摘要:
        //     比较两个对象，确定一个的是否小于，等于或大于另一个对象。
        //
        // 返回结果:
        // 小于零 x 小于 y。
        // 零 x 等于 y。
        // 大于零 x 大于 y。
        //
        // 参数:
        // x:
        // 要比较的第一个对象。
        //
        // y:
        // 要比较的第二个对象。
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            // Both arguments are cast to ListViewItem. If either item lacks a subitem at col, the
            // pair counts as equal instead of indexing out of range. For example, col 3 with only
            // three subitems (indices 0 to 2) returns 0.
            if (col == -1 || ((ListViewItem)x).SubItems.Count <= col || ((ListViewItem)y).SubItems.Count <= col)
            {
                return 0;
            }

            // This is reached only when both items have a subitem at col, so overrides may index
            // SubItems[col] directly.
            return CompareOpt(x, y);
        }

        /// <summary>
        /// 字符串比较时用
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        protected virtual int CompareOpt(Object x, Object y)
        {
            // string.Compare is culture-aware and character by character, so numeric text such as
            // "10" sorts before "9"; LVNumberComparer exists for that case.
            int iRst = string.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);

            if (sort == SortOrder.Descending)
            {	// 如果要降序排序则求反
                iRst = -iRst;
            }

            return iRst;
        }
    }


    /// <summary>
    /// 支持日期类型的排序器
    /// </summary>
    public class LVDateComparer : LVBaseComparer
    {
        // 默认构造函数
        public LVDateComparer()
            : base(-1, SortOrder.Ascending)
        {
        }

        public LVDateComparer(int iSortCol, SortOrder iSortType)
            : base(iSortCol, iSortType)
        {
        }

        /// <summary>
        /// Two cells that both fail to parse both become year 1 and so compare equal.
        /// </summary>
        protected override int CompareOpt(Object x, Object y)
        {
            DateTime dx = FormatDate(((ListViewItem)x).SubItems[col].Text);
            DateTime dy = FormatDate(((ListViewItem)y).SubItems[col].Text);

            int iRst = 0;
            if (dx > dy)
            {
                iRst = 1;
            }
            else if (dx < dy)
            {
                iRst = -1;
            }

            if (sort == SortOrder.Descending)
            {	// 如果要降序排序则求反
                iRst = -iRst;
            }

            return iRst;
        }

        public static DateTime FormatDate(string sVal)
        {
            // The year and month markers become '-', the day and second markers become spaces, and
            // the hour and minute markers become ':'. For example, "7时8分9秒" becomes "7:8:9" after
            // Trim.
            sVal = sVal.Replace('年', '-').Replace('月', '-').Replace('日', ' ').Replace('时', ':').Replace('分', ':').Replace('秒', ' ').Trim();
            // Blank or whitespace-only text returns the minimum date at year 1, the same value the
            // catch gives.
            if (string.IsNullOrEmpty(sVal))
                return new DateTime(1, 1, 1);

            DateTime dt;
            try
            {
                int year = 1, month = 1, day = 1;
                int hour = 0, minute = 0, second = 0;
                int inx = 0;

                // IndexOf > 0 needs the separator after the first character. Text that starts with
                // '-' or ':' therefore goes to the fixed-width digit branch.
                if (sVal.IndexOf('-') > 0 || sVal.IndexOf(':') > 0)
                {
                    string[] vals = sVal.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string[] ss;
                    // The first space-separated token is a date only if it contains '-'. Otherwise
                    // a time-only value such as "7:8:9" keeps year 1, month 1 and day 1.
                    if (vals[inx].IndexOf('-') > 0)
                    {
                        // Three '-' parts are expected. With fewer, ss[2] throws and the catch
                        // returns year 1.
                        ss = vals[inx].Split("-".ToCharArray());
                        year = Convert.ToInt32(ss[0].Trim());
                        month = Convert.ToInt32(ss[1].Trim());
                        day = Convert.ToInt32(ss[2].Trim());
                        ++inx;
                    }

                    // A date with no time part leaves inx past the last token and keeps midnight.
                    if (inx < vals.Length && vals[inx].IndexOf(':') > 0)
                    {
                        ss = vals[inx].Split(':');
                        hour = Convert.ToInt32(ss[0].Trim());
                        minute = Convert.ToInt32(ss[1].Trim());
                        // All three time parts are required. "7:8" throws and falls back to year
                        // 1.
                        second = Convert.ToInt32(ss[2].Trim());
                    }
                }
                else
                {
                    // Without separators the text is read as fixed-width digits. Six characters
                    // mean HHmmss; any other length starts with yyyyMMdd, and fewer than eight
                    // characters throw in Substring.
                    int len = sVal.Length;
                    if (len == 6)
                    {
                        hour = Convert.ToInt32(sVal.Substring(0, 2));
                        minute = Convert.ToInt32(sVal.Substring(2, 2));
                        second = Convert.ToInt32(sVal.Substring(4, 2));
                    }
                    else
                    {
                        year = Convert.ToInt32(sVal.Substring(0, 4));
                        month = Convert.ToInt32(sVal.Substring(4, 2));
                        day = Convert.ToInt32(sVal.Substring(6, 2));

                        // Length 14 means yyyyMMddHHmmss. Length 15 skips one character at index 8
                        // (for example a 'T') and reads the time from index 9. Any other length
                        // keeps midnight.
                        if (len == 14)
                            inx = 8;
                        else if (len == 15)
                            inx = 9;

                        if (inx > 0)
                        {
                            hour = Convert.ToInt32(sVal.Substring(inx, 2));
                            inx += 2;
                            minute = Convert.ToInt32(sVal.Substring(inx, 2));
                            inx += 2;
                            second = Convert.ToInt32(sVal.Substring(inx, 2));
                        }
                    }
                }

                // Out-of-range parts such as month 13 or hour 25 throw here and reach the catch.
                dt = new DateTime(year, month, day, hour, minute, second);
            }
            catch
            {
                // Any parse or range failure yields year 1, so unparsable cells come first in
                // ascending order.
                dt = new DateTime(1, 1, 1);
            }

            return dt;
        }
    }

    /// <summary>
    /// 支持数字类型的排序器
    /// </summary>
    public class LVNumberComparer : LVBaseComparer
    {
        // 默认构造函数
        public LVNumberComparer()
            : base(-1, SortOrder.Ascending)
        {
        }

        public LVNumberComparer(int iSortCol, SortOrder iSortType)
            : base(iSortCol, iSortType)
        {
        }

        /// <summary>
        /// Both cells are parsed with the current culture's number format. A cell that fails to
        /// parse counts as the smallest number, so blank and text rows sort before the numbers.
        /// </summary>
        protected override int CompareOpt(Object x, Object y)
        {
            int iRst = 0;
            try
            {
                double dx, dy;
                if (!double.TryParse(((ListViewItem)x).SubItems[col].Text.Trim(), out dx)) dx = double.MinValue;
                if (!double.TryParse(((ListViewItem)y).SubItems[col].Text.Trim(), out dy)) dy = double.MinValue;
                if (dx > dy)
                {
                    iRst = 1;
                }
                else if (dx < dy)
                {
                    iRst = -1;
                }

                if (sort == SortOrder.Descending)
                {	// 如果要降序排序则求反
                    iRst = -iRst;
                }
            }
            catch
            {
                // Any exception makes the pair compare equal.
                iRst = 0;
            }

            return iRst;
        }
    }


    /// <summary>
    /// 列表框数据项自定义排序对象
    /// </summary>
    public class ListViewItemComparer : System.Collections.IComparer
    {
        /// <summary>
        /// 排序当前列
        /// </summary>
        /// <param name="lsv">列表框</param>
        /// <param name="column">当前列【0：默认的第一列】</param>
        public static void sortListviewByColumn(ListView lsv, int column)
        {
            // Choosing the same column again flips the direction through eq and re-sorts. A
            // different column installs a new ascending sorter. Assigning ListViewItemSorter makes
            // the ListView sort by itself, so no extra Sort call is needed on those paths.
            if (lsv.ListViewItemSorter != null)
            {
                ListViewItemComparer sorter = lsv.ListViewItemSorter as ListViewItemComparer;
                // eq has a side effect: on a match it negates order before returning true, so the
                // following Sort runs in the reversed direction.
                if (!sorter.eq(column))
                {
                    lsv.ListViewItemSorter = new ListViewItemComparer(column);
                }
                else
                {
                    lsv.Sort();
                }
            }
            else
            {
                lsv.ListViewItemSorter = new ListViewItemComparer(column);
            }
        }

        private int col;
        /// <summary>
        /// Every result is multiplied by order, so -1 reverses the ascending comparison.
        /// </summary>
        private int order = 1;   //默认1为升序排序; -1为降序排序
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column)
        {
            col = column;
        }
        /// <summary>
        /// 比较当前列是否和上次相同，如果相同，则转换排序
        /// </summary>
        /// <param name="cur"></param>
        /// <returns></returns>
        public bool eq(int cur)
        {
            // Only a match toggles order. A mismatch leaves this sorter unchanged, and the caller
            // replaces it.
            if (col == cur)
            {
                order = -order;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 实现接口方法
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            int iRst;
            // Column 0 compares only the Checked flags. With order 1, checked items come first:
            // checked against unchecked returns -1, and two items in the same state return 0.
            if (col == 0)   //选择框列的排序
            {
                bool xCheck, yCheck;
                xCheck = ((ListViewItem)x).Checked;
                yCheck = ((ListViewItem)y).Checked;
                if (xCheck == true)
                {
                    if (yCheck == false)
                        return -1 * order;
                    else
                        return 0;
                }
                else
                {
                    if (yCheck == false)
                        return 0;
                    else
                        return 1 * order;
                }
            }
            else     //其他列的排序
            {
                ListViewItem item1 = (ListViewItem)x;
                ListViewItem item2 = (ListViewItem)y;
                // Other columns use culture-aware text comparison, so col must be a valid subitem
                // index on both items.
                iRst = String.Compare(item1.SubItems[col].Text, item2.SubItems[col].Text);
                return iRst * order;
            }
        }
    }
}

/*
 * Turns a ListView into a small editable grid. LineHeight forces row height through a
 * one-pixel-wide image list. On mouse-up the clicked cell is hit-tested, its column is found with
 * GetSubItemIndex, and the editor control registered for that column is moved onto the list's
 * parent over the cell, shown and focused. Scrolling, item insert/delete messages, header clicks,
 * Leave, Return and Escape all hide the editors again. Header clicks flip a per-column comparer,
 * or a shared default one, between ascending and descending order, and install it as the item
 * sorter. Resizing the control rescales the column widths proportionally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace MelreRia.CommModule
{
    /// <summary>
    /// CListViewEx是在.NET的ListView基础上重写了部分方法，是一个可以当做电子表格的ListView。
    /// 
    /// <p>使用步骤：</p>
    /// <br />1、设置LineHeight属性 和 FullRowSelect属性。 
    /// <br />2、设置Columns属性，添加每一列的显示名称（若每一列的宽度Width不合适，则双击Column边，进行自动设置）。
    /// <br />3、添加行Item时，第一个SubItem必须不能为空。
    /// <br />4、若需要在单击单元格后使用Buddy控件编辑，调用AddItemBuddy方法。
    /// <br />5、若需要对列进行排序，调用AddItemSorter方法。
    /// </summary>
    public class CListViewEx : ListView
    {
        /// <summary>
        /// WndProc hides every editor before the base control handles any of these scroll, wheel,
        /// insert or delete messages, because each of them can move rows out from under a visible
        /// editor.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int WM_HSCROLL = 0x114;
        private const int WM_MOUSEWHEEL = 0x20A;
        private const int LVM_INSERTITEM = 0x1007;
        private const int LVM_DELETEITEM = 0x1008;
        private const int LVM_DELETEALLITEMS = 0x1009;

        /// <summary>
        /// Maps a column index to its editor control. It stays null until the first AddItemBuddy
        /// call, and a column holds at most one editor.
        /// </summary>
        private Dictionary<int, System.Windows.Forms.Control> m_dicItemBuddy = null;
        private Dictionary<int, IComparerEx> m_dicItemSorter = null;
        /// <summary>
        /// Created on the first header click of a column with no comparer of its own. All such
        /// columns share it, so they also share its sort direction.
        /// </summary>
        private IComparerEx m_oDefaultSorter = null;

        /// <summary>
        /// Used only as a SmallImageList whose 1-pixel-wide images set the row height, so its width
        /// never matters.
        /// </summary>
        private System.Windows.Forms.ImageList imgLineHeight;
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            imgLineHeight = new ImageList(components);
            this.SuspendLayout();
            // 
            // imgLineHeight
            // 
            this.imgLineHeight.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgLineHeight.ImageSize = new System.Drawing.Size(1, 1);
            this.imgLineHeight.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // CListViewEx
            // 
            this.Resize += new System.EventHandler(this.CListViewEx_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CListViewEx_MouseUp);
            this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.CListViewEx_ColumnClick);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CListViewEx()
        {
            InitializeComponent();
        }

 
        #region 属性

        /// <summary>
        /// A value of 0, or anything up to 8, forces no row height.
        /// </summary>
        int m_iLineHeight = 0;
        /// <summary>
        /// 设置行高。通过修改SmallImageList属性来影响行高，因此在定义了SmallImageList，此属性将无效
        /// </summary>
        [Category("外观"), DefaultValue(0), Description("设置行高。通过修改SmallImageList属性来影响行高，因此在定义了SmallImageList，此属性将无效")]
        public int LineHeight
        {
            get { return m_iLineHeight; }
            set
            {
                m_iLineHeight = value;
                // For example, LineHeight = 24 makes the images 1x24, so rows are at least 24 px
                // tall. If the caller has set its own SmallImageList, only the internal list is
                // resized and row height is unaffected. A value of 8 or less detaches the internal
                // list but leaves a caller's list alone.
                if (m_iLineHeight > 8)
                {
                    imgLineHeight.ImageSize = new System.Drawing.Size(1, m_iLineHeight);
                    if (SmallImageList == null)
                        SmallImageList = imgLineHeight;
                }
                else if (ReferenceEquals(SmallImageList, imgLineHeight))
                    SmallImageList = null;
            }
        }
        #endregion


        /// <summary>
        /// 添加指定单元的编辑组件。该组件必须可以设置visible属性且不获得焦点时隐藏，至少具备Leave事件和keydown事件。
        /// </summary>
        /// <param name="iColIndex"></param>
        /// <param name="oCtrl"></param>
        public void AddItemBuddy(int iColIndex, System.Windows.Forms.Control oCtrl)
        {
            if (m_dicItemBuddy == null)
                m_dicItemBuddy = new Dictionary<int, System.Windows.Forms.Control>();
            // Registering a column again replaces its editor in the map.
            if (m_dicItemBuddy.ContainsKey(iColIndex))
                m_dicItemBuddy[iColIndex] = oCtrl;
            else
                m_dicItemBuddy.Add(iColIndex, oCtrl);
            // These handlers hide the editor when it loses focus or gets Return or Escape.
            oCtrl.Leave += new EventHandler(Buddy_Leave);
            oCtrl.KeyDown += new KeyEventHandler(Buddy_KeyDown);
        }
        /// <summary>
        /// 获得指定列已添加的编辑组件
        /// </summary>
        /// <param name="iColIndex">指定列</param>
        /// <returns></returns>
        public Control GetItemBuddy(int iColIndex)
        {
            if (m_dicItemBuddy != null && m_dicItemBuddy.ContainsKey(iColIndex))
                return m_dicItemBuddy[iColIndex];
            return null;
        }
        /// <summary>
        /// 隐藏当前编辑组件，令其不可见
        /// </summary>
        public void HideBuddy()
        {
            // Hides every registered editor, not just the one showing. Does nothing if none have
            // been added.
            if (m_dicItemBuddy != null)
                foreach (Control oCrl in m_dicItemBuddy.Values)
                    oCrl.Visible = false;
        }

        /// <summary>
        /// 添加指定列的排序组件
        /// </summary>
        /// <param name="iColIndex">指定列</param>
        /// <param name="oComp">排序组件</param>
        public void AddItemSorter(int iColIndex, IComparerEx oComp)
        {
            if (m_dicItemSorter == null)
                m_dicItemSorter = new Dictionary<int, IComparerEx>();
            if (m_dicItemSorter.ContainsKey(iColIndex))
                m_dicItemSorter[iColIndex] = oComp;
            else
                m_dicItemSorter.Add(iColIndex, oComp);
        }

        /// <summary>
        /// 获得指定列的排序组件
        /// </summary>
        /// <param name="iColIndex"></param>
        /// <returns></returns>
        public IComparerEx GetItemSorter(int iColIndex)
        {
            // Returns null when the column has no comparer, and ColumnClick then falls back to the
            // shared default comparer.
            if (m_dicItemSorter == null)
                return null;
            if (m_dicItemSorter.ContainsKey(iColIndex))
                return m_dicItemSorter[iColIndex];
            return null;
        }

        /// <summary>
        /// 根据List的行(***ListViewItem)和子单元(***.ListViewSubItem)实例来定位该子单元处于的列
        /// </summary>
        /// <param name="oItem">子单元所依附的List行</param>
        /// <param name="oSubItem">子单元</param>
        /// <returns></returns>
        public int GetSubItemIndex(ListViewItem oItem, ListViewItem.ListViewSubItem oSubItem)
        {
            // Tries three rules in order: a left edge of 0 means column 0. Otherwise the last
            // subitem with the same non-empty Name wins. Otherwise the last subitem whose left
            // edge equals this one's wins. For example, an unnamed subitem whose bounds start at
            // x=100 gets the index of the subitem at x=100. Returns -1 when an argument is null or
            // nothing matches.
            if (oItem == null || oSubItem == null) return -1;
            Rectangle rct = oSubItem.Bounds;
            if (rct.Left == 0) return 0;
            int i = -1;
            int n = oItem.SubItems.Count;
            if (!string.IsNullOrEmpty(oSubItem.Name))
            {
                for (i = n - 1; i >= 0; i--)
                    if (oItem.SubItems[i].Name == oSubItem.Name)
                        return i;
            }
            for (i = n - 1; i >= 0; i--)
                if (oItem.SubItems[i].Bounds.Left == rct.Left)
                    return i;
            return -1;
        }

        /// <summary>
        /// 捕获输出中水平滚动条或者垂直滚动条滑动时，隐藏可能正处于显示状态的编辑框
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL ||
                m.Msg == LVM_INSERTITEM || m.Msg == LVM_DELETEITEM || m.Msg == LVM_DELETEALLITEMS)
                HideBuddy();
            base.WndProc(ref m);
        }
 

        #region 事件响应

        private void CListViewEx_Resize(object sender, System.EventArgs e)
        {
            // Nothing changes when there are no columns or when the total column width is within
            // 50 px of the control width. For example, a width of 500 with columns totalling 460
            // is left alone. Otherwise the columns are fitted to the width minus 26.
            int iListWidth = this.Width;
            int iTotalWidth = 0;
            foreach (ColumnHeader ch in Columns)
            {
                iTotalWidth += ch.Width;
            }
            if (Columns.Count == 0 || Math.Abs(iListWidth - iTotalWidth) < 50)
                return;
            iListWidth -= 26;
            int iNewTotalWidth = 0;
            foreach (ColumnHeader ch in Columns)
            {
                // Example: widths 100 and 300 (total 400) and a width of 826 give iListWidth 800, so
                // the new widths are 200 and 600.
                ch.Width =  (int)((float)ch.Width / (float)iTotalWidth * iListWidth);
                iNewTotalWidth += ch.Width;
            }
            // Integer truncation leaves a remainder, and it goes to the last column so the widths
            // add up exactly to iListWidth.
            Columns[Columns.Count - 1].Width += iListWidth - iNewTotalWidth;
            this.Focus();
        }

        private void CListViewEx_MouseUp(object sender, MouseEventArgs e)
        {
            // Without any registered editor, clicks are ignored entirely.
            if (m_dicItemBuddy == null)
                return;
            HideBuddy();
            // With CheckBoxes on, a click in the first 24 px opens no editor.
            if (CheckBoxes && e.X < 24)
                return;
            ListViewHitTestInfo oInfo = HitTest(e.X, e.Y);
            if (oInfo.SubItem != null)
            {
                int iSubIndex = GetSubItemIndex(oInfo.Item, oInfo.SubItem);
                if (iSubIndex < 0)
                    return;
                // The 24 px offset is kept only for column 0 with check boxes, so the editor
                // starts right of the check box.
                int iLeft = CheckBoxes ? 24 : 0;
                Rectangle rct = oInfo.SubItem.Bounds;
                // Column 0's subitem bounds span the whole row, so its width is cut to the first
                // column's width.
                if (iSubIndex == 0)
                    rct.Width = this.Columns[0].Width;
                else
                    iLeft = 0;

                Control oCtrl = GetItemBuddy(iSubIndex);
                if (oCtrl == null)
                    return;

                // The editor lies over the cell on the list's parent: Mono paints no control parented to a ListView.
                oCtrl.Parent = this.Parent;
                oCtrl.BringToFront();
                // Converts from list client coordinates to parent client coordinates through
                // screen coordinates, then moves the editor up 1 px.
                rct = this.Parent.RectangleToClient(this.RectangleToScreen(rct));
                rct.Y -= 1;
                oCtrl.Left = rct.Left + iLeft;
                oCtrl.Top = rct.Top;
                oCtrl.Width = rct.Width - iLeft;
                oCtrl.Height = rct.Height;
                // The hit-test info (row and cell) stays on the editor. Escape clears it, while
                // Return and Leave keep it.
                oCtrl.Tag = oInfo;

                oCtrl.Visible = true;
                // Focusing the editor means clicking elsewhere raises Leave, which hides it.
                oCtrl.Focus();
            }
        }

        private void CListViewEx_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            HideBuddy();
            // Sorting happens only when the header style is Clickable.
            if (HeaderStyle == ColumnHeaderStyle.Clickable)
            {
                IComparerEx oCompEx = GetItemSorter(e.Column);
                if (oCompEx == null)
                {
                    if (m_oDefaultSorter == null)
                        m_oDefaultSorter = new LVBaseComparer();
                    oCompEx = m_oDefaultSorter;
                }
                // Any state other than Ascending becomes Ascending. Because the default comparer
                // is shared, sorting column A ascending and then clicking column B sorts B
                // descending.
                if (oCompEx.SortType == System.Windows.Forms.SortOrder.Ascending)
                    oCompEx.SortType = SortOrder.Descending;
                else
                    oCompEx.SortType = SortOrder.Ascending;
                oCompEx.SortColumn = e.Column;
                this.Sorting = oCompEx.SortType;
                // Assigning ListViewItemSorter makes the ListView re-sort with the new column and
                // direction.
                this.ListViewItemSorter = oCompEx;
            }
        }

        private void Buddy_KeyDown(object sender, KeyEventArgs e)
        {
            Control oCrl = sender as Control;
            if (oCrl != null)
            {
                // Return hides the editor and keeps its Tag. Escape clears Tag first, so the
                // hit-test info is gone after a cancel.
                if (e.KeyCode == Keys.Return)
                {
                    oCrl.Visible = false;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    oCrl.Tag = null;
                    oCrl.Visible = false;
                }
            }
        }
        private void Buddy_Leave(object sender, EventArgs e)
        {
            Control oCrl = sender as Control;
            if (oCrl != null)
                oCrl.Visible = false;
        }
        #endregion
    }

}

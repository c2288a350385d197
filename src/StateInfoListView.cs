/*
 * A ListView that logs status messages as rows, each with an icon and a second column for an extra
 * message. AddInfo either appends a row or, when the icon value carries the UpdateMark bit, masks
 * that bit off and rewrites the newest row through UpdateLastInfo. When MaxItemCount is positive,
 * the oldest rows are dropped in batches. The constructor builds the two columns and hooks Resize,
 * so the column widths scale with the control's width. ItemInfoIcon values are used directly as
 * indexes into the small image list.
 */
using System; 
using System.Windows.Forms; 
using System.ComponentModel; 
using System.Drawing;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 显示系统运行状态的ListView
    /// </summary>
    public class StateInfoListView : ListView
    {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ImageList DefImageList;

        //记录信息最大个数，提高效率
        private int m_iMaxItemCount = -1;

        public StateInfoListView()
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // DefImageList only exists after InitializeComponent has run, so this assignment must
            // follow it.
            this.SmallImageList = DefImageList;

            this.FullRowSelect = true;
            this.View = View.Details;
            this.HeaderStyle = ColumnHeaderStyle.Nonclickable;

            this.Columns.Add("Info", "提示信息", 210, HorizontalAlignment.Left, 0);
            // This unnamed column holds the extra message, which is read and written as
            // SubItems[1].
            this.Columns.Add("", 70, HorizontalAlignment.Right);

            // Runs the resize logic once so the starting widths fit the control; the handler
            // ignores its EventArgs, so null is accepted.
            this.StateInfoListView_Resize(this, null);
            this.Resize += new EventHandler(StateInfoListView_Resize);
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        /// <param name="iCol"></param>
        /// <param name="iWidth"></param>
        public void SetColumnWidth(int iCol, int iWidth)
        {
            if (iCol < this.Columns.Count)
            {
                this.Columns[iCol].Width = iWidth;
            }
        }

        #region 属性

        /// <summary>
        /// 显示的最大记录数
        /// </summary>
        public int MaxItemCount
        {
            get
            {
                return m_iMaxItemCount;
            }
            set
            {
                // Values from 0 to 99 are replaced by 200, so setting 50 stores 200. Negative
                // values, including the default -1, are stored as given and turn trimming off.
                if (value >= 0 && value < 100)
                {
                    m_iMaxItemCount = 200;
                }
                else
                {
                    m_iMaxItemCount = value;
                }
            }
        }

        /// <summary>
        /// 使用的状态图标列表
        /// </summary>
        public System.Windows.Forms.ImageList StateIconList
        {
            get
            {
                return SmallImageList;
            }
            set
            {
                SmallImageList = value;
            }
        }
        #endregion

        #region 状态显示

        /// <summary>
        /// 添加一条信息
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="emStateIcon"></param>
        public void AddInfo(string sInfo, ItemInfoIcon emStateIcon, string sExtraMsg)
        {
            if (((int)emStateIcon & (int)ItemInfoIcon.UpdateMark) != 0)
            {
                // Keeps only the low 16 bits, so UpdateMark combined with an icon yields the plain
                // icon value, which then updates the newest row instead of adding one.
                int iState = (int)emStateIcon & 0x0000ffff;

                UpdateLastInfo(sInfo, (ItemInfoIcon)iState, sExtraMsg);
            }
            else
            {
                if (sInfo == null)
                {
                    sInfo = string.Empty;
                }
                if (sExtraMsg == null)
                {
                    sExtraMsg = string.Empty;
                }
                // The enum value becomes the image index in SmallImageList.
                ListViewItem lvItem = new ListViewItem(sInfo, (int)emStateIcon);
                lvItem.SubItems.Add(sExtraMsg);

                this.Items.Add(lvItem);

                if (m_iMaxItemCount > 0)
                {
                    int iRemoveCount = 50;

                    // Trimming happens in batches rather than on every add. With a cap of 200,
                    // nothing is removed until 250 rows exist; then the 50 oldest go, leaving 200.
                    if (this.Items.Count >= m_iMaxItemCount + iRemoveCount)
                    {
                        // The pre-decrement yields 49 down to 0, so the loop removes exactly 50
                        // rows from the top.
                        while ((iRemoveCount = iRemoveCount - 1) >= 0)
                        {
                            this.Items.RemoveAt(0);
                        }
                    }
                }

                // Scrolls so that the newest row is visible.
                this.EnsureVisible(this.Items.Count - 1);
                this.Refresh();
            }
        }

        /// <summary> 
        /// 删除最后一条信息
        /// </summary> 
        public void RemoveLastInfo()
        {
            if (this.Items.Count > 0)
            {
                this.Items.RemoveAt(this.Items.Count - 1);
                this.Refresh();
            }
        }

        /// <summary>
        /// 更新最后一条信息
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="emStateIcon"></param>
        public void UpdateLastInfo(string sInfo, ItemInfoIcon emStateIcon, string sExtraMsg)
        {
            int iIndex = this.Items.Count - 1;
            // Does nothing when the list is empty, because there is no last row to change.
            if (iIndex < 0)
            {
                return;
            }

            ListViewItem lvItem = this.Items[iIndex];
            // A zero icon keeps the current image and a null string keeps the current text, so
            // callers can change just one part of the row.
            if (emStateIcon != 0)
            {
                lvItem.ImageIndex = (int)emStateIcon;
            }
            if (sInfo != null)
            {
                lvItem.Text = sInfo;
            }
            if (sExtraMsg != null)
            {
                lvItem.SubItems[1].Text = sExtraMsg;
            }

            this.EnsureVisible(iIndex);
            this.Refresh();
        }

        /// <summary>
        /// 更新最后一条信息
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="sExtraMsg"></param>
        public void UpdateLastInfo(string sInfo, string sExtraMsg)
        {
            int iIndex = this.Items.Count - 1;
            if (iIndex < 0)
            {
                return;
            }

            ListViewItem lvItem = this.Items[iIndex];
            if (sInfo != null)
            {
                lvItem.Text = sInfo;
            }
            if (sExtraMsg != null)
            {
                lvItem.SubItems[1].Text = sExtraMsg;
            }

            this.EnsureVisible(iIndex);
            this.Refresh();
        }

        /// <summary>
        /// 更新最后一条信息的图标
        /// </summary>
        /// <param name="emStateIcon"></param>
        public void UpdateLastInfo(ItemInfoIcon emStateIcon)
        {
            int iIndex = this.Items.Count - 1;
            if (iIndex < 0)
            {
                return;
            }

            // Unlike the three-argument overload, this sets the image even when the value is zero.
            this.Items[iIndex].ImageIndex = (int)emStateIcon;
            this.EnsureVisible(iIndex);
            this.Refresh();
        }

        #endregion

        #region 控件大小改变事件

        private void StateInfoListView_Resize(object sender, EventArgs e)
        {
            int iTotalWidth = 0;

            int iListWidth = this.Width;
            foreach (ColumnHeader ch in this.Columns)
            {
                iTotalWidth += ch.Width;
            }

            // Skips the layout when there are no columns or the columns already fill the control
            // to within 50 pixels, so small size changes cause no re-layout.
            if (this.Columns.Count == 0 || Math.Abs(iListWidth - iTotalWidth) < 50)
            {
                return;
            }

            // 26 pixels of the control width are left outside the columns.
            iListWidth = iListWidth - 26;
            int iNewTotalWidth = 0;
            foreach (ColumnHeader ch in this.Columns)
            {
                // Each column keeps its share of the old total. With widths 210 and 70 (total 280)
                // and a control width of 406, the target is 380, giving 285 and 95.
                ch.Width = (int)(((float)ch.Width / iTotalWidth) * iListWidth);
                iNewTotalWidth += ch.Width;
            }

            // Integer truncation can leave a few pixels unassigned; they go to the last column so
            // that the widths sum to the target exactly.
            this.Columns[this.Columns.Count - 1].Width += iListWidth - iNewTotalWidth;
        }

        #endregion

        #region 组件设计器生成的代码

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns DefImageList, so disposing it releases the image list
            // too.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StateInfoListView));
            this.DefImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // DefImageList
            // 
            this.DefImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DefImageList.ImageStream")));
            this.DefImageList.TransparentColor = System.Drawing.Color.Fuchsia;
            this.DefImageList.Images.SetKeyName(0, "Empty");
            this.DefImageList.Images.SetKeyName(1, "Disposing");
            this.DefImageList.Images.SetKeyName(2, "Information");
            this.DefImageList.Images.SetKeyName(3, "Warning");
            this.DefImageList.Images.SetKeyName(4, "Error");
            this.DefImageList.Images.SetKeyName(5, "OK");
            this.DefImageList.Images.SetKeyName(6, "Hand");
            this.DefImageList.Images.SetKeyName(7, "Offline");
            this.DefImageList.Images.SetKeyName(8, "Recall");
            this.DefImageList.Images.SetKeyName(9, "Turnoff");
            this.ResumeLayout(false);
        }
        #endregion
    }
}

/*
 * Provides a drop-down control whose list is a TreeView hosted in a borderless top-level Form that
 * pops up under an editable ComboBox. The combo's own list is shrunk and closed, and its DropDown
 * event shows or hides the popup form instead. Double-clicking a node writes the node's text into
 * the combo, or its full path when AbsoluteChildrenSelectableOnly is set. Editing the text clears
 * the tree selection once the two disagree. A grip label in the popup's corner resizes the popup
 * by dragging, and the Layout handler keeps the combo, popup and tree sized to the control's
 * width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MelreRia.CommModule
{
	/// <summary>
	/// 封装了TreeView控件的组合框控件
	/// </summary>
	public class ComboBoxTree : UserControl
	{
		#region 委托事件定义

		/// <summary>
		/// 树节点选择事件委托
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">节点选择事件参数</param>
		public delegate void SelectNodeEvent(object sender, TreeViewEventArgs e);
		/// <summary>
		/// 文本内容被改变事件委托
		/// </summary>
		/// <param name="sender">发送者</param>
		/// <param name="e">参数</param>
		public delegate void TextUpdateEvent(object sender, EventArgs e);
		/// <summary>
		/// 树节点选择事件
		/// </summary>
		public event SelectNodeEvent OnSelectNode;
		/// <summary>
		/// 文本内容被改变事件
		/// </summary>
		public event TextUpdateEvent OnTextUpdate;
		#endregion

		#region 系统函数引用
		/// <summary>
		/// 获取指定的系统值
		/// </summary>
		/// <param name="nIndex">值标识</param>
		/// <returns>返回值</returns>
		[DllImport("user32.dll")]
		private static extern int GetSystemMetrics(int nIndex);
		/// <summary>
		/// Index passed to GetSystemMetrics for the width of a vertical scroll bar.
		/// TreeViewLostFocus uses it as the width of the combo's drop-down button.
		/// </summary>
		private const int SM_CXVSCROLL = 2;
		#endregion

		#region 控件公共属性

		/// <summary>
		/// 组合框控件根节点列表
		/// </summary>
		[Editor(typeof(TreeNodeCollection), typeof(TreeNodeCollection))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Description("树视图的根节点集合")]
		[Category("TreeView")]
		public TreeNodeCollection Nodes
		{
			// Exposes the inner tree's collection itself, so nodes added here appear directly in
			// the popup.
			get { return this.tvTreeView.Nodes; }
		}
		/// <summary>
		/// 组合框控件选择节点
		/// </summary>
		[Browsable(false)]
		public TreeNode SelectedNode
		{
			// Reading this has a side effect. When the combo text no longer matches the selected
			// node's text or full path, the tree selection is cleared and null is returned, so a
			// stale selection is not handed out after the user types.
			get
			{
				if (this.tvTreeView.SelectedNode != null)
				{
					if (this.cmbSelect.Text == GetSelectNodeText())
					{
						return this.tvTreeView.SelectedNode;
					}
					else
					{
						this.tvTreeView.SelectedNode = null;
					}
				}
				return null;
			}
			set
			{
				// Assigning Text below raises the combo's TextChanged. Because GetSelectNodeText
				// now yields the same string, SelectedValue_TextChanged keeps this selection and
				// only raises OnTextUpdate.
				this.tvTreeView.SelectedNode = value;
				if (value == null)
				{
					this.Text = string.Empty;
				}
				else
				{
					this.Text = this.GetSelectNodeText();
				}
			}
		}
		/// <summary>
		/// 组合框控件用于显示的图标列表
		/// </summary>
		[Browsable(true)]
		[Description("树视图的图标列表")]
		[Category("TreeView")]
		public ImageList Imagelist
		{
			get { return this.tvTreeView.ImageList; }
			set { this.tvTreeView.ImageList = value; }
		}

		/// <summary>
		/// 组合框控件的文本内容
		/// </summary>
		[Browsable(true)]
		[Description("文本内容")]
		[Category("外观")]
		public override string Text
		{
			get { return this.cmbSelect.Text; }
			set
			{
				this.cmbSelect.Text = value;
			}
		}

		/// <summary>
		/// 返回绝对路径文本的分隔符
		/// </summary>
		[Description("选择节点绝对路径文本的分隔符")]
		[Browsable(true)]
		[Category("外观")]
		public char BranchSeparator
		{
			get { return this._branchSeparator; }
			set
			{
				_branchSeparator = value;
				// Keeps the TreeView's PathSeparator equal to the separator that FindNode splits
				// on, so a FullPath written into the text splits back into the same segments.
				this.tvTreeView.PathSeparator = value.ToString();
			}
		}

		/// <summary>
		/// 是否返回绝对路径文本
		/// </summary>
		[Description("是否返回选择节点的绝对路径文本")]
		[Browsable(true)]
		[Category("行为")]
		public bool AbsoluteChildrenSelectableOnly
		{
			get { return this._absoluteChildrenSelectableOnly; }
			// When true, GetSelectNodeText returns FullPath and ToggleTreeView looks the text up
			// by path instead of searching the whole tree.
			set { this._absoluteChildrenSelectableOnly = value; }
		}
		#endregion

		/// <summary>
		/// Label that paints a size grip over its normal content and serves as the popup's resize
		/// handle.
		/// </summary>
		private class LabelEx : System.Windows.Forms.Label
		{
			public LabelEx()
			{
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.DoubleBuffer, true);
				// 非常非常重要，不设置的话，Label会不时的重置父窗口客户区,doublebuffer无效
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				// 以default方式绘制label
				base.OnPaint(e);

				// Draws the grip glyph across the label's whole size, offset one pixel to the
				// right.
				System.Windows.Forms.ControlPaint.DrawSizeGrip(e.Graphics, 
					System.Drawing.Color.Black, 1, 0, this.Size.Width, this.Size.Height); 
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public ComboBoxTree()
			: base()
		{
			// InitializeComponent attaches ComboBoxTree_Layout, which uses the fields created
			// below. Its SuspendLayout/ResumeLayout(false) pair keeps a layout pass from running
			// before those fields exist.
			InitializeComponent();

			this.pnlBack = new Panel();
			this.cmbSelect = new ComboBox();
			this.cmbSelect.DropDownStyle = ComboBoxStyle.DropDown;
			// A one-pixel list height leaves the combo's own drop-down practically empty. Its
			// DropDown event is used only to toggle the tree popup.
			this.cmbSelect.DropDownHeight = 1;
			this.cmbSelect.DropDown += new EventHandler(this.ToggleTreeView);
			this.cmbSelect.MouseDown += new MouseEventHandler(this.Box_MouseDown);
			this.cmbSelect.TextChanged += new EventHandler(this.SelectedValue_TextChanged);

			this.lblSizingGrip = new LabelEx();
			this.lblSizingGrip.Size = new Size(9, 9);
			this.lblSizingGrip.BackColor = Color.Transparent;
			this.lblSizingGrip.Cursor = Cursors.SizeNWSE;
			this.lblSizingGrip.MouseMove += new MouseEventHandler(this.SizingGripMouseMove);
			this.lblSizingGrip.MouseDown += new MouseEventHandler(this.SizingGripMouseDown);

			this.tvTreeView = new TreeView();
			this.tvTreeView.BorderStyle = BorderStyle.None;
			this.tvTreeView.DoubleClick += new EventHandler(this.TreeViewNodeSelect);
			this.tvTreeView.Location = new Point(0, 0);
			// Initial tree height. ComboBoxTree_Layout keeps it and adds the grip's 9 pixels to
			// size the popup.
			this.tvTreeView.Height = 240;
			this.tvTreeView.LostFocus += new EventHandler(this.TreeViewLostFocus);
			this.tvTreeView.AfterSelect += new TreeViewEventHandler(this.TreeViewAfterSelect);

			// The popup is a separate borderless top-level form placed manually in screen
			// coordinates, so it can extend outside the host form.
			this.frmTreeView = new Form();
			this.frmTreeView.FormBorderStyle = FormBorderStyle.None;
			this.frmTreeView.StartPosition = FormStartPosition.Manual;
			this.frmTreeView.ShowInTaskbar = false;
			this.frmTreeView.BackColor = SystemColors.Control;

			this.pnlTree = new Panel();
			this.pnlTree.BorderStyle = BorderStyle.FixedSingle;
			this.pnlTree.BackColor = Color.White;

			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			this.pnlTree.Controls.Add(this.lblSizingGrip);
			this.pnlTree.Controls.Add(this.tvTreeView);
			this.frmTreeView.Controls.Add(this.pnlTree);
			this.pnlBack.Controls.Add(this.cmbSelect);
			this.Controls.Add(this.pnlBack);
		}

		/// <summary>
		/// 组合框鼠标按下时，关闭其自带的下拉列表
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Box_MouseDown(object sender, MouseEventArgs e)
		{
			// Closes the combo's native list whenever it is clicked; the tree popup is opened
			// through the DropDown handler instead.
			this.cmbSelect.DroppedDown = false;
		}

		/// <summary>
		/// 组合框选择项刷新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SelectedValue_TextChanged(object sender, EventArgs e)
		{
			// An edit that makes the text differ from the selected node's text or full path drops
			// the tree selection. Matching text, as written by TreeViewNodeSelect or the
			// SelectedNode setter, keeps the selection.
			if (this.cmbSelect.Text != this.GetSelectNodeText())
			{
				this.tvTreeView.SelectedNode = null;
			}
			if (this.OnTextUpdate != null)
			{
				this.OnTextUpdate(this, e);
			}
		}

		/// <summary>
		/// TreeView 节点选择后的事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.OnSelectNode != null)
			{
				// Raised with this control as sender and the tree's own event arguments, including
				// when ToggleTreeView selects a node found by FindNode.
				this.OnSelectNode(this, e);
			}
		}

		/// <summary>
		/// Pins the 9 by 9 grip to the popup's bottom-right corner with a one-pixel inset. For a
		/// 150 by 249 popup it lands at Left 140, Top 239.
		/// </summary>
		private void RelocateGrip()
		{
			this.lblSizingGrip.Top = this.frmTreeView.Height - this.lblSizingGrip.Height - 1;
			this.lblSizingGrip.Left = this.frmTreeView.Width - this.lblSizingGrip.Width - 1;
		}

		/// <summary>
		/// 显示与隐藏 TreeView
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ToggleTreeView(object sender, EventArgs e)
		{
			this.frmTreeView.Focus();

			if (!this.frmTreeView.Visible)
			{
				Rectangle oClientScreenRect = this.RectangleToScreen(this.ClientRectangle);
				// The popup opens directly under the combo's panel, at the control's left edge
				// converted to screen coordinates.
				this.frmTreeView.Location = new Point(oClientScreenRect.X, oClientScreenRect.Y + this.pnlBack.Height);
				this.frmTreeView.Visible = true;
				this.frmTreeView.BringToFront();
				// 确保选择节点与组合框文本一致（用户编辑输入可能导致不一致）
				if (this.cmbSelect.Text != this.GetSelectNodeText())
				{
					// iType 1 compares only node Text, ignoring case, and uses path lookup when
					// AbsoluteChildrenSelectableOnly is set. No match leaves no node selected.
					this.tvTreeView.SelectedNode = this.FindNode(this.cmbSelect.Text, _absoluteChildrenSelectableOnly, 1);
				}
				this.RelocateGrip();
			}
			else
			{
				// A drop-down while the popup is already open hides it.
				this.frmTreeView.Visible = false;
			}
		}

        /// <summary>
        /// iType bits choose the comparison: bit 2 compares Name exactly, bit 1 compares Text
        /// ignoring case, and 3 accepts either. With bFullPath the text is split on
        /// BranchSeparator, and each segment must match a node among the children of the previous
        /// match, scanning siblings from last to first. For example, "A\B" finds a root A and then
        /// its child B, and the search returns null at the first segment without a match. Otherwise
        /// the whole tree is searched depth first through MatchChildNode.
        /// </summary>
        public TreeNode FindNode(string sNodesText, bool bFullPath, int iType)
        {
            TreeNodeCollection oColl = this.tvTreeView.Nodes;
            TreeNode oFind = null;
            if (bFullPath)
            {
                //绝对路径
                string[] oText = sNodesText.Split(_branchSeparator);
                for (int i = 0; i < oText.Length; i++)
                {
                    int j;
                    for (j = oColl.Count - 1; j >= 0; j--)
                    {
                        oFind = oColl[j];
                        if (MatchNode(oFind, oText[i], iType))
                        {
                            oColl = oFind.Nodes;
                            break;
                        }
                    }
                    // j only drops below zero when every sibling was scanned without a match, so
                    // the path is broken and null is returned.
                    if (j < 0)
                    {
                        oFind = null;
                        break;
                    }
                }
            }
            else
            {
                oFind = MatchChildNode(oColl, sNodesText, iType);
            }
            return oFind;
        }

		/// <summary>
		/// 树形搜索匹配节点
		/// </summary>
		/// <param name="oParentColl"></param>
		/// <param name="sNodesText"></param>
		/// <param name="iType"></param>
		/// <returns></returns>
		private TreeNode MatchChildNode(TreeNodeCollection oParentColl, string sNodesText, int iType)
		{
			// Ends the recursion at leaf nodes, whose child collection is empty.
			if (oParentColl == null || oParentColl.Count == 0)
			{
				return null;
			}

			TreeNode oFind = null;
			// Siblings are visited from last to first, and each node's subtree is searched before
			// the previous sibling. When nothing matches, the last recursive call leaves oFind
			// null.
			for (int i = oParentColl.Count - 1; i >= 0; i--)
			{
				oFind = oParentColl[i];
				if (MatchNode(oFind, sNodesText, iType))
				{
					//匹配查找成功
					break;
				}
				oFind = MatchChildNode(oFind.Nodes, sNodesText, iType);
				if(oFind != null)
				{
					//匹配查找成功
					break;
				}
			}
			return oFind;
		}

		/// <summary>
		/// 匹配节点
		/// </summary>
		/// <param name="oFind"></param>
		/// <param name="sNodesText"></param>
		/// <param name="iType"></param>
		/// <returns></returns>
		private bool MatchNode(TreeNode oFind, string sNodesText, int iType)
		{
			if (oFind == null)
			{
				return false;
			}
			// Without the ignoreCase argument, String.Compare matches Name case-sensitively under
			// the current culture.
			if ((iType & 2) != 0 && String.Compare(oFind.Name, sNodesText) == 0)
			{
				return true;
			}
			// The true argument makes the Text comparison ignore case, so "abc" matches a node
			// titled "ABC".
			if ((iType & 1) != 0 && String.Compare(oFind.Text, sNodesText, true) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 维护 TreeView 控件主窗体大小
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SizingGripMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The new size is the cursor's distance from the popup's top-left corner plus the
				// offset captured on mouse down. For example, a popup at (100, 200), an offset of
				// (5, 5) and a cursor at (420, 460) give 325 by 265.
				int dX = Cursor.Position.X - frmTreeView.Location.X;
				// 渐进性会导致无法将底边拖动到鼠标位置,会落后于鼠标一点.
				dX += DragOffset.X;
				int dY = Cursor.Position.Y - frmTreeView.Location.Y;
				dY += DragOffset.Y;

				// minimum size
				if (dX < 50) {dX = 50;}
				// Clamps both sides to at least 50 pixels.
				if (dY < 50) {dY = 50;}

				frmTreeView.Size = new System.Drawing.Size(dX, dY);
				pnlTree.Size = frmTreeView.Size;
				// The tree fills the popup minus the grip's 9 pixels on the right and bottom.
				tvTreeView.Size = new System.Drawing.Size(frmTreeView.Size.Width - lblSizingGrip.Width, frmTreeView.Size.Height - lblSizingGrip.Width);
				// 重定位 grip
				RelocateGrip();
			}
		}

		/// <summary>
		/// 鼠标激发：维护 TreeView 控件主窗体大小
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SizingGripMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Records how far the press point is from the popup's bottom-right client corner;
				// SizingGripMouseMove adds this back on every move.
				int dX = Math.Abs(Cursor.Position.X - frmTreeView.RectangleToScreen(frmTreeView.ClientRectangle).Right);
				int dY = Math.Abs(Cursor.Position.Y - frmTreeView.RectangleToScreen(frmTreeView.ClientRectangle).Bottom);

				// track
				DragOffset = new Point(dX, dY);
			}
		}

		/// <summary>
		/// TreeView 控件失去焦点时进行处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeViewLostFocus(object sender, EventArgs e)
		{
			Rectangle r = cmbSelect.ClientRectangle;
			//调整为按钮的实际可用区域
			if (cmbSelect.DropDownStyle == ComboBoxStyle.DropDown)
			{
				// reserve space for the actual drop-down button
				r.X = r.Right - GetSystemMetrics(SM_CXVSCROLL);
				r.Width = GetSystemMetrics(SM_CXVSCROLL);
			}
			// When the cursor is over that button, the popup is left open and the click reaches
			// ToggleTreeView, whose else branch hides it. Hiding it here would let the toggle
			// reopen it.
			if (!cmbSelect.RectangleToScreen(r).Contains(Cursor.Position))
			{
				frmTreeView.Visible = false;
			}
		}

		/// <summary>
		/// TreeView 控件节点选择事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeViewNodeSelect(object sender, EventArgs e)
		{
			// Commits the selected node: the combo keeps the selection because its text now
			// matches, and the popup closes.
			cmbSelect.Text = this.GetSelectNodeText();
			frmTreeView.Visible = false;
		}

		/// <summary>
		/// 获取选择的节点文本
		/// </summary>
		/// <returns>返回文本</returns>
		private string GetSelectNodeText()
		{
			// Empty when nothing is selected, so an empty combo text counts as consistent with no
			// selection.
			string result = String.Empty;
			if (this.tvTreeView.SelectedNode != null)
			{
				if (this._absoluteChildrenSelectableOnly)
				{
					// FullPath joins ancestor texts with the TreeView's PathSeparator, which
					// BranchSeparator keeps equal to the separator FindNode splits on.
					result = this.tvTreeView.SelectedNode.FullPath;
				}
				else
				{
					result = this.tvTreeView.SelectedNode.Text;
				}
			}
			return result;
		}
		
		/// <summary>
		/// The popup is a separate top-level form, so it is disposed with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.frmTreeView.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// 该控件的初始化方法
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ComboBoxTree
			// 
			this.Name = "ComboBoxTree";
			this.Size = new System.Drawing.Size(150, 226);
			this.Layout += new LayoutEventHandler(this.ComboBoxTree_Layout);
			this.ResumeLayout(false);
		}

		#region 内部变量
		private System.Windows.Forms.Panel pnlBack;
		private System.Windows.Forms.Panel pnlTree;
		private System.Windows.Forms.ComboBox cmbSelect;
		private System.Windows.Forms.TreeView tvTreeView;
		private LabelEx lblSizingGrip;
		private System.Windows.Forms.Form frmTreeView;

		/// <summary>
		/// Backslash, the TreeView's default PathSeparator, so FullPath and FindNode agree even
		/// when BranchSeparator is never assigned.
		/// </summary>
		private char _branchSeparator = '\\';
		private bool _absoluteChildrenSelectableOnly = false;
		/// <summary>
		/// Distance from the grip press point to the popup's bottom-right corner;
		/// SizingGripMouseDown sets it and SizingGripMouseMove reads it.
		/// </summary>
		private Point DragOffset;

		#endregion

		/// <summary>
		/// ComboBoxTree 控件重摆布局
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxTree_Layout(object sender, LayoutEventArgs e)
		{
			// Forces the control's height to the combo's, so the 226 set in InitializeComponent
			// does not last.
			this.Height = this.cmbSelect.Height;
			this.pnlBack.Size = new Size(this.Width, this.Height);
			this.cmbSelect.Location = new Point(0, 0);
			this.cmbSelect.Width = this.Width;

			// The popup follows the control's width and keeps the tree's current height, which
			// starts at 240, plus the grip's row below it.
			this.frmTreeView.Size = new Size(this.Width, this.tvTreeView.Height + this.lblSizingGrip.Width);
			this.pnlTree.Size = this.frmTreeView.Size;

			this.tvTreeView.Width = this.frmTreeView.Width - this.lblSizingGrip.Width;
			// With the initial 240 and the 9-pixel grip the popup is 249 high, and this sets the
			// tree back to 240, so repeated layouts keep the height steady.
			this.tvTreeView.Height = this.frmTreeView.Height - lblSizingGrip.Width;

			this.RelocateGrip();
		}


	}
}

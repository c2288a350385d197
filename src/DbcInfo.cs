/*
 * A WinForms user control that gathers database connection details for Access, SQL Server or
 * Oracle. Three radio buttons in panType pick the type, and DbType_CheckChange shows the one
 * matching panel out of three that share one spot, then raises OnDbTypeChanged. ValidDbType limits
 * which types can be picked and moves the selection to a type that is still allowed, while the
 * Resize handler reflows each panel's fields into as many columns as the width holds. Callers fill
 * the fields with SetInitInfo, check them with InputVaild and read them back with
 * GetConnectionInfo, which builds an Oracle descriptor string that SetOracleInfo can parse back.
 * Each edit of a text field or the version combo raises OnDbConnInfoChanged, naming the item that
 * changed.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 数据库连接信息组件
    /// </summary>
    public class DbcInfo : UserControl
    {
        /// <summary>
        /// Backing flag for ShowHsplitLine. It is kept even while the line is forced hidden, so
        /// ValidDbType can apply it again once a type chooser is shown.
        /// </summary>
        private bool m_bShowHSplitLine = false;
        /// <summary>
        /// 是否显示水平分割线，默认不显示
        /// </summary>
        public bool ShowHsplitLine
        {
            get { return m_bShowHSplitLine; }
            set
            {
                m_bShowHSplitLine = value;
                // While all three radio buttons are disabled, ValidDbType has hidden the type
                // chooser, so the line stays hidden whatever the flag says.
                if (!rbAccess.Enabled && !rbSqlserver.Enabled && !rbOracle.Enabled)
                {
                    lblHLine.Visible = false;
                    lblHLine.Enabled = false;
                }
                else
                {
                    lblHLine.Visible = m_bShowHSplitLine;
                    lblHLine.Enabled = m_bShowHSplitLine;
                }
            }
        }

        /// <summary>
        /// Cleared by ShowPrompt after its first call, so the empty priming tooltip is shown only
        /// once per control instance.
        /// </summary>
        private bool m_bFirstPop = true;
        private bool m_bShowDbTypeLabel = true;
        /// <summary>
        /// Holds the designer Left of rbSqlserver in [0] and of rbOracle in [1]. They are captured
        /// on the first ValidDbType set, while [0] is still 0, so every later shift starts from the
        /// original positions and not from an already shifted one.
        /// </summary>
        private int[] m_iRadioLeft = new int[2];
        /// <summary>
        /// 设置access选择文件切换访问文件
        /// </summary>
        /// <param name="sAccessFile">Access文件路径</param>
        public delegate void AccessFileSelected(string sAccessFile);
        /// <summary>
        /// 用户选择切换到新的Access文件时触发该事件
        /// </summary>
        public event AccessFileSelected OnAccessFileSelected;
        /// <summary>
        /// 数据库类型改变通知
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        public delegate void DbTypeChanged(DatabaseType dbType);
        /// <summary>
        /// 用户切换数据库类型时触发该事件
        /// </summary>
        public event DbTypeChanged OnDbTypeChanged;
        /// <summary>
        /// 数据库连接信息内容定义
        /// </summary>
        public enum DbConnInfoItem
        {
            /// <summary>
            /// Sde服务-无用
            /// </summary>
            SDEServer,
            /// <summary>
            /// 数据库服务器-主机地址+端口号(ORACLE)
            /// </summary>
            DbServer,
            /// <summary>
            /// 数据库名称-服务名(ORACLE)
            /// </summary>
            DbName,
            /// <summary>
            /// 数据库版本(ORACLE)
            /// </summary>
            Version,
            /// <summary>
            /// 数据库登录用户名
            /// </summary>
            User,
            /// <summary>
            /// 数据库登录密码
            /// </summary>
            Password
        };
        /// <summary>
        /// 数据库连接信息改变通知
        /// </summary>
        /// <param name="dbcItem">将改变的数据库连接信息项</param>
        public delegate void DbConnInfoChanged(DbConnInfoItem dbcItem);
        /// <summary>
        /// 数据库连接信息改变时触发该事件
        /// </summary>
        public event DbConnInfoChanged OnDbConnInfoChanged;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DbcInfo()
        {
            // Must run first, because every control field used below is created here. Checking
            // rbSqlserver on the next line already fires DbType_CheckChange, which shows the SQL
            // Server panel.
            InitializeComponent();
            //缺省默认选择SqlServer
            this.rbSqlserver.Checked = true;
            //解决模式窗体在VS中显示错位问题
            if (!this.DesignMode)
            {
                // The designer stacks the three panels at y 25, 164 and 303. Here Access and
                // Oracle take the SQL Server panel's location and size, so they overlap, and only
                // the visibility that DbType_CheckChange sets tells them apart.
                Point ptPnl = new Point(panSqlserver.Location.X, panSqlserver.Location.Y);
                Size sizePnl = new Size(panSqlserver.Size.Width, panSqlserver.Size.Height);
                //Sql Server布局(View子控件自动布局?)
                panSqlserver.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                //Access布局(View子控件自动布局?)
                panAccess.Location = ptPnl;
                panAccess.Size = sizePnl;
                // Anchored only left and right, so the Access panel widens with the control but
                // keeps its height, while the other two panels also stretch vertically.
                panAccess.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                //Oracle布局(View子控件自动布局?)
                panOracle.Location = ptPnl;
                panOracle.Size = sizePnl;
                panOracle.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            }
        }
        /// <summary>
        /// 设置Access标签
        /// </summary>
        /// <param name="sText">标签显示文本</param>
        public void SetAccessLabel(string sText)
        {
            // A null or empty text puts back the default label text instead of leaving the label
            // blank.
            if (string.IsNullOrEmpty(sText))
            {
                sText = "数据库文件：";
            }
            //设置Access文件标签
            this.lblAccPath.Text = sText;
        }
        /// <summary>
        /// 是否显示“数据库类型”标签,默认为显示
        /// </summary>
        public bool ShowDbTypeLabel
        {
            get { return m_bShowDbTypeLabel; }
            set
            {
                m_bShowDbTypeLabel = value;
                // Same rule as ShowHsplitLine: with no selectable type the label stays hidden, and
                // the stored flag waits for ValidDbType to show a chooser again.
                if (!rbAccess.Enabled && !rbSqlserver.Enabled && !rbOracle.Enabled)
                {
                    this.lblDbType.Visible = false;
                    this.lblDbType.Enabled = false;
                }
                else
                {
                    this.lblDbType.Visible = m_bShowDbTypeLabel;
                    this.lblDbType.Enabled = m_bShowDbTypeLabel;
                }
            }
        }

        /// <summary>
        /// Combined flags for the types offered. The setter casts any int into it with no check.
        /// </summary>
        private ValidDatabaseType m_emValidDbType = ValidDatabaseType.ALL;
        /// <summary>
        /// 可用的数据库类别，具体见重载ValidDatabase枚举，组合方法为相应枚举项相加
        /// </summary>
        [Category("外观")]
        [Description("显示可选择的数据库类型(可组合)：1,Access；2,SqlServer；4,Oracle；8,SDE服务")]
        [DefaultValue(65535)]
        public int ValidDbType
        {
            get { return (int)(m_emValidDbType); }
            set
            {
                // Stored first, so the getter returns exactly what was set, including bits that
                // match no type.
                m_emValidDbType = (ValidDatabaseType)value;
                // Set when the type that is currently checked has just been excluded. The next
                // type that is still allowed, tried in the order SqlServer, Oracle, Access, then
                // takes over the check.
                bool bAdjust = false;//是否需要来回调整
                #region Access
                // bFree means the type is excluded. Its radio button is then hidden and disabled.
                bool bFree = ((m_emValidDbType & ValidDatabaseType.ACCESS) == 0);
                rbAccess.Visible = !bFree;
                rbAccess.Enabled = !bFree;
                if (bFree && rbAccess.Checked)
                {
                    //清除使用标识，获取新的使用标识
                    bAdjust = true;
                }
                #endregion
                #region SqlServer
                bFree = ((m_emValidDbType & ValidDatabaseType.SQLSERVER) == 0);
                rbSqlserver.Visible = !bFree;
                rbSqlserver.Enabled = !bFree;
                if (!bFree)
                {
                    // SqlServer is the first fallback. Example: with only ACCESS removed while
                    // Access was checked, bAdjust is true from Access, so SqlServer becomes
                    // checked and the flag is cleared.
                    if (bAdjust)
                    {
                        rbSqlserver.Checked = true;
                        bAdjust = false;
                    }
                }
                else if (rbSqlserver.Checked)
                {
                    // SqlServer is excluded but checked, so the selection must move on to Oracle
                    // or Access.
                    bAdjust = true;
                }
                #endregion
                #region Oracle
                bFree = ((m_emValidDbType & ValidDatabaseType.ORACLE) == 0);
                rbOracle.Visible = !bFree;
                rbOracle.Enabled = !bFree;
                if (!bFree)
                {
                    if (bAdjust)
                    {
                        rbOracle.Checked = true;
                        bAdjust = false;
                    }
                }
                else if (rbOracle.Checked)
                {
                    bAdjust = true;
                }
                #endregion
                //增加Access检测
                if (rbAccess.Enabled)
                {
                    // Access is the last fallback. It is tried after Oracle, so an excluded
                    // checked Oracle, or SqlServer with Oracle also gone, falls back to Access. If
                    // no type is enabled, nothing gets checked.
                    if (bAdjust)
                    {
                        rbAccess.Checked = true;
                    }
                }

                int iTop = 4;//类别和面板间的距离
                switch (m_emValidDbType)
                {
                    case ValidDatabaseType.ACCESS://只显示Access
                        lblDbType.Visible = false;
                        lblDbType.Enabled = false;
                        rbAccess.Visible = false;
                        rbAccess.Enabled = false;
                        rbAccess.Checked = true;
                        if (panAccess.Top != iTop)
                        {
                            panAccess.Top = iTop;
                        }
                        break;
                    case ValidDatabaseType.SQLSERVER://只显示SqlServer
                        lblDbType.Visible = false;
                        lblDbType.Enabled = false;
                        rbSqlserver.Visible = false;
                        rbSqlserver.Enabled = false;
                        rbSqlserver.Checked = true;
                        if (panSqlserver.Top != iTop)
                        {
                            panSqlserver.Top = iTop;
                        }
                        break;
                    case ValidDatabaseType.ORACLE://只显示Oracle
                        lblDbType.Visible = false;
                        lblDbType.Enabled = false;
                        rbOracle.Visible = false;
                        rbOracle.Enabled = false;
                        rbOracle.Checked = true;
                        if (panOracle.Top != iTop)
                        {
                            panOracle.Top = iTop;
                        }
                        break;
                    // Two or more types (or a value that matches no case) keep the chooser row,
                    // and the panel tops are left to the Resize handler.
                    default://多个显示项
                        break;
                }

                #region 数据库分布
                // Example with the designer Lefts 71 and 155: without Access, SqlServer moves to 0
                // and Oracle to 84. Without SqlServer but with Access, Oracle moves to 155 - 84 =
                // 71, into the SqlServer slot. Without both, Oracle moves to 0. rbAccess itself
                // always stays at 0.
                if (m_iRadioLeft[0] == 0)
                {
                    m_iRadioLeft[0] = this.rbSqlserver.Left;
                    m_iRadioLeft[1] = this.rbOracle.Left;
                }
                int iLeftSql = m_iRadioLeft[0];
                int iLeftOra = m_iRadioLeft[1];
                //是否有Access
                if ((m_emValidDbType & ValidDatabaseType.ACCESS) == 0)
                {
                    iLeftSql -= m_iRadioLeft[0];
                    iLeftOra -= m_iRadioLeft[0];
                }
                //是否有SqlServer
                if ((m_emValidDbType & ValidDatabaseType.SQLSERVER) == 0)
                {
                    iLeftOra -= (m_iRadioLeft[1] - m_iRadioLeft[0]);
                }
                rbSqlserver.Left = iLeftSql;
                rbOracle.Left = iLeftOra;
                #endregion

                // With no selectable type, the whole chooser and the split line are hidden.
                // Otherwise the chooser shows and the line follows the stored ShowHsplitLine flag.
                if (!rbAccess.Enabled && !rbSqlserver.Enabled && !rbOracle.Enabled)
                {
                    this.panType.Visible = false;
                    this.panType.Enabled = false;
                    this.lblHLine.Visible = false;
                    this.lblHLine.Enabled = false;
                }
                else
                {
                    this.panType.Visible = true;
                    this.panType.Enabled = true;
                    this.lblHLine.Visible = m_bShowHSplitLine;
                    this.lblHLine.Enabled = m_bShowHSplitLine;
                }
            }
        }
        /// <summary>
        /// Width for every field box. The default 180 matches the designer widths of the text
        /// boxes.
        /// </summary>
        private int m_iItemWidth = 180;
        /// <summary>
        /// 数据库连接信息内容项宽度(考虑此项主要有两方面的原因:1-用户要求;2-外部选择参考"Sde服务"的宽度)
        /// </summary>
        public int ItemWidth
        {
            get { return m_iItemWidth; }
            set
            {
                m_iItemWidth = value;
                // Changing these widths also changes the column width that DbcInfo_Resize derives
                // from txtSqlAddr and txtOraAddr, but the fields only reflow on the next resize.
                txtSqlAddr.Width = m_iItemWidth;
                txtSqlName.Width = m_iItemWidth;
                txtSqlPwd.Width = m_iItemWidth;
                txtSqlUser.Width = m_iItemWidth;
                txtOraAddr.Width = m_iItemWidth;
                txtOraPwd.Width = m_iItemWidth;
                txtOraUser.Width = m_iItemWidth;
                txtOraName.Width = m_iItemWidth;
                //版本区横向 镜象 端口区
                int iCmbMWidth = (m_iItemWidth - (cmbOraVersion.Location.X - txtOraPort.Right)) / 2;
                int iCmbMeToVer = lblOraVersion.Location.X - txtOraPort.Right;
                int iCmbVerToCmb = cmbOraVersion.Location.X - lblOraVersion.Right;
                txtOraPort.Width = iCmbMWidth;
                lblOraVersion.Left = txtOraPort.Right + iCmbMeToVer;
                cmbOraVersion.Width = iCmbMWidth > 80 ? 80 : iCmbMWidth;
                cmbOraVersion.Left = lblOraVersion.Right + iCmbVerToCmb;
            }
        }
        /// <summary>
        /// At run time the getter rebuilds this value from the radio buttons. The stored value
        /// (Oracle until set) is returned as it is only in design mode.
        /// </summary>
        private DatabaseType m_emCurrentType = DatabaseType.Oracle;
        /// <summary>
        /// 当前数据库类型
        /// </summary>
        public DatabaseType CurrentDbType
        {
            get
            {
                // In the designer the radio buttons are not consulted, so a value set in the
                // property grid is kept.
                if (!this.DesignMode)//设计时不改变当前值
                {
                    if (rbAccess.Checked)
                    {
                        m_emCurrentType = DatabaseType.Access;
                    }
                    else if (rbSqlserver.Checked)
                    {
                        m_emCurrentType = DatabaseType.SqlServer;
                    }
                    else if (rbOracle.Checked)
                    {
                        m_emCurrentType = DatabaseType.Oracle;
                    }
                    else
                    {
                        // Reached when no radio button is checked, for example when ValidDbType
                        // allowed no type.
                        m_emCurrentType = DatabaseType.Unknown;
                    }
                }
                return m_emCurrentType;
            }
            set
            {
                m_emCurrentType = value;
                // Any value other than Access or Oracle, including Unknown, checks SqlServer.
                // Checking a button fires DbType_CheckChange, which swaps the panels and raises
                // OnDbTypeChanged.
                switch (m_emCurrentType)
                {
                    case DatabaseType.Access:
                        rbAccess.Checked = true;
                        break;
                    case DatabaseType.Oracle:
                        rbOracle.Checked = true;
                        break;
                    default:
                        rbSqlserver.Checked = true;
                        break;
                }
            }
        }
        /// <summary>
        /// 初始化连接信息
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        /// <param name="sSDEServer">SDE服务-SqlServer(无效参数，仅为保持兼容性)</param>
        /// <param name="sServer">数据库服务器</param>
        /// <param name="sDbnameOraVer">数据库名称</param>
        /// <param name="sUser">数据库登录用户名(Access数据库不需要)</param>
        /// <param name="sPwd">数据库登录密码(Access数据库不需要)</param>
        public void SetInitInfo(DatabaseType dbType, string sSDEServer, string sServer, string sDbnameOraVer, string sUser, string sPwd)
        {
            // Setting the type first shows the matching panel before its fields are filled.
            // sSDEServer is never read. sDbnameOraVer is the file path for Access, the version for
            // Oracle and the database name for SQL Server.
            CurrentDbType = dbType;
            switch (dbType)
            {
                case DatabaseType.Access:
                    txtAccPath.Text = sDbnameOraVer;
                    break;
                case DatabaseType.Oracle:
                    // sServer is parsed as an Oracle descriptor to fill the host, port and service
                    // name boxes. The resets inside SetOracleInfo also raise OnDbConnInfoChanged.
                    SetOracleInfo(sServer);
                    txtOraUser.Text = sUser;
                    txtOraPwd.Text = sPwd;
                    cmbOraVersion.Text = sDbnameOraVer;
                    break;
                default://SqlServer
                    txtSqlAddr.Text = sServer;
                    txtSqlName.Text = sDbnameOraVer;
                    // A database name with an empty user is taken as Windows login: checking
                    // chkSqlWinUser clears and disables the user and password boxes. Otherwise the
                    // user and password are written, and the checkbox keeps whatever state it had.
                    if ((!String.IsNullOrEmpty(sDbnameOraVer)) && (String.IsNullOrEmpty(sUser)))
                    {
                        chkSqlWinUser.Checked = true;
                    }
                    else
                    {
                        txtSqlUser.Text = sUser;
                        txtSqlPwd.Text = sPwd;
                    }
                    break;
            }
        }
        /// <summary>
        /// 判断用户输入连接信息是否有效(非字符约束)
        /// </summary>
        /// <param name="bShowErr">如果不正确，是否警示用户更正输入</param>
        /// <returns>true;输入信息均为有效值</returns>
        public bool InputVaild(bool bShowErr)
        {
            // Checks the fields of the current type in order and returns false at the first
            // failure. The failing control gets focus even when bShowErr is false, and an Unknown
            // type passes with true. A password is never required.
            switch (CurrentDbType)
            {
                case DatabaseType.Access:
                    if (String.IsNullOrEmpty(txtAccPath.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入Access数据库路径名", txtAccPath);
                        }
                        txtAccPath.Focus();
                        return false;
                    }
                    break;
                case DatabaseType.Oracle:
                    if (String.IsNullOrEmpty(txtOraAddr.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入Oracle数据库服务器地址", txtOraAddr);
                        }
                        txtOraAddr.Focus();
                        return false;
                    }
                    if (String.IsNullOrEmpty(txtOraName.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入Oracle数据库名", txtOraName);
                        }
                        txtOraName.Focus();
                        return false;
                    }
                    // An empty port and a port that is not an integer both write 1521 into the box
                    // and still return false, so the caller has to call again, and that next call
                    // passes this check.
                    if (string.IsNullOrEmpty(txtOraPort.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("未输入Oracle数据库连接端口号，填入默认值：1521", txtOraPort);
                        }
                        txtOraPort.Text = "1521";
                        txtOraPort.Focus();
                        return false;
                    }

                    int iTmp;
                    // Only the trimmed text is parsed: any value int.TryParse accepts passes,
                    // negative numbers and 0 included.
                    if (!int.TryParse(txtOraPort.Text.Trim(), out iTmp))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("输入的Oracle数据库连接端口号不正确，填入默认值：1521", txtOraPort);
                        }
                        txtOraPort.Text = "1521";
                        txtOraPort.Focus();
                        return false;
                    }
                    if (String.IsNullOrEmpty(cmbOraVersion.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入Oracle版本信息", cmbOraVersion);
                        }
                        cmbOraVersion.Focus();
                        return false;
                    }
                    if (String.IsNullOrEmpty(this.txtOraUser.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入Oracle数据库登录用户", txtOraUser);
                        }
                        txtOraUser.Focus();
                        return false;
                    }
                    break;
                case DatabaseType.SqlServer:
                    if (String.IsNullOrEmpty(txtSqlAddr.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入SqlServer数据库服务器地址", txtSqlAddr);
                        }
                        txtSqlAddr.Focus();
                        return false;
                    }
                    if (String.IsNullOrEmpty(txtSqlName.Text))
                    {
                        if (bShowErr)
                        {
                            ShowPrompt("请输入SqlServer数据库名", txtSqlName);
                        }
                        txtSqlName.Focus();
                        return false;
                    }
                    // The SQL Server user is required only while its box is enabled, that is,
                    // while chkSqlWinUser is unchecked.
                    if (txtSqlUser.Enabled)
                    {
                        if (String.IsNullOrEmpty(this.txtSqlUser.Text))
                        {
                            if (bShowErr)
                            {
                                ShowPrompt("请输入SqlServer数据库登录用户", txtSqlUser);
                            }
                            txtSqlUser.Focus();
                            return false;
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns the current type and fills all five outputs without validating them, so callers
        /// are expected to call InputVaild first. sSDEServer is always empty.
        /// </summary>
        public DatabaseType GetConnectionInfo(out string sSDEServer, out string sServer, out string sDbnameOraVer, out string sUser, out string sPwd)
        {
            sSDEServer = string.Empty;
            DatabaseType emDbType = CurrentDbType;
            switch (emDbType)
            {
                case DatabaseType.Access:
                    sServer = string.Empty;
                    sDbnameOraVer = txtAccPath.Text;
                    sUser = string.Empty;
                    sPwd = string.Empty;
                    break;
                case DatabaseType.Oracle:
                    // Example: host dbhost, port " 1521 " and service orcl give
                    // (DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1521)))(CONNECT_DATA=(SERVICE_NAME=orcl))).
                    // Only the port is trimmed. SetOracleInfo parses this same shape back.
                    sServer = String.Format("(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1})))(CONNECT_DATA=(SERVICE_NAME={2})))", txtOraAddr.Text, txtOraPort.Text.Trim(), txtOraName.Text);
                    sDbnameOraVer = cmbOraVersion.Text;
                    sUser = this.txtOraUser.Text;
                    sPwd = this.txtOraPwd.Text;
                    break;
                case DatabaseType.SqlServer:
                // Unknown falls through to the SQL Server fields, the same as the CurrentDbType
                // setter does.
                default:
                    sServer = txtSqlAddr.Text;
                    sDbnameOraVer = txtSqlName.Text;
                    // When Windows login is checked, the user text has been cleared, but the
                    // disabled password box may still hold text, and that text is returned.
                    sUser = this.txtSqlUser.Text;
                    sPwd = this.txtSqlPwd.Text;
                    break;
            }
            return emDbType;
        }
        #region UI控件事件与私有函数
        /// <summary>
        /// Lets the user pick an .MDB file. The current path is preselected only if that file
        /// exists. On OK the new path raises OnDbConnInfoChanged(DbName) through TextChanged, then
        /// OnAccessFileSelected. On cancel nothing changes.
        /// </summary>
        private void btnAccBrowse_Click(object sender, System.EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = "Access(*.MDB)|*.MDB";
            openFileDialog.Title = "请选择数据库文件";
            openFileDialog.Multiselect = false;
            if (File.Exists(txtAccPath.Text))
            {
                openFileDialog.FileName = txtAccPath.Text;
            }
            if ((openFileDialog.ShowDialog() == DialogResult.OK))
            {
                this.txtAccPath.Text = openFileDialog.FileName;
                if (OnAccessFileSelected != null)
                {
                    OnAccessFileSelected(txtAccPath.Text);
                }
            }
            // The dialog is disposed on both the OK and cancel paths.
            openFileDialog.Dispose();
        }

        /// <summary>
        /// Shared TextChanged handler for every field. It maps the sender to the item that changed
        /// and does nothing while OnDbConnInfoChanged has no subscriber.
        /// </summary>
        private void ConnInfo_TextChanged(object sender, EventArgs e)
        {
            if (OnDbConnInfoChanged != null)
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    // The Oracle port counts as DbServer, because the host and the port together
                    // make up the server descriptor returned by GetConnectionInfo.
                    if ((tb == txtSqlAddr) || (tb == this.txtOraAddr) || (tb == this.txtOraPort))
                    {
                        OnDbConnInfoChanged(DbConnInfoItem.DbServer);
                    }
                    else if ((tb == txtAccPath) || (tb == txtSqlName) || (tb == this.txtOraName))
                    {
                        OnDbConnInfoChanged(DbConnInfoItem.DbName);
                    }
                    else if ((tb == txtSqlUser) || (tb == this.txtOraUser))
                    {
                        OnDbConnInfoChanged(DbConnInfoItem.User);
                    }
                    else if ((tb == txtSqlPwd) || (tb == this.txtOraPwd))
                    {
                        OnDbConnInfoChanged(DbConnInfoItem.Password);
                    }
                }
                else
                {
                    // The version combo is not a TextBox, so it is matched separately and reported
                    // as Version.
                    ComboBox cb = sender as ComboBox;
                    if (cb != null)
                    {
                        if (cb == cmbOraVersion)
                        {
                            OnDbConnInfoChanged(DbConnInfoItem.Version);
                        }
                    }
                }
            }
        }


        private void txtAccPath_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter raises OnAccessFileSelected with the typed text as it is. Unlike the
            // browse button, it does not check that the file exists.
            if (e.KeyCode == Keys.Return)
            {
                if (OnAccessFileSelected != null)
                {
                    OnAccessFileSelected(txtAccPath.Text);
                }
            }
        }

        /// <summary>
        /// CheckedChanged fires for the button being unchecked as well as the one being checked, so
        /// only the newly checked button acts. Tag comes from the designer: "3" is Access, "1" is
        /// SqlServer and "2" is Oracle. Exactly one panel ends up visible and enabled.
        /// </summary>
        private void DbType_CheckChange(object sender, System.EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    if (rb.Tag != null)
                    {
                        // Only the first character of the Tag is read. A button with a null Tag,
                        // or an unlisted one, changes nothing.
                        switch (rb.Tag.ToString()[0])
                        {
                            case '3':
                                panAccess.Visible = true;
                                panAccess.Enabled = true;
                                panSqlserver.Visible = false;
                                panSqlserver.Enabled = false;
                                panOracle.Visible = false;
                                panOracle.Enabled = false;
                                // Suppressed in design mode. It also does not fire for the check
                                // set in the constructor, because no handler can be attached
                                // before construction ends.
                                if ((!DesignMode) && OnDbTypeChanged != null)
                                {
                                    OnDbTypeChanged(DatabaseType.Access);
                                }
                                break;
                            case '1':
                                panAccess.Visible = false;
                                panAccess.Enabled = false;
                                panSqlserver.Visible = true;
                                panSqlserver.Enabled = true;
                                panOracle.Visible = false;
                                panOracle.Enabled = false;
                                if ((!DesignMode) && OnDbTypeChanged != null)
                                {
                                    OnDbTypeChanged(DatabaseType.SqlServer);
                                }
                                break;
                            case '2':
                                panAccess.Visible = false;
                                panAccess.Enabled = false;
                                panSqlserver.Visible = false;
                                panSqlserver.Enabled = false;
                                this.panOracle.Visible = true;
                                this.panOracle.Enabled = true;
                                if ((!DesignMode) && OnDbTypeChanged != null)
                                {
                                    OnDbTypeChanged(DatabaseType.Oracle);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the chooser next to the type label, or into the label's place. The branch follows
        /// lblDbType.Enabled, not Visible. Example: with panType at x 74 and width 220, a disabled
        /// label moves it to x 24 and widens it by 50 to 270. Enabling the label again with a label
        /// width of 65 moves it back to 74 and shrinks it to 220.
        /// </summary>
        private void lblDbType_VisibleChanged(object sender, System.EventArgs e)
        {
            if (!this.DesignMode)
            {
                int iMw = 0;
                if (!this.lblDbType.Enabled)
                {
                    iMw = (this.panType.Left - 24);
                    this.panType.Location = new Point(24, this.panType.Location.Y);
                    panType.Width += iMw;
                }
                else
                {
                    iMw = ((this.lblDbType.Width + 9) - this.panType.Left);
                    this.panType.Location = new Point(this.lblDbType.Width + 9, this.panType.Location.Y);
                    this.panType.Width -= iMw;
                }
            }
        }

        /// <summary>
        /// Stretches the chooser to the right edge unless that would leave it 50 px wide or less.
        /// The panels sit 6 px below the split line while the chooser is shown (25 with the
        /// designer line at y 19), and at 4 otherwise.
        /// </summary>
        private void DbcInfo_Resize(object sender, EventArgs e)
        {
            int iMw = this.Width - this.panType.Left;
            if (iMw > 50)
            {
                this.panType.Width = iMw;
            }
            int iTop = (this.panType.Enabled) ? (this.lblHLine.Top + 6) : 4;
            if (this.panSqlserver.Top != iTop)
            {
                this.panSqlserver.Top = iTop;
            }
            if (this.panAccess.Top != iTop)
            {
                this.panAccess.Top = iTop;
            }
            if (this.panOracle.Top != iTop)
            {
                this.panOracle.Top = iTop;
            }
            int iYSpace = 27;
            #region SqlServer Layout
            // Column width is the address box's right edge plus 6, which is 74 + 180 + 6 = 260 by
            // default. iRow is how many such columns fit: a width of 294 gives 1 and a width of
            // 600 gives 2.
            iMw = this.txtSqlAddr.Location.X + this.txtSqlAddr.Width + 6;
            int iRow = this.Width / iMw;
            int txtPosSql_X = this.txtSqlAddr.Location.X;
            int txtPos_Y = this.txtSqlAddr.Location.Y;
            int lblRightSql_X = this.lblSqlAddr.Location.X + this.lblSqlAddr.Size.Width;
            int lblPos_Y = txtPos_Y;
            // One column (0 is treated the same): the fields stack in four rows, with the checkbox
            // in a fifth. Two or three columns: two rows of two fields. Four or more columns: all
            // four fields in one row. Each label is right-aligned to lblSqlAddr's right edge, plus
            // the column offset.
            switch (iRow)
            {
                case 0:
                case 1:
                    lblSqlName.Location = new Point(lblRightSql_X - this.lblSqlName.Size.Width, lblPos_Y + iYSpace);
                    this.txtSqlName.Location = new Point(txtPosSql_X, txtPos_Y + iYSpace);
                    lblSqlUser.Location = new Point(lblRightSql_X - this.lblSqlUser.Size.Width, lblPos_Y + (2 * iYSpace));
                    this.txtSqlUser.Location = new Point(txtPosSql_X, txtPos_Y + (2 * iYSpace));
                    lblSqlPwd.Location = new Point(lblRightSql_X - this.lblSqlPwd.Size.Width, lblPos_Y + (3 * iYSpace));
                    this.txtSqlPwd.Location = new Point(txtPosSql_X, txtPos_Y + (3 * iYSpace));
                    // The Windows-login checkbox always stays in the first column, one row below
                    // the last field row.
                    chkSqlWinUser.Location = new Point(txtPosSql_X, txtPos_Y + (4 * iYSpace));
                    break;
                case 2:
                case 3:
                    lblSqlName.Location = new Point(lblRightSql_X + iMw - this.lblSqlName.Size.Width, lblPos_Y);
                    this.txtSqlName.Location = new Point(txtPosSql_X + iMw, txtPos_Y);
                    lblSqlUser.Location = new Point(lblRightSql_X - this.lblSqlUser.Size.Width, lblPos_Y + iYSpace);
                    this.txtSqlUser.Location = new Point(txtPosSql_X, txtPos_Y + iYSpace);
                    lblSqlPwd.Location = new Point(lblRightSql_X + iMw - this.lblSqlPwd.Size.Width, lblPos_Y + iYSpace);
                    this.txtSqlPwd.Location = new Point(txtPosSql_X + iMw, txtPos_Y + iYSpace);
                    chkSqlWinUser.Location = new Point(txtPosSql_X, txtPos_Y + (2 * iYSpace));
                    break;
                default:
                    this.lblSqlName.Location = new Point(((lblRightSql_X + iMw) - this.lblSqlName.Size.Width), lblPos_Y);
                    this.txtSqlName.Location = new Point((txtPosSql_X + iMw), txtPos_Y);
                    this.lblSqlUser.Location = new Point(((lblRightSql_X + (iMw * 2)) - this.lblSqlUser.Size.Width), lblPos_Y);
                    this.txtSqlUser.Location = new Point((txtPosSql_X + (iMw * 2)), txtPos_Y);
                    this.lblSqlPwd.Location = new Point(((lblRightSql_X + (iMw * 3)) - this.lblSqlPwd.Size.Width), lblPos_Y);
                    this.txtSqlPwd.Location = new Point((txtPosSql_X + (iMw * 3)), txtPos_Y);
                    chkSqlWinUser.Location = new Point(txtPosSql_X, txtPos_Y + iYSpace);
                    break;
            }
            #endregion
            #region Oracle Layout
            iYSpace = 27;
            // The Oracle columns are measured from txtOraAddr, so ItemWidth resizes both panels'
            // columns alike.
            iMw = this.txtOraAddr.Location.X + this.txtOraAddr.Width + 6;
            iRow = this.Width / iMw;
            int txtPosOra_X = this.txtOraAddr.Location.X;
            txtPos_Y = this.txtOraAddr.Location.Y;
            int lblRightOra_X = this.lblOraAddr.Location.X + this.lblOraAddr.Size.Width;
            lblPos_Y = this.lblOraAddr.Location.Y;
            // The version label and the combo keep their designer offsets from the port box, so
            // they move with it as a unit.
            int iOffportLbl = this.lblOraVersion.Location.X - txtOraPort.Location.X;
            int iOffportCmb = this.cmbOraVersion.Location.X - txtOraPort.Location.X;
            // Oracle has five items. One column gives five rows. Two columns give address with
            // port and version, then name, then user with password. Three or four columns give
            // address, port and name in the first row and user with password in the second. Five
            // or more columns give a single row.
            switch (iRow)
            {
                case 0:
                case 1:
                    lblOraPort.Location = new Point((lblRightOra_X - this.lblOraPort.Size.Width), (lblPos_Y + iYSpace));
                    this.txtOraPort.Location = new Point(txtPosOra_X, (txtPos_Y + iYSpace));
                    lblOraVersion.Location = new Point((txtPosOra_X + iOffportLbl), (lblPos_Y + iYSpace));
                    cmbOraVersion.Location = new Point((txtPosOra_X + iOffportCmb), (txtPos_Y + iYSpace));
                    lblOraName.Location = new Point((lblRightOra_X - this.lblOraName.Size.Width), (lblPos_Y + (2 * iYSpace)));
                    this.txtOraName.Location = new Point(txtPosOra_X, (txtPos_Y + (2 * iYSpace)));
                    lblOraUser.Location = new Point((lblRightOra_X - this.lblOraUser.Size.Width), (lblPos_Y + (3 * iYSpace)));
                    this.txtOraUser.Location = new Point(txtPosOra_X, (txtPos_Y + (3 * iYSpace)));
                    lblOraPwd.Location = new Point((lblRightOra_X - this.lblOraPwd.Size.Width), (lblPos_Y + (4 * iYSpace)));
                    this.txtOraPwd.Location = new Point(txtPosOra_X, (txtPos_Y + (4 * iYSpace)));
                    break;
                case 2:
                    lblOraPort.Location = new Point((lblRightOra_X + iMw - this.lblOraPort.Size.Width), lblPos_Y);
                    this.txtOraPort.Location = new Point((txtPosOra_X + iMw), txtPos_Y);
                    lblOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportLbl), lblPos_Y);
                    cmbOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportCmb), txtPos_Y);
                    lblOraName.Location = new Point((lblRightOra_X - this.lblOraName.Size.Width), (lblPos_Y + iYSpace));
                    this.txtOraName.Location = new Point(txtPosOra_X, (txtPos_Y + iYSpace));
                    lblOraUser.Location = new Point((lblRightOra_X - this.lblOraUser.Size.Width), (lblPos_Y + (2 * iYSpace)));
                    this.txtOraUser.Location = new Point(txtPosOra_X, (txtPos_Y + (2 * iYSpace)));
                    lblOraPwd.Location = new Point((lblRightOra_X + iMw - this.lblOraPwd.Size.Width), (lblPos_Y + (2 * iYSpace)));
                    this.txtOraPwd.Location = new Point((txtPosOra_X + iMw), (txtPos_Y + (2 * iYSpace)));
                    break;
                case 3:
                case 4:
                    lblOraPort.Location = new Point((lblRightOra_X + iMw - this.lblOraPort.Size.Width), lblPos_Y);
                    this.txtOraPort.Location = new Point((txtPosOra_X + iMw), txtPos_Y);
                    lblOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportLbl), lblPos_Y);
                    cmbOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportCmb), txtPos_Y);
                    lblOraName.Location = new Point((lblRightOra_X + (iMw * 2) - this.lblOraName.Size.Width), lblPos_Y);
                    this.txtOraName.Location = new Point((txtPosOra_X + (iMw * 2)), txtPos_Y);
                    lblOraUser.Location = new Point((lblRightOra_X - this.lblOraUser.Size.Width), (lblPos_Y + iYSpace));
                    this.txtOraUser.Location = new Point(txtPosOra_X, (txtPos_Y + iYSpace));
                    lblOraPwd.Location = new Point((lblRightOra_X + iMw - this.lblOraPwd.Size.Width), (lblPos_Y + iYSpace));
                    this.txtOraPwd.Location = new Point((txtPosOra_X + iMw), (txtPos_Y + iYSpace));
                    break;
                default:
                    this.lblOraPort.Location = new Point(((lblRightOra_X + iMw) - this.lblOraPort.Size.Width), lblPos_Y);
                    this.txtOraPort.Location = new Point((txtPosOra_X + iMw), txtPos_Y);
                    lblOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportLbl), lblPos_Y);
                    cmbOraVersion.Location = new Point((txtPosOra_X + iMw + iOffportCmb), txtPos_Y);
                    lblOraName.Location = new Point(((lblRightOra_X + (iMw * 2)) - this.lblOraName.Size.Width), lblPos_Y);
                    this.txtOraName.Location = new Point((txtPosOra_X + (iMw * 2)), txtPos_Y);
                    lblOraUser.Location = new Point(((lblRightOra_X + (iMw * 3)) - this.lblOraUser.Size.Width), lblPos_Y);
                    this.txtOraUser.Location = new Point((txtPosOra_X + (iMw * 3)), txtPos_Y);
                    lblOraPwd.Location = new Point(((lblRightOra_X + (iMw * 4)) - this.lblOraPwd.Size.Width), lblPos_Y);
                    this.txtOraPwd.Location = new Point((txtPosOra_X + (iMw * 4)), txtPos_Y);
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Balloon prompt below the control, centred on its width, 8 px down, shown for 3000 ms.
        /// The very first prompt of this control is preceded by an empty show to the same control.
        /// </summary>
        private void ShowPrompt(string sPrompt, Control oCtrl)
        {
            if (m_bFirstPop)
            {
                ttpPrompt.Show(string.Empty, oCtrl);
                m_bFirstPop = false;
            }
            ttpPrompt.Show(sPrompt, oCtrl, (oCtrl.Width / 2), 8, 3000);
        }

        private void SetOracleInfo(string sServer)
        {
            //默认值
            this.txtOraAddr.Text = string.Empty;
            // The fields are reset first, so any key missing from sServer keeps its default: an
            // empty host and service name, and port 1521.
            this.txtOraName.Text = string.Empty;
            this.txtOraPort.Text = "1521";
            if (!String.IsNullOrEmpty(sServer))
            {
                // The text is split on ')'. Each piece takes the text after its last '(' and
                // splits it at the first '='. Example: "(HOST=dbhost" gives the key HOST and the
                // value dbhost. Pieces without '(' or '=' are skipped, so a plain host name with
                // no parentheses leaves the address empty.
                string[] arrItem = sServer.Split(new char[] { ')' });
                string sItem;
                string sSub;
                int iIndex;
                // The loop walks backwards, so when a key appears more than once, its first
                // occurrence in the string is written last and wins.
                for (int i = (arrItem.Length - 1); i >= 0; i--)
                {
                    iIndex = arrItem[i].LastIndexOf('(');
                    if (iIndex >= 0)
                    {
                        sItem = arrItem[i].Substring(iIndex + 1);
                        iIndex = sItem.IndexOf('=');
                        if (iIndex >= 0)
                        {
                            // Keys are trimmed and compared in upper case, so "host =" matches as
                            // well. Values are trimmed too.
                            sSub = sItem.Substring(0, iIndex).Trim().ToUpper();
                            if (sSub == "HOST")
                            {
                                this.txtOraAddr.Text = sItem.Substring(iIndex + 1).Trim();
                            }
                            else if (sSub == "SERVICE_NAME")
                            {
                                this.txtOraName.Text = sItem.Substring(iIndex + 1).Trim();
                            }
                            else if (sSub == "PORT")
                            {
                                this.txtOraPort.Text = sItem.Substring(iIndex + 1).Trim();
                            }
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Fills an empty Oracle version from the OracleVer app setting. If that setting is
        /// missing, the combo stays blank.
        /// </summary>
        private void DbcInfo_Load(object sender, EventArgs e)
        {
            //设置ORACLE默认版本号
            if (string.IsNullOrEmpty(cmbOraVersion.Text))
            {
                cmbOraVersion.Text = System.Configuration.ConfigurationManager.AppSettings["OracleVer"];
            }
            // Applies the label-dependent chooser placement once, using the label state set before
            // the control loaded.
            this.lblDbType_VisibleChanged(this.lblDbType, e);
        }

        /// <summary>
        /// Windows login clears the user and disables both boxes, which makes InputVaild skip the
        /// user check. The password text is not cleared, and unchecking the box does not bring back
        /// the earlier user.
        /// </summary>
        private void chkSqlWinUser_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSqlWinUser.Checked)
            {
                txtSqlUser.Text = String.Empty;
                txtSqlUser.Enabled = false;
                txtSqlPwd.Enabled = false;
            }
            else
            {
                txtSqlUser.Enabled = true;
                txtSqlPwd.Enabled = true;
            }
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// Container that owns ttpPrompt. Dispose releases it along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rbAccess;
        private System.Windows.Forms.RadioButton rbSqlserver;
        private System.Windows.Forms.Label lblDbType;
        private System.Windows.Forms.RadioButton rbOracle;
        private System.Windows.Forms.Panel panAccess;
        private System.Windows.Forms.Panel panSqlserver;
        private System.Windows.Forms.Panel panOracle;
        private System.Windows.Forms.Label lblAccPath;
        private System.Windows.Forms.Label lblSqlPwd;
        private System.Windows.Forms.Label lblSqlUser;
        private System.Windows.Forms.Label lblSqlName;
        private System.Windows.Forms.Label lblSqlAddr;
        private System.Windows.Forms.Label lblOraPwd;
        private System.Windows.Forms.Label lblOraUser;
        private System.Windows.Forms.Label lblOraVersion;
        private System.Windows.Forms.Label lblOraAddr;
        private System.Windows.Forms.TextBox txtSqlPwd;
        private System.Windows.Forms.TextBox txtSqlUser;
        private System.Windows.Forms.TextBox txtSqlName;
        private System.Windows.Forms.TextBox txtSqlAddr;
        private System.Windows.Forms.TextBox txtAccPath;
        private System.Windows.Forms.ComboBox cmbOraVersion;
        private System.Windows.Forms.TextBox txtOraPwd;
        private System.Windows.Forms.TextBox txtOraUser;
        private System.Windows.Forms.TextBox txtOraAddr;
        private System.Windows.Forms.Button btnAccBrowse;
        private System.Windows.Forms.Panel panType;
        private System.Windows.Forms.ToolTip ttpPrompt;
        private System.Windows.Forms.GroupBox lblHLine;
        private System.Windows.Forms.TextBox txtOraPort;
        private System.Windows.Forms.TextBox txtOraName;
        private System.Windows.Forms.Label lblOraPort;
        private System.Windows.Forms.Label lblOraName;
        private System.Windows.Forms.CheckBox chkSqlWinUser;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here. Child controls are handled by the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every child control and wires all of the handlers above. The radio
        /// button Tags set here ("3", "1", "2") are the keys that DbType_CheckChange switches on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rbAccess = new System.Windows.Forms.RadioButton();
            this.rbSqlserver = new System.Windows.Forms.RadioButton();
            this.lblDbType = new System.Windows.Forms.Label();
            this.rbOracle = new System.Windows.Forms.RadioButton();
            this.panAccess = new System.Windows.Forms.Panel();
            this.btnAccBrowse = new System.Windows.Forms.Button();
            this.lblAccPath = new System.Windows.Forms.Label();
            this.txtAccPath = new System.Windows.Forms.TextBox();
            this.panSqlserver = new System.Windows.Forms.Panel();
            this.txtSqlPwd = new System.Windows.Forms.TextBox();
            this.txtSqlUser = new System.Windows.Forms.TextBox();
            this.txtSqlName = new System.Windows.Forms.TextBox();
            this.txtSqlAddr = new System.Windows.Forms.TextBox();
            this.lblSqlPwd = new System.Windows.Forms.Label();
            this.lblSqlUser = new System.Windows.Forms.Label();
            this.lblSqlName = new System.Windows.Forms.Label();
            this.lblSqlAddr = new System.Windows.Forms.Label();
            this.panOracle = new System.Windows.Forms.Panel();
            this.cmbOraVersion = new System.Windows.Forms.ComboBox();
            this.txtOraPwd = new System.Windows.Forms.TextBox();
            this.txtOraPort = new System.Windows.Forms.TextBox();
            this.txtOraName = new System.Windows.Forms.TextBox();
            this.txtOraUser = new System.Windows.Forms.TextBox();
            this.lblOraPort = new System.Windows.Forms.Label();
            this.txtOraAddr = new System.Windows.Forms.TextBox();
            this.lblOraName = new System.Windows.Forms.Label();
            this.lblOraPwd = new System.Windows.Forms.Label();
            this.lblOraUser = new System.Windows.Forms.Label();
            this.lblOraVersion = new System.Windows.Forms.Label();
            this.lblOraAddr = new System.Windows.Forms.Label();
            this.panType = new System.Windows.Forms.Panel();
            this.ttpPrompt = new System.Windows.Forms.ToolTip(this.components);
            this.lblHLine = new System.Windows.Forms.GroupBox();
            this.chkSqlWinUser = new System.Windows.Forms.CheckBox();
            this.panAccess.SuspendLayout();
            this.panSqlserver.SuspendLayout();
            this.panOracle.SuspendLayout();
            this.panType.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbAccess
            // 
            this.rbAccess.AutoSize = true;
            this.rbAccess.Location = new System.Drawing.Point(0, 0);
            this.rbAccess.Name = "rbAccess";
            this.rbAccess.Size = new System.Drawing.Size(59, 16);
            this.rbAccess.TabIndex = 0;
            this.rbAccess.TabStop = true;
            this.rbAccess.Tag = "3";
            this.rbAccess.Text = "Access";
            this.rbAccess.UseVisualStyleBackColor = true;
            this.rbAccess.CheckedChanged += new System.EventHandler(this.DbType_CheckChange);
            // 
            // rbSqlserver
            // 
            this.rbSqlserver.AutoSize = true;
            this.rbSqlserver.Location = new System.Drawing.Point(71, 0);
            this.rbSqlserver.Name = "rbSqlserver";
            this.rbSqlserver.Size = new System.Drawing.Size(77, 16);
            this.rbSqlserver.TabIndex = 1;
            this.rbSqlserver.TabStop = true;
            this.rbSqlserver.Tag = "1";
            this.rbSqlserver.Text = "SQLServer";
            this.rbSqlserver.UseVisualStyleBackColor = true;
            this.rbSqlserver.CheckedChanged += new System.EventHandler(this.DbType_CheckChange);
            // 
            // lblDbType
            // 
            this.lblDbType.AutoSize = true;
            this.lblDbType.Location = new System.Drawing.Point(0, 2);
            this.lblDbType.Name = "lblDbType";
            this.lblDbType.Size = new System.Drawing.Size(65, 12);
            this.lblDbType.TabIndex = 0;
            this.lblDbType.Text = "数据库类型";
            this.lblDbType.VisibleChanged += new System.EventHandler(this.lblDbType_VisibleChanged);
            // 
            // rbOracle
            // 
            this.rbOracle.AutoSize = true;
            this.rbOracle.Location = new System.Drawing.Point(155, 0);
            this.rbOracle.Name = "rbOracle";
            this.rbOracle.Size = new System.Drawing.Size(59, 16);
            this.rbOracle.TabIndex = 2;
            this.rbOracle.TabStop = true;
            this.rbOracle.Tag = "2";
            this.rbOracle.Text = "Oracle";
            this.rbOracle.UseVisualStyleBackColor = true;
            this.rbOracle.CheckedChanged += new System.EventHandler(this.DbType_CheckChange);
            // 
            // panAccess
            // 
            this.panAccess.Controls.Add(this.btnAccBrowse);
            this.panAccess.Controls.Add(this.lblAccPath);
            this.panAccess.Controls.Add(this.txtAccPath);
            this.panAccess.Location = new System.Drawing.Point(0, 164);
            this.panAccess.Name = "panAccess";
            this.panAccess.Size = new System.Drawing.Size(292, 132);
            this.panAccess.TabIndex = 2;
            this.panAccess.Visible = false;
            // 
            // btnAccBrowse
            // 
            this.btnAccBrowse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnAccBrowse.Location = new System.Drawing.Point(240, 22);
            this.btnAccBrowse.Name = "btnAccBrowse";
            this.btnAccBrowse.Size = new System.Drawing.Size(49, 23);
            this.btnAccBrowse.TabIndex = 2;
            this.btnAccBrowse.Text = "浏览..";
            this.btnAccBrowse.UseVisualStyleBackColor = true;
            this.btnAccBrowse.Click += new System.EventHandler(this.btnAccBrowse_Click);
            // 
            // lblAccPath
            // 
            this.lblAccPath.AutoSize = true;
            this.lblAccPath.Location = new System.Drawing.Point(3, 4);
            this.lblAccPath.Name = "lblAccPath";
            this.lblAccPath.Size = new System.Drawing.Size(77, 12);
            this.lblAccPath.TabIndex = 0;
            this.lblAccPath.Text = "数据库文件：";
            // 
            // txtAccPath
            // 
            this.txtAccPath.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.txtAccPath.Location = new System.Drawing.Point(5, 23);
            this.txtAccPath.Name = "txtAccPath";
            this.txtAccPath.Size = new System.Drawing.Size(232, 21);
            this.txtAccPath.TabIndex = 1;
            this.txtAccPath.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            this.txtAccPath.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtAccPath_KeyDown);
            // 
            // panSqlserver
            // 
            this.panSqlserver.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.panSqlserver.Controls.Add(this.chkSqlWinUser);
            this.panSqlserver.Controls.Add(this.txtSqlPwd);
            this.panSqlserver.Controls.Add(this.txtSqlUser);
            this.panSqlserver.Controls.Add(this.txtSqlName);
            this.panSqlserver.Controls.Add(this.txtSqlAddr);
            this.panSqlserver.Controls.Add(this.lblSqlPwd);
            this.panSqlserver.Controls.Add(this.lblSqlUser);
            this.panSqlserver.Controls.Add(this.lblSqlName);
            this.panSqlserver.Controls.Add(this.lblSqlAddr);
            this.panSqlserver.Location = new System.Drawing.Point(0, 25);
            this.panSqlserver.Name = "panSqlserver";
            this.panSqlserver.Size = new System.Drawing.Size(292, 132);
            this.panSqlserver.TabIndex = 3;
            // 
            // txtSqlPwd
            // 
            this.txtSqlPwd.Location = new System.Drawing.Point(74, 81);
            this.txtSqlPwd.Name = "txtSqlPwd";
            this.txtSqlPwd.PasswordChar = '*';
            this.txtSqlPwd.Size = new System.Drawing.Size(180, 21);
            this.txtSqlPwd.TabIndex = 7;
            this.txtSqlPwd.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtSqlUser
            // 
            this.txtSqlUser.Location = new System.Drawing.Point(74, 54);
            this.txtSqlUser.Name = "txtSqlUser";
            this.txtSqlUser.Size = new System.Drawing.Size(180, 21);
            this.txtSqlUser.TabIndex = 5;
            this.txtSqlUser.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtSqlName
            // 
            this.txtSqlName.Location = new System.Drawing.Point(74, 27);
            this.txtSqlName.Name = "txtSqlName";
            this.txtSqlName.Size = new System.Drawing.Size(180, 21);
            this.txtSqlName.TabIndex = 3;
            this.txtSqlName.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtSqlAddr
            // 
            this.txtSqlAddr.Location = new System.Drawing.Point(74, 0);
            this.txtSqlAddr.Name = "txtSqlAddr";
            this.txtSqlAddr.Size = new System.Drawing.Size(180, 21);
            this.txtSqlAddr.TabIndex = 1;
            this.txtSqlAddr.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // lblSqlPwd
            // 
            this.lblSqlPwd.AutoSize = true;
            this.lblSqlPwd.Location = new System.Drawing.Point(15, 86);
            this.lblSqlPwd.Name = "lblSqlPwd";
            this.lblSqlPwd.Size = new System.Drawing.Size(53, 12);
            this.lblSqlPwd.TabIndex = 6;
            this.lblSqlPwd.Text = "登录密码";
            // 
            // lblSqlUser
            // 
            this.lblSqlUser.AutoSize = true;
            this.lblSqlUser.Location = new System.Drawing.Point(3, 59);
            this.lblSqlUser.Name = "lblSqlUser";
            this.lblSqlUser.Size = new System.Drawing.Size(65, 12);
            this.lblSqlUser.TabIndex = 4;
            this.lblSqlUser.Text = "数据库用户";
            // 
            // lblSqlName
            // 
            this.lblSqlName.AutoSize = true;
            this.lblSqlName.Location = new System.Drawing.Point(3, 32);
            this.lblSqlName.Name = "lblSqlName";
            this.lblSqlName.Size = new System.Drawing.Size(65, 12);
            this.lblSqlName.TabIndex = 2;
            this.lblSqlName.Text = "数据库名称";
            // 
            // lblSqlAddr
            // 
            this.lblSqlAddr.AutoSize = true;
            this.lblSqlAddr.Location = new System.Drawing.Point(3, 5);
            this.lblSqlAddr.Name = "lblSqlAddr";
            this.lblSqlAddr.Size = new System.Drawing.Size(65, 12);
            this.lblSqlAddr.TabIndex = 0;
            this.lblSqlAddr.Text = "服务器地址";
            // 
            // panOracle
            // 
            this.panOracle.Controls.Add(this.cmbOraVersion);
            this.panOracle.Controls.Add(this.txtOraPwd);
            this.panOracle.Controls.Add(this.txtOraPort);
            this.panOracle.Controls.Add(this.txtOraName);
            this.panOracle.Controls.Add(this.txtOraUser);
            this.panOracle.Controls.Add(this.lblOraPort);
            this.panOracle.Controls.Add(this.txtOraAddr);
            this.panOracle.Controls.Add(this.lblOraName);
            this.panOracle.Controls.Add(this.lblOraPwd);
            this.panOracle.Controls.Add(this.lblOraUser);
            this.panOracle.Controls.Add(this.lblOraVersion);
            this.panOracle.Controls.Add(this.lblOraAddr);
            this.panOracle.Location = new System.Drawing.Point(0, 303);
            this.panOracle.Name = "panOracle";
            this.panOracle.Size = new System.Drawing.Size(292, 132);
            this.panOracle.TabIndex = 4;
            this.panOracle.Visible = false;
            // 
            // cmbOraVersion
            // 
            this.cmbOraVersion.DropDownWidth = 120;
            this.cmbOraVersion.FormattingEnabled = true;
            this.cmbOraVersion.Items.AddRange(new object[] {
            "9i",
            "10g",
            "11g"});
            this.cmbOraVersion.Location = new System.Drawing.Point(188, 27);
            this.cmbOraVersion.Name = "cmbOraVersion";
            this.cmbOraVersion.Size = new System.Drawing.Size(66, 20);
            this.cmbOraVersion.TabIndex = 5;
            this.cmbOraVersion.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtOraPwd
            // 
            this.txtOraPwd.Location = new System.Drawing.Point(74, 107);
            this.txtOraPwd.Name = "txtOraPwd";
            this.txtOraPwd.PasswordChar = '*';
            this.txtOraPwd.Size = new System.Drawing.Size(180, 21);
            this.txtOraPwd.TabIndex = 11;
            this.txtOraPwd.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtOraPort
            // 
            this.txtOraPort.Location = new System.Drawing.Point(74, 27);
            this.txtOraPort.Name = "txtOraPort";
            this.txtOraPort.Size = new System.Drawing.Size(65, 21);
            this.txtOraPort.TabIndex = 3;
            this.txtOraPort.Text = "1521";
            this.ttpPrompt.SetToolTip(this.txtOraPort, "默认端口号为“1521”，一般不需要修改");
            this.txtOraPort.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtOraName
            // 
            this.txtOraName.Location = new System.Drawing.Point(74, 53);
            this.txtOraName.Name = "txtOraName";
            this.txtOraName.Size = new System.Drawing.Size(180, 21);
            this.txtOraName.TabIndex = 7;
            this.txtOraName.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // txtOraUser
            // 
            this.txtOraUser.Location = new System.Drawing.Point(74, 80);
            this.txtOraUser.Name = "txtOraUser";
            this.txtOraUser.Size = new System.Drawing.Size(180, 21);
            this.txtOraUser.TabIndex = 9;
            this.txtOraUser.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // lblOraPort
            // 
            this.lblOraPort.AutoSize = true;
            this.lblOraPort.Location = new System.Drawing.Point(3, 32);
            this.lblOraPort.Name = "lblOraPort";
            this.lblOraPort.Size = new System.Drawing.Size(65, 12);
            this.lblOraPort.TabIndex = 2;
            this.lblOraPort.Text = "连接端口号";
            // 
            // txtOraAddr
            // 
            this.txtOraAddr.Location = new System.Drawing.Point(74, 0);
            this.txtOraAddr.Name = "txtOraAddr";
            this.txtOraAddr.Size = new System.Drawing.Size(180, 21);
            this.txtOraAddr.TabIndex = 1;
            this.txtOraAddr.TextChanged += new System.EventHandler(this.ConnInfo_TextChanged);
            // 
            // lblOraName
            // 
            this.lblOraName.AutoSize = true;
            this.lblOraName.Location = new System.Drawing.Point(3, 58);
            this.lblOraName.Name = "lblOraName";
            this.lblOraName.Size = new System.Drawing.Size(65, 12);
            this.lblOraName.TabIndex = 6;
            this.lblOraName.Text = "数据库名称";
            // 
            // lblOraPwd
            // 
            this.lblOraPwd.AutoSize = true;
            this.lblOraPwd.Location = new System.Drawing.Point(15, 112);
            this.lblOraPwd.Name = "lblOraPwd";
            this.lblOraPwd.Size = new System.Drawing.Size(53, 12);
            this.lblOraPwd.TabIndex = 10;
            this.lblOraPwd.Text = "登录密码";
            // 
            // lblOraUser
            // 
            this.lblOraUser.AutoSize = true;
            this.lblOraUser.Location = new System.Drawing.Point(3, 85);
            this.lblOraUser.Name = "lblOraUser";
            this.lblOraUser.Size = new System.Drawing.Size(65, 12);
            this.lblOraUser.TabIndex = 8;
            this.lblOraUser.Text = "数据库用户";
            // 
            // lblOraVersion
            // 
            this.lblOraVersion.AutoSize = true;
            this.lblOraVersion.Location = new System.Drawing.Point(155, 32);
            this.lblOraVersion.Name = "lblOraVersion";
            this.lblOraVersion.Size = new System.Drawing.Size(29, 12);
            this.lblOraVersion.TabIndex = 4;
            this.lblOraVersion.Text = "版本";
            // 
            // lblOraAddr
            // 
            this.lblOraAddr.AutoSize = true;
            this.lblOraAddr.Location = new System.Drawing.Point(3, 5);
            this.lblOraAddr.Name = "lblOraAddr";
            this.lblOraAddr.Size = new System.Drawing.Size(65, 12);
            this.lblOraAddr.TabIndex = 0;
            this.lblOraAddr.Text = "服务器地址";
            // 
            // panType
            // 
            this.panType.Controls.Add(this.rbSqlserver);
            this.panType.Controls.Add(this.rbAccess);
            this.panType.Controls.Add(this.rbOracle);
            this.panType.Location = new System.Drawing.Point(74, 0);
            this.panType.Name = "panType";
            this.panType.Size = new System.Drawing.Size(220, 16);
            this.panType.TabIndex = 1;
            // 
            // ttpPrompt
            // 
            this.ttpPrompt.IsBalloon = true;
            // 
            // lblHLine
            // 
            this.lblHLine.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lblHLine.Location = new System.Drawing.Point(0, 19);
            this.lblHLine.Name = "lblHLine";
            this.lblHLine.Size = new System.Drawing.Size(296, 2);
            this.lblHLine.TabIndex = 1;
            this.lblHLine.TabStop = false;
            this.lblHLine.Visible = false;
            // 
            // chkSqlWinUser
            // 
            this.chkSqlWinUser.AutoSize = true;
            this.chkSqlWinUser.Location = new System.Drawing.Point(74, 108);
            this.chkSqlWinUser.Name = "chkSqlWinUser";
            this.chkSqlWinUser.Size = new System.Drawing.Size(156, 16);
            this.chkSqlWinUser.TabIndex = 8;
            this.chkSqlWinUser.Text = "用操作系统登录用户验证";
            this.chkSqlWinUser.UseVisualStyleBackColor = true;
            this.chkSqlWinUser.CheckedChanged += new System.EventHandler(this.chkSqlWinUser_CheckedChanged);
            // 
            // DbcInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblHLine);
            this.Controls.Add(this.panType);
            this.Controls.Add(this.panOracle);
            this.Controls.Add(this.panSqlserver);
            this.Controls.Add(this.panAccess);
            this.Controls.Add(this.lblDbType);
            this.MinimumSize = new System.Drawing.Size(230, 20);
            this.Name = "DbcInfo";
            this.Size = new System.Drawing.Size(294, 158);
            this.Load += new System.EventHandler(this.DbcInfo_Load);
            this.Resize += new System.EventHandler(this.DbcInfo_Resize);
            this.panAccess.ResumeLayout(false);
            this.panAccess.PerformLayout();
            this.panSqlserver.ResumeLayout(false);
            this.panSqlserver.PerformLayout();
            this.panOracle.ResumeLayout(false);
            this.panOracle.PerformLayout();
            this.panType.ResumeLayout(false);
            this.panType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

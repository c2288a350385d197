
namespace MelreRia.CommModule
{
    partial class frmLayerProp
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabProp = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbMinScale = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbMaxScale = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkSelect = new System.Windows.Forms.CheckBox();
            this.chkVisible = new System.Windows.Forms.CheckBox();
            this.tpSubLayers = new System.Windows.Forms.TabPage();
            this.txtEditLN = new System.Windows.Forms.TextBox();
            this.cmbEditSel = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnAllUsel = new System.Windows.Forms.Button();
            this.btnAllSel = new System.Windows.Forms.Button();
            this.btnAllUvis = new System.Windows.Forms.Button();
            this.btnAllVis = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.cmbEditScal = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.cmbAllMaxScal = new System.Windows.Forms.ComboBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cmbAllMinScal = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tpSource = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMinX = new System.Windows.Forms.TextBox();
            this.txtMaxX = new System.Windows.Forms.TextBox();
            this.txtMaxY = new System.Windows.Forms.TextBox();
            this.txtMinY = new System.Windows.Forms.TextBox();
            this.txtFCInfo = new System.Windows.Forms.TextBox();
            this.tpField = new System.Windows.Forms.TabPage();
            this.lstFields = new System.Windows.Forms.ListView();
            this.colAlias = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colLength = new System.Windows.Forms.ColumnHeader();
            this.tpSymbol = new System.Windows.Forms.TabPage();
            this.lblNSuppSymbol = new System.Windows.Forms.Label();
            this.lsvSymbol = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.grpFill = new System.Windows.Forms.GroupBox();
            this.panPoint = new System.Windows.Forms.Panel();
            this.label20 = new System.Windows.Forms.Label();
            this.nudPointSize = new System.Windows.Forms.NumericUpDown();
            this.lblFillClr = new System.Windows.Forms.Label();
            this.chkFillTransp = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.grpLine = new System.Windows.Forms.GroupBox();
            this.lblLineClr = new System.Windows.Forms.Label();
            this.chkLineTransp = new System.Windows.Forms.CheckBox();
            this.nudLineSize = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.grpSymPrev = new System.Windows.Forms.GroupBox();
            this.picPrev = new System.Windows.Forms.PictureBox();
            this.tpLabel = new System.Windows.Forms.TabPage();
            this.txtExpressLabel = new System.Windows.Forms.TextBox();
            this.lblNSuppLabel = new System.Windows.Forms.Label();
            this.chkLblOverlay = new System.Windows.Forms.CheckBox();
            this.grpLabelPrev = new System.Windows.Forms.GroupBox();
            this.lblPrev = new System.Windows.Forms.Label();
            this.grpLabelFont = new System.Windows.Forms.GroupBox();
            this.nupFontSize = new System.Windows.Forms.NumericUpDown();
            this.lblFontClr = new System.Windows.Forms.Label();
            this.txtFontName = new System.Windows.Forms.TextBox();
            this.btnFontDlg = new System.Windows.Forms.Button();
            this.chkIncl = new System.Windows.Forms.CheckBox();
            this.chkBold = new System.Windows.Forms.CheckBox();
            this.chkDelLine = new System.Windows.Forms.CheckBox();
            this.chkUnder = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.grpLabelFields = new System.Windows.Forms.GroupBox();
            this.btnClrLabel = new System.Windows.Forms.Button();
            this.btnRemLabel = new System.Windows.Forms.Button();
            this.btnAddLabel = new System.Windows.Forms.Button();
            this.cmbLink = new System.Windows.Forms.ComboBox();
            this.lstLabel = new System.Windows.Forms.ListBox();
            this.lstSelFields = new System.Windows.Forms.ListBox();
            this.label11 = new System.Windows.Forms.Label();
            this.chkShowLabel = new System.Windows.Forms.CheckBox();
            this.tpFilter = new System.Windows.Forms.TabPage();
            this.btnSqlBuild = new System.Windows.Forms.Button();
            this.txtSqlFilter = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.fntLabel = new System.Windows.Forms.FontDialog();
            this.dlgColor = new System.Windows.Forms.ColorDialog();
            this.lblExpressLable = new System.Windows.Forms.Label();
            this.pnlNotSuppLabel = new System.Windows.Forms.Panel();
            this.lstLayers = new CListViewEx();
            this.colLayName = new System.Windows.Forms.ColumnHeader();
            this.colDataName = new System.Windows.Forms.ColumnHeader();
            this.colSelect = new System.Windows.Forms.ColumnHeader();
            this.colMinScal = new System.Windows.Forms.ColumnHeader();
            this.colMaxScal = new System.Windows.Forms.ColumnHeader();
            this.tabProp.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tpSubLayers.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tpSource.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tpField.SuspendLayout();
            this.tpSymbol.SuspendLayout();
            this.grpFill.SuspendLayout();
            this.panPoint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPointSize)).BeginInit();
            this.grpLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLineSize)).BeginInit();
            this.grpSymPrev.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPrev)).BeginInit();
            this.tpLabel.SuspendLayout();
            this.grpLabelPrev.SuspendLayout();
            this.grpLabelFont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupFontSize)).BeginInit();
            this.grpLabelFields.SuspendLayout();
            this.tpFilter.SuspendLayout();
            this.pnlNotSuppLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProp
            // 
            this.tabProp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabProp.Controls.Add(this.tpGeneral);
            this.tabProp.Controls.Add(this.tpSubLayers);
            this.tabProp.Controls.Add(this.tpSource);
            this.tabProp.Controls.Add(this.tpField);
            this.tabProp.Controls.Add(this.tpSymbol);
            this.tabProp.Controls.Add(this.tpLabel);
            this.tabProp.Controls.Add(this.tpFilter);
            this.tabProp.Location = new System.Drawing.Point(4, 31);
            this.tabProp.Name = "tabProp";
            this.tabProp.SelectedIndex = 0;
            this.tabProp.Size = new System.Drawing.Size(567, 311);
            this.tabProp.TabIndex = 2;
            this.tabProp.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabProp_Selected);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.groupBox2);
            this.tpGeneral.Controls.Add(this.label5);
            this.tpGeneral.Controls.Add(this.label4);
            this.tpGeneral.Controls.Add(this.chkSelect);
            this.tpGeneral.Controls.Add(this.chkVisible);
            this.tpGeneral.Location = new System.Drawing.Point(4, 21);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(559, 286);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "常规";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cmbMinScale);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.cmbMaxScale);
            this.groupBox2.Location = new System.Drawing.Point(19, 114);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(474, 108);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "显示比例范围";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "最小显示比例";
            // 
            // cmbMinScale
            // 
            this.cmbMinScale.FormattingEnabled = true;
            this.cmbMinScale.Items.AddRange(new object[] {
            "<没有>",
            "<当前地图比例>",
            "1:500",
            "1:1000",
            "1:2000",
            "1:5000",
            "1:10,000",
            "1:50,000",
            "1:100,000",
            "1:500,000",
            "1:1,000,000",
            "1:2,000,000"});
            this.cmbMinScale.Location = new System.Drawing.Point(100, 27);
            this.cmbMinScale.Name = "cmbMinScale";
            this.cmbMinScale.Size = new System.Drawing.Size(163, 20);
            this.cmbMinScale.TabIndex = 6;
            this.cmbMinScale.SelectedIndexChanged += new System.EventHandler(this.Scale_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "最大显示比例";
            // 
            // cmbMaxScale
            // 
            this.cmbMaxScale.FormattingEnabled = true;
            this.cmbMaxScale.Items.AddRange(new object[] {
            "<没有>",
            "<当前地图比例>",
            "1:50",
            "1:100",
            "1:200",
            "1:500",
            "1:1000",
            "1:5000",
            "1:10,000",
            "1:50,000",
            "1:100,000",
            "1:500,000"});
            this.cmbMaxScale.Location = new System.Drawing.Point(100, 69);
            this.cmbMaxScale.Name = "cmbMaxScale";
            this.cmbMaxScale.Size = new System.Drawing.Size(163, 20);
            this.cmbMaxScale.TabIndex = 9;
            this.cmbMaxScale.SelectedIndexChanged += new System.EventHandler(this.Scale_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(109, 25);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(221, 12);
            this.label5.TabIndex = 1;
            this.label5.Text = "钩选时，图层中的要素将会在地图中显示";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(109, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(269, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "钩选时，图层中的要素能在地图中被选择工具选中";
            // 
            // chkSelect
            // 
            this.chkSelect.AutoSize = true;
            this.chkSelect.Location = new System.Drawing.Point(19, 64);
            this.chkSelect.Name = "chkSelect";
            this.chkSelect.Size = new System.Drawing.Size(84, 16);
            this.chkSelect.TabIndex = 2;
            this.chkSelect.Text = "图层可选择";
            this.chkSelect.UseVisualStyleBackColor = true;
            // 
            // chkVisible
            // 
            this.chkVisible.AutoSize = true;
            this.chkVisible.Location = new System.Drawing.Point(19, 24);
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.Size = new System.Drawing.Size(72, 16);
            this.chkVisible.TabIndex = 0;
            this.chkVisible.Text = "图层可见";
            this.chkVisible.UseVisualStyleBackColor = true;
            // 
            // tpSubLayers
            // 
            this.tpSubLayers.Controls.Add(this.txtEditLN);
            this.tpSubLayers.Controls.Add(this.cmbEditSel);
            this.tpSubLayers.Controls.Add(this.groupBox4);
            this.tpSubLayers.Controls.Add(this.button2);
            this.tpSubLayers.Controls.Add(this.button1);
            this.tpSubLayers.Controls.Add(this.cmbEditScal);
            this.tpSubLayers.Controls.Add(this.label16);
            this.tpSubLayers.Controls.Add(this.cmbAllMaxScal);
            this.tpSubLayers.Controls.Add(this.lstLayers);
            this.tpSubLayers.Controls.Add(this.cmbAllMinScal);
            this.tpSubLayers.Controls.Add(this.label15);
            this.tpSubLayers.Location = new System.Drawing.Point(4, 21);
            this.tpSubLayers.Name = "tpSubLayers";
            this.tpSubLayers.Size = new System.Drawing.Size(559, 286);
            this.tpSubLayers.TabIndex = 2;
            this.tpSubLayers.Text = "包含图层";
            this.tpSubLayers.UseVisualStyleBackColor = true;
            // 
            // txtEditLN
            // 
            this.txtEditLN.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEditLN.Location = new System.Drawing.Point(130, 165);
            this.txtEditLN.MaximumSize = new System.Drawing.Size(300, 19);
            this.txtEditLN.MinimumSize = new System.Drawing.Size(10, 19);
            this.txtEditLN.Name = "txtEditLN";
            this.txtEditLN.Size = new System.Drawing.Size(60, 21);
            this.txtEditLN.TabIndex = 1;
            this.txtEditLN.Visible = false;
            this.txtEditLN.VisibleChanged += new System.EventHandler(this.txtEditLN_VisibleChanged);
            // 
            // cmbEditSel
            // 
            this.cmbEditSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEditSel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmbEditSel.FormattingEnabled = true;
            this.cmbEditSel.Items.AddRange(new object[] {
            "是",
            "否"});
            this.cmbEditSel.Location = new System.Drawing.Point(211, 164);
            this.cmbEditSel.Name = "cmbEditSel";
            this.cmbEditSel.Size = new System.Drawing.Size(75, 20);
            this.cmbEditSel.TabIndex = 2;
            this.cmbEditSel.Visible = false;
            this.cmbEditSel.VisibleChanged += new System.EventHandler(this.cmbEditSel_VisibleChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnAllUsel);
            this.groupBox4.Controls.Add(this.btnAllSel);
            this.groupBox4.Controls.Add(this.btnAllUvis);
            this.groupBox4.Controls.Add(this.btnAllVis);
            this.groupBox4.Location = new System.Drawing.Point(2, 184);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(215, 99);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "所有图层";
            // 
            // btnAllUsel
            // 
            this.btnAllUsel.Location = new System.Drawing.Point(123, 64);
            this.btnAllUsel.Name = "btnAllUsel";
            this.btnAllUsel.Size = new System.Drawing.Size(75, 23);
            this.btnAllUsel.TabIndex = 3;
            this.btnAllUsel.Tag = "10";
            this.btnAllUsel.Text = "不可选择";
            this.btnAllUsel.UseVisualStyleBackColor = true;
            this.btnAllUsel.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // btnAllSel
            // 
            this.btnAllSel.Location = new System.Drawing.Point(123, 24);
            this.btnAllSel.Name = "btnAllSel";
            this.btnAllSel.Size = new System.Drawing.Size(75, 23);
            this.btnAllSel.TabIndex = 2;
            this.btnAllSel.Tag = "11";
            this.btnAllSel.Text = "可选择";
            this.btnAllSel.UseVisualStyleBackColor = true;
            this.btnAllSel.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // btnAllUvis
            // 
            this.btnAllUvis.Location = new System.Drawing.Point(17, 64);
            this.btnAllUvis.Name = "btnAllUvis";
            this.btnAllUvis.Size = new System.Drawing.Size(75, 23);
            this.btnAllUvis.TabIndex = 1;
            this.btnAllUvis.Tag = "0";
            this.btnAllUvis.Text = "不可见";
            this.btnAllUvis.UseVisualStyleBackColor = true;
            this.btnAllUvis.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // btnAllVis
            // 
            this.btnAllVis.Location = new System.Drawing.Point(17, 24);
            this.btnAllVis.Name = "btnAllVis";
            this.btnAllVis.Size = new System.Drawing.Size(75, 23);
            this.btnAllVis.TabIndex = 0;
            this.btnAllVis.Tag = "1";
            this.btnAllVis.Text = "可见";
            this.btnAllVis.UseVisualStyleBackColor = true;
            this.btnAllVis.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(456, 248);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(93, 23);
            this.button2.TabIndex = 10;
            this.button2.Tag = "21";
            this.button2.Text = "更新所有图层";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(456, 208);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(93, 23);
            this.button1.TabIndex = 7;
            this.button1.Tag = "20";
            this.button1.Text = "更新所有图层";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // cmbEditScal
            // 
            this.cmbEditScal.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmbEditScal.FormattingEnabled = true;
            this.cmbEditScal.Items.AddRange(new object[] {
            "<没有>",
            "<当前地图比例>",
            "1:500",
            "1:1000",
            "1:2000",
            "1:5000",
            "1:10,000",
            "1:50,000",
            "1:100,000",
            "1:500,000",
            "1:1,000,000",
            "1:2,000,000"});
            this.cmbEditScal.Location = new System.Drawing.Point(317, 164);
            this.cmbEditScal.Name = "cmbEditScal";
            this.cmbEditScal.Size = new System.Drawing.Size(140, 20);
            this.cmbEditScal.TabIndex = 3;
            this.cmbEditScal.Visible = false;
            this.cmbEditScal.VisibleChanged += new System.EventHandler(this.cmbEditScal_VisibleChanged);
            this.cmbEditScal.SelectedIndexChanged += new System.EventHandler(this.Scale_SelectedIndexChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(233, 253);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(77, 12);
            this.label16.TabIndex = 8;
            this.label16.Text = "最大显示比例";
            // 
            // cmbAllMaxScal
            // 
            this.cmbAllMaxScal.FormattingEnabled = true;
            this.cmbAllMaxScal.Items.AddRange(new object[] {
            "<没有>",
            "<当前地图比例>",
            "1:50",
            "1:100",
            "1:200",
            "1:500",
            "1:1000",
            "1:5000",
            "1:10,000",
            "1:50,000",
            "1:100,000",
            "1:500,000"});
            this.cmbAllMaxScal.Location = new System.Drawing.Point(316, 250);
            this.cmbAllMaxScal.Name = "cmbAllMaxScal";
            this.cmbAllMaxScal.Size = new System.Drawing.Size(130, 20);
            this.cmbAllMaxScal.TabIndex = 9;
            this.cmbAllMaxScal.SelectedIndexChanged += new System.EventHandler(this.Scale_SelectedIndexChanged);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(1, 18);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cmbAllMinScal
            // 
            this.cmbAllMinScal.FormattingEnabled = true;
            this.cmbAllMinScal.Items.AddRange(new object[] {
            "<没有>",
            "<当前地图比例>",
            "1:500",
            "1:1000",
            "1:2000",
            "1:5000",
            "1:10,000",
            "1:50,000",
            "1:100,000",
            "1:500,000",
            "1:1,000,000",
            "1:2,000,000"});
            this.cmbAllMinScal.Location = new System.Drawing.Point(316, 210);
            this.cmbAllMinScal.Name = "cmbAllMinScal";
            this.cmbAllMinScal.Size = new System.Drawing.Size(130, 20);
            this.cmbAllMinScal.TabIndex = 6;
            this.cmbAllMinScal.SelectedIndexChanged += new System.EventHandler(this.Scale_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(233, 213);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(77, 12);
            this.label15.TabIndex = 5;
            this.label15.Text = "最小显示比例";
            // 
            // tpSource
            // 
            this.tpSource.Controls.Add(this.groupBox1);
            this.tpSource.Controls.Add(this.txtFCInfo);
            this.tpSource.Location = new System.Drawing.Point(4, 21);
            this.tpSource.Name = "tpSource";
            this.tpSource.Padding = new System.Windows.Forms.Padding(3);
            this.tpSource.Size = new System.Drawing.Size(559, 286);
            this.tpSource.TabIndex = 1;
            this.tpSource.Text = "数据源";
            this.tpSource.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.txtMinX);
            this.groupBox1.Controls.Add(this.txtMaxX);
            this.groupBox1.Controls.Add(this.txtMaxY);
            this.groupBox1.Controls.Add(this.txtMinY);
            this.groupBox1.Location = new System.Drawing.Point(3, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(550, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XY范围";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(9, 48);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(47, 12);
            this.label19.TabIndex = 0;
            this.label19.Text = "X最小值";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(118, 73);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(47, 12);
            this.label17.TabIndex = 0;
            this.label17.Text = "Y最小值";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(279, 47);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(47, 12);
            this.label18.TabIndex = 0;
            this.label18.Text = "X最大值";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(118, 21);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "Y最大值";
            // 
            // txtMinX
            // 
            this.txtMinX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMinX.Location = new System.Drawing.Point(62, 44);
            this.txtMinX.Name = "txtMinX";
            this.txtMinX.ReadOnly = true;
            this.txtMinX.Size = new System.Drawing.Size(210, 21);
            this.txtMinX.TabIndex = 2;
            // 
            // txtMaxX
            // 
            this.txtMaxX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMaxX.Location = new System.Drawing.Point(332, 44);
            this.txtMaxX.Name = "txtMaxX";
            this.txtMaxX.ReadOnly = true;
            this.txtMaxX.Size = new System.Drawing.Size(210, 21);
            this.txtMaxX.TabIndex = 3;
            // 
            // txtMaxY
            // 
            this.txtMaxY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMaxY.Location = new System.Drawing.Point(171, 18);
            this.txtMaxY.Name = "txtMaxY";
            this.txtMaxY.ReadOnly = true;
            this.txtMaxY.Size = new System.Drawing.Size(210, 21);
            this.txtMaxY.TabIndex = 1;
            // 
            // txtMinY
            // 
            this.txtMinY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMinY.Location = new System.Drawing.Point(171, 70);
            this.txtMinY.Name = "txtMinY";
            this.txtMinY.ReadOnly = true;
            this.txtMinY.Size = new System.Drawing.Size(210, 21);
            this.txtMinY.TabIndex = 4;
            // 
            // txtFCInfo
            // 
            this.txtFCInfo.AcceptsReturn = true;
            this.txtFCInfo.AcceptsTab = true;
            this.txtFCInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFCInfo.Location = new System.Drawing.Point(3, 112);
            this.txtFCInfo.Multiline = true;
            this.txtFCInfo.Name = "txtFCInfo";
            this.txtFCInfo.ReadOnly = true;
            this.txtFCInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtFCInfo.Size = new System.Drawing.Size(550, 168);
            this.txtFCInfo.TabIndex = 1;
            this.txtFCInfo.WordWrap = false;
            // 
            // tpField
            // 
            this.tpField.Controls.Add(this.lstFields);
            this.tpField.Location = new System.Drawing.Point(4, 21);
            this.tpField.Name = "tpField";
            this.tpField.Size = new System.Drawing.Size(559, 286);
            this.tpField.TabIndex = 3;
            this.tpField.Text = "字段";
            this.tpField.UseVisualStyleBackColor = true;
            // 
            // lstFields
            // 
            this.lstFields.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colAlias,
            this.colName,
            this.colType,
            this.colLength});
            this.lstFields.FullRowSelect = true;
            this.lstFields.GridLines = true;
            this.lstFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstFields.LabelEdit = true;
            this.lstFields.Location = new System.Drawing.Point(0, 3);
            this.lstFields.MultiSelect = false;
            this.lstFields.Name = "lstFields";
            this.lstFields.ShowItemToolTips = true;
            this.lstFields.Size = new System.Drawing.Size(555, 280);
            this.lstFields.TabIndex = 0;
            this.lstFields.UseCompatibleStateImageBehavior = false;
            this.lstFields.View = System.Windows.Forms.View.Details;
            // 
            // colAlias
            // 
            this.colAlias.Text = "字段名";
            this.colAlias.Width = 150;
            // 
            // colName
            // 
            this.colName.Text = "定义名";
            this.colName.Width = 130;
            // 
            // colType
            // 
            this.colType.Text = "类型";
            this.colType.Width = 100;
            // 
            // colLength
            // 
            this.colLength.Text = "长度";
            this.colLength.Width = 100;
            // 
            // tpSymbol
            // 
            this.tpSymbol.Controls.Add(this.lblNSuppSymbol);
            this.tpSymbol.Controls.Add(this.lsvSymbol);
            this.tpSymbol.Controls.Add(this.grpFill);
            this.tpSymbol.Controls.Add(this.grpLine);
            this.tpSymbol.Controls.Add(this.grpSymPrev);
            this.tpSymbol.Location = new System.Drawing.Point(4, 21);
            this.tpSymbol.Name = "tpSymbol";
            this.tpSymbol.Size = new System.Drawing.Size(559, 286);
            this.tpSymbol.TabIndex = 4;
            this.tpSymbol.Text = "显示样式";
            this.tpSymbol.UseVisualStyleBackColor = true;
            // 
            // lblNSuppSymbol
            // 
            this.lblNSuppSymbol.AutoSize = true;
            this.lblNSuppSymbol.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblNSuppSymbol.ForeColor = System.Drawing.Color.Red;
            this.lblNSuppSymbol.Location = new System.Drawing.Point(181, 33);
            this.lblNSuppSymbol.Name = "lblNSuppSymbol";
            this.lblNSuppSymbol.Size = new System.Drawing.Size(157, 14);
            this.lblNSuppSymbol.TabIndex = 4;
            this.lblNSuppSymbol.Text = "不支持复杂样式的设置";
            this.lblNSuppSymbol.Visible = false;
            // 
            // lsvSymbol
            // 
            this.lsvSymbol.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
            this.lsvSymbol.FullRowSelect = true;
            this.lsvSymbol.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lsvSymbol.HideSelection = false;
            this.lsvSymbol.Location = new System.Drawing.Point(14, 11);
            this.lsvSymbol.MultiSelect = false;
            this.lsvSymbol.Name = "lsvSymbol";
            this.lsvSymbol.Size = new System.Drawing.Size(257, 142);
            this.lsvSymbol.StateImageList = this.imageList2;
            this.lsvSymbol.TabIndex = 3;
            this.lsvSymbol.UseCompatibleStateImageBehavior = false;
            this.lsvSymbol.View = System.Windows.Forms.View.Details;
            this.lsvSymbol.SelectedIndexChanged += new System.EventHandler(this.lsvSymbol_SelectedIndexChanged);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "";
            this.columnHeader2.Width = 26;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "";
            this.columnHeader3.Width = 204;
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(24, 14);
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // grpFill
            // 
            this.grpFill.Controls.Add(this.panPoint);
            this.grpFill.Controls.Add(this.lblFillClr);
            this.grpFill.Controls.Add(this.chkFillTransp);
            this.grpFill.Controls.Add(this.label12);
            this.grpFill.Location = new System.Drawing.Point(302, 159);
            this.grpFill.Name = "grpFill";
            this.grpFill.Size = new System.Drawing.Size(257, 118);
            this.grpFill.TabIndex = 2;
            this.grpFill.TabStop = false;
            this.grpFill.Text = "填充";
            // 
            // panPoint
            // 
            this.panPoint.Controls.Add(this.label20);
            this.panPoint.Controls.Add(this.nudPointSize);
            this.panPoint.Location = new System.Drawing.Point(18, 62);
            this.panPoint.Name = "panPoint";
            this.panPoint.Size = new System.Drawing.Size(123, 25);
            this.panPoint.TabIndex = 5;
            this.panPoint.Visible = false;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(-2, 2);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(29, 12);
            this.label20.TabIndex = 3;
            this.label20.Text = "大小";
            // 
            // nudPointSize
            // 
            this.nudPointSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nudPointSize.DecimalPlaces = 1;
            this.nudPointSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudPointSize.Location = new System.Drawing.Point(33, 0);
            this.nudPointSize.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudPointSize.Name = "nudPointSize";
            this.nudPointSize.Size = new System.Drawing.Size(64, 21);
            this.nudPointSize.TabIndex = 4;
            this.nudPointSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudPointSize.ValueChanged += new System.EventHandler(this.nudSize_ValueChanged);
            // 
            // lblFillClr
            // 
            this.lblFillClr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.lblFillClr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFillClr.Location = new System.Drawing.Point(51, 24);
            this.lblFillClr.Name = "lblFillClr";
            this.lblFillClr.Size = new System.Drawing.Size(64, 20);
            this.lblFillClr.TabIndex = 1;
            this.lblFillClr.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblLineClr_MouseUp);
            // 
            // chkFillTransp
            // 
            this.chkFillTransp.AutoSize = true;
            this.chkFillTransp.Location = new System.Drawing.Point(137, 27);
            this.chkFillTransp.Name = "chkFillTransp";
            this.chkFillTransp.Size = new System.Drawing.Size(48, 16);
            this.chkFillTransp.TabIndex = 2;
            this.chkFillTransp.Text = "透明";
            this.chkFillTransp.UseVisualStyleBackColor = true;
            this.chkFillTransp.CheckedChanged += new System.EventHandler(this.chkTransp_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(16, 29);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(29, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "颜色";
            // 
            // grpLine
            // 
            this.grpLine.Controls.Add(this.lblLineClr);
            this.grpLine.Controls.Add(this.chkLineTransp);
            this.grpLine.Controls.Add(this.nudLineSize);
            this.grpLine.Controls.Add(this.label14);
            this.grpLine.Controls.Add(this.label13);
            this.grpLine.Location = new System.Drawing.Point(14, 159);
            this.grpLine.Name = "grpLine";
            this.grpLine.Size = new System.Drawing.Size(257, 118);
            this.grpLine.TabIndex = 0;
            this.grpLine.TabStop = false;
            this.grpLine.Text = "边界线";
            // 
            // lblLineClr
            // 
            this.lblLineClr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.lblLineClr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLineClr.Location = new System.Drawing.Point(51, 24);
            this.lblLineClr.Name = "lblLineClr";
            this.lblLineClr.Size = new System.Drawing.Size(64, 20);
            this.lblLineClr.TabIndex = 1;
            this.lblLineClr.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblLineClr_MouseUp);
            // 
            // chkLineTransp
            // 
            this.chkLineTransp.AutoSize = true;
            this.chkLineTransp.Location = new System.Drawing.Point(137, 24);
            this.chkLineTransp.Name = "chkLineTransp";
            this.chkLineTransp.Size = new System.Drawing.Size(48, 16);
            this.chkLineTransp.TabIndex = 2;
            this.chkLineTransp.Text = "透明";
            this.chkLineTransp.UseVisualStyleBackColor = true;
            this.chkLineTransp.CheckedChanged += new System.EventHandler(this.chkTransp_CheckedChanged);
            // 
            // nudLineSize
            // 
            this.nudLineSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.nudLineSize.DecimalPlaces = 1;
            this.nudLineSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLineSize.Location = new System.Drawing.Point(51, 65);
            this.nudLineSize.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudLineSize.Name = "nudLineSize";
            this.nudLineSize.Size = new System.Drawing.Size(64, 21);
            this.nudLineSize.TabIndex = 4;
            this.nudLineSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudLineSize.ValueChanged += new System.EventHandler(this.nudSize_ValueChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(16, 67);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(29, 12);
            this.label14.TabIndex = 3;
            this.label14.Text = "宽度";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(16, 28);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(29, 12);
            this.label13.TabIndex = 0;
            this.label13.Text = "颜色";
            // 
            // grpSymPrev
            // 
            this.grpSymPrev.Controls.Add(this.picPrev);
            this.grpSymPrev.Location = new System.Drawing.Point(379, 11);
            this.grpSymPrev.Name = "grpSymPrev";
            this.grpSymPrev.Size = new System.Drawing.Size(166, 142);
            this.grpSymPrev.TabIndex = 1;
            this.grpSymPrev.TabStop = false;
            this.grpSymPrev.Text = "预览";
            // 
            // picPrev
            // 
            this.picPrev.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picPrev.Location = new System.Drawing.Point(16, 22);
            this.picPrev.Name = "picPrev";
            this.picPrev.Size = new System.Drawing.Size(136, 104);
            this.picPrev.TabIndex = 0;
            this.picPrev.TabStop = false;
            this.picPrev.Paint += new System.Windows.Forms.PaintEventHandler(this.picPrev_Paint);
            // 
            // tpLabel
            // 
            this.tpLabel.Controls.Add(this.pnlNotSuppLabel);
            this.tpLabel.Controls.Add(this.chkLblOverlay);
            this.tpLabel.Controls.Add(this.grpLabelPrev);
            this.tpLabel.Controls.Add(this.grpLabelFont);
            this.tpLabel.Controls.Add(this.grpLabelFields);
            this.tpLabel.Controls.Add(this.chkShowLabel);
            this.tpLabel.Location = new System.Drawing.Point(4, 21);
            this.tpLabel.Name = "tpLabel";
            this.tpLabel.Size = new System.Drawing.Size(559, 286);
            this.tpLabel.TabIndex = 5;
            this.tpLabel.Text = "标注";
            this.tpLabel.UseVisualStyleBackColor = true;
            // 
            // txtExpressLabel
            // 
            this.txtExpressLabel.Location = new System.Drawing.Point(3, 56);
            this.txtExpressLabel.Multiline = true;
            this.txtExpressLabel.Name = "txtExpressLabel";
            this.txtExpressLabel.ReadOnly = true;
            this.txtExpressLabel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtExpressLabel.Size = new System.Drawing.Size(551, 190);
            this.txtExpressLabel.TabIndex = 6;
            // 
            // lblNSuppLabel
            // 
            this.lblNSuppLabel.AutoSize = true;
            this.lblNSuppLabel.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblNSuppLabel.ForeColor = System.Drawing.Color.Red;
            this.lblNSuppLabel.Location = new System.Drawing.Point(189, 10);
            this.lblNSuppLabel.Name = "lblNSuppLabel";
            this.lblNSuppLabel.Size = new System.Drawing.Size(202, 14);
            this.lblNSuppLabel.TabIndex = 5;
            this.lblNSuppLabel.Text = "不支持复杂表达式的标注设置";
            // 
            // chkLblOverlay
            // 
            this.chkLblOverlay.AutoSize = true;
            this.chkLblOverlay.Checked = true;
            this.chkLblOverlay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLblOverlay.Location = new System.Drawing.Point(194, 12);
            this.chkLblOverlay.Name = "chkLblOverlay";
            this.chkLblOverlay.Size = new System.Drawing.Size(96, 16);
            this.chkLblOverlay.TabIndex = 4;
            this.chkLblOverlay.Text = "标注可被覆盖";
            this.chkLblOverlay.UseVisualStyleBackColor = true;
            this.chkLblOverlay.CheckedChanged += new System.EventHandler(this.chkLblOverlay_CheckedChanged);
            // 
            // grpLabelPrev
            // 
            this.grpLabelPrev.Controls.Add(this.lblPrev);
            this.grpLabelPrev.Location = new System.Drawing.Point(311, 139);
            this.grpLabelPrev.Name = "grpLabelPrev";
            this.grpLabelPrev.Size = new System.Drawing.Size(244, 144);
            this.grpLabelPrev.TabIndex = 2;
            this.grpLabelPrev.TabStop = false;
            this.grpLabelPrev.Text = "预览";
            // 
            // lblPrev
            // 
            this.lblPrev.ForeColor = System.Drawing.Color.Black;
            this.lblPrev.Location = new System.Drawing.Point(7, 18);
            this.lblPrev.Name = "lblPrev";
            this.lblPrev.Size = new System.Drawing.Size(230, 120);
            this.lblPrev.TabIndex = 0;
            this.lblPrev.Text = "示例–文本Aa–Zz";
            this.lblPrev.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPrev.UseMnemonic = false;
            // 
            // grpLabelFont
            // 
            this.grpLabelFont.Controls.Add(this.nupFontSize);
            this.grpLabelFont.Controls.Add(this.lblFontClr);
            this.grpLabelFont.Controls.Add(this.txtFontName);
            this.grpLabelFont.Controls.Add(this.btnFontDlg);
            this.grpLabelFont.Controls.Add(this.chkIncl);
            this.grpLabelFont.Controls.Add(this.chkBold);
            this.grpLabelFont.Controls.Add(this.chkDelLine);
            this.grpLabelFont.Controls.Add(this.chkUnder);
            this.grpLabelFont.Controls.Add(this.label10);
            this.grpLabelFont.Controls.Add(this.label9);
            this.grpLabelFont.Controls.Add(this.label8);
            this.grpLabelFont.Location = new System.Drawing.Point(311, 3);
            this.grpLabelFont.Name = "grpLabelFont";
            this.grpLabelFont.Size = new System.Drawing.Size(244, 130);
            this.grpLabelFont.TabIndex = 1;
            this.grpLabelFont.TabStop = false;
            this.grpLabelFont.Text = "标注字体定义";
            // 
            // nupFontSize
            // 
            this.nupFontSize.Location = new System.Drawing.Point(39, 61);
            this.nupFontSize.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.nupFontSize.Name = "nupFontSize";
            this.nupFontSize.Size = new System.Drawing.Size(69, 21);
            this.nupFontSize.TabIndex = 9;
            this.nupFontSize.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.nupFontSize.ValueChanged += new System.EventHandler(this.nupFontSize_ValueChanged);
            // 
            // lblFontClr
            // 
            this.lblFontClr.BackColor = System.Drawing.Color.Black;
            this.lblFontClr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFontClr.Location = new System.Drawing.Point(180, 61);
            this.lblFontClr.Name = "lblFontClr";
            this.lblFontClr.Size = new System.Drawing.Size(51, 22);
            this.lblFontClr.TabIndex = 8;
            this.lblFontClr.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblFontClr_MouseUp);
            // 
            // txtFontName
            // 
            this.txtFontName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFontName.Location = new System.Drawing.Point(39, 25);
            this.txtFontName.Name = "txtFontName";
            this.txtFontName.ReadOnly = true;
            this.txtFontName.Size = new System.Drawing.Size(132, 21);
            this.txtFontName.TabIndex = 7;
            this.txtFontName.Text = "宋体";
            // 
            // btnFontDlg
            // 
            this.btnFontDlg.Location = new System.Drawing.Point(178, 23);
            this.btnFontDlg.Name = "btnFontDlg";
            this.btnFontDlg.Size = new System.Drawing.Size(60, 23);
            this.btnFontDlg.TabIndex = 6;
            this.btnFontDlg.Text = "选择...";
            this.btnFontDlg.UseVisualStyleBackColor = true;
            this.btnFontDlg.Click += new System.EventHandler(this.btnFontDlg_Click);
            // 
            // chkIncl
            // 
            this.chkIncl.AutoSize = true;
            this.chkIncl.Location = new System.Drawing.Point(60, 98);
            this.chkIncl.Name = "chkIncl";
            this.chkIncl.Size = new System.Drawing.Size(48, 16);
            this.chkIncl.TabIndex = 4;
            this.chkIncl.Text = "倾斜";
            this.chkIncl.UseVisualStyleBackColor = true;
            this.chkIncl.CheckedChanged += new System.EventHandler(this.chkIncl_CheckedChanged);
            // 
            // chkBold
            // 
            this.chkBold.AutoSize = true;
            this.chkBold.Location = new System.Drawing.Point(6, 98);
            this.chkBold.Name = "chkBold";
            this.chkBold.Size = new System.Drawing.Size(48, 16);
            this.chkBold.TabIndex = 3;
            this.chkBold.Text = "加粗";
            this.chkBold.UseVisualStyleBackColor = true;
            this.chkBold.CheckedChanged += new System.EventHandler(this.chkBold_CheckedChanged);
            // 
            // chkDelLine
            // 
            this.chkDelLine.AutoSize = true;
            this.chkDelLine.Location = new System.Drawing.Point(177, 98);
            this.chkDelLine.Name = "chkDelLine";
            this.chkDelLine.Size = new System.Drawing.Size(60, 16);
            this.chkDelLine.TabIndex = 5;
            this.chkDelLine.Text = "删除线";
            this.chkDelLine.UseVisualStyleBackColor = true;
            this.chkDelLine.CheckedChanged += new System.EventHandler(this.chkDelLine_CheckedChanged);
            // 
            // chkUnder
            // 
            this.chkUnder.AutoSize = true;
            this.chkUnder.Location = new System.Drawing.Point(113, 98);
            this.chkUnder.Name = "chkUnder";
            this.chkUnder.Size = new System.Drawing.Size(60, 16);
            this.chkUnder.TabIndex = 5;
            this.chkUnder.Text = "下划线";
            this.chkUnder.UseVisualStyleBackColor = true;
            this.chkUnder.CheckedChanged += new System.EventHandler(this.chkUnder_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(7, 66);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(29, 12);
            this.label10.TabIndex = 2;
            this.label10.Text = "字号";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(145, 66);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 12);
            this.label9.TabIndex = 1;
            this.label9.Text = "颜色";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 28);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "名称";
            // 
            // grpLabelFields
            // 
            this.grpLabelFields.Controls.Add(this.btnClrLabel);
            this.grpLabelFields.Controls.Add(this.btnRemLabel);
            this.grpLabelFields.Controls.Add(this.btnAddLabel);
            this.grpLabelFields.Controls.Add(this.cmbLink);
            this.grpLabelFields.Controls.Add(this.lstLabel);
            this.grpLabelFields.Controls.Add(this.lstSelFields);
            this.grpLabelFields.Controls.Add(this.label11);
            this.grpLabelFields.Location = new System.Drawing.Point(4, 39);
            this.grpLabelFields.Name = "grpLabelFields";
            this.grpLabelFields.Size = new System.Drawing.Size(292, 244);
            this.grpLabelFields.TabIndex = 0;
            this.grpLabelFields.TabStop = false;
            this.grpLabelFields.Text = "标注内容定义";
            // 
            // btnClrLabel
            // 
            this.btnClrLabel.Location = new System.Drawing.Point(133, 143);
            this.btnClrLabel.Name = "btnClrLabel";
            this.btnClrLabel.Size = new System.Drawing.Size(29, 23);
            this.btnClrLabel.TabIndex = 4;
            this.btnClrLabel.Text = "<<";
            this.btnClrLabel.UseVisualStyleBackColor = true;
            this.btnClrLabel.Click += new System.EventHandler(this.btnClrLabel_Click);
            // 
            // btnRemLabel
            // 
            this.btnRemLabel.Location = new System.Drawing.Point(133, 98);
            this.btnRemLabel.Name = "btnRemLabel";
            this.btnRemLabel.Size = new System.Drawing.Size(29, 23);
            this.btnRemLabel.TabIndex = 3;
            this.btnRemLabel.Text = "<";
            this.btnRemLabel.UseVisualStyleBackColor = true;
            this.btnRemLabel.Click += new System.EventHandler(this.btnRemLabel_Click);
            // 
            // btnAddLabel
            // 
            this.btnAddLabel.Location = new System.Drawing.Point(133, 53);
            this.btnAddLabel.Name = "btnAddLabel";
            this.btnAddLabel.Size = new System.Drawing.Size(29, 23);
            this.btnAddLabel.TabIndex = 1;
            this.btnAddLabel.Text = ">";
            this.btnAddLabel.UseVisualStyleBackColor = true;
            this.btnAddLabel.Click += new System.EventHandler(this.btnAddLabel_Click);
            // 
            // cmbLink
            // 
            this.cmbLink.FormattingEnabled = true;
            this.cmbLink.Items.AddRange(new object[] {
            "＿",
            "–",
            "―",
            "／",
            "～",
            "，",
            LabelNewline});
            this.cmbLink.Location = new System.Drawing.Point(180, 195);
            this.cmbLink.Name = "cmbLink";
            this.cmbLink.Size = new System.Drawing.Size(106, 20);
            this.cmbLink.TabIndex = 6;
            this.cmbLink.Text = "–";
            this.cmbLink.TextChanged += new System.EventHandler(this.cmbLink_TextChanged);
            // 
            // lstLabel
            // 
            this.lstLabel.FormattingEnabled = true;
            this.lstLabel.ItemHeight = 12;
            this.lstLabel.Location = new System.Drawing.Point(171, 18);
            this.lstLabel.Name = "lstLabel";
            this.lstLabel.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstLabel.Size = new System.Drawing.Size(115, 160);
            this.lstLabel.TabIndex = 2;
            this.lstLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstLabel_MouseDoubleClick);
            // 
            // lstSelFields
            // 
            this.lstSelFields.FormattingEnabled = true;
            this.lstSelFields.ItemHeight = 12;
            this.lstSelFields.Location = new System.Drawing.Point(7, 18);
            this.lstSelFields.Name = "lstSelFields";
            this.lstSelFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstSelFields.Size = new System.Drawing.Size(121, 220);
            this.lstSelFields.TabIndex = 0;
            this.lstSelFields.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstSelFields_MouseDoubleClick);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(134, 198);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 12);
            this.label11.TabIndex = 5;
            this.label11.Text = "连接符";
            // 
            // chkShowLabel
            // 
            this.chkShowLabel.AutoSize = true;
            this.chkShowLabel.Location = new System.Drawing.Point(11, 12);
            this.chkShowLabel.Name = "chkShowLabel";
            this.chkShowLabel.Size = new System.Drawing.Size(72, 16);
            this.chkShowLabel.TabIndex = 3;
            this.chkShowLabel.Text = "显示标注";
            this.chkShowLabel.UseVisualStyleBackColor = true;
            this.chkShowLabel.CheckedChanged += new System.EventHandler(this.chkShowLabel_CheckedChanged);
            // 
            // tpFilter
            // 
            this.tpFilter.Controls.Add(this.btnSqlBuild);
            this.tpFilter.Controls.Add(this.txtSqlFilter);
            this.tpFilter.Controls.Add(this.label7);
            this.tpFilter.Location = new System.Drawing.Point(4, 21);
            this.tpFilter.Name = "tpFilter";
            this.tpFilter.Size = new System.Drawing.Size(559, 286);
            this.tpFilter.TabIndex = 6;
            this.tpFilter.Text = "过滤条件";
            this.tpFilter.UseVisualStyleBackColor = true;
            // 
            // btnSqlBuild
            // 
            this.btnSqlBuild.Location = new System.Drawing.Point(6, 251);
            this.btnSqlBuild.Name = "btnSqlBuild";
            this.btnSqlBuild.Size = new System.Drawing.Size(108, 23);
            this.btnSqlBuild.TabIndex = 2;
            this.btnSqlBuild.Text = "条件构造器...";
            this.btnSqlBuild.UseVisualStyleBackColor = true;
            this.btnSqlBuild.Click += new System.EventHandler(this.btnSql_Click);
            // 
            // txtSqlFilter
            // 
            this.txtSqlFilter.AcceptsReturn = true;
            this.txtSqlFilter.AcceptsTab = true;
            this.txtSqlFilter.Location = new System.Drawing.Point(6, 24);
            this.txtSqlFilter.Multiline = true;
            this.txtSqlFilter.Name = "txtSqlFilter";
            this.txtSqlFilter.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSqlFilter.Size = new System.Drawing.Size(546, 210);
            this.txtSqlFilter.TabIndex = 1;
            this.txtSqlFilter.WordWrap = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "SQL条件语句";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "图层名";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(49, 4);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(522, 21);
            this.txtName.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(302, 348);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "应用";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(496, 348);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(398, 348);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // fntLabel
            // 
            this.fntLabel.FontMustExist = true;
            this.fntLabel.ShowColor = true;
            // 
            // lblExpressLable
            // 
            this.lblExpressLable.AutoSize = true;
            this.lblExpressLable.Location = new System.Drawing.Point(11, 39);
            this.lblExpressLable.Name = "lblExpressLable";
            this.lblExpressLable.Size = new System.Drawing.Size(113, 12);
            this.lblExpressLable.TabIndex = 7;
            this.lblExpressLable.Text = "预设的标注表达式：";
            // 
            // pnlNotSuppLabel
            // 
            this.pnlNotSuppLabel.Controls.Add(this.lblNSuppLabel);
            this.pnlNotSuppLabel.Controls.Add(this.txtExpressLabel);
            this.pnlNotSuppLabel.Controls.Add(this.lblExpressLable);
            this.pnlNotSuppLabel.Location = new System.Drawing.Point(112, 13);
            this.pnlNotSuppLabel.Name = "pnlNotSuppLabel";
            this.pnlNotSuppLabel.Size = new System.Drawing.Size(20, 20);
            this.pnlNotSuppLabel.TabIndex = 8;
            this.pnlNotSuppLabel.Visible = false;
            // 
            // lstLayers
            // 
            this.lstLayers.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lstLayers.CheckBoxes = true;
            this.lstLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colLayName,
            this.colDataName,
            this.colSelect,
            this.colMinScal,
            this.colMaxScal});
            this.lstLayers.FullRowSelect = true;
            this.lstLayers.GridLines = true;
            this.lstLayers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstLayers.Location = new System.Drawing.Point(2, 3);
            this.lstLayers.Name = "lstLayers";
            this.lstLayers.ShowItemToolTips = true;
            this.lstLayers.Size = new System.Drawing.Size(553, 175);
            this.lstLayers.SmallImageList = this.imageList1;
            this.lstLayers.TabIndex = 0;
            this.lstLayers.UseCompatibleStateImageBehavior = false;
            this.lstLayers.View = System.Windows.Forms.View.Details;
            // 
            // colLayName
            // 
            this.colLayName.Text = "图层名";
            this.colLayName.Width = 153;
            // 
            // colDataName
            // 
            this.colDataName.Text = "关联数据名";
            this.colDataName.Width = 122;
            // 
            // colSelect
            // 
            this.colSelect.Text = "可选";
            this.colSelect.Width = 46;
            // 
            // colMinScal
            // 
            this.colMinScal.Text = "最小显示比例";
            this.colMinScal.Width = 102;
            // 
            // colMaxScal
            // 
            this.colMaxScal.Text = "最大显示比例";
            this.colMaxScal.Width = 104;
            // 
            // frmLayerProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 383);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabProp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmLayerProp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图层属性";
            this.tabProp.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tpSubLayers.ResumeLayout(false);
            this.tpSubLayers.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.tpSource.ResumeLayout(false);
            this.tpSource.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tpField.ResumeLayout(false);
            this.tpSymbol.ResumeLayout(false);
            this.tpSymbol.PerformLayout();
            this.grpFill.ResumeLayout(false);
            this.grpFill.PerformLayout();
            this.panPoint.ResumeLayout(false);
            this.panPoint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPointSize)).EndInit();
            this.grpLine.ResumeLayout(false);
            this.grpLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLineSize)).EndInit();
            this.grpSymPrev.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPrev)).EndInit();
            this.tpLabel.ResumeLayout(false);
            this.tpLabel.PerformLayout();
            this.grpLabelPrev.ResumeLayout(false);
            this.grpLabelFont.ResumeLayout(false);
            this.grpLabelFont.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupFontSize)).EndInit();
            this.grpLabelFields.ResumeLayout(false);
            this.grpLabelFields.PerformLayout();
            this.tpFilter.ResumeLayout(false);
            this.tpFilter.PerformLayout();
            this.pnlNotSuppLabel.ResumeLayout(false);
            this.pnlNotSuppLabel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabProp;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabPage tpField;
        private System.Windows.Forms.TabPage tpSubLayers;
        private System.Windows.Forms.TabPage tpSymbol;
        private System.Windows.Forms.TabPage tpLabel;
        private System.Windows.Forms.TabPage tpFilter;
        private System.Windows.Forms.CheckBox chkSelect;
        private System.Windows.Forms.CheckBox chkVisible;
        private System.Windows.Forms.ComboBox cmbMaxScale;
        private System.Windows.Forms.ComboBox cmbMinScale;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtMinX;
        private System.Windows.Forms.TextBox txtMaxX;
        private System.Windows.Forms.TextBox txtMinY;
        private System.Windows.Forms.TextBox txtMaxY;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtFCInfo;
        private System.Windows.Forms.ListView lstFields;
        private System.Windows.Forms.ColumnHeader colAlias;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colLength;
        private CListViewEx lstLayers;
        private System.Windows.Forms.ColumnHeader colLayName;
        private System.Windows.Forms.ColumnHeader colDataName;
        private System.Windows.Forms.ColumnHeader colSelect;
        private System.Windows.Forms.ColumnHeader colMinScal;
        private System.Windows.Forms.ColumnHeader colMaxScal;
        private System.Windows.Forms.GroupBox grpSymPrev;
        private System.Windows.Forms.GroupBox grpLine;
        private System.Windows.Forms.GroupBox grpFill;
        private System.Windows.Forms.GroupBox grpLabelFields;
        private System.Windows.Forms.GroupBox grpLabelPrev;
        private System.Windows.Forms.GroupBox grpLabelFont;
        private System.Windows.Forms.Button btnSqlBuild;
        private System.Windows.Forms.TextBox txtSqlFilter;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkIncl;
        private System.Windows.Forms.CheckBox chkBold;
        private System.Windows.Forms.CheckBox chkUnder;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListBox lstLabel;
        private System.Windows.Forms.ListBox lstSelFields;
        private System.Windows.Forms.ComboBox cmbLink;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button btnAddLabel;
        private System.Windows.Forms.Button btnClrLabel;
        private System.Windows.Forms.Button btnRemLabel;
        private System.Windows.Forms.CheckBox chkFillTransp;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown nudLineSize;
        private System.Windows.Forms.FontDialog fntLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox cmbAllMinScal;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cmbAllMaxScal;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ComboBox cmbEditSel;
        private System.Windows.Forms.TextBox txtEditLN;
        private System.Windows.Forms.ComboBox cmbEditScal;
        private System.Windows.Forms.Button btnAllUsel;
        private System.Windows.Forms.Button btnAllSel;
        private System.Windows.Forms.Button btnAllUvis;
        private System.Windows.Forms.Button btnAllVis;
        private System.Windows.Forms.Label lblFillClr;
        private System.Windows.Forms.Label lblLineClr;
        private System.Windows.Forms.ColorDialog dlgColor;
        private System.Windows.Forms.PictureBox picPrev;
        private System.Windows.Forms.CheckBox chkLineTransp;
        private System.Windows.Forms.Button btnFontDlg;
        private System.Windows.Forms.CheckBox chkDelLine;
        private System.Windows.Forms.Label lblPrev;
        private System.Windows.Forms.Label lblFontClr;
        private System.Windows.Forms.TextBox txtFontName;
        private System.Windows.Forms.NumericUpDown nupFontSize;
        private System.Windows.Forms.CheckBox chkShowLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.NumericUpDown nudPointSize;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Panel panPoint;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.CheckBox chkLblOverlay;
        private System.Windows.Forms.ListView lsvSymbol;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.Label lblNSuppSymbol;
        private System.Windows.Forms.Label lblNSuppLabel;
        private System.Windows.Forms.TextBox txtExpressLabel;
        private System.Windows.Forms.Label lblExpressLable;
        private System.Windows.Forms.Panel pnlNotSuppLabel;
    }
}

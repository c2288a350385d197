namespace MelreRia.CommModule
{
    partial class frmSqlBuilder
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.lstAliasN = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkFieldN = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtWhere = new System.Windows.Forms.TextBox();
            this.lstFieldN = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btnCondiGT = new System.Windows.Forms.Button();
            this.btnCondiLT = new System.Windows.Forms.Button();
            this.btnSingl = new System.Windows.Forms.Button();
            this.btnMany = new System.Windows.Forms.Button();
            this.btnCondiNE = new System.Windows.Forms.Button();
            this.btnCondiGE = new System.Windows.Forms.Button();
            this.btnCondiLE = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.btnCondiAND = new System.Windows.Forms.Button();
            this.btnCondiOR = new System.Windows.Forms.Button();
            this.btnCondiNOT = new System.Windows.Forms.Button();
            this.btnCondiLIKE = new System.Windows.Forms.Button();
            this.btnCondiIN = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button20 = new System.Windows.Forms.Button();
            this.button19 = new System.Windows.Forms.Button();
            this.button18 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.btnOracLink = new System.Windows.Forms.Button();
            this.btnPutvDot = new System.Windows.Forms.Button();
            this.button17 = new System.Windows.Forms.Button();
            this.btnCondiNNULL = new System.Windows.Forms.Button();
            this.btnCondiNULL = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lstAccFunc = new System.Windows.Forms.ListBox();
            this.lstOracFunc = new System.Windows.Forms.ListBox();
            this.lstSqlsFunc = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstAliasN
            // 
            this.lstAliasN.FormattingEnabled = true;
            this.lstAliasN.ItemHeight = 12;
            this.lstAliasN.Location = new System.Drawing.Point(12, 28);
            this.lstAliasN.Name = "lstAliasN";
            this.lstAliasN.Size = new System.Drawing.Size(192, 196);
            this.lstAliasN.TabIndex = 2;
            this.lstAliasN.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstAliasN_MouseDoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "字段名";
            // 
            // chkFieldN
            // 
            this.chkFieldN.AutoSize = true;
            this.chkFieldN.Location = new System.Drawing.Point(120, 7);
            this.chkFieldN.Name = "chkFieldN";
            this.chkFieldN.Size = new System.Drawing.Size(84, 16);
            this.chkFieldN.TabIndex = 1;
            this.chkFieldN.Text = "显示定义名";
            this.chkFieldN.UseVisualStyleBackColor = true;
            this.chkFieldN.CheckedChanged += new System.EventHandler(this.chkFieldN_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 234);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "构造的表达式";
            // 
            // txtWhere
            // 
            this.txtWhere.AcceptsReturn = true;
            this.txtWhere.AcceptsTab = true;
            this.txtWhere.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtWhere.HideSelection = false;
            this.txtWhere.Location = new System.Drawing.Point(3, 249);
            this.txtWhere.Multiline = true;
            this.txtWhere.Name = "txtWhere";
            this.txtWhere.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtWhere.Size = new System.Drawing.Size(584, 119);
            this.txtWhere.TabIndex = 10;
            // 
            // lstFieldN
            // 
            this.lstFieldN.FormattingEnabled = true;
            this.lstFieldN.ItemHeight = 12;
            this.lstFieldN.Location = new System.Drawing.Point(12, 28);
            this.lstFieldN.Name = "lstFieldN";
            this.lstFieldN.Size = new System.Drawing.Size(192, 196);
            this.lstFieldN.TabIndex = 3;
            this.lstFieldN.Visible = false;
            this.lstFieldN.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFieldN_MouseDoubleClick);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(9, 43);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(38, 20);
            this.button1.TabIndex = 5;
            this.button1.Text = "=";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiGT
            // 
            this.btnCondiGT.Location = new System.Drawing.Point(9, 72);
            this.btnCondiGT.Name = "btnCondiGT";
            this.btnCondiGT.Size = new System.Drawing.Size(38, 20);
            this.btnCondiGT.TabIndex = 8;
            this.btnCondiGT.Text = ">";
            this.btnCondiGT.UseVisualStyleBackColor = true;
            this.btnCondiGT.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiLT
            // 
            this.btnCondiLT.Location = new System.Drawing.Point(9, 101);
            this.btnCondiLT.Name = "btnCondiLT";
            this.btnCondiLT.Size = new System.Drawing.Size(38, 20);
            this.btnCondiLT.TabIndex = 11;
            this.btnCondiLT.Text = "<";
            this.btnCondiLT.UseVisualStyleBackColor = true;
            this.btnCondiLT.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnSingl
            // 
            this.btnSingl.Location = new System.Drawing.Point(9, 130);
            this.btnSingl.Name = "btnSingl";
            this.btnSingl.Size = new System.Drawing.Size(19, 20);
            this.btnSingl.TabIndex = 14;
            this.btnSingl.Text = "_";
            this.btnSingl.UseVisualStyleBackColor = true;
            this.btnSingl.Click += new System.EventHandler(this.BtnOrgOpt_Click);
            // 
            // btnMany
            // 
            this.btnMany.Location = new System.Drawing.Point(28, 130);
            this.btnMany.Name = "btnMany";
            this.btnMany.Size = new System.Drawing.Size(19, 20);
            this.btnMany.TabIndex = 15;
            this.btnMany.Text = "%";
            this.btnMany.UseVisualStyleBackColor = true;
            this.btnMany.Click += new System.EventHandler(this.BtnOrgOpt_Click);
            // 
            // btnCondiNE
            // 
            this.btnCondiNE.Location = new System.Drawing.Point(65, 43);
            this.btnCondiNE.Name = "btnCondiNE";
            this.btnCondiNE.Size = new System.Drawing.Size(38, 20);
            this.btnCondiNE.TabIndex = 6;
            this.btnCondiNE.Text = "<>";
            this.btnCondiNE.UseVisualStyleBackColor = true;
            this.btnCondiNE.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiGE
            // 
            this.btnCondiGE.Location = new System.Drawing.Point(65, 72);
            this.btnCondiGE.Name = "btnCondiGE";
            this.btnCondiGE.Size = new System.Drawing.Size(38, 20);
            this.btnCondiGE.TabIndex = 9;
            this.btnCondiGE.Text = ">=";
            this.btnCondiGE.UseVisualStyleBackColor = true;
            this.btnCondiGE.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiLE
            // 
            this.btnCondiLE.Location = new System.Drawing.Point(65, 101);
            this.btnCondiLE.Name = "btnCondiLE";
            this.btnCondiLE.Size = new System.Drawing.Size(38, 20);
            this.btnCondiLE.TabIndex = 12;
            this.btnCondiLE.Text = "<=";
            this.btnCondiLE.UseVisualStyleBackColor = true;
            this.btnCondiLE.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // button9
            // 
            this.button9.Location = new System.Drawing.Point(65, 130);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(38, 20);
            this.button9.TabIndex = 16;
            this.button9.Tag = "({^})";
            this.button9.Text = "( )";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.BtnOrgOpt_Click);
            // 
            // btnCondiAND
            // 
            this.btnCondiAND.Location = new System.Drawing.Point(120, 43);
            this.btnCondiAND.Name = "btnCondiAND";
            this.btnCondiAND.Size = new System.Drawing.Size(38, 20);
            this.btnCondiAND.TabIndex = 7;
            this.btnCondiAND.Text = "AND";
            this.btnCondiAND.UseVisualStyleBackColor = true;
            this.btnCondiAND.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiOR
            // 
            this.btnCondiOR.Location = new System.Drawing.Point(120, 72);
            this.btnCondiOR.Name = "btnCondiOR";
            this.btnCondiOR.Size = new System.Drawing.Size(38, 20);
            this.btnCondiOR.TabIndex = 10;
            this.btnCondiOR.Text = "OR";
            this.btnCondiOR.UseVisualStyleBackColor = true;
            this.btnCondiOR.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiNOT
            // 
            this.btnCondiNOT.Location = new System.Drawing.Point(120, 101);
            this.btnCondiNOT.Name = "btnCondiNOT";
            this.btnCondiNOT.Size = new System.Drawing.Size(38, 20);
            this.btnCondiNOT.TabIndex = 13;
            this.btnCondiNOT.Text = "NOT";
            this.btnCondiNOT.UseVisualStyleBackColor = true;
            this.btnCondiNOT.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiLIKE
            // 
            this.btnCondiLIKE.Location = new System.Drawing.Point(120, 130);
            this.btnCondiLIKE.Name = "btnCondiLIKE";
            this.btnCondiLIKE.Size = new System.Drawing.Size(38, 20);
            this.btnCondiLIKE.TabIndex = 17;
            this.btnCondiLIKE.Text = "LIKE";
            this.btnCondiLIKE.UseVisualStyleBackColor = true;
            this.btnCondiLIKE.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiIN
            // 
            this.btnCondiIN.Location = new System.Drawing.Point(120, 159);
            this.btnCondiIN.Name = "btnCondiIN";
            this.btnCondiIN.Size = new System.Drawing.Size(38, 20);
            this.btnCondiIN.TabIndex = 20;
            this.btnCondiIN.Tag = "IN ({^})";
            this.btnCondiIN.Text = "IN";
            this.btnCondiIN.UseVisualStyleBackColor = true;
            this.btnCondiIN.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button20);
            this.groupBox1.Controls.Add(this.button19);
            this.groupBox1.Controls.Add(this.button18);
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.btnMany);
            this.groupBox1.Controls.Add(this.btnCondiNE);
            this.groupBox1.Controls.Add(this.btnSingl);
            this.groupBox1.Controls.Add(this.btnCondiGE);
            this.groupBox1.Controls.Add(this.btnCondiLT);
            this.groupBox1.Controls.Add(this.btnOracLink);
            this.groupBox1.Controls.Add(this.btnCondiLE);
            this.groupBox1.Controls.Add(this.btnCondiGT);
            this.groupBox1.Controls.Add(this.btnPutvDot);
            this.groupBox1.Controls.Add(this.button17);
            this.groupBox1.Controls.Add(this.button9);
            this.groupBox1.Controls.Add(this.btnCondiLIKE);
            this.groupBox1.Controls.Add(this.btnCondiNNULL);
            this.groupBox1.Controls.Add(this.btnCondiNULL);
            this.groupBox1.Controls.Add(this.btnCondiIN);
            this.groupBox1.Controls.Add(this.btnCondiNOT);
            this.groupBox1.Controls.Add(this.btnCondiAND);
            this.groupBox1.Controls.Add(this.btnCondiOR);
            this.groupBox1.Location = new System.Drawing.Point(214, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(169, 216);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "操作符";
            // 
            // button20
            // 
            this.button20.Location = new System.Drawing.Point(84, 17);
            this.button20.Name = "button20";
            this.button20.Size = new System.Drawing.Size(19, 20);
            this.button20.TabIndex = 3;
            this.button20.Text = "/";
            this.button20.UseVisualStyleBackColor = true;
            this.button20.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // button19
            // 
            this.button19.Location = new System.Drawing.Point(65, 17);
            this.button19.Name = "button19";
            this.button19.Size = new System.Drawing.Size(19, 20);
            this.button19.TabIndex = 2;
            this.button19.Text = "*";
            this.button19.UseVisualStyleBackColor = true;
            this.button19.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // button18
            // 
            this.button18.Location = new System.Drawing.Point(28, 17);
            this.button18.Name = "button18";
            this.button18.Size = new System.Drawing.Size(19, 20);
            this.button18.TabIndex = 1;
            this.button18.Text = "-";
            this.button18.UseVisualStyleBackColor = true;
            this.button18.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(9, 17);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(19, 20);
            this.button5.TabIndex = 0;
            this.button5.Text = "+";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnOracLink
            // 
            this.btnOracLink.Location = new System.Drawing.Point(120, 17);
            this.btnOracLink.Name = "btnOracLink";
            this.btnOracLink.Size = new System.Drawing.Size(38, 20);
            this.btnOracLink.TabIndex = 4;
            this.btnOracLink.Text = "||";
            this.btnOracLink.UseVisualStyleBackColor = true;
            this.btnOracLink.Visible = false;
            this.btnOracLink.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnPutvDot
            // 
            this.btnPutvDot.Location = new System.Drawing.Point(65, 159);
            this.btnPutvDot.Name = "btnPutvDot";
            this.btnPutvDot.Size = new System.Drawing.Size(38, 20);
            this.btnPutvDot.TabIndex = 19;
            this.btnPutvDot.Tag = "";
            this.btnPutvDot.Text = " ,";
            this.btnPutvDot.UseVisualStyleBackColor = true;
            this.btnPutvDot.Visible = false;
            this.btnPutvDot.Click += new System.EventHandler(this.BtnOrgOpt_Click);
            // 
            // button17
            // 
            this.button17.Location = new System.Drawing.Point(9, 159);
            this.button17.Name = "button17";
            this.button17.Size = new System.Drawing.Size(38, 20);
            this.button17.TabIndex = 18;
            this.button17.Tag = "'{^}'";
            this.button17.Text = " ' '";
            this.button17.UseVisualStyleBackColor = true;
            this.button17.Click += new System.EventHandler(this.BtnOrgOpt_Click);
            // 
            // btnCondiNNULL
            // 
            this.btnCondiNNULL.Location = new System.Drawing.Point(78, 188);
            this.btnCondiNNULL.Name = "btnCondiNNULL";
            this.btnCondiNNULL.Size = new System.Drawing.Size(80, 20);
            this.btnCondiNNULL.TabIndex = 22;
            this.btnCondiNNULL.Text = "IS NOT NULL";
            this.btnCondiNNULL.UseVisualStyleBackColor = true;
            this.btnCondiNNULL.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCondiNULL
            // 
            this.btnCondiNULL.Location = new System.Drawing.Point(9, 188);
            this.btnCondiNULL.Name = "btnCondiNULL";
            this.btnCondiNULL.Size = new System.Drawing.Size(55, 20);
            this.btnCondiNULL.TabIndex = 21;
            this.btnCondiNULL.Text = "IS NULL";
            this.btnCondiNULL.UseVisualStyleBackColor = true;
            this.btnCondiNULL.Click += new System.EventHandler(this.BtnOpt_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(504, 381);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(399, 381);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(397, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "函数";
            // 
            // lstAccFunc
            // 
            this.lstAccFunc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstAccFunc.FormattingEnabled = true;
            this.lstAccFunc.ItemHeight = 12;
            this.lstAccFunc.Items.AddRange(new object[] {
            "Abs({数值}) - 取绝对值",
            "Round({数值},<保留小数位>) - 四舍五入",
            "Sgn({数值}) - 取符号",
            "Fix({数值}) - 取整数部分",
            "Instr(<开始查找位置>,{字符串},<查找子串>) - 返回查找子串位置",
            "Mid({字符串},<开始位置>,<长度>) - 取子串",
            "Len({字符串}) - 字符串长度",
            "LCase({字符串}) - 将字符串中的字母全部转换成小写",
            "Trim({字符串}) - 删除字符串前后的空白符",
            "Year({日期}) - 取日期的年份",
            "Cstr({数值或日期}) - 转换成字符串",
            "Cdate({字符串}) - 转换成日期",
            "CDbl({字符串}) - 转换成数值"});
            this.lstAccFunc.Location = new System.Drawing.Point(393, 28);
            this.lstAccFunc.Name = "lstAccFunc";
            this.lstAccFunc.Size = new System.Drawing.Size(194, 196);
            this.lstAccFunc.TabIndex = 6;
            this.lstAccFunc.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFunc_MouseDoubleClick);
            // 
            // lstOracFunc
            // 
            this.lstOracFunc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstOracFunc.FormattingEnabled = true;
            this.lstOracFunc.ItemHeight = 12;
            this.lstOracFunc.Items.AddRange(new object[] {
            "Abs({数值}) - 取绝对值",
            "Round({数值},<保留小数位>) - 四舍五入",
            "Sign({数值}) - 取符号",
            "Trunc({数值}) - 取整数部分",
            "Instr({字符串},<查找子串>,<开始查找位置>) - 返回查找子串位置",
            "Substr({字符串},<开始位置>,<长度>) - 取子串",
            "Length({字符串}) - 字符串长度",
            "Lower({字符串}) - 将字符串中的字母全部转换成小写",
            "Trim({字符串}) - 删除字符串前后的空白符",
            "Trunc({日期},'yyyy') - 取日期的年份",
            "To_Char({数值或日期},<格式>) - 转换成字符串",
            "To_Date({字符串},<格式>) - 转换成日期['yyyy mm dd hh24 mi ss']",
            "To_Number({字符串},<格式>) - 转换成数值['9']"});
            this.lstOracFunc.Location = new System.Drawing.Point(393, 28);
            this.lstOracFunc.Name = "lstOracFunc";
            this.lstOracFunc.Size = new System.Drawing.Size(194, 196);
            this.lstOracFunc.TabIndex = 7;
            this.lstOracFunc.Visible = false;
            this.lstOracFunc.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFunc_MouseDoubleClick);
            // 
            // lstSqlsFunc
            // 
            this.lstSqlsFunc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstSqlsFunc.FormattingEnabled = true;
            this.lstSqlsFunc.ItemHeight = 12;
            this.lstSqlsFunc.Items.AddRange(new object[] {
            "Abs({数值}) - 取绝对值",
            "Round({数值},<保留小数位>) - 四舍五入",
            "Sign({数值}) - 取符号",
            "Cast({数值} as INT) - 取整数部分",
            "CharIndex(<查找子串>,{字符串},<开始查找位置>) - 返回查找子串位置",
            "SubString({字符串},<开始位置>,<长度>) - 取子串",
            "Len({字符串}) - 字符串长度",
            "Lower({字符串}) - 将字符串中的字母全部转换成小写",
            "RTrim(LTrim({字符串})) - 删除字符串前后的空白符",
            "Year({日期}) - 取日期的年份",
            "Convert(VARCHAR(50),{数值}) - 转换成字符串",
            "Convert(VARCHAR(50),{日期},20) - 转换成字符串",
            "Convert(DATETIME,{字符串},20) - 转换成日期",
            "Convert(FLOAT,{字符串}) - 转换成数值"});
            this.lstSqlsFunc.Location = new System.Drawing.Point(393, 28);
            this.lstSqlsFunc.Name = "lstSqlsFunc";
            this.lstSqlsFunc.Size = new System.Drawing.Size(194, 196);
            this.lstSqlsFunc.TabIndex = 8;
            this.lstSqlsFunc.Visible = false;
            this.lstSqlsFunc.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFunc_MouseDoubleClick);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(292, 381);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 11;
            this.btnClear.Text = "清除";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frmSqlBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(591, 416);
            this.Controls.Add(this.lstSqlsFunc);
            this.Controls.Add(this.lstOracFunc);
            this.Controls.Add(this.lstAccFunc);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtWhere);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkFieldN);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstFieldN);
            this.Controls.Add(this.lstAliasN);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(599, 440);
            this.Name = "frmSqlBuilder";
            this.ShowInTaskbar = false;
            this.Text = "SQL表达式构造器";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lstAliasN;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkFieldN;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtWhere;
        private System.Windows.Forms.ListBox lstFieldN;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnCondiGT;
        private System.Windows.Forms.Button btnCondiLT;
        private System.Windows.Forms.Button btnSingl;
        private System.Windows.Forms.Button btnMany;
        private System.Windows.Forms.Button btnCondiNE;
        private System.Windows.Forms.Button btnCondiGE;
        private System.Windows.Forms.Button btnCondiLE;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button btnCondiAND;
        private System.Windows.Forms.Button btnCondiOR;
        private System.Windows.Forms.Button btnCondiNOT;
        private System.Windows.Forms.Button btnCondiLIKE;
        private System.Windows.Forms.Button btnCondiIN;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnCondiNNULL;
        private System.Windows.Forms.Button btnCondiNULL;
        private System.Windows.Forms.Button button17;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox lstAccFunc;
        private System.Windows.Forms.ListBox lstOracFunc;
        private System.Windows.Forms.ListBox lstSqlsFunc;
        private System.Windows.Forms.Button btnOracLink;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.Button button19;
        private System.Windows.Forms.Button button18;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnPutvDot;
    }
}

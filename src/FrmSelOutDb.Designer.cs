namespace MelreRia.CommModule
{
	partial class FrmSelOutDb
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cmbFeatDset = new System.Windows.Forms.ComboBox();
			this.btnTestConn = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkFeatDset = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tipHelp = new System.Windows.Forms.ToolTip( this.components );
			this.dbcInfo1 = new MelreRia.CommModule.DbcInfo();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbFeatDset
			// 
			this.cmbFeatDset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFeatDset.FormattingEnabled = true;
			this.cmbFeatDset.Location = new System.Drawing.Point( 111, 202 );
			this.cmbFeatDset.Name = "cmbFeatDset";
			this.cmbFeatDset.Size = new System.Drawing.Size( 192, 20 );
			this.cmbFeatDset.TabIndex = 2;
			this.cmbFeatDset.Visible = false;
			// 
			// btnTestConn
			// 
			this.btnTestConn.Location = new System.Drawing.Point( 300, 137 );
			this.btnTestConn.Name = "btnTestConn";
			this.btnTestConn.Size = new System.Drawing.Size( 75, 23 );
			this.btnTestConn.TabIndex = 1;
			this.btnTestConn.Text = "测试连接";
			this.btnTestConn.UseVisualStyleBackColor = true;
			this.btnTestConn.Click += new System.EventHandler( this.btnTestConn_Click );
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point( 184, 254 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 75, 23 );
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 302, 254 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// chkFeatDset
			// 
			this.chkFeatDset.AutoSize = true;
			this.chkFeatDset.Location = new System.Drawing.Point( 12, 204 );
			this.chkFeatDset.Name = "chkFeatDset";
			this.chkFeatDset.Size = new System.Drawing.Size( 96, 16 );
			this.chkFeatDset.TabIndex = 1;
			this.chkFeatDset.Text = "指定集合位置";
			this.tipHelp.SetToolTip( this.chkFeatDset, "此选项用于指定相关图层所在要素集。\r\n选择后，将会自动为图层加上“要素集名”前缀。\r\n\r\n如：选择要素集名为“XF42”，则地类图斑层名就为“XF42DLTB”" );
			this.chkFeatDset.UseVisualStyleBackColor = true;
			this.chkFeatDset.CheckedChanged += new System.EventHandler( this.chkFeatDset_CheckedChanged );
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this.dbcInfo1 );
			this.groupBox1.Controls.Add( this.btnTestConn );
			this.groupBox1.Location = new System.Drawing.Point( 6, 4 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 381, 185 );
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// tipHelp
			// 
			this.tipHelp.AutoPopDelay = 10000;
			this.tipHelp.InitialDelay = 500;
			this.tipHelp.IsBalloon = true;
			this.tipHelp.ReshowDelay = 100;
			this.tipHelp.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.tipHelp.ToolTipTitle = "快捷帮助";
			this.tipHelp.UseFading = false;
			// 
			// dbcInfo1
			// 
			this.dbcInfo1.CurrentDbType = MelreRia.CommModule.DatabaseType.SqlServer;
			this.dbcInfo1.ItemWidth = 180;
			this.dbcInfo1.Location = new System.Drawing.Point( 6, 20 );
			this.dbcInfo1.MinimumSize = new System.Drawing.Size( 230, 20 );
			this.dbcInfo1.Name = "dbcInfo1";
			this.dbcInfo1.ShowDbTypeLabel = true;
			this.dbcInfo1.ShowHsplitLine = false;
			this.dbcInfo1.Size = new System.Drawing.Size( 287, 160 );
			this.dbcInfo1.TabIndex = 0;
			this.dbcInfo1.OnDbTypeChanged += new MelreRia.CommModule.DbcInfo.DbTypeChanged( this.dbcInfo1_OnDbTypeChanged );
			this.dbcInfo1.OnDbConnInfoChanged += new MelreRia.CommModule.DbcInfo.DbConnInfoChanged( this.dbcInfo1_OnDbConnInfoChanged );
			// 
			// FrmSelOutDb
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 394, 287 );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.chkFeatDset );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.cmbFeatDset );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "FrmSelOutDb";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "选择外部数据库";
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ComboBox cmbFeatDset;
		private System.Windows.Forms.Button btnTestConn;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox chkFeatDset;
		private System.Windows.Forms.GroupBox groupBox1;
		public DbcInfo dbcInfo1;
		private System.Windows.Forms.ToolTip tipHelp;

	}
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Threading;

namespace MelreRia.CommModule
{
    public partial class ProcessingForm:Form
    {
        //状态列表项信息控件
        private StateInfoListView stateInfoListView1;
        //取消按钮
        private System.Windows.Forms.Button btnCancel;
        //进度条控件
        private System.Windows.Forms.ProgressBar progressBar1;
        private string m_sCancel = "取消";   //取消操作的动词

        private bool m_bCanCancel = true;   //是否能取消运行
        private bool m_bCancel;             //是否取消
        private bool m_bFinish;             //是否完成了
        private float m_fCurStepValue;      //当前进度值
        private Thread m_pThread;           //线程变量
        private System.ComponentModel.IContainer components;    //组件容器

        /// <summary>
        /// 释放所有资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                //释放组件容器资源
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //初始化组件
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessingForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.stateInfoListView1 = new StateInfoListView();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right));
            this.btnCancel.Location = new System.Drawing.Point(265, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // stateInfoListView1
            // 
            this.stateInfoListView1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.stateInfoListView1.FullRowSelect = true;
            this.stateInfoListView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.stateInfoListView1.Location = new System.Drawing.Point(6, 54);
            this.stateInfoListView1.Name = "stateInfoListView1";
            this.stateInfoListView1.Size = new System.Drawing.Size(340, 192);
            this.stateInfoListView1.TabIndex = 2;
            this.stateInfoListView1.UseCompatibleStateImageBehavior = false;
            this.stateInfoListView1.View = View.Details;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(6, 18);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(247, 16);
            this.progressBar1.TabIndex = 0;
            // 
            // ProcessingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(352, 258);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.stateInfoListView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ProcessingForm";
            this.Text = "处理进度";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProcessingForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProcessingForm_FormClosing);
            this.ResumeLayout(false);

        }
    }
}

/*
 * Runs a progress dialog modally on a thread of its own, so that work on another thread can report
 * progress, add status lines and check whether the user asked to cancel. The constructor only
 * prepares that thread. Startup runs ShowDialog on it and waits for the window handle. After that,
 * each update method forwards itself through CallOnDialogThread to the dialog thread and returns.
 * The caller reads IsCancel, IsFinish and IsClose, while the cancel button, closing the window,
 * Finish and Abort move the dialog between running, cancelling and finished, with
 * SetCancelButtonState keeping the button in step.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
namespace MelreRia.CommModule
{
    /// <summary>
    /// 处理进度窗体类
    /// </summary>
    public partial class ProcessingForm:Form
    {
        /// <summary>
        /// The thread is created here but not started, so nothing is shown until Startup or
        /// Restartup is called.
        /// </summary>
        public ProcessingForm(string sTitle)
        {
            //初始化组件
            InitializeComponent();
            //若标题不为空，则设置为该标题
            if (sTitle != null && sTitle!="")
            {
                this.Text = sTitle;
            }
            //创建线程
            m_pThread = new Thread(new ThreadStart(ThreadFunc));
            //当前百分比初始化为0
            m_fCurStepValue = 0;
        }

        //启动线程
        public void Startup()
        {
            // ShowDialog runs on m_pThread, so the window handle belongs to that thread. The wait
            // that follows lasts at most 5000 ms and also ends if the thread has already exited.
            // Its result is ignored, so a call made before the handle exists simply runs on the
            // caller's thread.
            m_pThread.Start();
            // Calls made after this go to the dialog's thread once its window exists.
            SpinWait.SpinUntil(() => (InvokeRequired && IsHandleCreated) || !m_pThread.IsAlive, 5000);
        }

        /// <summary>
        /// A call from another thread runs on the dialog's thread, and true is returned. The handle
        /// is checked as well, since under Mono InvokeRequired stays true after the dialog closed.
        /// </summary>
        private bool CallOnDialogThread(MethodInvoker m)
        {
            // False means the body runs on the current thread: either this already is the dialog
            // thread, or no handle exists yet or any more.
            if (!InvokeRequired || !IsHandleCreated)
                return false;
            // Invoke blocks until the delegate, which re-enters the same public member, has
            // finished on the dialog thread.
            Invoke(m);
            return true;
        }

        //重新启动线程
        public void Restartup(bool bClear)
        {
            //若线程为非激活状态
            if (m_pThread.ThreadState==ThreadState.Unstarted)
            {
                //启动线程并返回
                Startup();
                return;
            }
            // Reached only after the thread has been started at least once.
            if (CallOnDialogThread(() => Restartup(bClear))) return;
            //若需要清空
            if (bClear)
            {
                //初始化进度条
                this.progressBar1.Value = 0;
                // The float accumulator is reset too, otherwise the next ForwardAddValue would
                // resume from the old position.
                m_fCurStepValue = 0;
                //清空所有的项
                this.stateInfoListView1.Items.Clear();
            }
            //设置为非取消，非完成
            m_bCancel = false;
            // Clearing both flags gives the button back its cancel caption, enabled only if
            // CanCancel is true.
            m_bFinish = false;
            //设置取消按钮状态
            SetCancelButtonState();
            // A Thread object cannot be started a second time once it has ended, so a new one is
            // created.
            if (!m_pThread.IsAlive)
            {
                // The closed dialog's thread has ended, so a new one shows it with its own message
                // loop.
                m_pThread = new Thread(new ThreadStart(ThreadFunc));
                Startup();
            }
            //若可视状态为假
            else if (!this.Visible)
            {
                //设置其为真
                this.Visible = true;
            }
        }

        //属性设置
        public bool IsCancel
        {
            get { return m_bCancel; }
        }
        public bool IsClose
        {
            get
            {
                // ShowDialog returns when the dialog closes, which ends m_pThread and leaves it
                // Stopped; before Startup the state is Unstarted, so this reads false.
                if (this.IsDisposed ||
                    m_pThread.ThreadState == ThreadState.Stopped)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsFinish
        {
            get { return m_bFinish; }
        }
        public bool CanCancel
        {
            get { return m_bCanCancel; }
            set
            {
                // The assignment inside the lambda re-enters this setter on the dialog thread.
                if (CallOnDialogThread(() => CanCancel = value)) return;
                m_bCanCancel = value;
                //设置取消按钮状态
                SetCancelButtonState();
            }
        }
        public int MaxItemCount
        {
            get { return this.stateInfoListView1.MaxItemCount; }
            set
            {
                this.stateInfoListView1.MaxItemCount = value;
            }
        }
        public string CancelText
        {
            set
            {
                if (CallOnDialogThread(() => CancelText = value)) return;
                 // Kept separately because SetCancelButtonState and the "cancelling" caption are
                 // both rebuilt from this verb.
                 m_sCancel = value;
                 btnCancel.Text = value;
            }
        }

        //显示或隐藏进度条
        public void ShowProgressBar(bool bShow, int iMinimum, int iMaximum)
        {
            if (CallOnDialogThread(() => ShowProgressBar(bShow, iMinimum, iMaximum))) return;
            this.progressBar1.Visible = bShow;
            this.progressBar1.Minimum = iMinimum;
            this.progressBar1.Maximum = iMaximum;
        }
        public void ShowProgressBar(bool bShow)
        {
            if (CallOnDialogThread(() => ShowProgressBar(bShow))) return;
            this.progressBar1.Visible = bShow;
            // This overload resets the range to 0–100, so values given to SetProgressValue then
            // read as percentages.
            this.progressBar1.Minimum=0;
            this.progressBar1.Maximum=100;
        }

        //设置完成态
        public void Finish()
        {
            if (CallOnDialogThread(() => Finish())) return;
            // Once finished, the button turns into a close button, and FormClosing lets the window
            // close even when CanCancel is false.
            m_bFinish = true;

            //设置取消按钮状态
            SetCancelButtonState();
        }

        //终止窗体活动
        public void Abort()
        {
            if (CallOnDialogThread(() => Abort())) return;
            // Close raises FormClosing, which keeps the window open while work is unfinished and
            // CanCancel is false; otherwise FormClosed follows.
            this.Close() ;
            this.DialogResult = DialogResult.Cancel;
        }

        //设置进度条进度

        /// <summary>
        /// 参数 iMinimum：进度条最小值
        /// 参数 iMaximum：进度条最大值
        /// </summary>
        public void SetProgressRange(int iMinimum, int iMaximum)
        {
            if (CallOnDialogThread(() => SetProgressRange(iMinimum, iMaximum))) return;
            progressBar1.Minimum = iMinimum;
            progressBar1.Maximum = iMaximum;
        }
        /// <summary>
        /// 参数iVal进度条当前值，非百分比
        /// </summary>
        /// <param name="iVal"></param>
        public void SetProgressValue(int iVal)
        {
            if (CallOnDialogThread(() => SetProgressValue(iVal))) return;
            // Out-of-range values are clamped, because ProgressBar.Value throws for them; with a
            // range of 0–100, 150 shows as 100.
            if (iVal < progressBar1.Minimum)
            {
                progressBar1.Value = progressBar1.Minimum;
            }
            else if (iVal > progressBar1.Maximum)
            {
                progressBar1.Value = progressBar1.Maximum;
            }
            else
            {
                progressBar1.Value = iVal;
            }
            //设置当前步进值
            m_fCurStepValue = progressBar1.Value;
        }
        //设置进度条满值
        public void SetProgressFull()
        {
            if (CallOnDialogThread(() => SetProgressFull())) return;
            progressBar1.Value = this.progressBar1.Maximum;
            //设置当前步进值
            m_fCurStepValue = this.progressBar1.Value;
        }
        //进度条前进一个增加值
        /// <summary>
        /// 参数 fVal：增加百分比
        /// </summary>
        public void ForwardAddValue(float fVal)
        {
            if (CallOnDialogThread(() => ForwardAddValue(fVal))) return;
            // The fraction carries over between calls, so small steps add up; only the displayed
            // value is clamped, not this sum.
            m_fCurStepValue = m_fCurStepValue + fVal;

            // Adding 0.5 and truncating rounds non-negative values to the nearest integer: 10.3 +
            // 2.4 = 12.7, and (int)13.2 gives 13.
            int iVal = (int)(m_fCurStepValue + 0.5);

            if (iVal < progressBar1.Minimum)
            {
                iVal = progressBar1.Minimum;
            }
            else if (iVal > progressBar1.Maximum)
            {
                iVal = progressBar1.Maximum;
            }

            progressBar1.Value = iVal;
        }

        /// <summary>
        /// 添加一项消息
        /// </summary>
        public void AddItem(string sInfo, ItemInfoIcon emStateIcon, string sExtraMsg)
        {
            if (CallOnDialogThread(() => AddItem(sInfo, emStateIcon, sExtraMsg))) return;
            this.stateInfoListView1.AddInfo(sInfo, emStateIcon, sExtraMsg);
        }

        //更新当前项
        public void UpdateLastItem(string sInfo, int iStateIcon, string sExtraMsg)
        {
            if (CallOnDialogThread(() => UpdateLastItem(sInfo, iStateIcon, sExtraMsg))) return;
            //若非无操作
            if (iStateIcon >= 0)
            {
                // A negative iStateIcon keeps the last item's icon and changes only its text; a
                // non-negative one is cast to ItemInfoIcon.
                this.stateInfoListView1.UpdateLastInfo(sInfo, (ItemInfoIcon)iStateIcon, sExtraMsg);
            }
            else
            {
                this.stateInfoListView1.UpdateLastInfo(sInfo, sExtraMsg);
            }
        }

        //移除当前项
        public void RemoveLastItem()
        {
            if (CallOnDialogThread(() => RemoveLastItem())) return;
            this.stateInfoListView1.RemoveLastInfo();
        }

        //移除所有项
        public void RemoveAllItem()
        {
            if (CallOnDialogThread(() => RemoveAllItem())) return;
            this.stateInfoListView1.Items.Clear();
            this.stateInfoListView1.Refresh();
        }

        //点击取消按钮
        private void btnCancel_Click(object sender, EventArgs e)
        {
            //若不为完成状态
            if (!m_bFinish)
            {
                // The button is disabled even when cancelling is not allowed, so it cannot be
                // clicked again; with the verb 取消 the caption becomes 正在取消....
                this.btnCancel.Enabled = false;//不可用
                if (m_bCanCancel)
                {
                    // Nothing here stops the work; the request is only visible through IsCancel.
                    m_bCancel = true;
                    btnCancel.Text = "正在" + m_sCancel + "...";
                }
            }
            else//若为完成状态
            {
                //关闭
                this.Close();
                //设置起DialogResult值为成功
                this.DialogResult = DialogResult.OK;
            }
        }

        //窗体关闭完成
        private void ProcessingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the window is handled like a button press, so unfinished work is flagged as
            // cancelled when CanCancel allows it.
            btnCancel_Click(sender, e);
        }

        //窗体正在关闭
        private void ProcessingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //若未完成或不可以取消
            if (!m_bCanCancel && !m_bFinish)//如果计算过程中
            {
                // Keeps the dialog open while work is running and cannot be cancelled; this also
                // blocks Abort and the title-bar close button.
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Blocks this thread in the dialog's message loop until the form closes; the thread then
        /// ends and IsClose becomes true.
        /// </summary>
        private void ThreadFunc()//线程函数
        {
            //显示对话框
            this.ShowDialog();
        }
        private void SetCancelButtonState()//设置取消按钮状态
        {
            // Once finished, the button always offers to close; before that it shows the cancel
            // verb and is enabled only while cancelling is allowed.
            if (m_bFinish)
            {
                this.btnCancel.Text = "关闭";
                this.btnCancel.Enabled = true;
            }
            else
            {
                this.btnCancel.Text =m_sCancel;
                this.btnCancel.Enabled = m_bCanCancel;
            }
        }
    }
}

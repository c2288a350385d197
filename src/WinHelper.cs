/*
 * Static helpers for a WinForms UI: showing, activating and enabling windows through user32 calls,
 * deleting rows and items from grids and lists, copying directory trees, finding controls, and
 * driving a form's StatusBar. Status text, a flashing highlight label and an inline progress bar
 * all go on the first StatusBar found by a depth-first search of a form, and MainForm is used when
 * no control is given. A progress dialog runs on its own thread. ShowProgressFrom starts it and
 * CloseProgressFrom ends it, and the two share that thread and form through static fields. The
 * flash label, timer, progress panel, tooltip and dialog are each held in one static field, so
 * later calls reuse or replace the same instance across all forms.
 */
namespace MelreRia.CommModule
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    public class WinHelper
    {
        /// <summary>
        /// Flags for EnableMenuItem. MF_GRAYED | MF_DISABLED gives 3 and greys out and disables the
        /// item, while MF_ENABLED (0) turns it back on.
        /// </summary>
        public const int MF_BYPOSITION = 0x400;
        public const int MF_DISABLED = 2;
        public const int MF_ENABLED = 0;
        public const int MF_GRAYED = 1;
        /// <summary>
        /// Cache behind the MainForm property. It is filled on first read and can be replaced
        /// through the setter.
        /// </summary>
        private static System.Windows.Forms.Form m_frmMain = null;
        /// <summary>
        /// Label laid over the status bar while a message flashes. It is created on demand and
        /// disposed when the flashing ends.
        /// </summary>
        private static System.Windows.Forms.Label m_lblFlash = null;
        /// <summary>
        /// Panel holding the "lblInfo" label and the "progBar" progress bar. It is built on the
        /// first progress update below 100% and torn down at 100%.
        /// </summary>
        private static System.Windows.Forms.Panel m_panelProgress = null;
        /// <summary>
        /// Thread that hosts the progress dialog. It is set by ShowProgressFrom and cleared by
        /// CloseProgressFrom.
        /// </summary>
        private static System.Threading.Thread m_sThreadProgress = null;
        /// <summary>
        /// Written from the dialog thread once the form exists, so it may still be null just after
        /// the thread starts.
        /// </summary>
        private static ProcessingForm m_frmProgress = null;
        /// <summary>
        /// Balloon tooltip from the last ShowBalloonBox call, disposed before the next one is
        /// created.
        /// </summary>
        private static System.Windows.Forms.ToolTip m_oToolTip = null;
        /// <summary>
        /// One-shot 600 ms timer that drives each flash step. It is restarted after every tick
        /// until the flashing ends.
        /// </summary>
        private static System.Timers.Timer m_time = null;
        /// <summary>
        /// Number of timer ticks since the last fresh flash request. Flashing stops when it reaches
        /// 3.
        /// </summary>
        private static int m_iTime = 0;
        /// <summary>
        /// Identifier passed to LoadCursor for the system wait cursor.
        /// </summary>
        public const int OCR_WAIT = 0x7f02;
        /// <summary>
        /// System menu command identifier of the Close item, used with the command form of
        /// EnableMenuItem rather than MF_BYPOSITION.
        /// </summary>
        public const int SC_CLOSE = 0xf060;
        /// <summary>
        /// ShowWindow commands. Only SW_RESTORE and SW_SHOW are used here.
        /// </summary>
        public const int SW_HIDE = 0;
        public const int SW_MINIMIZE = 6;
        public const int SW_NORMAL = 1;
        public const int SW_RESTORE = 9;
        public const int SW_SHOW = 5;
        public const int SW_SHOWDEFAULT = 10;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMINNOACTIVE = 7;
        public const int SW_SHOWNA = 8;
        public const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// Does nothing for a null or disposed form. A form that has no window yet is shown
        /// modelessly with oOwner as owner. An existing one gets its owner updated when oOwner is
        /// non-null and is brought forward through the handle overload. Either way it then takes
        /// focus.
        /// </summary>
        public static void ActivateWindow(System.Windows.Forms.Form oForm, System.Windows.Forms.Form oOwner)
        {
            if ((oForm != null) && !oForm.IsDisposed)
            {
                if (!oForm.Created)
                {
                    // Show creates the window, so the restore and foreground steps in the other
                    // branch are not needed here.
                    oForm.Show(oOwner);
                }
                else
                {
                    if (oOwner != null)
                    {
                        oForm.Owner = oOwner;
                    }
                    ActivateWindow(oForm.Handle);
                }
                oForm.Focus();
            }
        }

        /// <summary>
        /// A minimized window (IsIconic nonzero) is restored to its earlier size and position; any
        /// other window is just made visible. SetForegroundWindow then brings it to the front in
        /// both cases.
        /// </summary>
        public static void ActivateWindow(System.IntPtr hWnd)
        {
            if (IsIconic(hWnd) != 0)
            {
                ShowWindow(hWnd, SW_RESTORE);
            }
            else
            {
                ShowWindow(hWnd, SW_SHOW);
            }
            SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// Closes the dialog shown by ShowProgressFrom on its own thread and waits for that thread;
        /// it is aborted only if it is still alive. With a non-empty prompt it also writes
        /// "&lt;prompt&gt;(已完成！)" into the status bar of the owning form, or of MainForm when
        /// ctrlForm is null.
        /// </summary>
        public static void CloseProgressFrom(System.Windows.Forms.Control ctrlForm, string sPrompt)
        {
            if (m_sThreadProgress != null)
            {
                // The dialog thread may not have built its form yet. This waits up to 5 seconds
                // for the form handle to exist, or for the thread to end, so the close request
                // below is not lost.
                System.Threading.SpinWait.SpinUntil(() => !m_sThreadProgress.IsAlive || (m_frmProgress != null && m_frmProgress.IsHandleCreated), 5000);
                if (m_sThreadProgress.IsAlive && m_frmProgress != null && m_frmProgress.IsHandleCreated)
                {
                    // Close has to run on the dialog's own thread, so it is queued there with
                    // BeginInvoke. Closing the modal dialog lets ShowDialog return and the thread
                    // finish.
                    m_frmProgress.BeginInvoke(new System.Windows.Forms.MethodInvoker(m_frmProgress.Close));
                }
                // Waits up to 5 seconds for the dialog thread to finish before falling back to
                // Abort.
                if (!m_sThreadProgress.Join(5000))
                {
                    m_sThreadProgress.Abort();
                }
                // Clearing both fields lets the next ShowProgressFrom start fresh and makes later
                // calls skip this block.
                m_sThreadProgress = null;
                m_frmProgress = null;
            }
            if (!string.IsNullOrEmpty(sPrompt))
            {
                System.Windows.Forms.Form oOwner = null;
                if (ctrlForm != null)
                {
                    oOwner = ctrlForm.FindForm();
                }
                else
                {
                    oOwner = MainForm;
                }
                if (oOwner != null)
                {
                    oOwner.Activate();
                }
                // The status bar is switched back to panel mode with blank simple text. This
                // undoes what SetOperateProgress leaves behind.
                System.Windows.Forms.StatusBar statBar = GetStatusBar(oOwner);
                if (statBar != null)
                {
                    statBar.ShowPanels = true;
                    statBar.Text = string.Empty;
                    SetOperateInfo(oOwner, string.Format("{0}(已完成！)", sPrompt), false);
                }
            }
        }

        /// <summary>
        /// Mirrors every file and subfolder of sSrcDir under sTargDir, creating sTargDir if needed.
        /// The target path is built by cutting the source prefix off each path. File.Copy does not
        /// overwrite, so an existing target file throws, and each copy has its attributes reset to
        /// Normal, which clears read-only.
        /// </summary>
        public static void CopyDirectory(string sSrcDir, string sTargDir)
        {
            if (!System.IO.Directory.Exists(sTargDir))
            {
                System.IO.Directory.CreateDirectory(sTargDir);
            }
            // Length of the source prefix to strip, counting one separator. For sSrcDir "C:\a",
            // length becomes 5, so "C:\a\b\c.txt" yields "b\c.txt". With sTargDir "D:\t" that maps
            // to "D:\t\b\c.txt".
            int length = sSrcDir.Length;
            if (sSrcDir[length - 1] != '\\')
            {
                length++;
            }
            if (sTargDir[sTargDir.Length - 1] != '\\')
            {
                sTargDir = sTargDir + @"\";
            }
            string[] files = System.IO.Directory.GetFiles(sSrcDir, "*", System.IO.SearchOption.AllDirectories);
            foreach (string srcFile in files)
            {
                string targFile = sTargDir + srcFile.Substring(length);
                string targDir = System.IO.Path.GetDirectoryName(targFile);
                if (!System.IO.Directory.Exists(targDir))
                {
                    System.IO.Directory.CreateDirectory(targDir);
                }
                System.IO.File.Copy(srcFile, targFile);
                System.IO.File.SetAttributes(targFile, System.IO.FileAttributes.Normal);
            }
            // Files alone would not recreate empty folders, so every subdirectory is created as
            // well.
            string[] directories = System.IO.Directory.GetDirectories(sSrcDir, "*", System.IO.SearchOption.AllDirectories);
            foreach (string path in directories)
            {
                string targDir = sTargDir + path.Substring(length);
                if (!System.IO.Directory.Exists(targDir))
                {
                    System.IO.Directory.CreateDirectory(targDir);
                }
            }
        }

        /// <summary>
        /// Indexes are removed from highest to lowest so that each removal leaves the remaining
        /// lower indexes valid. For example, [1, 3] removes row 3 and then row 1. The caller's list
        /// is sorted in place.
        /// </summary>
        public static void DeleteDataGridViewItem(System.Windows.Forms.DataGridView dgvSrc, List<int> iRowIndexs)
        {
            if (((dgvSrc != null) && (iRowIndexs != null)) && (iRowIndexs.Count > 0))
            {
                iRowIndexs.Sort((x, y) => y - x);
                foreach (int index in iRowIndexs)
                {
                    dgvSrc.Rows.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Collects the indexes of selected rows and deletes them. With bColSelected, a row also
        /// counts when any one of its cells is selected, which catches cell-selection mode where
        /// rows themselves are not marked selected.
        /// </summary>
        public static void DeleteDataGridViewSelectItem(System.Windows.Forms.DataGridView dgvSrc, bool bColSelected)
        {
            if (dgvSrc != null)
            {
                List<int> iItemIndexs = new List<int>();
                foreach (System.Windows.Forms.DataGridViewRow dgvRow in dgvSrc.Rows)
                {
                    if (dgvRow.Selected || (bColSelected && DataGridViewCellIsSelected(dgvRow)))
                    {
                        iItemIndexs.Add(dgvRow.Index);
                    }
                }
                DeleteDataGridViewItem(dgvSrc, iItemIndexs);
            }
        }

        /// <summary>
        /// A single checked item is removed directly. Several are gathered into an index list
        /// first, because removing items while enumerating CheckedItems would change the collection
        /// being walked.
        /// </summary>
        public static void DeleteListViewCheckItem(System.Windows.Forms.ListView lstSrc)
        {
            if ((lstSrc != null) && (lstSrc.CheckedItems.Count > 0))
            {
                if (lstSrc.CheckedItems.Count == 1)
                {
                    lstSrc.Items.RemoveAt(lstSrc.CheckedItems[0].Index);
                }
                else
                {
                    List<int> iItemIndexs = new List<int>();
                    foreach (System.Windows.Forms.ListViewItem lviTemp in lstSrc.CheckedItems)
                    {
                        iItemIndexs.Add(lviTemp.Index);
                    }
                    DeleteListViewItem(lstSrc, iItemIndexs);
                }
            }
        }

        /// <summary>
        /// Same descending-order rule as DeleteDataGridViewItem, so earlier removals do not shift
        /// later indexes. The list passed in is sorted in place.
        /// </summary>
        public static void DeleteListViewItem(System.Windows.Forms.ListView lstSrc, List<int> iItemIndexs)
        {
            if (((iItemIndexs != null) && (lstSrc != null)) && (iItemIndexs.Count > 0))
            {
                iItemIndexs.Sort((x, y) => y - x);
                foreach (int index in iItemIndexs)
                {
                    lstSrc.Items.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Same two paths as DeleteListViewCheckItem, applied to SelectedItems instead of
        /// CheckedItems.
        /// </summary>
        public static void DeleteListViewSelectItem(System.Windows.Forms.ListView lstSrc)
        {
            if ((lstSrc != null) && (lstSrc.SelectedItems.Count > 0))
            {
                if (lstSrc.SelectedItems.Count == 1)
                {
                    lstSrc.Items.RemoveAt(lstSrc.SelectedItems[0].Index);
                }
                else
                {
                    List<int> iItemIndexs = new List<int>();
                    foreach (System.Windows.Forms.ListViewItem lviTemp in lstSrc.SelectedItems)
                    {
                        iItemIndexs.Add(lviTemp.Index);
                    }
                    DeleteListViewItem(lstSrc, iItemIndexs);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any cell in the row is selected, and false for a null row or one
        /// with no selected cell.
        /// </summary>
        public static bool DataGridViewCellIsSelected(System.Windows.Forms.DataGridViewRow dgvRow)
        {
            if (dgvRow == null)
            {
                return false;
            }
            foreach (System.Windows.Forms.DataGridViewCell col in dgvRow.Cells)
            {
                if (col.Selected)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Greys out the Close item of the form's system menu. GetSystemMenu with bRevert 0 returns
        /// the window's current menu, and reading form.Handle creates the window if it does not
        /// exist yet.
        /// </summary>
        public static void DisableSysMenuCloseButton(System.Windows.Forms.Form form)
        {
            if (form != null)
            {
                IntPtr hMenu = GetSystemMenu(form.Handle, 0);
                EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED | MF_DISABLED);
            }
        }

        /// <summary>
        /// Runs one flash step. A call with a status bar starts or restarts the flash: it resets
        /// the tick count, places the label over the bar and sets its text. A call with a null bar
        /// is a timer tick and increments the count. Each step swaps the label between highlight
        /// and normal colours. Trace from a fresh call: count 0 highlight, tick 1 normal, tick 2
        /// highlight, tick 3 normal and then the timer and label are disposed, about 1.8 seconds in
        /// all.
        /// </summary>
        private static void FlashOperateInfo(System.Windows.Forms.StatusBar oStatBar, string sInfo, int iWidth)
        {
            // A tick that arrives after the label has already been disposed has nothing to flash.
            if ((oStatBar == null) && (m_lblFlash == null))
            {
                return;
            }
            if (oStatBar != null)
            {
                m_iTime = 0;
                if (m_lblFlash == null)
                {
                    m_lblFlash = new System.Windows.Forms.Label();
                    m_lblFlash.AutoSize = false;
                    m_lblFlash.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                }
                m_lblFlash.Visible = true;
                m_lblFlash.Left = 1;
                m_lblFlash.Top = 3;
                // The label covers the first panel's width when one is given, otherwise the whole
                // bar, less 2 pixels. A panel 200 wide gives a label 198 wide.
                m_lblFlash.Width = ((iWidth <= 0) ? oStatBar.Width : iWidth) - 2;
                m_lblFlash.Height = oStatBar.Height - 4;
                if (sInfo == null)
                {
                    sInfo = string.Empty;
                }
                else
                {
                    // The first 0x05 character and the one character after it become two spaces,
                    // and any later 0x05 characters become single spaces.
                    int pos = sInfo.IndexOf('\x0005');
                    if (pos >= 0)
                    {
                        sInfo = sInfo.Substring(0, pos) + "  " + sInfo.Substring(pos + 2).Replace('\x0005', ' ');
                    }
                }
                m_lblFlash.Text = sInfo;
                m_lblFlash.Parent = oStatBar;
            }
            else
            {
                m_iTime++;
            }
            if (m_lblFlash.BackColor != System.Drawing.SystemColors.Highlight)
            {
                m_lblFlash.BackColor = System.Drawing.SystemColors.Highlight;
                m_lblFlash.ForeColor = System.Drawing.SystemColors.HighlightText;
            }
            else
            {
                m_lblFlash.BackColor = System.Drawing.SystemColors.Control;
                m_lblFlash.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            // Ticks 0 to 2 schedule another step. The third tick ends the flash and releases both
            // the timer and the label.
            if (m_iTime < 3)
            {
                if (m_time == null)
                {
                    m_time = new System.Timers.Timer(600.0);
                    m_time.AutoReset = false;
                    // Ticks run on the label's thread, not on a pool thread.
                    m_time.SynchronizingObject = m_lblFlash;
                    m_time.Elapsed += new System.Timers.ElapsedEventHandler(WinHelper.FlashTime_Elapsed);
                }
                m_time.Start();
            }
            else
            {
                m_time.Close();
                m_time = null;
                m_lblFlash.Visible = false;
                m_lblFlash.Dispose();
                m_lblFlash = null;
            }
        }

        /// <summary>
        /// Each tick re-enters FlashOperateInfo with a null bar, which counts the tick and toggles
        /// the colours.
        /// </summary>
        private static void FlashTime_Elapsed(object sender, ElapsedEventArgs e)
        {
            FlashOperateInfo(null, string.Empty, 0);
        }

        /// <summary>
        /// Re-enables the Close item of the system menu that DisableSysMenuCloseButton greyed out.
        /// </summary>
        public static void EnableSysMenuCloseButton(System.Windows.Forms.Form form)
        {
            if (form != null)
            {
                IntPtr hMenu = GetSystemMenu(form.Handle, 0);
                EnableMenuItem(hMenu, SC_CLOSE, MF_ENABLED);
            }
        }

        /// <summary>
        /// Depth-first search of ctrlParent's children in Controls order. It returns the first
        /// control of the given type, subclasses included, and checks each child before that
        /// child's descendants. A null parent falls back to MainForm, and null is returned when
        /// nothing matches.
        /// </summary>
        public static System.Windows.Forms.Control GetControl(System.Windows.Forms.Control ctrlParent, Type tyControl)
        {
            if (tyControl == null)
            {
                return null;
            }
            if (ctrlParent == null)
            {
                ctrlParent = MainForm;
                if (ctrlParent == null)
                {
                    return null;
                }
            }
            System.Windows.Forms.Control ctrlTemp = null;
            foreach (System.Windows.Forms.Control ctrl in ctrlParent.Controls)
            {
                if (tyControl.IsInstanceOfType(ctrl))
                {
                    return ctrl;
                }
                if (ctrl.Controls.Count > 0)
                {
                    ctrlTemp = GetControl(ctrl, tyControl);
                    if (ctrlTemp != null)
                    {
                        return ctrlTemp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same depth-first search as the type overload, but it matches on an exact, case-sensitive
        /// Name. A null or empty name returns null at once.
        /// </summary>
        public static System.Windows.Forms.Control GetControl(System.Windows.Forms.Control ctrlParent, string sName)
        {
            if (string.IsNullOrEmpty(sName))
            {
                return null;
            }
            if (ctrlParent == null)
            {
                ctrlParent = MainForm;
                if (ctrlParent == null)
                {
                    return null;
                }
            }
            System.Windows.Forms.Control ctrlTemp = null;
            foreach (System.Windows.Forms.Control ctrl in ctrlParent.Controls)
            {
                if (ctrl.Name == sName)
                {
                    return ctrl;
                }
                if (ctrl.Controls.Count > 0)
                {
                    ctrlTemp = GetControl(ctrl, sName);
                    if (ctrlTemp != null)
                    {
                        return ctrlTemp;
                    }
                }
            }
            return null;
        }

        [DllImport("user32.dll", EntryPoint="IsIconic")]
        public static extern int IsIconic(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint="LoadCursor")]
        public static extern IntPtr LoadCursor(IntPtr hInstance, int lpCunrsorName);
        /// <summary>
        /// Returns the first panel of the form's status bar, or null when there is no status bar or
        /// it has no panels. SetOperateInfo writes its text here.
        /// </summary>
        public static StatusBarPanel OperateStatusPanel(System.Windows.Forms.Control ctrlForm)
        {
            StatusBarPanel retPanel = null;
            System.Windows.Forms.StatusBar statBar = GetStatusBar(ctrlForm);
            if ((statBar != null) && (statBar.Panels.Count > 0))
            {
                retPanel = statBar.Panels[0];
            }
            return retPanel;
        }

        /// <summary>
        /// Win32 INI read. The value of key in section, or sDefault, is copied into retVal up to
        /// size characters, and the return value is the number of characters copied.
        /// </summary>
        [DllImport("kernel32", EntryPoint="GetPrivateProfileString")]
        public static extern int GetPrivateProfileString(string section, string key, string sDefault, StringBuilder retVal, int size, string filePath);
        private static System.Windows.Forms.StatusBar GetStatusBar(System.Windows.Forms.Control ctrlForm)
        {
            // The type search matches subclasses too, so the cast only turns a null result into
            // null.
            System.Windows.Forms.Control ctrl = GetControl(ctrlForm, typeof(System.Windows.Forms.StatusBar));
            return (ctrl as System.Windows.Forms.StatusBar);
        }

        /// <summary>
        /// Resolved once and cached. It starts from the process main window handle and, when that
        /// gives no form, looks for an open form named "frmMain". Assigning the property replaces
        /// the cached form, and assigning null makes the next read look it up again.
        /// </summary>
        public static System.Windows.Forms.Form MainForm
        {
            get
            {
                if (m_frmMain == null)
                {
                    // The process main window handle is mapped back to its managed control, and
                    // that control's form is cached.
                    Process Current = Process.GetCurrentProcess();
                    if (Current.MainWindowHandle != IntPtr.Zero)
                    {
                        System.Windows.Forms.Control ctrlTemp = System.Windows.Forms.Control.FromHandle(Current.MainWindowHandle);
                        if (ctrlTemp != null)
                        {
                            m_frmMain = ctrlTemp.FindForm();
                        }
                    }
                    if (m_frmMain == null)
                    {
                        // Every open form is checked without stopping early, so when several are
                        // named "frmMain" the last one in OpenForms is kept.
                        foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                        {
                            if (f.Name == "frmMain")
                            {
                                m_frmMain = f;
                            }
                        }
                    }
                }
                return m_frmMain;
            }
            set
            {
                m_frmMain = value;
            }
        }

        [DllImport("user32.dll", EntryPoint="SetFocus")]
        public static extern int SetFocus(IntPtr hWnd);

        /// <summary>
        /// Sets both Cursor and UseWaitCursor, so child controls show the same cursor as the form.
        /// </summary>
        public static void SetFormCursor(System.Windows.Forms.Form oForm, bool bWaitCur)
        {
            oForm.Cursor = bWaitCur ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
            oForm.UseWaitCursor = bWaitCur;
        }

        /// <summary>
        /// Writes sInfo into the first status panel when there is one, otherwise into the bar's own
        /// Text. With bFlash it also starts a flash over that area. panelWidth stays -1 when there
        /// is no panel, which makes the flash label span the whole bar.
        /// </summary>
        public static void SetOperateInfo(System.Windows.Forms.Control ctrlForm, string sInfo, bool bFlash)
        {
            StatusBarPanel stPanel = OperateStatusPanel(ctrlForm);
            System.Windows.Forms.StatusBar statBar = null;
            int panelWidth = -1;
            if (stPanel != null)
            {
                statBar = stPanel.Parent;
                panelWidth = stPanel.Width;
            }
            else
            {
                statBar = GetStatusBar(ctrlForm);
            }
            if (stPanel != null)
            {
                stPanel.Text = sInfo;
            }
            else if (statBar != null)
            {
                statBar.Text = sInfo;
            }
            if (bFlash)
            {
                FlashOperateInfo(statBar, sInfo, panelWidth);
            }
        }

        /// <summary>
        /// Values below 100 show "prompt(NN%)" and a progress bar inside the status bar. For "Load"
        /// and 5 this shows "Load(05%)". A value of 100 or more removes the bar and writes
        /// "prompt(已完成！)" to the first panel. The ProgressBar keeps its default range of 0 to 100,
        /// so iPercent must be 0 or more here.
        /// </summary>
        public static void SetOperateProgress(System.Windows.Forms.Control ctrlForm, string sPrompt, int iPercent)
        {
            System.Windows.Forms.StatusBar statBar = GetStatusBar(ctrlForm);
            if (statBar != null)
            {
                string sInfo = string.Empty;
                if (iPercent >= 100)
                {
                    if (m_panelProgress != null)
                    {
                        m_panelProgress.Visible = false;
                        m_panelProgress.Dispose();
                        m_panelProgress = null;
                    }
                    // Panel mode is turned back on because the progress branch switches it off.
                    statBar.ShowPanels = true;
                    statBar.Text = string.Empty;
                    sInfo = string.Format("{0}(已完成！)", sPrompt);
                    SetOperateInfo(ctrlForm, sInfo, false);
                }
                else
                {
                    if (m_panelProgress == null)
                    {
                        m_panelProgress = new System.Windows.Forms.Panel();
                        m_panelProgress.AutoSize = true;
                        m_panelProgress.Visible = false;
                        System.Windows.Forms.Label oLabel = new System.Windows.Forms.Label();
                        oLabel.Name = "lblInfo";
                        oLabel.AutoSize = true;
                        oLabel.Text = string.Empty;
                        oLabel.Top = 2;
                        m_panelProgress.Controls.Add(oLabel);
                        System.Windows.Forms.ProgressBar oProBar = new System.Windows.Forms.ProgressBar();
                        oProBar.Name = "progBar";
                        oProBar.Left = 6;
                        oProBar.Width = 300;
                        oProBar.Height = 16;
                        oProBar.Value = 0;
                        m_panelProgress.Controls.Add(oProBar);
                        m_panelProgress.Left = 2;
                        m_panelProgress.Top = 2;
                    }
                    // One shared panel serves every form, so it is moved onto the current status
                    // bar on each call.
                    m_panelProgress.Parent = statBar;
                    System.Windows.Forms.Label lblInfo = (System.Windows.Forms.Label) m_panelProgress.Controls["lblInfo"];
                    lblInfo.Text = string.Format("{0}({1:D2}%)", sPrompt, iPercent);
                    System.Windows.Forms.ProgressBar progBar = (System.Windows.Forms.ProgressBar) m_panelProgress.Controls["progBar"];
                    // The bar is placed 6 pixels after the auto-sized label, whose width changes
                    // with the prompt and the percentage.
                    progBar.Left = lblInfo.Width + 6;
                    progBar.Value = iPercent;
                    m_panelProgress.Visible = true;
                    // Turning off panel mode hides the panel texts so they do not show through
                    // under the progress overlay.
                    statBar.ShowPanels = false;
                    statBar.Refresh();
                }
            }
        }

        /// <summary>
        /// Loads the system wait cursor with a null module handle and makes it current. The
        /// returned handle is the cursor that was current before, which a caller can later pass
        /// back to SetCursor.
        /// </summary>
        public static IntPtr SetWaitCursor()
        {
            return SetCursor(LoadCursor(IntPtr.Zero, OCR_WAIT));
        }

        [DllImport("user32.dll", EntryPoint="SetForegroundWindow")]
        public static extern int SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint="SetCursor")]
        public static extern IntPtr SetCursor(IntPtr hCursor);
        [DllImport("user32.dll", EntryPoint="ShowWindow")]
        public static extern int ShowWindow(IntPtr hWnd, int iCmd);
        /// <summary>
        /// Places the balloon at the horizontal centre of the target and 28 pixels down for a
        /// ListView (8 for other controls) for 5 seconds. A control 200 wide puts it at x = 100.
        /// </summary>
        public static void ShowBalloonBox(string sMessage, System.Windows.Forms.Control oTarg)
        {
            ShowBalloonBox(sMessage, oTarg, oTarg.Width / 2, (oTarg is System.Windows.Forms.ListView) ? 28 : 8, 5000, string.Empty, System.Windows.Forms.ToolTipIcon.None);
        }

        public static void ShowBalloonBox(string sMessage, System.Windows.Forms.Control oTarg, int ix, int iy, int iDuration)
        {
            ShowBalloonBox(sMessage, oTarg, ix, iy, iDuration, string.Empty, System.Windows.Forms.ToolTipIcon.None);
        }

        /// <summary>
        /// Disposes the previous tooltip first, so only one balloon from this helper is shown at a
        /// time. A null title becomes empty, and an iDuration of 0 or less uses the overload with
        /// no timeout.
        /// </summary>
        public static void ShowBalloonBox(string sMessage, System.Windows.Forms.Control oTarg, int ix, int iy, int iDuration, string sTitle, System.Windows.Forms.ToolTipIcon iIcon)
        {
            if (m_oToolTip != null)
            {
                m_oToolTip.Dispose();
                m_oToolTip = null;
            }
            m_oToolTip = new System.Windows.Forms.ToolTip();
            m_oToolTip.IsBalloon = true;
            if (sTitle == null)
            {
                m_oToolTip.ToolTipTitle = string.Empty;
            }
            else
            {
                m_oToolTip.ToolTipTitle = sTitle;
            }
            m_oToolTip.ToolTipIcon = iIcon;
            if (iDuration > 0)
            {
                m_oToolTip.Show(sMessage, oTarg, ix, iy, iDuration);
                m_oToolTip.Show(sMessage, oTarg, ix, iy, iDuration);
            }
            else
            {
                m_oToolTip.Show(sMessage, oTarg, ix, iy);
                m_oToolTip.Show(sMessage, oTarg, ix, iy);
            }
        }

        /// <summary>
        /// Severity 1 shows a warning title with an exclamation icon and 2 an error title with a
        /// hand icon. Any other value, including the default 0, shows a notice title with the
        /// asterisk icon. Only the exception's Message is displayed.
        /// </summary>
        public static void ShowExceptionMsg(Exception ex, int iSeverity = 0)
        {
            string sTitle = string.Empty;
            System.Windows.Forms.MessageBoxIcon iIcon = System.Windows.Forms.MessageBoxIcon.Asterisk;
            switch (iSeverity)
            {
                case 1:
                    sTitle = "警告";
                    iIcon = System.Windows.Forms.MessageBoxIcon.Exclamation;
                    break;

                case 2:
                    sTitle = "错误";
                    iIcon = System.Windows.Forms.MessageBoxIcon.Hand;
                    break;

                default:
                    sTitle = "提示";
                    iIcon = System.Windows.Forms.MessageBoxIcon.Asterisk;
                    break;
            }
            System.Windows.Forms.MessageBox.Show(ex.Message, sTitle, System.Windows.Forms.MessageBoxButtons.OK, iIcon);
        }

        public static void ShowMessage(string sMsg)
        {
            System.Windows.Forms.MessageBox.Show(sMsg, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// The progress dialog runs on its own thread. ShowDialog gives it a message loop there, so
        /// it keeps painting while the calling thread is busy. The thread lives until the dialog
        /// closes or CloseProgressFrom ends it; a dialog still open from an earlier call is closed
        /// first.
        /// </summary>
        public static void ShowProgressFrom(string sPrompt)
        {
            // Closes any dialog left from an earlier call. The null prompt means no completion
            // text is written to the status bar.
            CloseProgressFrom(null, null);
            m_sThreadProgress = new System.Threading.Thread(() =>
            {
                ProcessingForm frmProg = new ProcessingForm(sPrompt);
                // Published before ShowDialog so CloseProgressFrom can find the form once its
                // handle exists.
                m_frmProgress = frmProg;
                frmProg.ShowDialog();
            });
            m_sThreadProgress.Start();
        }

        /// <summary>
        /// uIDEnableItem is read as a command identifier here, because MF_BYPOSITION is never
        /// included in uEnable.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="EnableMenuItem")]
        public static extern bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);
        [DllImport("user32.dll", EntryPoint="GetSystemMenu")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);
        /// <summary>
        /// Win32 INI write of val under key in section of the given file.
        /// </summary>
        [DllImport("kernel32", EntryPoint="WritePrivateProfileString")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
    }
}

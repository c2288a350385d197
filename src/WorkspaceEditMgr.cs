/*
 * Wraps a block of geodatabase edits in an edit operation for use with a using statement. The
 * constructor falls back to MapHelper.MainWorkspace when no workspace is passed, asks
 * MapHelper.WorkspaceBeginEdit to enter edit mode, records the state it reports and starts an edit
 * operation. Save commits the current operation and opens a new one. Dispose stops or aborts the
 * operation according to AbortEdit and hands the recorded state to MapHelper.WorkspaceStopEdit.
 * When no edit session was begun, the accessors return null and Save and Dispose do nothing.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 工作空间Edit模式管理 
    /// </summary>
    public class WorkspaceEditMgr : IDisposable
    {
        private IWorkspaceEdit m_pWorkEdit;

        private bool m_bAbortEdit;

        /// <summary>
        /// Value reported by WorkspaceBeginEdit and passed unchanged to WorkspaceStopEdit in
        /// Dispose.
        /// </summary>
        private int m_iEditState;

        /// <summary>
        /// 如果指定的工作空间不能编辑或工作空间已经处于Edit模式，则不做任何操作。
        /// </summary>
        /// <param name="pWork">工作空间</param>
        /// <param name="bUndo">设置StopEditOperation是否保存</param>
        public WorkspaceEditMgr(IWorkspace pWork, bool bUndo)
        {
            if (pWork == null)
                pWork = MapHelper.MainWorkspace;

            if (pWork == null)
                return;

            if (MapHelper.WorkspaceBeginEdit(pWork, bUndo, out m_iEditState))
            {
                m_pWorkEdit = pWork as IWorkspaceEdit;
                m_pWorkEdit.StartEditOperation();
            }
        }

        /// <summary>
        /// 获取IworkspaceEdit
        /// </summary>
        public IWorkspaceEdit WorkspaceEdit
        {
            get
            {
                return m_pWorkEdit;
            }
        }

        /// <summary>
        /// 获取IFeatureWorkspace接口
        /// </summary>
        public IFeatureWorkspace FeatureWorkspace
        {
            get
            {
                return m_pWorkEdit as IFeatureWorkspace;
            }
        }

        /// <summary>
        /// 获取IWorkspace接口
        /// </summary>
        public IWorkspace Workspace
        {
            get
            {
                return m_pWorkEdit as IWorkspace;
            }
        }

        /// <summary>
        /// 中断操作编辑
        /// </summary>
        public bool AbortEdit
        {
            get
            {
                return m_bAbortEdit;
            }
            set
            {
                m_bAbortEdit = value;
            }
        }

        public void Save(bool bUndo)
        {
            if (m_pWorkEdit != null)
            {
                m_pWorkEdit.StopEditOperation();
                // Passes 1 or 2 as the state according to bUndo rather than the value recorded at
                // construction, and passes false for abort.
                MapHelper.WorkspaceStopEdit(m_pWorkEdit as IWorkspace, bUndo ? 1 : 2, false);

                // A fresh operation is opened so later edits and the final Dispose still have an
                // operation to stop or abort.
                m_pWorkEdit.StartEditOperation();
            }
        }

        #region IDisposable 成员

        /// <summary>
        /// 如果生成时工作空间不是Edit模式，则在Dispose时会恢复到原模式
        /// </summary>
        public void Dispose()
        {
            if (m_pWorkEdit != null)
            {
                if (m_bAbortEdit)
                    m_pWorkEdit.AbortEditOperation();
                else
                    m_pWorkEdit.StopEditOperation();

                MapHelper.WorkspaceStopEdit(m_pWorkEdit as IWorkspace, m_iEditState, m_bAbortEdit);
            }
        }

        #endregion
    }
}

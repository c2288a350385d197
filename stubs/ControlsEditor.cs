// Stand-in for ArcObjects ESRI.ArcGIS.Controls EngineEditor: edit sessions on the geodatabase stand-in's IWorkspaceEdit.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.Controls
{
    public partial class EngineEditorClass
    {
        private static IWorkspaceEdit Edit { get { IWorkspaceEdit e = s_ws as IWorkspaceEdit; return e != null && e.IsBeingEdited() ? e : null; } }
        /// <summary>
        /// This stub never reports esriEngineStateEditingUnfocused.
        /// </summary>
        public esriEngineEditState EditState { get { return Edit == null ? esriEngineEditState.esriEngineStateNotEditing : esriEngineEditState.esriEngineStateEditing; } }
        public IWorkspace EditWorkspace { get { return Edit == null ? null : s_ws; } }
        public void StartEditing(IWorkspace workspace, IMap map)
        {
            if (Edit != null) throw new InvalidOperationException("An edit session is already started.");
            IWorkspaceEdit e = workspace as IWorkspaceEdit;
            if (e == null) throw new ArgumentException("The workspace cannot be edited.");
            if (!e.IsBeingEdited()) e.StartEditing(true);
            s_ws = workspace; s_map = map; s_target = null;
        }
        public void StopEditing(bool saveChanges)
        {
            IWorkspaceEdit e = Edit;
            if (e != null) e.StopEditing(saveChanges);
            s_ws = null; s_target = null;
        }
        public void StartOperation() { Required().StartEditOperation(); }
        /// <summary>
        /// menuText is ignored here; the Engine editor uses it as the undo and redo label of the
        /// operation.
        /// </summary>
        public void StopOperation(string menuText) { Required().StopEditOperation(); }
        public void AbortOperation() { Required().AbortEditOperation(); }
        private static IWorkspaceEdit Required()
        {
            IWorkspaceEdit e = Edit;
            if (e == null) throw new InvalidOperationException("No edit session is started.");
            return e;
        }
        public bool IsEditable(IFeatureLayer layer)
        {
            IDataset ds = layer == null ? null : layer.FeatureClass as IDataset;
            if (Edit == null || ds == null) return false;
            IWorkspace w = ds.Workspace;
            return ReferenceEquals(w, s_ws) || (w != null && w.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace && string.Equals(w.PathName, s_ws.PathName, StringComparison.OrdinalIgnoreCase) && w.Type == s_ws.Type);
        }
    }
}

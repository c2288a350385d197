// Stand-in for ArcObjects ESRI.ArcGIS.Controls (map, page-layout, TOC and toolbar controls, hook helper, engine editor).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Controls
{
    public interface IMapControl2
    {
        IMap Map { get; set; }
        IActiveView ActiveView { get; }
        int LayerCount { get; }
        void AddLayer(ILayer layer, int toIndex = 0);
        IEnvelope Extent { get; set; }
        void CenterAt(IPoint centerPoint);
        void FlashShape(IGeometry pShape, int nFlashes = 1, int flashInterval = 300, object symbol = null);
        IArray ReadMxMaps(string fileName, object password);
        ITool CurrentTool { get; set; }
        int hWnd { get; }
    }
    public interface IMapControl3 : IMapControl2
    {
        object CustomProperty { get; set; }
    }
    public interface IPageLayoutControl2
    {
        IActiveView ActiveView { get; }
        IPageLayout PageLayout { get; }
        object CustomProperty { get; set; }
        ITool CurrentTool { get; set; }
        int hWnd { get; }
    }
    public interface ITOCControl
    {
        object Buddy { get; }
        void SetBuddyControl(object pBuddyControl);
        IActiveView ActiveView { get; }
        object CustomProperty { get; set; }
        void Update();
    }
    public interface IToolbarControl
    {
        object Buddy { get; }
        void SetBuddyControl(object pBuddyControl);
        object CustomProperty { get; set; }
        ITool CurrentTool { get; set; }
        int Count { get; }
        int AddItem(object item);
        IToolbarItem GetItem(int index);
    }
    public interface IToolbarItem
    {
        ICommand Command { get; }
        object CustomProperty { get; set; }
    }
    public interface IHookHelper
    {
        object Hook { get; set; }
        IActiveView ActiveView { get; }
        IMap FocusMap { get; }
        IPageLayout PageLayout { get; }
    }

    public class MapControlClass : IMapControl3, IMxdContents
    {
        private MapClass m_map;
        private ITool m_tool;
        private System.Windows.Forms.Control m_host;
        public MapControlClass() { Map = new MapClass(); }
        internal System.Windows.Forms.Control Host { set { m_host = value; m_map.Screen.Owner = value; } }
        public IMap Map
        {
            get { return m_map; }
            set { m_map = value as MapClass ?? new MapClass(); m_map.Screen.Owner = m_host; }
        }
        public IActiveView ActiveView { get { return m_map; } }
        public int LayerCount { get { return m_map.LayerCount; } }
        public void AddLayer(ILayer layer, int toIndex = 0) { m_map.Insert(layer, toIndex); }
        public IEnvelope Extent { get { return m_map.Extent; } set { m_map.Extent = value; } }
        public void CenterAt(IPoint centerPoint)
        {
            IEnvelope e = Extent;
            if (e == null || e.IsEmpty) { e = new EnvelopeClass(); e.PutCoords(centerPoint.X, centerPoint.Y, centerPoint.X, centerPoint.Y); }
            else e = (IEnvelope)((IClone)e).Clone();
            e.CenterAt(centerPoint);
            Extent = e;
        }
        /// <summary>
        /// FlashShape does nothing in this stub, whereas the ArcGIS Engine map control flashes the
        /// geometry on the display.
        /// </summary>
        public void FlashShape(IGeometry pShape, int nFlashes = 1, int flashInterval = 300, object symbol = null) { }
        /// <summary>
        /// The password argument is ignored here; the Engine control uses it to open
        /// password-protected map documents.
        /// </summary>
        public IArray ReadMxMaps(string fileName, object password)
        {
            IMapDocument doc = new MapDocumentClass();
            doc.Open(fileName);
            IArray a = new ArrayClass();
            for (int i = 0; i < doc.MapCount; i++) a.Add(doc.get_Map(i));
            return a;
        }
        public ITool CurrentTool { get { return m_tool; } set { if (m_tool != null && !ReferenceEquals(m_tool, value)) m_tool.Deactivate(); m_tool = value; } }
        public int hWnd { get { return m_map.ScreenDisplay.hWnd; } }
        public object CustomProperty { get; set; }
    }
    public class PageLayoutControlClass : IPageLayoutControl2, IMxdContents
    {
        private readonly PageLayoutClass m_page = new PageLayoutClass();
        internal System.Windows.Forms.Control Host { set { m_page.Screen.Owner = value; } }
        public IActiveView ActiveView { get { return m_page; } }
        public IPageLayout PageLayout { get { return m_page; } }
        public IMap Map { get { return m_page.FocusMap; } }
        public object CustomProperty { get; set; }
        /// <summary>
        /// Setting the tool here does not call Deactivate on the previous one, unlike this stub's
        /// map control and the Engine controls.
        /// </summary>
        public ITool CurrentTool { get; set; }
        public int hWnd { get { return m_page.ScreenDisplay.hWnd; } }
    }
    public class AxMapControl : System.Windows.Forms.Control
    {
        private readonly MapControlClass m_ctrl = new MapControlClass();
        public AxMapControl() { m_ctrl.Host = this; }
        public object Object { get { return m_ctrl; } }
    }
    public class AxPageLayoutControl : System.Windows.Forms.Control
    {
        private readonly PageLayoutControlClass m_ctrl = new PageLayoutControlClass();
        public AxPageLayoutControl() { m_ctrl.Host = this; }
        public object Object { get { return m_ctrl; } }
    }
    public class TOCControlClass : ITOCControl
    {
        public object Buddy { get; private set; }
        public void SetBuddyControl(object pBuddyControl) { Buddy = pBuddyControl; }
        public IActiveView ActiveView { get { return HookHelperClass.ViewOf(Buddy); } }
        public object CustomProperty { get; set; }
        public int UpdateCount { get; private set; }
        /// <summary>
        /// Update only counts calls in this stub, while the Engine TOC control rebuilds the layer
        /// tree it shows.
        /// </summary>
        public void Update() { UpdateCount++; }
    }
    public class ToolbarItemClass : IToolbarItem
    {
        public ICommand Command { get; internal set; }
        public object CustomProperty { get; set; }
    }
    public class ToolbarControlClass : IToolbarControl
    {
        private readonly List<IToolbarItem> m_items = new List<IToolbarItem>();
        private ITool m_tool;
        public object Buddy { get; private set; }
        public void SetBuddyControl(object pBuddyControl) { Buddy = pBuddyControl; }
        public object CustomProperty { get; set; }
        public ITool CurrentTool
        {
            get { return Buddy is IMapControl2 ? ((IMapControl2)Buddy).CurrentTool : Buddy is IPageLayoutControl2 ? ((IPageLayoutControl2)Buddy).CurrentTool : m_tool; }
            set
            {
                if (Buddy is IMapControl2) ((IMapControl2)Buddy).CurrentTool = value;
                else if (Buddy is IPageLayoutControl2) ((IPageLayoutControl2)Buddy).CurrentTool = value;
                else m_tool = value;
            }
        }
        public int Count { get { return m_items.Count; } }
        /// <summary>
        /// Only an ICommand instance or a Type that Activator can create is accepted here, and
        /// anything else throws ArgumentException; the Engine toolbar's AddItem also takes ProgID
        /// strings and UIDs, plus index, subtype, group and style arguments.
        /// </summary>
        public int AddItem(object item)
        {
            ICommand cmd = item as ICommand;
            if (cmd == null && item is Type) cmd = Activator.CreateInstance((Type)item) as ICommand;
            if (cmd == null) throw new ArgumentException("Not a command: " + item);
            cmd.OnCreate(this);
            m_items.Add(new ToolbarItemClass { Command = cmd });
            return m_items.Count - 1;
        }
        public IToolbarItem GetItem(int index) { return m_items[index]; }
    }
    public class HookHelperClass : IHookHelper
    {
        public object Hook { get; set; }
        internal static IActiveView ViewOf(object hook)
        {
            if (hook is IHookHelper) return ((IHookHelper)hook).ActiveView;
            if (hook is IMapControl2) return ((IMapControl2)hook).ActiveView;
            if (hook is IPageLayoutControl2) return ((IPageLayoutControl2)hook).ActiveView;
            if (hook is IToolbarControl) return ViewOf(((IToolbarControl)hook).Buddy);
            if (hook is ITOCControl) return ViewOf(((ITOCControl)hook).Buddy);
            return hook as IActiveView;
        }
        public IActiveView ActiveView { get { return ViewOf(Hook); } }
        public IMap FocusMap { get { IActiveView v = ActiveView; return v == null ? null : v.FocusMap; } }
        public IPageLayout PageLayout { get { return ActiveView as IPageLayout; } }
    }

    public enum esriEngineEditState { esriEngineStateNotEditing = 0, esriEngineStateEditing = 1, esriEngineStateEditingUnfocused = 2 }
    public interface IEngineEditor
    {
        esriEngineEditState EditState { get; }
        IWorkspace EditWorkspace { get; }
        IMap Map { get; set; }
        void StartEditing(IWorkspace workspace, IMap map);
        void StopEditing(bool saveChanges);
        void StartOperation();
        void StopOperation(string menuText);
        void AbortOperation();
    }
    public interface IEngineEditLayers
    {
        IFeatureLayer TargetLayer { get; }
        void SetTargetLayer(IFeatureLayer layer, int subtype);
        bool IsEditable(IFeatureLayer layer);
    }
    public partial class EngineEditorClass : IEngineEditor, IEngineEditLayers
    {
        private static IWorkspace s_ws;
        private static IMap s_map;
        private static IFeatureLayer s_target;
        public IMap Map { get { return s_map; } set { s_map = value; } }
        public IFeatureLayer TargetLayer { get { return s_target; } }
        /// <summary>
        /// The subtype argument is ignored in this stub, while the Engine editor also records the
        /// target subtype.
        /// </summary>
        public void SetTargetLayer(IFeatureLayer layer, int subtype) { s_target = layer; }
    }
}

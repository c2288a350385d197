// Stand-in for ArcObjects ESRI.ArcGIS.Carto (maps, layers, elements, renderers, map documents).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        double MinimumScale { get; set; }
        double MaximumScale { get; set; }
        ISpatialReference SpatialReference { get; set; }
        bool Valid { get; }
    }
    public interface ILayerGeneralProperties
    {
        string LayerDescription { get; set; }
    }
    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
    }
    public interface IGroupLayer : ILayer
    {
        bool Expanded { get; set; }
        void Add(ILayer layer);
        void Delete(ILayer layer);
        void Clear();
    }
    public interface IDataLayer
    {
        IName DataSourceName { get; set; }
    }
    [Guid("40A9E885-5533-11d0-98BE-00805F7CED21")]
    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool Selectable { get; set; }
    }
    public interface IGeoFeatureLayer : IFeatureLayer
    {
        IFeatureRenderer Renderer { get; set; }
        IAnnotateLayerPropertiesCollection AnnotationProperties { get; set; }
        bool DisplayAnnotation { get; set; }
        IFeatureClass DisplayFeatureClass { get; }
    }
    public interface IFeatureLayerDefinition
    {
        string DefinitionExpression { get; set; }
    }
    public interface IRasterLayer : ILayer
    {
        string FilePath { get; }
        void CreateFromDataset(IRasterDataset rasterDataset);
    }
    public interface ITopologyLayer
    {
        ITopology Topology { get; set; }
    }
    public interface IGdbRasterCatalogLayer
    {
        void Setup(ITable pTable);
    }
    public interface IAnnotationLayer
    {
    }
    public interface IAnnotationLayerFactory
    {
        IAnnotationLayer OpenAnnotationLayer(IFeatureWorkspace pFWS, IFeatureDataset pFDS, string annoLayerName);
    }
    public interface IEnumLayer
    {
        ILayer Next();
        void Reset();
    }
    public interface ISelection
    {
    }

    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
        IMap FocusMap { get; }
        IGraphicsContainer GraphicsContainer { get; }
        IScreenDisplay ScreenDisplay { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }
    public interface IMap
    {
        string Name { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
        IEnumLayer get_Layers(UID uid = null, bool recursive = true);
        void AddLayer(ILayer layer);
        void MoveLayer(ILayer layer, int toIndex);
        void DeleteLayer(ILayer layer);
        void ClearLayers();
        ISelection FeatureSelection { get; set; }
        int SelectionCount { get; }
        void SelectFeature(ILayer layer, IFeature feature);
        void ClearSelection();
        double MapScale { get; set; }
        ISpatialReference SpatialReference { get; set; }
        bool SpatialReferenceLocked { get; set; }
    }
    public interface IPageLayout
    {
    }
    public interface IMxdContents
    {
        IMap Map { get; }
    }
    public interface IGraphicsContainer
    {
        void AddElement(IElement element, int zorder);
        void DeleteElement(IElement element);
        void UpdateElement(IElement element);
        void DeleteAllElements();
        void Reset();
        IElement Next();
    }
    public interface IElement
    {
        IGeometry Geometry { get; set; }
    }
    public interface ITextElement
    {
        ITextSymbol Symbol { get; set; }
        string Text { get; set; }
    }
    public interface IMarkerElement
    {
        IMarkerSymbol Symbol { get; set; }
    }
    public interface ILineElement
    {
        ILineSymbol Symbol { get; set; }
    }
    public interface IFillShapeElement
    {
        IFillSymbol Symbol { get; set; }
    }

    public interface ILegendInfo
    {
        int LegendGroupCount { get; }
        ILegendGroup get_LegendGroup(int index);
    }
    public interface ILegendGroup
    {
        string Heading { get; set; }
        int ClassCount { get; }
        ILegendClass get_Class(int index);
        void AddClass(ILegendClass legendClass);
    }
    public interface ILegendClass
    {
        string Label { get; set; }
        string Description { get; set; }
        ISymbol Symbol { get; set; }
    }
    public interface IFeatureRenderer
    {
    }
    public interface ISimpleRenderer
    {
        ISymbol Symbol { get; set; }
        string Label { get; set; }
        string Description { get; set; }
    }
    public interface IClassBreaksRenderer
    {
        string Field { get; set; }
        int BreakCount { get; set; }
        double get_Break(int index);
        void set_Break(int index, double value);
        ISymbol get_Symbol(int index);
        void set_Symbol(int index, ISymbol symbol);
        string get_Label(int index);
        void set_Label(int index, string label);
    }
    public interface IUniqueValueRenderer
    {
        int FieldCount { get; set; }
        string get_Field(int index);
        void set_Field(int index, string field);
        int ValueCount { get; }
        string get_Value(int index);
        void AddValue(string value, string heading, ISymbol symbol);
        ISymbol get_Symbol(string value);
        void set_Symbol(string value, ISymbol symbol);
        string get_Label(string value);
        void set_Label(string value, string label);
    }

    public interface IAnnotateLayerProperties
    {
        string Class { get; set; }
        esriLabelWhichFeatures LabelWhichFeatures { get; set; }
    }
    public interface IAnnotationExpressionEngine
    {
        string Name { get; }
        string AppendCode { get; }
    }
    public interface ILabelEngineLayerProperties
    {
        string Expression { get; set; }
        bool IsExpressionSimple { get; set; }
        IAnnotationExpressionEngine ExpressionParser { get; set; }
        ITextSymbol Symbol { get; set; }
        IBasicOverposterLayerProperties BasicOverposterLayerProperties { get; set; }
    }
    public interface IBasicOverposterLayerProperties
    {
        esriBasicNumLabelsOption NumLabelsOption { get; set; }
    }
    public interface IOverposterLayerProperties2
    {
        bool TagUnplaced { get; set; }
    }
    public interface IAnnotateLayerPropertiesCollection
    {
        int Count { get; }
        void Add(IAnnotateLayerProperties item);
        void Clear();
        void QueryItem(int index, out IAnnotateLayerProperties item, out IElementCollection placedElements, out IElementCollection unplacedElements);
    }
    public interface IElementCollection
    {
    }
    public interface IMapDocument
    {
        string DocumentFilename { get; }
        int MapCount { get; }
        IMap get_Map(int index);
        void New(string sDocument);
        void Open(string sDocument, string sPassword = "");
        void ReplaceContents(IMxdContents pObject);
        void Save(bool bUseRelativePaths = true, bool bCreateThumnbail = true);
        void SaveAs(string sDocument, bool bUseRelativePaths = true, bool bCreateThumnbail = true);
        void Close();
    }

    public class AnnotationVBScriptEngineClass : IAnnotationExpressionEngine
    {
        public string Name { get { return "VBScript"; } }
        public string AppendCode { get { return "&"; } }
    }
    public class BasicOverposterLayerPropertiesClass : IBasicOverposterLayerProperties, IOverposterLayerProperties2, IClone
    {
        public esriBasicNumLabelsOption NumLabelsOption { get; set; } = esriBasicNumLabelsOption.esriOneLabelPerName;
        public bool TagUnplaced { get; set; } = true;
        public IClone Clone() { return (IClone)MemberwiseClone(); }
    }
    public class LabelEngineLayerPropertiesClass : IAnnotateLayerProperties, ILabelEngineLayerProperties, IClone
    {
        public string Class { get; set; } = "Default";
        public esriLabelWhichFeatures LabelWhichFeatures { get; set; }
        public string Expression { get; set; } = string.Empty;
        public bool IsExpressionSimple { get; set; } = true;
        public IAnnotationExpressionEngine ExpressionParser { get; set; } = new AnnotationVBScriptEngineClass();
        public ITextSymbol Symbol { get; set; } = new TextSymbolClass();
        public IBasicOverposterLayerProperties BasicOverposterLayerProperties { get; set; } = new BasicOverposterLayerPropertiesClass();
        public IClone Clone()
        {
            LabelEngineLayerPropertiesClass c = (LabelEngineLayerPropertiesClass)MemberwiseClone();
            c.Symbol = SymbolBase.Copy(Symbol); c.BasicOverposterLayerProperties = SymbolBase.Copy(BasicOverposterLayerProperties);
            return c;
        }
    }
    public class AnnotateLayerPropertiesCollectionClass : IAnnotateLayerPropertiesCollection, IClone
    {
        private List<IAnnotateLayerProperties> m_items = new List<IAnnotateLayerProperties>();
        public int Count { get { return m_items.Count; } }
        public void Add(IAnnotateLayerProperties item) { m_items.Add(item); }
        public void Clear() { m_items.Clear(); }
        public void QueryItem(int index, out IAnnotateLayerProperties item, out IElementCollection placedElements, out IElementCollection unplacedElements)
        {
            if (index == m_items.Count && index == 0) m_items.Add(new LabelEngineLayerPropertiesClass());
            item = m_items[index]; placedElements = null; unplacedElements = null;
        }
        public IClone Clone()
        {
            AnnotateLayerPropertiesCollectionClass c = new AnnotateLayerPropertiesCollectionClass();
            foreach (IAnnotateLayerProperties p in m_items) c.m_items.Add(SymbolBase.Copy(p));
            return c;
        }
    }

    public class LegendClassClass : ILegendClass, IClone
    {
        internal string Key;
        public string Label { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public ISymbol Symbol { get; set; }
        public IClone Clone() { LegendClassClass c = (LegendClassClass)MemberwiseClone(); c.Symbol = SymbolBase.Copy(Symbol); return c; }
    }
    public class LegendGroupClass : ILegendGroup, IClone
    {
        internal List<ILegendClass> Classes = new List<ILegendClass>();
        public string Heading { get; set; } = string.Empty;
        public int ClassCount { get { return Classes.Count; } }
        public ILegendClass get_Class(int index) { return Classes[index]; }
        public void AddClass(ILegendClass legendClass) { Classes.Add(legendClass); }
        public IClone Clone()
        {
            LegendGroupClass g = new LegendGroupClass { Heading = Heading };
            foreach (ILegendClass c in Classes) g.Classes.Add(SymbolBase.Copy(c));
            return g;
        }
    }
    public abstract class RendererBase : IFeatureRenderer, ILegendInfo, IClone
    {
        protected List<LegendGroupClass> Groups = new List<LegendGroupClass>();
        public int LegendGroupCount { get { return Groups.Count; } }
        public ILegendGroup get_LegendGroup(int index) { return Groups[index]; }
        public virtual IClone Clone()
        {
            RendererBase r = (RendererBase)MemberwiseClone();
            r.Groups = Groups.ConvertAll(g => (LegendGroupClass)g.Clone());
            return r;
        }
        protected LegendClassClass Cls(int g, int i) { return (LegendClassClass)Groups[g].Classes[i]; }
    }
    public class SimpleRendererClass : RendererBase, ISimpleRenderer
    {
        public SimpleRendererClass() { Groups.Add(new LegendGroupClass()); Groups[0].AddClass(new LegendClassClass()); }
        public ISymbol Symbol { get { return Cls(0, 0).Symbol; } set { Cls(0, 0).Symbol = value; } }
        public string Label { get { return Cls(0, 0).Label; } set { Cls(0, 0).Label = value; } }
        public string Description { get { return Cls(0, 0).Description; } set { Cls(0, 0).Description = value; } }
    }
    public class ClassBreaksRendererClass : RendererBase, IClassBreaksRenderer
    {
        private List<double> m_breaks = new List<double>();
        public ClassBreaksRendererClass() { Groups.Add(new LegendGroupClass()); }
        public string Field { get { return Groups[0].Heading; } set { Groups[0].Heading = value; } }
        public int BreakCount
        {
            get { return m_breaks.Count; }
            set
            {
                while (m_breaks.Count < value) { m_breaks.Add(0); Groups[0].AddClass(new LegendClassClass()); }
                while (m_breaks.Count > value) { m_breaks.RemoveAt(value); Groups[0].Classes.RemoveAt(value); }
            }
        }
        public double get_Break(int index) { return m_breaks[index]; }
        public void set_Break(int index, double value) { m_breaks[index] = value; }
        public ISymbol get_Symbol(int index) { return Cls(0, index).Symbol; }
        public void set_Symbol(int index, ISymbol symbol) { Cls(0, index).Symbol = symbol; }
        public string get_Label(int index) { return Cls(0, index).Label; }
        public void set_Label(int index, string label) { Cls(0, index).Label = label; }
        public override IClone Clone() { ClassBreaksRendererClass r = (ClassBreaksRendererClass)base.Clone(); r.m_breaks = new List<double>(m_breaks); return r; }
    }
    public class UniqueValueRendererClass : RendererBase, IUniqueValueRenderer
    {
        private List<string> m_fields = new List<string> { string.Empty };
        private List<string> m_values = new List<string>();
        public int FieldCount { get { return m_fields.Count; } set { while (m_fields.Count < value) m_fields.Add(string.Empty); if (value < m_fields.Count) m_fields.RemoveRange(value, m_fields.Count - value); } }
        public string get_Field(int index) { return m_fields[index]; }
        public void set_Field(int index, string field) { m_fields[index] = field; }
        public int ValueCount { get { return m_values.Count; } }
        public string get_Value(int index) { return m_values[index]; }
        public void AddValue(string value, string heading, ISymbol symbol)
        {
            LegendGroupClass g = Groups.Find(x => x.Heading == (heading ?? string.Empty));
            if (g == null) { g = new LegendGroupClass { Heading = heading ?? string.Empty }; Groups.Add(g); }
            g.AddClass(new LegendClassClass { Label = value, Symbol = symbol, Key = value });
            m_values.Add(value);
        }
        private LegendClassClass Find(string value)
        {
            foreach (LegendGroupClass g in Groups)
                foreach (LegendClassClass c in g.Classes) if (c.Key == value) return c;
            throw new ArgumentException("No such value: " + value);
        }
        public ISymbol get_Symbol(string value) { return Find(value).Symbol; }
        public void set_Symbol(string value, ISymbol symbol) { Find(value).Symbol = symbol; }
        public string get_Label(string value) { return Find(value).Label; }
        public void set_Label(string value, string label) { Find(value).Label = label; }
        public override IClone Clone()
        {
            UniqueValueRendererClass r = (UniqueValueRendererClass)base.Clone();
            r.m_fields = new List<string>(m_fields); r.m_values = new List<string>(m_values);
            return r;
        }
    }

    public abstract class ElementBase : IElement
    {
        public IGeometry Geometry { get; set; }
    }
    public class MarkerElementClass : ElementBase, IMarkerElement
    {
        public IMarkerSymbol Symbol { get; set; } = new SimpleMarkerSymbolClass();
    }
    public class LineElementClass : ElementBase, ILineElement
    {
        public ILineSymbol Symbol { get; set; } = new SimpleLineSymbolClass();
    }
    public class PolygonElementClass : ElementBase, IFillShapeElement
    {
        public IFillSymbol Symbol { get; set; } = new SimpleFillSymbolClass();
    }
    public class TextElementClass : ElementBase, ITextElement
    {
        public ITextSymbol Symbol { get; set; } = new TextSymbolClass();
        public string Text { get; set; } = string.Empty;
    }

    public abstract class ViewBase : IActiveView, IGraphicsContainer
    {
        internal List<IElement> Elements = new List<IElement>();
        private int m_next;
        internal ScreenDisplayClass Screen = new ScreenDisplayClass();
        public int RefreshCount { get; private set; }
        public virtual IEnvelope Extent { get { return Screen.VisibleBounds; } set { Screen.VisibleBounds = value; } }
        public abstract IMap FocusMap { get; }
        public IGraphicsContainer GraphicsContainer { get { return this; } }
        public IScreenDisplay ScreenDisplay { get { return Screen; } }
        /// <summary>
        /// Both refresh calls only count themselves in RefreshCount, a member that ArcObjects views
        /// do not have; in ArcObjects they redraw the display.
        /// </summary>
        public void Refresh() { RefreshCount++; }
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) { RefreshCount++; }
        public void AddElement(IElement element, int zorder)
        {
            if (element == null) throw new ArgumentNullException("element");
            Elements.Add(element);
        }
        public void DeleteElement(IElement element) { if (!Elements.Remove(element)) throw new COMException("The element is not in the container."); }
        public void UpdateElement(IElement element) { if (!Elements.Contains(element)) throw new COMException("The element is not in the container."); }
        public void DeleteAllElements() { Elements.Clear(); }
        public void Reset() { m_next = 0; }
        public IElement Next() { return m_next < Elements.Count ? Elements[m_next++] : null; }
    }
    public class PageLayoutClass : ViewBase, IPageLayout
    {
        private IMap m_map = new MapClass();
        public override IMap FocusMap { get { return m_map; } }
    }

    public class MapClass : ViewBase, IMap, IClone
    {
        internal List<ILayer> Layers = new List<ILayer>();
        private MapSelection m_sel = new MapSelection();
        private ISpatialReference m_sr = new UnknownCoordinateSystemClass();
        public string Name { get; set; } = "Layers";
        public override IMap FocusMap { get { return this; } }
        public override IEnvelope Extent
        {
            get
            {
                if (Screen.VisibleBounds != null) return Screen.VisibleBounds;
                IEnvelope full = new EnvelopeClass();
                IEnumLayer all = get_Layers(null, true);
                for (ILayer l = all.Next(); l != null; l = all.Next())
                {
                    IGeoDataset g = l as IGeoDataset;
                    IEnvelope e = g == null ? null : g.Extent;
                    if (e != null && !e.IsEmpty) { if (full.IsEmpty) full.PutCoords(e.XMin, e.YMin, e.XMax, e.YMax); else full.Union(e); }
                }
                full.SpatialReference = m_sr;
                return full;
            }
            set { Screen.VisibleBounds = value; }
        }
        public int LayerCount { get { return Layers.Count; } }
        public ILayer get_Layer(int index) { return Layers[index]; }
        /// <summary>
        /// The UID is matched against interface GUIDs in this assembly, where only IFeatureLayer
        /// has an explicit Guid. A UID for another layer interface, such as IGeoFeatureLayer,
        /// therefore throws ArgumentException in this stub, while ArcObjects returns the layers
        /// that implement it.
        /// </summary>
        public IEnumLayer get_Layers(UID uid = null, bool recursive = true)
        {
            Type want = null;
            if (uid != null && uid.Value != null)
            {
                Guid g = new Guid(uid.Value.ToString());
                want = Array.Find(typeof(ILayer).Assembly.GetTypes(), t => t.IsInterface && t.GUID == g);
                if (want == null) throw new ArgumentException("Unknown layer interface " + uid.Value);
            }
            List<ILayer> found = new List<ILayer>();
            Collect(Layers, want, recursive, found);
            return new EnumLayer(found);
        }
        private static void Collect(IEnumerable<ILayer> layers, Type want, bool recursive, List<ILayer> found)
        {
            foreach (ILayer l in layers)
            {
                if (want == null || want.IsInstanceOfType(l)) found.Add(l);
                GroupLayerClass g = l as GroupLayerClass;
                if (recursive && g != null) Collect(g.Children, want, true, found);
            }
        }
        public void AddLayer(ILayer layer) { Insert(layer, 0); }
        internal void Insert(ILayer layer, int index)
        {
            if (layer == null) throw new ArgumentNullException("layer");
            if (Layers.Count == 0 && m_sr is IUnknownCoordinateSystem && !SpatialReferenceLocked)
            {
                ISpatialReference sr = layer.SpatialReference;
                if (sr != null) m_sr = sr;
            }
            Layers.Insert(Math.Max(0, Math.Min(index, Layers.Count)), layer);
        }
        public void MoveLayer(ILayer layer, int toIndex)
        {
            if (!Layers.Remove(layer)) throw new ArgumentException("The layer is not in the map.");
            Layers.Insert(Math.Max(0, Math.Min(toIndex, Layers.Count)), layer);
        }
        public void DeleteLayer(ILayer layer) { Layers.Remove(layer); }
        public void ClearLayers() { Layers.Clear(); m_sel.Items.Clear(); }
        public ISelection FeatureSelection { get { m_sel.Reset(); return m_sel; } set { m_sel = value as MapSelection ?? new MapSelection(); } }
        public int SelectionCount { get { return m_sel.Items.Count; } }
        /// <summary>
        /// The layer argument is ignored here, and the feature only joins one map-wide list.
        /// ArcObjects selects the feature within that layer.
        /// </summary>
        public void SelectFeature(ILayer layer, IFeature feature) { if (feature != null && !m_sel.Items.Contains(feature)) m_sel.Items.Add(feature); }
        public void ClearSelection() { m_sel.Items.Clear(); }
        /// <summary>
        /// In this stub MapScale is a plain stored number that is not tied to Extent. In
        /// ArcObjects, setting it changes the visible extent.
        /// </summary>
        public double MapScale { get; set; }
        public bool SpatialReferenceLocked { get; set; }
        public ISpatialReference SpatialReference { get { return m_sr; } set { if (!SpatialReferenceLocked) m_sr = value; } }
        public IClone Clone()
        {
            MapClass m = new MapClass { Name = Name, MapScale = MapScale, m_sr = m_sr, SpatialReferenceLocked = SpatialReferenceLocked };
            m.Screen.VisibleBounds = SymbolBase.Copy(Screen.VisibleBounds);
            foreach (ILayer l in Layers) m.Layers.Add(SymbolBase.Copy(l));
            m.Elements.AddRange(Elements);
            return m;
        }
    }
    internal class MapSelection : ISelection, IEnumFeature
    {
        internal List<IFeature> Items = new List<IFeature>();
        private int m_pos;
        public IFeature Next() { return m_pos < Items.Count ? Items[m_pos++] : null; }
        public void Reset() { m_pos = 0; }
    }
    internal class EnumLayer : IEnumLayer
    {
        private readonly List<ILayer> m_items;
        private int m_pos;
        public EnumLayer(List<ILayer> items) { m_items = items; }
        public ILayer Next() { return m_pos < m_items.Count ? m_items[m_pos++] : null; }
        public void Reset() { m_pos = 0; }
    }

    public abstract class LayerBase : ILayer, ILayerGeneralProperties, IClone
    {
        public string Name { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public double MinimumScale { get; set; }
        public double MaximumScale { get; set; }
        public virtual ISpatialReference SpatialReference { get; set; }
        public virtual bool Valid { get { return true; } }
        public string LayerDescription { get; set; } = string.Empty;
        public virtual IClone Clone() { return (IClone)MemberwiseClone(); }
    }
    public class GroupLayerClass : LayerBase, IGroupLayer, ICompositeLayer
    {
        internal List<ILayer> Children = new List<ILayer>();
        public bool Expanded { get; set; }
        public int Count { get { return Children.Count; } }
        public ILayer get_Layer(int index) { return Children[index]; }
        public void Add(ILayer layer) { if (layer == null) throw new ArgumentNullException("layer"); Children.Add(layer); }
        public void Delete(ILayer layer) { Children.Remove(layer); }
        public void Clear() { Children.Clear(); }
        public override IClone Clone()
        {
            GroupLayerClass g = (GroupLayerClass)base.Clone();
            g.Children = Children.ConvertAll(l => SymbolBase.Copy(l));
            return g;
        }
    }
    public class FeatureLayerClass : DataLayerBase, IGeoFeatureLayer, IFeatureLayerDefinition
    {
        public IFeatureClass FeatureClass
        {
            get { return Data as IFeatureClass; }
            set { Data = value; if (Renderer == null && value != null) Renderer = DefaultRenderer(value); }
        }
        protected override void Attach(object data) { FeatureClass = data as IFeatureClass; }
        public bool Selectable { get; set; } = true;
        public string DefinitionExpression { get; set; } = string.Empty;
        public IFeatureRenderer Renderer { get; set; }
        public IAnnotateLayerPropertiesCollection AnnotationProperties { get; set; } = new AnnotateLayerPropertiesCollectionClass();
        public bool DisplayAnnotation { get; set; }
        public IFeatureClass DisplayFeatureClass { get { return FeatureClass; } }
        public override IClone Clone()
        {
            FeatureLayerClass l = (FeatureLayerClass)base.Clone();
            l.Renderer = SymbolBase.Copy(Renderer); l.AnnotationProperties = SymbolBase.Copy(AnnotationProperties);
            return l;
        }
    }
    public class AnnotationLayerClass : FeatureLayerClass, IAnnotationLayer
    {
    }
    public class FDOGraphicsLayerFactoryClass : IAnnotationLayerFactory
    {
        public IAnnotationLayer OpenAnnotationLayer(IFeatureWorkspace pFWS, IFeatureDataset pFDS, string annoLayerName)
        {
            AnnotationLayerClass l = new AnnotationLayerClass();
            l.FeatureClass = pFWS.OpenFeatureClass(annoLayerName);
            l.Name = annoLayerName;
            return l;
        }
    }
    public class RasterLayerClass : DataLayerBase, IRasterLayer
    {
        public void CreateFromDataset(IRasterDataset rasterDataset) { Data = rasterDataset; }
    }
    public class GdbRasterCatalogLayerClass : DataLayerBase, IGdbRasterCatalogLayer
    {
        public void Setup(ITable pTable) { Data = pTable; }
    }
    public class TopologyLayerClass : DataLayerBase, ITopologyLayer
    {
        public ITopology Topology { get { return Data as ITopology; } set { Data = value; } }
    }

    public enum esriViewDrawPhase { esriViewNone=0, esriViewBackground=1, esriViewGeography=2, esriViewGeoSelection=4, esriViewGraphics=8, esriViewGraphicSelection=16, esriViewForeground=32 }
    public enum esriLabelWhichFeatures { esriAllFeatures, esriVisibleFeatures, esriSelectedFeatures, esriUnselectedFeatures }
    public enum esriBasicNumLabelsOption { esriNoLabelRestrictions, esriOneLabelPerName, esriOneLabelPerPart, esriOneLabelPerShape }
}

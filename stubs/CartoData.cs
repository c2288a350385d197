// Stand-in for ArcObjects ESRI.ArcGIS.Carto: how layers reach their data, and map document files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.Carto
{
    public abstract class DataLayerBase : LayerBase, IDataLayer, IDataset, IGeoDataset
    {
        protected object Data;
        private IName m_name;
        public override bool Valid { get { return Data != null; } }
        private IDataset Ds { get { return Data as IDataset; } }
        public IName DataSourceName
        {
            get { return Ds != null ? Ds.FullName : m_name; }
            set { m_name = value; try { object o = value == null ? null : value.Open(); if (o != null) Attach(o); } catch (Exception) { } }
        }
        protected virtual void Attach(object data) { Data = data; }
        public override ISpatialReference SpatialReference
        {
            get { IGeoDataset g = Data as IGeoDataset; return base.SpatialReference ?? (g == null ? null : g.SpatialReference); }
            set { base.SpatialReference = value; }
        }
        public IEnvelope Extent { get { IGeoDataset g = Data as IGeoDataset; return g == null ? null : g.Extent; } }
        public string FilePath { get { return Ds == null ? string.Empty : Path.Combine(Ds.Workspace.PathName, Ds.Name); } }
        string IDataset.Name { get { return Ds == null ? null : Ds.Name; } }
        string IDataset.BrowseName { get { return Ds == null ? null : Ds.BrowseName; } set { Ds.BrowseName = value; } }
        string IDataset.Category { get { return Ds == null ? null : Ds.Category; } }
        esriDatasetType IDataset.Type { get { return Ds == null ? esriDatasetType.esriDTAny : Ds.Type; } }
        IWorkspace IDataset.Workspace { get { return Ds == null ? null : Ds.Workspace; } }
        IName IDataset.FullName { get { return DataSourceName; } }
        IEnumDataset IDataset.Subsets { get { return Ds == null ? null : Ds.Subsets; } }
        bool IDataset.CanDelete() { return Ds != null && Ds.CanDelete(); }
        void IDataset.Delete() { Ds.Delete(); }
        bool IDataset.CanRename() { return Ds != null && Ds.CanRename(); }
        void IDataset.Rename(string name) { Ds.Rename(name); }

        protected static IFeatureRenderer DefaultRenderer(IFeatureClass fc)
        {
            IRgbColor c = new RgbColorClass { Red = 120, Green = 170, Blue = 210 };
            ISymbol s;
            switch (fc.ShapeType)
            {
                case esriGeometryType.esriGeometryPolygon: s = new SimpleFillSymbolClass { Color = c }; break;
                case esriGeometryType.esriGeometryPolyline: case esriGeometryType.esriGeometryLine: s = new SimpleLineSymbolClass { Color = c }; break;
                default: s = new SimpleMarkerSymbolClass { Color = c }; break;
            }
            return new SimpleRendererClass { Symbol = s };
        }
    }

    internal class StoredName : IName, IDatasetName, IWorkspaceName
    {
        public string NameString { get; set; }
        public string Name { get; set; }
        public esriDatasetType DsType;
        public esriDatasetType Type { get { return DsType; } }
        esriWorkspaceType IWorkspaceName.Type { get { return WsType; } }
        public esriWorkspaceType WsType;
        public IWorkspaceName WorkspaceName { get; set; }
        public IEnumDatasetName SubsetNames { get { return null; } }
        public string PathName { get; set; }
        public string WorkspaceFactoryProgID { get; set; }
        public IPropertySet ConnectionProperties { get; set; }
        public IWorkspaceFactory WorkspaceFactory
        {
            get
            {
                System.Type t = string.IsNullOrEmpty(WorkspaceFactoryProgID) ? null : typeof(IWorkspaceFactory).Assembly.GetType(WorkspaceFactoryProgID);
                if (t != null) return (IWorkspaceFactory)Activator.CreateInstance(t);
                string ext = Path.GetExtension(PathName ?? string.Empty).ToLowerInvariant();
                return WsType == esriWorkspaceType.esriRemoteDatabaseWorkspace ? new DataSourcesGDB.SdeWorkspaceFactoryClass()
                    : ext == ".mdb" ? new DataSourcesGDB.AccessWorkspaceFactoryClass()
                    : ext == ".gdb" ? (IWorkspaceFactory)new DataSourcesGDB.FileGDBWorkspaceFactoryClass() : new DataSourcesFile.ShapefileWorkspaceFactoryClass();
            }
        }
        public object Open()
        {
            if (WorkspaceName == null)
                return WsType == esriWorkspaceType.esriRemoteDatabaseWorkspace ? WorkspaceFactory.Open(ConnectionProperties, 0) : WorkspaceFactory.OpenFromFile(PathName, 0);
            IWorkspace ws = (IWorkspace)((IName)WorkspaceName).Open();
            switch (DsType)
            {
                case esriDatasetType.esriDTFeatureClass: return ((IFeatureWorkspace)ws).OpenFeatureClass(Name);
                case esriDatasetType.esriDTTable: return ((IFeatureWorkspace)ws).OpenTable(Name);
                case esriDatasetType.esriDTFeatureDataset: return ((IFeatureWorkspace)ws).OpenFeatureDataset(Name);
                case esriDatasetType.esriDTRasterDataset: return ((IRasterWorkspaceEx)ws).OpenRasterDataset(Name);
                case esriDatasetType.esriDTRasterCatalog: return ((IRasterWorkspaceEx)ws).OpenRasterCatalog(Name);
            }
            IEnumDataset fds = ws.get_Datasets(esriDatasetType.esriDTFeatureDataset);
            for (IDataset d = fds.Next(); d != null; d = fds.Next())
            {
                IEnumDataset subs = d.Subsets;
                for (IDataset s = subs.Next(); s != null; s = subs.Next())
                    if (s.Type == DsType && string.Equals(s.Name, Name, StringComparison.OrdinalIgnoreCase)) return s;
            }
            throw new System.Runtime.InteropServices.COMException("Dataset not found: " + Name);
        }
    }

    public class MapDocumentClass : IMapDocument
    {
        private static readonly string[] s_props = { "SERVER", "INSTANCE", "DATABASE", "USER", "PASSWORD", "VERSION", "AUTHENTICATION_MODE" };
        private List<IMap> m_maps = new List<IMap>();
        public string DocumentFilename { get; private set; }
        public int MapCount { get { return m_maps.Count; } }
        public IMap get_Map(int index) { return m_maps[index]; }
        public void New(string sDocument) { DocumentFilename = Path.GetFullPath(sDocument); m_maps = new List<IMap> { new MapClass() }; }
        public void ReplaceContents(IMxdContents pObject)
        {
            if (pObject == null) throw new ArgumentNullException("pObject");
            m_maps = new List<IMap> { pObject.Map };
        }
        public void SaveAs(string sDocument, bool bUseRelativePaths = true, bool bCreateThumnbail = true) { DocumentFilename = Path.GetFullPath(sDocument); Save(); }
        public void Close() { m_maps = new List<IMap>(); DocumentFilename = null; }

        private static string D(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }
        private static double D(XmlElement e, string a) { double d; return double.TryParse(e.GetAttribute(a), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
        private static bool B(XmlElement e, string a) { return e.GetAttribute(a) == "1"; }
        private static string B(bool b) { return b ? "1" : "0"; }

        public void Save(bool bUseRelativePaths = true, bool bCreateThumnbail = true)
        {
            if (string.IsNullOrEmpty(DocumentFilename)) throw new InvalidOperationException("No document file name.");
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("MapDocument");
            doc.AppendChild(root);
            foreach (IMap map in m_maps)
            {
                XmlElement m = doc.CreateElement("Map");
                m.SetAttribute("name", map.Name);
                m.SetAttribute("scale", D(map.MapScale));
                m.SetAttribute("sr", GeometryConvert.SpatialReferenceToText(map.SpatialReference) ?? string.Empty);
                IEnvelope e = map is ViewBase ? ((ViewBase)map).Screen.VisibleBounds : null;
                if (e != null && !e.IsEmpty) m.SetAttribute("extent", string.Join(" ", D(e.XMin), D(e.YMin), D(e.XMax), D(e.YMax)));
                for (int i = 0; i < map.LayerCount; i++) WriteLayer(m, map.get_Layer(i));
                root.AppendChild(m);
            }
            doc.Save(DocumentFilename);
        }
        private static void WriteLayer(XmlElement parent, ILayer layer)
        {
            string kind = layer is GroupLayerClass ? "Group" : layer is AnnotationLayerClass ? "Annotation" : layer is FeatureLayerClass ? "Feature"
                : layer is RasterLayerClass ? "Raster" : layer is GdbRasterCatalogLayerClass ? "Catalog" : layer is TopologyLayerClass ? "Topology" : null;
            if (kind == null) return;
            XmlElement x = parent.OwnerDocument.CreateElement("Layer");
            parent.AppendChild(x);
            x.SetAttribute("kind", kind);
            x.SetAttribute("name", layer.Name);
            x.SetAttribute("visible", B(layer.Visible));
            x.SetAttribute("minScale", D(layer.MinimumScale));
            x.SetAttribute("maxScale", D(layer.MaximumScale));
            x.SetAttribute("description", ((ILayerGeneralProperties)layer).LayerDescription);
            GroupLayerClass g = layer as GroupLayerClass;
            if (g != null)
            {
                x.SetAttribute("expanded", B(g.Expanded));
                foreach (ILayer c in g.Children) WriteLayer(x, c);
                return;
            }
            FeatureLayerClass f = layer as FeatureLayerClass;
            if (f != null)
            {
                x.SetAttribute("selectable", B(f.Selectable));
                x.SetAttribute("definition", f.DefinitionExpression);
                x.SetAttribute("showLabels", B(f.DisplayAnnotation));
                IAnnotateLayerProperties ap; IElementCollection e1, e2;
                if (f.AnnotationProperties != null && f.AnnotationProperties.Count > 0)
                {
                    f.AnnotationProperties.QueryItem(0, out ap, out e1, out e2);
                    ILabelEngineLayerProperties lp = ap as ILabelEngineLayerProperties;
                    if (lp != null) x.SetAttribute("labels", lp.Expression);
                }
            }
            IDatasetName dn = ((IDataLayer)layer).DataSourceName as IDatasetName;
            IWorkspaceName wn = dn == null ? null : dn.WorkspaceName;
            if (wn == null) return;
            XmlElement d = parent.OwnerDocument.CreateElement("Data");
            x.AppendChild(d);
            d.SetAttribute("name", dn.Name);
            d.SetAttribute("type", dn.Type.ToString());
            d.SetAttribute("workspace", wn.PathName ?? string.Empty);
            d.SetAttribute("workspaceType", wn.Type.ToString());
            IWorkspaceFactory wf = null;
            try { wf = wn.WorkspaceFactory; } catch (Exception) { }
            d.SetAttribute("factory", wf == null ? wn.WorkspaceFactoryProgID : wf.GetType().FullName);
            if (wn.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace || wn.ConnectionProperties == null) return;
            foreach (string p in s_props)
            {
                try
                {
                    object v = wn.ConnectionProperties.GetProperty(p);
                    XmlElement pe = parent.OwnerDocument.CreateElement("Property");
                    pe.SetAttribute("name", p);
                    pe.SetAttribute("value", Convert.ToString(v, CultureInfo.InvariantCulture));
                    d.AppendChild(pe);
                }
                catch (Exception) { }
            }
        }

        public void Open(string sDocument, string sPassword = "")
        {
            string file = Path.GetFullPath(sDocument);
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "MapDocument") throw new InvalidDataException("Not a map document: " + file);
            List<IMap> maps = new List<IMap>();
            foreach (XmlElement m in doc.DocumentElement.SelectNodes("Map"))
            {
                MapClass map = new MapClass { Name = m.GetAttribute("name"), MapScale = D(m, "scale") };
                foreach (XmlElement l in m.SelectNodes("Layer"))
                {
                    ILayer layer = ReadLayer(l);
                    if (layer != null) map.Layers.Add(layer);
                }
                string sr = m.GetAttribute("sr");
                if (sr.Length > 0) map.SpatialReference = GeometryConvert.SpatialReferenceFromText(sr);
                string[] ext = m.GetAttribute("extent").Split(' ');
                if (ext.Length == 4)
                {
                    IEnvelope e = new EnvelopeClass();
                    Func<int, double> p = i => double.Parse(ext[i], CultureInfo.InvariantCulture);
                    e.PutCoords(p(0), p(1), p(2), p(3));
                    e.SpatialReference = map.SpatialReference;
                    map.Extent = e;
                }
                maps.Add(map);
            }
            DocumentFilename = file;
            m_maps = maps;
        }
        private static ILayer ReadLayer(XmlElement x)
        {
            LayerBase layer;
            switch (x.GetAttribute("kind"))
            {
                case "Group": layer = new GroupLayerClass(); break;
                case "Annotation": layer = new AnnotationLayerClass(); break;
                case "Feature": layer = new FeatureLayerClass(); break;
                case "Raster": layer = new RasterLayerClass(); break;
                case "Catalog": layer = new GdbRasterCatalogLayerClass(); break;
                case "Topology": layer = new TopologyLayerClass(); break;
                default: return null;
            }
            layer.Name = x.GetAttribute("name");
            layer.Visible = B(x, "visible");
            layer.MinimumScale = D(x, "minScale");
            layer.MaximumScale = D(x, "maxScale");
            layer.LayerDescription = x.GetAttribute("description");
            GroupLayerClass g = layer as GroupLayerClass;
            if (g != null)
            {
                g.Expanded = B(x, "expanded");
                foreach (XmlElement c in x.SelectNodes("Layer"))
                {
                    ILayer cl = ReadLayer(c);
                    if (cl != null) g.Children.Add(cl);
                }
                return g;
            }
            XmlElement d = x.SelectSingleNode("Data") as XmlElement;
            if (d != null)
            {
                StoredName wn = new StoredName { PathName = d.GetAttribute("workspace"), WorkspaceFactoryProgID = d.GetAttribute("factory") };
                wn.WsType = (esriWorkspaceType)Enum.Parse(typeof(esriWorkspaceType), d.GetAttribute("workspaceType"));
                wn.NameString = wn.PathName;
                XmlNodeList props = d.SelectNodes("Property");
                if (props.Count > 0)
                {
                    wn.ConnectionProperties = new PropertySetClass();
                    foreach (XmlElement p in props) wn.ConnectionProperties.SetProperty(p.GetAttribute("name"), p.GetAttribute("value"));
                }
                StoredName dn = new StoredName { Name = d.GetAttribute("name"), WorkspaceName = wn };
                dn.DsType = (esriDatasetType)Enum.Parse(typeof(esriDatasetType), d.GetAttribute("type"));
                dn.NameString = dn.Name;
                ((DataLayerBase)layer).DataSourceName = dn;
            }
            FeatureLayerClass f = layer as FeatureLayerClass;
            if (f != null)
            {
                f.Selectable = B(x, "selectable");
                f.DefinitionExpression = x.GetAttribute("definition");
                f.DisplayAnnotation = B(x, "showLabels");
                IAnnotateLayerProperties ap; IElementCollection e1, e2;
                f.AnnotationProperties.QueryItem(0, out ap, out e1, out e2);
                ILabelEngineLayerProperties lp = ap as ILabelEngineLayerProperties;
                if (lp != null) lp.Expression = x.GetAttribute("labels");
            }
            return layer;
        }
    }
}

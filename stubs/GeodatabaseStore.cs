// Stand-in for the ArcObjects geodatabase engine: workspaces kept in a System.Data.DataSet saved as a file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    internal enum WsKind { Access, FileGdb, Shapefile, Sde }

    internal class GdbItem
    {
        public string Name, Dataset = string.Empty, Alias, Clsid, ExtClsid;
        public esriDatasetType Type;
        public FieldsClass Fields = new FieldsClass();
        public int NextOid = 1;
        public bool Versioned;
        public esriFeatureType FeatureType = esriFeatureType.esriFTSimple;
        public ISpatialReference SR;
        public int IndexOfType(esriFieldType t) { return Fields.Items.FindIndex(f => f.Type == t); }
    }

    internal static class Gdb
    {
        /// <summary>
        /// Every failure in this stub throws a COMException with this one error code, whatever the
        /// cause. ArcObjects raises different HRESULTs for different errors, so callers that branch
        /// on a specific code only ever see this one.
        /// </summary>
        public static COMException Error(string msg) { return new COMException(msg, unchecked((int)0x80040351)); }
        public static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static string FsPath(string p)
        {
            if (string.IsNullOrEmpty(p)) return p;
            if (Path.DirectorySeparatorChar == '/') p = p.Replace('\\', '/');
            p = Path.GetFullPath(p);
            return p.Length > 1 ? p.TrimEnd('/', '\\') : p;
        }
        public static Type ColumnType(esriFieldType t)
        {
            switch (t)
            {
                case esriFieldType.esriFieldTypeOID: case esriFieldType.esriFieldTypeInteger: return typeof(int);
                case esriFieldType.esriFieldTypeSmallInteger: return typeof(short);
                case esriFieldType.esriFieldTypeSingle: return typeof(float);
                case esriFieldType.esriFieldTypeDouble: return typeof(double);
                case esriFieldType.esriFieldTypeDate: return typeof(DateTime);
                case esriFieldType.esriFieldTypeBlob: return typeof(byte[]);
                default: return typeof(string);
            }
        }
        public static object ToStore(IField f, object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (f.Type)
            {
                case esriFieldType.esriFieldTypeOID: case esriFieldType.esriFieldTypeInteger: return Convert.ToInt32(v, ci);
                case esriFieldType.esriFieldTypeSmallInteger: return Convert.ToInt16(v, ci);
                case esriFieldType.esriFieldTypeSingle: return Convert.ToSingle(v, ci);
                case esriFieldType.esriFieldTypeDouble: return Convert.ToDouble(v, ci);
                case esriFieldType.esriFieldTypeDate: return Convert.ToDateTime(v, ci);
                case esriFieldType.esriFieldTypeGeometry: return v is IGeometry ? (object)GeometryConvert.ToWkt((IGeometry)v) ?? DBNull.Value : v as string ?? (object)DBNull.Value;
                case esriFieldType.esriFieldTypeBlob: return v as byte[] ?? (object)DBNull.Value;
                // A raster field keeps only a string here, whereas in ArcObjects a raster field
                // holds raster data.
                case esriFieldType.esriFieldTypeRaster: return v as string ?? (object)DBNull.Value;
                default: return Convert.ToString(v, ci);
            }
        }
        public static FieldClass CopyOf(IField f)
        {
            FieldClass fc = f as FieldClass;
            if (fc != null) return fc.CopyField();
            return new FieldClass { Name = f.Name, AliasName = f.AliasName, Type = f.Type, Length = f.Length, Precision = f.Precision, Scale = f.Scale, IsNullable = f.IsNullable, Editable = f.Editable, GeometryDef = f.GeometryDef };
        }
        public static bool Test(NetTopologySuite.Geometries.Geometry q, NetTopologySuite.Geometries.Geometry g, esriSpatialRelEnum rel)
        {
            if (q == null) return true;
            if (g == null) return false;
            switch (rel)
            {
                case esriSpatialRelEnum.esriSpatialRelEnvelopeIntersects:
                case esriSpatialRelEnum.esriSpatialRelIndexIntersects: return q.EnvelopeInternal.Intersects(g.EnvelopeInternal);
                case esriSpatialRelEnum.esriSpatialRelTouches: return q.Touches(g);
                case esriSpatialRelEnum.esriSpatialRelOverlaps: return q.Overlaps(g);
                case esriSpatialRelEnum.esriSpatialRelCrosses: return q.Crosses(g);
                case esriSpatialRelEnum.esriSpatialRelWithin: return q.Within(g);
                case esriSpatialRelEnum.esriSpatialRelContains: return q.Contains(g);
                default: return q.Intersects(g);
            }
        }
    }

    internal class GdbWorkspace : IWorkspace, IFeatureWorkspace, IWorkspace2, IWorkspaceEdit, ISQLSyntax, IDataset, IRasterWorkspaceEx, IVersion2, IVersionEdit4, IDatabaseConnectionInfo2
    {
        private static readonly Dictionary<string, GdbWorkspace> s_open = new Dictionary<string, GdbWorkspace>();
        private const string ItemsTable = "GDB_STUB_ITEMS", FieldsTable = "GDB_STUB_FIELDS";
        internal readonly WsKind Kind;
        internal readonly string DataFile;
        private readonly string m_path;
        private readonly IPropertySet m_props;
        internal DataSet Data = new DataSet("Geodatabase");
        internal List<GdbItem> Items = new List<GdbItem>();
        private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string m_stamp;
        private bool m_dirty, m_editing, m_undo, m_hasEdits;
        private DataSet m_sessionSnap, m_opSnap;
        private readonly Stack<DataSet> m_undos = new Stack<DataSet>(), m_redos = new Stack<DataSet>();

        static GdbWorkspace()
        {
            AppDomain.CurrentDomain.ProcessExit += delegate { FlushAll(); };
            AppDomain.CurrentDomain.DomainUnload += delegate { FlushAll(); };
        }
        private static void FlushAll()
        {
            lock (s_open) foreach (GdbWorkspace w in s_open.Values) if (w.m_dirty && !w.m_editing && File.Exists(w.DataFile)) try { w.Save(); } catch (Exception) { }
        }
        private GdbWorkspace(WsKind kind, string dataFile, string path, IPropertySet props)
        {
            Kind = kind; DataFile = dataFile; m_path = path; m_props = props;
        }

        /// <summary>
        /// A file geodatabase or shapefile folder is kept as one XML DataSet file inside that
        /// folder, and other kinds use the given path itself as that file. Native data at that
        /// location is never read, unlike ArcObjects: a folder without this file opens empty, and a
        /// non-XML personal geodatabase file fails in Load.
        /// </summary>
        internal static string DataFileOf(WsKind kind, string fsPath)
        {
            switch (kind)
            {
                case WsKind.FileGdb: return Path.Combine(fsPath, "gdb.stubgdb");
                case WsKind.Shapefile: return Path.Combine(fsPath, "shapefiles.stubgdb");
                default: return fsPath;
            }
        }
        internal static GdbWorkspace Get(WsKind kind, string dataFile, string path, IPropertySet props, bool create)
        {
            lock (s_open)
            {
                GdbWorkspace w;
                if (!s_open.TryGetValue(dataFile, out w))
                {
                    if (props == null) { props = new PropertySetClass(); props.SetProperty("DATABASE", path); }
                    w = new GdbWorkspace(kind, dataFile, path, props);
                    s_open[dataFile] = w;
                    if (!create) w.Load();
                }
                else if (!create) w.Refresh();
                if (create) w.Reset();
                return w;
            }
        }
        private void Reset()
        {
            Data = new DataSet("Geodatabase"); Items = new List<GdbItem>(); m_objects.Clear();
            m_editing = false; m_undos.Clear(); m_redos.Clear();
            Save();
        }
        private void Load()
        {
            DataSet ds = new DataSet("Geodatabase");
            if (File.Exists(DataFile) && new FileInfo(DataFile).Length > 0)
            {
                try { ds.ReadXml(DataFile, XmlReadMode.ReadSchema); }
                catch (Exception ex) { throw Gdb.Error("Not a geodatabase file: " + DataFile + " (" + ex.Message + ")"); }
                m_stamp = Stamp();
            }
            Restore(ds);
            m_dirty = false;
        }
        internal void Save()
        {
            string dir = Path.GetDirectoryName(DataFile);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            string tmp = DataFile + ".tmp";
            AddMeta(Data);
            try { Data.WriteXml(tmp, XmlWriteMode.WriteSchema); }
            finally { Data.Tables.Remove(FieldsTable); Data.Tables.Remove(ItemsTable); }
            if (File.Exists(DataFile)) File.Delete(DataFile);
            File.Move(tmp, DataFile);
            m_stamp = Stamp();
            m_dirty = false;
        }
        internal void Refresh()
        {
            if (!m_editing && !m_dirty && File.Exists(DataFile) && Stamp() != m_stamp) Load();
        }
        private string Stamp() { FileInfo f = new FileInfo(DataFile); return f.LastWriteTimeUtc.Ticks + ":" + f.Length; }
        internal void Changed(bool saveNow)
        {
            m_dirty = true; m_hasEdits = true;
            if (saveNow && !m_editing) Save();
        }
        internal void Flush() { if (m_dirty && !m_editing) Save(); }

        private DataSet Snapshot()
        {
            DataSet ds = Data.Copy();
            AddMeta(ds);
            return ds;
        }
        private void AddMeta(DataSet ds)
        {
            DataTable ti = ds.Tables.Add(ItemsTable);
            foreach (string c in new[] { "Name", "Type", "Dataset", "Alias", "NextOid", "Versioned", "FeatureType", "Clsid", "ExtClsid", "SR" }) ti.Columns.Add(c, typeof(string));
            DataTable tf = ds.Tables.Add(FieldsTable);
            foreach (string c in new[] { "Item", "Name", "Alias", "Type", "Length", "Precision", "Scale", "Nullable", "Editable", "GeomType", "HasZ", "HasM", "SR" }) tf.Columns.Add(c, typeof(string));
            foreach (GdbItem it in Items)
            {
                ti.Rows.Add(it.Name, ((int)it.Type).ToString(), it.Dataset, it.Alias, it.NextOid.ToString(), it.Versioned ? "1" : "0", ((int)it.FeatureType).ToString(), it.Clsid, it.ExtClsid, GeometryConvert.SpatialReferenceToText(it.SR));
                foreach (IField f in it.Fields.Items)
                {
                    IGeometryDef g = f.GeometryDef;
                    tf.Rows.Add(it.Name, f.Name, f.AliasName, ((int)f.Type).ToString(), f.Length.ToString(), f.Precision.ToString(), f.Scale.ToString(), f.IsNullable ? "1" : "0", f.Editable ? "1" : "0",
                        g == null ? null : ((int)g.GeometryType).ToString(), g != null && g.HasZ ? "1" : "0", g != null && g.HasM ? "1" : "0", g == null ? null : GeometryConvert.SpatialReferenceToText(g.SpatialReference));
                }
            }
        }
        private void Restore(DataSet ds)
        {
            List<GdbItem> items = new List<GdbItem>();
            DataTable ti = ds.Tables[ItemsTable], tf = ds.Tables[FieldsTable];
            if (ti != null)
            {
                Func<object, int> i = o => o is DBNull ? 0 : int.Parse((string)o, CultureInfo.InvariantCulture);
                foreach (DataRow r in ti.Rows)
                    items.Add(new GdbItem { Name = (string)r["Name"], Type = (esriDatasetType)i(r["Type"]), Dataset = r["Dataset"] as string ?? string.Empty, Alias = r["Alias"] as string, NextOid = i(r["NextOid"]), Versioned = (r["Versioned"] as string) == "1",
                        FeatureType = (esriFeatureType)i(r["FeatureType"]), Clsid = r["Clsid"] as string, ExtClsid = r["ExtClsid"] as string, SR = GeometryConvert.SpatialReferenceFromText(r["SR"] as string) });
                foreach (DataRow r in tf.Rows)
                {
                    GdbItem it = items.First(x => x.Name == (string)r["Item"]);
                    FieldClass f = new FieldClass { Name = (string)r["Name"], AliasName = r["Alias"] as string, Type = (esriFieldType)i(r["Type"]), Length = i(r["Length"]), Precision = i(r["Precision"]), Scale = i(r["Scale"]),
                        IsNullable = (r["Nullable"] as string) == "1", Editable = (r["Editable"] as string) == "1" };
                    // Only geometry type, Z, M and spatial reference survive a save. On reload
                    // AvgNumPoints is 4, GridCount is 1 and every grid size reads 0, whereas
                    // ArcObjects keeps the grid sizes a class was created with.
                    if (!(r["GeomType"] is DBNull))
                        f.GeometryDef = new GeometryDefClass { GeometryType = (esriGeometryType)i(r["GeomType"]), HasZ = (r["HasZ"] as string) == "1", HasM = (r["HasM"] as string) == "1", SpatialReference = GeometryConvert.SpatialReferenceFromText(r["SR"] as string), AvgNumPoints = 4, GridCount = 1 };
                    it.Fields.AddField(f);
                }
                ds.Tables.Remove(tf); ds.Tables.Remove(ti);
            }
            foreach (GdbItem it in items)
            {
                DataTable t = ds.Tables[it.Name];
                int oi = it.IndexOfType(esriFieldType.esriFieldTypeOID);
                if (t != null && oi >= 0 && t.PrimaryKey.Length == 0) t.PrimaryKey = new[] { t.Columns[oi] };
            }
            Data = ds; Items = items;
        }

        internal GdbItem FindItem(string name, Func<GdbItem, bool> match)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string bare = name;
            if (Kind == WsKind.Shapefile && (bare.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) || bare.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase))) bare = bare.Substring(0, bare.Length - 4);
            else if (bare.LastIndexOf('.') >= 0) bare = bare.Substring(bare.LastIndexOf('.') + 1);
            return Items.FirstOrDefault(x => Gdb.Same(x.Name, name) && match(x)) ?? Items.FirstOrDefault(x => Gdb.Same(x.Name, bare) && match(x));
        }
        internal GdbItem Item(string name)
        {
            GdbItem it = Items.FirstOrDefault(x => x.Name == name);
            if (it == null) throw Gdb.Error("The dataset no longer exists: " + name);
            return it;
        }
        internal object ObjectOf(GdbItem it)
        {
            object o;
            Type want = it.Type == esriDatasetType.esriDTFeatureDataset ? typeof(FeatureDataset) : it.Type == esriDatasetType.esriDTRasterCatalog ? typeof(RasterCatalogTable)
                : it.Type == esriDatasetType.esriDTFeatureClass ? typeof(FeatureClass) : typeof(Table);
            if (m_objects.TryGetValue(it.Name, out o) && o.GetType() == want) return o;
            o = want == typeof(FeatureDataset) ? new FeatureDataset(this, it.Name) : want == typeof(RasterCatalogTable) ? new RasterCatalogTable(this, it.Name)
                : want == typeof(FeatureClass) ? new FeatureClass(this, it.Name) : (object)new Table(this, it.Name);
            m_objects[it.Name] = o;
            return o;
        }
        private object Open(string name, string what, Func<GdbItem, bool> match)
        {
            GdbItem it = FindItem(name, match);
            if (it == null) throw Gdb.Error(what + " not found: " + name);
            return ObjectOf(it);
        }
        private static bool IsTableLike(GdbItem x) { return x.Type == esriDatasetType.esriDTTable || x.Type == esriDatasetType.esriDTFeatureClass || x.Type == esriDatasetType.esriDTRasterCatalog; }

        internal GdbItem Create(string name, IFields fields, esriDatasetType type, string dataset, UID clsid, UID extclsid, esriFeatureType ftype)
        {
            if (string.IsNullOrEmpty(name)) throw Gdb.Error("A dataset needs a name");
            if (Kind == WsKind.Shapefile && name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase)) name = name.Substring(0, name.Length - 4);
            if (Items.Any(x => Gdb.Same(x.Name, name))) throw Gdb.Error("The name is already in use: " + name);
            GdbItem it = new GdbItem { Name = name, Type = type, Dataset = dataset ?? string.Empty, FeatureType = ftype,
                Clsid = clsid == null ? null : Convert.ToString(clsid.Value), ExtClsid = extclsid == null ? null : Convert.ToString(extclsid.Value) };
            if (fields != null)
                for (int i = 0; i < fields.FieldCount; i++)
                {
                    FieldClass f = Gdb.CopyOf(fields.get_Field(i));
                    if (it.Fields.FindField(f.Name) >= 0) continue;
                    if (f.Type == esriFieldType.esriFieldTypeOID && it.IndexOfType(esriFieldType.esriFieldTypeOID) >= 0) continue;
                    it.Fields.AddField(f);
                }
            if (type != esriDatasetType.esriDTFeatureDataset && it.IndexOfType(esriFieldType.esriFieldTypeOID) < 0)
                it.Fields.Items.Insert(0, new FieldClass { Name = "OBJECTID", Type = esriFieldType.esriFieldTypeOID, AliasName = "OBJECTID" });
            if (Kind == WsKind.Shapefile && type != esriDatasetType.esriDTFeatureDataset) ((FieldClass)it.Fields.get_Field(it.IndexOfType(esriFieldType.esriFieldTypeOID))).Name = "FID";
            GdbItem fds = dataset == null ? null : FindItem(dataset, x => x.Type == esriDatasetType.esriDTFeatureDataset);
            if (fds != null) it.Dataset = fds.Name;
            int si = it.IndexOfType(esriFieldType.esriFieldTypeGeometry);
            if (fds != null && fds.SR != null && si >= 0)
            {
                GeometryDefClass g = it.Fields.get_Field(si).GeometryDef as GeometryDefClass ?? new GeometryDefClass { GeometryType = esriGeometryType.esriGeometryPolygon };
                g.SpatialReference = fds.SR;
                ((FieldClass)it.Fields.get_Field(si)).GeometryDef = g;
            }
            if (type != esriDatasetType.esriDTFeatureDataset)
            {
                DataTable t = new DataTable(name);
                foreach (IField f in it.Fields.Items) t.Columns.Add(f.Name, Gdb.ColumnType(f.Type));
                t.PrimaryKey = new[] { t.Columns[it.IndexOfType(esriFieldType.esriFieldTypeOID)] };
                Data.Tables.Add(t);
            }
            Items.Add(it);
            Changed(true);
            return it;
        }
        internal void Renamed(string oldName, string newName)
        {
            object o;
            if (m_objects.TryGetValue(oldName, out o)) { m_objects.Remove(oldName); m_objects[newName] = o; }
        }
        internal void DeleteItem(GdbItem it)
        {
            foreach (GdbItem sub in Items.Where(x => Gdb.Same(x.Dataset, it.Name) && it.Type == esriDatasetType.esriDTFeatureDataset).ToList()) DeleteItem(sub);
            Items.Remove(it);
            if (Data.Tables.Contains(it.Name)) Data.Tables.Remove(it.Name);
            m_objects.Remove(it.Name);
            Changed(true);
        }
        internal IEnumerable<GdbItem> Of(esriDatasetType type, string dataset)
        {
            return Items.Where(x => (dataset == null || Gdb.Same(x.Dataset, dataset)) && (type == esriDatasetType.esriDTAny || x.Type == type)).ToList();
        }
        internal WorkspaceName MakeName()
        {
            return new WorkspaceName { PathName = m_path, ConnectionProperties = m_props, WorkspaceFactoryProgID = ProgID(Kind) };
        }
        internal static string ProgID(WsKind kind)
        {
            switch (kind)
            {
                case WsKind.Access: return "esriDataSourcesGDB.AccessWorkspaceFactory.1";
                case WsKind.FileGdb: return "esriDataSourcesGDB.FileGDBWorkspaceFactory.1";
                case WsKind.Shapefile: return "esriDataSourcesFile.ShapefileWorkspaceFactory.1";
                default: return "esriDataSourcesGDB.SdeWorkspaceFactory.1";
            }
        }
        internal string Prop(string name)
        {
            try { object o = m_props.GetProperty(name); return o == null ? null : o.ToString(); }
            catch (COMException) { return null; }
        }

        public esriWorkspaceType Type
        {
            get { return Kind == WsKind.Sde ? esriWorkspaceType.esriRemoteDatabaseWorkspace : Kind == WsKind.Shapefile ? esriWorkspaceType.esriFileSystemWorkspace : esriWorkspaceType.esriLocalDatabaseWorkspace; }
        }
        public string PathName { get { return m_path; } }
        public IPropertySet ConnectionProperties { get { return m_props; } }
        public IWorkspaceFactory WorkspaceFactory { get { return WorkspaceName.FactoryOf(ProgID(Kind)); } }
        public IEnumDataset get_Datasets(esriDatasetType datasetType)
        {
            return new EnumDataset(Of(datasetType, string.Empty).Select(x => (IDataset)ObjectOf(x)));
        }
        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType)
        {
            return new EnumDatasetName(Of(datasetType, string.Empty).Select(x => (IDatasetName)DatasetName.Of(this, x)));
        }

        public IFeatureClass OpenFeatureClass(string name) { return (IFeatureClass)Open(name, "Feature class", x => x.Type == esriDatasetType.esriDTFeatureClass || x.Type == esriDatasetType.esriDTRasterCatalog); }
        public ITable OpenTable(string name) { return (ITable)Open(name, "Table", IsTableLike); }
        public IFeatureDataset OpenFeatureDataset(string name) { return (IFeatureDataset)Open(name, "Feature dataset", x => x.Type == esriDatasetType.esriDTFeatureDataset); }
        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return (IFeatureClass)ObjectOf(Create(name, fields, esriDatasetType.esriDTFeatureClass, string.Empty, clsid, extclsid, featureType));
        }
        public ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword)
        {
            bool spatial = false;
            for (int i = 0; fields != null && i < fields.FieldCount; i++) spatial |= fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry;
            return (ITable)ObjectOf(Create(name, fields, spatial ? esriDatasetType.esriDTFeatureClass : esriDatasetType.esriDTTable, string.Empty, clsid, extclsid, esriFeatureType.esriFTSimple));
        }
        public IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference)
        {
            if (Kind == WsKind.Shapefile) throw Gdb.Error("A shapefile folder holds no feature datasets");
            GdbItem it = Create(name, null, esriDatasetType.esriDTFeatureDataset, string.Empty, null, null, esriFeatureType.esriFTSimple);
            it.SR = spatialReference;
            Changed(true);
            return (IFeatureDataset)ObjectOf(it);
        }

        public NameExistsIndex NameExists { get { return new NameExistsIndex(this); } }
        public bool get_NameExists(esriDatasetType type, string name)
        {
            return FindItem(name, x => type == esriDatasetType.esriDTAny || x.Type == type) != null;
        }

        public void StartEditing(bool withUndoRedo)
        {
            if (m_editing) throw Gdb.Error("The workspace is already being edited");
            Flush();
            m_sessionSnap = Snapshot(); m_editing = true; m_undo = withUndoRedo; m_hasEdits = false; m_opSnap = null;
            m_undos.Clear(); m_redos.Clear();
        }
        public void StopEditing(bool saveEdits)
        {
            if (!m_editing) throw Gdb.Error("The workspace is not being edited");
            m_editing = false; m_opSnap = null; m_undos.Clear(); m_redos.Clear();
            if (saveEdits) Save();
            else { Restore(m_sessionSnap); m_dirty = false; }
            m_sessionSnap = null; m_hasEdits = false;
        }
        public bool IsBeingEdited() { return m_editing; }
        public void StartEditOperation()
        {
            if (!m_editing) throw Gdb.Error("StartEditOperation needs an edit session");
            m_opSnap = Snapshot();
        }
        public void StopEditOperation()
        {
            if (m_opSnap != null && m_undo) { m_undos.Push(m_opSnap); m_redos.Clear(); }
            m_opSnap = null;
        }
        public void AbortEditOperation()
        {
            if (m_opSnap != null) Restore(m_opSnap);
            m_opSnap = null;
        }
        public void UndoEditOperation()
        {
            if (m_undos.Count == 0) return;
            m_redos.Push(Snapshot());
            Restore(m_undos.Pop());
        }
        public void RedoEditOperation()
        {
            if (m_redos.Count == 0) return;
            m_undos.Push(Snapshot());
            Restore(m_redos.Pop());
        }
        public void EnableUndoRedo() { m_undo = true; }
        public void DisableUndoRedo() { m_undo = false; m_undos.Clear(); m_redos.Clear(); }
        public void HasEdits(ref bool hasEdits) { hasEdits = m_editing && m_hasEdits; }
        public void HasUndos(ref bool hasUndos) { hasUndos = m_undos.Count > 0; }
        public void HasRedos(ref bool hasRedos) { hasRedos = m_redos.Count > 0; }

        public string GetSpecialCharacter(esriSQLSpecialCharacters sqlSC)
        {
            bool jet = Kind == WsKind.Access;
            switch (sqlSC)
            {
                case esriSQLSpecialCharacters.esriSQL_WildcardManyMatch: return jet ? "*" : "%";
                case esriSQLSpecialCharacters.esriSQL_WildcardSingleMatch: return jet ? "?" : "_";
                case esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix: return jet ? "[" : "\"";
                case esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix: return jet ? "]" : "\"";
                case esriSQLSpecialCharacters.esriSQL_EscapeKeyPrefix: return "{";
                default: return "}";
            }
        }
        /// <summary>
        /// GetKeywords returns this fixed list for every workspace kind, whereas ArcObjects returns
        /// the reserved words of the workspace's own database.
        /// </summary>
        private static readonly string[] s_keywords = ("ALTER AND AS BETWEEN BY CASE CREATE DELETE DISTINCT DROP ELSE END EXISTS FROM GROUP HAVING IN INDEX INSERT INTO IS "
            + "JOIN LIKE NOT NULL ON OR ORDER SELECT SET TABLE THEN UNION UPDATE VALUES WHEN WHERE").Split(' ');
        public IEnumBSTR GetKeywords() { return new EnumBSTRClass(s_keywords); }
        public void ParseTableName(string fullName, out string dbName, out string ownerName, out string tableName)
        {
            string[] p = (fullName ?? string.Empty).Split('.');
            tableName = p[p.Length - 1];
            ownerName = p.Length > 1 ? p[p.Length - 2] : string.Empty;
            dbName = p.Length > 2 ? p[p.Length - 3] : string.Empty;
        }

        public string Name { get { return Kind == WsKind.Sde ? Prop("DATABASE") ?? Prop("INSTANCE") : Path.GetFileName(Gdb.FsPath(m_path)); } }
        /// <summary>
        /// The BrowseName setter is ignored here, as it is in DatasetBase, while in ArcObjects
        /// BrowseName is a writable property.
        /// </summary>
        public string BrowseName { get { return Name; } set { } }
        public string Category { get { return Kind == WsKind.Access ? "Personal Geodatabase" : Kind == WsKind.FileGdb ? "File Geodatabase" : Kind == WsKind.Shapefile ? "Folder" : "Spatial Database Connection"; } }
        esriDatasetType IDataset.Type { get { return esriDatasetType.esriDTContainer; } }
        public IWorkspace Workspace { get { return this; } }
        public IName FullName { get { return MakeName(); } }
        public IEnumDataset Subsets { get { return get_Datasets(esriDatasetType.esriDTAny); } }
        public bool CanDelete() { return false; }
        public void Delete() { throw Gdb.Error("A workspace cannot delete itself"); }
        public bool CanRename() { return false; }
        public void Rename(string name) { throw Gdb.Error("A workspace cannot be renamed"); }

        public IRasterCatalog CreateRasterCatalog(string name, IFields fields, string shapeFieldName, string rasterFieldName, string configKeyword)
        {
            return (IRasterCatalog)ObjectOf(Create(name, fields, esriDatasetType.esriDTRasterCatalog, string.Empty, null, null, esriFeatureType.esriFTRasterCatalogItem));
        }
        public IRasterCatalog OpenRasterCatalog(string name) { return (IRasterCatalog)Open(name, "Raster catalog", x => x.Type == esriDatasetType.esriDTRasterCatalog); }
        /// <summary>
        /// No raster datasets exist in this stub, so opening or deleting one always throws, where
        /// ArcObjects opens and deletes stored raster datasets.
        /// </summary>
        public IRasterDataset OpenRasterDataset(string name) { throw Gdb.Error("Raster dataset not found: " + name); }
        public void DeleteRasterCatalog(string name)
        {
            GdbItem it = FindItem(name, x => x.Type == esriDatasetType.esriDTRasterCatalog);
            if (it == null) throw Gdb.Error("Raster catalog not found: " + name);
            DeleteItem(it);
        }
        public void DeleteRasterDataset(string name) { throw Gdb.Error("Raster dataset not found: " + name); }

        public string VersionName { get { return Kind == WsKind.Sde ? Prop("VERSION") ?? "sde.DEFAULT" : string.Empty; } }
        public bool IsRedefined { get { return false; } }
        /// <summary>
        /// Reconcile always reports no conflicts and Post does nothing, whereas ArcObjects merges
        /// the target version's changes and posts edits to it. IsRedefined is likewise fixed at
        /// false.
        /// </summary>
        public bool Reconcile(string targetVersionName) { return false; }
        public void Post(string targetVersionName) { }

        public object ConnectedDatabase { get { return Kind == WsKind.Sde ? Prop("DATABASE") : m_path; } }
        public string ConnectionServer { get { string s = Prop("SERVER"); return string.IsNullOrEmpty(s) || s == "null" ? Prop("INSTANCE") : s; } }
        /// <summary>
        /// Apart from Access, only the INSTANCE connection property is inspected, by substring.
        /// Other database systems, and instances without those words, give esriDBMS_Unknown,
        /// whereas ArcObjects reports the DBMS of the actual connection.
        /// </summary>
        public esriConnectionDBMS ConnectionDBMS
        {
            get
            {
                if (Kind == WsKind.Access) return esriConnectionDBMS.esriDBMS_Access;
                string inst = (Prop("INSTANCE") ?? string.Empty).ToLowerInvariant();
                return inst.Contains("oracle") ? esriConnectionDBMS.esriDBMS_Oracle : inst.Contains("sqlserver") ? esriConnectionDBMS.esriDBMS_SQLServer
                    : inst.Contains("postgres") ? esriConnectionDBMS.esriDBMS_PostgreSQL : esriConnectionDBMS.esriDBMS_Unknown;
            }
        }
    }

    internal class WorkspaceName : IWorkspaceName, IName
    {
        public string PathName { get; set; }
        public string WorkspaceFactoryProgID { get; set; }
        public IPropertySet ConnectionProperties { get; set; }
        public esriWorkspaceType Type { get { return WorkspaceFactory.WorkspaceType; } }
        public IWorkspaceFactory WorkspaceFactory { get { return FactoryOf(WorkspaceFactoryProgID); } }
        public string NameString { get { return WorkspaceFactoryProgID + "|" + PathName; } set { } }
        public object Open()
        {
            return string.IsNullOrEmpty(PathName) && ConnectionProperties != null ? WorkspaceFactory.Open(ConnectionProperties, 0) : WorkspaceFactory.OpenFromFile(PathName, 0);
        }
        internal static IWorkspaceFactory FactoryOf(string progId)
        {
            string p = progId ?? string.Empty;
            if (p.IndexOf("FileGDB", StringComparison.OrdinalIgnoreCase) >= 0) return new DataSourcesGDB.FileGDBWorkspaceFactoryClass();
            if (p.IndexOf("Shapefile", StringComparison.OrdinalIgnoreCase) >= 0) return new DataSourcesFile.ShapefileWorkspaceFactoryClass();
            if (p.IndexOf("Sde", StringComparison.OrdinalIgnoreCase) >= 0) return new DataSourcesGDB.SdeWorkspaceFactoryClass();
            return new DataSourcesGDB.AccessWorkspaceFactoryClass();
        }
    }

    internal class DatasetName : IDatasetName, IName
    {
        private GdbWorkspace m_ws;
        public string Name { get; set; }
        public esriDatasetType Type { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        internal static DatasetName Of(GdbWorkspace ws, GdbItem it) { return new DatasetName { m_ws = ws, Name = it.Name, Type = it.Type, WorkspaceName = ws.MakeName() }; }
        public IEnumDatasetName SubsetNames
        {
            get { return new EnumDatasetName(m_ws == null ? new IDatasetName[0] : m_ws.Of(esriDatasetType.esriDTAny, Name).Select(x => (IDatasetName)Of(m_ws, x))); }
        }
        public string NameString { get { return Name; } set { Name = value; } }
        public object Open()
        {
            GdbWorkspace ws = (GdbWorkspace)((IName)WorkspaceName).Open();
            GdbItem it = ws.FindItem(Name, x => Type == esriDatasetType.esriDTAny || x.Type == Type);
            if (it == null) throw Gdb.Error("Dataset not found: " + Name);
            return ws.ObjectOf(it);
        }
    }

    internal class EnumDataset : IEnumDataset
    {
        private readonly List<IDataset> m_items; private int m_pos;
        public EnumDataset(IEnumerable<IDataset> items) { m_items = items.ToList(); }
        public IDataset Next() { return m_pos < m_items.Count ? m_items[m_pos++] : null; }
        public void Reset() { m_pos = 0; }
    }
    internal class EnumDatasetName : IEnumDatasetName
    {
        private readonly List<IDatasetName> m_items; private int m_pos;
        public EnumDatasetName(IEnumerable<IDatasetName> items) { m_items = items.ToList(); }
        public IDatasetName Next() { return m_pos < m_items.Count ? m_items[m_pos++] : null; }
        public void Reset() { m_pos = 0; }
    }

    internal abstract class DatasetBase : IDataset
    {
        internal readonly GdbWorkspace W;
        internal string ItemName;
        protected DatasetBase(GdbWorkspace w, string name) { W = w; ItemName = name; }
        internal GdbItem It { get { return W.Item(ItemName); } }
        public string Name { get { return ItemName; } }
        public string BrowseName { get { return ItemName; } set { } }
        public string Category { get { return (W.Kind == WsKind.Access ? "Personal Geodatabase " : W.Kind == WsKind.FileGdb ? "File Geodatabase " : W.Kind == WsKind.Sde ? "SDE " : "Shapefile ") + It.Type.ToString().Substring(6); } }
        public esriDatasetType Type { get { return It.Type; } }
        public IWorkspace Workspace { get { return W; } }
        public IName FullName { get { return DatasetName.Of(W, It); } }
        public virtual IEnumDataset Subsets { get { return new EnumDataset(new IDataset[0]); } }
        public bool CanDelete() { return true; }
        public void Delete() { W.DeleteItem(It); }
        public bool CanRename() { return true; }
        public void Rename(string name)
        {
            GdbItem it = It;
            if (string.IsNullOrEmpty(name) || W.Items.Any(x => x != it && Gdb.Same(x.Name, name))) throw Gdb.Error("The name is empty or already in use: " + name);
            foreach (GdbItem sub in W.Items.Where(x => Gdb.Same(x.Dataset, it.Name))) sub.Dataset = name;
            if (W.Data.Tables.Contains(it.Name)) W.Data.Tables[it.Name].TableName = name;
            W.Renamed(it.Name, name);
            it.Name = ItemName = name;
            W.Changed(true);
        }
    }

    internal class FeatureDataset : DatasetBase, IFeatureDataset, IGeoDataset, IGeoDatasetSchemaEdit2
    {
        public FeatureDataset(GdbWorkspace w, string name) : base(w, name) { }
        public override IEnumDataset Subsets { get { return new EnumDataset(W.Of(esriDatasetType.esriDTAny, ItemName).Select(x => (IDataset)W.ObjectOf(x))); } }
        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return (IFeatureClass)W.ObjectOf(W.Create(name, fields, esriDatasetType.esriDTFeatureClass, ItemName, clsid, extclsid, featureType));
        }
        public ISpatialReference SpatialReference { get { return It.SR; } }
        public IEnvelope Extent
        {
            get
            {
                IEnvelope e = new EnvelopeClass();
                foreach (GdbItem x in W.Of(esriDatasetType.esriDTAny, ItemName))
                {
                    IEnvelope s = ((IGeoDataset)W.ObjectOf(x)).Extent;
                    if (s != null && !s.IsEmpty) { if (e.IsEmpty) e = s; else e.Union(s); }
                }
                return e;
            }
        }
        public bool CanAlterSpatialReference { get { return true; } }
        public void AlterSpatialReference(ISpatialReference spatialReference)
        {
            It.SR = spatialReference;
            foreach (GdbItem x in W.Of(esriDatasetType.esriDTAny, ItemName)) ((IGeoDatasetSchemaEdit2)W.ObjectOf(x)).AlterSpatialReference(spatialReference);
            W.Changed(true);
        }
    }

    internal class Table : DatasetBase, ITable, IObjectClass, IClassSchemaEdit, IVersionedObject3
    {
        public Table(GdbWorkspace w, string name) : base(w, name) { }
        internal DataTable DT { get { return W.Data.Tables[It.Name]; } }
        internal int ShapeIndex { get { return It.IndexOfType(esriFieldType.esriFieldTypeGeometry); } }
        internal int OidIndex { get { return It.IndexOfType(esriFieldType.esriFieldTypeOID); } }

        public IFields Fields { get { return It.Fields; } }
        public int FindField(string name) { return It.Fields.FindField(name); }
        public UID CLSID { get { return Uid(It.Clsid); } }
        public UID EXTCLSID { get { return Uid(It.ExtClsid); } }
        private static UID Uid(string v) { if (string.IsNullOrEmpty(v)) return null; UID u = new UIDClass(); u.Value = v; return u; }
        public string OIDFieldName { get { return It.Fields.get_Field(OidIndex).Name; } }
        public string AliasName { get { return string.IsNullOrEmpty(It.Alias) ? It.Name : It.Alias; } }
        public void AddField(IField field)
        {
            GdbItem it = It;
            if (it.Fields.FindField(field.Name) >= 0) throw Gdb.Error("The field already exists: " + field.Name);
            FieldClass f = Gdb.CopyOf(field);
            it.Fields.AddField(f);
            DT.Columns.Add(f.Name, Gdb.ColumnType(f.Type));
            W.Changed(true);
        }
        public void DeleteField(IField field)
        {
            GdbItem it = It;
            int i = it.Fields.FindField(field == null ? null : field.Name);
            if (i < 0) throw Gdb.Error("Field not found");
            esriFieldType t = it.Fields.get_Field(i).Type;
            if (t == esriFieldType.esriFieldTypeOID || (t == esriFieldType.esriFieldTypeGeometry && it.Type != esriDatasetType.esriDTTable)) throw Gdb.Error("A required field cannot be deleted: " + field.Name);
            it.Fields.Items.RemoveAt(i);
            DT.Columns.RemoveAt(i);
            W.Changed(true);
        }
        public void AlterAliasName(string name) { It.Alias = name; W.Changed(true); }
        public void AlterFieldAliasName(string fieldName, string aliasName)
        {
            int i = FindField(fieldName);
            if (i < 0) throw Gdb.Error("Field not found: " + fieldName);
            ((FieldClass)It.Fields.get_Field(i)).AliasName = aliasName;
            W.Changed(true);
        }
        public bool IsRegisteredAsVersioned { get { return It.Versioned; } }
        /// <summary>
        /// Registration only sets a flag saved with the item and changes no editing behaviour. It
        /// is accepted for every workspace kind, whereas in ArcObjects it sets up versioned editing
        /// on an enterprise geodatabase.
        /// </summary>
        public void RegisterAsVersioned3(bool moveEditsToBase) { It.Versioned = true; W.Changed(true); }

        internal Row NewRowObject() { return this is FeatureClass ? new Feature(this) : new Row(this); }
        public IRow CreateRow()
        {
            Row r = NewRowObject();
            r.Oid = Add(r.Vals);
            r.Vals[OidIndex] = r.Oid;
            W.Changed(false);
            return r;
        }
        public IRowBuffer CreateRowBuffer() { return NewRowObject(); }
        public IRow GetRow(int oid)
        {
            W.Refresh();
            DataRow dr = DT.Rows.Find(oid);
            if (dr == null) throw Gdb.Error("No row with object id " + oid + " in " + ItemName);
            Row r = NewRowObject();
            r.Load(dr);
            return r;
        }
        internal int Add(object[] vals)
        {
            GdbItem it = It;
            int oid = it.NextOid++;
            DataRow dr = DT.NewRow();
            for (int i = 0; i < vals.Length && i < DT.Columns.Count; i++) dr[i] = vals[i] ?? DBNull.Value;
            dr[OidIndex] = oid;
            DT.Rows.Add(dr);
            return oid;
        }
        public ICursor Insert(bool useBuffering) { return new Cursor(this, null, true, useBuffering); }
        public ICursor Search(IQueryFilter queryFilter, bool recycling) { return new Cursor(this, Select(queryFilter), recycling, false); }
        public ICursor Update(IQueryFilter queryFilter, bool recycling) { return new Cursor(this, Select(queryFilter), recycling, false); }
        public void DeleteSearchedRows(IQueryFilter queryFilter)
        {
            List<DataRow> rows = Select(queryFilter);
            foreach (DataRow dr in rows) dr.Delete();
            DT.AcceptChanges();
            if (rows.Count > 0) W.Changed(true);
        }
        public int RowCount(IQueryFilter queryFilter) { return Select(queryFilter).Count; }

        /// <summary>
        /// Where clauses are evaluated as ADO.NET DataTable.Select expressions after != is turned
        /// into &lt;&gt; (NAME != 'A' becomes NAME &lt;&gt; 'A'), rather than passed to a database
        /// as in ArcObjects, so DBMS-specific SQL fails with the invalid-SQL error. Of the postfix
        /// clause only a leading ORDER BY is used. SubFields is never read, so every field is
        /// returned.
        /// </summary>
        internal List<DataRow> Select(IQueryFilter filter)
        {
            W.Refresh();
            DataTable dt = DT;
            string where = filter == null ? null : filter.WhereClause;
            string sort = "[" + dt.Columns[OidIndex].ColumnName + "]";
            IQueryFilterDefinition def = filter as IQueryFilterDefinition;
            if (def != null && !string.IsNullOrEmpty(def.PostfixClause))
            {
                string p = def.PostfixClause.Trim();
                if (p.StartsWith("order by", StringComparison.OrdinalIgnoreCase)) sort = p.Substring(8).Trim();
            }
            List<DataRow> rows;
            try { rows = dt.Select(string.IsNullOrEmpty(where) || where.Trim().Length == 0 ? null : where.Replace("!=", "<>"), sort).ToList(); }
            catch (Exception ex) { throw Gdb.Error("An invalid SQL statement was used: " + where + " (" + ex.Message + ")"); }
            ISpatialFilter sf = filter as ISpatialFilter;
            int si = ShapeIndex;
            // Each row's stored shape is parsed back and tested one by one. esriSpatialRelRelation
            // falls through to an intersects test, whereas ArcObjects evaluates Relation through
            // the filter's SpatialRelDescription, which this stub's ISpatialFilter lacks.
            if (sf != null && sf.Geometry != null && si >= 0)
            {
                var q = GeometryConvert.ToNts(sf.Geometry);
                esriGeometryType gt = ShapeTypeOf(It);
                rows = rows.Where(dr => Gdb.Test(q, GeometryConvert.ToNts(GeometryConvert.FromWkt(dr[si] as string, gt, null)), sf.SpatialRel)).ToList();
            }
            return rows;
        }
        internal static esriGeometryType ShapeTypeOf(GdbItem it)
        {
            int si = it.IndexOfType(esriFieldType.esriFieldTypeGeometry);
            IGeometryDef g = si < 0 ? null : it.Fields.get_Field(si).GeometryDef;
            return g == null ? esriGeometryType.esriGeometryNull : g.GeometryType;
        }
    }

    internal class FeatureClass : Table, IFeatureClass, IGeoDataset, IGeoDatasetSchemaEdit2
    {
        public FeatureClass(GdbWorkspace w, string name) : base(w, name) { }
        public esriGeometryType ShapeType { get { return ShapeTypeOf(It); } }
        public string ShapeFieldName { get { int i = ShapeIndex; return i < 0 ? null : It.Fields.get_Field(i).Name; } }
        public esriFeatureType FeatureType { get { return It.FeatureType; } }
        public IFeatureDataset FeatureDataset
        {
            get { GdbItem d = string.IsNullOrEmpty(It.Dataset) ? null : W.FindItem(It.Dataset, x => x.Type == esriDatasetType.esriDTFeatureDataset); return d == null ? null : (IFeatureDataset)W.ObjectOf(d); }
        }
        /// <summary>
        /// These only look up an existing double field by name, and the stub never computes its
        /// values, whereas ArcObjects maintains shape area and length fields itself as features are
        /// stored.
        /// </summary>
        public IField AreaField { get { return Named(W.Kind == WsKind.FileGdb ? "Shape_Area" : "SHAPE_Area"); } }
        public IField LengthField { get { return Named(W.Kind == WsKind.FileGdb ? "Shape_Length" : "SHAPE_Length"); } }
        private IField Named(string n)
        {
            int i = FindField(n);
            return i >= 0 && It.Fields.get_Field(i).Type == esriFieldType.esriFieldTypeDouble ? It.Fields.get_Field(i) : null;
        }
        public IFeature CreateFeature() { return (IFeature)CreateRow(); }
        public IFeatureBuffer CreateFeatureBuffer() { return new Feature(this); }
        public IFeature GetFeature(int oid) { return (IFeature)GetRow(oid); }
        IFeatureCursor IFeatureClass.Insert(bool useBuffering) { return (Cursor)Insert(useBuffering); }
        IFeatureCursor IFeatureClass.Search(IQueryFilter filter, bool recycling) { return (Cursor)Search(filter, recycling); }
        IFeatureCursor IFeatureClass.Update(IQueryFilter filter, bool recycling) { return (Cursor)Update(filter, recycling); }
        public int FeatureCount(IQueryFilter queryFilter) { return RowCount(queryFilter); }
        public ISpatialReference SpatialReference
        {
            get { int i = ShapeIndex; IGeometryDef g = i < 0 ? null : It.Fields.get_Field(i).GeometryDef; return g == null ? null : g.SpatialReference; }
        }
        public IEnvelope Extent
        {
            get
            {
                IEnvelope e = new EnvelopeClass();
                int si = ShapeIndex;
                if (si < 0) return e;
                esriGeometryType gt = ShapeType;
                foreach (DataRow dr in DT.Rows)
                {
                    IGeometry g = GeometryConvert.FromWkt(dr[si] as string, gt, SpatialReference);
                    if (g == null || g.IsEmpty) continue;
                    if (e.IsEmpty) e = g.Envelope; else e.Union(g.Envelope);
                }
                e.SpatialReference = SpatialReference;
                return e;
            }
        }
        public bool CanAlterSpatialReference { get { return true; } }
        public void AlterSpatialReference(ISpatialReference spatialReference)
        {
            int i = ShapeIndex;
            if (i < 0) return;
            FieldClass f = (FieldClass)It.Fields.get_Field(i);
            GeometryDefClass g = f.GeometryDef as GeometryDefClass ?? new GeometryDefClass { GeometryType = esriGeometryType.esriGeometryPolygon };
            g.SpatialReference = spatialReference;
            f.GeometryDef = g;
            W.Changed(true);
        }
    }

    internal class RasterCatalogTable : FeatureClass, IRasterCatalog
    {
        public RasterCatalogTable(GdbWorkspace w, string name) : base(w, name) { }
        public string RasterFieldName { get { int i = It.IndexOfType(esriFieldType.esriFieldTypeRaster); return i < 0 ? null : It.Fields.get_Field(i).Name; } }
    }

    internal class Row : IRow
    {
        internal readonly Table T;
        internal object[] Vals;
        internal int Oid = -1;
        private IGeometry m_shape;
        private bool m_shapeLoaded;
        public Row(Table t)
        {
            T = t;
            Vals = new object[t.It.Fields.FieldCount];
            for (int i = 0; i < Vals.Length; i++) Vals[i] = DBNull.Value;
        }
        internal void Load(DataRow dr)
        {
            Vals = dr.ItemArray;
            Oid = (int)dr[T.OidIndex];
            m_shape = null; m_shapeLoaded = false;
        }
        internal object[] Values()
        {
            int si = T.ShapeIndex;
            if (m_shapeLoaded && si >= 0) Vals[si] = m_shape == null ? (object)DBNull.Value : GeometryConvert.ToWkt(m_shape);
            return Vals;
        }
        public IFields Fields { get { return T.Fields; } }
        public object get_Value(int index) { return index == T.ShapeIndex ? GetShape() : Vals[index]; }
        public void set_Value(int index, object value)
        {
            if (index == T.ShapeIndex) SetShape(value as IGeometry);
            else if (index == T.OidIndex && Oid >= 0) throw Gdb.Error("The object id field cannot be written");
            else
            {
                try { Vals[index] = Gdb.ToStore(T.It.Fields.get_Field(index), value); }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { throw Gdb.Error("The value type is incompatible with the field type (" + ex.Message + ")"); }
            }
        }
        internal IGeometry GetShape()
        {
            if (!m_shapeLoaded)
            {
                FeatureClass fc = T as FeatureClass;
                m_shape = GeometryConvert.FromWkt(Vals[T.ShapeIndex] as string, ESRI.ArcGIS.Geodatabase.Table.ShapeTypeOf(T.It), fc == null ? null : fc.SpatialReference);
                m_shapeLoaded = true;
            }
            return m_shape;
        }
        internal void SetShape(IGeometry g) { m_shape = g; m_shapeLoaded = true; }
        public int OID { get { return Oid; } }
        public ITable Table { get { return T; } }
        public void Store()
        {
            DataRow dr = Oid < 0 ? null : T.DT.Rows.Find(Oid);
            if (dr == null) throw Gdb.Error("The row is not in the table any more");
            object[] v = Values();
            v[T.OidIndex] = Oid;
            dr.ItemArray = v;
            T.DT.AcceptChanges();
            T.W.Changed(true);
        }
        public void Delete()
        {
            DataRow dr = Oid < 0 ? null : T.DT.Rows.Find(Oid);
            if (dr == null) return;
            dr.Delete();
            T.DT.AcceptChanges();
            T.W.Changed(true);
        }
    }

    internal class Feature : Row, IFeature, IFeatureBuffer
    {
        public Feature(Table t) : base(t) { }
        public IGeometry Shape { get { return T.ShapeIndex < 0 ? null : GetShape(); } set { SetShape(value); } }
        public IGeometry ShapeCopy { get { IGeometry g = Shape; return g == null ? null : (IGeometry)((IClone)g).Clone(); } }
        public IObjectClass Class { get { return T; } }
    }

    internal class Cursor : ICursor, IFeatureCursor
    {
        private readonly Table m_t;
        private readonly List<DataRow> m_rows;
        private readonly bool m_recycle, m_buffered;
        private int m_pos;
        private Row m_current;
        public Cursor(Table t, List<DataRow> rows, bool recycling, bool buffered) { m_t = t; m_rows = rows; m_recycle = recycling; m_buffered = buffered; }
        public IFields Fields { get { return m_t.Fields; } }
        public int FindField(string name) { return m_t.FindField(name); }
        public IRow NextRow()
        {
            if (m_rows == null) throw Gdb.Error("An insert cursor cannot fetch rows");
            while (m_pos < m_rows.Count)
            {
                DataRow dr = m_rows[m_pos++];
                if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached) continue;
                Row r = m_recycle && m_current != null ? m_current : m_t.NewRowObject();
                r.Load(dr);
                return m_current = r;
            }
            return null;
        }
        public object InsertRow(IRowBuffer buffer)
        {
            Row r = buffer as Row;
            if (r == null) throw Gdb.Error("The row buffer does not belong to this geodatabase");
            object[] v = (object[])r.Values().Clone();
            if (r.T.It != m_t.It)
            {
                v = new object[m_t.Fields.FieldCount];
                for (int i = 0; i < v.Length; i++) { int j = r.Fields.FindField(m_t.Fields.get_Field(i).Name); v[i] = j < 0 || i == m_t.OidIndex ? DBNull.Value : Gdb.ToStore(m_t.Fields.get_Field(i), r.get_Value(j)); }
            }
            int oid = m_t.Add(v);
            m_t.W.Changed(!m_buffered);
            return oid;
        }
        public void UpdateRow(IRow row) { row.Store(); }
        public void DeleteRow() { if (m_current != null) m_current.Delete(); }
        public void Flush() { m_t.W.Flush(); }
        public IFeature NextFeature() { return (IFeature)NextRow(); }
        public object InsertFeature(IFeatureBuffer buffer) { return InsertRow(buffer); }
        public void UpdateFeature(IFeature feature) { feature.Store(); }
        public void DeleteFeature() { DeleteRow(); }
    }
}

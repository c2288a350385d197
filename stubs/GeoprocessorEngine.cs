// Stand-in for the ArcObjects geoprocessing engine: the tools' work on the geodatabase stand-in and NetTopologySuite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geoprocessor
{
    /// <summary>
    /// Each tool entry point resolves its inputs from path strings or open tables. It reads every
    /// row into memory as a record holding the OID, a NetTopologySuite geometry and the field
    /// values, then computes the output geometry with NetTopologySuite. Rows are written through an
    /// insert cursor into a newly created feature class or table, or into the target for Append. A
    /// Schema gathers the output fields and renames any that clash, and each Part copies its source
    /// columns into those fields only after Bind has run on the created table. Failures are raised
    /// as GpException with a numeric code, which Execute turns into messages.
    /// </summary>
    internal static class GpEngine
    {
        private class Loc { public IWorkspace Ws; public string Dataset = string.Empty, Name = string.Empty, Path; }
        private class Rec { public int Oid; public NG.Geometry G; public object[] V; }

        private class Part
        {
            public List<Rec> Recs;
            public string FidName;
            public readonly List<int> Src = new List<int>();
            public readonly List<string> Out = new List<string>();
            private int[] outIdx;
            private int fidIdx = -1;
            public void Bind(ITable t) { outIdx = Out.Select(t.FindField).ToArray(); fidIdx = FidName == null ? -1 : t.FindField(FidName); }
            public void Fill(object[] v, Rec r)
            {
                if (fidIdx >= 0) v[fidIdx] = r == null ? -1 : r.Oid;
                if (r != null) for (int k = 0; k < outIdx.Length; k++) if (outIdx[k] >= 0) v[outIdx[k]] = r.V[Src[k]];
            }
        }

        private class Schema
        {
            public readonly List<IField> Fields = new List<IField>();
            public string Add(IField f, string name, esriFieldType type)
            {
                string n = name;
                for (int k = 1; Fields.Any(x => Same(x.Name, n)) || Same(n, "OBJECTID") || Same(n, "FID") || Same(n, "Shape"); k++) n = name + "_" + k;
                IFieldEdit2 e = new FieldClass();
                e.Name = n; e.Type = type;
                if (f != null) { e.AliasName = f.Name == n ? f.AliasName : n; e.Length = f.Length; e.Precision = f.Precision; e.Scale = f.Scale; e.IsNullable = true; }
                Fields.Add(e);
                return n;
            }
            public Part Include(IClass t, List<Rec> recs, bool fid, bool attrs)
            {
                Part p = new Part { Recs = recs };
                if (fid) p.FidName = Add(null, "FID_" + NameOf(t), esriFieldType.esriFieldTypeInteger);
                if (attrs)
                    foreach (int i in AttrIdx(t)) { IField f = t.Fields.get_Field(i); p.Src.Add(i); p.Out.Add(Add(f, f.Name, f.Type)); }
                return p;
            }
        }

        private class Writer
        {
            private readonly ITable t;
            private readonly ICursor c;
            private readonly ISpatialReference sr;
            private readonly esriGeometryType type;
            public int Count;
            public Writer(ITable table, ISpatialReference s)
            {
                t = table; sr = s; c = t.Insert(true);
                IFeatureClass fc = t as IFeatureClass;
                type = fc == null ? esriGeometryType.esriGeometryNull : fc.ShapeType;
            }
            public object[] New() { return new object[t.Fields.FieldCount]; }
            public void Put(NG.Geometry g, object[] v)
            {
                if (g != null && type == esriGeometryType.esriGeometryPoint && g.NumGeometries > 1)
                {
                    for (int i = 0; i < g.NumGeometries; i++) Put(g.GetGeometryN(i), v);
                    return;
                }
                if (g is NG.Point && type == esriGeometryType.esriGeometryMultipoint) g = GeometryConvert.Factory.CreateMultiPoint(new[] { (NG.Point)g });
                IRowBuffer b = t.CreateRowBuffer();
                IFeatureBuffer fb = b as IFeatureBuffer;
                if (fb != null && g != null) fb.Shape = GeometryConvert.FromNts(g, sr);
                for (int i = 0; i < v.Length; i++)
                    if (v[i] != null) try { b.set_Value(i, v[i]); } catch (System.Runtime.InteropServices.COMException) { }
                c.InsertRow(b);
                Count++;
            }
            public void Close() { c.Flush(); }
        }

        internal static object[] List(object v)
        {
            string s = v as string;
            if (s == null) return v == null ? new object[0] : new[] { v };
            List<object> r = new List<object>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            foreach (char ch in s + ";")
            {
                if (ch == '"') quoted = !quoted;
                else if (ch == ';' && !quoted) { string p = cur.ToString().Trim().Trim('\''); if (p.Length > 0) r.Add(p); cur.Clear(); }
                else cur.Append(ch);
            }
            return r.ToArray();
        }

        private static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        private static bool Sep(char c) { return c == '/' || c == '\\'; }
        private static string Fs(string p) { return System.IO.Path.DirectorySeparatorChar == '/' ? p.Replace('\\', '/') : p; }
        private static GpException NotFound(object p) { return new GpException(732, "Dataset " + p + " does not exist or is not supported"); }
        private static string NameOf(IClass t) { string n = ((IDataset)t).BrowseName; return n.Substring(n.LastIndexOf('.') + 1); }
        private static ISpatialReference SrOf(IClass t) { IGeoDataset g = t as IGeoDataset; return g == null ? null : g.SpatialReference; }
        private static int Dim(esriGeometryType t) { return t == esriGeometryType.esriGeometryPoint || t == esriGeometryType.esriGeometryMultipoint ? 0 : t == esriGeometryType.esriGeometryPolygon ? 2 : 1; }
        private static string Text(object v, string dflt) { string s = v == null ? null : Convert.ToString(v).Trim(); return string.IsNullOrEmpty(s) ? dflt : s.ToUpperInvariant(); }

        private static Loc Locate(string path)
        {
            string p = (path ?? string.Empty).Trim().Trim('"');
            if (p.Length == 0) throw new GpException(735, "A required parameter has no value");
            for (int i = 1; i <= p.Length; i++)
            {
                if (i < p.Length && !Sep(p[i])) continue;
                string prefix = p.Substring(0, i), ext = System.IO.Path.GetExtension(Fs(prefix)).ToLowerInvariant();
                IWorkspaceFactory f = null;
                if (ext == ".sde" && File.Exists(Fs(prefix))) f = new SdeWorkspaceFactoryClass();
                else if ((ext == ".mdb" || ext == ".accdb") && File.Exists(Fs(prefix))) f = new AccessWorkspaceFactoryClass();
                else if (ext == ".gdb" && Directory.Exists(Fs(prefix))) f = new FileGDBWorkspaceFactoryClass();
                if (f != null) return Make(f.OpenFromFile(prefix, 0), p.Substring(i), p);
            }
            if (Directory.Exists(Fs(p))) return Make(new ShapefileWorkspaceFactoryClass().OpenFromFile(p, 0), string.Empty, p);
            int s = p.Length - 1;
            while (s >= 0 && !Sep(p[s])) s--;
            string dir = s < 0 ? "." : s == 0 ? p.Substring(0, 1) : p.Substring(0, s);
            if (!Directory.Exists(Fs(dir))) throw NotFound(path);
            return Make(new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0), p.Substring(s + 1), p);
        }

        private static Loc Make(IWorkspace ws, string rest, string path)
        {
            string[] parts = rest.Split('/', '\\').Where(x => x.Length > 0).ToArray();
            if (parts.Length > 2) throw NotFound(path);
            Loc l = new Loc { Ws = ws, Path = path };
            if (parts.Length == 2) l.Dataset = parts[0];
            if (parts.Length > 0) l.Name = parts[parts.Length - 1];
            string ext = System.IO.Path.GetExtension(l.Name).ToLowerInvariant();
            if (ws.Type == esriWorkspaceType.esriFileSystemWorkspace && (ext == ".shp" || ext == ".dbf")) l.Name = l.Name.Substring(0, l.Name.Length - 4);
            return l;
        }

        private static Loc LocateIn(object v, IWorkspace dflt)
        {
            string s = v as string;
            if (s == null) throw new GpException(732, "Invalid dataset: " + v);
            s = s.Trim().Trim('"');
            return dflt != null && s.IndexOfAny(new[] { '/', '\\' }) < 0 ? new Loc { Ws = dflt, Name = s, Path = s } : Locate(s);
        }

        private static bool Exists(Loc l, esriDatasetType t) { return l.Name.Length > 0 && ((IWorkspace2)l.Ws).get_NameExists(t, l.Name); }

        private static ITable OpenTable(object v, IWorkspace dflt)
        {
            ITable t = v as ITable;
            if (t != null) return t;
            Loc l = LocateIn(v, dflt);
            if (!Exists(l, esriDatasetType.esriDTFeatureClass) && !Exists(l, esriDatasetType.esriDTTable)) throw NotFound(v);
            return ((IFeatureWorkspace)l.Ws).OpenTable(l.Name);
        }

        private static IFeatureClass OpenFc(object v, IWorkspace dflt)
        {
            IFeatureClass fc = OpenTable(v, dflt) as IFeatureClass;
            if (fc == null) throw new GpException(840, "The value is not a feature class: " + v);
            return fc;
        }

        private static void ClearOut(Geoprocessor gp, Loc l)
        {
            if (l.Name.Length == 0) throw new GpException(735, "The output needs a name: " + l.Path);
            esriDatasetType[] kinds = { esriDatasetType.esriDTFeatureClass, esriDatasetType.esriDTTable };
            if (!kinds.Any(k => Exists(l, k))) return;
            if (!gp.OverwriteOutput) throw new GpException(258, "Output " + l.Path + " already exists");
            ((IDataset)((IFeatureWorkspace)l.Ws).OpenTable(l.Name)).Delete();
        }

        private static IFields Fields(Schema s, esriGeometryType type, ISpatialReference sr)
        {
            IFieldsEdit fs = new FieldsClass();
            IFieldEdit2 f = new FieldClass();
            f.Name = "OBJECTID"; f.Type = esriFieldType.esriFieldTypeOID;
            fs.AddField(f);
            if (type != esriGeometryType.esriGeometryNull)
            {
                IGeometryDefEdit gd = new GeometryDefClass();
                gd.GeometryType = type; gd.SpatialReference = sr; gd.GridCount = 1; gd.AvgNumPoints = 4;
                f = new FieldClass();
                f.Name = "Shape"; f.Type = esriFieldType.esriFieldTypeGeometry; f.GeometryDef = gd;
                fs.AddField(f);
            }
            foreach (IField a in s.Fields) fs.AddField(a);
            return fs;
        }

        private static ITable CreateFc(Geoprocessor gp, Loc l, Schema s, esriGeometryType type, ISpatialReference sr)
        {
            ClearOut(gp, l);
            IFeatureWorkspace fw = (IFeatureWorkspace)l.Ws;
            IFields fs = Fields(s, type, sr);
            return (ITable)(l.Dataset.Length > 0 ? fw.OpenFeatureDataset(l.Dataset).CreateFeatureClass(l.Name, fs, null, null, esriFeatureType.esriFTSimple, "Shape", string.Empty)
                : fw.CreateFeatureClass(l.Name, fs, null, null, esriFeatureType.esriFTSimple, "Shape", string.Empty));
        }

        private static IEnumerable<int> AttrIdx(IClass t)
        {
            for (int i = 0; i < t.Fields.FieldCount; i++)
            {
                IField f = t.Fields.get_Field(i);
                if (f.Type != esriFieldType.esriFieldTypeOID && f.Type != esriFieldType.esriFieldTypeGeometry && f.Type != esriFieldType.esriFieldTypeRaster && f.Editable) yield return i;
            }
        }

        private static List<Rec> Read(IClass c)
        {
            ITable t = (ITable)c;
            List<Rec> r = new List<Rec>();
            IFeatureClass fc = t as IFeatureClass;
            int si = fc == null ? -1 : t.FindField(fc.ShapeFieldName);
            ICursor cur = t.Search(null, false);
            IRow row;
            while ((row = cur.NextRow()) != null)
            {
                object[] v = new object[t.Fields.FieldCount];
                for (int i = 0; i < v.Length; i++) if (i != si) v[i] = row.get_Value(i);
                IFeature f = row as IFeature;
                NG.Geometry g = f == null || si < 0 ? null : GeometryConvert.ToNts(f.Shape);
                r.Add(new Rec { Oid = row.OID, G = g == null || g.IsEmpty ? null : g, V = v });
            }
            return r;
        }

        private static IEnumerable<NG.Geometry> Flatten(NG.Geometry g)
        {
            if (g == null) yield break;
            if (g is NG.GeometryCollection) { for (int i = 0; i < g.NumGeometries; i++) foreach (NG.Geometry x in Flatten(g.GetGeometryN(i))) yield return x; }
            else if (!g.IsEmpty) yield return g;
        }

        private static NG.Geometry Keep(NG.Geometry g, int dim)
        {
            List<NG.Geometry> parts = Flatten(g).Where(x => (int)x.Dimension == dim).ToList();
            return parts.Count == 0 ? null : GeometryConvert.Factory.BuildGeometry(parts);
        }

        private static NG.Geometry UnionAll(IEnumerable<NG.Geometry> gs)
        {
            List<NG.Geometry> l = gs.Where(g => g != null).ToList();
            return l.Count == 0 ? null : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(l);
        }

        private static NG.Geometry Linework(NG.Geometry g) { return g == null ? null : g.Dimension == NG.Dimension.Surface ? g.Boundary : g.Dimension == NG.Dimension.Curve ? g : null; }

        internal static object Overlay(Geoprocessor gp, string kind, object[] inputs, object output, object join, object outputType)
        {
            // Intersect and Union here accept exactly two inputs and throw otherwise, whereas the
            // real tools take a list of several feature classes.
            if (inputs.Length != 2) throw new GpException(1, kind + " needs two input feature classes");
            IFeatureClass a = OpenFc(inputs[0], null), b = OpenFc(inputs[1], null);
            List<Rec> ra = Read(a).Where(r => r.G != null).ToList(), rb = Read(b).Where(r => r.G != null).ToList();
            string j = Text(join, "ALL");
            bool both = kind == "Intersect" || kind == "Union" || kind == "Identity";
            if (kind == "Union" && (a.ShapeType != esriGeometryType.esriGeometryPolygon || b.ShapeType != esriGeometryType.esriGeometryPolygon))
                throw new GpException(365, "Union needs polygon inputs");
            Schema s = new Schema();
            Part pa = s.Include(a, ra, both && j != "NO_FID", !both || j != "ONLY_FID");
            Part pb = both ? s.Include(b, rb, j != "NO_FID", j != "ONLY_FID") : new Part();
            esriGeometryType type = kind == "Intersect" && Dim(b.ShapeType) < Dim(a.ShapeType) ? b.ShapeType : a.ShapeType;
            int dim = Dim(type);
            string ot = Text(outputType, "INPUT");
            if (ot == "LINE" && dim > 1) { dim = 1; type = esriGeometryType.esriGeometryPolyline; }
            if (ot == "POINT" && dim > 0) { dim = 0; type = esriGeometryType.esriGeometryPoint; }
            bool reduce = dim < Math.Min(Dim(a.ShapeType), Dim(b.ShapeType));
            ITable o = CreateFc(gp, Locate(output as string), s, type, SrOf(a));
            pa.Bind(o); pb.Bind(o);
            Writer w = new Writer(o, SrOf(a));
            Action<NG.Geometry, Rec, Rec> emit = (g, x, y) =>
            {
                if (g == null) return;
                object[] v = w.New();
                pa.Fill(v, x);
                if (both) pb.Fill(v, y);
                w.Put(g, v);
            };
            if (kind == "Erase" || kind == "Clip")
            {
                NG.Geometry u = UnionAll(rb.Select(r => r.G));
                foreach (Rec x in ra)
                    emit(Keep(u == null ? (kind == "Erase" ? x.G : null) : kind == "Erase" ? x.G.Difference(u) : x.G.Intersection(u), dim), x, null);
            }
            else
            {
                Dictionary<Rec, List<NG.Geometry>> hitsB = new Dictionary<Rec, List<NG.Geometry>>();
                foreach (Rec x in ra)
                {
                    List<NG.Geometry> hits = new List<NG.Geometry>();
                    foreach (Rec y in rb)
                    {
                        if (!x.G.EnvelopeInternal.Intersects(y.G.EnvelopeInternal)) continue;
                        NG.Geometry gx = reduce ? Linework(x.G) ?? x.G : x.G, gy = reduce ? Linework(y.G) ?? y.G : y.G;
                        NG.Geometry g = Keep(gx.Intersection(gy), dim);
                        if (g == null) continue;
                        emit(g, x, y);
                        hits.Add(y.G);
                        List<NG.Geometry> hb;
                        if (!hitsB.TryGetValue(y, out hb)) hitsB[y] = hb = new List<NG.Geometry>();
                        hb.Add(x.G);
                    }
                    if (kind != "Intersect") emit(Keep(hits.Count == 0 ? x.G : x.G.Difference(UnionAll(hits)), dim), x, null);
                }
                if (kind == "Union")
                    foreach (Rec y in rb)
                    {
                        List<NG.Geometry> hb;
                        emit(Keep(hitsB.TryGetValue(y, out hb) ? y.G.Difference(UnionAll(hb)) : y.G, dim), null, y);
                    }
            }
            w.Close();
            if (w.Count == 0) gp.AddMessage(0, "WARNING 000117: Warning empty output generated.");
            return output;
        }

        internal static object Split(Geoprocessor gp, object input, object zones, object field, object outWs)
        {
            IFeatureClass a = OpenFc(input, null), z = OpenFc(zones, null);
            string fname = Convert.ToString(field);
            int zi = z.FindField(fname);
            if (zi < 0) throw new GpException(728, "Field " + fname + " does not exist within table");
            IWorkspace ws = outWs as IWorkspace;
            if (ws == null)
            {
                Loc wl = Locate(outWs as string);
                if (wl.Name.Length > 0) throw new GpException(732, "Target workspace " + outWs + " does not exist");
                ws = wl.Ws;
            }
            List<Rec> ra = Read(a).Where(r => r.G != null).ToList();
            Dictionary<string, List<NG.Geometry>> groups = new Dictionary<string, List<NG.Geometry>>();
            List<string> order = new List<string>();
            foreach (Rec r in Read(z))
            {
                string key = r.V[zi] == null || r.V[zi] is DBNull ? string.Empty : Convert.ToString(r.V[zi], System.Globalization.CultureInfo.InvariantCulture).Trim();
                if (key.Length == 0 || r.G == null) continue;
                if (!groups.ContainsKey(key)) { groups[key] = new List<NG.Geometry>(); order.Add(key); }
                groups[key].Add(r.G);
            }
            int dim = Dim(a.ShapeType);
            List<string> outs = new List<string>();
            foreach (string key in order)
            {
                string name = new string(key.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
                Schema s = new Schema();
                Part p = s.Include(a, ra, false, true);
                ITable o = CreateFc(gp, new Loc { Ws = ws, Name = name, Path = name }, s, a.ShapeType, SrOf(a));
                p.Bind(o);
                Writer w = new Writer(o, SrOf(a));
                NG.Geometry u = UnionAll(groups[key]);
                foreach (Rec r in ra)
                {
                    if (!r.G.EnvelopeInternal.Intersects(u.EnvelopeInternal)) continue;
                    NG.Geometry g = Keep(r.G.Intersection(u), dim);
                    if (g == null) continue;
                    object[] v = w.New();
                    p.Fill(v, r);
                    w.Put(g, v);
                }
                w.Close();
                outs.Add(name);
            }
            return string.Join(";", outs);
        }

        internal static object Transform(Geoprocessor gp, string kind, object[] inputs, object output, object attributes)
        {
            if (inputs.Length == 0) throw new GpException(735, "Input Features: value is required");
            Loc ol = Locate(output as string);
            List<IFeatureClass> fcs = inputs.Select(i => OpenFc(i, ol.Ws)).ToList();
            List<List<Rec>> recs = fcs.Select(f => Read(f).Where(r => r.G != null).ToList()).ToList();
            bool keep = Text(attributes, "ATTRIBUTES") != "NO_ATTRIBUTES";
            ISpatialReference sr = SrOf(fcs[0]);
            Schema s = new Schema();
            Writer w;
            if (kind == "Point" || kind == "Single")
            {
                Part p = s.Include(fcs[0], recs[0], false, true);
                string orig = s.Add(null, "ORIG_FID", esriFieldType.esriFieldTypeInteger);
                esriGeometryType type = kind == "Point" || fcs[0].ShapeType == esriGeometryType.esriGeometryMultipoint ? esriGeometryType.esriGeometryPoint : fcs[0].ShapeType;
                ITable o = CreateFc(gp, ol, s, type, sr);
                p.Bind(o);
                int oi = o.FindField(orig);
                w = new Writer(o, sr);
                foreach (Rec r in recs[0])
                    foreach (NG.Geometry g in kind == "Point" ? new[] { r.G is NG.Point ? r.G : r.G.Centroid } : Flatten(r.G))
                    {
                        object[] v = w.New();
                        p.Fill(v, r);
                        v[oi] = r.Oid;
                        w.Put(g, v);
                    }
                w.Close();
                return output;
            }
            NG.Geometry lines = UnionAll(recs.SelectMany(l => l.Select(r => Linework(r.G))));
            List<NG.Geometry> pieces = Flatten(lines).Where(g => g.Dimension == NG.Dimension.Curve).ToList();
            List<Part> parts = new List<Part>();
            for (int i = 0; i < fcs.Count; i++)
                if (keep && (kind == "Line" || fcs[i].ShapeType == esriGeometryType.esriGeometryPolygon)) parts.Add(s.Include(fcs[i], recs[i], kind == "Line", true));
            ITable t = CreateFc(gp, ol, s, kind == "Line" ? esriGeometryType.esriGeometryPolyline : esriGeometryType.esriGeometryPolygon, sr);
            foreach (Part p in parts) p.Bind(t);
            w = new Writer(t, sr);
            if (kind == "Line")
            {
                double eps = lines == null ? 0 : Math.Max(1e-9, 1e-9 * Math.Max(lines.EnvelopeInternal.Width, lines.EnvelopeInternal.Height));
                foreach (NG.Geometry piece in pieces)
                {
                    NG.Geometry mid = GeometryConvert.Factory.CreatePoint(new NetTopologySuite.LinearReferencing.LengthIndexedLine(piece).ExtractPoint(piece.Length / 2));
                    object[] v = w.New();
                    foreach (Part p in parts) p.Fill(v, p.Recs.FirstOrDefault(r => Linework(r.G) != null && Linework(r.G).Distance(mid) <= eps));
                    w.Put(piece, v);
                }
            }
            else
            {
                NetTopologySuite.Operation.Polygonize.Polygonizer pz = new NetTopologySuite.Operation.Polygonize.Polygonizer();
                pz.Add(pieces);
                foreach (NG.Geometry poly in pz.GetPolygons())
                {
                    NG.Geometry inner = poly.InteriorPoint;
                    object[] v = w.New();
                    foreach (Part p in parts) p.Fill(v, p.Recs.FirstOrDefault(r => r.G.Covers(inner)));
                    w.Put(poly, v);
                }
            }
            w.Close();
            return output;
        }

        internal static object Copy(Geoprocessor gp, object input, object output, bool features)
        {
            ITable t = OpenTable(input, null);
            IFeatureClass fc = t as IFeatureClass;
            if (features && fc == null) throw new GpException(840, "The value is not a feature class: " + input);
            List<Rec> recs = Read(t);
            Loc ol = Locate(output as string);
            Schema s = new Schema();
            Part p = s.Include(t, recs, false, true);
            ITable o;
            if (features) o = CreateFc(gp, ol, s, fc.ShapeType, SrOf(t));
            else
            {
                ClearOut(gp, ol);
                o = ((IFeatureWorkspace)ol.Ws).CreateTable(ol.Name, Fields(s, esriGeometryType.esriGeometryNull, null), null, null, string.Empty);
            }
            p.Bind(o);
            Writer w = new Writer(o, SrOf(t));
            foreach (Rec r in recs)
            {
                object[] v = w.New();
                p.Fill(v, r);
                w.Put(features ? r.G : null, v);
            }
            w.Close();
            return output;
        }

        internal static object Append(Geoprocessor gp, object[] inputs, object target, object schema)
        {
            ITable tt = OpenTable(target, null);
            IFeatureClass tfc = tt as IFeatureClass;
            bool test = Text(schema, "TEST") == "TEST";
            List<int> tAttrs = AttrIdx(tt).ToList();
            List<KeyValuePair<ITable, List<Rec>>> all = new List<KeyValuePair<ITable, List<Rec>>>();
            foreach (object i in inputs)
            {
                ITable it = OpenTable(i, null);
                IFeatureClass ifc = it as IFeatureClass;
                if (tfc != null && ifc != null && Dim(tfc.ShapeType) != Dim(ifc.ShapeType)) throw new GpException(1, "The shape type of " + i + " does not match the target's");
                if (test)
                {
                    List<int> iAttrs = AttrIdx(it).ToList();
                    bool ok = iAttrs.Count == tAttrs.Count && tAttrs.All(k => { int m = it.FindField(tt.Fields.get_Field(k).Name); return m >= 0 && it.Fields.get_Field(m).Type == tt.Fields.get_Field(k).Type; });
                    if (!ok) throw new GpException(466, "Input " + i + " does not match the schema of the target");
                }
                all.Add(new KeyValuePair<ITable, List<Rec>>(it, Read(it)));
            }
            Writer w = new Writer(tt, SrOf(tt));
            foreach (KeyValuePair<ITable, List<Rec>> kv in all)
            {
                Part p = new Part { Recs = kv.Value };
                foreach (int k in tAttrs)
                {
                    string n = tt.Fields.get_Field(k).Name;
                    int m = kv.Key.FindField(n);
                    if (m >= 0 && AttrIdx(kv.Key).Contains(m)) { p.Src.Add(m); p.Out.Add(n); }
                }
                p.Bind(tt);
                foreach (Rec r in kv.Value)
                {
                    object[] v = w.New();
                    p.Fill(v, r);
                    w.Put(tfc == null ? null : r.G, v);
                }
            }
            w.Close();
            return target;
        }

        internal static object Rewrite(Geoprocessor gp, object target, bool remote)
        {
            IWorkspace ws = target as IWorkspace;
            if (ws == null)
            {
                Loc l = Locate(target as string);
                if (l.Name.Length > 0) throw new GpException(837, "The workspace is not the correct workspace type: " + target);
                ws = l.Ws;
            }
            if ((ws.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace) != remote) throw new GpException(837, "The workspace is not the correct workspace type: " + target);
            IWorkspaceEdit we = (IWorkspaceEdit)ws;
            if (we.IsBeingEdited()) throw new GpException(464, "Cannot get exclusive schema lock. Either being edited or in use by another application");
            // Compact and Compress here only open and close an edit session on the workspace,
            // saving it. They do none of the compaction or version compression that the real tools
            // perform.
            we.StartEditing(false);
            we.StopEditing(true);
            return target;
        }

        internal static object Delete(Geoprocessor gp, object data)
        {
            IDataset ds = data as IDataset;
            if (ds != null && !(data is IWorkspace)) { ds.Delete(); return true; }
            Loc l = data is IWorkspace ? new Loc { Ws = (IWorkspace)data, Path = ((IWorkspace)data).PathName } : Locate(data as string);
            IFeatureWorkspace fw = (IFeatureWorkspace)l.Ws;
            if (l.Name.Length == 0)
            {
                if (l.Ws.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
                {
                    List<IDataset> items = new List<IDataset>();
                    IEnumDataset e = l.Ws.get_Datasets(esriDatasetType.esriDTAny);
                    for (IDataset d = e.Next(); d != null; d = e.Next()) items.Add(d);
                    foreach (IDataset d in items) if (d.CanDelete()) d.Delete();
                }
                string fs = Fs(l.Path);
                if (Directory.Exists(fs)) Directory.Delete(fs, true);
                else if (File.Exists(fs)) File.Delete(fs);
                return true;
            }
            if (Exists(l, esriDatasetType.esriDTFeatureClass) || Exists(l, esriDatasetType.esriDTTable)) ds = (IDataset)fw.OpenTable(l.Name);
            else if (Exists(l, esriDatasetType.esriDTFeatureDataset)) ds = fw.OpenFeatureDataset(l.Name);
            else throw NotFound(data);
            ds.Delete();
            return true;
        }

        internal static object DeleteRows(Geoprocessor gp, object input)
        {
            OpenTable(input, null).DeleteSearchedRows(null);
            return input;
        }

        internal static object DeleteField(Geoprocessor gp, object table, object fields)
        {
            ITable t = OpenTable(table, null);
            List<IField> drop = new List<IField>();
            foreach (object n in List(fields))
            {
                int i = t.FindField(Convert.ToString(n));
                if (i < 0) throw new GpException(728, "Field " + n + " does not exist within table");
                IField f = t.Fields.get_Field(i);
                if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry) throw new GpException(1, "Cannot delete required field " + n);
                drop.Add(f);
            }
            if (drop.Count == 0) throw new GpException(735, "Drop Field: value is required");
            foreach (IField f in drop) t.DeleteField(f);
            return table;
        }
    }
}

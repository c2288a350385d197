// Stand-in for ArcObjects ESRI.ArcGIS.Geometry, handing on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        esriGeometryDimension Dimension { get; }
        bool IsEmpty { get; }
        IEnvelope Envelope { get; }
        ISpatialReference SpatialReference { get; set; }
        void Project(ISpatialReference newReferenceSystem);
        void SetEmpty();
        void SnapToSpatialReference();
        void QueryEnvelope(IEnvelope outEnvelope);
    }
    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        void PutCoords(double x, double y);
        void QueryCoords(out double x, out double y);
    }
    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double XMax { get; set; }
        double YMin { get; set; }
        double YMax { get; set; }
        double Width { get; }
        double Height { get; }
        IPoint LowerLeft { get; }
        IPoint LowerRight { get; }
        IPoint UpperLeft { get; }
        IPoint UpperRight { get; }
        void PutCoords(double xMin, double yMin, double xMax, double yMax);
        void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax);
        void Expand(double dx, double dy, bool asRatio);
        void Offset(double dx, double dy);
        void CenterAt(IPoint p);
        void Union(IEnvelope inEnvelope);
        void Intersect(IEnvelope inEnvelope);
    }
    public interface ICurve : IGeometry
    {
        double Length { get; }
        IPoint FromPoint { get; }
        IPoint ToPoint { get; }
        bool IsClosed { get; }
    }
    public interface IPolycurve : ICurve
    {
    }
    public interface IPolyline : IPolycurve
    {
    }
    public interface IPolygon : IPolycurve
    {
        void Close();
    }
    public interface IMultipoint : IGeometry
    {
    }
    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int i);
        void AddPoint(IPoint inPoint, ref object before, ref object after);
        void UpdatePoint(int i, IPoint p);
        void RemovePoints(int index, int count);
    }
    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int index);
        void AddGeometry(IGeometry inGeometry, ref object before, ref object after);
        void RemoveGeometries(int index, int count);
        void GeometriesChanged();
    }
    public interface IGeometryBag : IGeometry
    {
    }
    public interface IEnumGeometry
    {
        int Count { get; }
        IGeometry Next();
        void Reset();
    }
    public interface ITopologicalOperator
    {
        bool IsKnownSimple { get; }
        bool IsSimple { get; }
        void Simplify();
        IGeometry Buffer(double distance);
        IGeometry Union(IGeometry other);
        void ConstructUnion(IEnumGeometry geometries);
        IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension);
        IGeometry Difference(IGeometry other);
        IGeometry SymmetricDifference(IGeometry other);
        IGeometry Boundary { get; }
        IGeometry ConvexHull();
        void Clip(IEnvelope clipperEnvelope);
        void QueryClipped(IEnvelope clipperEnvelope, IGeometry clippedGeometry);
    }
    public interface IRelationalOperator
    {
        bool Contains(IGeometry other);
        bool Within(IGeometry other);
        bool Disjoint(IGeometry other);
        bool Touches(IGeometry other);
        bool Overlaps(IGeometry other);
        bool Crosses(IGeometry other);
        bool Equals(IGeometry other);
        bool Relation(IGeometry other, string relationDescription);
    }
    public interface IArea
    {
        double Area { get; }
        IPoint Centroid { get; }
        IPoint LabelPoint { get; }
        void QueryCentroid(IPoint center);
        void QueryLabelPoint(IPoint labelPoint);
    }

    public enum esriGeometryType { esriGeometryNull=0, esriGeometryPoint=1, esriGeometryMultipoint=2, esriGeometryPolyline=3, esriGeometryPolygon=4, esriGeometryEnvelope=5, esriGeometryPath=6, esriGeometryAny=7, esriGeometryRing=11, esriGeometryLine=13, esriGeometryBag=17 }
    public enum esriSRUnitType { esriSRUnit_Meter=9001, esriSRUnit_Radian=9101, esriSRUnit_Degree=9102, esriSRUnit_Second=9104 }
    public enum esriGeometryDimension { esriGeometryNoDimension=0, esriGeometry0Dimension=1, esriGeometry1Dimension=2, esriGeometry2Dimension=4, esriGeometry25Dimension=5, esriGeometry3Dimension=6 }

    public abstract class GeometryBase : IGeometry, IClone, ITopologicalOperator, IRelationalOperator
    {
        protected ISpatialReference sr;
        internal abstract NG.Geometry Nts();
        internal abstract void Load(NG.Geometry g);
        internal abstract void Map(Func<NG.Coordinate, NG.Coordinate> f);
        internal abstract int Dim { get; }
        internal virtual void DeepCopy() { }
        public abstract esriGeometryType GeometryType { get; }
        public abstract bool IsEmpty { get; }
        public abstract void SetEmpty();

        public esriGeometryDimension Dimension
        {
            get { return Dim == 0 ? esriGeometryDimension.esriGeometry0Dimension : Dim == 1 ? esriGeometryDimension.esriGeometry1Dimension : Dim == 2 ? esriGeometryDimension.esriGeometry2Dimension : esriGeometryDimension.esriGeometryNoDimension; }
        }
        public ISpatialReference SpatialReference { get { return sr; } set { sr = value; } }
        /// <summary>
        /// Only the spatial reference is replaced in this stub, and the coordinates stay as they
        /// were. ArcObjects' Project transforms the coordinates into the new spatial reference.
        /// </summary>
        public void Project(ISpatialReference newReferenceSystem) { sr = newReferenceSystem; }
        public virtual IEnvelope Envelope
        {
            get { var e = new EnvelopeClass(); QueryEnvelope(e); return e; }
        }
        public void QueryEnvelope(IEnvelope outEnvelope)
        {
            var env = Nts().EnvelopeInternal;
            if (env.IsNull) outEnvelope.SetEmpty();
            else outEnvelope.PutCoords(env.MinX, env.MinY, env.MaxX, env.MaxY);
            outEnvelope.SpatialReference = sr;
        }
        public void SnapToSpatialReference()
        {
            var r = sr as SpatialReferenceBase;
            if (r != null) Map(c => new NG.Coordinate(r.Snap(c.X, r.x0), r.Snap(c.Y, r.y0)));
        }

        public IClone Clone()
        {
            var c = (GeometryBase)MemberwiseClone();
            c.DeepCopy();
            return c;
        }
        public bool IsEqual(IClone other)
        {
            var o = other as GeometryBase;
            return o != null && o.GetType() == GetType() && Nts().EqualsExact(o.Nts());
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src)
        {
            var o = (GeometryBase)src;
            Load(o.Nts());
            sr = o.sr;
        }

        internal static NG.Geometry NtsOf(IGeometry g)
        {
            if (g == null) throw new ArgumentNullException("other");
            return ((GeometryBase)g).Nts();
        }

        private IGeometry Result(NG.Geometry r, int d)
        {
            GeometryBase g;
            if (d == 2) g = new PolygonClass();
            else if (d == 1) g = new PolylineClass();
            else if (d == 0 && (this is PointClass) && r.NumPoints <= 1) g = new PointClass();
            else if (d == 0) g = new MultipointClass();
            else return GeometryConvert.FromNts(r, sr);
            g.Load(r);
            g.sr = sr;
            return g;
        }

        /// <summary>
        /// This stub always gives false, even right after Simplify. In ArcObjects, IsKnownSimple
        /// becomes true once the geometry has been simplified and stays true until the geometry is
        /// changed.
        /// </summary>
        public bool IsKnownSimple { get { return false; } }
        public virtual bool IsSimple { get { var g = Nts(); return g.IsEmpty || g.IsValid; } }
        public virtual void Simplify()
        {
            var g = Nts();
            if (!g.IsEmpty) Load(NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(g));
        }
        public IGeometry Buffer(double distance) { return Result(Nts().Buffer(distance), 2); }
        public IGeometry Union(IGeometry other) { return Result(Nts().Union(NtsOf(other)), Dim); }
        public void ConstructUnion(IEnumGeometry geometries)
        {
            var list = new List<NG.Geometry>();
            geometries.Reset();
            IGeometry g;
            while ((g = geometries.Next()) != null) list.Add(NtsOf(g));
            var u = list.Count == 0 ? GeometryConvert.Factory.CreateGeometryCollection() : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(list);
            if (this is PointClass && u.NumPoints > 1) throw new NotSupportedException("A point cannot hold the union of several points.");
            Load(u);
        }
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension)
        {
            var r = Nts().Intersection(NtsOf(other));
            int d = resultDimension == esriGeometryDimension.esriGeometry0Dimension ? 0 : resultDimension == esriGeometryDimension.esriGeometry1Dimension ? 1 : resultDimension == esriGeometryDimension.esriGeometry2Dimension ? 2 : Dim;
            return Result(r, d);
        }
        public IGeometry Difference(IGeometry other) { return Result(Nts().Difference(NtsOf(other)), Dim); }
        public IGeometry SymmetricDifference(IGeometry other) { return Result(Nts().SymmetricDifference(NtsOf(other)), Dim); }
        public IGeometry Boundary { get { return GeometryConvert.FromNts(Nts().Boundary, sr); } }
        public IGeometry ConvexHull() { return GeometryConvert.FromNts(Nts().ConvexHull(), sr); }
        public void Clip(IEnvelope clipperEnvelope) { Load(Nts().Intersection(NtsOf(clipperEnvelope))); }
        public void QueryClipped(IEnvelope clipperEnvelope, IGeometry clippedGeometry)
        {
            var g = (GeometryBase)clippedGeometry;
            g.Load(Nts().Intersection(NtsOf(clipperEnvelope)));
            g.sr = sr;
        }

        public bool Contains(IGeometry other) { return Nts().Contains(NtsOf(other)); }
        public bool Within(IGeometry other) { return Nts().Within(NtsOf(other)); }
        public bool Disjoint(IGeometry other) { return Nts().Disjoint(NtsOf(other)); }
        public bool Touches(IGeometry other) { return Nts().Touches(NtsOf(other)); }
        public bool Overlaps(IGeometry other) { return Nts().Overlaps(NtsOf(other)); }
        public bool Crosses(IGeometry other) { return Nts().Crosses(NtsOf(other)); }
        public bool Equals(IGeometry other)
        {
            var a = Nts(); var b = NtsOf(other);
            return a.IsEmpty && b.IsEmpty || a.EqualsTopologically(b);
        }
        public bool Relation(IGeometry other, string relationDescription)
        {
            // This stub uses only the first run of nine characters from T, F, *, 0, 1 and 2 as a
            // DE-9IM pattern and ignores the rest of the text. ArcObjects reads the description as
            // a Shape Comparison Language expression, so any other part of the expression has no
            // effect here. If no such run is found, this stub throws.
            var m = System.Text.RegularExpressions.Regex.Match(relationDescription ?? "", "[TF*012]{9}");
            if (!m.Success) throw new ArgumentException("No 9-character relation pattern in: " + relationDescription);
            return Nts().Relate(NtsOf(other), m.Value);
        }

        protected IPoint Pt(NG.Coordinate c)
        {
            var p = new PointClass();
            if (c != null) p.PutCoords(c.X, c.Y);
            p.SpatialReference = sr;
            return p;
        }
        public override string ToString() { return GeometryConvert.ToWkt(this); }
    }

    public class PointClass : GeometryBase, IPoint
    {
        private double x = double.NaN, y = double.NaN;
        public PointClass() { }
        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
        public void PutCoords(double x, double y) { this.x = x; this.y = y; }
        public void QueryCoords(out double x, out double y) { x = this.x; y = this.y; }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
        public override bool IsEmpty { get { return double.IsNaN(x) || double.IsNaN(y); } }
        public override void SetEmpty() { x = y = double.NaN; }
        internal override int Dim { get { return 0; } }
        internal override NG.Geometry Nts()
        {
            return IsEmpty ? GeometryConvert.Factory.CreatePoint() : GeometryConvert.Factory.CreatePoint(new NG.Coordinate(x, y));
        }
        internal override void Load(NG.Geometry g)
        {
            var c = g.IsEmpty ? null : g is NG.Point ? g.Coordinate : g.InteriorPoint.Coordinate;
            if (c == null) SetEmpty(); else PutCoords(c.X, c.Y);
        }
        internal override void Map(Func<NG.Coordinate, NG.Coordinate> f)
        {
            if (IsEmpty) return;
            var c = f(new NG.Coordinate(x, y));
            PutCoords(c.X, c.Y);
        }
    }

    public class EnvelopeClass : GeometryBase, IEnvelope, IArea
    {
        private double x0 = double.NaN, y0 = double.NaN, x1 = double.NaN, y1 = double.NaN;
        public EnvelopeClass() { }
        public double XMin { get { return x0; } set { x0 = value; } }
        public double XMax { get { return x1; } set { x1 = value; } }
        public double YMin { get { return y0; } set { y0 = value; } }
        public double YMax { get { return y1; } set { y1 = value; } }
        public double Width { get { return x1 - x0; } }
        public double Height { get { return y1 - y0; } }
        public IPoint LowerLeft { get { return Pt(new NG.Coordinate(x0, y0)); } }
        public IPoint LowerRight { get { return Pt(new NG.Coordinate(x1, y0)); } }
        public IPoint UpperLeft { get { return Pt(new NG.Coordinate(x0, y1)); } }
        public IPoint UpperRight { get { return Pt(new NG.Coordinate(x1, y1)); } }
        public void PutCoords(double xMin, double yMin, double xMax, double yMax)
        {
            x0 = Math.Min(xMin, xMax); x1 = Math.Max(xMin, xMax); y0 = Math.Min(yMin, yMax); y1 = Math.Max(yMin, yMax);
        }
        public void QueryCoords(out double xMin, out double yMin, out double xMax, out double yMax)
        {
            xMin = x0; yMin = y0; xMax = x1; yMax = y1;
        }
        public void Expand(double dx, double dy, bool asRatio)
        {
            if (IsEmpty) return;
            if (asRatio) { dx = Width * (dx - 1) / 2; dy = Height * (dy - 1) / 2; }
            PutCoords(x0 - dx, y0 - dy, x1 + dx, y1 + dy);
        }
        public void Offset(double dx, double dy) { x0 += dx; x1 += dx; y0 += dy; y1 += dy; }
        public void CenterAt(IPoint p)
        {
            double w = Width / 2, h = Height / 2;
            PutCoords(p.X - w, p.Y - h, p.X + w, p.Y + h);
        }
        public void Union(IEnvelope inEnvelope)
        {
            if (inEnvelope == null || inEnvelope.IsEmpty) return;
            if (IsEmpty) { PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax); return; }
            var e = Env(); e.ExpandToInclude(((EnvelopeClass)inEnvelope).Env());
            Load(e);
        }
        public void Intersect(IEnvelope inEnvelope)
        {
            if (IsEmpty) return;
            if (inEnvelope == null || inEnvelope.IsEmpty) { SetEmpty(); return; }
            Load(Env().Intersection(((EnvelopeClass)inEnvelope).Env()));
        }
        private NG.Envelope Env() { return IsEmpty ? new NG.Envelope() : new NG.Envelope(x0, x1, y0, y1); }
        private void Load(NG.Envelope e)
        {
            if (e.IsNull) SetEmpty(); else PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
        }
        public double Area { get { return IsEmpty ? 0 : Width * Height; } }
        public IPoint Centroid { get { return IsEmpty ? Pt(null) : Pt(new NG.Coordinate((x0 + x1) / 2, (y0 + y1) / 2)); } }
        public IPoint LabelPoint { get { return Centroid; } }
        public void QueryCentroid(IPoint center) { var c = Centroid; center.PutCoords(c.X, c.Y); }
        public void QueryLabelPoint(IPoint labelPoint) { QueryCentroid(labelPoint); }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }
        public override bool IsEmpty { get { return double.IsNaN(x0) || double.IsNaN(x1) || double.IsNaN(y0) || double.IsNaN(y1); } }
        public override void SetEmpty() { x0 = y0 = x1 = y1 = double.NaN; }
        public override IEnvelope Envelope { get { return (IEnvelope)Clone(); } }
        internal override int Dim { get { return 2; } }
        internal override NG.Geometry Nts()
        {
            return IsEmpty ? (NG.Geometry)GeometryConvert.Factory.CreatePolygon() : GeometryConvert.Factory.ToGeometry(Env());
        }
        internal override void Load(NG.Geometry g) { Load(g.EnvelopeInternal); }
        internal override void Map(Func<NG.Coordinate, NG.Coordinate> f)
        {
            if (IsEmpty) return;
            var a = f(new NG.Coordinate(x0, y0)); var b = f(new NG.Coordinate(x1, y1));
            PutCoords(a.X, a.Y, b.X, b.Y);
        }
    }

    public abstract class PathGeometry : GeometryBase, IPointCollection
    {
        internal List<List<NG.Coordinate>> parts = new List<List<NG.Coordinate>>();
        public override bool IsEmpty { get { return parts.All(p => p.Count == 0); } }
        public override void SetEmpty() { parts.Clear(); }
        internal override void DeepCopy() { parts = parts.Select(p => new List<NG.Coordinate>(p)).ToList(); }
        internal override void Map(Func<NG.Coordinate, NG.Coordinate> f)
        {
            foreach (var p in parts) for (int i = 0; i < p.Count; i++) p[i] = f(p[i]);
        }
        internal static NG.Coordinate[] Arr(IEnumerable<NG.Coordinate> p) { return p.Select(c => new NG.Coordinate(c.X, c.Y)).ToArray(); }
        internal static int Pos(object before, object after, int count)
        {
            if (before is int) return (int)before;
            if (after is int) return (int)after + 1;
            return count;
        }

        public int PointCount { get { return parts.Sum(p => p.Count); } }
        private List<NG.Coordinate> Locate(ref int i)
        {
            foreach (var p in parts)
            {
                if (i < p.Count) return p;
                i -= p.Count;
            }
            throw new ArgumentOutOfRangeException("index");
        }
        public IPoint get_Point(int i) { var p = Locate(ref i); return Pt(p[i]); }
        public void UpdatePoint(int i, IPoint p) { var part = Locate(ref i); part[i] = new NG.Coordinate(p.X, p.Y); }
        public void AddPoint(IPoint inPoint, ref object before, ref object after)
        {
            var c = new NG.Coordinate(inPoint.X, inPoint.Y);
            int n = PointCount, i = Pos(before, after, n);
            if (parts.Count == 0) parts.Add(new List<NG.Coordinate>());
            if (i >= n) { parts[parts.Count - 1].Add(c); return; }
            var part = Locate(ref i);
            part.Insert(i, c);
        }
        public void RemovePoints(int index, int count)
        {
            for (int k = 0; k < count; k++) { int i = index; Locate(ref i).RemoveAt(i); }
        }
    }

    public abstract class CurveGeometry : PathGeometry
    {
        public double Length { get { return Nts().Length; } }
        public IPoint FromPoint { get { var p = parts.FirstOrDefault(q => q.Count > 0); return Pt(p == null ? null : p[0]); } }
        public IPoint ToPoint { get { var p = parts.LastOrDefault(q => q.Count > 0); return Pt(p == null ? null : p[p.Count - 1]); } }
        public bool IsClosed { get { return !IsEmpty && parts.All(p => p.Count == 0 || p[0].Equals2D(p[p.Count - 1])); } }
        internal abstract CurveGeometry Part(List<NG.Coordinate> p);

        public int GeometryCount { get { return parts.Count; } }
        public IGeometry get_Geometry(int index) { var g = Part(parts[index]); g.sr = sr; return g; }
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after)
        {
            var src = inGeometry as PathGeometry;
            var add = src != null ? src.parts.Select(p => new List<NG.Coordinate>(p)).ToList()
                : ((GeometryBase)inGeometry).Nts().Coordinates.Length > 0 ? new List<List<NG.Coordinate>> { ((GeometryBase)inGeometry).Nts().Coordinates.ToList() } : new List<List<NG.Coordinate>>();
            parts.InsertRange(Math.Min(Pos(before, after, parts.Count), parts.Count), add);
        }
        public void RemoveGeometries(int index, int count) { parts.RemoveRange(index, count); }
        public void GeometriesChanged() { }
        internal NG.LineString Line(List<NG.Coordinate> p)
        {
            return p.Count < 2 ? GeometryConvert.Factory.CreateLineString() : GeometryConvert.Factory.CreateLineString(Arr(p));
        }
        internal static NG.LinearRing Ring(List<NG.Coordinate> p)
        {
            var c = p.ToList();
            if (c.Count > 0 && !c[0].Equals2D(c[c.Count - 1])) c.Add(c[0]);
            return c.Count < 4 ? null : GeometryConvert.Factory.CreateLinearRing(Arr(c));
        }
        internal static IEnumerable<NG.Geometry> Flat(NG.Geometry g)
        {
            for (int i = 0; i < g.NumGeometries; i++)
            {
                var c = g.GetGeometryN(i);
                if (c is NG.GeometryCollection) foreach (var x in Flat(c)) yield return x;
                else yield return c;
            }
        }
    }

    public class PolylineClass : CurveGeometry, IPolyline, IGeometryCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
        internal override int Dim { get { return 1; } }
        internal override CurveGeometry Part(List<NG.Coordinate> p) { var g = new PathClass(); g.parts.Add(p); return g; }
        internal override NG.Geometry Nts()
        {
            var lines = parts.Where(p => p.Count >= 2).Select(Line).ToArray();
            return lines.Length == 1 ? lines[0] : (NG.Geometry)GeometryConvert.Factory.CreateMultiLineString(lines);
        }
        internal override void Load(NG.Geometry g)
        {
            parts = Flat(g).OfType<NG.LineString>().Where(l => !l.IsEmpty).Select(l => l.Coordinates.ToList()).ToList();
            if (parts.Count == 0)
                parts = Flat(g).OfType<NG.Polygon>().SelectMany(p => new[] { p.ExteriorRing }.Concat(p.InteriorRings)).Where(l => !l.IsEmpty).Select(l => l.Coordinates.ToList()).ToList();
        }
    }

    public class PathClass : CurveGeometry, ICurve, IPointCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }
        internal override int Dim { get { return 1; } }
        internal override CurveGeometry Part(List<NG.Coordinate> p) { var g = new PathClass(); g.parts.Add(p); return g; }
        internal override NG.Geometry Nts() { return Line(parts.FirstOrDefault() ?? new List<NG.Coordinate>()); }
        internal override void Load(NG.Geometry g)
        {
            var l = Flat(g).OfType<NG.LineString>().FirstOrDefault(x => !x.IsEmpty);
            parts = new List<List<NG.Coordinate>> { l == null ? new List<NG.Coordinate>() : l.Coordinates.ToList() };
        }
    }

    public class PolygonClass : CurveGeometry, IPolygon, IArea, IGeometryCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }
        internal override int Dim { get { return 2; } }
        internal override CurveGeometry Part(List<NG.Coordinate> p) { var g = new RingClass(); g.parts.Add(p); return g; }
        public void Close()
        {
            foreach (var p in parts) if (p.Count > 1 && !p[0].Equals2D(p[p.Count - 1])) p.Add(p[0]);
        }
        internal override NG.Geometry Nts()
        {
            var F = GeometryConvert.Factory;
            // Which rings are outer boundaries and which are holes is decided here by nesting, not
            // by ring direction. Rings are sorted by area, largest first. Each ring's parent is
            // the nearest larger ring that covers it. Rings at even depth become polygons, and
            // rings at odd depth become holes of their parent. ArcObjects decides by orientation
            // instead: clockwise rings are exterior and counterclockwise rings are interior, so a
            // wrongly wound ring is read differently here.
            var rings = parts.Select(Ring).Where(r => r != null).Select(r => F.CreatePolygon(r)).OrderByDescending(p => p.Area).ToList();
            if (rings.Count == 0) return F.CreatePolygon();
            if (rings.Count == 1) return rings[0];
            var parent = new int[rings.Count];
            var depth = new int[rings.Count];
            for (int i = 0; i < rings.Count; i++)
            {
                parent[i] = -1;
                for (int j = i - 1; j >= 0; j--)
                {
                    bool inside;
                    try { inside = rings[j].Covers(rings[i]); } catch (Exception) { inside = false; }
                    if (inside) { parent[i] = j; depth[i] = depth[j] + 1; break; }
                }
            }
            var polys = new List<NG.Polygon>();
            for (int i = 0; i < rings.Count; i++)
            {
                if (depth[i] % 2 == 1) continue;
                var holes = Enumerable.Range(0, rings.Count).Where(k => parent[k] == i && depth[k] % 2 == 1).Select(k => (NG.LinearRing)rings[k].ExteriorRing).ToArray();
                polys.Add(F.CreatePolygon((NG.LinearRing)rings[i].ExteriorRing, holes));
            }
            return polys.Count == 1 ? polys[0] : (NG.Geometry)F.CreateMultiPolygon(polys.ToArray());
        }
        internal override void Load(NG.Geometry g)
        {
            parts = new List<List<NG.Coordinate>>();
            foreach (var p in Flat(g).OfType<NG.Polygon>().Where(p => !p.IsEmpty))
            {
                parts.Add(Oriented(p.ExteriorRing, false));
                foreach (var h in p.InteriorRings) parts.Add(Oriented(h, true));
            }
        }
        private static List<NG.Coordinate> Oriented(NG.LineString r, bool ccw)
        {
            var c = r.Coordinates.ToList();
            if (NetTopologySuite.Algorithm.Orientation.IsCCW(r.CoordinateSequence) != ccw) c.Reverse();
            return c;
        }
        /// <summary>
        /// The area comes from the NTS polygon built from nested rings, so it is never negative in
        /// this stub. In ArcObjects, a polygon whose rings are wound the wrong way, before it is
        /// simplified, can report a negative area.
        /// </summary>
        public double Area { get { return Nts().Area; } }
        public IPoint Centroid { get { var g = Nts(); return Pt(g.IsEmpty ? null : g.Centroid.Coordinate); } }
        public IPoint LabelPoint { get { var g = Nts(); return Pt(g.IsEmpty ? null : g.InteriorPoint.Coordinate); } }
        public void QueryCentroid(IPoint center) { var c = Centroid; center.PutCoords(c.X, c.Y); }
        public void QueryLabelPoint(IPoint labelPoint) { var c = LabelPoint; labelPoint.PutCoords(c.X, c.Y); }
    }

    public class RingClass : CurveGeometry, ICurve, IPointCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }
        internal override int Dim { get { return 2; } }
        internal override CurveGeometry Part(List<NG.Coordinate> p) { var g = new RingClass(); g.parts.Add(p); return g; }
        internal override NG.Geometry Nts()
        {
            var r = parts.Count == 0 ? null : Ring(parts[0]);
            return r == null ? GeometryConvert.Factory.CreatePolygon() : GeometryConvert.Factory.CreatePolygon(r);
        }
        internal override void Load(NG.Geometry g)
        {
            var p = Flat(g).OfType<NG.Polygon>().FirstOrDefault(x => !x.IsEmpty);
            parts = new List<List<NG.Coordinate>> { p == null ? new List<NG.Coordinate>() : p.ExteriorRing.Coordinates.ToList() };
        }
    }

    public class MultipointClass : PathGeometry, IMultipoint, IGeometryCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultipoint; } }
        internal override int Dim { get { return 0; } }
        public override bool IsSimple { get { return Nts().IsSimple; } }
        public override void Simplify() { Load(Nts().Union()); }
        internal override NG.Geometry Nts() { return GeometryConvert.Factory.CreateMultiPointFromCoords(Arr(parts.SelectMany(p => p))); }
        internal override void Load(NG.Geometry g)
        {
            parts = new List<List<NG.Coordinate>> { CurveGeometry.Flat(g).OfType<NG.Point>().Where(p => !p.IsEmpty).Select(p => p.Coordinate).ToList() };
        }
        public int GeometryCount { get { return PointCount; } }
        public IGeometry get_Geometry(int index) { return get_Point(index); }
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) { AddPoint((IPoint)inGeometry, ref before, ref after); }
        public void RemoveGeometries(int index, int count) { RemovePoints(index, count); }
        public void GeometriesChanged() { }
    }

    public class GeometryBagClass : GeometryBase, IGeometryBag, IGeometryCollection, IEnumGeometry
    {
        private List<IGeometry> items = new List<IGeometry>();
        private int cursor;
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryBag; } }
        public override bool IsEmpty { get { return items.Count == 0; } }
        public override void SetEmpty() { items.Clear(); }
        internal override int Dim { get { return -1; } }
        internal override void DeepCopy() { items = items.Select(g => (IGeometry)((IClone)g).Clone()).ToList(); }
        internal override void Map(Func<NG.Coordinate, NG.Coordinate> f) { foreach (GeometryBase g in items) g.Map(f); }
        internal override NG.Geometry Nts() { return GeometryConvert.Factory.CreateGeometryCollection(items.Select(NtsOf).ToArray()); }
        internal override void Load(NG.Geometry g)
        {
            items = (g is NG.GeometryCollection ? CurveGeometry.Flat(g) : new[] { g }).Select(x => GeometryConvert.FromNts(x, sr)).ToList();
        }
        public int GeometryCount { get { return items.Count; } }
        public IGeometry get_Geometry(int index) { return items[index]; }
        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after)
        {
            if (inGeometry == null) throw new ArgumentNullException("inGeometry");
            items.Insert(Math.Min(PathGeometry.Pos(before, after, items.Count), items.Count), inGeometry);
        }
        public void RemoveGeometries(int index, int count) { items.RemoveRange(index, count); }
        public void GeometriesChanged() { }
        public int Count { get { return items.Count; } }
        public IGeometry Next() { return cursor < items.Count ? items[cursor++] : null; }
        public void Reset() { cursor = 0; }
    }

    public static class GeometryConvert
    {
        public static readonly NetTopologySuite.NtsGeometryServices Services = new NetTopologySuite.NtsGeometryServices(NG.GeometryOverlay.NG);
        public static readonly NG.GeometryFactory Factory = Services.CreateGeometryFactory();

        public static NG.Geometry ToNts(IGeometry g) { return g == null ? null : ((GeometryBase)g).Nts(); }

        public static IGeometry FromNts(NG.Geometry g, ISpatialReference sr)
        {
            if (g == null) return null;
            esriGeometryType t = g is NG.Point ? esriGeometryType.esriGeometryPoint : g is NG.MultiPoint ? esriGeometryType.esriGeometryMultipoint
                : g is NG.LineString || g is NG.MultiLineString ? esriGeometryType.esriGeometryPolyline
                : g is NG.Polygon || g is NG.MultiPolygon ? esriGeometryType.esriGeometryPolygon : esriGeometryType.esriGeometryBag;
            return Make(g, t, sr);
        }

        private static GeometryBase Make(NG.Geometry g, esriGeometryType t, ISpatialReference sr)
        {
            GeometryBase r;
            switch (t)
            {
                case esriGeometryType.esriGeometryPoint: r = new PointClass(); break;
                case esriGeometryType.esriGeometryMultipoint: r = new MultipointClass(); break;
                case esriGeometryType.esriGeometryPolyline: case esriGeometryType.esriGeometryLine: case esriGeometryType.esriGeometryPath: r = new PolylineClass(); break;
                case esriGeometryType.esriGeometryPolygon: case esriGeometryType.esriGeometryRing: r = new PolygonClass(); break;
                case esriGeometryType.esriGeometryEnvelope: r = new EnvelopeClass(); break;
                case esriGeometryType.esriGeometryBag: r = new GeometryBagClass(); break;
                default: return (GeometryBase)FromNts(g, sr);
            }
            r.SpatialReference = sr;
            r.Load(g);
            return r;
        }

        public static string ToWkt(IGeometry g)
        {
            return g == null ? null : new NetTopologySuite.IO.WKTWriter().Write(ToNts(g));
        }

        public static IGeometry FromWkt(string wkt, esriGeometryType type, ISpatialReference sr)
        {
            if (string.IsNullOrEmpty(wkt) || wkt.Trim().Length == 0) return null;
            return Make(new NetTopologySuite.IO.WKTReader(Services).Read(wkt), type, sr);
        }

        public static string SpatialReferenceToText(ISpatialReference sr)
        {
            var r = sr as SpatialReferenceBase;
            if (r == null) return null;
            Func<double, string> f = d => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            return string.Join("|", r.Kind, r.FactoryCode.ToString(), f(r.x0), f(r.y0), f(r.size), r.hasZ ? "1" : "0", f(r.z0), f(r.z1),
                r.hasM ? "1" : "0", f(r.m0), f(r.m1), r.ToWkt());
        }

        public static ISpatialReference SpatialReferenceFromText(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            var a = s.Split(new[] { '|' }, 12);
            if (a.Length < 12) throw new FormatException("Not a spatial reference text: " + s);
            Func<int, double> f = i => double.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
            var r = a[11].Length == 0 ? new UnknownCoordinateSystemClass() : SpatialReferenceEnvironmentClass.Parse(a[11]);
            r.code = int.Parse(a[1]);
            r.x0 = f(2); r.y0 = f(3); r.size = f(4);
            r.hasZ = a[5] == "1"; r.z0 = f(6); r.z1 = f(7);
            r.hasM = a[8] == "1"; r.m0 = f(9); r.m1 = f(10);
            return r;
        }
    }
}

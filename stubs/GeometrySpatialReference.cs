// Stand-in for ArcObjects ESRI.ArcGIS.Geometry spatial references: plain records, no reprojection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
        ILinearUnit ZCoordinateUnit { get; set; }
        void SetDomain(double xMin, double xMax, double yMin, double yMax);
        void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax);
        void SetFalseOriginAndUnits(double falseX, double falseY, double xyUnits);
        void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits);
        void SetZDomain(double inZMin, double inZMax);
        void GetZDomain(out double outZMin, out double outZMax);
        void SetMDomain(double inMMin, double inMMax);
        void GetMDomain(out double outMMin, out double outMMax);
        bool HasXYPrecision();
        bool HasZPrecision();
        bool HasMPrecision();
    }
    public interface IGeographicCoordinateSystem : ISpatialReference
    {
        IAngularUnit CoordinateUnit { get; }
        IDatum Datum { get; }
        IPrimeMeridian PrimeMeridian { get; }
    }
    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        ILinearUnit CoordinateUnit { get; }
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
        double FalseEasting { get; }
        double FalseNorthing { get; }
        double ScaleFactor { get; }
        double get_CentralMeridian(bool inDegrees);
    }
    public interface IUnknownCoordinateSystem : ISpatialReference
    {
    }
    public interface ILinearUnit
    {
        string Name { get; }
        int FactoryCode { get; }
        double MetersPerUnit { get; }
    }
    public interface IAngularUnit
    {
        string Name { get; }
        int FactoryCode { get; }
        double RadiansPerUnit { get; }
    }
    public interface ISpheroid
    {
        string Name { get; }
        double SemiMajorAxis { get; }
        double SemiMinorAxis { get; }
        double Flattening { get; }
    }
    public interface IDatum
    {
        string Name { get; }
        ISpheroid Spheroid { get; }
    }
    public interface IPrimeMeridian
    {
        string Name { get; }
        double Longitude { get; }
    }
    public interface ISpatialReferenceFactory
    {
        void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int bytesRead);
        ISpatialReference CreateESRISpatialReferenceFromPRJFile(string prjFile);
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
    }

    internal sealed class UnitRec : ILinearUnit, IAngularUnit
    {
        public UnitRec(string name, double factor, int code) { Name = name; Factor = factor; FactoryCode = code; }
        public string Name { get; private set; }
        public int FactoryCode { get; private set; }
        public double Factor { get; private set; }
        public double MetersPerUnit { get { return Factor; } }
        public double RadiansPerUnit { get { return Factor; } }
    }
    internal sealed class SpheroidRec : ISpheroid
    {
        public SpheroidRec(string name, double a, double invF) { Name = name; SemiMajorAxis = a; InverseFlattening = invF; }
        public string Name { get; private set; }
        public double SemiMajorAxis { get; private set; }
        public double InverseFlattening { get; private set; }
        public double Flattening { get { return InverseFlattening == 0 ? 0 : 1 / InverseFlattening; } }
        public double SemiMinorAxis { get { return SemiMajorAxis * (1 - Flattening); } }
    }
    internal sealed class DatumRec : IDatum
    {
        public DatumRec(string name, ISpheroid s) { Name = name; Spheroid = s; }
        public string Name { get; private set; }
        public ISpheroid Spheroid { get; private set; }
    }
    internal sealed class MeridianRec : IPrimeMeridian
    {
        public MeridianRec(string name, double lon) { Name = name; Longitude = lon; }
        public string Name { get; private set; }
        public double Longitude { get; private set; }
    }

    public abstract class SpatialReferenceBase : ISpatialReference, IClone
    {
        internal const double MaxInt = 9007199254740990.0;
        internal string name;
        internal int code;
        internal double x0 = -5120900, y0 = -9998100, size = MaxInt / 10000, z0 = -100000, z1 = 900719825474.099, m0 = -100000, m1 = 900719825474.099;
        internal bool hasZ, hasM;
        internal abstract string Kind { get; }
        internal abstract string ToWkt();
        internal static string F(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }
        internal double Snap(double v, double origin)
        {
            double units = MaxInt / size;
            return origin + Math.Round((v - origin) * units) / units;
        }

        public string Name { get { return name; } }
        public int FactoryCode { get { return code; } }
        public ILinearUnit ZCoordinateUnit { get; set; }
        public void SetDomain(double xMin, double xMax, double yMin, double yMax)
        {
            x0 = xMin; y0 = yMin; size = Math.Max(xMax - xMin, yMax - yMin);
        }
        public void GetDomain(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = x0; yMin = y0; xMax = x0 + size; yMax = y0 + size;
        }
        public void SetFalseOriginAndUnits(double falseX, double falseY, double xyUnits)
        {
            if (xyUnits <= 0) throw new ArgumentOutOfRangeException("xyUnits");
            x0 = falseX; y0 = falseY; size = MaxInt / xyUnits;
        }
        public void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits)
        {
            falseX = x0; falseY = y0; xyUnits = MaxInt / size;
        }
        public void SetZDomain(double inZMin, double inZMax) { z0 = inZMin; z1 = inZMax; hasZ = true; }
        public void GetZDomain(out double outZMin, out double outZMax) { outZMin = z0; outZMax = z1; }
        public void SetMDomain(double inMMin, double inMMax) { m0 = inMMin; m1 = inMMax; hasM = true; }
        public void GetMDomain(out double outMMin, out double outMMax) { outMMin = m0; outMMax = m1; }
        public bool HasXYPrecision() { return true; }
        public bool HasZPrecision() { return hasZ; }
        public bool HasMPrecision() { return hasM; }

        public IClone Clone() { return (IClone)MemberwiseClone(); }
        public bool IsEqual(IClone other)
        {
            return other is ISpatialReference && GeometryConvert.SpatialReferenceToText(this) == GeometryConvert.SpatialReferenceToText((ISpatialReference)other);
        }
        public bool IsIdentical(IClone other) { return ReferenceEquals(this, other); }
        public void Assign(IClone src)
        {
            var o = (SpatialReferenceBase)src;
            if (o.GetType() != GetType()) throw new ArgumentException("Different kind of spatial reference.");
            foreach (var f in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)) f.SetValue(this, f.GetValue(o));
            ZCoordinateUnit = o.ZCoordinateUnit;
        }
        public override string ToString() { return name; }
    }

    public class UnknownCoordinateSystemClass : SpatialReferenceBase, IUnknownCoordinateSystem
    {
        public UnknownCoordinateSystemClass() { name = "Unknown"; }
        internal override string Kind { get { return "UNKNOWN"; } }
        internal override string ToWkt() { return ""; }
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        internal UnitRec unit;
        internal DatumRec datum;
        internal MeridianRec meridian;
        internal GeographicCoordinateSystemClass(string name, int code, DatumRec datum, MeridianRec meridian, UnitRec unit)
        {
            this.name = name; this.code = code; this.datum = datum; this.meridian = meridian; this.unit = unit;
            x0 = -400; y0 = -400; size = MaxInt / 1e9;
        }
        public IAngularUnit CoordinateUnit { get { return unit; } }
        public IDatum Datum { get { return datum; } }
        public IPrimeMeridian PrimeMeridian { get { return meridian; } }
        internal override string Kind { get { return "GEOGCS"; } }
        internal override string ToWkt()
        {
            var s = (SpheroidRec)datum.Spheroid;
            return string.Format("GEOGCS[\"{0}\",DATUM[\"{1}\",SPHEROID[\"{2}\",{3},{4}]],PRIMEM[\"{5}\",{6}],UNIT[\"{7}\",{8}]]",
                name, datum.Name, s.Name, F(s.SemiMajorAxis), F(s.InverseFlattening), meridian.Name, F(meridian.Longitude), unit.Name, F(unit.Factor));
        }
    }

    public class ProjectedCoordinateSystemClass : SpatialReferenceBase, IProjectedCoordinateSystem
    {
        internal GeographicCoordinateSystemClass gcs;
        internal UnitRec unit;
        internal string projection;
        internal double fe, fn, cm, sf, lat0;
        internal ProjectedCoordinateSystemClass(string name, int code, GeographicCoordinateSystemClass gcs, string projection,
            double fe, double fn, double cm, double sf, double lat0, UnitRec unit)
        {
            this.name = name; this.code = code; this.gcs = gcs; this.projection = projection;
            this.fe = fe; this.fn = fn; this.cm = cm; this.sf = sf; this.lat0 = lat0; this.unit = unit;
        }
        public ILinearUnit CoordinateUnit { get { return unit; } }
        public IGeographicCoordinateSystem GeographicCoordinateSystem { get { return gcs; } }
        public double FalseEasting { get { return fe; } }
        public double FalseNorthing { get { return fn; } }
        public double ScaleFactor { get { return sf; } }
        public double get_CentralMeridian(bool inDegrees) { return inDegrees ? cm : cm * Math.PI / 180; }
        internal override string Kind { get { return "PROJCS"; } }
        internal override string ToWkt()
        {
            return string.Format("PROJCS[\"{0}\",{1},PROJECTION[\"{2}\"],PARAMETER[\"False_Easting\",{3}],PARAMETER[\"False_Northing\",{4}],PARAMETER[\"Central_Meridian\",{5}],PARAMETER[\"Scale_Factor\",{6}],PARAMETER[\"Latitude_Of_Origin\",{7}],UNIT[\"{8}\",{9}]]",
                name, gcs.ToWkt(), projection, F(fe), F(fn), F(cm), F(sf), F(lat0), unit.Name, F(unit.Factor));
        }
    }

    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory
    {
        private static readonly UnitRec Meter = new UnitRec("Meter", 1.0, 9001);
        private static readonly UnitRec Degree = new UnitRec("Degree", 0.0174532925199433, 9102);
        // start code, count, GCS code, zone width, 0 = zone numbers with zone-prefixed false easting / 1 = central meridians, first zone or meridian
        private static readonly int[][] GkRanges =
        {
            new[] { 2327, 11, 4610, 6, 0, 13 }, new[] { 2338, 11, 4610, 6, 1, 75 }, new[] { 2349, 21, 4610, 3, 0, 25 }, new[] { 2370, 21, 4610, 3, 1, 75 },
            new[] { 21413, 11, 4214, 6, 0, 13 }, new[] { 21473, 11, 4214, 6, 1, 75 }, new[] { 2401, 21, 4214, 3, 0, 25 }, new[] { 2422, 21, 4214, 3, 1, 75 },
            new[] { 4491, 11, 4490, 6, 0, 13 }, new[] { 4502, 11, 4490, 6, 1, 75 }, new[] { 4513, 21, 4490, 3, 0, 25 }, new[] { 4534, 21, 4490, 3, 1, 75 },
        };

        /// <summary>
        /// Only the four geographic codes listed in Gcs are known to this stub, and any other code
        /// throws; the ArcObjects factory instead accepts the many predefined geographic systems of
        /// its esriSRGeoCSType enumeration.
        /// </summary>
        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType) { return Gcs(gcsType); }

        private static GeographicCoordinateSystemClass Gcs(int code)
        {
            switch (code)
            {
                case 4214: return Gcs("GCS_Beijing_1954", code, "D_Beijing_1954", "Krasovsky_1940", 6378245.0, 298.3);
                case 4610: return Gcs("GCS_Xian_1980", code, "D_Xian_1980", "Xian_1980", 6378140.0, 298.257);
                case 4490: return Gcs("GCS_China_Geodetic_Coordinate_System_2000", code, "D_China_2000", "CGCS2000", 6378137.0, 298.257222101);
                case 4326: return Gcs("GCS_WGS_1984", code, "D_WGS_1984", "WGS_1984", 6378137.0, 298.257223563);
            }
            throw new ArgumentException("Unknown geographic coordinate system code " + code);
        }
        private static GeographicCoordinateSystemClass Gcs(string name, int code, string datum, string spheroid, double a, double invF)
        {
            return new GeographicCoordinateSystemClass(name, code, new DatumRec(datum, new SpheroidRec(spheroid, a, invF)), new MeridianRec("Greenwich", 0), Degree);
        }

        /// <summary>
        /// Only the WGS 1984 UTM zones (32601 to 32660 and 32701 to 32760) and the Gauss-Kruger
        /// ranges in GkRanges can be built here, and any other code throws; ArcObjects supplies
        /// many more predefined projected systems.
        /// </summary>
        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType)
        {
            var p = Pcs(pcsType);
            if (p == null) throw new ArgumentException("Unknown projected coordinate system code " + pcsType);
            return p;
        }

        private static ProjectedCoordinateSystemClass Pcs(int code)
        {
            if (code > 32600 && code <= 32660 || code > 32700 && code <= 32760)
            {
                int z = code % 100;
                bool south = code > 32700;
                return new ProjectedCoordinateSystemClass("WGS_1984_UTM_Zone_" + z + (south ? "S" : "N"), code, Gcs(4326), "Transverse_Mercator",
                    500000, south ? 10000000 : 0, z * 6 - 183, 0.9996, 0, Meter);
            }
            foreach (var r in GkRanges)
            {
                int i = code - r[0];
                if (i < 0 || i >= r[1]) continue;
                int w = r[3], n = r[5] + (r[4] == 0 ? i : i * w);
                double cm = r[4] == 0 ? n * w - (w == 6 ? 3 : 0) : n;
                string prefix = r[2] == 4610 ? "Xian_1980" : r[2] == 4214 ? "Beijing_1954" : "CGCS2000";
                string tail = r[4] == 0 ? "Zone_" + n : r[2] == 4214 && w == 6 ? "Zone_" + (13 + i) + "N" : "CM_" + n + "E";
                return new ProjectedCoordinateSystemClass(prefix + (w == 3 ? "_3_Degree_GK_" : "_GK_") + tail, code, Gcs(r[2]), "Gauss_Kruger",
                    r[4] == 0 ? n * 1000000.0 + 500000 : 500000, 0, cm, 1.0, 0, Meter);
            }
            return null;
        }

        private static IEnumerable<int> KnownCodes()
        {
            return GkRanges.SelectMany(r => Enumerable.Range(r[0], r[1])).Concat(Enumerable.Range(32601, 60)).Concat(Enumerable.Range(32701, 60));
        }

        /// <summary>
        /// Only bracketed keyword text is read: a GEOGCS or PROJCS root becomes a plain record, and
        /// any other root keyword gives an unknown coordinate system. Parsing stops at the root's
        /// closing bracket, and bytesRead is that index.
        /// </summary>
        public void CreateESRISpatialReference(string spatialReferenceInfo, out ISpatialReference spatialReference, out int bytesRead)
        {
            int pos = 0;
            var node = Node.Read(spatialReferenceInfo, ref pos);
            spatialReference = Build(node);
            bytesRead = pos;
        }

        public ISpatialReference CreateESRISpatialReferenceFromPRJFile(string prjFile)
        {
            return Parse(System.IO.File.ReadAllText(prjFile));
        }

        internal static SpatialReferenceBase Parse(string wkt)
        {
            int pos = 0;
            return Build(Node.Read(wkt, ref pos));
        }

        private static SpatialReferenceBase Build(Node n)
        {
            switch (n.Key.ToUpperInvariant())
            {
                case "GEOGCS": return BuildGcs(n);
                case "PROJCS":
                    var g = BuildGcs(n.Child("GEOGCS"));
                    var u = n.Child("UNIT");
                    var proj = n.Child("PROJECTION");
                    var pars = n.Args.OfType<Node>().Where(x => x.Key.Equals("PARAMETER", StringComparison.OrdinalIgnoreCase))
                        .GroupBy(x => x.Str(0).ToLowerInvariant()).ToDictionary(x => x.Key, x => x.First().Num(1));
                    Func<string, double, double> p = (k, d) => pars.ContainsKey(k.ToLowerInvariant()) ? pars[k.ToLowerInvariant()] : d;
                    var pcs = new ProjectedCoordinateSystemClass(n.Str(0), 0, g, proj == null ? "" : proj.Str(0), p("False_Easting", 0), p("False_Northing", 0),
                        p("Central_Meridian", 0), p("Scale_Factor", 1), p("Latitude_Of_Origin", 0), u == null ? Meter : new UnitRec(u.Str(0), u.Num(1), 0));
                    // A parsed projected system gets a factory code only when its name matches one
                    // this stub would build itself, and 0 otherwise. The same rule holds for
                    // parsed geographic systems.
                    pcs.code = KnownCodes().FirstOrDefault(c => { var k = Pcs(c); return k.name == pcs.name; });
                    return pcs;
            }
            return new UnknownCoordinateSystemClass();
        }

        private static GeographicCoordinateSystemClass BuildGcs(Node n)
        {
            var d = n.Child("DATUM");
            var s = d == null ? null : d.Child("SPHEROID");
            var pm = n.Child("PRIMEM");
            var u = n.Child("UNIT");
            var g = new GeographicCoordinateSystemClass(n.Str(0), 0,
                new DatumRec(d == null ? "" : d.Str(0), s == null ? new SpheroidRec("", 0, 0) : new SpheroidRec(s.Str(0), s.Num(1), s.Num(2))),
                pm == null ? new MeridianRec("Greenwich", 0) : new MeridianRec(pm.Str(0), pm.Num(1)),
                u == null ? Degree : new UnitRec(u.Str(0), u.Num(1), 0));
            foreach (var c in new[] { 4214, 4610, 4490, 4326 }) if (Gcs(c).name == g.name) g.code = c;
            return g;
        }

        private sealed class Node
        {
            public string Key;
            public List<object> Args = new List<object>();
            public Node Child(string key) { return Args.OfType<Node>().FirstOrDefault(x => x.Key.Equals(key, StringComparison.OrdinalIgnoreCase)); }
            public string Str(int i) { return i < Args.Count ? Args[i] as string ?? "" : ""; }
            public double Num(int i) { return i < Args.Count && Args[i] is double ? (double)Args[i] : 0; }

            public static Node Read(string s, ref int i)
            {
                if (s == null) throw new ArgumentNullException("spatialReferenceInfo");
                Skip(s, ref i);
                int start = i;
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                var n = new Node { Key = s.Substring(start, i - start) };
                Skip(s, ref i);
                if (n.Key.Length == 0 || i >= s.Length || (s[i] != '[' && s[i] != '(')) throw new FormatException("Not a coordinate system text: " + s);
                i++;
                while (true)
                {
                    Skip(s, ref i);
                    if (i >= s.Length) throw new FormatException("Unterminated coordinate system text: " + s);
                    char c = s[i];
                    if (c == ']' || c == ')') { i++; return n; }
                    if (c == ',') { i++; continue; }
                    if (c == '"')
                    {
                        int e = s.IndexOf('"', i + 1);
                        if (e < 0) throw new FormatException("Unterminated string in: " + s);
                        n.Args.Add(s.Substring(i + 1, e - i - 1));
                        i = e + 1;
                    }
                    else if (char.IsLetter(c))
                    {
                        int st = i;
                        while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                        int id = i;
                        Skip(s, ref i);
                        if (i < s.Length && (s[i] == '[' || s[i] == '(')) { i = st; n.Args.Add(Read(s, ref i)); }
                        else n.Args.Add(s.Substring(st, id - st));
                    }
                    else
                    {
                        int st = i;
                        while (i < s.Length && ",])".IndexOf(s[i]) < 0) i++;
                        n.Args.Add(double.Parse(s.Substring(st, i - st).Trim(), CultureInfo.InvariantCulture));
                    }
                }
            }
            private static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
        }
    }
}

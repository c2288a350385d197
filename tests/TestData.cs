/*
 * Creates Access geodatabases, with tables, feature classes, rows and features, for the tests.
 * Table and FeatureClass parse short field definitions through Fields. Row and Feature take
 * alternating field name and value arguments and store the new record. OpenMain builds and seeds
 * the main database only on its first call in the application domain, and it reopens the main
 * workspace on every call.
 */
using System;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace MelreRia.CommModule.Tests
{
    /// <summary>
    /// Builds test databases through the library's own CreateLocalWorkspace and CreateDataset.
    /// A field is "NAME" (string), "NAME:i" (integer) or "NAME:d" (double).
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// A data folder beside the test assembly, created on every read so callers can write into
        /// it at once.
        /// </summary>
        public static string Folder
        {
            get
            {
                string s = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
                Directory.CreateDirectory(s);
                return s;
            }
        }

        /// <summary>
        /// Set before the database is built, so it is built at most once even if seeding throws.
        /// </summary>
        private static bool s_bMainMade;

        /// <summary>
        /// Makes the configured main database (data/Main.mdb) once, with the system tables the jobs
        /// read, and opens it as MapHelper.MainWorkspace.
        /// </summary>
        public static void OpenMain()
        {
            if (!s_bMainMade)
            {
                s_bMainMade = true;
                MapHelper.CloseMainWorkspace();
                CreateLocalWorkspace.CreateMdb(null, 2);
                MapHelper.OpenMainWorkspace(null);
                IWorkspace ws = MapHelper.MainWorkspace;
                // The password column holds Utility.MD5Encrypt of 123 rather than the plain text,
                // and admin's right is -1.
                Row(Table(ws, "LMS2USERINFO", "NAME", "PWD", "USERRIGHT:i"), "NAME", "admin", "PWD", Utility.MD5Encrypt("123"), "USERRIGHT", -1);
                Row(Table(ws, "LMS2XXZQRight", "USERNAME", "Canton", "USERRIGHT:i"), "USERNAME", "张三", "Canton", "110101", "USERRIGHT", 3);
                ITable dom = Table(ws, "LMSCodeDomain", "Name", "DomainName", "Code");
                Row(dom, "DomainName", "DL", "Code", "03", "Name", "林地");
                Row(dom, "DomainName", "DL", "Code", "01", "Name", "耕地");
                Row(dom, "DomainName", "QS", "Code", "10", "Name", "国有");
                Row(Table(ws, "LMS_METADATA", "MD_TYPE", "MD_NAME", "MD_VALUE"), "MD_TYPE", "DB", "MD_NAME", "VERSION", "MD_VALUE", "2.0");
                IWorkspace city = NewMdb("City");
                Table(city, "CITYDATA", "A");
                // The City database is a real file made by NewMdb with one table, so the attach
                // row's DbLocation points at a database that opens.
                Row(Table(ws, "LMS2AttachDb", "Name", "DbLocation", "LOGIN", "PWD", "Type:i"), "Name", "City", "DbLocation", city.PathName, "PWD", "secret", "Type", 1);
                Feature(FeatureClass(ws, "LMS2REGCITY", esriGeometryType.esriGeometryPolygon, "XZQDM", "MC", "SJKBS:i"), Square(0, 0, 10), "XZQDM", "110101", "MC", "东城区", "SJKBS", 1);
                Feature(FeatureClass(ws, "LMS2REGSCOPE", esriGeometryType.esriGeometryPolygon, "TFH", "MC", "SJKBS:i"), Square(0, 0, 10), "TFH", "J50E008001", "MC", "图幅", "SJKBS", 1);
            }
            // Runs on every call, so each later caller finds the main workspace open again.
            MapHelper.OpenMainWorkspace(null);
        }

        public static IWorkspace NewMdb(string name)
        {
            string path = Path.Combine(Folder, name + ".mdb");
            CreateLocalWorkspace.CreateMdb(path, 2);
            return new AccessWorkspaceFactoryClass().OpenFromFile(path, 0);
        }

        public static IFieldEdit2[] Fields(params string[] defs)
        {
            return Array.ConvertAll(defs, d =>
            {
                string[] p = d.Split(':');
                IFieldEdit2 f = new FieldClass();
                f.Name = p[0];
                // No suffix gives a 100-character string field, "i" gives an integer, and any
                // other suffix gives a double, so "AREA:d" and "AREA:x" both make doubles.
                f.Type = p.Length == 1 ? esriFieldType.esriFieldTypeString : p[1] == "i" ? esriFieldType.esriFieldTypeInteger : esriFieldType.esriFieldTypeDouble;
                if (p.Length == 1) f.Length = 100;
                return f;
            });
        }

        public static ITable Table(IWorkspace ws, string name, params string[] defs)
        {
            IFieldEdit2[] fields = Fields(defs);
            IFieldEdit2[] all = new IFieldEdit2[fields.Length + 1];
            // OBJECTID comes first, so the user fields start at index 1 of the array passed to
            // createTable.
            all[0] = (IFieldEdit2)CreateDataset.createOIDField("OBJECTID");
            fields.CopyTo(all, 1);
            return CreateDataset.createTable(ws, name, all);
        }

        public static IFeatureClass FeatureClass(IWorkspace ws, string name, esriGeometryType type, params string[] defs)
        {
            return new CreateDataset(ws, null, string.Empty).createFeatureClass(name, type, Fields(defs), 2);
        }

        /// <summary>Adds a row: values in field order of defs, by name.</summary>
        public static IRow Row(ITable table, params object[] nameValues)
        {
            IRow row = table.CreateRow();
            // Arguments alternate name and value: ("NAME", "a", "AREA", 2) sets two fields. An odd
            // count makes nameValues[i + 1] throw IndexOutOfRangeException before Store.
            for (int i = 0; i < nameValues.Length; i += 2)
                row.set_Value(table.FindField((string)nameValues[i]), nameValues[i + 1]);
            row.Store();
            return row;
        }

        public static IFeature Feature(IFeatureClass fc, string wkt, params object[] nameValues)
        {
            IFeature feat = fc.CreateFeature();
            feat.Shape = GeometryConvert.FromWkt(wkt, fc.ShapeType, null);
            for (int i = 0; i < nameValues.Length; i += 2)
                feat.set_Value(fc.FindField((string)nameValues[i]), nameValues[i + 1]);
            feat.Store();
            return feat;
        }

        public static string Square(double x, double y, double size)
        {
            // Square(0, 0, 10) gives POLYGON((0 0, 10 0, 10 10, 0 10, 0 0)), whose ring repeats
            // its first point to close.
            return string.Format("POLYGON(({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))", x, y, x + size, y + size);
        }
    }
}

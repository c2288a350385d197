/*
 * Exercises the geodatabase helpers against throwaway personal-geodatabase files made by TestData.
 * The helpers covered are dataset and feature-class creation, feature and row copying,
 * code-dictionary copying, and plug-in initialisation from a rule file. Each test builds its own
 * workspace and runs the helpers. It then reopens the file by path through Reopen, so the
 * assertions read what was persisted rather than the objects still held in memory. The constructor
 * runs before every test, setting the working directory and calling TestData.OpenMain. J17 hands a
 * list to InitProbe through AppDomain data under the key "J17", so the probe, loaded by path, can
 * record each Init call for the test to inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    /// <summary>Init plug-in that DynamicInit loads from this test dll by path (J17).</summary>
    public class InitProbe : ISysRuntimeInit
    {
        /// <summary>
        /// Appends the parameter dictionary it receives to the list that J17 stored in AppDomain
        /// data, then reports success. If no list was stored, the cast yields null and the Add
        /// fails, so this only works after J17 has set the slot.
        /// </summary>
        public bool Init(IDictionary<string, object> dicParams)
        {
            List<IDictionary<string, object>> calls = (List<IDictionary<string, object>>)AppDomain.CurrentDomain.GetData("J17");
            calls.Add(dicParams);
            return true;
        }
    }

    public class DataTests
    {
        public DataTests()
        {
            // Points the current directory at the test output folder, so relative paths resolve
            // there however the runner was started.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            TestData.OpenMain();
        }

        /// <summary>Opens the workspace again by path; the newer file time makes the stand-in read the file anew.</summary>
        private static IFeatureWorkspace Reopen(IWorkspace ws)
        {
            // ws.PathName must be a file path; the factory then hands back a fresh workspace
            // object on that file.
            File.SetLastWriteTimeUtc(ws.PathName, DateTime.UtcNow.AddMinutes(1));
            return (IFeatureWorkspace)new AccessWorkspaceFactoryClass().OpenFromFile(ws.PathName, 0);
        }

        [Fact]
        public void J36_CreateDataset()
        {
            IWorkspace ws = TestData.NewMdb("J36");
            ISpatialReference sr = new SpatialReferenceEnvironmentClass().CreateProjectedCoordinateSystem(4527);
            // Creating "DS" returns a dataset with that name.
            Assert.Equal("DS", CreateDataset.CreateFeatureDataset(ws, "DS", sr).Name);
            // A second create under the same name, but with an unknown coordinate system, is still
            // expected to report factory code 4527. The call therefore returns the existing
            // dataset rather than one built on the new reference.
            Assert.Equal(4527, ((IGeoDataset)CreateDataset.CreateFeatureDataset(ws, "DS", new UnknownCoordinateSystemClass())).SpatialReference.FactoryCode);
            // Field spec strings: a ":d" suffix makes a double field, ":i" an integer, and a bare
            // name a text field, as the later type checks show. ORDER is kept as a name here.
            IFeatureClass fc = new CreateDataset(ws, sr, "DS").createFeatureClass("DLTB", esriGeometryType.esriGeometryPolygon, TestData.Fields("DLBM", "TBMJ:d", "ORDER"), 2);
            // With a null spatial reference and an empty dataset name, the point class lands at
            // the workspace root. After reopening, it shows an unknown coordinate system with x
            // domain 0 to 1e8.
            new CreateDataset(ws, null, "").createFeatureClass("PT", esriGeometryType.esriGeometryPoint, null, 2);
            CreateDataset.CreateFeatureClass(ws, "", "DLTB2", fc);
            // Builds a Z-enabled polyline shape field named GEOM. Passing it as the field list
            // makes it the class's shape field, and copying that class into Z2 keeps both the name
            // and HasZ.
            IFieldEdit2 geom = (IFieldEdit2)CreateDataset.createShapeField(sr, esriGeometryType.esriGeometryPolyline);
            geom.Name = "GEOM";
            ((IGeometryDefEdit)geom.GeometryDef).HasZ = true;
            IFeatureClass z = CreateDataset.CreateFeatureClass(ws, "", "Z2", new CreateDataset(ws, sr, "").createFeatureClass("Z", esriGeometryType.esriGeometryPolyline, new[] { geom }, 1));
            Assert.Equal("GEOM", z.ShapeFieldName);
            Assert.True(z.Fields.get_Field(z.FindField("GEOM")).GeometryDef.HasZ);
            // Creating GONE inside DS returns a class whose FeatureDataset is DS; the class is
            // deleted again below.
            Assert.Equal("DS", CreateDataset.CreateFeatureClass(ws, "DS", "GONE", fc).FeatureDataset.Name);
            ITable t = TestData.Table(ws, "T1", "A", "B:i");
            // Copies T1's schema into T2, giving OBJECTID, A and an integer B.
            CreateDataset.createTable(ws, "T2", t);
            // Creates a raster catalog with an extra NOTE field; its raster field is expected to
            // be named "Raster".
            IRasterCatalog rc = new CreateDataset(ws, sr, "").createRasterCatalog("RC", esriGeometryType.esriGeometryPolygon, TestData.Fields("NOTE"));
            Assert.Equal("Raster", rc.RasterFieldName);
            // RegisterVersion is expected to return false both for this feature class and for
            // null.
            Assert.False(CreateDataset.RegisterVersion((IDataset)fc));
            Assert.False(CreateDataset.RegisterVersion(null));
            CreateDataset.deleteFcs(ws, "GONE");
            // Deleting a name that does not exist must not throw.
            CreateDataset.deleteFcs(ws, "NONE");

            // Every check below reads the reopened workspace, so it tests what was written to the
            // file.
            IFeatureWorkspace re = Reopen(ws);
            Assert.False(((IWorkspace2)re).get_NameExists(esriDatasetType.esriDTFeatureClass, "GONE"));
            IFeatureClass dltb = re.OpenFeatureClass("DLTB");
            Assert.Equal("DS", dltb.FeatureDataset.Name);
            // Fields keep creation order: OID, shape, then the three given fields, with ORDER
            // unchanged.
            Assert.Equal(new[] { "OBJECTID", "Shape", "DLBM", "TBMJ", "ORDER" }, Names(dltb.Fields));
            Assert.Equal(esriGeometryType.esriGeometryPolygon, dltb.ShapeType);
            Assert.Equal(4527, ((IGeoDataset)dltb).SpatialReference.FactoryCode);
            Assert.True(((IVersionedObject3)dltb).IsRegisteredAsVersioned);
            IFeatureClass dltb2 = re.OpenFeatureClass("DLTB2");
            // The template's keyword field gets "_T" and its index; OID first, shape last.
            Assert.Equal(new[] { "OBJECTID", "DLBM", "TBMJ", "ORDER_T4", "Shape" }, Names(dltb2.Fields));
            // Index 2 is TBMJ, which keeps its double type through the schema copy.
            Assert.Equal(esriFieldType.esriFieldTypeDouble, dltb2.Fields.get_Field(2).Type);
            Assert.Equal(4527, ((IGeoDataset)dltb2).SpatialReference.FactoryCode);
            IFeatureClass pt = re.OpenFeatureClass("PT");
            Assert.Equal(esriGeometryType.esriGeometryPoint, pt.ShapeType);
            double x0, x1, y0, y1;
            ((IGeoDataset)pt).SpatialReference.GetDomain(out x0, out x1, out y0, out y1);
            Assert.True(((IGeoDataset)pt).SpatialReference is IUnknownCoordinateSystem);
            // This is the default x domain for a class built with a null spatial reference.
            Assert.Equal(new[] { 0d, 1e8 }, new[] { x0, x1 });
            Assert.Equal(new[] { "OBJECTID", "A", "B" }, Names(re.OpenTable("T2").Fields));
            Assert.Equal(esriFieldType.esriFieldTypeInteger, re.OpenTable("T2").Fields.get_Field(2).Type);
            // The raster catalog also opens as a table. Its raster field sits after OID and shape,
            // with NOTE last.
            ITable rct = re.OpenTable("RC");
            Assert.Equal(new[] { "OBJECTID", "Shape", "Raster", "NOTE" }, Names(rct.Fields));
            Assert.Equal(esriFieldType.esriFieldTypeRaster, rct.Fields.get_Field(2).Type);
            Assert.Equal("Raster", ((IRasterWorkspaceEx)re).OpenRasterCatalog("RC").RasterFieldName);
            Assert.Equal(4527, ((IGeoDataset)rct).SpatialReference.FactoryCode);
            // The field factories give an OID-typed field even for an empty name, and they accept
            // a null spatial reference for shape and raster fields.
            Assert.Equal(esriFieldType.esriFieldTypeOID, CreateDataset.createOIDField("").Type);
            Assert.Equal("FID", CreateDataset.createOIDField("FID").Name);
            Assert.Equal("R", CreateDataset.createRasterField("R", null).Name);
            Assert.Equal(esriGeometryType.esriGeometryPolyline, CreateDataset.createShapeField(null, esriGeometryType.esriGeometryPolyline).GeometryDef.GeometryType);
        }

        /// <summary>
        /// Collects field names in index order, so schemas can be compared as plain arrays.
        /// </summary>
        private static string[] Names(IFields fields)
        {
            string[] s = new string[fields.FieldCount];
            for (int i = 0; i < s.Length; i++) s[i] = fields.get_Field(i).Name;
            return s;
        }

        [Fact]
        public void J37_DataCopy()
        {
            IWorkspace ws = TestData.NewMdb("J37");
            IFeatureClass src = TestData.FeatureClass(ws, "SRC", esriGeometryType.esriGeometryPolygon, "MC", "N:d");
            // Two squares with areas 100 and 25, plus a polygon whose vertices all lie on y = 0,
            // so its area is zero.
            TestData.Feature(src, TestData.Square(0, 0, 10), "MC", "a", "N", 1.6);
            TestData.Feature(src, TestData.Square(20, 0, 5), "MC", "b", "N", 2.0);
            TestData.Feature(src, "POLYGON((0 0, 1 0, 2 0, 0 0))", "MC", "flat", "N", 3.0);
            // The target has an extra integer ORG field that the source lacks.
            IFeatureClass dst = TestData.FeatureClass(ws, "DST", esriGeometryType.esriGeometryPolygon, "MC", "N:d", "ORG:i");
            // The zero-area feature is dropped from the count and the copy.
            Assert.Equal(2, DataCopy.FeatureClassCopyTo(src, null, dst, false));
            Assert.Equal(2, dst.FeatureCount(null));
            IQueryFilter qf = new QueryFilterClass { WhereClause = "MC = 'b'" };
            // Passing true empties the target first, so the count drops from 2 to 1. The extra
            // argument names the field that receives the source OID; b was the second feature
            // inserted, so ORG is 2.
            Assert.Equal(1, DataCopy.FeatureClassCopyTo(src, qf, dst, true, "ORG"));
            Assert.Equal(1, dst.FeatureCount(null));
            IFeature f = dst.Search(null, false).NextFeature();
            Assert.Equal("b", f.get_Value(dst.FindField("MC")));
            Assert.Equal(2, f.get_Value(dst.FindField("ORG")));
            Assert.Equal(25, ((IArea)f.Shape).Area, 6);
            // Error codes: -1 for a null source and -2 for a null target.
            Assert.Equal(-1, DataCopy.FeatureClassCopyTo(null, null, dst, false));
            Assert.Equal(-2, DataCopy.FeatureClassCopyTo(src, null, null, false));

            IFeatureClass map = TestData.FeatureClass(ws, "MAP", esriGeometryType.esriGeometryPolygon, "NAME", "N:i");
            // Lower-case names in the mapping "name=mc" still pair target NAME with source MC. N,
            // which has no mapping entry, is still filled, and 1.6 is stored in the integer field
            // as 2. All three features are copied here, including the zero-area one.
            DataCopy.copyFeatureClass(null, src, map, "name=mc");
            Assert.Equal(3, map.FeatureCount(null));
            IFeature m = map.GetFeature(1);
            Assert.Equal("a", m.get_Value(map.FindField("NAME")));
            Assert.Equal(2, m.get_Value(map.FindField("N")));
            Assert.Equal(100, ((IArea)m.Shape).Area, 6);

            ITable ts = TestData.Table(ws, "TS", "A", "B:i"), tt = TestData.Table(ws, "TT", "A", "B:i", "C");
            TestData.Row(ts, "A", "x", "B", 1);
            TestData.Row(ts, "A", "y", "B", 2);
            TestData.Row(tt, "A", "old", "C", "c");
            // Passing true clears TT's existing "old" row first. A and B are filled by matching
            // field names, while C, absent from TS, is left out.
            Assert.Equal(2, DataCopy.TableCopyTo(ts, null, tt, true));
            Assert.Equal(2, tt.RowCount(null));
            Assert.Equal(1, tt.RowCount(new QueryFilterClass { WhereClause = "A = 'y' AND B = 2" }));
            // Passing false appends, so one more row makes three, confirmed from the reopened
            // file.
            Assert.Equal(1, DataCopy.TableCopyTo(ts, new QueryFilterClass { WhereClause = "B = 1" }, tt, false));
            Assert.Equal(3, Reopen(ws).OpenTable("TT").RowCount(null));
            Assert.Equal(-2, DataCopy.TableCopyTo(ts, null, null, false));
        }

        [Fact]
        public void J38_CodeDictCopier()
        {
            ITable dom = ((IFeatureWorkspace)MapHelper.MainWorkspace).OpenTable("LMSCodeDomain");
            // Resets the D_XZQDM entries in the main code-domain table, so repeated runs start
            // from the same rows.
            dom.DeleteSearchedRows(new QueryFilterClass { WhereClause = "DomainName LIKE 'D_XZQDM%'" });
            TestData.Row(dom, "DomainName", "D_XZQDM4", "Code", "110101", "Name", "");
            TestData.Row(dom, "DomainName", "D_XZQDM5", "Code", "110101001", "Name", "东华门街道");
            IWorkspace src = TestData.NewMdb("J38s");
            ITable srcDic = TestData.Table(src, "DIC", "MC", "DM", "LX:i");
            TestData.Row(srcDic, "MC", "东城区", "DM", "110101000", "LX", 43);
            // This source row has an empty MC. The expected name for 110101001, 东华门街道, matches the
            // domain table's level-5 entry instead.
            TestData.Row(srcDic, "MC", "", "DM", "110101001", "LX", 1);
            TestData.Row(srcDic, "MC", "社区", "DM", "110101001001", "LX", 3);
            TestData.Row(srcDic, "MC", "天津", "DM", "120101", "LX", 43);

            IWorkspace a = TestData.NewMdb("J38a"), b = TestData.NewMdb("J38b");
            IFeatureClass xa = TestData.FeatureClass(a, "XZQ", esriGeometryType.esriGeometryPolygon, "XZQDM", "XZQMC");
            TestData.Feature(xa, TestData.Square(0, 0, 1), "XZQDM", "110101", "XZQMC", "东城");
            TestData.Feature(xa, TestData.Square(1, 0, 1), "XZQDM", "110102", "XZQMC", "西城区");
            // Workspace a already holds an old dictionary row with code 0, which must survive the
            // copy.
            TestData.Row(TestData.Table(a, "DIC", "MC", "DM", "LX:i"), "MC", "旧", "DM", "0", "LX", 0);
            IFeatureClass xb = TestData.FeatureClass(b, "P_XZQ", esriGeometryType.esriGeometryPolygon, "XZQDM", "XZQMC");
            TestData.Feature(xb, TestData.Square(0, 0, 1), "XZQDM", "110101", "XZQMC", "东城");
            // Workspace b has only an empty dictionary table with the P_ prefix.
            TestData.Table(b, "P_DIC", "MC", "DM", "LX:i");

            CodeDictCopier copier = new CodeDictCopier();
            // Loads codes from the domain table and from src's DIC, then copies them into each
            // file added under RootPath. The missing none.mdb is expected to be skipped without
            // failing the run.
            copier.loadDicFromMainWorkspace(true);
            copier.loadDmDicFromWorkspace(src, false);
            copier.RootPath = TestData.Folder;
            copier.addFileFromRoot("J38a.mdb");
            copier.addFileFromRoot("none.mdb");
            copier.startCopyFromSetting();
            Dictionary<string, string> got = Dic(Reopen(a).OpenTable("DIC"));
            // Six rows are expected: the old one; four source codes, with 110101000 appearing as
            // 110101 and carrying its name and LX 43; and 110102, which comes from a's own XZQ
            // feature.
            Assert.Equal(6, got.Count);
            Assert.Equal("旧|0", got["0"]);
            Assert.Equal("东城区|43", got["110101"]);
            Assert.Equal("东华门街道|1", got["110101001"]);
            Assert.Equal("社区|3", got["110101001001"]);
            Assert.Equal("天津|43", got["120101"]);
            Assert.Equal("西城区|43", got["110102"]);

            // Only codes under the target's XZQ codes, from a prefixed dictionary table.
            copier.IsCopyAllDic = false;
            // b's only XZQ feature is 110101, so 120101 and 110102 are left out.
            copier.startCopyByWorkspace((IFeatureWorkspace)b, "P_");
            got = Dic(Reopen(b).OpenTable("P_DIC"));
            Assert.Equal(new[] { "110101", "110101001", "110101001001" }, new SortedSet<string>(got.Keys));
        }

        /// <summary>
        /// Maps DM to "MC|LX". Add throws on a duplicate DM, so the test also fails if a code is
        /// written twice.
        /// </summary>
        private static Dictionary<string, string> Dic(ITable t)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            ICursor c = t.Search(null, false);
            for (IRow r = c.NextRow(); r != null; r = c.NextRow())
                d.Add((string)r.get_Value(t.FindField("DM")), r.get_Value(t.FindField("MC")) + "|" + r.get_Value(t.FindField("LX")));
            return d;
        }

        [Fact]
        public void J17_DynamicInit()
        {
            // The rule file refers to this test assembly by file name and to InitProbe by its full
            // type name.
            string cls = typeof(InitProbe).FullName, dll = Path.GetFileName(typeof(InitProbe).Assembly.Location);
            // Declares two gdbinit objects. The first runs for ibw+ibf and takes four parameters,
            // of types workspace, connectionstring, dataset and other. The second runs only for
            // ixw.
            File.WriteAllText(Path.Combine(System.Windows.Forms.Application.StartupPath, "LMSRule.xml"),
                "<LMSRule><InitRule><gdbinit>"
                + "<object runat=\"ibw+ibf\" path=\"" + dll + "\" class=\"" + cls + "\"><param name=\"ws\" type=\"workspace\"/>"
                + "<param name=\"conn\" type=\"connectionstring\"/><param name=\"ds\" type=\"dataset\"/><param name=\"x\" type=\"other\"/></object>"
                + "<object runat=\"ixw\" path=\"" + dll + "\" class=\"" + cls + "\"><param name=\"ws\" type=\"workspace\"/></object>"
                + "</gdbinit></InitRule></LMSRule>");
            List<IDictionary<string, object>> calls = new List<IDictionary<string, object>>();
            AppDomain.CurrentDomain.SetData("J17", calls);
            IWorkspace sde = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, null, "srv", "j17", "u", "p");
            DynamicInit init = new DynamicInit();
            init.setType(ImportDbType.ibf);
            init.databaseInit(new ImportDataEnv { pDataWs = sde, sSJJM = "DS", sDBUPwd = "p" });
            // Type ibf matches only the first object, so exactly one call is recorded.
            Assert.Single(calls);
            Assert.Same(sde, calls[0]["ws"]);
            // The server and database names come back upper-cased in the built connection string.
            Assert.Equal("Password=p;Persist Security Info=True;User ID=u;Data Source=SRV;Initial Catalog=J17", calls[0]["conn"]);
            Assert.Equal("DS", calls[0]["ds"]);
            // The parameter of type other arrives as null, but its key is still present, which
            // makes four entries.
            Assert.Null(calls[0]["x"]);
            Assert.Equal(4, calls[0].Count);
            init.setType(ImportDbType.ixf);
            init.databaseInit(new ImportDataEnv { pDataWs = sde });
            // ixf matches neither runat list, so no further call is recorded.
            Assert.Single(calls);
        }
    }
}

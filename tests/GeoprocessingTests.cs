/*
 * Runs the geoprocessing helper against small Access databases and checks the results. Each test
 * builds a new database with Ws and fills it with the fixed polygons from A and B. It then runs
 * GPHelper overlay, data-management, conversion, maintenance or extraction calls and checks the
 * output's feature counts, names and summed areas from Area. Every expected area comes from the
 * fixed squares, so changing A or B means working out the numbers in every test again. J49 also
 * opens an SDE workspace.
 */
using System;
using System.IO;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class GeoprocessingTests
    {
        /// <summary>
        /// The random eight-hex-digit suffix gives each test its own database file, so tests never
        /// share or collide on one .mdb.
        /// </summary>
        private static IWorkspace Ws() { return TestData.NewMdb("gp_" + Guid.NewGuid().ToString("N").Substring(0, 8)); }

        // A: two 10x10 squares (a1 at the origin, a2 at x=20); B: one 10x10 square b1 at (5,5).
        private static IFeatureClass A(IWorkspace ws)
        {
            IFeatureClass fc = TestData.FeatureClass(ws, "A", esriGeometryType.esriGeometryPolygon, "NA");
            TestData.Feature(fc, TestData.Square(0, 0, 10), "NA", "a1");
            TestData.Feature(fc, TestData.Square(20, 0, 10), "NA", "a2");
            return fc;
        }

        /// <summary>
        /// b1 spans x 5..15 and y 5..15. It overlaps a1 in the square 5..10 by 5..10 (area 25) and
        /// misses a2, which spans x 20..30; the areas asserted below are built from this.
        /// </summary>
        private static IFeatureClass B(IWorkspace ws)
        {
            IFeatureClass fc = TestData.FeatureClass(ws, "B", esriGeometryType.esriGeometryPolygon, "NB");
            TestData.Feature(fc, TestData.Square(5, 5, 10), "NB", "b1");
            return fc;
        }

        /// <summary>
        /// Sums polygon areas over an unfiltered, non-recycling cursor, so each Shape must support
        /// IArea. An empty class gives 0.
        /// </summary>
        private static double Area(IFeatureClass fc)
        {
            double d = 0;
            IFeatureCursor c = fc.Search(null, false);
            for (IFeature f = c.NextFeature(); f != null; f = c.NextFeature()) d += ((IArea)f.Shape).Area;
            return d;
        }

        [Fact]
        public void J45_PathsAndMessages()
        {
            IWorkspace ws = Ws();
            IFeatureClass a = A(ws);
            IFeatureDataset fd = CreateDataset.CreateFeatureDataset(ws, "FD", new UnknownCoordinateSystemClass());
            // The point class C is created inside FD so that getAbsPath has a nested case to
            // resolve.
            IFeatureClass inFd = new CreateDataset(ws, null, "FD").createFeatureClass("C", esriGeometryType.esriGeometryPoint, null, 2);
            Assert.Equal(ws.PathName, GPHelper.getAbsPath(ws));
            Assert.Equal(Path.Combine(ws.PathName, "A"), GPHelper.getAbsPath(a));
            Assert.Equal(Path.Combine(ws.PathName, "A"), GPHelper.getAbsPath((ITable)a));
            Assert.Equal(Path.Combine(ws.PathName, "FD"), GPHelper.getAbsPath(fd));
            // A class inside a feature dataset gets the dataset as an extra path segment, FD\C.
            Assert.Equal(Path.Combine(ws.PathName, "FD\\C"), GPHelper.getAbsPath(inFd));
            // A qualified name such as OWNER.X loses its owner prefix before it is joined to the
            // workspace path.
            Assert.Equal(Path.Combine(ws.PathName, "X"), GPHelper.getAbsPath(ws, "OWNER.X"));

            Geoprocessor gp = new Geoprocessor();
            // Dropping a missing field makes Execute return null. The code [0x2D8] then shows in
            // genGpMsg after the error label, and genGpErrMsg starts with it.
            Assert.Null(gp.Execute(new DeleteField { in_table = GPHelper.getAbsPath(a), drop_field = "NOPE" }, null));
            Assert.Contains("错误：[0x2D8]", GPHelper.genGpMsg(gp));
            Assert.StartsWith("[0x2D8]ERROR 000728", GPHelper.genGpErrMsg(gp));
            // Dropping the existing NA field succeeds. Afterwards genGpErrMsg is empty and
            // genGpMsg holds Succeeded, so both helpers read the latest run's messages.
            Assert.NotNull(gp.Execute(new DeleteField { in_table = GPHelper.getAbsPath(a), drop_field = "NA" }, null));
            Assert.Equal(string.Empty, GPHelper.genGpErrMsg(gp));
            Assert.Contains("Succeeded", GPHelper.genGpMsg(gp));
        }

        [Fact]
        public void J46_OverlayAnalysis()
        {
            IWorkspace ws = Ws();
            IFeatureClass a = A(ws), b = B(ws);
            // A minus B: a1 loses its 25 overlap (100 - 25 = 75) and a2 stays whole at 100, which
            // gives 175. With an empty name, the overload below names the output A_Erase1.
            IFeatureClass erased = GPHelper.erase(a, b, null, null, -1);
            Assert.Equal(175, Area(erased), 6);
            Assert.Equal("A_Erase1", ((IDataset)GPHelper.erase(a, b, ws, "", null, -1)).Name);

            // Only a1 meets b1, so the result is one feature of area 25 that carries both NA and
            // NB.
            IFeatureClass inter = GPHelper.intersect(a, b);
            Assert.Equal(1, inter.FeatureCount(null));
            IFeature f = inter.GetFeature(1);
            Assert.Equal("a1", f.get_Value(inter.FindField("NA")));
            Assert.Equal("b1", f.get_Value(inter.FindField("NB")));
            Assert.Equal(25, Area(inter), 6);
            // With the NO_FID option, the output has no FID_A field.
            Assert.Equal(-1, GPHelper.intersect(a, b, "I2", ws, 0.001, "NO_FID", null).FindField("FID_A"));

            // Union splits the input into a1-only (75), the overlap (25), b1-only (75) and a2
            // (100): four features totalling 275.
            IFeatureClass uni = GPHelper.union(a, b, "U", null, -1, null);
            Assert.Equal(4, uni.FeatureCount(null));
            Assert.Equal(275, Area(uni), 6);
            Assert.Equal(4, GPHelper.union(a, b).FeatureCount(null));
            // The two-argument union leaves a class A_intRslt in the workspace holding a single
            // feature.
            Assert.Equal(1, ((IFeatureWorkspace)ws).OpenFeatureClass("A_intRslt").FeatureCount(null));

            // Identity keeps A's footprint: a1 split into its overlap and remainder, plus a2. That
            // makes three features totalling 200, the area of A.
            IFeatureClass ident = GPHelper.identity(a, b, null, null, -1, null);
            Assert.Equal(3, ident.FeatureCount(null));
            Assert.Equal(200, Area(ident), 6);
            Assert.Equal(3, GPHelper.identity(GPHelper.getAbsPath(a), GPHelper.getAbsPath(b), "I3", ws, -1, null).FeatureCount(null));
            // When the identity class E has no features, the helper returns null instead of an
            // output class.
            Assert.Null(GPHelper.identity(a, TestData.FeatureClass(ws, "E", esriGeometryType.esriGeometryPolygon), null, null, -1, null));

            // Clipping A by b1 keeps only the 25-unit overlap, as one feature.
            IFeatureClass clipped = GPHelper.clip(a, b, null, null, -1);
            Assert.Equal(1, clipped.FeatureCount(null));
            Assert.Equal(25, Area(clipped), 6);
            // FD must exist before the overload that takes a dataset name can place C2 inside it.
            CreateDataset.CreateFeatureDataset(ws, "FD", new UnknownCoordinateSystemClass());
            Assert.NotNull(GPHelper.clip(a, b, "C2", ws, "FD", -1).FeatureDataset);
        }

        [Fact]
        public void J47_DataManagement()
        {
            IWorkspace ws = Ws();
            IFeatureClass a = A(ws), b = B(ws);
            IFeatureWorkspace fw = (IFeatureWorkspace)ws;
            // isEmptyFtClass treats null as empty.
            Assert.True(GPHelper.isEmptyFtClass(null));
            Assert.False(GPHelper.isEmptyFtClass(a));

            // With no name or workspace, the copy is written beside the input as A_copy. Copying
            // again to the same name still gives 2, not 4, so the existing target is replaced.
            IFeatureClass copy = GPHelper.copyFeatures(a, null, null, null);
            Assert.Equal("A_copy", ((IDataset)copy).Name);
            Assert.Equal(2, copy.FeatureCount(null));
            Assert.Equal(2, GPHelper.copyFeatures(a, "A_copy", ws, null).FeatureCount(null));

            // Appending B's one feature takes A_copy from 2 to 3, and the copy reference already
            // open sees the new row.
            GPHelper.appendTwoFeatures(ws, "A_copy", "B");
            Assert.Equal(3, copy.FeatureCount(null));

            // CopyRows works by workspace path and name and writes A's two rows into the
            // standalone table ATab.
            GPHelper.CopyRows(ws.PathName, "A", ws.PathName, "ATab");
            ITable tab = fw.OpenTable("ATab");
            Assert.Equal(2, tab.RowCount(null));
            GPHelper.deleteField(ws, "ATab", "NA");
            Assert.Equal(-1, tab.FindField("NA"));
            // Dropping a field that doesn't exist throws an Exception here, unlike the null that
            // Execute returns in J45.
            Assert.Throws<Exception>(() => GPHelper.deleteField(ws, "ATab", "NOPE"));

            // delFeatures empties the class but keeps it.
            GPHelper.delFeatures(copy);
            Assert.True(GPHelper.isEmptyFtClass(copy));
            // remove accepts a table object or a workspace plus name.
            GPHelper.remove(tab);
            Assert.False(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTTable, "ATab"));
            GPHelper.remove(ws, "A_copy");
            Assert.False(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTFeatureClass, "A_copy"));

            Assert.True(GPHelper.delDataset(b as IDataset));
            Assert.True(GPHelper.delDataset(ws, "A", esriDatasetType.esriDTFeatureClass));
            // delDataset returns true even for a name that doesn't exist, so its result doesn't
            // tell whether anything was deleted.
            Assert.True(GPHelper.delDataset(ws, "NONE", esriDatasetType.esriDTFeatureClass));
            Assert.False(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTAny, "A"));

            // The path is read before the call, because a null name removes the whole .mdb file.
            string path = ws.PathName;
            GPHelper.remove(ws, null);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void J48_ConversionAndSplitting()
        {
            IWorkspace ws = Ws();
            IFeatureClass a = A(ws), b = B(ws);
            IFeatureWorkspace fw = (IFeatureWorkspace)ws;

            // split cuts A by each B feature into classes named by the NB value. Class b1 holds
            // the 25-unit piece of a1 and keeps a1's attributes.
            GPHelper.split(a, b, "NB", ws, -1);
            IFeatureClass part = fw.OpenFeatureClass("b1");
            Assert.Equal(25, Area(part), 6);
            Assert.Equal("a1", part.GetFeature(1).get_Value(part.FindField("NA")));

            // feature2Point takes full paths. a2's centre lands at x 25, which is 20 + 10/2.
            GPHelper.feature2Point(GPHelper.getAbsPath(a), GPHelper.getAbsPath(ws, "APt"));
            IFeatureClass pts = fw.OpenFeatureClass("APt");
            Assert.Equal(esriGeometryType.esriGeometryPoint, pts.ShapeType);
            Assert.Equal(25.0, ((IPoint)pts.GetFeature(2).Shape).X, 6);

            // Building polygons from A's and B's boundaries together splits a1 and b1 into three
            // faces; a2 adds a fourth.
            GPHelper.feature2Polygon(ws, new[] { "A", "B" }, "APoly", true, 0.001);
            Assert.Equal(4, fw.OpenFeatureClass("APoly").FeatureCount(null));

            // One closed 10x10 square becomes a single line of length 40.
            GPHelper.feature2Line(ws, "B", "BLine", false, 0.001);
            IFeatureClass line = fw.OpenFeatureClass("BLine");
            Assert.Equal(esriGeometryType.esriGeometryPolyline, line.ShapeType);
            Assert.Equal(40, ((ICurve)line.GetFeature(1).Shape).Length, 6);
            // Writing into BLine again gives a count of 7 with no trace of the earlier single
            // line, so the target is replaced.
            GPHelper.feature2Line(ws, new[] { "A", "B" }, "BLine", true, 0.001);
            Assert.Equal(7, fw.OpenFeatureClass("BLine").FeatureCount(null));

            IFeatureClass multi = TestData.FeatureClass(ws, "M", esriGeometryType.esriGeometryPolygon, "NM");
            // One multipolygon of two triangles becomes two single-part features, and both keep NM
            // = m.
            TestData.Feature(multi, "MULTIPOLYGON(((0 0,1 0,1 1,0 0)),((5 5,6 5,6 6,5 5)))", "NM", "m");
            GPHelper.multipartToSinglepart(ws, "M", "MS");
            IFeatureClass single = fw.OpenFeatureClass("MS");
            Assert.Equal(2, single.FeatureCount(null));
            Assert.Equal("m", single.GetFeature(2).get_Value(single.FindField("NM")));
        }

        [Fact]
        public void J49_DatabaseMaintenance()
        {
            IWorkspace ws = Ws();
            A(ws);
            // compact works on the Access file in place. A new factory can reopen it and still
            // finds both features of A.
            GPHelper.compact(ws);
            Assert.True(new FileInfo(ws.PathName).Length > 0);
            Assert.Equal(2, ((IFeatureWorkspace)new AccessWorkspaceFactoryClass().OpenFromFile(ws.PathName, 0)).OpenFeatureClass("A").FeatureCount(null));
            // compress throws on the Access workspace and compact throws on the SDE one, so each
            // helper fails on the other kind of workspace.
            Assert.Throws<Exception>(() => GPHelper.compress(ws));

            IPropertySet ps = new PropertySetClass();
            // This needs a reachable SDE instance, named here by INSTANCE; the random DATABASE
            // name keeps runs apart.
            ps.SetProperty("INSTANCE", "sde:gptest");
            ps.SetProperty("DATABASE", "gp" + Guid.NewGuid().ToString("N").Substring(0, 8));
            IWorkspace sde = new SdeWorkspaceFactoryClass().Open(ps, 0);
            GPHelper.compress(sde);
            Assert.Throws<Exception>(() => GPHelper.compact(sde));
        }

        [Fact]
        public void J50_SpatialExtraction()
        {
            IWorkspace ws = Ws();
            IFeatureClass a = A(ws), b = B(ws);
            // Without a name the output is called A_adjoin. Only a1 meets b1, so it holds one
            // feature.
            IFeatureClass near = GPHelper.extractData(a, b, null, null);
            Assert.Equal("A_adjoin", ((IDataset)near).Name);
            Assert.Equal(1, near.FeatureCount(null));
            // The point (25,5) lies inside a2 only.
            IFeatureClass byGeom = GPHelper.extractData(a, GeometryConvert.FromWkt("POINT(25 5)", esriGeometryType.esriGeometryPoint, null), "X2", ws);
            Assert.Equal("a2", byGeom.GetFeature(1).get_Value(byGeom.FindField("NA")));
            IFeatureClass well = TestData.FeatureClass(ws, "WELL", esriGeometryType.esriGeometryPoint, "NW");
            // (5,5) falls in a1 and (25,5) in a2. (50,50) and (15,5) fall in neither square, so
            // two A features are extracted.
            foreach (string wkt in new[] { "POINT(5 5)", "POINT(25 5)", "POINT(50 50)", "POINT(15 5)" }) TestData.Feature(well, wkt, "NW", wkt);
            Assert.Equal(2, GPHelper.extractData(a, well, "W", ws).FeatureCount(null));
        }
    }
}

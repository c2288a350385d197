using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonUtilityLib;
using cvshareLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    public class GeodatabaseTests : IDisposable
    {
        private readonly IWorkspace m_oldMain = MapHelper.MainWorkspace;

        public void Dispose() { MapHelper.MainWorkspace = m_oldMain; }

        private static IWorkspace Main(string name)
        {
            IWorkspace ws = TestData.NewMdb(name);
            MapHelper.MainWorkspace = ws;
            return ws;
        }

        private static int Count(ITable t, string where)
        {
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = where;
            return t.RowCount(qf);
        }

        private static string Path2(string name) { return Path.Combine(TestData.Folder, name); }

        /// <summary>The attached-database registry plus one meta table, as the metadata jobs read them.</summary>
        private static IWorkspace MetaMain(string name, out IWorkspace data)
        {
            IWorkspace ws = Main(name);
            data = TestData.NewMdb(name + "_data");
            ITable attach = TestData.Table(ws, "LMS2AttachDb", "Name", "DbLocation", "LOGIN", "PWD", "Type:i");
            TestData.Row(attach, "Name", "data", "DbLocation", data.PathName, "Type", 2);
            IFeatureClass city = TestData.FeatureClass(ws, "LMS2REGCITY", esriGeometryType.esriGeometryPolygon, "XZQDM", "MC", "SJKBS:i", "SJJMC", "XMAX:d");
            TestData.Feature(city, TestData.Square(0, 0, 10), "XZQDM", "110101", "MC", "东城", "SJKBS", 1, "SJJMC", "CL", "XMAX", 10.0);
            TestData.Feature(city, TestData.Square(20, 0, 10), "XZQDM", "110102", "MC", "西城", "SJKBS", 1, "SJJMC", "{@}", "XMAX", 0.0);
            return ws;
        }

        [Fact]
        public void J36_SchemaCreation()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j36");
            ISpatialReference sr = new UnknownCoordinateSystemClass();
            IFeatureDataset fds = CreateDataset.CreateFeatureDataset(ws, "DS", sr);
            Assert.Same(fds, CreateDataset.CreateFeatureDataset(ws, "DS", sr));
            IFeatureClass fc = new CreateDataset(ws, sr, "DS").createFeatureClass("DLTB", esriGeometryType.esriGeometryPolygon, TestData.Fields("DLBM", "MJ:d"), 2);
            Assert.Equal("DS", fc.FeatureDataset.Name);
            Assert.True(((IVersionedObject3)fc).IsRegisteredAsVersioned);
            IFeatureClass copy = CreateDataset.CreateFeatureClass(ws, "", "DLTB2", fc);
            Assert.Equal(esriGeometryType.esriGeometryPolygon, copy.ShapeType);
            Assert.True(copy.FindField("DLBM") >= 0 && copy.FindField("MJ") >= 0);
            ITable t = CreateDataset.createTable(ws, "T", TestData.Fields("A"));
            ITable t2 = CreateDataset.createTable(ws, "T2", t);
            Assert.Equal(t.Fields.FieldCount, t2.Fields.FieldCount);
            IRasterCatalog rc = new CreateDataset(ws, sr, "").createRasterCatalog("IMG", esriGeometryType.esriGeometryPolygon, TestData.Fields("TFH"));
            Assert.True(((ITable)rc).FindField("Raster") >= 0 && ((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTRasterCatalog, "IMG"));
            Assert.Equal(esriFieldType.esriFieldTypeRaster, CreateDataset.createRasterField("", null).Type);
            CreateDataset.deleteFcs(ws, "DLTB2");
            Assert.False(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTFeatureClass, "DLTB2"));
        }

        [Fact]
        public void J37_CopyRowsAndFeatures()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j37");
            IFeatureClass src = TestData.FeatureClass(ws, "SRC", esriGeometryType.esriGeometryPolygon, "CODE", "N:i");
            TestData.Feature(src, TestData.Square(0, 0, 2), "CODE", "a", "N", 1);
            TestData.Feature(src, TestData.Square(5, 0, 1), "CODE", "b", "N", 2);
            IFeatureClass dst = TestData.FeatureClass(ws, "DST", esriGeometryType.esriGeometryPolygon, "CODE", "N:i", "ORGID:i");
            Assert.Equal(2, DataCopy.FeatureClassCopyTo(src, null, dst, false, "ORGID"));
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = "CODE = 'b'";
            Assert.Equal(2, Utility.GetFieldValue(dst.Search(qf, false).NextFeature(), "ORGID", 0));
            IFeatureClass mapped = TestData.FeatureClass(ws, "MAPPED", esriGeometryType.esriGeometryPolygon, "DM");
            DataCopy.copyFeatureClass(qf, src, mapped, "DM=CODE");
            Assert.Equal(1, Count((ITable)mapped, "DM = 'b'"));
            ITable tsrc = TestData.Table(ws, "TS", "A");
            TestData.Row(tsrc, "A", "x");
            ITable tdst = TestData.Table(ws, "TD", "A");
            Assert.Equal(1, DataCopy.TableCopyTo(tsrc, null, tdst, true));
            Assert.Equal(1, Count(tdst, "A = 'x'"));
        }

        [Fact]
        public void J38_CodeDictionaryCopy()
        {
            IWorkspace main = Main("gdb_j38");
            TestData.Row(TestData.Table(main, "LMSCodeDomain", "DomainName", "Code", "Name"), "DomainName", "D_XZQDM4", "Code", "110102", "Name", "西城区");
            IWorkspace target = TestData.NewMdb("gdb_j38_target");
            IFeatureClass xzq = TestData.FeatureClass(target, "K_XZQ", esriGeometryType.esriGeometryPolygon, "XZQDM", "XZQMC");
            TestData.Feature(xzq, TestData.Square(0, 0, 1), "XZQDM", "110101", "XZQMC", "东城区");
            ITable dic = TestData.Table(target, "K_" + ConfHelper.SurveyDicTable, "MC", "DM", "LX");
            CodeDictCopier copier = new CodeDictCopier();
            copier.loadDicFromMainWorkspace(true);
            copier.startCopyByWorkspace((IFeatureWorkspace)target, "K_");
            Assert.Equal(1, Count(dic, "DM = '110101' and MC = '东城区' and LX = '43'"));
            Assert.Equal(1, Count(dic, "DM = '110102' and MC = '西城区'"));
        }
    }
}

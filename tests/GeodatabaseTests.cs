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

        [Fact]
        public void J41_MetadataRecords()
        {
            IWorkspace data;
            MetaMain("gdb_j41", out data);
            Assert.Equal("LMS2REGCITY", MetaDataManagement.getTableNameFromType(MetaInfoType.SubWufeng));
            MetaInfoItem item = MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.SubWufeng, "110102", null);
            Assert.Equal(2, item.OID);
            Assert.Equal("西城", item.Name);
            item.setValue("MC", "西城区");
            Assert.Equal("西城区", MetaDataManagement.GetItemOfTypeByOID(MetaInfoType.SubWufeng, 2).getValue("MC", ""));
            Assert.True(item.hasShape() && item.getShape() is IPolygon);
            Assert.Equal(2, MetaDataManagement.EnumItemsFromType(MetaInfoType.SubWufeng).Cast<MetaInfoItem>().Count());
            ISpatialFilter sf = new SpatialFilterClass();
            sf.Geometry = GeometryConvert.FromWkt("POINT(25 5)", esriGeometryType.esriGeometryPoint, null);
            sf.GeometryField = "G";
            Assert.Equal(2, MetaDataManagement.EnumItemsFromTypeByQuery(MetaInfoType.SubWufeng, sf).Cast<MetaInfoItem>().Single().OID);
            Assert.Equal("G", sf.GeometryField);
            item.delete();
            Assert.Null(MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.SubWufeng, "110102", null));
        }

        [Fact]
        public void J42_TypedMetadataRecords()
        {
            IWorkspace data;
            IWorkspace ws = MetaMain("gdb_j42", out data);
            IFeatureClass xzq4 = TestData.FeatureClass(ws, "XZQ4", esriGeometryType.esriGeometryPolygon, "XZQDM");
            TestData.Feature(xzq4, TestData.Square(0, 0, 1), "XZQDM", "110101");
            TestData.Feature(xzq4, TestData.Square(1, 0, 1), "XZQDM", "110101");
            MetaSubWufengDataset meta = new MetaSubWufengDataset("110101");
            Assert.True(meta.HaveData());
            Assert.False(MetaSubWufengDataset.HaveData("110102"));
            Assert.Equal(2, ((IArea)meta.getShapeFromControlData()).Area, 6);
            ListView lv = new ListView();
            MetaSubWufengDataset.FillAllItemToControl(false, lv);
            Assert.Equal(1, lv.Items.Count);
            TestData.Table(data, "CLDLTB", "A");
            Assert.NotNull(meta.getTable("DLTB"));
            Assert.True(WorkspaceManage.isSameWorkspace(data, meta.getDataWorkspace()));
            TestData.Row(TestData.Table(ws, "LMSCPSET", "XZQDM", "XZQMC"), "XZQDM", "11", "XZQMC", "北京");
            Assert.Equal("北京", new MetaDataChg("11").getName());
        }

        [Fact]
        public void J43_RemoveRecordData()
        {
            IWorkspace data;
            MetaMain("gdb_j43", out data);
            IFeatureDataset fds = CreateDataset.CreateFeatureDataset(data, "CL", new UnknownCoordinateSystemClass());
            new CreateDataset(data, null, "CL").createFeatureClass("CLDLTB", esriGeometryType.esriGeometryPolygon, null, 2);
            TestData.FeatureClass(data, "CL_ANN", esriGeometryType.esriGeometryPoint);
            TestData.Table(data, "CLTAB", "A");
            TestData.Table(data, "OTHER", "A");
            new MetaSubWufengDataset("110101").removeAllFtClass(null);
            IWorkspace2 w2 = (IWorkspace2)data;
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTFeatureDataset, "CL"));
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTFeatureClass, "CL_ANN"));
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTTable, "CLTAB"));
            Assert.True(w2.get_NameExists(esriDatasetType.esriDTTable, "OTHER"));
        }

        [Fact]
        public void J44_AttachedDatabaseRegistry()
        {
            IWorkspace data;
            IWorkspace ws = MetaMain("gdb_j44", out data);
            foreach (string t in new[] { "LMS2REGDEM", "LMS2REGDOM", "LMS2DEGZONE", "LMS2REGDOC", "LMS2CtrlData", "LMS2SBSJ" }) TestData.Table(ws, t, "SJKBS:i");
            MetaDataAttachDb db = new MetaDataAttachDb();
            Assert.True(db.loadFromOid(1));
            Assert.Equal(2, db.getReferCount());
            Assert.True(WorkspaceManage.isSameWorkspace(data, db.getWorkspace()));
            MetaDataAttachDb added = new MetaDataAttachDb();
            added.newItem();
            added.set("remote", WorkspaceManage.DbInfo2Ids(DatabaseType.SqlServer, "", "srv", "db"), "u", "p");
            int oid = added.save();
            Assert.True(oid > 1 && added.isRemoteGdb());
            added.set("renamed", null, null, null);
            added.save();
            Assert.Equal(2, MetaDataAttachDb.getAllItem(null).Count);
            Assert.Equal("renamed", MetaDataAttachDb.getAllItem(null).Last().getName());
            ListView lv = new ListView();
            MetaDataAttachDb.FillAllItemToControl(null, (int)FeaturesDbType.LOCAL_DB, lv);
            Assert.Equal(1, lv.Items.Count);
            MetaDataAttachDb found = new MetaDataAttachDb();
            Assert.True(found.loadFromWorkspace(data));
            added.delete();
            Assert.Single(MetaDataAttachDb.getAllItem(null));
        }
    }
}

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
        public void J9_GetFieldValue_ByIndexAndName()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j9");
            ITable t = TestData.Table(ws, "T", "NAME", "N:i");
            IRow r = TestData.Row(t, "NAME", "a", "N", 7);
            IRow empty = TestData.Row(t, "NAME", "b");
            Assert.Equal(7, Utility.GetFieldValue(r, "N", 0));
            Assert.Equal("a", Utility.GetFieldValue(r, t.FindField("name"), ""));
            Assert.Equal(-1, Utility.GetFieldValue(r, "MISSING", -1));
            Assert.Equal(5, Utility.GetFieldValue(empty, "N", 5));
            IFeatureClass fc = TestData.FeatureClass(ws, "F", esriGeometryType.esriGeometryPolygon, "CODE");
            IFeature f = TestData.Feature(fc, TestData.Square(0, 0, 1), "CODE", "x");
            Assert.Equal("x", Utility.GetFieldValue(f, "CODE", ""));
            Assert.Equal("x", Utility.GetFieldValue(f, fc.FindField("CODE"), ""));
            Assert.Equal("d", Utility.GetFieldValue((IFeature)null, 0, "d"));
        }

        [Fact]
        public void J10_CodeDictionariesAndMetadataItems()
        {
            IWorkspace ws = Main("gdb_j10");
            ITable dom = TestData.Table(ws, "LMSCodeDomain", "DomainName", "Code", "Name");
            TestData.Row(dom, "DomainName", "DL", "Code", "02", "Name", "园地");
            TestData.Row(dom, "DomainName", "DL", "Code", "01", "Name", "耕地");
            TestData.Row(dom, "DomainName", "QS", "Code", "10", "Name", "国有");
            TestData.Row(dom, "Code", "99", "Name", "其他");
            Dictionary<string, string> dl = Utility.GetCodeDic("DL", null);
            Assert.Equal(new[] { "01", "02" }, dl.Keys.ToArray());
            Assert.Equal("国有", Utility.GetCodeDicValue("QS", "10", null));
            Dictionary<string, Dictionary<string, string>> multi = Utility.GetMultiCodeDic(new[] { "DL", "QS" }, null);
            Assert.Equal(2, multi.Count);
            Assert.Equal("其他", Utility.GetCodeDic(null, null)["99"]);
            ITable lx = TestData.Table(ws, "DIC", "LX:i", "DM", "MC");
            TestData.Row(lx, "LX", 1, "DM", "11", "MC", "北京");
            Assert.Equal("北京", Utility.GetCodeDicValue("1", "11", lx));
            ITable md = TestData.Table(ws, "LMS_METADATA", "MD_TYPE", "MD_NAME", "MD_VALUE");
            TestData.Row(md, "MD_TYPE", "SYS", "MD_NAME", "VER", "MD_VALUE", "2.0");
            Assert.Equal("2.0", Utility.GetMetaDataItem(ws, null, "SYS", "VER"));
            Assert.Equal(string.Empty, Utility.GetMetaDataItem(ws, "NO_TABLE", "SYS", "VER"));
        }

        [Fact]
        public void J12_SessionValuesAndWebUserLevel()
        {
            ConfHelper.UserName = "张三";
            ConfHelper.DefalutFileFolder = "/tmp/work";
            ConfHelper.SBScale = "1:500";
            VarShareClass share = new VarShareClass();
            share.Open(ModCommon.UserTable, 0);
            emVarShareValueType t = emVarShareValueType.VT_EMPTY;
            object v = null;
            share.GetVar(ModCommon.UserField, ref t, ref v);
            Assert.Equal("张三", v);
            Assert.Equal("/tmp/work", ConfHelper.DefalutFileFolder);
            Assert.Equal("1:500", ConfHelper.SBScale);
            IWorkspace ws = Main("gdb_j12");
            TestData.Row(TestData.Table(ws, ModCommon.sLmsUserTable, "NAME", "PWD", "USERRIGHT:i"), "NAME", "张三", "USERRIGHT", 2);
            string oldType = ConfHelper.SysType;
            ConfHelper.SysType = "WEBS";
            try
            {
                ConfHelper.UserLevel = ConfHelper.emDataOperatePower.NONE;
                Assert.Equal((ConfHelper.emDataOperatePower)2, ConfHelper.UserLevel);
            }
            finally { ConfHelper.SysType = oldType; ConfHelper.UserLevel = ConfHelper.emDataOperatePower.NONE; }
        }

        [Fact]
        public void J13_CityRights()
        {
            IWorkspace ws = Main("gdb_j13");
            ITable right = TestData.Table(ws, "LMS2XXZQRight", "USERNAME", "Canton", "USERRIGHT:i");
            TestData.Row(right, "USERNAME", "lee", "Canton", "110101", "USERRIGHT", 3);
            TestData.Row(right, "USERNAME", "other", "Canton", "110102", "USERRIGHT", 1);
            ConfHelper.UserName = "lee";
            ConfHelper.RefreshCityRight();
            Assert.Equal((ConfHelper.emDataOperatePower)3, ConfHelper.GetCityRight("110101"));
            Assert.Equal(ConfHelper.UserLevel, ConfHelper.GetCityRight("110102"));
        }

        [Fact]
        public void J28_OpenWorkspacesByPathAndConnection()
        {
            string dir = Path2("gdb_j28");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            Main("gdb_j28_main");
            Assert.Equal(0, CreateLocalWorkspace.CreateMdb(Path.Combine(dir, "a.mdb"), 2));
            Assert.Equal(0, CreateLocalWorkspace.CreateFdb(Path.Combine(dir, "b.gdb"), 2));
            Directory.CreateDirectory(Path.Combine(dir, "shp"));
            IWorkspace mdb = WorkspaceManage.openWorkspace(Path.Combine(dir, "a.mdb"), null, null);
            IWorkspace gdb = WorkspaceManage.openWorkspace(Path.Combine(dir, "b.gdb"), null, null);
            IWorkspace shp = WorkspaceManage.openWorkspace(Path.Combine(dir, "shp"), null, null);
            Assert.Equal(esriWorkspaceType.esriLocalDatabaseWorkspace, mdb.Type);
            Assert.Equal("{71FE75F0-EA0C-4406-873E-B7D53748AE7E}", ((IUID)gdb.WorkspaceFactory.GetClassID()).Value);
            Assert.Equal(esriWorkspaceType.esriFileSystemWorkspace, shp.Type);
            Assert.Throws<Exception>(() => WorkspaceManage.openWorkspace(Path.Combine(dir, "none.mdb"), null, null));
            Environment.SetEnvironmentVariable("MELRERIA_SDE_FOLDER", dir);
            IWorkspace sde = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, "", "srv", "land", "u", "p");
            Assert.Equal(esriWorkspaceType.esriRemoteDatabaseWorkspace, sde.Type);
            TestData.Table(sde, "T", "A");
            Assert.True(Directory.GetFiles(dir).Any(f => Path.GetFileName(f).Contains("srv")));
            WorkspaceManage.addWorkspace(mdb);
            Assert.Same(mdb, WorkspaceManage.openWorkspace(mdb.PathName, null, null));
            Assert.True(WorkspaceManage.getAllWorkspace().ContainsKey(WorkspaceManage.Workspace2Ids(mdb)));
            IWorkspace w = gdb;
            Assert.True(WorkspaceManage.closeWorkspace(ref w));
            Assert.Null(w);
        }

        [Fact]
        public void J29_OpenRegisteredDatabases()
        {
            IWorkspace data;
            IWorkspace ws = MetaMain("gdb_j29", out data);
            IFeatureClass scope = TestData.FeatureClass(ws, "LMS2REGSCOPE", esriGeometryType.esriGeometryPolygon, "TFH", "MC", "SJKBS:i");
            TestData.Feature(scope, TestData.Square(0, 0, 1), "TFH", "J50", "MC", "幅", "SJKBS", 1);
            string pwd;
            Assert.True(WorkspaceManage.isSameWorkspace(data, WorkspaceManage.openWorkspaceBySJKBS(1, out pwd)));
            Assert.Null(WorkspaceManage.openWorkspaceBySJKBS(0));
            Assert.True(WorkspaceManage.isSameWorkspace(data, WorkspaceManage.openWorkspace(scope.GetFeature(1))));
            Assert.True(WorkspaceManage.isSameWorkspace(data, WorkspaceManage.openWorkspaceFromCode("110101", WorkspaceManage.WkType.city)));
            Assert.True(WorkspaceManage.isSameWorkspace(data, WorkspaceManage.openWorkspaceFromCode("J50", WorkspaceManage.WkType.scope)));
            Assert.NotNull(WorkspaceManage.loadWorkspace(1, 1));
            Assert.NotNull(WorkspaceManage.loadWorkspace("幅", 0));
            Assert.Contains(WorkspaceManage.Workspace2Ids(data), WorkspaceManage.getAllWorkspace().Keys);
        }

        [Fact]
        public void J30_ConnectionIdsAndIdentity()
        {
            Assert.Equal(">SDE:SQLSERVER:SRV>LAND", WorkspaceManage.DbInfo2Ids(DatabaseType.SqlServer, "", "srv", "land"));
            Assert.Equal(">SDE:ORACLE10G>ORA", WorkspaceManage.DbInfo2Ids(DatabaseType.Oracle, null, "ora", "10g"));
            string type, sde, server, db;
            Assert.Equal(DatabaseType.SqlServer, WorkspaceManage.GetDbInfoFromIds(">SDE:SQLSERVER:SRV>LAND", out type, out sde, out server, out db));
            Assert.Equal("SRV", server);
            Environment.SetEnvironmentVariable("MELRERIA_SDE_FOLDER", TestData.Folder);
            IWorkspace ws = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, "", "srv", "land", "u", "p");
            Assert.Equal(">SDE:SQLSERVER:SRV>LAND", WorkspaceManage.Workspace2Ids(ws));
            Assert.Equal(">SDE:SQLSERVER:SRV>LAND", WorkspaceManage.WorkspaceName2Ids((IWorkspaceName)((IDataset)ws).FullName));
            Assert.Equal("LAND在sde:sqlserver:SRV", WorkspaceManage.GetWorkspaceAliasName(ws));
            Assert.Equal("Password=p;Persist Security Info=True;User ID=u;Data Source=SRV;Initial Catalog=LAND", WorkspaceManage.FormatAdoConnString(ws, "p"));
            IWorkspace mdb = TestData.NewMdb("gdb_j30");
            IFeatureClass fc = TestData.FeatureClass(mdb, "F", esriGeometryType.esriGeometryPoint);
            ILayer layer = MxdMapLayer.LoadLayer((IDataset)fc);
            Assert.Equal(mdb.PathName.ToUpper(), WorkspaceManage.layer2Ids(layer));
            Assert.True(WorkspaceManage.isSameWorkspace(mdb, WorkspaceManage.GetWorkspaceFromLayer(layer)));
            Assert.False(WorkspaceManage.isSameWorkspace(mdb, ws));
        }

        [Fact]
        public void J31_MainWorkspace()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j31");
            MapHelper.MainWorkspace = ws;
            Assert.True(MapHelper.OpenMainWorkspace(null));
            Assert.Same(ws, MapHelper.MainWorkspace);
            MapHelper.CloseMainWorkspace();
            Assert.Null(MapHelper.MainWorkspace);
        }

        [Fact]
        public void J32_EditSessionsSaveAndAbort()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j32");
            ITable t = TestData.Table(ws, "T", "A");
            using (WorkspaceEditMgr mgr = new WorkspaceEditMgr(ws, true))
            {
                Assert.True(((IWorkspaceEdit)mgr.Workspace).IsBeingEdited());
                TestData.Row(t, "A", "kept");
            }
            using (WorkspaceEditMgr mgr = new WorkspaceEditMgr(ws, true))
            {
                TestData.Row(t, "A", "dropped");
                mgr.AbortEdit = true;
            }
            Assert.False(((IWorkspaceEdit)ws).IsBeingEdited());
            Assert.Equal(1, t.RowCount(null));
            int state;
            Assert.True(MapHelper.WorkspaceBeginEdit(ws, false, out state));
            TestData.Row(t, "A", "saved");
            MapHelper.WorkspaceStopEdit(ws, state, false);
            Assert.Equal(2, ((IFeatureWorkspace)new AccessWorkspaceFactoryClass().OpenFromFile(ws.PathName, 0)).OpenTable("T").RowCount(null));
            Assert.False(MapHelper.IsBeingEdited());
        }

        [Fact]
        public void J33_ValidateUser()
        {
            IWorkspace ws = Main("gdb_j33");
            ITable users = TestData.Table(ws, "LMS2USERINFO", "NAME", "PWD", "USERRIGHT:i");
            TestData.Row(users, "NAME", "admin", "PWD", Utility.MD5Encrypt("secret"), "USERRIGHT", 4);
            Assert.Equal((ConfHelper.emDataOperatePower)4, MapHelper.ValidateUser("admin", "secret"));
            Assert.Equal(ConfHelper.emDataOperatePower.NONE, MapHelper.ValidateUser("admin", "wrong"));
            Assert.Equal(ConfHelper.emDataOperatePower.NONE, MapHelper.ValidateUser("o'brien", "x"));
        }

        [Fact]
        public void J34_TempWorkspace()
        {
            TempWorkspace tmp = new TempWorkspace();
            TestData.FeatureClass(tmp.Workspace, "TMP", esriGeometryType.esriGeometryPoint, "A");
            Assert.Equal("TMP", ((IDataset)tmp.getFtClass("TMP")).Name);
            string path = tmp.Workspace.PathName;
            Assert.True(File.Exists(path));
            tmp.close();
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void J35_CreateLocalMdbAndFdb()
        {
            string mdb = Path2("gdb_j35.mdb"), fdb = Path2("gdb_j35.gdb");
            if (File.Exists(mdb)) File.Delete(mdb);
            if (Directory.Exists(fdb)) Directory.Delete(fdb, true);
            Assert.Equal(0, CreateLocalWorkspace.CreateMdb(mdb, 1));
            Assert.Equal(-1, CreateLocalWorkspace.CreateMdb(mdb, 1));
            Assert.Equal(2, CreateLocalWorkspace.CreateMdb(mdb, 2));
            Assert.Equal(0, CreateLocalWorkspace.CreateFdb(fdb, 1));
            Assert.Equal(-1, CreateLocalWorkspace.CreateFdb(fdb, 1));
            Assert.Equal(2, CreateLocalWorkspace.CreateFdb(fdb, 2));
            Assert.NotNull(new FileGDBWorkspaceFactoryClass().OpenFromFile(fdb, 0) as IFeatureWorkspace);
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
        public void J40_NameAndFieldHelpers()
        {
            IWorkspace ws = TestData.NewMdb("gdb_j40");
            IFeatureClass fc = TestData.FeatureClass(ws, "Temp", esriGeometryType.esriGeometryPoint, "A");
            Assert.Equal("XZQ", MapHelper.NameNoPrefix("sde.DBO.XZQ"));
            Assert.Equal("Temp1", MapHelper.GetUnusedName((IWorkspace2)ws, null, esriDatasetType.esriDTFeatureClass));
            Assert.Equal(typeof(int), MapHelper.ToType(esriFieldType.esriFieldTypeOID));
            Assert.Equal(System.Data.DbType.Double, MapHelper.ToDbType(esriFieldType.esriFieldTypeDouble));
            IField oid = fc.Fields.get_Field(fc.FindField(fc.OIDFieldName));
            Assert.False(MapHelper.CanEditField(oid));
            Assert.True(MapHelper.CanEditField(fc.Fields.get_Field(fc.FindField("A"))));
            Assert.True(MapHelper.IsSysField(fc.Fields.get_Field(fc.FindField(fc.ShapeFieldName)), fc));
            Assert.True(MapHelper.IsBlobField(fc.Fields.get_Field(fc.FindField(fc.ShapeFieldName))));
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

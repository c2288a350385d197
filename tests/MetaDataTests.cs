/*
 * Runs the metadata layer against the shared main workspace. Before every test, the constructor
 * opens that workspace and makes sure each metadata table the code reads exists with the fields
 * the tests write. Attach creates a new Access database and registers it in the attached-database
 * table; its OID is the SJKBS value that metadata rows use to point at their data. The tests write
 * rows into the main tables, then check that MetaDataManagement and the typed Meta* classes find,
 * read, update and delete records and remove data from attached databases. The main tables are
 * shared, and each test keys its rows with codes no other test uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    /// <summary>Metadata jobs on the configured main workspace, which gets the metadata tables the code reads.</summary>
    public class MetaDataTests
    {
        private const esriGeometryType Poly = esriGeometryType.esriGeometryPolygon;

        public MetaDataTests()
        {
            // OpenMain runs after the directory change, so any relative path it uses resolves
            // against the test output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            TestData.OpenMain();
            // Field specs are a name or name:type, with i for integer and d for double fields;
            // plain names take the text values the tests write.
            Meta("LMS2REGCITY", true, "XZQDM", "MC", "SJKBS:i", "SJJMC", "XMAX:d");
            Meta("LMS2REGSCOPE", true, "TFH", "MC", "SJKBS:i", "SZXZQDM", "SJJMC");
            Meta("LMS2REGSCOPE3", true, "TFH", "SZXZQDM", "MC", "SJKBS:i", "SJJMC", "SeamState:i");
            Meta("LMS2CtrlData", true, "XZQDM", "XZQMC", "SJKBS:i", "SJJMC", "JSMJ:d");
            Meta("LMS2REGDEM", true, "TFH", "MC", "SJKBS:i", "XMAX:d");
            Meta("LMS2REGDOM", true, "TFH", "MC", "SJKBS:i", "XMAX:d");
            Meta("LMS2REGDOC", false, "BH", "MC", "WDLX", "SJKBS:i");
            Meta("LMS2DEGZONE", false, "DH", "LX:i", "MC", "SJKBS:i");
            Meta("LMS2SBSJ", false, "XZQDM", "BLC", "XZQMC", "SJKBS:i");
            Meta("LMSCPSET", false, "XZQDM", "XZQMC");
            Meta("XZQ4", true, "XZQDM");
        }

        /// <summary>Opens a main table, creating it or appending the missing fields.</summary>
        private static ITable Meta(string name, bool shape, params string[] defs)
        {
            // A table left over from an earlier run gets only the fields it lacks, so the
            // constructor can run again and again. A new table is made as a polygon feature class
            // when shape is set.
            IWorkspace ws = MapHelper.MainWorkspace;
            if (!((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTAny, name))
                return shape ? (ITable)TestData.FeatureClass(ws, name, Poly, defs) : TestData.Table(ws, name, defs);
            ITable t = ((IFeatureWorkspace)ws).OpenTable(name);
            foreach (IFieldEdit2 f in TestData.Fields(defs)) if (t.FindField(f.Name) < 0) t.AddField(f);
            return t;
        }

        private static ITable Main(MetaInfoType type) { return MetaDataManagement.getMainTableFromType(type); }

        /// <summary>
        /// POINT text gives a point geometry; any other text is read as a polygon.
        /// </summary>
        private static IGeometry Geom(string wkt) { return GeometryConvert.FromWkt(wkt, wkt.StartsWith("POINT") ? esriGeometryType.esriGeometryPoint : Poly, null); }

        /// <summary>A fresh attached database registered in LMS2AttachDb; returns its OID (the SJKBS value).</summary>
        private static int Attach(string name, out IWorkspace ws)
        {
            ws = TestData.NewMdb(name);
            // The row stores the new file's path as DbLocation.
            return TestData.Row(Main(MetaInfoType.AttachDB), "Name", name, "DbLocation", ws.PathName, "Type", 5).OID;
        }

        [Fact]
        public void J41_MetadataTablesFindListReadWrite()
        {
            // DOM maps to LMS2REGDEM, the same table the DEM classes use. An unknown type gives an
            // empty name and a null table.
            Assert.Equal("LMS2REGDEM", MetaDataManagement.getTableNameFromType(MetaInfoType.DOM));
            Assert.Equal("LMS2REGSCOPE3", MetaDataManagement.getTableNameFromType(MetaInfoType.Fenfu));
            Assert.Equal(string.Empty, MetaDataManagement.getTableNameFromType((MetaInfoType)99));
            Assert.Null(MetaDataManagement.getMainTableFromType((MetaInfoType)99));
            // Exactly DLTB and XZQ are expected, in that order.
            Assert.Equal(new[] { "DLTB", "XZQ" }, MetaDataManagement.EnumMangementFeatureClassNames().ToArray());
            IWorkspace data;
            int db = Attach("meta41", out data);
            // The Suobian row is found by XZQDM plus BLC. Its SJKBS leads through the registry to
            // the attached database and its workspace, and it has no shape.
            IRow sb = TestData.Row(Main(MetaInfoType.Suobian), "XZQDM", "410101", "BLC", "1:1万", "XZQMC", "金水", "SJKBS", db);
            MetaInfoItem item = MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.Suobian, "410101", "1:1万");
            Assert.Equal(sb.OID, item.OID);
            Assert.Equal("金水", item.Name);
            Assert.Equal(db, item.SJKBS);
            Assert.Equal("meta41", item.AttachDb.getName());
            Assert.True(WorkspaceManage.isSameWorkspace(data, item.DataWorkspace));
            Assert.False(item.hasShape());
            Assert.Null(item.getShape());
            Assert.Equal(sb.OID, MetaDataManagement.GetItemOfTypeByRow(MetaInfoType.Suobian, sb).MetaRow.OID);
            Assert.Null(MetaDataManagement.GetItemOfTypeByRow(MetaInfoType.Suobian, null));
            // Lookups that match no row return null, as does the zone lookup with LX 0 below.
            Assert.Null(MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.AttachDB, "City", null));
            TestData.Row(Main(MetaInfoType.Touyingdai), "DH", "38", "LX", 1, "MC", "38带");
            Assert.Equal("38带", MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.Touyingdai, "38", "1").Name);
            Assert.Null(MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.Touyingdai, "38", "0"));

            IFeatureClass dom = (IFeatureClass)Main(MetaInfoType.DOM);
            TestData.Feature(dom, TestData.Square(100, 100, 10), "TFH", "J41A", "MC", "甲");
            TestData.Feature(dom, TestData.Square(120, 100, 10), "TFH", "J41B", "MC", "乙");
            // One item is returned per row of the table.
            Assert.Equal(((ITable)dom).RowCount(null), MetaDataManagement.EnumItemsFromType(MetaInfoType.DOM).Cast<MetaInfoItem>().Count());
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = "TFH LIKE 'J41%'";
            // The attribute filter returns only the two rows written here.
            Assert.Equal(new[] { "甲", "乙" }, MetaDataManagement.EnumItemsFromTypeByQuery(MetaInfoType.DOM, qf).Cast<MetaInfoItem>().Select(x => x.Name).ToArray());
            ISpatialFilter sf = new SpatialFilterClass();
            sf.Geometry = Geom("POINT(125 105)");
            sf.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            // The point (125,105) falls only in J41B's square (x 120..130, y 100..110). The
            // assertion after the query shows the caller's GeometryField is unchanged.
            sf.GeometryField = "G";
            MetaInfoItem b = MetaDataManagement.EnumItemsFromTypeByQuery(MetaInfoType.DOM, sf).Cast<MetaInfoItem>().Single();
            Assert.Equal("J41B", b.getValue("TFH", ""));
            Assert.Equal("G", sf.GeometryField);

            // setValue takes a field name or an index from findField and is stored at once. An OID
            // re-read sees the new name, XMAX 5 and a 2x2 square of area 4, and an unknown field
            // name throws.
            b.setValue("MC", "丙");
            b.setValue(b.findField("XMAX"), 5.0);
            b.setShape(Geom(TestData.Square(0, 0, 2)));
            Assert.Throws<Exception>(() => b.setValue("NONE", 1));
            MetaInfoItem again = MetaDataManagement.GetItemOfTypeByOID(MetaInfoType.DOM, b.OID);
            Assert.Equal("丙", again.Name);
            Assert.Equal(5.0, again.getValue(again.findField("XMAX"), 0.0));
            Assert.Equal(4.0, ((IArea)again.getShape()).Area, 6);
            Assert.Equal("LMS2REGDEM", ((IDataset)again.MetaTable).Name);
            // delete removes only this row: J41B is gone while J41A is still found.
            again.delete();
            Assert.Null(MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.DOM, null, "J41B"));
            Assert.NotNull(MetaDataManagement.GetItemOfTypeByKeys(MetaInfoType.DOM, null, "J41A"));
        }

        [Fact]
        public void J42_TypedRecords()
        {
            IWorkspace data;
            int db = Attach("meta42", out data);
            // The attached database holds the feature class CLDLTB and the tables XZQ and CLXZQ,
            // so the SJJMC value decides which object a record sees.
            TestData.FeatureClass(data, "CLDLTB", Poly, "A");
            TestData.Table(data, "XZQ", "A");
            TestData.Table(data, "CLXZQ", "A");
            IFeatureClass city = (IFeatureClass)Main(MetaInfoType.SubWufeng);
            IFeature east = TestData.Feature(city, TestData.Square(0, 0, 5), "XZQDM", "420101", "MC", "江岸", "SJKBS", db, "SJJMC", "CL", "XMAX", 5.0);
            IFeature west = TestData.Feature(city, TestData.Square(0, 0, 7), "XZQDM", "420102", "MC", "江汉", "SJKBS", db, "SJJMC", "{@}", "XMAX", 0.0);
            // Two unit squares in XZQ4 under 420101 give a control shape of area 2, so every
            // matching XZQ4 feature counts. 420102 has none, and its result matches its own 7x7
            // square, area 49.
            TestData.Feature((IFeatureClass)Meta("XZQ4", true), TestData.Square(0, 0, 1), "XZQDM", "420101");
            TestData.Feature((IFeatureClass)Meta("XZQ4", true), TestData.Square(1, 0, 1), "XZQDM", "420101");

            MetaSubWufengDataset wf = new MetaSubWufengDataset("420101");
            Assert.Equal("LMS2REGCITY", MetaSubWufengDataset.MetaTableName());
            Assert.Equal("江岸", wf.getName());
            Assert.Equal("420101", wf.getXZQDM());
            Assert.Equal(string.Empty, wf.getTFH());
            Assert.Equal(db, wf.getSJKBS());
            Assert.Equal("meta42", wf.getAttachDb().getName());
            Assert.True(wf.HaveData());
            Assert.True(MetaSubWufengDataset.HaveData(east));
            Assert.False(MetaSubWufengDataset.HaveData("420102"));
            Assert.False(MetaSubWufengDataset.HaveData((IRow)null));
            Assert.Equal(2.0, ((IArea)wf.getShapeFromControlData()).Area, 6);
            MetaSubWufengDataset han = new MetaSubWufengDataset(new MetaSubWufengDataset(west.OID).getMetaInfo());
            Assert.Equal(49.0, ((IArea)han.getShapeFromControlData()).Area, 6);
            // With true, getSJJMC turns the {@} marker into empty text; with false it returns the
            // marker unchanged.
            Assert.Equal("{@}", han.getSJJMC(false));
            Assert.Equal(string.Empty, han.getSJJMC(true));
            // CL + DLTB gives CLDLTB. CLXZQ is a table, so getFtClass("XZQ") gives null, while
            // han, with {@}, reaches the table XZQ through getTable.
            Assert.Equal("CLDLTB", ((IDataset)wf.getFtClass("DLTB")).Name);
            Assert.Null(wf.getFtClass("XZQ"));
            Assert.NotNull(han.getTable("XZQ"));
            Assert.True(WorkspaceManage.isSameWorkspace(data, han.getDataWorkspace()));

            ListView lv = new ListView();
            // With false, the ListView gets Name = OID, Tag = SJKBS and sub-items for the code and
            // SJJMC, and records without data such as 420102 are left out.
            MetaSubWufengDataset.FillAllItemToControl(false, lv);
            ListViewItem li = lv.Items.Cast<ListViewItem>().Single(x => x.SubItems[1].Text == "420101");
            Assert.Equal(east.OID.ToString(), li.Name);
            Assert.Equal(db, li.Tag);
            Assert.Equal("CL", li.SubItems[2].Text);
            Assert.DoesNotContain(lv.Items.Cast<ListViewItem>(), x => x.SubItems[1].Text == "420102");
            ComboBox cb = new ComboBox();
            // With true, the combo box gets one item per row, each tagged with an ArrayList of
            // OID, code, SJKBS and SJJMC.
            MetaSubWufengDataset.FillAllItemToControl(true, cb);
            Assert.Equal(city.FeatureCount(null), cb.Items.Count);
            ArrayList tag = cb.Items.Cast<LCBoxItem>().Select(x => (ArrayList)x.Tag).Single(t => "420102".Equals(t[1]));
            Assert.Equal(new object[] { west.OID, "420102", db, "{@}" }, tag.ToArray());

            TestData.Feature((IFeatureClass)Main(MetaInfoType.SubFenfu), TestData.Square(0, 0, 1), "TFH", "H50E001001", "SZXZQDM", "420101", "MC", "幅", "SJKBS", db, "SJJMC", "CL");
            MetaSubFenfuDataset sub = new MetaSubFenfuDataset("420101", "H50E001001");
            Assert.Equal("H50E001001", sub.getTFH());
            Assert.Equal("420101", sub.getXZQDM());
            Assert.NotNull(sub.getTable("DLTB"));
            TestData.Feature((IFeatureClass)Main(MetaInfoType.Fenfu), TestData.Square(0, 0, 1), "TFH", "H50E001002", "SZXZQDM", "420101", "SeamState", 21);
            MetaFenfuDataset ff = new MetaFenfuDataset("420101", "H50E001002");
            // SeamState 21 shows as 正在合并, and a record built from null gives 不确定.
            Assert.Equal("正在合并", ff.getEditStatusStr());
            Assert.Equal("H50E001002", ff.getTFH());
            Assert.Equal("不确定", new MetaFenfuDataset((MetaInfoItem)null).getEditStatusStr());
            TestData.Feature((IFeatureClass)Main(MetaInfoType.Wufeng), TestData.Square(0, 0, 1), "XZQDM", "42", "XZQMC", "湖北", "JSMJ", 3.5);
            MetaWufengDataset wu = new MetaWufengDataset("42");
            Assert.Equal("湖北", wu.getName());
            Assert.True(wu.HaveData());
            Assert.Equal("42", new MetaWufengDataset(wu.getMetaInfo().OID).getXZQDM());

            TestData.Row(Main(MetaInfoType.Biangenbao), "XZQDM", "4201", "XZQMC", "武汉");
            MetaDataChg chg = new MetaDataChg("4201");
            Assert.Equal("武汉", chg.getName());
            Assert.Equal("4201", new MetaDataChg(chg.getMetaInfo().OID).getXZQDM());
            Assert.False(chg.HaveData());
            Assert.Equal("LMSCPSET", MetaDataChg.MetaTableName());
            TestData.Row(Main(MetaInfoType.Touyingdai), "DH", "39", "LX", MetaDataZone.LX_XJ3D);
            MetaDataZone zone = new MetaDataZone("39", MetaDataZone.LX_XJ3D);
            Assert.Equal("39", zone.getDH());
            // LX_XJ3D is stored as 1.
            Assert.Equal(1, zone.getLX());
            TestData.Feature((IFeatureClass)MetaDataDOM.MetaTable(), TestData.Square(0, 0, 1), "TFH", "J42", "MC", "影像", "XMAX", 1.0);
            TestData.Feature((IFeatureClass)MetaDataDEM.MetaTable(), TestData.Square(0, 0, 1), "TFH", "J42", "MC", "高程");
            Assert.Equal("LMS2REGDEM", MetaDataDOM.MetaTableName());
            // Both rows carry TFH J42 in the one table. HaveData is true through MetaDataDOM and
            // false through MetaDataDEM, and the DEM lookup reads the row named 高程.
            Assert.True(new MetaDataDOM("J42").HaveData());
            Assert.Equal("高程", new MetaDataDEM("J42").getName());
            Assert.False(new MetaDataDEM("J42").HaveData());
            TestData.Row(MetaDataDOC.MetaTable(), "BH", "D42", "MC", "文档", "WDLX", "pdf");
            Assert.True(new MetaDataDOC("D42").HaveData());
            Assert.Equal("文档", new MetaDataDOC("D42").getName());
            // A null item gives an empty name and SJKBS -1 instead of throwing.
            Assert.Equal(string.Empty, new MetaDataDOC((MetaInfoItem)null).getName());
            Assert.Equal(-1, new MetaDataDOC((MetaInfoItem)null).getSJKBS());
        }

        [Fact]
        public void J43_RemoveRecordDataFromAttachedDb()
        {
            // The sub-sheet kind: rows of this sheet (SZXZQ, SZTFH) go, from the dataset's classes and classes named by prefix.
            IWorkspace data;
            int db = Attach("meta43f", out data);
            CreateDataset.CreateFeatureDataset(data, "TD", new UnknownCoordinateSystemClass());
            // TDDLTB sits inside dataset TD, TDXZQ sits at the root with the TD prefix, and OTHER
            // matches neither; each class gets one row per sheet.
            IFeatureClass inner = new CreateDataset(data, null, "TD").createFeatureClass("TDDLTB", Poly, TestData.Fields("SZXZQ", "SZTFH"), 2);
            IFeatureClass root = TestData.FeatureClass(data, "TDXZQ", Poly, "SZXZQ", "SZTFH");
            IFeatureClass other = TestData.FeatureClass(data, "OTHER", Poly, "SZXZQ", "SZTFH");
            foreach (IFeatureClass fc in new[] { inner, root, other })
                foreach (string tfh in new[] { "I50E001001", "I50E001002" })
                    TestData.Feature(fc, TestData.Square(0, 0, 1), "SZXZQ", "430101", "SZTFH", tfh);
            TestData.Feature((IFeatureClass)Main(MetaInfoType.SubFenfu), TestData.Square(0, 0, 1), "TFH", "I50E001001", "SZXZQDM", "430101", "SJKBS", db, "SJJMC", "TD");
            List<string> log = new List<string>();
            // The callback receives the start message, one message per class cleared and an end
            // message. Only the I50E001001 rows are removed, and OTHER is untouched.
            new MetaSubFenfuDataset("430101", "I50E001001").removeAllFtClass((m, s, c) => log.Add(m));
            Assert.Equal(new[] { "开始删除", "删除：TDDLTB", "删除：TDXZQ", "删除结束" }, log.ToArray());
            // The edit session opened for the deletion is closed again afterwards.
            Assert.False(((IWorkspaceEdit)data).IsBeingEdited());
            IQueryFilter qf = new QueryFilterClass();
            qf.WhereClause = "SZTFH = 'I50E001001'";
            Assert.Equal(new[] { 0, 0, 1 }, new[] { inner, root, other }.Select(fc => fc.FeatureCount(qf)).ToArray());
            Assert.Equal(new[] { 1, 1, 2 }, new[] { inner, root, other }.Select(fc => fc.FeatureCount(null)).ToArray());
            // A failure part-way aborts the edit session: rows deleted before it come back.
            TestData.FeatureClass(data, "TDBAD", Poly, "A");
            TestData.Feature((IFeatureClass)Main(MetaInfoType.SubFenfu), TestData.Square(0, 0, 1), "TFH", "I50E001002", "SZXZQDM", "430101", "SJKBS", db, "SJJMC", "TD");
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => new MetaSubFenfuDataset("430101", "I50E001002").removeAllFtClass(null));
            Assert.False(((IWorkspaceEdit)data).IsBeingEdited());
            Assert.Equal(new[] { 1, 1, 2 }, new[] { inner, root, other }.Select(fc => fc.FeatureCount(null)).ToArray());
            TestData.Feature((IFeatureClass)Main(MetaInfoType.Fenfu), TestData.Square(0, 0, 1), "TFH", "I50E001002", "SZXZQDM", "430101", "SJKBS", db);
            // On the Fenfu record, removeObjectClass throws an Exception.
            Assert.Throws<Exception>(() => new MetaFenfuDataset("430101", "I50E001002").removeObjectClass(true, true, null));

            // The other kind: the dataset by name, classes and tables by prefix; the global flag takes everything.
            db = Attach("meta43w", out data);
            CreateDataset.CreateFeatureDataset(data, "CL", new UnknownCoordinateSystemClass());
            new CreateDataset(data, null, "CL").createFeatureClass("CLDLTB", Poly, null, 2);
            TestData.FeatureClass(data, "CL_ANN", esriGeometryType.esriGeometryPoint);
            TestData.Table(data, "CLTAB", "A");
            TestData.Table(data, "OTHER", "A");
            IFeatureClass city = (IFeatureClass)Main(MetaInfoType.SubWufeng);
            TestData.Feature(city, TestData.Square(0, 0, 1), "XZQDM", "430102", "SJKBS", db, "SJJMC", "CL");
            TestData.Feature(city, TestData.Square(0, 0, 1), "XZQDM", "430103", "SJKBS", db, "SJJMC", "{@}");
            IWorkspace2 w2 = (IWorkspace2)data;
            // This drops dataset CL with its class and the CL-prefixed feature class CL_ANN but
            // keeps CLTAB. The next call, with the flags swapped, removes CL-prefixed tables and
            // leaves OTHER.
            new MetaSubWufengDataset("430102").removeObjectClass(true, false, null);
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTFeatureDataset, "CL"));
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTFeatureClass, "CLDLTB"));
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTFeatureClass, "CL_ANN"));
            Assert.True(w2.get_NameExists(esriDatasetType.esriDTTable, "CLTAB"));
            new MetaSubWufengDataset("430102").removeObjectClassFromWF(false, true, null);
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTTable, "CLTAB"));
            Assert.True(w2.get_NameExists(esriDatasetType.esriDTTable, "OTHER"));
            TestData.FeatureClass(data, "ANY", esriGeometryType.esriGeometryPoint);
            // With SJJMC {@}, every remaining class and table goes, OTHER and ANY included.
            new MetaSubWufengDataset("430103").removeAllFtClass(null);
            Assert.False(w2.get_NameExists(esriDatasetType.esriDTAny, "OTHER") || w2.get_NameExists(esriDatasetType.esriDTAny, "ANY"));
        }

        [Fact]
        public void J44_AttachedDatabaseRegistry()
        {
            IWorkspace data = TestData.NewMdb("meta44");
            ITable reg = MetaDataAttachDb.MetaTable();
            // remote44 points at SQL Server through a connection id string, and its Type 44 puts
            // it in the filtered lists below.
            TestData.Row(reg, "Name", "remote44", "DbLocation", WorkspaceManage.DbInfo2Ids(DatabaseType.SqlServer, "", "srv", "db"), "Type", 44);
            MetaDataAttachDb db = new MetaDataAttachDb();
            // newItem starts a blank record. set takes name, location, user and password; the
            // location here comes from setWorkspace, and save inserts the row and returns its OID.
            db.newItem();
            db.set("local44", null, "u", "p");
            db.setWorkspace(data);
            int oid = db.save();
            Assert.Equal(oid, db.getOid());
            IRow typed = reg.GetRow(oid);
            // Type is written straight to the row, so that getAllItem("44") picks this record up.
            typed.set_Value(reg.FindField("Type"), 44);
            typed.Store();
            // A null user keeps u, as the loaded values show, and save updates the same row and
            // returns the same OID.
            db.set("本地44", null, null, "p2");
            Assert.Equal(oid, db.save());

            MetaDataAttachDb loaded = new MetaDataAttachDb();
            Assert.True(loaded.loadFromOid(oid));
            Assert.Equal(new[] { "本地44", WorkspaceManage.Workspace2Ids(data), "u", "p2" }, new[] { loaded.getName(), loaded.getDbLocation(), loaded.getUserName(), loaded.getPassWord() });
            Assert.False(loaded.isRemoteGdb());
            Assert.True(WorkspaceManage.isSameWorkspace(data, loaded.getWorkspace()));
            MetaDataAttachDb byWs = new MetaDataAttachDb();
            Assert.True(byWs.loadFromWorkspace(data));
            Assert.Equal(oid, byWs.getOid());

            // getAllItem filters by the Type text, and null returns every row.
            List<MetaDataAttachDb> all = MetaDataAttachDb.getAllItem("44");
            Assert.Equal(new[] { "remote44", "本地44" }, all.Select(x => x.getName()).ToArray());
            Assert.True(all[0].isRemoteGdb());
            Assert.Equal(reg.RowCount(null), MetaDataAttachDb.getAllItem(null).Count);
            ListView lv = new ListView();
            // The FeaturesDbType mask chooses local, remote or both, and each call replaces the
            // list's items.
            MetaDataAttachDb.FillAllItemToControl("44", (int)FeaturesDbType.LOCAL_DB, lv);
            Assert.Equal(oid.ToString(), lv.Items.Cast<ListViewItem>().Single().Name);
            MetaDataAttachDb.FillAllItemToControl("44", (int)FeaturesDbType.REMOTE_DB, lv);
            Assert.Equal("remote44", ((MetaDataAttachDb)lv.Items[0].Tag).getName());
            MetaDataAttachDb.FillAllItemToControl("44", (int)(FeaturesDbType.REMOTE_DB | FeaturesDbType.LOCAL_DB), lv);
            Assert.Equal(2, lv.Items.Count);

            // Four rows reference the OID, yet getReferCount reports 3.
            TestData.Row(Main(MetaInfoType.Suobian), "XZQDM", "44", "SJKBS", oid);
            TestData.Feature((IFeatureClass)Main(MetaInfoType.DOM), TestData.Square(0, 0, 1), "TFH", "J44", "SJKBS", oid);
            TestData.Feature((IFeatureClass)Main(MetaInfoType.SubWufeng), TestData.Square(0, 0, 1), "XZQDM", "440101", "SJKBS", oid);
            TestData.Feature((IFeatureClass)Main(MetaInfoType.SubFenfu), TestData.Square(0, 0, 1), "TFH", "J44", "SJKBS", oid);
            Assert.Equal(3, loaded.getReferCount());

            // delete removes the registry row, and deleteByOid on the OID that is already gone is
            // expected to complete without an exception.
            loaded.delete();
            Assert.Equal(new[] { "remote44" }, MetaDataAttachDb.getAllItem("44").Select(x => x.getName()).ToArray());
            loaded.deleteByOid(oid);
        }
    }
}

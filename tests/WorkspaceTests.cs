/*
 * Runs the module's workspace, configuration and utility helpers against geodatabases that
 * TestData builds on disk, plus the main workspace and application config. ConfHelper, MapHelper
 * and WorkspaceManage keep static state: the user name, level, system type, main workspace and
 * workspace cache set in one step are read back by later calls. Tests that change the config file
 * or system type put them back in finally blocks, so later tests still see the Access main
 * database in desktop mode. Expected values such as dictionary codes, metadata and county rights
 * come from fixture data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;

namespace MelreRia.CommModule.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so the constructor below runs before every test.
    /// </summary>
    public class WorkspaceTests
    {
        public WorkspaceTests()
        {
            // Relative paths such as "data/Main.mdb" and the configured DataPath "data" resolve
            // against the current directory, which the test runner may set to another folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // This runs before each test, and again after J14 closes the main workspace, so tests
            // that read MapHelper.MainWorkspace find it open.
            TestData.OpenMain();
        }

        [Fact]
        public void J9_FieldValueWithDefault()
        {
            ITable t = TestData.Table(TestData.NewMdb("J9"), "T", "NAME", "N:i");
            // Only N is set, so NAME stays empty, and reading it returns the default.
            IRow row = TestData.Row(t, "N", 7);
            Assert.Equal(7, Utility.GetFieldValue(row, "N", 0));
            Assert.Equal("x", Utility.GetFieldValue(row, "NAME", "x"));
            // The lookup uses the field index, and the default's type sets the result type: the
            // stored 7 comes back as 7.0.
            Assert.Equal(7.0, Utility.GetFieldValue(row, t.FindField("N"), 0.0));
            // A field name that does not exist returns the default instead of throwing.
            Assert.Equal("d", Utility.GetFieldValue(row, "MISSING", "d"));
            IFeatureClass fc = TestData.FeatureClass(TestData.NewMdb("J9f"), "F", esriGeometryType.esriGeometryPolygon, "MC");
            IFeature feat = TestData.Feature(fc, TestData.Square(0, 0, 1), "MC", "a");
            Assert.Equal("a", Utility.GetFieldValue(feat, "MC", ""));
            // A null feature returns the default, whatever the index.
            Assert.Equal("z", Utility.GetFieldValue((IFeature)null, 0, "z"));
        }

        [Fact]
        public void J10_CodeDictionariesAndMetadata()
        {
            // The outer key is the dictionary type and the inner key is the code; a null table
            // makes the lookup use the fixture's own dictionary.
            Dictionary<string, Dictionary<string, string>> dic = Utility.GetMultiCodeDic(new[] { "DL", "QS" }, null);
            Assert.Equal("耕地", dic["DL"]["01"]);
            Assert.Equal("国有", dic["QS"]["10"]);
            // The keys come back as exactly 01 then 03, so the fixture's DL type holds only those
            // two codes, in that order.
            Assert.Equal(new[] { "01", "03" }, new List<string>(Utility.GetCodeDic("DL", null).Keys));
            Assert.Equal("林地", Utility.GetCodeDicValue("DL", "03", null));
            ITable lx = TestData.Table(TestData.NewMdb("J10"), "DIC", "MC", "DM", "LX:i");
            // A row in a custom dictionary table: MC holds the text, DM the code, LX the integer
            // type.
            TestData.Row(lx, "MC", "乡", "DM", "1", "LX", 5);
            // The type is passed as the string "5" and still matches the integer LX value 5.
            Assert.Equal("乡", Utility.GetCodeDicValue("5", "1", lx));
            Assert.Equal("乡", Utility.GetCodeDic("5", lx)["1"]);
            Assert.Equal("2.0", Utility.GetMetaDataItem(MapHelper.MainWorkspace, null, "DB", "VERSION"));
            // A key that does not exist in the group gives an empty string, not null.
            Assert.Equal(string.Empty, Utility.GetMetaDataItem(MapHelper.MainWorkspace, null, "DB", "NONE"));
        }

        [Fact]
        public void J11_ApplicationSettings()
        {
            Assert.Equal(10000, ConfHelper.XYUnits);
            // ZeroValue is 0.1 divided by XYUnits, so 10000 units give 0.00001.
            Assert.Equal(0.1 / 10000, ConfHelper.ZeroValue);
            Assert.Equal(0.001, ConfHelper.DefaultTolerance);
            Assert.Equal("data", ConfHelper.DataPath);
            Assert.Equal("DLTB", ConfHelper.GetWorkLayerName());
            Assert.Equal(3, ConfHelper.BJXZQLX);
            Assert.Equal("县级", ConfHelper.BJXZQJB);
            Assert.Equal("DIC", ConfHelper.SurveyDicTable);
            Assert.False(ConfHelper.IsWebService);
        }

        [Fact]
        public void J12_SessionValuesSharedBetweenProcesses()
        {
            // A new session whose first value is the scale; another process reads them all.
            typeof(ConfHelper).GetField("m_VarShar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // TickCount makes the scale different on each run, so the other process cannot pass by
            // reading a value left from an earlier run.
            string scale = "1:" + Environment.TickCount;
            ConfHelper.SBScale = scale;
            ConfHelper.UserName = "张三";
            ConfHelper.UserLevel = ConfHelper.emDataOperatePower.EDIT;
            // Another process opens the same store and writes what it reads to a file.
            string dir = AppDomain.CurrentDomain.BaseDirectory, src = Path.Combine(dir, "ReadShare.cs"), exe = Path.Combine(dir, "ReadShare.exe"), got = Path.Combine(dir, "ReadShare.txt");
            // The helper program opens the shared store under the same table constant and reads
            // the user, level and scale by name. It writes them joined by '|' to the path given as
            // its first argument.
            File.WriteAllText(src, "using cvshareLib; using CommonUtilityLib; class R { static void Main(string[] a) { IVarShare v = new VarShareClass(); v.Open(ModCommon.UserTable, 0);"
                + " emVarShareValueType t = 0; object n = null, l = null, s = null; v.GetVar(ModCommon.UserField, ref t, ref n); v.GetVar(ModCommon.UserLevelField, ref t, ref l);"
                + " v.GetVar(\"m_SBScale\", ref t, ref s); System.IO.File.WriteAllText(a[0], n + \"|\" + l + \"|\" + s); } }");
            // The helper is compiled with mcs against Stubs.dll, which supplies the share and
            // constant types it uses.
            Run("mcs", "-nologo -r:\"" + Path.Combine(dir, "Stubs.dll") + "\" -out:\"" + exe + "\" \"" + src + "\"");
            Run("mono", "\"" + exe + "\" \"" + got + "\"");
            // The level crosses processes as its integer value, so the expected text holds EDIT
            // cast to int.
            Assert.Equal("张三|" + (int)ConfHelper.emDataOperatePower.EDIT + "|" + scale, File.ReadAllText(got));
            ConfHelper.DefalutFileFolder = "/tmp/work";
            Assert.Equal("/tmp/work", ConfHelper.DefalutFileFolder);
            // Web mode reads the level from the user table of the main workspace.
            ConfHelper.UserName = "admin";
            // "WEBS" switches the getters into web mode; the finally block clears it so later
            // tests run in desktop mode.
            ConfHelper.SysType = "WEBS";
            try
            {
                ConfHelper.UserLevel = ConfHelper.emDataOperatePower.NONE;
                // The NONE just set is not what comes back: in web mode the getter returns ADMIN,
                // the level stored for admin in the main workspace's user table.
                Assert.Equal(ConfHelper.emDataOperatePower.ADMIN, ConfHelper.UserLevel);
            }
            finally { ConfHelper.SysType = string.Empty; ConfHelper.UserLevel = ConfHelper.emDataOperatePower.NONE; }
        }

        /// <summary>
        /// Starts a program without the shell and fails the test if it runs longer than 60 seconds
        /// or exits with a nonzero code.
        /// </summary>
        private static void Run(string file, string args)
        {
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                // WaitForExit returns false on timeout, which fails here before ExitCode is read.
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void J13_CountyRights()
        {
            ConfHelper.UserName = "张三";
            ConfHelper.UserLevel = ConfHelper.emDataOperatePower.READ;
            // Rights per county are loaded again for the current user; a county with its own grant
            // returns it, and the other county returns the READ level set above.
            ConfHelper.RefreshCityRight();
            Assert.Equal(ConfHelper.emDataOperatePower.EDIT, ConfHelper.GetCityRight("110101"));
            Assert.Equal(ConfHelper.emDataOperatePower.READ, ConfHelper.GetCityRight("110102"));
        }

        [Fact]
        public void J14_J31_MainWorkspaceFromConfig()
        {
            // ChangeDatabase rereads the connection choice from the config file, so it must run
            // again after each edit of that file.
            DbHelper.ChangeDatabase();
            Assert.Equal(DatabaseType.Access, DbHelper.CurDatabaseType);
            Assert.Equal("data/Main.mdb", DbHelper.ConnectionStringInfo()["Data Source"]);
            Assert.True(MapHelper.MainWorkspace is IFeatureWorkspace);
            string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string text = File.ReadAllText(config);
            try
            {
                // The edit points the config at the SQL Server connection string instead of the
                // Access one.
                File.WriteAllText(config, text.Replace("\"AccessConnectionString\" />", "\"SqlServerConnectionString\" />"));
                DbHelper.ChangeDatabase();
                Assert.Equal(DatabaseType.SqlServer, DbHelper.CurDatabaseType);
                // The main workspace is closed first, so the reopen uses the new database type
                // instead of the Access workspace already open.
                MapHelper.CloseMainWorkspace();
                Assert.True(MapHelper.OpenMainWorkspace(null));
                Assert.Equal(esriWorkspaceType.esriRemoteDatabaseWorkspace, MapHelper.MainWorkspace.Type);
                Assert.Equal("lms在sde:sqlserver:gisserver", WorkspaceManage.GetWorkspaceAliasName(MapHelper.MainWorkspace));
            }
            finally
            {
                // Restoring the text, rereading it and reopening the main workspace leaves the
                // Access main database in place for every later test.
                File.WriteAllText(config, text);
                DbHelper.ChangeDatabase();
                MapHelper.CloseMainWorkspace();
                TestData.OpenMain();
            }
            Assert.True(((IWorkspace2)MapHelper.MainWorkspace).get_NameExists(esriDatasetType.esriDTTable, "LMS2USERINFO"));
        }

        [Fact]
        public void J28_OpenCacheAndCloseWorkspaces()
        {
            TestData.Table(TestData.NewMdb("J28"), "T", "NAME");
            string mdb = Path.Combine(TestData.Folder, "J28.mdb");
            // The path decides the workspace kind: .mdb opens as Access, .gdb as a local database,
            // and a plain folder as a file-system workspace.
            IWorkspace ws = WorkspaceManage.openWorkspace(mdb, null, null);
            Assert.True(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTTable, "T"));
            string gdb = Path.Combine(TestData.Folder, "J28.gdb");
            CreateLocalWorkspace.CreateFdb(gdb, 2);
            Assert.Equal(esriWorkspaceType.esriLocalDatabaseWorkspace, WorkspaceManage.openWorkspace(gdb, null, null).Type);
            string shp = Path.Combine(TestData.Folder, "shp");
            Directory.CreateDirectory(shp);
            Assert.Equal(esriWorkspaceType.esriFileSystemWorkspace, WorkspaceManage.openWorkspace(shp, null, null).Type);
            string sdeDir = Path.Combine(TestData.Folder, "sde");
            if (Directory.Exists(sdeDir)) Directory.Delete(sdeDir, true);
            Directory.CreateDirectory(sdeDir);
            // The environment variable sets the folder for SDE connection files, and the check
            // below finds one whose name contains the server.
            Environment.SetEnvironmentVariable("MELRERIA_SDE_FOLDER", sdeDir);
            IWorkspace sde = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, null, "gisserver", "lms", "sde", "pw");
            Assert.Equal(esriWorkspaceType.esriRemoteDatabaseWorkspace, sde.Type);
            TestData.Table(sde, "T", "A");
            Assert.NotEmpty(Directory.GetFiles(sdeDir, "*gisserver*"));
            WorkspaceManage.addWorkspace(ws);
            WorkspaceManage.addWorkspace(sde);
            // The cache is keyed by the upper-cased path.
            Assert.Same(ws, WorkspaceManage.getAllWorkspace()[mdb.ToUpper()]);
            // An id string for the same server and database returns the cached instance, not a new
            // connection.
            Assert.Same(sde, WorkspaceManage.openWorkspace(">SDE:SQLSERVER:GISSERVER>LMS", "sde", "pw"));
            // Assert.Throws needs the exact Exception type, so a missing file must raise the base
            // class.
            Assert.Throws<Exception>(() => WorkspaceManage.openWorkspace(Path.Combine(TestData.Folder, "none.mdb"), null, null));
            // On success closeWorkspace returns true and sets the caller's reference to null.
            Assert.True(WorkspaceManage.closeWorkspace(ref ws));
            Assert.Null(ws);
        }

        [Fact]
        public void J29_DatabasesRegisteredInMainWorkspace()
        {
            // The number picks a database registered in the main workspace; 1 is in the fixture, 0
            // gives null.
            IWorkspace ws = WorkspaceManage.openWorkspaceBySJKBS(1);
            Assert.True(((IWorkspace2)ws).get_NameExists(esriDatasetType.esriDTTable, "CITYDATA"));
            string sPwd;
            Assert.NotNull(WorkspaceManage.openWorkspaceBySJKBS(1, out sPwd));
            // The out overload also hands back the password stored for that registration.
            Assert.Equal("secret", sPwd);
            Assert.Null(WorkspaceManage.openWorkspaceBySJKBS(0));
            // A county code and a map-sheet code both lead to the same registered database as id
            // 1.
            IWorkspace byCode = WorkspaceManage.openWorkspaceFromCode("110101", WorkspaceManage.WkType.city);
            Assert.True(WorkspaceManage.isSameWorkspace(ws, byCode));
            Assert.True(WorkspaceManage.isSameWorkspace(ws, WorkspaceManage.openWorkspaceFromCode("J50E008001", WorkspaceManage.WkType.scope)));
            // Loading by region name also puts the workspace into the cache.
            IWorkspace loaded = WorkspaceManage.loadWorkspace("东城区", 1);
            Assert.True(WorkspaceManage.isSameWorkspace(ws, loaded));
            Assert.True(WorkspaceManage.getAllWorkspace().Values.Contains(loaded));
            Assert.True(WorkspaceManage.isSameWorkspace(ws, WorkspaceManage.loadWorkspace(1, 2)));
            // A region row with no registered database makes loadWorkspace return null.
            TestData.Feature(((IFeatureWorkspace)MapHelper.MainWorkspace).OpenFeatureClass("LMS2REGSCOPE"), TestData.Square(0, 0, 1), "MC", "无库");
            Assert.Null(WorkspaceManage.loadWorkspace("无库", 2));
        }

        [Fact]
        public void J30_ConnectionIdsAndIdentity()
        {
            // Ids are upper-cased; the server "null" is dropped, so the result is
            // ">SDE:SQLSERVER:SRV>DB".
            Assert.Equal(">SDE:SQLSERVER:SRV>DB", WorkspaceManage.DbInfo2Ids(DatabaseType.SqlServer, "null", "srv", "db"));
            // An Oracle instance becomes "SDE:ORACLE10G", and a null database adds no last
            // segment.
            Assert.Equal(">SDE:ORACLE10G>ORA", WorkspaceManage.DbInfo2Ids("sde:oracle", "", "ora", null));
            // The three-string overload joins the parts with '>' in upper case.
            Assert.Equal("S>I>D", WorkspaceManage.DbInfo2Ids("s", "i", "d"));
            string sType, sSde, sServer, sDb;
            Assert.Equal(DatabaseType.Oracle, WorkspaceManage.GetDbInfoFromIds(">SDE:ORACLE10G>ORA", out sType, out sSde, out sServer, out sDb));
            // For the Oracle id, the "10G" after the last ':' comes back in the database out
            // parameter.
            Assert.Equal("10G", sDb);
            Assert.Equal(DatabaseType.SqlServer, WorkspaceManage.GetDbInfoFromIds(">SDE:SQLSERVER:SRV>DB", out sType, out sSde, out sServer, out sDb));
            Assert.Equal("SRV", sServer);
            IPropertySet ps = new PropertySetClass();
            ps.SetProperty("SERVER", "null");
            ps.SetProperty("INSTANCE", "sde:sqlserver:srv");
            ps.SetProperty("DATABASE", "db");
            // A property set with the same server, instance and database gives the same id as
            // DbInfo2Ids.
            Assert.Equal(">SDE:SQLSERVER:SRV>DB", WorkspaceManage.Property2Ids(ps));
            IWorkspace sde = WorkspaceManage.openWorkspace(DatabaseType.SqlServer, null, "srv", "db", "u", "p");
            Assert.Equal(">SDE:SQLSERVER:SRV>DB", WorkspaceManage.Workspace2Ids(sde));
            Assert.Equal(">SDE:SQLSERVER:SRV>DB", WorkspaceManage.WorkspaceName2Ids(((IDataset)sde).FullName as IWorkspaceName));
            // A lower-case "app>5151>db" connection comes back as "APP>5151>DB".
            Assert.Equal("APP>5151>DB", WorkspaceManage.Workspace2Ids(WorkspaceManage.openWorkspace("app>5151>db", "u", "p")));
            // SQL Server strings carry Initial Catalog; the Oracle one below has only Data Source.
            Assert.Equal("Password=p;Persist Security Info=True;User ID=u;Data Source=SRV;Initial Catalog=DB", WorkspaceManage.FormatAdoConnString(sde, "p"));
            Assert.Equal("Password=p;Persist Security Info=True;User ID=u;Data Source=ORA", WorkspaceManage.FormatAdoConnString(">SDE:ORACLE10G>ORA", "u", "p"));
            // An Access workspace has no ADO form, so the result is empty.
            Assert.Equal(string.Empty, WorkspaceManage.FormatAdoConnString(MapHelper.MainWorkspace, "p"));
            Assert.False(WorkspaceManage.isSameWorkspace(sde, MapHelper.MainWorkspace));
            ESRI.ArcGIS.Carto.IFeatureLayer layer = new ESRI.ArcGIS.Carto.FeatureLayerClass();
            layer.FeatureClass = ((IFeatureWorkspace)MapHelper.MainWorkspace).OpenFeatureClass("LMS2REGCITY");
            Assert.Same(MapHelper.MainWorkspace, WorkspaceManage.GetWorkspaceFromLayer(layer));
            // layer2Ids matches the id of the layer's workspace.
            Assert.Equal(WorkspaceManage.Workspace2Ids(MapHelper.MainWorkspace), WorkspaceManage.layer2Ids(layer));
        }

        [Fact]
        public void J32_EditSessions()
        {
            IWorkspace ws = TestData.NewMdb("J32");
            ITable t = TestData.Table(ws, "T", "NAME");
            // Disposing WorkspaceEditMgr saves the edit session unless AbortEdit was set, as the
            // row counts below show.
            using (WorkspaceEditMgr edit = new WorkspaceEditMgr(ws, true))
            {
                TestData.Row(t, "NAME", "kept");
            }
            Assert.False(((IWorkspaceEdit)ws).IsBeingEdited());
            using (WorkspaceEditMgr edit = new WorkspaceEditMgr(ws, true))
            {
                TestData.Row(t, "NAME", "dropped");
                edit.AbortEdit = true;
            }
            // Only "kept" stays: the aborted session dropped "dropped".
            Assert.Equal(1, t.RowCount(null));
            int iState;
            // iState is returned here and must be passed to WorkspaceStopEdit to end the same
            // session.
            Assert.True(MapHelper.WorkspaceBeginEdit(ws, false, out iState));
            Assert.True(((IWorkspaceEdit)ws).IsBeingEdited());
            TestData.Row(t, "NAME", "saved");
            MapHelper.WorkspaceStopEdit(ws, iState, false);
            // A fresh factory opens the file again, so the count of 2 shows "saved" reached disk
            // and not just the open workspace.
            Assert.Equal(2, ((IFeatureWorkspace)new AccessWorkspaceFactoryClass().OpenFromFile(ws.PathName, 0)).OpenTable("T").RowCount(null));
            Assert.False(((IWorkspaceEdit)ws).IsBeingEdited());
            Assert.False(MapHelper.IsBeingEdited());
            // Editor returns the same object on each read.
            Assert.Same(MapHelper.Editor, MapHelper.Editor);
        }

        [Fact]
        public void J33_ValidateUser()
        {
            Assert.Equal(ConfHelper.emDataOperatePower.ADMIN, MapHelper.ValidateUser("admin", "123"));
            Assert.Equal(ConfHelper.emDataOperatePower.NONE, MapHelper.ValidateUser("admin", "bad"));
            // A name with quotes and an always-true condition still gets NONE.
            Assert.Equal(ConfHelper.emDataOperatePower.NONE, MapHelper.ValidateUser("x' or '1'='1", "123"));
        }

        [Fact]
        public void J34_TempWorkspace()
        {
            TempWorkspace temp = new TempWorkspace();
            TestData.FeatureClass(temp.Workspace, "TMP", esriGeometryType.esriGeometryPoint, "A");
            Assert.Equal("TMP", ((IDataset)temp.getFtClass("TMP")).Name);
            Assert.NotNull(temp.FtWorkspace);
            string path = temp.Workspace.PathName;
            ((IDisposable)temp).Dispose();
            // Disposing the temp workspace deletes its file.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void J35_CreateLocalMdbAndGdb()
        {
            string mdb = Path.Combine(TestData.Folder, "J35");
            File.Delete(mdb + ".mdb");
            if (Directory.Exists(mdb + ".gdb")) Directory.Delete(mdb + ".gdb", true);
            Assert.Equal(0, CreateLocalWorkspace.CreateMdb(mdb + ".mdb", 2));
            // With mode 1 an existing file gives -1 and is kept, as the KEEP table check below
            // shows.
            Assert.Equal(-1, CreateLocalWorkspace.CreateMdb(mdb + ".mdb", 1));
            TestData.Table(WorkspaceManage.openWorkspace(mdb + ".mdb", null, null), "KEEP", "A");
            // A path without extension is treated as the .mdb of the same name.
            Assert.Equal(-1, CreateLocalWorkspace.CreateMdb(mdb, 1));
            Assert.True(((IWorkspace2)new AccessWorkspaceFactoryClass().OpenFromFile(mdb + ".mdb", 0)).get_NameExists(esriDatasetType.esriDTTable, "KEEP"));
            // Mode 2 on the existing file returns 2.
            Assert.Equal(2, CreateLocalWorkspace.CreateMdb(mdb, 2));
            Assert.Equal(0, CreateLocalWorkspace.CreateFdb(mdb + ".gdb", 2));
            Assert.Equal(-1, CreateLocalWorkspace.CreateFdb(mdb + ".gdb", 1));
            IWorkspace gdb = new FileGDBWorkspaceFactoryClass().OpenFromFile(mdb + ".gdb", 0);
            TestData.FeatureClass(gdb, "FC", esriGeometryType.esriGeometryPolygon, "A");
            // CreateFdb behaves the same way: mode 1 on an existing geodatabase gives -1, and the
            // FC created above is still a polygon class.
            Assert.Equal(-1, CreateLocalWorkspace.CreateFdb(mdb, 1));
            Assert.Equal(esriGeometryType.esriGeometryPolygon, ((IFeatureWorkspace)WorkspaceManage.openWorkspace(mdb + ".gdb", null, null)).OpenFeatureClass("FC").ShapeType);
        }

        [Fact]
        public void J39_DatabaseStore()
        {
            // Deleting the store file makes the test start from an empty store.
            File.Delete(Path.Combine(System.Windows.Forms.Application.StartupPath, "DatabaseStore.xml"));
            Assert.Null(MiddleDatabaseManage.GetItem(MiddleDatabaseManage.Position.Local, "Survey", "a"));
            // AddItem returns 0 for a new name, -1 for a duplicate without overwrite, and 1 when
            // the overwrite flag replaces the path.
            Assert.Equal(0, MiddleDatabaseManage.AddItem(MiddleDatabaseManage.Position.Local, "Survey", "a", "c:\\a.mdb", false));
            Assert.Equal(-1, MiddleDatabaseManage.AddItem(MiddleDatabaseManage.Position.Local, "Survey", "a", "c:\\b.mdb", false));
            Assert.Equal(1, MiddleDatabaseManage.AddItem(MiddleDatabaseManage.Position.Local, "Survey", "a", "c:\\b.mdb", true));
            MiddleDatabaseManage.AddItem(MiddleDatabaseManage.Position.Local, "Survey", "b", "d.mdb", false);
            Assert.Equal("c:\\b.mdb", MiddleDatabaseManage.GetItem(MiddleDatabaseManage.Position.Local, "Survey", "a"));
            Assert.Equal(2, MiddleDatabaseManage.GetItems(MiddleDatabaseManage.Position.Local, "Survey").Count);
            Assert.Equal(0, MiddleDatabaseManage.RemoveItem(MiddleDatabaseManage.Position.Local, "Survey", "a"));
            Assert.Null(MiddleDatabaseManage.GetItem(MiddleDatabaseManage.Position.Local, "Survey", "a"));
            // A position with no items gives null, not an empty list.
            Assert.Null(MiddleDatabaseManage.GetItems(MiddleDatabaseManage.Position.SDE, "Survey"));
        }

        [Fact]
        public void J40_NameAndFieldHelpers()
        {
            // Everything up to the last '.' is stripped.
            Assert.Equal("DLTB", MapHelper.NameNoPrefix("sde.DBO.DLTB"));
            IWorkspace ws = TestData.NewMdb("J40");
            IFeatureClass fc = TestData.FeatureClass(ws, "Temp", esriGeometryType.esriGeometryPolygon, "A", "B:d");
            // "Temp" already exists and a null base name gives "Temp1", so the numeric suffix
            // starts at 1.
            Assert.Equal("Temp1", MapHelper.GetUnusedName((IWorkspace2)ws, null, esriDatasetType.esriDTFeatureClass));
            Assert.Equal(System.Data.DbType.Int16, MapHelper.ToDbType(esriFieldType.esriFieldTypeSmallInteger));
            Assert.Equal(typeof(DateTime), MapHelper.ToType(esriFieldType.esriFieldTypeDate));
            IField shape = fc.Fields.get_Field(fc.FindField(fc.ShapeFieldName));
            IField oid = fc.Fields.get_Field(fc.FindField(fc.OIDFieldName));
            IField a = fc.Fields.get_Field(fc.FindField("A"));
            Assert.False(MapHelper.CanEditField(shape));
            Assert.False(MapHelper.CanEditField(oid));
            Assert.True(MapHelper.CanEditField(a));
            Assert.True(MapHelper.IsSysField(oid, fc));
            Assert.False(MapHelper.IsSysField(a, fc));
            // The shape field counts as a blob field, and an ordinary text field does not.
            Assert.True(MapHelper.IsBlobField(shape));
            Assert.False(MapHelper.IsBlobField(a));
        }
    }
}

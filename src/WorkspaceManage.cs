/*
 * Opens ArcGIS workspaces from location ids and keeps a static registry of those loaded. An id is
 * either a file path or three upper-cased parts joined by '>': SDE server, instance and database.
 * DbInfo2Ids builds ids, GetDbInfoFromIds splits them, and Property2Ids rebuilds the same form
 * from an open workspace's connection properties, so registry keys and lookup ids agree. Lookups
 * by region code, name or object id read LMS2REGSCOPE or LMS2REGCITY in MapHelper.MainWorkspace,
 * follow the SJKBS value to a row of LMS2AttachDb, and open the location stored there. Within this
 * class, entries are added only by addWorkspace.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using System.Configuration;
using ESRI.ArcGIS.DataSourcesFile;
using System.Runtime.InteropServices;
using CommonUtilityLib;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace MelreRia.CommModule
{
     /// <summary>
     /// 数据源管理
     /// </summary>
    public static class WorkspaceManage
    {
        /// <summary>
        /// Keyed by Workspace2Ids output, so keys are upper-case. addWorkspace keeps the first
        /// workspace seen for a key and never stores the main workspace. getAllWorkspace hands out
        /// this same dictionary, not a copy.
        /// </summary>
        private static IDictionary<string, IWorkspace> m_wkOpenList = new Dictionary<string, IWorkspace>();
        #region 加载工作空间
        /// <summary>
        /// 在SDE中加载工作空间
        /// </summary>
        /// <param name="sSDEServer"></param>
        /// <param name="sInstance"></param>
        /// <param name="sDataSource"></param>
        /// <param name="user"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspace(string sSDEServer, string sInstance, string sDataSource, string user, string passwd)
        {
            // Example: an empty server, instance sde:sqlserver:HOST and data source GIS give
            // >SDE:SQLSERVER:HOST>GIS, which the string overload parses back into its parts.
            return openWorkspace(DbInfo2Ids(sSDEServer, sInstance, sDataSource), user, passwd);
        }
        /// <summary>
        /// 是否已经打开
        /// </summary>
        /// <param name="libLocation"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspace(string libLocation, string user, string passwd)
        {
            // Null or empty locations return null before any factory is made. The id is
            // upper-cased only for the registry lookup; the original text is still used to open.
            if (string.IsNullOrEmpty(libLocation)) return null;
            string ids = libLocation.ToUpper();

            // A registered workspace is returned as it is, whatever user and password were passed.
            if (m_wkOpenList.ContainsKey(ids))
            {
                return m_wkOpenList[ids];
            }

            IPropertySet connectionProperties = new PropertySetClass();
            IWorkspaceFactory workspaceFactory;

            // Any '>' marks a database id; anything else is taken as a file-system path.
            if (libLocation.IndexOf('>') >= 0)
            {
                string dbType; string dbServer; string dbNameOraVer; string sSDEServer;
                GetDbInfoFromIds(libLocation, out dbType, out sSDEServer, out dbServer, out dbNameOraVer);

                // Direct connections send the literal text null as SERVER. Property2Ids and
                // GetWorkspaceAliasName read that value back as empty.
                if (string.IsNullOrEmpty(sSDEServer))
                    connectionProperties.SetProperty("SERVER", "null");
                else
                    connectionProperties.SetProperty("SERVER", sSDEServer);
                // dbType here is the type text that GetDbInfoFromIds set, not the enum. Example:
                // >SDE:ORACLE11G>ORCL splits into version 11G and server ORCL, giving INSTANCE
                // sde:oracle11G:ORCL and PASSWORD passwd@ORCL.
                if (string.Compare(dbType, "sde:oracle", true) == 0)
                {
                    connectionProperties.SetProperty("INSTANCE", string.Format("{0}{1}:{2}", dbType, dbNameOraVer, dbServer));
                    connectionProperties.SetProperty("USER", user);
                    connectionProperties.SetProperty("PASSWORD", string.Format("{0}@{1}", passwd, dbServer));
                    connectionProperties.SetProperty("VERSION", "sde.DEFAULT");
                }
                else
                {
                    // An id with an SDE server, or with no known type, leaves dbType empty; the
                    // instance is then the id's second part as it is.
                    connectionProperties.SetProperty("INSTANCE", string.IsNullOrEmpty(dbType) ? dbServer : string.Format("{0}:{1}", dbType, dbServer));
                    connectionProperties.SetProperty("DATABASE", dbNameOraVer);
                    // With no user, operating-system authentication (OSA) is used against the
                    // dbo.DEFAULT version. With a user, the name and password go into the set and
                    // sde.DEFAULT is opened.
                    if (string.IsNullOrEmpty(user))
                    {
                        connectionProperties.SetProperty("AUTHENTICATION_MODE", "OSA");
                        connectionProperties.SetProperty("VERSION", "dbo.DEFAULT");
                    }
                    else
                    {
                        connectionProperties.SetProperty("USER", user);
                        connectionProperties.SetProperty("PASSWORD", passwd);
                        connectionProperties.SetProperty("VERSION", "sde.DEFAULT");
                    }
                }
                // Every '>' id, whether Oracle, SQL Server or SDE server, is opened by the SDE
                // factory.
                workspaceFactory = new SdeWorkspaceFactoryClass();
            }
            else
            {
                // The case-corrected path, not the upper-cased form, also becomes the DATABASE
                // property.
                libLocation = findPathIgnoreCase(libLocation);
                connectionProperties.SetProperty("DATABASE", libLocation);
                // && binds tighter than ||, so this is either an existing file or a folder whose
                // name ends in .gdb, since a file geodatabase is a folder.
                if (File.Exists(libLocation) || libLocation.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) && Directory.Exists(libLocation))
                {
                    // The extension is the text after the last dot anywhere in the path. With no
                    // dot, nFind is 0, filetype stays empty and the unsupported-type exception
                    // follows. Example: D:\data\land.mdb gives MDB.
                    int nFind = libLocation.LastIndexOf('.') + 1;
                    string filetype = string.Empty;
                    if (nFind > 0)
                    {
                        filetype = libLocation.Substring(nFind).ToUpper();
                    }
                    if (filetype == "MDB")
                    {
                        workspaceFactory = new AccessWorkspaceFactoryClass();
                    }
                    else if (filetype == "GDB")
                    {
                        workspaceFactory = new FileGDBWorkspaceFactoryClass();
                    }
                    else
                    {
                        throw new Exception(string.Format("不支持此文件类型：{0}", libLocation));
                    }
                }
                else if (Directory.Exists(libLocation))
                {
                    workspaceFactory = new ShapefileWorkspaceFactoryClass();
                }
                else
                {
                    throw new Exception(string.Format("没有此文件或目录：{0}", libLocation));
                }
            }
            // The 0 is the parent window handle. The opened workspace is returned without being
            // added to m_wkOpenList.
            return workspaceFactory.Open(connectionProperties, 0);
        }
        /// <summary>
        /// The existing file or folder whose path matches sPath without case, as on Windows, where
        /// the upper-cased ids still name it; sPath itself when it exists or nothing matches.
        /// </summary>
        private static string findPathIgnoreCase(string sPath)
        {
            // Recurses up the path: each parent is corrected first, then the last name is matched
            // without case among that folder's entries. Example: with only /data/Land.mdb present,
            // /DATA/LAND.MDB resolves /DATA to /data and then returns /data/Land.mdb.
            if (File.Exists(sPath) || Directory.Exists(sPath)) return sPath;
            string sParent = Path.GetDirectoryName(sPath);
            // A null parent means sPath is a root, so there is nothing left to match.
            if (sParent == null) return sPath;
            // An empty parent means a bare name, which is searched in the current folder. Entries
            // then come back prefixed with the '.' folder, and the returned path keeps that
            // prefix.
            sParent = sParent.Length == 0 ? "." : findPathIgnoreCase(sParent);
            // If the parent cannot be found either, the path is returned unchanged and
            // openWorkspace then reports it missing.
            if (!Directory.Exists(sParent)) return sPath;
            foreach (string sEntry in Directory.GetFileSystemEntries(sParent))
            {
                if (string.Compare(Path.GetFileName(sEntry), Path.GetFileName(sPath), true) == 0) return sEntry;
            }
            return sPath;
        }
        #endregion
        #region 加载库
        /// <summary>
        /// 用行对象加载工作空间
        /// </summary>
        /// <param name="pFeat"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspace(IRow row)
        {
            if (null == row)
            {
                return null;
            }
            // The third argument, 0, is the fallback given to Utility.GetFieldValue. An SJKBS of 0
            // or below makes openWorkspaceBySJKBS return null.
            int sjkbs = (int)Utility.GetFieldValue(row, "SJKBS", 0);
            string sPwd;
            // The stored password is read but dropped; the other overload returns it.
            return openWorkspaceBySJKBS(sjkbs,out sPwd);
        }
        /// <summary>
        /// 加载工作空间
        /// </summary>
        /// <param name="pFeat"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspace(IRow row, out string sPwd)
        {
            // sPwd is set before the null check because an out parameter must be assigned on every
            // return path.
            sPwd = string.Empty;
            if (null == row)
            {
                return null;
            }
            int sjkbs = (int)Utility.GetFieldValue(row, "SJKBS", 0);
            return openWorkspaceBySJKBS(sjkbs, out sPwd);
        }
        /// <summary>
        /// 加载库
        /// </summary>
        /// <param name="SJKBS"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspaceBySJKBS(int SJKBS)
        {
            string sPwd;
            return openWorkspaceBySJKBS(SJKBS, out sPwd);
        }
        /// <summary>
        /// 加载工作空间
        /// </summary>
        /// <param name="SJKBS"></param>
        /// <param name="sPwd"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspaceBySJKBS(int SJKBS,out string sPwd)
        {
            sPwd = string.Empty;
            // SJKBS is used as the object id of a row in LMS2AttachDb, read from
            // MapHelper.MainWorkspace. Zero or negative values return null without opening that
            // table.
            if (SJKBS > 0)
            {
                ITable pAttachTable = (MapHelper.MainWorkspace as IFeatureWorkspace).OpenTable("LMS2AttachDb");
                IRow attachRow = pAttachTable.GetRow(SJKBS);
                string dbLocation = Utility.GetFieldValue(attachRow, "DbLocation", string.Empty) as string;
                string login = Utility.GetFieldValue(attachRow, "LOGIN", string.Empty) as string;
                sPwd = Utility.GetFieldValue(attachRow, "PWD", string.Empty) as string;
                // DbLocation is a location id in the form openWorkspace expects, a path or a '>'
                // id. LOGIN and PWD become the connection user and password, and PWD is also
                // handed back through sPwd.
                return openWorkspace(dbLocation, login, sPwd);
            }
            return null;
        }
        /// <summary>
        /// 加载工作空间
        /// </summary>
        /// <param name="code"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspaceFromCode(string code, WkType type)
        {
            IWorkspace wk = null;

            IFeatureCursor wkCursor;

            // WkType.scope searches LMS2REGSCOPE by TFH and WkType.city searches LMS2REGCITY by
            // XZQDM, both as quoted text equality; other values return null.
            switch (type)
            {
                case WkType.scope:
                    wkCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGSCOPE", "TFH", code, 1);
                    break;
                case WkType.city:
                    wkCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGCITY", "XZQDM", code, 1);
                    break;
                default:
                    return null;
            }
            // Only the first matching feature is used; with no match NextFeature gives null, and
            // so does the result. Unlike loadWorkspace, this does not register the workspace. The
            // wrapper is disposed even if opening throws.
            using (GisCursorWrap wkCursorWrap = new GisCursorWrap(wkCursor))
            {
                wk = openWorkspace(wkCursor.NextFeature());
            }
            return wk;
        }
        /// <summary>
        /// 用数据库信息加载工作空间
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="sSDEServer"></param>
        /// <param name="sDbServer"></param>
        /// <param name="sDbNameOraVer"></param>
        /// <param name="sUser"></param>
        /// <param name="sPwd"></param>
        /// <returns></returns>
        public static IWorkspace openWorkspace(DatabaseType dbType, string sSDEServer, string sDbServer, string sDbNameOraVer, string sUser, string sPwd)
        {
            return openWorkspace(DbInfo2Ids(dbType, sSDEServer, sDbServer, sDbNameOraVer), sUser, sPwd);
        }
        /// <summary>
        /// A feature is an IRow, so this goes through openWorkspace(IRow) and SJKBS, then records
        /// the result with addWorkspace.
        /// </summary>
        private static IWorkspace loadWorkspace(IFeature pFeat)
        {
            if (null == pFeat)
            {
                return null; 
            }
            IWorkspace ws = openWorkspace(pFeat);
            if (ws != null)
                addWorkspace(ws);
            return ws;
        }
        /// <summary>
        /// 加载工作空间
        /// </summary>
        /// <param name="OID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IWorkspace loadWorkspace(int oid, int type)
        {
            // Negative ids return null. A null field makes getFeatureCursor compare the OID field
            // as a number. Type 1 means LMS2REGCITY and any other value LMS2REGSCOPE, the same
            // numbering as WkType.
            if (oid < 0) return null;
            IFeatureCursor queryCursor;
            if (type == 1)
            {
                queryCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGCITY", null, oid.ToString(), 1);
            }
            else
            {
                queryCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGSCOPE", null, oid.ToString(), 1);
            }
            using (GisCursorWrap queryCursorWrap = new GisCursorWrap(queryCursor))
            {
                return loadWorkspace(queryCursor.NextFeature());
            }
        }
        /// <summary>
        /// 加载工作空间
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IWorkspace loadWorkspace(string name, int type)
        {
            // Matches the MC field as quoted text. Type 1 means LMS2REGCITY and any other value
            // LMS2REGSCOPE. Only the first match is loaded and registered.
            IFeatureCursor queryCursor;
            if (type == 1)
            {
                queryCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGCITY", "MC", name, 1); 
            }
            else
            {
                queryCursor = getFeatureCursor(MapHelper.MainWorkspace, "LMS2REGSCOPE", "MC", name, 1);  
            }
            using (GisCursorWrap queryCursorWrap = new GisCursorWrap(queryCursor))
            {
                return loadWorkspace(queryCursor.NextFeature());
            }
        }
        #endregion 加载库
        #region 库列表管理
        /// <summary>
        /// 添加访问对象
        /// </summary>
        /// <param name="workspace"></param>
        public static void addWorkspace(IWorkspace workspace)
        {
            // The main workspace is skipped twice, first by reference and then by id, so a second
            // object for the same connection is also left out. An id already present keeps its
            // first workspace.
            if (object.ReferenceEquals(workspace, MapHelper.MainWorkspace))
            {
                return;
            }
            string ids = Workspace2Ids(workspace);
            if (ids == Workspace2Ids(MapHelper.MainWorkspace))
            {
                return;
            }
            if (!m_wkOpenList.ContainsKey(ids))
            {
                m_wkOpenList[ids] = workspace;
            }
        }

        /// <summary>
        /// 关闭工作区
        /// </summary>
        /// <param name="pWork"></param>
        public static bool closeWorkspace(ref IWorkspace pWork)
        {
            // ReleaseComObject drops one reference held by the runtime wrapper, and the ref
            // parameter nulls the caller's variable. Any registry entry is left as it is, and the
            // result is true on every path.
            if (null != pWork)
            {
                if (Marshal.IsComObject(pWork)) Marshal.ReleaseComObject(pWork);
                pWork = null;
            }
            return true;
        }
        /// <summary>
        /// 取得所有加载的工作空间
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, IWorkspace> getAllWorkspace()
        {
            // Returns the live dictionary, so changes made by a caller show up in later
            // openWorkspace lookups.
            return m_wkOpenList;
        }
        #endregion 库列表管理
        #region 类和库查询
        /// <summary>
        /// 查询要素
        /// </summary>
        /// <param name="wkSpace"></param>
        /// <param name="fclsName"></param>
        /// <param name="field"></param>
        /// <param name="fValue"></param>
        /// <param name="lx"></param>
        /// <returns></returns>
        private static IFeatureCursor getFeatureCursor(IWorkspace wkSpace, string fclsName, string field, string fValue, int lx)
        {
            IFeatureClass fcls = (wkSpace as IFeatureWorkspace).OpenFeatureClass(fclsName);
            // With no field, the OID field is compared as a number, whatever lx was passed.
            if (field == null)
            {
                field = fcls.OIDFieldName;
                lx = 2;
            }
            // For prefix searches (lx 3), the workspace's own many-character wildcard is appended,
            // since that character depends on the workspace type.
            string defChar = (wkSpace as ISQLSyntax).GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch);
            // Single quotes are doubled for the quoted forms, while lx 2 writes the raw value.
            // Example: field MC and value A'B with lx 1 give MC= 'A''B'; lx 3 gives MC like 'A''B'
            // followed by the wildcard.
            string safeValue = fValue == null ? null : fValue.Replace("'", "''");
            IQueryFilter iQFlt = new QueryFilterClass();
            switch (lx)
            {
                case 1:
                    iQFlt.WhereClause = field + "= '" + safeValue + "'";
                    break;
                case 2:
                    iQFlt.WhereClause = field + "= " + fValue;
                    break;
                case 3:
                    iQFlt.WhereClause = field + " like '" + safeValue + defChar + "'";
                    break;
                // Any other lx returns null instead of a cursor.
                default:
                    return null;
            }
            // With recycling false, each NextFeature call gives a new feature object, so a
            // returned feature stays valid after the cursor moves.
            return fcls.Search(iQFlt, false);
        }
        /// <summary>
        /// 取得工作空间的别名
        /// </summary>
        /// <param name="ws"></param>
        /// <returns></returns>
        public static string GetWorkspaceAliasName(IWorkspace ws)
        {
            string wsAliaName = string.Empty;
            // Non-remote workspaces use their path, falling back to the DATABASE property when the
            // path is empty. A property that cannot be read gives an empty name.
            if (ws.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                wsAliaName = ws.PathName;
                if (string.IsNullOrEmpty(wsAliaName))
                {
                    try
                    {
                        wsAliaName = ws.ConnectionProperties.GetProperty("DATABASE").ToString();
                    }
                    catch (Exception)
                    {
                        wsAliaName = string.Empty;
                    }
                }
            }
            else
            {
                IPropertySet pPropSet = ws.ConnectionProperties;
                string sServer = string.Empty;
                try
                {
                    sServer = (string)pPropSet.GetProperty("SERVER");
                }
                catch (Exception)
                {
                    sServer = string.Empty;
                }
                // The literal null that openWorkspace writes as SERVER counts as no server.
                if (sServer == "null") sServer = string.Empty;
                string sInstance = string.Empty;
                try
                {
                    sInstance = (string)pPropSet.GetProperty("INSTANCE");
                }
                catch (Exception)
                {
                    sInstance = string.Empty;
                }
                if (sInstance.ToLower().IndexOf("sde:oracle") != -1)
                {
                    //数据库
                    try
                    {
                        // The search starts at index 9, inside the sde:oracle prefix, so it finds
                        // the first colon after the prefix. Example: sde:oracle11G:ORCL gives
                        // ORCL. With no such colon, pos is 0 and the whole instance is used.
                        int pos = sInstance.IndexOf(':', 9) + 1;
                        wsAliaName = sInstance.Substring(pos);
                    }
                    catch
                    {
                        wsAliaName = string.Empty;
                    }
                }
                else
                {
                    try
                    {
                        wsAliaName = (string)pPropSet.GetProperty("DATABASE");
                    }
                    catch
                    {
                        wsAliaName = string.Empty;
                    }
                    // Other remote databases read as the database name, the character 在, then the
                    // SDE server, or the instance when there is no server; for example GIS在APP.
                    if (string.IsNullOrEmpty(sServer))
                    {
                        wsAliaName = wsAliaName + "在" + sInstance;
                    }
                    else
                    {
                        wsAliaName = wsAliaName + "在" + sServer;
                    }
                }
            }
            return wsAliaName;
        }
        /// <summary>
        /// 数据源名称序列号
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <returns></returns>
        public static string WorkspaceName2Ids(IWorkspaceName workspaceName)
        {
            // File workspaces are keyed by their upper-cased path, the same form openWorkspace
            // upper-cases for its lookup.
            if (workspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                return workspaceName.PathName.ToUpper();
            }
            return Property2Ids(workspaceName.ConnectionProperties);
        }
        /// <summary>
        /// 工作空间序列号
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        public static string Workspace2Ids(IWorkspace workspace)
        {
            // Applies the same rule as WorkspaceName2Ids to an open workspace; addWorkspace keys
            // the registry with it.
            if (workspace.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                return workspace.PathName.ToUpper();
            }
            return Property2Ids(workspace.ConnectionProperties);
        }
        /// <summary>
        /// 属性集的序列化
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static string Property2Ids(IPropertySet property)
        {
            // Properties that cannot be read count as empty, as does the null SERVER value.
            string sServer = string.Empty;
            try
            {
                sServer = (string)property.GetProperty("SERVER");
            }
            catch
            {
                sServer = string.Empty;
            }
            if (sServer == null || sServer == "null") sServer = string.Empty;
            string sInstance = string.Empty;
            try
            {
                sInstance = (string)property.GetProperty("INSTANCE");
            }
            catch
            {
                sInstance = string.Empty;
            }
            // Oracle instances hold the database after the colon that follows the prefix, and it
            // is moved into the third part. Example: SERVER null and INSTANCE sde:oracle11G:ORCL
            // give >SDE:ORACLE11G>ORCL, the same id DbInfo2Ids builds for that connection.
            if (sInstance.ToLower().IndexOf("sde:oracle") != -1)
            {
                string sDb = string.Empty;
                try
                {
                    int pos = sInstance.IndexOf(':', 9);
                    if (pos > 0)
                    {
                        sDb = sInstance.Substring(pos + 1);
                        sInstance = sInstance.Substring(0, pos);
                    }
                }
                catch
                {
                    sDb = string.Empty;
                }
                return string.Format("{0}>{1}>{2}", sServer, sInstance, sDb).ToUpper();
            }
            else
            {
                string sValue = string.Empty;
                try
                {
                    sValue = (string)property.GetProperty("DATABASE");
                }
                catch
                {
                    sValue = string.Empty;
                }

                // Example: INSTANCE sde:sqlserver:HOST and DATABASE GIS with no server give
                // >SDE:SQLSERVER:HOST>GIS, matching the id built from the same parts.
                return string.Format("{0}>{1}>{2}", sServer, sInstance, sValue).ToUpper();
            }
        }
        /// <summary>
        /// 图层序列化
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public static string layer2Ids(ILayer layer)
        {
            // A feature layer gives the id of its data source's workspace name. A group layer
            // gives the first non-empty id found among its sublayers, searched depth first, and
            // any other layer gives null.
            if (layer is IFeatureLayer)
            {
                IDataLayer pLayer = layer as IDataLayer;
                IDatasetName pName = pLayer.DataSourceName as IDatasetName;
                return WorkspaceName2Ids(pName.WorkspaceName);
            }
            else if (layer is IGroupLayer)
            {//如果是组合层，搜索第一层
                ICompositeLayer pGLayer = layer as ICompositeLayer;
                for (int i = 0; i < pGLayer.Count; i++)
                {
                    ILayer pLayer = pGLayer.get_Layer(i);
                    string sDbIds = layer2Ids(pLayer);
                    if (!string.IsNullOrEmpty(sDbIds))
                    {
                        return sDbIds;
                    }
                }
            }
            return null;
        }
        #endregion
        #region 数据库联接串管理
        /// <summary>
        /// 将数据库联接串转换为字符串
        /// </summary>
        /// <param name="sSDEServer"></param>
        /// <param name="sInstance"></param>
        /// <param name="sDataSource"></param>
        /// <returns></returns>
        public static string DbInfo2Ids(string sSDEServer, string sInstance, string sDataSource)
        {
            string id = string.Empty;
            // The text null counts as no SDE server. With neither server nor instance, the data
            // source alone is the id, as for a file path; without a server, the id starts with
            // '>'.
            if (sSDEServer == "null") sSDEServer = string.Empty;
            if (string.IsNullOrEmpty(sSDEServer))
            {
                if (string.IsNullOrEmpty(sInstance))
                {
                    id = sDataSource;
                }
                else
                {
                    id = string.Format(">{0}>{1}", sInstance, sDataSource);
                }
            }
            else
            {
                id = string.Format("{0}>{1}>{2}", sSDEServer, sInstance, sDataSource);
            }
            return id.ToUpper();
        }
        /// <summary>
        /// 数据类型转换
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="sSDEServer"></param>
        /// <param name="sDbServer"></param>
        /// <param name="sDbNameOraVer"></param>
        /// <returns></returns>
        public static string DbInfo2Ids(DatabaseType dbType, string sSDEServer, string sDbServer, string sDbNameOraVer)
        {
            // A type prefix is chosen only when there is no SDE server. Other DatabaseType values
            // leave it empty, so the id becomes the database name alone.
            string sType = string.Empty;
            if (sSDEServer == "null") sSDEServer = string.Empty;
            if (string.IsNullOrEmpty(sSDEServer))
            {
                if (dbType == DatabaseType.SqlServer)
                {
                    sType = "sde:sqlserver";
                }
                else if (dbType == DatabaseType.Oracle)
                {
                    sType = "sde:oracle";
                }
            }
            return DbInfo2Ids(sType, sSDEServer, sDbServer, sDbNameOraVer);
        }
        /// <summary>
        /// 数据库类型
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="sSDEServer"></param>
        /// <param name="sDbServer"></param>
        /// <param name="sDbNameOraVer"></param>
        /// <returns></returns>
        public static string DbInfo2Ids(string sType, string sSDEServer, string sDbServer, string sDbNameOraVer)
        {
            string id = string.Empty;
            if (sSDEServer == "null") sSDEServer = string.Empty;
            if (string.IsNullOrEmpty(sSDEServer))
            {
                // No server and no type means a file location, so the name is the whole id.
                if (string.IsNullOrEmpty(sType))
                {
                    id = sDbNameOraVer;
                }
                else if (string.Compare(sType, "sde:oracle", true) == 0)
                {
                    // An empty Oracle version is read from the OracleVer app setting. The version
                    // follows the prefix with no colon and the database server goes in the third
                    // part; for example ORCL and 11G give >SDE:ORACLE11G>ORCL.
                    if (string.IsNullOrEmpty(sDbNameOraVer))
                    {
                        sDbNameOraVer = ConfigurationManager.AppSettings["OracleVer"];
                    }
                    id = string.Format(">{0}{1}>{2}", sType, sDbNameOraVer, sDbServer);
                }
                else
                {
                    // Other types put the server after a colon and the database third; for example
                    // sde:sqlserver, HOST and GIS give >SDE:SQLSERVER:HOST>GIS.
                    id = string.Format(">{0}:{1}>{2}", sType, sDbServer, sDbNameOraVer);
                }
            }
            else
            {
                // With an SDE server the type is not written, and the parts go in as given.
                id = string.Format("{0}>{1}>{2}", sSDEServer, sDbServer, sDbNameOraVer);
            }
            return id.ToUpper();
        }
        /// <summary>
        /// 转换数据库连接串
        /// </summary>
        /// <param name="sIds"></param>
        /// <returns></returns>
        public static DatabaseType GetDbInfoFromIds(string sIds, out string sType, out string sSDEServer, out string sDbServer, out string sDbNameOraVer)
        {
            DatabaseType dbType = DatabaseType.Unknown;
            sSDEServer = string.Empty;
            sType = string.Empty;
            sDbServer = string.Empty;
            sDbNameOraVer = string.Empty;
            // An id without '>' is treated as an Access location whose name is the whole id. An id
            // with fewer than three parts returns Unknown with every out value empty.
            if (sIds.IndexOf('>') >= 0)
            {
                string[] linkStr = sIds.Split('>');
                if (linkStr.Length > 2)
                {
                    sSDEServer = linkStr[0];
                    if (sSDEServer == "null") sSDEServer = string.Empty;
                    sDbServer = linkStr[1];
                    sDbNameOraVer = linkStr[2];
                    // A named SDE server wins: sType stays empty, and the second and third parts
                    // are kept as instance and database.
                    if (!string.IsNullOrEmpty(sSDEServer))
                    {
                        dbType = DatabaseType.SDEServer;
                    }
                    else
                    {
                        sType = "sde:oracle";
                        // The second part must start with the type prefix. The version is the text
                        // between the prefix and the next colon.
                        if (sDbServer.StartsWith(sType, StringComparison.OrdinalIgnoreCase))
                        {
                            int splitPos = sDbServer.IndexOf(':', sType.Length);
                            if (splitPos > 0)
                            {
                                sDbNameOraVer = sDbServer.Substring(sType.Length, splitPos - sType.Length);
                            }
                            else
                            {
                                sDbNameOraVer = sDbServer.Substring(sType.Length);
                            }
                            // For Oracle the third part is the database server, so it replaces the
                            // second part once the version has been taken out.
                            sDbServer = linkStr[2];
                            dbType = DatabaseType.Oracle;
                        }
                        else
                        {
                            sType = "sde:sqlserver";
                            if (sDbServer.StartsWith(sType, StringComparison.OrdinalIgnoreCase))
                            {
                                // Adding one to the length also skips the colon, so
                                // SDE:SQLSERVER:HOST becomes HOST.
                                sDbServer = sDbServer.Substring(sType.Length + 1);
                                dbType = DatabaseType.SqlServer;
                            }
                            else
                            {
                                // If neither prefix matches, the result stays Unknown with the
                                // parts as split.
                                sType = string.Empty;
                            }
                        }
                    }
                }
            }
            else
            {
                sDbNameOraVer = sIds;
                dbType = DatabaseType.Access;
            }
            return dbType;
        }
        #endregion
        #region 数据源比较
        /// <summary>
        /// 取得工作空间
        /// </summary>
        /// <param name="pLayer"></param>
        /// <returns></returns>
        public static IWorkspace GetWorkspaceFromLayer(ILayer layer)
        {
            // Feature layers use their feature class, topology layers their topology, and raster
            // layers themselves as a dataset. Other layer kinds, or a layer whose object is not a
            // dataset, give null.
            IWorkspace pTargetWork = null;
            if (layer != null)
            {
                IDataset pDataset = null;
                if (layer is IFeatureLayer)
                {
                    pDataset = ((IFeatureLayer)layer).FeatureClass as IDataset;
                }
                else if (layer is ITopologyLayer)
                {
                    pDataset = ((ITopologyLayer)layer).Topology as IDataset;
                }
                else if (layer is IRasterLayer)
                {
                    pDataset = layer as IDataset;
                }
                if (pDataset != null)
                {
                    pTargetWork = pDataset.Workspace;
                }
            }
            return pTargetWork;
        }
        /// <summary>
        /// 比较数据源是否都相同
        /// </summary>
        /// <param name="wkName1"></param>
        /// <param name="wkName2"></param>
        /// <returns></returns>
        public static bool isSameWorkspaceSrc(IWorkspaceName wkName1, IWorkspaceName wkName2)
        {
            if (wkName1 == null || wkName2 == null)
            {
                return false;
            }
            // Names of different workspace types never match. Otherwise their upper-cased ids are
            // compared, so letter case does not matter.
            if (wkName1.Type != wkName2.Type)
            {
                return false;
            }
            return WorkspaceName2Ids(wkName1) == WorkspaceName2Ids(wkName2);
        }
        /// <summary>
        /// 判断两个空间库是否相同
        /// </summary>
        /// <param name="pWork1"></param>
        /// <param name="pWork2"></param>
        /// <returns></returns>
        public static bool isSameWorkspace(IWorkspace pWork1, IWorkspace pWork2)
        {
            if (pWork1 == null || pWork2 == null)
            {
                return false;
            }
            // Each workspace is compared through its FullName as a workspace name, so two separate
            // objects for the same connection count as the same.
            return isSameWorkspaceSrc(((IDataset)pWork1).FullName as IWorkspaceName, ((IDataset)pWork2).FullName as IWorkspaceName);
        }
        /// <summary>
        /// 产生数据库连接字符串
        /// </summary>
        /// <param name="pWork"></param>
        /// <param name="sPwd"></param>
        /// <returns></returns>
        public static string FormatAdoConnString(IWorkspace pWork, string sPwd)
        {
            // Only remote databases get a connection string, and other workspaces give an empty
            // string. The id is rebuilt from the connection properties and the user is read from
            // them, while the password must be supplied.
            if (pWork.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                IPropertySet property = pWork.ConnectionProperties;
                string sDbIds = Property2Ids(property);
                string sUser = (string)property.GetProperty("user");
                return FormatAdoConnString(sDbIds, sUser, sPwd);
            }
            return string.Empty;
        }
        /// <summary>
        /// 通过数据库串及用户名密码生成连接字符串
        /// </summary>
        /// <param name="sDbIds"></param>
        /// <param name="sUser"></param>
        /// <param name="sPwd"></param>
        /// <returns></returns>
        public static string FormatAdoConnString(string sDbIds, string sUser, string sPwd)
        {
            string connStr = string.Empty;
            string sType; string sSDEServer; string sDbServer; string sDbNameOraVer;
            // SQL Server ids give Data Source and Initial Catalog, so >SDE:SQLSERVER:HOST>GIS
            // gives Data Source=HOST;Initial Catalog=GIS. Oracle ids give only Data Source, taken
            // from the third part of the id. SDE server, Access and unknown ids give an empty
            // string.
            DatabaseType dbType = GetDbInfoFromIds(sDbIds, out sType, out sSDEServer, out sDbServer, out sDbNameOraVer);
            switch (dbType)
            {
                case DatabaseType.SqlServer:
                    connStr = string.Format("Password={0};Persist Security Info=True;User ID={1};" +
                                            "Data Source={2};Initial Catalog={3}", sPwd, sUser, sDbServer, sDbNameOraVer);
                    break;
                case DatabaseType.Oracle:
                    connStr = string.Format("Password={0};Persist Security Info=True;User ID={1};" +
                                            "Data Source={2}", sPwd, sUser, sDbServer);
                    break;
            }
            return connStr;
        }

        #endregion
        /// <summary>
        /// Chooses LMS2REGSCOPE with TFH or LMS2REGCITY with XZQDM in openWorkspaceFromCode. The
        /// value 1 for city is also what loadWorkspace takes for the city table.
        /// </summary>
        public enum WkType
        {
            scope = 0,
            city = 1
        }
    }
}

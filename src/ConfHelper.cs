/*
 * Holds the program's global settings in static members, drawn from three sources: AppSettings
 * keys read again on every access, a VarShare store reached through one lazily opened handle
 * shared by all members, and tables in MapHelper.MainWorkspace. IsWebService (SysType equal to
 * "WEBS") chooses the source for session values: outside web mode, user name, user level, default
 * folder and output scale are loaded from and written through to the store, while in web mode the
 * store is never opened and the user level comes from a workspace table. Looked-up values are
 * cached in static fields, so SysType must be set before they are first read.
 * MapHelper.MainWorkspace must be open before the per-canton rights or the web-mode user level are
 * requested.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using CommonUtilityLib;
using cvshareLib;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 配置全局帮助类
    /// </summary>
    public class ConfHelper
    {
        #region GIS数据库坐标系定义
        #region 西安80坐标系
        /// <summary>
        /// 秒为单位
        /// </summary>
        public const string GCS_Xian80_Second = "GEOGCS[\"GCS_Xian_1980_sec\",DATUM[\"D_Xian_1980\",SPHEROID[\"Xian_1980\",6378140.0,298.257]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Second\",0.00000484813681109536]]";
        /// <summary>
        /// 弧度
        /// </summary>
        public const string GCS_Xian80_Radian = "GEOGCS[\"GCS_Xian_1980_rad\",DATUM[\"D_Xian_1980\",SPHEROID[\"Xian_1980\",6378140.0,298.257]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Radian\",1.0]]";
        #endregion
        #endregion

        #region 系统配置
        /// <summary>
        /// 系统类型
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string SysType
        {
            get { return m_sSysType; }
            set { m_sSysType = value; }
        }
        /// <summary>
        /// One handle shared by every getter and setter below; each opens it on first need and
        /// later calls reuse it, so whichever member opens it first decides the name it is opened
        /// under.
        /// </summary>
        static IVarShare m_VarShar = null;
        static string m_sSysType = string.Empty;
        /// <summary>
        /// 是否为Web系统
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool IsWebService
        {
            // String.Compare is case-sensitive here, so only the exact text "WEBS" turns web mode
            // on; a null or empty SysType yields false.
            get { return string.Compare(SysType, "WEBS") == 0; }
        }

        #region 浮点数精度的计算
        /// <summary>
        /// X,Y精度取值
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static long XYUnits
        {
            get
            {
                long lRet = 0;
                // A missing key gives null and fails TryParse, as does non-numeric text, and both
                // fall back to 1,000,000. A configured "0" parses and is returned as is.
                if (!Int64.TryParse(ConfigurationManager.AppSettings["XYUnits"], out lRet))
                { lRet = Convert.ToInt64(1e6); }

                return lRet;
            }
        }

        /// <summary>
        /// 近似0的值
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static double ZeroValue
        {
            get
            {
                // Zero marks "not yet computed". After the first read the value is cached, so
                // later edits to XYUnits are not picked up.
                if (m_dbZero == 0)
                {
                    // With the default XYUnits of 1,000,000 this gives 0.1 / 1,000,000 = 1e-7, a
                    // tenth of one coordinate unit step.
                    m_dbZero = 0.1 / XYUnits;
                }

                return m_dbZero;
            }
        }
        static double m_dbZero = 0;
        #endregion

        /// <summary>
        /// 用户名称
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string UserName
        {
            get
            {
                // Only an empty cache outside web mode triggers a store read. In web mode the name
                // is whatever was last assigned, empty by default.
                if (string.IsNullOrEmpty(m_sUserName) && !IsWebService)
                {
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open(ModCommon.UserTable, 0);
                    }

                    emVarShareValueType emTemp = default(emVarShareValueType);
                    object objTemp = null;
                    // GetVar reports the stored type and value through its ref arguments; any type
                    // other than string leaves the cache empty, so the next read tries again.
                    m_VarShar.GetVar(ModCommon.UserField, ref emTemp, ref objTemp);
                    if (emTemp == emVarShareValueType.VT_STRING && objTemp != null)
                    {
                        m_sUserName = objTemp.ToString();
                    }
                }

                return m_sUserName;
            }

            set
            {
                // Null becomes empty, so the Replace calls that build SQL from the name, here and
                // in RefreshCityRight, never receive null.
                if (value == null) m_sUserName = string.Empty;
                else m_sUserName = value;

                if (!IsWebService)
                {
                    //保存到_VarShar
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open(ModCommon.UserTable, 0);
                    }
                    // Writes through to the store so the name can be read back from it once the
                    // in-memory cache is empty.
                    m_VarShar.PutVar(ModCommon.UserField, emVarShareValueType.VT_STRING, m_sUserName);
                }
            }
        }
        static string m_sUserName = string.Empty;

        /// <summary>
        /// 用户级别
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static emDataOperatePower UserLevel
        {
            get
            {
                // NONE is both the default and the "not cached" marker, so a user whose real level
                // is NONE is looked up again on every read.
                if (m_iUserLevel == emDataOperatePower.NONE)
                {//缓存中未找到
                    if (!IsWebService)
                    {
                        if (m_VarShar == null)
                        {
                            m_VarShar = new VarShareClass();
                            m_VarShar.Open(ModCommon.UserTable, 0);
                        }

                        emVarShareValueType emTemp = default(emVarShareValueType);
                        object objTemp = null;
                        m_VarShar.GetVar(ModCommon.UserLevelField, ref emTemp, ref objTemp);
                        // Only a 4-byte integer entry is accepted, matching what the setter
                        // writes.
                        if (emTemp == emVarShareValueType.VT_I4 && objTemp != null)
                        {
                            m_iUserLevel = (emDataOperatePower)objTemp;
                        }
                    }
                    else
                    {//Webservice的情况
                        // Web-mode path. The level is read only if the workspace is open and
                        // contains the user table; otherwise it stays NONE.
                        if (MapHelper.MainWorkspace != null && (MapHelper.MainWorkspace as IWorkspace2).NameExists[esriDatasetType.esriDTTable, ModCommon.sLmsUserTable])
                        {
                            ITable pUserTable = (MapHelper.MainWorkspace as IFeatureWorkspace).OpenTable(ModCommon.sLmsUserTable);
                            IQueryFilter pQueryFilter = new QueryFilterClass();
                            // Single quotes are doubled for the SQL literal, e.g. a'b becomes
                            // 'a''b'. In web mode UserName is never loaded from the store, so it
                            // must have been assigned first.
                            pQueryFilter.WhereClause = ModCommon.sLmsUserNameField + "='" + UserName.Replace("'", "''") + "'";
                            // Only the first matching row is read, with NONE given as the fallback
                            // value.
                            using (GisCursorWrap pCursorWrap = new GisCursorWrap(pUserTable.Search(pQueryFilter, true)))
                            {
                                m_iUserLevel = (emDataOperatePower)(int)Utility.GetFieldValue(pCursorWrap.Cursor.NextRow(),
                                    ModCommon.sLmsUserLevelField, emDataOperatePower.NONE);
                            }
                        }
                    }
                }

                return m_iUserLevel;
            }
            set
            {
                m_iUserLevel = value;

                if (!IsWebService)
                {
                    //保存到_VarShar
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open(ModCommon.UserTable, 0);
                    }

                    // Stored as its integer value with the VT_I4 type that the getter checks for.
                    m_VarShar.PutVar(ModCommon.UserLevelField, emVarShareValueType.VT_I4, (int)m_iUserLevel);
                }
            }
        }
        static emDataOperatePower m_iUserLevel = emDataOperatePower.NONE;

        /// <summary>
        /// 取得当前县市的权限
        /// </summary>
        /// <param name="sCanton"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static emDataOperatePower GetCityRight(string sCanton)
        {
            // The rights table is loaded on the first call only; later calls use the cache until
            // RefreshCityRight is called again.
            if (m_dicXianOpt == null)
            {
                RefreshCityRight();
            }

            emDataOperatePower pRet = emDataOperatePower.NONE;
            // sCanton must not be null, because a Dictionary lookup rejects a null key. A canton
            // with no row of its own falls back to the user's overall level.
            if (m_dicXianOpt.ContainsKey(sCanton))
            {
                pRet = m_dicXianOpt[sCanton];
            }
            else
            {
                pRet = UserLevel;
            }

            return pRet;
        }

        /// <summary>
        /// 刷新县市权限
        /// </summary>
        /// <remarks></remarks>
        public static void RefreshCityRight()
        {
            if (m_dicXianOpt != null)
            {
                // The existing dictionary is reused and emptied, so a user with no rows ends up
                // with an empty map and every canton falls back to UserLevel.
                m_dicXianOpt.Clear();
            }
            else
            {
                m_dicXianOpt = new Dictionary<string, emDataOperatePower>();
            }

            IFeatureWorkspace pCurWorkspace = MapHelper.MainWorkspace as IFeatureWorkspace;
            // Requires MainWorkspace to be an open IFeatureWorkspace that contains the fixed table
            // LMS2XXZQRight.
            ITable pRightTable = pCurWorkspace.OpenTable("LMS2XXZQRight");
            IQueryFilter pQueryFilter = new QueryFilterClass();
            // Reads the cached field rather than the UserName property, so the store is not
            // consulted here; the name must already have been loaded or assigned.
            pQueryFilter.WhereClause = "USERNAME='" + m_sUserName.Replace("'", "''") + "'";

            // A non-recycling cursor (false) is used while rows are read in a loop.
            using (GisCursorWrap pCursorWrap = new GisCursorWrap(pRightTable.Search(pQueryFilter, false)))
            {
                IRow pRightRow = null;
                // Field indexes are looked up once, outside the row loop.
                int iCityFd = pRightTable.Fields.FindField("Canton");
                int iRightFd = pRightTable.Fields.FindField("USERRIGHT");
                while ((pRightRow = pCursorWrap.Cursor.NextRow()) != null)
                {
                    string strCity = Utility.GetFieldValue(pRightRow, iCityFd, string.Empty) as string;
                    int iRight = (int)Utility.GetFieldValue(pRightRow, iRightFd, 0);
                    // Indexer assignment means a canton listed twice keeps the right from its last
                    // row. A missing right value falls back to 0, which is NONE.
                    m_dicXianOpt[strCity] = (emDataOperatePower)iRight;
                }
            }
        }

        /// <summary>
        /// 捕捉是否开启
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool SnapOpen
        {
            get
            {
                return m_bSnap;
            }
            set
            {
                m_bSnap = value;
            }
        }
        static bool m_bSnap = false;

        /// <summary>
        /// 默认文件夹
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string DefalutFileFolder
        {
            get
            {
                // Same lazy load from the store as UserName, under the folder key.
                if (string.IsNullOrEmpty(m_sFileFolder) && !IsWebService)
                {
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open(ModCommon.UserTable, 0);
                    }

                    emVarShareValueType emTemp = default(emVarShareValueType);
                    object objTemp = null;
                    m_VarShar.GetVar(ModCommon.UserFileFolderField, ref emTemp, ref objTemp);
                    if (emTemp == emVarShareValueType.VT_STRING && objTemp != null)
                    {
                        m_sFileFolder = objTemp.ToString();
                    }
                }

                return m_sFileFolder;
            }
            set
            {
                // Unlike UserName, a null value is not changed to empty before it is cached and
                // stored.
                m_sFileFolder = value;

                if (!IsWebService)
                {
                    //保存到_VarShar
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open(ModCommon.UserTable, 0);
                    }

                    m_VarShar.PutVar(ModCommon.UserFileFolderField, emVarShareValueType.VT_STRING, m_sFileFolder);
                }
            }
        }
        static string m_sFileFolder = string.Empty;

        /// <summary>
        /// 路径
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string DataPath
        {
            // Read on every access; null when the DataFolder key is absent.
            get { return ConfigurationManager.AppSettings["DataFolder"]; }
        }

        /// <summary>
        /// 端点捕捉容差
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static double DefaultTolerance
        {
            get
            {
                string strTemp = ConfigurationManager.AppSettings["Tolerance"];
                double dbRet = 0.0001;
                // TryParse sets dbRet to 0 when it fails, so the default has to be assigned again
                // afterwards. Parsing uses the current culture, so "0.5" can fail where the
                // decimal separator is a comma.
                if (!double.TryParse(strTemp, out dbRet))
                {
                    dbRet = 0.0001;
                }

                return dbRet;
            }
        }

        /// <summary>
        /// 项目默认名称
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string GetWorkLayerName()
        {
            // Returns null when the workLayer key is absent.
            return ConfigurationManager.AppSettings["workLayer"];
        }

        /// <summary>
        /// Mxd路径
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string MxdFileName
        {
            get { return m_mxdFileName; }
            set { m_mxdFileName = value; }
        }
        static string m_mxdFileName = string.Empty;
        #endregion

        #region 系统耦合的部分
        /// <summary>
        /// 行政区域编码
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string BJXZQDM
        {
            // The XZQH key must be present, because BJXZQLX takes the Length of this value.
            get { return System.Configuration.ConfigurationManager.AppSettings["XZQH"]; }
        }

        /// <summary>
        /// 编辑区级别
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string BJXZQJB
        {
            get
            {
                return GetXZQJBName(BJXZQLX);
            }
        }

        /// <summary>
        /// 编辑区类型 1 省级 2市级 3县级
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static int BJXZQLX
        {
            get
            {
                // The level follows the code length. For example, a four-character code gives 2
                // (city level). Lengths other than 2, 4 or 6 are also treated as city level.
                int iLen = BJXZQDM.Length;
                if (iLen == 2)
                    return 1;
                else if (iLen == 4)
                    return 2;
                else if (iLen == 6)
                    return 3;
                else
                    return 2;
            }
        }
        /// <summary>
        /// 下级级别名称
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string XJJBName
        {
            get
            {
                // One level below the edit area. For a county-level code the argument is 4, which
                // reaches the default branch of GetXZQJBName.
                return GetXZQJBName(BJXZQLX + 1);
            }
        }

        #region 产出比例尺
        /// <summary>
        /// 产出比例尺
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string SBScale
        {
            // The getter returns only the in-memory value and never reads the store, so it is
            // empty until set in this process.
            get { return m_sSBScale; }
            set
            {
                m_sSBScale = value;

                // Opens the storage under "LMS", the store of the other session values
                // (ModCommon.UserTable), when no handle exists yet.
                if (!IsWebService)
                {
                    if (m_VarShar == null)
                    {
                        m_VarShar = new VarShareClass();
                        m_VarShar.Open("LMS", 0);
                    }

                    // Saved under the key m_SBScale as a string.
                    m_VarShar.PutVar("m_SBScale", emVarShareValueType.VT_STRING, m_sSBScale);
                }
            }
        }
        static string m_sSBScale = string.Empty;

        /// <summary>
        /// 修饰比例尺
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static double FixScale
        {
            get { return m_dFixScale; }
            set { m_dFixScale = value; }
        }
        static double m_dFixScale = 0;

        /// <summary>
        /// 修饰比例尺起始值
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static double MinScale
        {
            get { return m_dMinScale; }
            set { m_dMinScale = value; }
        }
        static double m_dMinScale = 0;
        #endregion

        #region 错误信息描述

        /// <summary>
        /// 调查录入字典表
        /// </summary>
        public static string SurveyDicTable
        {
            // Read from the DicTableNames key on every access; null when the key is absent.
            get { return System.Configuration.ConfigurationManager.AppSettings["DicTableNames"]; }
        }

        /// <summary>
        /// 调查录入库模版
        /// </summary>
        public static string SurveyDbTempl
        {
            // Template file names are returned without any folder.
            get { return "LMSDB.mdb"; }
        }

        /// <summary>
        /// 辅助管理库模版
        /// </summary>
        public static string ManageDbTempl
        {
            get { return "LMS_DB2.mdb"; }
        }

        #endregion

        #endregion

        #region 遍制产品枚举类型
        /// <summary>
        /// Product kinds with fixed numeric values. 9 is not used, and Uninit (0) is the default
        /// held by Cartography.
        /// </summary>
        public enum emCartographyType
        {
            Uninit = 0,
            bzt1w = 1,//1万标准图,
            bzt2d5w = 2,//2.5万标准图
            bzt5w = 3,//5万标准图
            bzt10w = 4,//10：标准图
            bzt25w = 5,//25:标准图
            bzt50 = 6,//50:标准图
            ctdlyt = 7,//城镇地类图
            sbt = 8,//省标图
            gdpdjbt = 10,//耕地评定基本图
            xtdlyt_5w = 11,//县土地利用图
            JBNT_1w = 12,//基本农田图1万
            xtdlyt2d5w = 13,//县土地利用图2.5
            XZCJBNT = 14,//乡镇辅助农田图，
            xiantdlyt5w=15//县土地利用图5w
        }
        #endregion

        #region 数据操作权限
        /// <summary>
        /// 数据操作权限
        /// </summary>
        public enum emDataOperatePower
        {
            /// <summary>
            /// NONE through EDIT take 0 to 3, and ADMIN is set to -1. These are the integers stored
            /// in the VarShare entry and the USERRIGHT column, so numeric comparison ranks ADMIN
            /// lowest.
            /// </summary>
            NONE,
            READ,
            ANALYSE,
            EDIT,
            ADMIN = -1,
        }

        /// <summary>
        /// 取得行政区级别名称
        /// </summary>
        /// <param name="iLX"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string GetXZQJBName(int iLX)
        {
            // Maps 1, 2 and 3 to their level names; any other value, such as 4 from XJJBName, gets
            // the city-level name, the same fallback BJXZQLX uses.
            switch (iLX)
            {
                case 1:
                    return "省级";

                case 2:
                    return "市级";

                case 3:
                    return "县级";

                default:
                    return "市级";
            }
        }
        #endregion

        #region 缓存县市行政区权限
        /// <summary>
        /// Canton-to-right map for the current user. It is null until GetCityRight or
        /// RefreshCityRight first runs.
        /// </summary>
        static Dictionary<string, emDataOperatePower> m_dicXianOpt = null;
        #endregion

        #region 工作环境对象
        /// <summary>
        /// 遍制类型
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static emCartographyType Cartography
        {
            get { return m_iCartogType; }
            set { m_iCartogType = value; }
        }
        static emCartographyType m_iCartogType = emCartographyType.Uninit;
        #endregion
    }
}

/*
 * Resolves the active database from the Enterprise Library "dataConfiguration" section.
 * CurDatabaseType maps the default database name to a DatabaseType and caches it in a static
 * field. ConnectionString looks that same name up in the connectionStrings section on every read.
 * ConnectionStringInfo wraps that string in a DbConnectionStringBuilder so its keys can be read
 * one by one. ChangeDatabase clears the cache, so the next read of CurDatabaseType parses the
 * configuration again; call it after the default database has been switched.
 */
using System;
using System.Configuration;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Data.OleDb;

namespace MelreRia.CommModule
{
    public class DbHelper
    {
        /// <summary>
        /// Cached result of CurDatabaseType. Unknown means not yet resolved, and it also stays
        /// Unknown when the configured name matches none of the three recognized values, so such a
        /// name is parsed again on every read.
        /// </summary>
        private static DatabaseType m_emDatabaseType = DatabaseType.Unknown;
        #region 数据库操作
        public static void ChangeDatabase()
        {
            m_emDatabaseType = DatabaseType.Unknown;
        }

        /// <summary>
        /// 获取当前数据库类型
        /// </summary>
        public static DatabaseType CurDatabaseType
        {
            get
            {
                if (m_emDatabaseType == DatabaseType.Unknown) //只能通过解析Config文件来解析数据库类型
                {
                    IConfigurationSource source = new SystemConfigurationSource();
                    DatabaseSettings dataSettings = source.GetSection("dataConfiguration") as DatabaseSettings;
                    // The default database name is lowercased and its "connectionstring" text
                    // removed, so for example "SqlServerConnectionString" becomes "sqlserver" and
                    // takes the first branch. Only exactly "sqlserver", "oracle" or "access" are
                    // recognized.
                    string sDefaultConnStr = dataSettings.DefaultDatabase.ToLower().Replace("connectionstring", "");//得到相应的数据连接字符串
                    //根据此字符串判断数据库类型
                    if (sDefaultConnStr.Equals("sqlserver"))
                    {
                        m_emDatabaseType = DatabaseType.SqlServer;
                    }
                    else if (sDefaultConnStr.Equals("oracle"))
                    {
                        m_emDatabaseType = DatabaseType.Oracle;
                    }
                    else if (sDefaultConnStr.Equals("access"))
                    {
                        m_emDatabaseType = DatabaseType.Access;
                    }
                }
                return m_emDatabaseType;
            }
        }

        /// <summary>
        /// 获取当前数据库连接字符串，通过配置文件Config
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                IConfigurationSource source = new SystemConfigurationSource();
                DatabaseSettings dataSettings = source.GetSection("dataConfiguration") as DatabaseSettings;
                string sDefaultConnStr = dataSettings.DefaultDatabase;//得到相应的数据连接字符串
                ConnectionStringSettings setting = null;
                try
                {
                    // The lookup goes through ConfigurationManager first. If that throws, the
                    // catch opens the executable's configuration file directly and reads the same
                    // named entry from its connectionStrings section.
                    setting = ConfigurationManager.ConnectionStrings[sDefaultConnStr];
                }
                catch
                {
                    Configuration dConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    ConnectionStringsSection conns = dConfig.Sections["connectionStrings"] as ConnectionStringsSection;

                    setting = conns.ConnectionStrings[sDefaultConnStr];
                }

                return setting.ConnectionString;
            }
        }

        /// <summary>
        /// 获取当前数据库的所有设置
        /// </summary>
        public static DbConnectionStringBuilder ConnectionStringInfo()
        {
            // false selects the builder's non-ODBC parsing rules; assigning ConnectionString
            // splits its key=value pairs so callers can read individual settings.
            DbConnectionStringBuilder dbInfo = new DbConnectionStringBuilder(false);
            dbInfo.ConnectionString = ConnectionString;
            return dbInfo;
        }

        /// <summary>
        /// 为数据库一些中间表字段生成BSM属性
        /// </summary>
        /// <returns></returns>
        public static int GenerateBSM(ESRI.ArcGIS.Geodatabase.IWorkspace ws)
        {
            return 0;
        }

        #endregion
    }
}

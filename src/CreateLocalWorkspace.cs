/*
 * Creates an empty Access personal geodatabase (.mdb) or file geodatabase (.gdb) through ArcGIS
 * workspace factories. Both methods add the extension when it is missing, and handle an existing
 * target according to iExist (0 asks, 1 gives up, anything else overwrites). They then create the
 * parent directory if needed and hand the directory and file name to the factory separately. Both
 * return -2 on failure, -1 when the target is kept, 0 when created and 2 when it was replaced.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.Common;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 创建本地工作空间
    /// </summary>
    public class CreateLocalWorkspace
    {
        /// <summary>
        /// 建立一个个人地理数据库
        /// </summary>
        /// <param name="sPathName">包括路径和分辨率名称的完整字符串</param>
        /// <param name="iExist">如果已经存在则，0存在时提示是否覆盖,1存在时直接退出,其他值存在时直接覆盖</param>
        /// <returns>返回数值，-2 表示创建因故失败，-1表示该地理数据库已经存在,0表示创建成功，2表示该数据存在并删除重建了</returns>
        public static int CreateMdb(string sPathName, int iExist)
        {
            // An empty path makes the method use the Data Source from the DbHelper connection
            // string, which must end in .mdb or the result is -2.
            DbConnectionStringBuilder dCnn;

            if (string.IsNullOrEmpty(sPathName))
            {
                dCnn = DbHelper.ConnectionStringInfo();
                if (dCnn.ContainsKey("Data Source"))
                    sPathName = dCnn["Data Source"].ToString();            //访问地理数据库连接字符串“Data Source”
                //判断扩展名是否是mdb.
                if (sPathName == null || sPathName.Length < 4 || string.Compare(sPathName.Substring(sPathName.Length - 4), ".mdb", true) != 0)
                    return -2;
            }

            int iResult = 0;
            try
            {
                //扩展名改为.mdb
                if (sPathName.Length < 5 || string.Compare(sPathName.Substring(sPathName.Length - 4), ".mdb", true) != 0)
                    sPathName += ".mdb";

                if (File.Exists(sPathName))
                {
                    //判断是否已经存在.
                    if (iExist == 1 || (iExist == 0 && MessageBox.Show("需要创建的数据库已存在，是否删除重建？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No))
                        return -1;
                    // The result is set to 2 before deleting, so a delete or create failure still
                    // overrides it with -2.
                    iResult = 2;
                    File.Delete(sPathName);
                }

                //目录名
                string sPath = Path.GetDirectoryName(sPathName);
                //判断目录是否存在
                if (!Directory.Exists(sPath))   //创建目录
                    Directory.CreateDirectory(sPath);

                //分离出路径
                sPath += "\\";
                //文件名
                string sFileName = Path.GetFileName(sPathName);

                //创建mdb
                IWorkspaceFactory pwsf = new ESRI.ArcGIS.DataSourcesGDB.AccessWorkspaceFactoryClass();
                // The directory passed here ends with a backslash.
                pwsf.Create(sPath, sFileName, null, 0);
            }
            catch (Exception ex)
            {
                // Any exception, whether from the dialog, the delete, the directory creation or
                // the factory, is shown to the user and turned into -2.
                WinHelper.ShowExceptionMsg(ex, 1);
                iResult = -2;
            }
            return iResult;
        }

        /// <summary>
        /// 建立一个文件地理数据库
        /// </summary>
        /// <param name="sPathName">包括路径和分辨率名称的完整字符串</param>
        /// <param name="iExist">如果已经存在则，0存在时提示是否覆盖,1存在时直接退出,其他值存在时直接覆盖</param>
        /// <returns>返回数值，-2因故失败，-1已经存在,0创建成功，2该数据存在并删除重建了</returns>
        public static int CreateFdb(string sPathName, int iExist)
        {
            // Unlike CreateMdb, there is no connection-string fallback here.
            if (string.IsNullOrEmpty(sPathName))
                return -2;

            int iResult = 0;
            try
            {
                //扩展名改为.gdb
                if (sPathName.Length < 5 || string.Compare(sPathName.Substring(sPathName.Length - 4), ".gdb", true) != 0)
                    sPathName += ".gdb";

                if (Directory.Exists(sPathName))
                {
                    // An existing .gdb folder with no files in any subfolder is deleted and
                    // recreated without asking, and the method still returns 2.
                    if (Directory.GetFiles(sPathName, "*", SearchOption.AllDirectories).Length > 0)
                    {
                        //判断是否已经存在.
                        if (iExist == 1 || (iExist == 0 && MessageBox.Show("需要创建的文件数据库已存在，是否删除重建？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No))
                            return -1;
                    }
                    iResult = 2;
                    Directory.Delete(sPathName, true);
                }

                //目录名
                string sPath = Path.GetDirectoryName(sPathName);
                //判断目录是否存在
                if (!Directory.Exists(sPath))   //创建目录
                    Directory.CreateDirectory(sPath);

                //分离出路径
                sPath += "\\";
                //文件名
                string sFileName = Path.GetFileName(sPathName);

                //创建fgdb
                IWorkspaceFactory pwsf = new ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass();
                pwsf.Create(sPath, sFileName, null, 0);
            }
            catch (Exception ex)
            {
                WinHelper.ShowExceptionMsg(ex, 1);
                iResult = -2;
            }
            return iResult;
        }
    }
}

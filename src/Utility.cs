/*
 * Static helpers shared by this module: name and string conversions, object creation by
 * reflection, typed reads of ArcGIS row and feature fields, code-domain and metadata lookups,
 * launching a subsystem from an ini file, and saving application settings. GetFieldValue falls
 * back to a default value and converts through ToSameTypeValue, and the domain and metadata
 * queries read every column through it with an empty-string default. SqlText doubles quotes in
 * text placed inside where-clause literals. Several helpers resolve files against
 * Application.StartupPath.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    public static class Utility
    {
        #region 常量定义
        public const string MsgBoxPromptCaption = "提示";
        public const string DateStringFormat = "yyyy-MM-dd HH:mm:ss";
        #endregion ///<

        #region 属性
        /// <summary>
        /// Static, so a single value is shared by every caller in the process, and the last writer
        /// wins.
        /// </summary>
        private static int m_iCommandResult;
        public static int LastCommandResult
        {
            get { return m_iCommandResult; }
            set { m_iCommandResult = value; }
        }
        #endregion ///<

        #region 方法

        /// <summary>
        /// With bTransToShowName set, an empty stored name maps to the root display label and "{@}"
        /// maps to the whole-database label. Otherwise those labels map back, matched without
        /// regard to case. Any other name passes through unchanged in both directions.
        /// </summary>
        public static string TransDatasetName(string sIn, bool bTransToShowName)
        {
            string strRootName = "<根要素集>";
            string strRootAppAll = "<整个数据库>";

            if (bTransToShowName)
            {
                if (string.IsNullOrEmpty(sIn)) return strRootName;
                if (sIn == "{@}") return strRootAppAll;
            }
            else
            {
                if (string.Compare(sIn, strRootName, true) == 0) return string.Empty;
                if (string.Compare(sIn, strRootAppAll, true) == 0) return "{@}"; 
            }
         
            return sIn;
        }

        public static CommonUtilityLib.IMapTrack MapTrack(IMapControl2 oMapCtrl)
        {
            // Each call creates a new tracker bound to the given map control; nothing is cached.
            CommonUtilityLib.IMapTrack oMapTrk = new CommonUtilityLib.MapTrackClass();
            oMapTrk.Map = oMapCtrl;
            return oMapTrk;
        }

        /// <summary>
        /// 进行md5加密
        /// </summary>
        public static string MD5Encrypt(string strSource)
        {
            if (string.IsNullOrEmpty(strSource)) return string.Empty;

            // Characters outside ASCII become '?' before hashing, so such strings can share a
            // hash.
            byte[] bySource = new ASCIIEncoding().GetBytes(strSource);
            MD5 md5 = MD5.Create();

            byte[] result = md5.ComputeHash(bySource);
            StringBuilder sbHash = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                // Each byte is written as upper-case hex without zero padding, so byte 0x0A
                // becomes "A" and the result can be shorter than 32 characters.
                sbHash.Append(result[i].ToString("X"));
            }
            return sbHash.ToString();
        }

        public static object LoadObject(string sPathName, string sClassName)
        {
            Assembly assembly = null;

            // An empty path means the type is looked up in the assembly that contains this code.
            if (string.IsNullOrEmpty(sPathName))               
                assembly = Assembly.GetExecutingAssembly();
            else
            {
                // This changes the process current directory for good, so that a relative
                // sPathName resolves against the startup folder.
                Directory.SetCurrentDirectory(Application.StartupPath);

                sPathName = Path.GetFullPath(sPathName);
                assembly = Assembly.LoadFrom(sPathName);              
            }

            // The class name is matched without regard to case. CreateInstance returns null when
            // no such type exists.
            return assembly.CreateInstance(sClassName, true);
        }

        /// <summary>
        /// sDllPath has the form "Class[,DllPath][?param]". For example, "Ns.Cmd,Plug\a.dll?x=1"
        /// gives sParam "x=1", loads StartupPath\Plug\a.dll and creates Ns.Cmd from it. Without a
        /// comma, the class is looked up in oCurType's assembly. A null or empty input returns null
        /// with an empty sParam.
        /// </summary>
        public static object CreateOperateObject(string sDllPath,Type oCurType,out string sParam)
        {
            sParam = string.Empty;
            object oCmd = null;
            if (!string.IsNullOrEmpty(sDllPath))
            {
                // The '?' part is split off first, so a comma inside the parameter text is not
                // taken as the separator before the DLL path.
                int iParamPos = sDllPath.IndexOf('?');
                if (iParamPos >= 0)
                {
                    sParam = sDllPath.Substring(iParamPos + 1);
                    sDllPath = sDllPath.Substring(0, iParamPos);
                }
              
                int iPathPos=sDllPath.IndexOf(',');
                Assembly oAsmTemp;

                if (iPathPos >= 0)
                {
                    //指定Dll的情况
                    string sFullPathName = sDllPath.Substring(iPathPos + 1);
                    //转为绝对路径
                    if (!Path.IsPathRooted(sFullPathName))
                        sFullPathName = Path.Combine(Application.StartupPath, sFullPathName);
                    //加载Dll        
                    oAsmTemp = Assembly.LoadFrom(sFullPathName);
                    //截取类名
                    sDllPath = sDllPath.Substring(0, iPathPos);
                }
                else
                {
                    //默认情况
                    oAsmTemp =oCurType.Assembly;
                }
                //创建实例
                if (oAsmTemp != null && !string.IsNullOrEmpty(sDllPath))
                    oCmd =oAsmTemp.CreateInstance(sDllPath, true);
            }
            //返回实例
            return oCmd; 
        }

        /// <summary>
        /// GetFieldValue returns oDefault for a null row, a negative index or a missing field name,
        /// and for a value that is null or DBNull. Any other value is converted to the type of
        /// oDefault where ToSameTypeValue supports that type.
        /// </summary>
        public static object GetFieldValue(IFeature pFeat, int iField, object oDefault)
        {
            if (pFeat == null || iField < 0) return oDefault;
            object oVal = pFeat.get_Value(iField);
            if (oVal == null || Convert.IsDBNull(oVal))
                return oDefault;
            else
                return ToSameTypeValue(oVal, oDefault);
            	
        }

        /// <summary>
        /// The field is resolved by name on every call; FindField returns a negative index for an
        /// unknown name, which yields oDefault.
        /// </summary>
        public static object GetFieldValue(IFeature pFeat, string sField, object oDefault)
        {
            if (pFeat == null || string.IsNullOrEmpty(sField)) return oDefault;
            int iPos = pFeat.Fields.FindField(sField);
            if (iPos < 0) return oDefault;
            object oVal = pFeat.get_Value(iPos);          
            if (oVal == null || Convert.IsDBNull(oVal))
                return oDefault;
            else            
                return ToSameTypeValue(oVal, oDefault);
        }

        public static object GetFieldValue(IRow pRow, int iField, object oDefault)
        {
            if (pRow == null || iField < 0) return oDefault;
            object oVal = pRow.get_Value(iField);
            if (oVal == null || Convert.IsDBNull(oVal))
                return oDefault;
            else
                return ToSameTypeValue(oVal, oDefault);

        }
   

        public static object GetFieldValue(IRow pRow, string sField, object oDefault)
        {
            if (pRow == null || string.IsNullOrEmpty(sField)) return oDefault;
            int iPos = pRow.Fields.FindField(sField);
            if (iPos < 0) return oDefault;
            object oVal = pRow.get_Value(iPos);
            if (oVal == null || Convert.IsDBNull(oVal))
                return oDefault;
            else
                return ToSameTypeValue(oVal, oDefault);
        }

        /// <summary>
        /// Only double, DateTime and int reference types trigger a conversion; any other type, such
        /// as string, returns oVal unchanged. For example, oVal 3 with oRef 0.0 gives 3.0. A failed
        /// conversion is traced, and the original value is returned instead of throwing.
        /// </summary>
        public static object ToSameTypeValue(object oVal, object oRef)
        {
            if (oVal == null || oRef == null ||
                oVal.GetType().Equals(oRef.GetType())) return oVal;

            object oRet=null;
            try
            {
                if (oRef is double)
                    oRet = Convert.ToDouble(oVal);
                else if (oRef is DateTime)
                {
                    // Strings are handed to LVDateComparer.FormatDate rather than
                    // Convert.ToDateTime.
                    if (oVal is string)
                        oRet = LVDateComparer.FormatDate(oVal.ToString());
                    else
                        oRet = Convert.ToDateTime(oVal);
                }
                else if (oRef is int)
                    oRet = Convert.ToInt32(oVal);
                else
                    oRet = oVal;
            }
            catch (Exception err)
            {
                System.Diagnostics.Trace.WriteLine(err.Message, "ToSameTypeValue");
                oRet = oVal;
            }

            return oRet;
        }

        public static string GetSubstring(string sSrc, int iStart, int iLen)
        {
            if (string.IsNullOrEmpty(sSrc)) return string.Empty ;

            // A negative start, or a start of zero with a negative length or one that covers the
            // whole string, returns the whole string.
            if (iStart < 0 || (iStart == 0 && (iLen < 0 || iLen >= sSrc.Length))) return sSrc;

            // A length that runs past the end is clipped. For example, "abcdef" with start 2 and
            // length 10 gives "cdef". A start beyond the length makes Substring throw.
            if (iLen + iStart >= sSrc.Length) return sSrc.Substring(iStart);

            return sSrc.Substring(iStart, iLen);

        }

        /// <summary>
        /// IsNumeric returns false for null or empty input. One leading byte equal to 43 or 45 is
        /// skipped, every later byte must lie in 48–57, and when bReal is set, byte 46 may appear
        /// once. A string made only of that leading byte, or, with bReal, only of the single
        /// allowed byte 46, returns true because nothing else is checked.
        /// </summary>
        public static bool IsNumeric(string str, bool bReal)
        {
            if (str == null || str.Length == 0)    //验证这个参数是否为空
                return false;                           //是，就返回False
            ASCIIEncoding ascii = new ASCIIEncoding();//new ASCIIEncoding 的实例
            byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里

            int iDotCount = 0, iPos=0,iLen=bytestr.Length;

            // Only a single leading byte is skipped; a second one fails the digit test.
            if (bytestr[0] == 43 || bytestr[0] == 45) iPos++;

            while (iPos<iLen)
            {
                if (bytestr[iPos] < 48 || bytestr[iPos] > 57)  //判断是否是数字
                {
                    if (bReal && bytestr[iPos]==46) //不是数字
                    {
                        iDotCount++;
                        if (iDotCount > 1) return false;
                    }
                    else
                        return false;                       //不是，就返回False
                }
                iPos++;
            }
            return true;                                 //如果遍历整个参数都没有返回False的话，那么久返回True
        } 

        /// <summary>
        /// Only red, green and blue are copied; the alpha channel of color is dropped.
        /// </summary>
        public static IColor getIColorFromColor(Color color)
        {
            IRgbColor rgbColor = new RgbColorClass();
            rgbColor.Red = color.R;
            rgbColor.Green = color.G;
            rgbColor.Blue = color.B;
            return rgbColor;
        }

        public static IColor getIColorFromColor(byte byRed,byte byGreen,byte byBlue)
        {
            IRgbColor rgbColor = new RgbColorClass();
            rgbColor.Red = byRed;
            rgbColor.Green = byGreen;
            rgbColor.Blue = byBlue;
            return rgbColor;
        }

        private static string SqlText(string sValue)
        {
            // A single quote is doubled so that the value can sit inside a quoted SQL literal;
            // null stays null.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 读取属性域
        /// </summary>
        /// <param name="sDomains">属性域列表，为空则读取全部</param>
        /// <param name="pTable">属性域表，为空则读取系统</param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<string, string>> GetMultiCodeDic(string[] sDomains, ITable pTable)
        {
            // This is the default column layout. When a table without DomainName but with LX is
            // passed, the LX/DM/MC layout is used instead, and domain values are then written into
            // the where clause without quotes.
            string[] sFieldNames = new string[] { "DomainName", "Code", "Name" };
            bool bLMSDB2 = false;
            if (pTable == null)
            {
                // With no table given, the code-domain table is opened from the main workspace,
                // which must already be open or this throws.
                IFeatureWorkspace pFWS = MapHelper.MainWorkspace as IFeatureWorkspace;
                if (pFWS == null)
                    throw new Exception("主数据库没有打开"); 
                pTable = pFWS.OpenTable("LMSCodeDomain");
            }
            else if (pTable.FindField(sFieldNames[0]) < 0)
            {
                if (pTable.FindField("LX") >= 0)
                {
                    bLMSDB2 = true ;
                    sFieldNames[0] = "LX";
                    sFieldNames[1] = "DM";
                    sFieldNames[2] = "MC";           
                }
                else
                    throw new Exception("传入的字段表无效：" + ((IDataset)pTable).BrowseName);
            }

            Dictionary<string, Dictionary<string, string>> dicCodeDomain = new Dictionary<string, Dictionary<string, string>>();

            string sWhereClause = string.Empty;
            // With no domains requested, only rows whose domain is null (or, in the default
            // layout, empty) are read; this is not the whole table.
            if (sDomains == null || sDomains.Length == 0)            
            {
                if (!bLMSDB2)
                    sWhereClause = string.Format("{0} is null or {0}=''", sFieldNames[0]);
                else
                    sWhereClause = string.Format("{0} is null", sFieldNames[0]);
            }
            else if (sDomains.Length == 1)
            {
                if (string.IsNullOrEmpty(sDomains[0]))
                {
                    if (!bLMSDB2)
                        sWhereClause = string.Format("{0} is null or {0}=''", sFieldNames[0]);
                    else
                        sWhereClause = string.Format("{0} is null", sFieldNames[0]);
                }
                else if (!bLMSDB2)
                    sWhereClause = string.Format("{0}='{1}'", sFieldNames[0], SqlText(sDomains[0]));
                else
                    sWhereClause = string.Format("{0}={1}", sFieldNames[0], sDomains[0]);
            }
            else if (!bLMSDB2)
            {
                // Null entries become empty literals through string.Join. When any entry is null
                // or empty, "is null or" is put in front so that rows with a null domain match as
                // well.
                sWhereClause=sFieldNames[0]+" in ('" + string.Join("','", Array.ConvertAll<string, string>(sDomains, SqlText)) + "')";

                //解决空值，LMS_DBMS2.0无法处理，故为LMS_AP 需要这步
                if (Array.Exists(sDomains, string.IsNullOrEmpty))
                    sWhereClause = sFieldNames[0] + " is null or " + sWhereClause;
            }
            else
            {
                // In the LX layout, empty entries leave doubled commas, which the loop collapses.
                // For example, {"1","","3"} gives "LX in (1,,3)" and then "LX in (1,3)". Trim
                // removes commas left at either end by empty first or last entries.
                sWhereClause = sFieldNames[0] + " in (" + string.Join(",", sDomains).Trim(',') + ")";
                for (; sWhereClause.IndexOf(",,") >= 0; sWhereClause = sWhereClause.Replace(",,", ","))
                { }
            }

            IQueryFilter pqf = new QueryFilterClass();
            pqf.WhereClause = sWhereClause;
            ((IQueryFilterDefinition)pqf).PostfixClause = "Order by " + sFieldNames[0] + "," + sFieldNames[1];

            // The cursor is created with recycling, so each row object is reused by the next
            // NextRow call; values are copied out before moving on. GisCursorWrap is disposed when
            // the using block ends.
            using (GisCursorWrap oCursor = new GisCursorWrap(pTable.Search(pqf, true)))
            {
                IRow pRow;
                int[] iPoses = new int[sFieldNames.Length];
                // Field positions are looked up once, outside the row loop.
                for (int i = sFieldNames.Length - 1; i >= 0; i--)
                    iPoses[i] = pTable.FindField(sFieldNames[i]);

                while ((pRow = oCursor.Cursor.NextRow()) != null)
                {
                    // With an empty-string default, non-string values come back unchanged and are
                    // then turned into text by ToString. Null domains are grouped under the key
                    // "".
                    string sDomainValue = GetFieldValue(pRow, iPoses[0], string.Empty).ToString();
                    Dictionary<string, string> oDomain;
                    if (dicCodeDomain.ContainsKey(sDomainValue))
                        oDomain = dicCodeDomain[sDomainValue];
                    else
                    {
                        oDomain = new Dictionary<string, string>();
                        dicCodeDomain.Add(sDomainValue, oDomain);
                    }

                    var sCode = GetFieldValue(pRow, iPoses[1], string.Empty).ToString();
                    var sName = GetFieldValue(pRow, iPoses[2], string.Empty).ToString();
                    // Rows come back sorted by domain and then by code. If a code repeats within a
                    // domain, the first name is kept.
                    if (!oDomain.ContainsKey(sCode))
                        oDomain.Add(sCode, sName);
                }
            }

            return dicCodeDomain;
        }

        /// <summary>
        /// A null or empty name reads the rows with a null or empty domain and returns those stored
        /// under the key "". A fresh empty dictionary is returned when the domain has no rows.
        /// </summary>
        public static Dictionary<string, string> GetCodeDic(string sDomainName, ITable pTable)
        {
            Dictionary<string, string> oDomain = new Dictionary<string, string>();

            string[] sDomains=null;
            if (!string.IsNullOrEmpty(sDomainName))
                sDomains = new string[] { sDomainName };
            var dicCodeDomain = GetMultiCodeDic(sDomains, pTable);
            if (sDomainName == null) sDomainName = string.Empty;
            if (dicCodeDomain.ContainsKey(sDomainName))            
                oDomain = dicCodeDomain[sDomainName];           

            return oDomain;
        }

        public static string GetCodeDicValue(string sDomainName, string sCode, ITable pTable)
        {
            string[] sFieldNames = new string[] { "DomainName", "Code", "Name" };
            bool bLMSDB2 = false;
            if (pTable == null)
            {
                IFeatureWorkspace pFWS = MapHelper.MainWorkspace as IFeatureWorkspace;
                if (pFWS == null)
                    throw new Exception("主数据库没有打开");
                pTable = pFWS.OpenTable("LMSCodeDomain");
            }
            else if (pTable.FindField(sFieldNames[0]) < 0)
            {
                if (pTable.FindField("LX") >= 0)
                {
                    bLMSDB2 = true;
                    sFieldNames[0] = "LX";
                    sFieldNames[1] = "DM";
                    sFieldNames[2] = "MC";
                }
                else
                    throw new Exception("传入的字段表无效：" + ((IDataset)pTable).BrowseName);
        
            }

            // The domain condition is wrapped in parentheses so that its "or" does not absorb the
            // code condition appended below.
            string sWhereClause = string.Empty;
            if (string.IsNullOrEmpty(sDomainName))
            {
                if (!bLMSDB2)
                    sWhereClause = string.Format("({0} is null or {0}='')", sFieldNames[0]);
                else
                    sWhereClause = string.Format("({0} is null)", sFieldNames[0]);
            }
            else if (!bLMSDB2)
                sWhereClause = string.Format("({0}='{1}')", sFieldNames[0], SqlText(sDomainName));
            else
                sWhereClause = string.Format("({0}={1})", sFieldNames[0], sDomainName);


            // The code is always quoted, even in the LX layout where the domain value is not.
            sWhereClause += string.Format(" and {0}='{1}'", sFieldNames[1], SqlText(sCode));            
            IQueryFilter pqf = new QueryFilterClass();
            pqf.WhereClause = sWhereClause;


            using (GisCursorWrap oCursor = new GisCursorWrap(pTable.Search(pqf, true)))
            {
                IRow pRow = oCursor.Cursor.NextRow();
                // Only the first matching row is read. Returning from inside the using block still
                // disposes the cursor.
                if (pRow != null)
                    return GetFieldValue(pRow,sFieldNames[2], string.Empty).ToString();
            }

            return string.Empty;
        }

        public static string GetMetaDataItem(IWorkspace wsSrc, string sMetaTableName, string sType, string sName)
        {
            string sVal = string.Empty;
            IFeatureWorkspace pFWS = wsSrc as IFeatureWorkspace;
            if (pFWS == null) return sVal;
            // When no table name is given, LMS_METADATA is read.
            if (string.IsNullOrEmpty(sMetaTableName))
                sMetaTableName = "LMS_METADATA";
            try
            {
                ITable pTable = pFWS.OpenTable(sMetaTableName);

                IQueryFilter pqf = new QueryFilterClass();
                pqf.WhereClause = "MD_TYPE='" + SqlText(sType) + "' and MD_NAME='" + SqlText(sName) + "'";

                using (GisCursorWrap oCursor = new GisCursorWrap(pTable.Search(pqf, true)))
                {
                    IRow pRow = oCursor.Cursor.NextRow();
                    // With no matching row, pRow is null, and GetFieldValue returns the empty
                    // default.
                    sVal = GetFieldValue(pRow,"MD_VALUE", string.Empty).ToString();
                }
            }
            catch
            { }

            return sVal;
        }

        public static bool StartupExe(string sSubsysName)
        {
            // SubSystem.ini in the startup folder is read line by line. Lines that are empty or
            // start with '#' are skipped. A line starting with '[' turns matching on only if it is
            // exactly "[exe]". Inside that section, the first "name=command" line whose name
            // equals sSubsysName, ignoring case, supplies the command.
            string sStartup = Path.Combine(Application.StartupPath, "SubSystem.ini");
            char[] tTrim = new char[] { ' ', '\t' };
            if (File.Exists(sStartup))
            {
                int iPos;
                StreamReader sr = new StreamReader(sStartup);
                bool bFlag = false;
                sStartup = string.Empty;
                while (!sr.EndOfStream)
                {
                    sStartup = sr.ReadLine();
                    if (string.IsNullOrEmpty(sStartup) ||
                        sStartup[0] == '#')
                    {
                        sStartup = string.Empty;
                        continue;
                    }
                    // While outside [exe], each line goes to the else branch and leaves bFlag
                    // false unless it is the "[exe]" header.
                    if (bFlag && sStartup[0] != '[')
                    {
                       iPos = sStartup.IndexOf('=');
                       if (iPos > 0 &&
                           string.Compare(sStartup.Substring(0, iPos), sSubsysName, true) == 0)
                      {
                          sStartup = sStartup.Substring(iPos + 1).Trim(tTrim);
                          break;
                      }
                    }
                    else
                        bFlag = sStartup == "[exe]";
                    // The value is cleared after every unmatched line, so reaching end of file
                    // without a match leaves it empty and the method returns false.
                    sStartup = string.Empty;
                }
                sr.Close();
            }
            else return false;

            if (string.IsNullOrEmpty(sStartup)) return false;
            string sExeName = string.Empty;
            string sParam = string.Empty;
            int iPos0 = sStartup.IndexOf(' ');

            // A command in quotes runs up to the closing quote. For example, "\"Sub Sys\a.exe\"
            // /x" gives the exe "Sub Sys\a.exe" and the parameters "/x". Without a closing quote,
            // the exe stays empty.
            if (sStartup[0] == '"')
            {
                iPos0 = sStartup.IndexOf('"', 1);
                if (iPos0 > 0)
                {
                    sExeName = sStartup.Substring(1, iPos0 - 1).Trim(tTrim);
                    iPos0++;
                    if (sStartup.Length > iPos0)
                        sParam = sStartup.Substring(iPos0).Trim(tTrim);
                    //此刻空格可能连接了路径和参数
                }
            }
            else if (iPos0 >= 0)
            {
                // An unquoted command is split at its first space: "a.exe /sys=1" gives the exe
                // "a.exe" and the parameters "/sys=1".
                sExeName = sStartup.Substring(0, iPos0).Trim(tTrim);
                sParam = sStartup.Substring(iPos0 + 1).Trim(tTrim);
            }
            else
                sExeName = sStartup;

            ProcessStartInfo pInfo = new ProcessStartInfo();
            pInfo.UseShellExecute = false;

            // An empty exe name falls back to LMS_DBMS2.exe, and empty parameters fall back to
            // "/sys=" followed by the subsystem name.
            if (string.IsNullOrEmpty(sExeName))
                sExeName = "LMS_DBMS2.exe";
            // Path.Combine returns sExeName itself when it is already an absolute path.
            pInfo.FileName = Path.Combine(Application.StartupPath, sExeName);
            if (string.IsNullOrEmpty(sParam))
                sParam = "/sys=" + sSubsysName;
            pInfo.Arguments = sParam;

            // Process.Start throws when the file cannot be started, so false is returned only for
            // a null result.
            return (Process.Start(pInfo) != null);
        }

        public static string ToXmlString(string sSrc)
        {

            if (string.IsNullOrEmpty(sSrc)) return string.Empty;

            // '&' is escaped first; if it ran later, the entities added by the lines after it
            // would be escaped a second time.
            if (sSrc.IndexOf('&') >= 0) sSrc = sSrc.Replace("&", "&amp;");
            if (sSrc.IndexOf('<') >= 0) sSrc = sSrc.Replace("<", "&lt;");
            if (sSrc.IndexOf('>') >= 0) sSrc = sSrc.Replace(">", "&gt;");
            if (sSrc.IndexOf('"') >= 0) sSrc = sSrc.Replace("\"", "&quot;");

            return sSrc;
        }

        /// <summary>
        /// Encodes text so that it fits in one comma-separated cell; FromTableString is the
        /// inverse. For example, "a,b\r\n" becomes "a&amp;com;b&amp;cr;&amp;lf;".
        /// </summary>
        public static string ToTableString(string sSrc)
        {
            if (string.IsNullOrEmpty(sSrc)) return string.Empty;
            /*
             *  &amp;   == &
                &cr;     (\r)
                &lf;     (\n)
                &com;    (,)
             */
            if (sSrc.IndexOf('&') >= 0) sSrc = sSrc.Replace("&", "&amp;");
            // Escaping '&' first keeps literal text such as "&cr;" in the input from being decoded
            // as a line break.
            if (sSrc.IndexOf('\r') >= 0) sSrc = sSrc.Replace("\r", "&cr;");
            if (sSrc.IndexOf('\n') >= 0) sSrc = sSrc.Replace("\n", "&lf;");
            if (sSrc.IndexOf(',') >= 0) sSrc = sSrc.Replace(",", "&com;");

            return sSrc;
        }

        /// <summary>
        /// 转换表格字符串
        /// </summary>
        public static string FromTableString(string sTabStr)
        {
            /*
             *  &amp;   == &
                &cr;     (\r)
                &lf;     (\n)
                &com;    (,)
             */

            if (string.IsNullOrEmpty(sTabStr)) return string.Empty;

            if (sTabStr.IndexOf("&cr;") >= 0) sTabStr = sTabStr.Replace("&cr;", "\r");
            if (sTabStr.IndexOf("&lf;") >= 0) sTabStr = sTabStr.Replace("&lf;", "\n");
            if (sTabStr.IndexOf("&com;") >= 0) sTabStr = sTabStr.Replace("&com;", ",");
            // "&amp;" is undone last; doing it first would turn a stored "&amp;cr;" into a
            // carriage return.
            if (sTabStr.IndexOf("&amp;") >= 0) sTabStr = sTabStr.Replace("&amp;", "&");

            return sTabStr;
        }

        /// <summary>
        /// IsTableName returns true when the name without prefix equals sOrigName, ignoring case,
        /// or contains it as a whole token bounded by the ends of the string, '_' or a digit. For
        /// example, "ROAD_LINE2" contains "LINE" at position 5, preceded by '_' and followed by
        /// '2', which is a match. "ROADLINE" gives no match because 'D' comes before "LINE".
        /// </summary>
        public static bool IsTableName(string sClassName, string sOrigName)
        {
            string sClassTitle = MapHelper.NameNoPrefix(sClassName).ToUpper();

            string sTypeTitle = MapHelper.NameNoPrefix(sOrigName).ToUpper();

            bool bFind = (string.Compare(sClassTitle, sTypeTitle) == 0);

            if (!bFind)
            {
                int iPos = sClassTitle.IndexOf(sTypeTitle);
                while (iPos >= 0)
                {
                    if (iPos == 0 || sClassTitle[iPos - 1] == '_' ||
                       (sClassTitle[iPos - 1] >= '0' && sClassTitle[iPos - 1] <= '9'))
                    {
                        int iEnd = iPos + sTypeTitle.Length;
                        if (iEnd == sClassTitle.Length || sClassTitle[iEnd] == '_' ||
                           (sClassTitle[iEnd] >= '0' && sClassTitle[iEnd] <= '9'))
                        {
                            bFind = true;
                            break;
                        }
                    }
                    // The search resumes one character later, so overlapping occurrences are still
                    // checked.
                    iPos = sClassTitle.IndexOf(sTypeTitle, iPos + 1);
                }
            }
            return bFind;
        }

        public static string FormatTime()
        {
           // Hours and minutes are not zero-padded: 9:05 is shown as "<9:5>".
           return string.Format("<{0}:{1}>", DateTime.Now.Hour, DateTime.Now.Minute);
        }

        public static XmlNode GetRuleNode(string sRuleName)
        {
            string sRuleFile = Path.Combine(Application.StartupPath, "LMSRule.xml");
            if (!File.Exists(sRuleFile)) return null ;
            XmlDocument pDoc = new XmlDocument();
            // With no resolver, external entities and DTDs in the rule file are not fetched.
            pDoc.XmlResolver = null;
            pDoc.Load(sRuleFile);
            // sRuleName is an XPath expression evaluated from the root element. The file is loaded
            // again on every call, and the result is null when the file is missing or nothing
            // matches.
            return pDoc.DocumentElement.SelectSingleNode(sRuleName);
        }

		public static int ArrayFindItem(string[] tArray, string tItem, bool bIgnoreCase)
        {
            if (tArray == null) return -1;

            // A null item finds the first null entry instead of being compared as a string.
            if (tItem == null)
            {
                for (int i = 0; i < tArray.Length; i++)
                {
                    if (tArray[i] == null) return i;
                }
                return -1;
            }
                        
            if(!bIgnoreCase)
                return Array.IndexOf<string>(tArray, tItem);

            for (int i = 0; i < tArray.Length; i++)
            {
                if (string.Compare(tArray[i], tItem, true) == 0) return i;
            }
            return -1;            	
        }

        public static int ArrayFindItem(List<string> tArray, string tItem, bool bIgnoreCase)
        {
            if (tArray == null) return -1;

            if (tItem == null)
            {
                for (int i = 0; i < tArray.Count; i++)
                {
                    if (tArray[i] == null) return i;
                }
                return -1;
            }

            for (int i = 0; i < tArray.Count; i++)
            {
                // Unlike the array overload, both cases here use culture-aware string.Compare.
                if (string.Compare(tArray[i], tItem, bIgnoreCase) == 0) return i;
            }
            return -1;
            
        }

        /// <summary>
        /// Floating-point values match when they lie within ConfHelper.ZeroValue of each other. A
        /// double or float compared against any other type gives false. Other values are compared
        /// as text, with null and DBNull read as "". The order of the arguments matters:
        /// PropSame(1.0, 1) is false, while PropSame(1, 1.0) compares "1" with "1" and is true.
        /// </summary>
        public static bool PropSame(object oSrc, object oTarg)
        {
            if (oSrc is double || oSrc is float)
            {
                double dSrc;
                if (oSrc is double)
                    dSrc = (double)oSrc;
                else
                    dSrc = (float)oSrc;
                double dTarg;
                if (oTarg is double)
                    dTarg = (double)oTarg;
                else if (oTarg is float)
                    dTarg = (float)oTarg;
                else
                    return false;
                return Math.Abs(dSrc - dTarg) <= ConfHelper.ZeroValue;
            }
            else
            {
                if (oSrc == null || Convert.IsDBNull(oSrc)) oSrc = string.Empty;
                if (oTarg == null || Convert.IsDBNull(oTarg)) oTarg = string.Empty;
                return string.Compare(oSrc.ToString(), oTarg.ToString())==0;
            }
        }

        public static Font FromStdFont(stdole.IFontDisp pFontDisp)
        {
            Font font = null;

            FontStyle fs = FontStyle.Regular;
            if (pFontDisp.Bold) fs |= FontStyle.Bold;
            if (pFontDisp.Italic) fs |= FontStyle.Italic;
            if (pFontDisp.Strikethrough) fs |= FontStyle.Strikeout;
            if (pFontDisp.Underline) fs |= FontStyle.Underline;

            FontFamily ff = new FontFamily(pFontDisp.Name);
            // Size is narrowed from decimal to float in points, and the COM charset becomes the
            // GDI charset byte. The FontFamily constructor throws if the font name is not
            // installed.
            font = new Font(ff, (float)pFontDisp.Size, fs, GraphicsUnit.Point, (byte)pFontDisp.Charset);

            return font;
        }

        public static bool SaveAppConfig(Dictionary<string,string> dicKeyValue)
        {              
            System.Configuration.Configuration configFile =
                System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            System.Configuration.AppSettingsSection sectionApp = configFile.GetSection("appSettings") as System.Configuration.AppSettingsSection;
            // A locked appSettings section cannot be changed, so nothing is written and false is
            // returned.
            if (sectionApp.ElementInformation.IsLocked) return false;
            foreach (string sKey in dicKeyValue.Keys)
            { 
                // Missing keys are added and existing keys are overwritten.
                if (sectionApp.Settings[sKey] == null)
                    sectionApp.Settings.Add(sKey, dicKeyValue[sKey]);
                else
                    sectionApp.Settings[sKey].Value = dicKeyValue[sKey];
            }
            // 更改配置信息
            configFile.Save(System.Configuration.ConfigurationSaveMode.Modified);

            sectionApp = null;
            configFile = null;
            // 重新加载新的配置文件
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            return true; 
        }
     
        public static bool SaveAppConfig(string sKey, string sValue)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>(1);
            // A null key makes Dictionary.Add throw ArgumentNullException before anything is
            // saved.
            dic.Add(sKey, sValue);
            return SaveAppConfig(dic); 
        }
        #endregion //<
    }
}

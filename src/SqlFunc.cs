/*
 * Builds SQL text fragments that express the same function, operator or parameter prefix in the
 * SQL Server, Oracle or Access dialect, chosen by the public DatabaseType field set in a
 * constructor. Each Func_ method builds its call by string concatenation, so arguments must
 * already be SQL expressions or quoted literals; nothing is escaped or executed. The Oper_ and
 * Param_ methods return dialect tokens. ReplaceMathOper and ReplaceStrAdd rewrite a whole
 * condition written with % and _ wildcards or || concatenation into the current dialect by calling
 * those token methods. A type not matched by a switch falls to its default branch, which differs
 * per method (SUBSTR in Func_Mid but CDate in Func_Todate).
 */
using System;
using System.Linq;
using System.Text;

using ESRI.ArcGIS.Geodatabase;

using MelreRia.CommModule;


namespace MelreRia.CommModule
{
    /// <summary>
    /// 功能：生成不同数据库通用的SQL语句中使用的函数
    /// 等同于PubSqlFunc.vb
    /// </summary>
    public class SqlFunc
    {
        /// <summary>
        /// Public and mutable, so the dialect can be changed after construction; every method reads
        /// it on each call.
        /// </summary>
        public DatabaseType DatabaseType;

        public SqlFunc(DatabaseType emType)
        {
            DatabaseType = emType;
        }
        /// <summary>
        /// Derives the dialect from an ArcGIS workspace: a local database workspace is treated as
        /// Access, and a remote one as Oracle or SQL Server according to its DBMS. Any other
        /// workspace type or DBMS leaves the field at the enum's default value.
        /// </summary>
        public SqlFunc(IWorkspace pWork)
        {
            switch (pWork.Type)
            {
                case esriWorkspaceType.esriLocalDatabaseWorkspace:
                    DatabaseType = DatabaseType.Access;
                    break;

                case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                    IDatabaseConnectionInfo2 pInfo = pWork as IDatabaseConnectionInfo2;
                    switch (pInfo.ConnectionDBMS)
                    {
                        case  esriConnectionDBMS.esriDBMS_Oracle:
                            DatabaseType = DatabaseType.Oracle;
                            break;
                        case esriConnectionDBMS.esriDBMS_SQLServer:
                            DatabaseType = DatabaseType.SqlServer;
                            break;
                    }
                    break;
            }
        }

        #region 公共函数

        public string Func_Toguid(string sGuidStr)
        {
            // Null or empty input yields an empty string rather than an expression.
            if (string.IsNullOrEmpty(sGuidStr))
                return string.Empty;

            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    return "CONVERT(uniqueidentifier," + sGuidStr + ")";

                case DatabaseType.Oracle:
                    // oracle中guid需要带'{}'
                    if (sGuidStr[0] == '\'' && sGuidStr[1] != '{')
                        sGuidStr = "'{" + sGuidStr.Substring(1, sGuidStr.Length - 2) + "}'";

                    return sGuidStr;

                case DatabaseType.Access:
                    // access中guid需要带'{}'
                    if (sGuidStr[0] == '\'' && sGuidStr[1] != '{')
                        sGuidStr = "'{" + sGuidStr.Substring(1, sGuidStr.Length - 2) + "}'";

                    // Same bracing as Oracle, then wrapped, so 'abc' ends up as
                    // GUIDFromString('{abc}').
                    return "GUIDFromString(" + sGuidStr + ")";
                default:
                    return sGuidStr;
            }
        }

        /// <summary>
        /// 查找字符串，与INSTR相同
        /// </summary>
        /// <param name="sSrc">"要查找的字符串表达式".</param>
        /// <param name="sFind">"要查找的字符串表达式".</param>
        /// <returns></returns>
        public string Func_InStr(string sSrc, string sFind)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    // CHARINDEX takes the search text first and the searched text second, the
                    // reverse of INSTR, hence the swapped arguments.
                    return "CHARINDEX(" + sFind + "," + sSrc + ")";
                case DatabaseType.Oracle:
                    return "INSTR(" + sSrc + "," + sFind + ")";
                case DatabaseType.Access:
                    return "INSTR(" + sSrc + "," + sFind + ")";
                default:
                    return "INSTR(" + sSrc + "," + sFind + ")";
            }
        }

        /// <summary>
        /// 将字符串转换成小写
        /// </summary>
        /// <param name="sSrc">要转换的字符串</param>
        /// <returns></returns>
        public string Func_Lower(string sSrc)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Oracle:
                    return "LOWER(" + sSrc + ")";

                case DatabaseType.Access:
                    return "Lcase(" + sSrc + ")";

                default:
                    return "LOWER(" + sSrc + ")";
            }
        }

        /// <summary>
        /// 将字符串转换成大写
        /// </summary>
        /// <param name="sSrc">要转换的字符串</param>
        /// <returns></returns>
        public string Func_Upper(string sSrc)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Oracle:
                    return "UPPER(" + sSrc + ")";

                case DatabaseType.Access:
                    return "Ucase(" + sSrc + ")";

                default:
                    return "UPPER(" + sSrc + ")";
            }
        }

        /// <summary>
        /// 获取字符串长度
        /// </summary>
        /// <param name="sSrc">输入的字符串</param>
        public string Func_Len(string sSrc)
        {
            switch (DatabaseType)
            {
                case DatabaseType.Oracle:
                    return "LENGTH(" + sSrc + ")";

                case DatabaseType.SqlServer:
                case DatabaseType.Access:
                    return "LEN(" + sSrc + ")";

                default:
                    return "LENGTH(" + sSrc + ")";
            }
        }

        /// <summary>
        /// 转换为字符串函数
        /// </summary>
        /// <param name="sSrc">要转换的值</param>
        /// <param name="iDataType">要转换的值的数据类型：1-文本；2-日期；3-数值，注意数值类型可能会被转换</param>
        public string Func_Tochar(string sSrc, int iDataType)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    // iDataType 1 is text, 2 date and 3 number. For SQL Server, style 120 gives
                    // the yyyy-mm-dd hh:mi:ss layout. A value outside 1..3 breaks out of the inner
                    // switch and reaches the CStr fallback at the end, for SQL Server and Oracle
                    // alike.
                    switch (iDataType)
                    {
                        case 1:
                        case 3:
                            return "CONVERT(varchar(100)," + sSrc + ")";
                        case 2:
                            return "CONVERT(varchar(100)," + sSrc + ",120)";
                    }
                    break;

                case DatabaseType.Oracle:
                    switch (iDataType)
                    {
                        case 1:
                            return "TO_CHAR(" + sSrc + ")";
                        case 2:
                            return "TO_CHAR(" + sSrc + ",'yyyy-mm-dd hh24:mi:ss')";
                        case 3:
                            // Oracle numbers are returned without conversion.
                            return sSrc;
                    }
                    break;

                case DatabaseType.Access:
                    return "CStr(" + sSrc + ")";
            }

            // Reached for unmatched dialects and for SQL Server or Oracle with an unrecognized
            // iDataType.
            return "CStr(" + sSrc + ")";
        }

        /// <summary>
        /// 将值转换成日期的函数：TO_DATE
        /// </summary>
        /// <param name="sSrc"></param>
        /// <returns></returns>
        public string Func_Todate(string sSrc)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    return "CONVERT(datetime," + sSrc + ")";

                case DatabaseType.Oracle:
                    return "TO_Date(" + sSrc + ",'yyyy-mm-dd hh24:mi:ss')";

                case DatabaseType.Access:
                    return "CDate(" + sSrc + ")";

                default:
                    return "CDate(" + sSrc + ")";
            }
        }

        /// <summary>
        /// 截取字符串子表达式，
        /// </summary>
        /// <param name="sSrc">要截取的表达式</param>
        /// <param name="iStart">截取开始位置</param>
        /// <param name="iLength">截取长度</param>
        /// <returns></returns>
        public string Func_Mid(string sSrc, int iStart, int iLength)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    // iStart is 1-based in SUBSTRING, SUBSTR and MID alike, so the same numbers
                    // select the same characters in every dialect.
                    return "SUBSTRING(" + sSrc + "," + iStart + "," + iLength + ")";

                case DatabaseType.Oracle:
                    return "SUBSTR(" + sSrc + "," + iStart + "," + iLength + ")";

                case DatabaseType.Access:
                    return "MID(" + sSrc + "," + iStart + "," + iLength + ")";

                default:
                    return "SUBSTR(" + sSrc + "," + iStart + "," + iLength + ")";
            }
        }

        /// <summary>
        /// 返回数值表达式的绝对值
        /// </summary>
        /// <param name="sVal">数值表达式</param>
        /// <returns></returns>
        public string Func_Abs(string sVal)
        {
            return "ABS(" + sVal + ")";
        }

        /// <summary>
        /// 将数值精确到指定精度
        /// </summary>
        /// <param name="sVal">数值表达式</param>
        /// <param name="iPrec">精度</param>
        /// <returns></returns>
        public string Func_Round(string sVal, int iPrec)
        {
            return "ROUND(" + sVal + "," + iPrec.ToString() + ")";
        }

        /// <summary>
        /// 获取日期表达式的年份
        /// </summary>
        /// <param name="sVal">日期表达式</param>
        /// <returns></returns>
        public string Func_Year(string sVal)
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    return "DatePart(yyyy," + sVal + ")";
                case DatabaseType.Oracle:
                    // The Oracle form formats the year as text with the 'yyyy' mask and converts
                    // it back to a number.
                    return "TO_NUMBER(TO_CHAR(" + sVal + ",'yyyy'))";
                case DatabaseType.Access:
                    return "YEAR(" + sVal + ")";
                default:
                    return "YEAR(" + sVal + ")";
            }
        }
        #endregion

        #region 特殊运算符或保留字
        /// <summary>
        /// 字符串操作符
        /// </summary>
        /// <returns></returns>
        public string Oper_StrAdd()
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Access:
                    return "+";
                case DatabaseType.Oracle:
                    return "||";
                default:
                    return "+";
            }
        }

        /// <summary>
        /// 匹配任意数量字符
        /// </summary>
        /// <returns></returns>
        public string Oper_MultiMatch()
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Oracle:
                    return "%";

                case DatabaseType.Access:
                    return "*";

                default:
                    return "%";
            }
        }

        /// <summary>
        /// 匹配一个字符
        /// </summary>
        /// <returns></returns>
        public string Oper_OnceMatch()
        {
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Oracle:
                    return "_";

                case DatabaseType.Access:
                    return "?";

                default:
                    return "_";
            }
        }

        /// <summary>
        /// 匹配范围的非操作符
        /// </summary>
        /// <returns></returns>
        public string Oper_NotRangeMathPrefix()
        {
            // ReplaceMathOper and ReplaceInMath compare against and replace the [! form using this
            // value.
            switch (DatabaseType)
            {
                case DatabaseType.SqlServer:
                    return "[^";
                case DatabaseType.Oracle:
                case DatabaseType.Access:
                    return "[!";
                default:
                    return "[!";
            }
        }

        #region 参数
        /// <summary>
        /// 参数前缀字符
        /// </summary>
        /// <returns>参数前缀字符</returns>
        public string Param_Prefix()
        {
        	// Named parameter prefix: Oracle binds :name, while SQL Server and Access use @name.
        	switch (DatabaseType) {
                case DatabaseType.SqlServer:
        		case DatabaseType.Access:
                        return "@";
                    case DatabaseType.Oracle:
                        return ":";
                    default:
                        return "@";
                }
        }

        #endregion
        #endregion

        #region 替换保留字、操作符
        /// <summary>
        /// 将通配符%替换成当前数据库类型指定字符
        /// </summary>
        /// <param name="sSrc"></param>
        /// <returns></returns>
        public string ReplaceMathOper(string sSrc)
        {
            if (string.IsNullOrEmpty(sSrc))
                return string.Empty;

            // Returns the input unchanged when the dialect already uses % (SQL Server, Oracle and
            // the default), so only Access reaches the rewriting below.
            if (Oper_MultiMatch() == "%")
                return sSrc;

            string sRet = sSrc;
            // Tabs and line breaks become spaces, so the space-delimited searches for " like ", "
            // and " and " or " also find keywords split across lines.
            if (sRet.IndexOf('\t') >= 0)
                sRet = sRet.Replace('\t', ' ');
            if (sRet.IndexOf('\r') >= 0)
                sRet = sRet.Replace('\r', ' ');
            if (sRet.IndexOf('\n') >= 0)
                sRet = sRet.Replace('\n', ' ');

            int iStart = sRet.IndexOf(" like ", StringComparison.OrdinalIgnoreCase);
            if (iStart < 0)
                return sRet;

            // True only when the prefix is not [!. Only Access reaches this point, and its prefix
            // is [!, so here it is false and [! ranges are left as they are.
            bool bNotRange = Oper_NotRangeMathPrefix() != "[!";

            StringBuilder RetBuilder = new StringBuilder();

            string sTemp;
            int iAndPos, iOrPos;
            int iEnd = 0;

            // Each pass copies the text since the previous segment unchanged, then rewrites from
            // the next " like " up to the nearest following " and " or " or ", or to the end. In
            // name like 'a%' and x = '5%', the pattern 'a%' becomes 'a*', while '5%' after the and
            // stays as it is.
            do
            {
                iAndPos = sRet.IndexOf(" and ", iStart, StringComparison.OrdinalIgnoreCase);
                iOrPos = sRet.IndexOf(" or ", iStart, StringComparison.OrdinalIgnoreCase);

                int iOpPos;
                // Picks whichever connective comes first; with neither, the segment runs to the
                // end of the text.
                if (iAndPos > 0 && (iOrPos < 0 || iAndPos < iOrPos))
                    iOpPos = iAndPos;
                else if (iOrPos > 0)
                    iOpPos = iOrPos;
                else
                    iOpPos = sRet.Length;

                RetBuilder.Append(sRet.Substring(iEnd, iStart - iEnd));

                sTemp = sRet.Substring(iStart, iOpPos - iStart);
                sTemp = ReplaceInMath(sTemp, bNotRange);
                RetBuilder.Append(sTemp);

                iEnd = iOpPos;

                iStart = sRet.IndexOf(" like ", iEnd, StringComparison.OrdinalIgnoreCase);
            } while (iStart >= 0);

            if (iEnd < sRet.Length)
                RetBuilder.Append(sRet.Substring(iEnd));

            return RetBuilder.ToString();
        }

        /// <summary>
        /// 替换字符串连接函数：||
        /// </summary>
        /// <param name="sSrc"></param>
        /// <returns></returns>
        public string ReplaceStrAdd(string sSrc)
        {
            if (string.IsNullOrEmpty(sSrc))
                return string.Empty;

            // Only the Oracle dialect keeps ||; for the others, each || outside a quoted literal
            // is replaced by +.
            if (Oper_StrAdd() == "||")
                return sSrc;

            // 未发生替换
            if (sSrc.IndexOf("||", StringComparison.OrdinalIgnoreCase) < 0)
                return sSrc;

            StringBuilder RetBuilder = new StringBuilder();

            // Splitting on || lets each separator be judged by the quotes before it. IsInString
            // counts apostrophes in the preceding piece plus iAttach, the carried-over odd state,
            // and an odd total means the separator lies inside a literal and is kept. In a ||
            // 'x||y' || b the pieces are "a ", " 'x", "y' ", " b", and the result is a + 'x||y' +
            // b.
            string[] sTemps = sSrc.Split(new string[1] { "||" }, StringSplitOptions.None);
            int iMax = sTemps.Length - 1;
            int iAttach = 0;
            for (int i = 0; i < iMax; i++)
            {
                RetBuilder.Append(sTemps[i]);
                
                if (IsInString(sTemps[i], iAttach))
                {
                    RetBuilder.Append("||");
                    iAttach = 1;
                    continue;
                }

                // 分隔符
                RetBuilder.Append(Oper_StrAdd());
                iAttach = 0;
            }

            RetBuilder.Append(sTemps[iMax]);

            return RetBuilder.ToString();
        }

        /// <summary>
        /// 指定位置之后是否处于字符串中
        /// </summary>
        /// <param name="sSrc"></param>
        /// <returns></returns>
        private bool IsInString(string sSrc, int iIn)
        {
            // An empty piece adds no quotes, so the result is just whether the carried state iIn
            // is nonzero.
            if (string.IsNullOrEmpty(sSrc))
                return iIn != 0;

            for (int i = sSrc.Length - 1; i >= 0; i--)
            {
                if (sSrc[i] == '\'')
                    iIn++;
            }

            return iIn % 2 != 0;
        }

        /// <summary>
        /// Rewrites % and _ to the dialect's wildcards outside [...] groups and copies bracketed
        /// text unchanged, so _ inside a range such as [a_z] is preserved. An unclosed [ stops the
        /// scan, and the text from that [ onward is still rewritten.
        /// </summary>
        private string ReplaceInMath(string sSrc, bool bRepNotRange)
        {
            string sRet = string.Empty;
            int iEnd = 0;

            int iStart = sSrc.IndexOf('[');
            string sTemp;
            while (iStart >= 0)
            {
                sTemp = sSrc.Substring(iEnd, iStart - iEnd);
                sTemp = sTemp.Replace("%", Oper_MultiMatch());
                sTemp = sTemp.Replace("_", Oper_OnceMatch());
                sRet += sTemp;

                // range-value是数字时，这里需要考虑类似[21]这种情况
                iEnd = sSrc.IndexOf(']', iStart);
                if (iEnd < 0)
                {
                    iEnd = iStart;
                    break;
                }

                // 保持[]内的不变
                sRet += sSrc.Substring(iStart, iEnd - iStart);

                iStart = sSrc.IndexOf('[', iEnd);
            }

            if (iEnd < sSrc.Length)
            {
                sTemp = sSrc.Substring(iEnd);
                sTemp = sTemp.Replace("%", Oper_MultiMatch());
                sTemp = sTemp.Replace("_", Oper_OnceMatch());
                sRet += sTemp;
            }

            // Applies only when the dialect's negation prefix is not [!, turning each [! into that
            // prefix.
            if(bRepNotRange)
                sRet = sRet.Replace("[!", Oper_NotRangeMathPrefix());

            return sRet;
        }
        #endregion
    }
}

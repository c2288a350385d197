/*
 * Runs configured initialisation objects for a database. databaseInit reads the object entries
 * under gdbinit in the InitRule node and keeps those whose runat list names the current load
 * point. It then loads each class and calls Init with a parameter dictionary built from the data
 * environment. setType must be called first, because the load point is compared as the enum's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CommonUtility.Interface;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 运行时动态加载模块
    /// </summary>
    public class DynamicInit
    {
        private ImportDataEnv dataEnv;
        /// <summary>
        /// Empty until setType is called. An empty value matches only objects whose runat attribute
        /// is missing or empty, since splitting an empty string yields one empty entry.
        /// </summary>
        private string runatType = string.Empty;
        /// <summary>
        /// 设定加载点，可用的张贴enum ImportDbType
        /// </summary>
        /// <param name="emType">加载类型</param>
        public void setType(ImportDbType emType)
        {
            runatType = emType.ToString();
        }
        /// <summary>
        /// 数据库运行初始化
        /// </summary>
        /// <param name="_dataEnv">数据环境</param>
        public void databaseInit(ImportDataEnv _dataEnv)
        {
            try
            {
                // Stored before any object runs, because parseType reads it while parameters are
                // built.
                dataEnv = _dataEnv; 
                XmlNode pInitNode = Utility.GetRuleNode("InitRule");
                if (pInitNode == null)
                {
                    return;
                }

                XmlNodeList pNodeList = pInitNode.SelectNodes("gdbinit/object");
                // The try block surrounds the whole loop, so one exception stops it and objects
                // after the failing one are not initialised.
                foreach (XmlNode pNode in pNodeList)
                {
                    executeFunction(pNode);
                }
            }
            catch (Exception ex)
            {
                WinHelper.ShowExceptionMsg(ex, MsgType.Normal);
            }
        }

        private void executeFunction(XmlNode node)
        {
            XmlElement pObjEle = node as XmlElement;
            if (pObjEle == null || node.Name != "object")
            {
                return;
            }
            // runat lists load points joined by '+'; runat="A+B" runs when the enum name is A or
            // B. The match is exact and case-sensitive.
            string[] runatArray = pObjEle.GetAttribute("runat").Split(new char[] { '+' });
            if (Array.IndexOf(runatArray, runatType) < 0)
            {
                return;
            }
            string sPath = pObjEle.GetAttribute("path");
            string sType = pObjEle.GetAttribute("class");
            IDictionary<string, object> param = getParam(node);
            ISysRuntimeInit pInitObj = Utility.LoadObject(sPath, sType) as ISysRuntimeInit;
            pInitObj.Init(param);
        }

        private IDictionary<string, object> getParam(XmlNode node)
        {
            IDictionary<string, object> retList = new Dictionary<string, object>();
            XmlNodeList paramList = node.SelectNodes("param");
            string sName, sType;
            foreach (XmlNode paramNode in paramList)
            {
                sName = (paramNode as XmlElement).GetAttribute("name");
                sType = (paramNode as XmlElement).GetAttribute("type");
                // A repeated param name keeps the last value, and an unrecognised type gives null.
                retList[sName] = parseType(sType);
            }
            return retList;
        }

        private object parseType(string type)
        {
            switch (type)
            {
                case "workspace":
                    return dataEnv.pDataWs;
                case "connectionstring":
                    return WorkspaceManage.FormatAdoConnString(dataEnv.pDataWs, dataEnv.sDBUPwd);
                case "dataset":
                    return dataEnv.sSJJM;
                default:
                    return null;
            }
        }
    }
}

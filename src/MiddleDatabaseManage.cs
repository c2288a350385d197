/*
 * Keeps a small catalogue of named string values in DatabaseStore.xml beside the application
 * executable. Values are grouped first by a Position element (Local or SDE), then by a catalog
 * element, and each is an Item element whose name attribute is the key and whose text is the
 * value. AddItem creates the file, the position node and the catalog node on demand, then inserts
 * or overwrites an item. GetItem, GetItems and RemoveItem only read what is there and return null
 * or a negative code when a level is missing. Each public method loads the whole file and saves it
 * again when it changes something, so no state is held between calls.
 */
using System.IO;
using System.Xml;
using System.Windows.Forms;

using System.Collections.Generic;


namespace MelreRia.CommModule
{
    /// <summary>
    /// 2010年1月25日19:32:55
    /// 一些数据库信息的管理类
    /// (关系到gisworkstation中的各种索引库以及中间库的管理）
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class MiddleDatabaseManage
    {
        /// <summary>
        /// Member names are used verbatim as XML element names through ToString, so renaming a
        /// member changes which element is read and written.
        /// </summary>
        public enum Position
        { 
            Local = 0,
            SDE = 1
        }

        /// <summary>
        /// 更新数据库
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="sCatalogName">目录名称</param>
        /// <param name="sItemName">项名</param>
        /// <param name="sDbPath">字段</param>
        /// <param name="coverExisted">覆盖原字段</param>
        /// <returns>
        /// -1 未知；
        /// 0 不存在原记录，重新添加；
        /// 1 已存在原记录，现已更新
        /// </returns>
        public static int AddItem(Position pos, string sCatalogName, string sItemName, string sDbPath, bool coverExisted)
        {
            // Stays -1 when the item already exists and coverExisted is false; the document is
            // then saved unchanged.
            int ret = -1;
            string dbsPath = System.IO.Path.Combine(
                                Application.StartupPath,
                                "DatabaseStore.xml");

            //若文件不存在,在此创建一个
            if (!File.Exists(dbsPath))
            {
                // Seeds an empty Database root so the Load below has a document element to attach
                // the position node to.
                StreamWriter sw = File.CreateText(dbsPath);
                sw.WriteLine("<?xml version=\"1.0\" encoding=\"gb2312\"?>");
                sw.WriteLine("<Database>");
                sw.WriteLine("</Database>");
                sw.Flush();
                sw.Close();
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(dbsPath);
            //获取数据库父节点
            //父节点
            XmlNode root = xmlDoc.DocumentElement;
            string tagName = pos.ToString();
            // Both lookups search all descendants by tag name and append the element under the
            // given parent when none exists, so localRoot and catalogNode are non-null afterwards.
            // sCatalogName becomes an element name, so it must be a valid XML name or
            // CreateElement throws.
            XmlNode localRoot = getNodeFromNode(xmlDoc, root, tagName);

            XmlNode catalogNode = getNodeFromNode(xmlDoc, localRoot, sCatalogName);

            // Items are matched by their name attribute with ordinal, case-sensitive comparison,
            // and only the first match is returned.
            XmlElement item = getItemInNode(catalogNode, sItemName) as XmlElement;

            if (item == null)
            {
                item = xmlDoc.CreateElement("Item");
                item.SetAttribute("name", sItemName);
                item.InnerText = sDbPath;
                catalogNode.AppendChild(item);
                ret = 0;//原本字段不存在，重新创建
            }
            else
                if (coverExisted)
                {
                    item.InnerText = sDbPath;
                    ret = 1;//原本字段已存在，现已更新
                }

            xmlDoc.Save(dbsPath);

            return ret;
        }

        /// <summary>
        /// 获取数据库中的指定项
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="sCatalogName">目录名</param>
        /// <param name="sItemName">项名</param>
        /// <returns></returns>
        public static string GetItem(Position pos, string sCatalogName, string sItemName)
        {
            string dbsPath = System.IO.Path.Combine(
                        Application.StartupPath,
                        "DatabaseStore.xml");
            //若文件不存在,则返回
            if (!File.Exists(dbsPath))
                return null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(dbsPath);
            // Only the first element with the position's tag anywhere in the document is used; if
            // there is none, the result is null.
            XmlNodeList xNodeList = xmlDoc.GetElementsByTagName(pos.ToString());
            XmlNode xNode =null;
            if (xNodeList == null || xNodeList.Item(0) == null)
                return null;
            xNode = xNodeList.Item(0);
            XmlNodeList catalogNodes = (xNode as XmlElement).GetElementsByTagName(sCatalogName);
            if (catalogNodes == null)
                return null;
            // When the catalog is absent, Item(0) yields null, and getItemInNode's null check
            // turns that into a null result rather than an exception.
            xNode = catalogNodes.Item(0);
            return getItemValueInNode(xNode, sItemName); 
        }

        /// <summary>
        /// 获取库中特定目录下的所有项，以 键-值 对的字典类行返回
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="sCatalogName">目录名</param>
        /// <returns></returns>
        public static IDictionary<string, string> GetItems(Position pos, string sCatalogName)
        {
            string dbsPath = System.IO.Path.Combine(
                        Application.StartupPath,
                        "DatabaseStore.xml");

            //若文件不存在,则返回
            if (!File.Exists(dbsPath))
                return null;

            // A missing file, position or catalog returns null, whereas an existing but empty
            // catalog returns an empty dictionary.
            IDictionary<string,string> values = new Dictionary<string,string>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(dbsPath);

            XmlNodeList dbNodes
                = xmlDoc.GetElementsByTagName(pos.ToString());

            if (dbNodes.Item(0) == null)
                return null;
            XmlNode dbNode = dbNodes.Item(0);

            XmlNodeList catalogNodes =
                (dbNode as XmlElement)
                .GetElementsByTagName(sCatalogName);

            if (catalogNodes.Item(0) == null)
                return null;

            XmlNodeList itemNodes = catalogNodes.Item(0).ChildNodes;

            foreach (XmlNode itemNode in itemNodes)
            {
                if (itemNode is XmlElement)
                {
                    XmlElement itemElement =
                        itemNode as XmlElement;
                    // Indexer assignment means items with a duplicate name attribute do not throw;
                    // the last one in document order wins.
                    values[itemElement.GetAttribute("name")]
                        = itemNode.InnerText;
                }
            }

            return values;
        }

        /// <summary>
        /// 从数据库中移除指定项
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="sCatalogName">目录名</param>
        /// <param name="sItemName">项名</param>
        /// <returns></returns>
        public static int RemoveItem(Position pos, string sCatalogName, string sItemName)
        {
            #region 变量
            // Result codes are -3 file missing, -2 position element missing, -1 catalog missing, 1
            // item not found, and 0 removed and saved. -8 is only the initial value, and every
            // path overwrites it.
            int ret = -8;
            #endregion

            #region 存在性
            string dbsPath = System.IO.Path.Combine(
                    Application.StartupPath,
                    "DatabaseStore.xml");
            //若文件不存在,则返回
            if (!File.Exists(dbsPath))
            {
                ret = -3;
                return ret;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(dbsPath);
            XmlNodeList xNodeList = xmlDoc.GetElementsByTagName(pos.ToString());

            if (xNodeList.Item(0) == null)
                ret = -2;
            else
            {
                XmlNode xNode = xNodeList.Item(0);
                XmlNodeList xNodeListWithCatalog = (xNode as XmlElement).GetElementsByTagName(sCatalogName);
                if (xNodeListWithCatalog.Item(0) == null)
                    ret = -1;
                else
                {
                    XmlNode xNodeValue = getItemInNode(xNodeListWithCatalog.Item(0), sItemName);
                    if (xNodeValue != null)
                    {
                        xNodeListWithCatalog.Item(0).RemoveChild(xNodeValue);
                        ret = 0;
                        // The file is written only when an item was actually removed.
                        xmlDoc.Save(dbsPath);
                    }
                    else
                        ret = 1;
                }
            }
            #endregion

            return ret;
        }

        #region 私有函数
        private static string getItemValueInNode(XmlNode father, string subName)
        {
            XmlNode retValue = getItemInNode(father, subName);
            if (retValue != null)
                return retValue.InnerText;
            return null;
        }

        /// <summary>
        /// Scans direct children only, unlike getNodeFromNode, and skips non-element nodes such as
        /// whitespace or comments. A null parent yields null, so callers can pass a missing catalog
        /// straight through.
        /// </summary>
        private static XmlNode getItemInNode(XmlNode father, string subName)
        {
            if (father == null)
                return null;
            XmlNodeList items = father.ChildNodes;
            foreach (XmlNode item in items)
            {
                if (item is XmlElement)
                {
                    XmlElement element = item as XmlElement;
                    if (subName == element.GetAttribute("name"))
                        return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Find-or-create: returns the first descendant of root with the given tag, or appends a
        /// new empty element to root. The caller must save the document for the addition to
        /// persist.
        /// </summary>
        private static XmlNode getNodeFromNode(XmlDocument xmlDoc, XmlNode root, string itemName)
        {
            XmlNodeList nodeList = (root as XmlElement).GetElementsByTagName(itemName);
            XmlNode existNode = null;
            if (nodeList.Item(0) == null)
            {
                existNode = xmlDoc.CreateElement(itemName);
                root.AppendChild(existNode);
            }
            else
                existNode = nodeList.Item(0);
            return existNode;
        }
        #endregion
    }
}

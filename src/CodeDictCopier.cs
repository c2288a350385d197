/*
 * Builds an in-memory dictionary of code, name and type entries from code tables, then writes it
 * into a workspace's survey dictionary table along with the region codes read from that
 * workspace's XZQ feature class. Callers first fill the shared data_dic through
 * loadDicFromMainWorkspace or a loadDmDic overload. They then run startCopyByWorkspace,
 * startBatchCopyToFile or startCopyFromSetting, which read XZQ into a code-to-name map and hand
 * it, with data_dic, to copyDic. Entries are merged by code and type, and codes from the
 * dictionary table are cut to a length set by their type. COM objects opened along the way are
 * released once their work is done.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;

namespace MelreRia.CommModule
{
    public class CodeDictCopier
    {
        /// <summary>
        /// When true, copyDic writes every loaded entry; when false it writes only entries whose
        /// first six code characters match the first six characters of some XZQ code in the target
        /// workspace.
        /// </summary>
        private bool isCopyAllDic = true;
        public bool IsCopyAllDic
        {
            get { return isCopyAllDic; }
            set { isCopyAllDic = value; }
        }

        /// <summary>
        /// Write-only; joined with each name from addFileFromRoot when startCopyFromSetting
        /// enumerates the files.
        /// </summary>
        public string RootPath { set { root_path = value; } }
        private string root_path;
        /// <summary>
        /// File names collected by addFileFromRoot; the list is created on the first add.
        /// </summary>
        private IList<string> root_mdb_list;
        private IDictionary<string, string> temp_xzqdm2name;
        /// <summary>
        /// Codes already inserted during one copyDic run, cleared at its start and end, so within a
        /// run each code is written at most once.
        /// </summary>
        private IDictionary<string, bool> xzqdm4used;
        /// <summary>
        /// Loaded entries keyed by code and type; the key and value are the same instance, and
        /// copyDic iterates the values.
        /// </summary>
        private IDictionary<TripleClass, TripleClass> data_dic = new Dictionary<TripleClass, TripleClass>();
        /// <summary>
        /// One dictionary entry; name, code and type hold raw field values, so name may be DBNull.
        /// </summary>
        private class TripleClass
        {
            public object name;
            public object code;
            public object type;
            public TripleClass(object name, object code, object type)
            {
                this.name = name;
                this.code = code;
                this.type = type;
            }

            /// <summary>
            /// Two entries are equal when code and type match, whatever their names, so one code
            /// under two types stays as two entries; add2DataDic relies on this to merge
            /// duplicates.
            /// </summary>
            public override bool Equals(object obj)
            {
                TripleClass item = obj as TripleClass;
                if (item == null)
                {
                    return false;
                }

                if (object.ReferenceEquals(this, obj))
                {
                    return true;
                }

                return this.code.Equals(item.code) && this.type.Equals(item.type);
            }
            /// <summary>
            /// Hashes only the code, which stays consistent with Equals because equal entries
            /// always share a code.
            /// </summary>
            public override int GetHashCode()
            {
                return this.code.GetHashCode();
            }
        }
        public void addFileFromRoot(string fileName)
        {
            if (root_mdb_list == null)
            {
                root_mdb_list = new List<string>();
            }
            root_mdb_list.Add(fileName);
        }

        #region 复制到文件
        //从配置中加载所有BaseDB
        public void startCopyFromSetting()
        {
            // The paths are built lazily, so RootPath and the added file names are read only as
            // the batch copy walks through them.
            startBatchCopyToFile(enumUserSettingFiles());
        }

        //枚举配置中的文件
        private IEnumerable<string> enumUserSettingFiles()
        {
            foreach (string fileName in root_mdb_list)
            {
                string filePath = System.IO.Path.Combine(root_path, fileName);
                yield return filePath;
            }
        }

        public void startBatchCopyToFile(IEnumerable<string> file_list)
        {
            //打开工作空间
            IWorkspaceFactory wkf = new AccessWorkspaceFactoryClass();
            try
            {

                //要复制的字典项
                foreach (string item in file_list)
                {
                    // Paths that do not exist are skipped without error.
                    if (System.IO.File.Exists(item))
                    {
                        // Each file is opened through the Access workspace factory and copied. Its
                        // workspace is then released and a collection forced before the next file,
                        // so the database file is not left held open.
                        IFeatureWorkspace fwk = wkf.OpenFromFile(item, 0) as IFeatureWorkspace;
                        try
                        {
                            startCopyByWorkspace(fwk);
                        }
                        finally
                        {
                            if (fwk != null && System.Runtime.InteropServices.Marshal.IsComObject(fwk)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(fwk); fwk = null;
                            GC.Collect();
                        }
                    }
                }
            }
            finally
            {
                if (wkf != null && System.Runtime.InteropServices.Marshal.IsComObject(wkf)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(wkf); wkf = null;
            }
        }

        //自动完成字典复制 複製到指定的表中
        public void startCopyByWorkspace(IFeatureWorkspace wk)
        {
            // Uses no table name prefix.
            startCopyByWorkspace(wk, "");
        }

        public void startCopyByWorkspace(IFeatureWorkspace wk, string prefix)
        {
            // A null prefix is treated as no prefix.
            if (prefix == null) { prefix = ""; }

            //读取XZQ表中所有的区化代码和名称
            IDictionary<string, string> xzqdm2name = temp_xzqdm2name;
            if (xzqdm2name == null)
            {
                xzqdm2name = new Dictionary<string, string>();
            }
            else
            {
                xzqdm2name.Clear();
            }

            if (null == wk)
            {
                return;
            }

            //读取XZQ表中的内容
            IFeatureClass xzqClass = wk.OpenFeatureClass(prefix + "XZQ");
            IFeatureCursor fc = xzqClass.Search(null, true);
            try
            {
                int idx_code = fc.FindField("XZQDM");
                int idx_name = fc.FindField("XZQMC");
                IFeature f;
                // Rows with a DBNull code are skipped and a DBNull name becomes an empty string;
                // for a code seen twice, the first name read is kept.
                while ((f = fc.NextFeature()) != null)
                {
                    object oName = f.get_Value(idx_name);
                    object oXZQDM = f.get_Value(idx_code);

                    if (!Convert.IsDBNull(oXZQDM))
                    {
                        if (Convert.IsDBNull(oName)) oName = "";
                        if (!xzqdm2name.ContainsKey((string)oXZQDM))
                        {
                            xzqdm2name[(string)oXZQDM] = (string)oName;
                        }
                    }
                }

            }
            finally
            {
                if (fc != null && System.Runtime.InteropServices.Marshal.IsComObject(fc)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(fc); fc = null;
                if (xzqClass != null && System.Runtime.InteropServices.Marshal.IsComObject(xzqClass)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xzqClass); xzqClass = null;
            }

            //复制调查点字典表
            ITable dstTable = wk.OpenTable(prefix + ConfHelper.SurveyDicTable);
            try
            {
                // Rows are only appended to the target table, named prefix plus
                // ConfHelper.SurveyDicTable; nothing here removes its existing rows.
                copyDic(dstTable, xzqdm2name);
            }
            finally
            {
                if (dstTable != null && System.Runtime.InteropServices.Marshal.IsComObject(dstTable)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(dstTable); dstTable = null;
            }
        }
        #endregion

        #region 加载码表到内存
        /// <summary>
        /// Loads from the LMSCodeDomain table of MapHelper.MainWorkspace. For each getMapping pair,
        /// rows whose DomainName equals the key are added with the pair's value as their type, and
        /// codes are kept as read, without truncation. With clearPrev false, new rows are merged
        /// into what is already loaded.
        /// </summary>
        public void loadDicFromMainWorkspace(bool clearPrev)
        {
            IFeatureWorkspace wk = MapHelper.MainWorkspace as IFeatureWorkspace;
            ITable dstTable = wk.OpenTable("LMSCodeDomain");
            IQueryFilter qfilter = new QueryFilterClass();

            if (clearPrev && data_dic != null)
            {
                data_dic.Clear();
            }
            int idx_name = dstTable.FindField("Name");
            int idx_domain = dstTable.FindField("DomainName");
            int idx_code = dstTable.FindField("Code");
            foreach (KeyValuePair<string, string> pairItem in getMapping())
            {
                qfilter.WhereClause = string.Format("DomainName = '{0}'", pairItem.Key);
                ICursor fc = dstTable.Search(qfilter, true);
                try
                {
                    IRow f;
                    while ((f = fc.NextRow()) != null)
                    {
                        TripleClass td_item = new TripleClass(f.get_Value(idx_name), f.get_Value(idx_code), pairItem.Value);
                        add2DataDic(td_item);
                    }
                }
                finally
                {
                    if (fc != null && System.Runtime.InteropServices.Marshal.IsComObject(fc)) System.Runtime.InteropServices.Marshal.ReleaseComObject(fc); fc = null;
                }
            }
            if (System.Runtime.InteropServices.Marshal.IsComObject(qfilter)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qfilter);
            if (System.Runtime.InteropServices.Marshal.IsComObject(dstTable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(dstTable);
        }

        public void loadDmDicFromWorkspace(IWorkspace wk, bool clearPrev)
        {
            loadDmDicFromWorkspace(wk, "", clearPrev);
        }

        public void loadDmDicFromWorkspace(IWorkspace wk, string prefix, bool clearPrev)
        {
            // The prefix goes through MetaData.FormatSJJMC before it is put in front of the table
            // name.
            prefix = MetaData.FormatSJJMC(prefix);
            IFeatureWorkspace fwk = wk as IFeatureWorkspace;
            ITable dstTable = fwk.OpenTable(prefix + ConfHelper.SurveyDicTable);
            try
            {
                this.loadDmDicFromDicTable(dstTable, clearPrev);
            }
            finally
            {
                if (dstTable != null && System.Runtime.InteropServices.Marshal.IsComObject(dstTable)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(dstTable); dstTable = null;
            }
        }

        /// <summary>
        /// Reads a dictionary table (fields MC, DM, LX) into data_dic with one query per getMapping
        /// type, so rows whose LX matches none of the mapped types are never loaded.
        /// </summary>
        public void loadDmDicFromDicTable(ITable dicTable, bool clearPrev)
        {
            IQueryFilter qfilter = new QueryFilterClass();

            if (clearPrev && data_dic != null)
            {
                data_dic.Clear();
            }
            //循環類型
            int idx_name = dicTable.FindField("MC");
            int idx_code = dicTable.FindField("DM");
            int maxLength = 0;
            foreach (KeyValuePair<string, string> pairItem in getMapping())
            {
                // The type value is placed in the where clause without quotes.
                qfilter.WhereClause = string.Format("LX = {0}", pairItem.Value);
                maxLength = getLengthFromType(pairItem.Value);
                ICursor fc = dicTable.Search(qfilter, true);
                try
                {
                    IRow f;
                    while ((f = fc.NextRow()) != null)
                    {
                        object oDM = f.get_Value(idx_code);
                        // Rows without a code are skipped.
                        if (Convert.IsDBNull(oDM) || oDM == null) continue;
                        string curCode = (string)oDM;
                        // Codes longer than the type's length are cut: for type 43 (length 6),
                        // code 110101001 becomes 110101, and add2DataDic then merges it with any
                        // entry already holding that code and type.
                        if (curCode.Length > maxLength)
                            curCode = curCode.Substring(0, maxLength);
                        TripleClass td_item = new TripleClass(f.get_Value(idx_name), curCode, pairItem.Value);
                        add2DataDic(td_item);
                    }
                }
                finally
                {
                    if (fc != null && System.Runtime.InteropServices.Marshal.IsComObject(fc)) System.Runtime.InteropServices.Marshal.ReleaseComObject(fc); fc = null;
                }
            }
        }

        /// <summary>
        /// 能支持複製的列表
        /// </summary>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> getMapping()
        {
            // Each pair holds a domain name used by loadDicFromMainWorkspace and the type value
            // stored in LX; the list is rebuilt on every call.
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("D_XZQDM4", "43"),
                new KeyValuePair<string, string>("D_XZQDM5", "1"),
                new KeyValuePair<string, string>("D_XZQDM6", "3"),
                new KeyValuePair<string, string>("D_QSDWDM", "9")
            };
        }

        /// <summary>
        /// Maps a code length to a type: 6 to 43, 9 to 1 and 12 to 3. Any other length gives an
        /// empty string, which copyDic uses to skip the code.
        /// </summary>
        private string getTypeFromXZQDM(string xzqdm)
        {
            switch (xzqdm.Length)
            {
                case 6: return "43";
                case 9: return "1";
                case 12: return "3";
                default: return "";
            }
        }

        /// <summary>
        /// Reverses getTypeFromXZQDM for its three types, adds length 19 for type 9, and falls back
        /// to 12 for any other type.
        /// </summary>
        private int getLengthFromType(string oldType)
        {
            switch (oldType)
            {
                case "43": return 6;
                case "1": return 9;
                case "3": return 12;
                case "9": return 19;
                default: return 12;
            }
        }
        #endregion
        #region 复制到表
        /// <summary>
        /// Appends rows in two passes that share one insert cursor and row buffer: first the
        /// data_dic entries, then the XZQ codes not written in the first pass. Rows are flushed
        /// every 100 inserts and once more at the end.
        /// </summary>
        private void copyDic(ITable dstTable, IDictionary<string, string> xzqdm2name)
        {
            // Holds the six-character prefixes of the XZQ codes and is used only when IsCopyAllDic
            // is false; codes shorter than six characters add nothing.
            IDictionary<string, bool> used_XZQDM = new Dictionary<string, bool>();
            foreach (string str_xzqdm in xzqdm2name.Keys)
            {
                if (string.IsNullOrEmpty(str_xzqdm)) continue;
                if (str_xzqdm.Length < 6) continue;
                used_XZQDM[str_xzqdm.Substring(0, 6)] = true;
            }

            int idx_name = dstTable.FindField("MC");
            int idx_code = dstTable.FindField("DM");
            int idx_type = dstTable.FindField("LX");

            IRowBuffer rowBuf = dstTable.CreateRowBuffer();
            ICursor insertCursor = dstTable.Insert(true);
            try
            {
                int flushCount = 0;

                if (xzqdm4used == null)
                {
                    xzqdm4used = new Dictionary<string, bool>();
                }
                else
                {
                    xzqdm4used.Clear();
                }
                foreach (TripleClass td_item in data_dic.Values)
                {
                    if (string.IsNullOrEmpty(td_item.code as string)) continue;
                    // A code is written once even if data_dic holds it under several types; the
                    // first entry met wins.
                    if (xzqdm4used.ContainsKey((string)td_item.code)) continue;
                    string curCode = (string)td_item.code;

                    // Example with IsCopyAllDic false: XZQ holds 110101001, so prefix 110101 is
                    // present. Entry 110101002 is written, entry 120101 is skipped, and any entry
                    // shorter than six characters is skipped.
                    if (!(isCopyAllDic || (curCode.Length >= 6 && used_XZQDM.ContainsKey(curCode.Substring(0, 6))))) continue;

                    // An entry with an empty name takes the XZQ name for exactly the same code, or
                    // an empty string when XZQ lacks that code.
                    object oName = isEmptyName(td_item.name) ? (xzqdm2name.ContainsKey((string)td_item.code) ? xzqdm2name[(string)td_item.code] : "") : td_item.name;

                    rowBuf.set_Value(idx_name, oName);
                    rowBuf.set_Value(idx_code, td_item.code);
                    rowBuf.set_Value(idx_type, td_item.type);
                    insertCursor.InsertRow(rowBuf);

                    xzqdm4used[(string)td_item.code] = true;
                    if ((++flushCount) % 100 == 0)
                    {
                        insertCursor.Flush();
                    }
                }

                //再按照XZQ表的行政區代碼的順序進行複製
                //行政區代碼（不帶括號）
                //行政區名稱
                //類型：省/市/區縣/街道（鄉鎮郊區）
                foreach (string xzqdm in xzqdm2name.Keys)
                {
                    // Second pass: XZQ codes already written from data_dic are not repeated, and
                    // the rest are written with their XZQ names regardless of IsCopyAllDic.
                    if (xzqdm4used.ContainsKey(xzqdm)) continue;

                    //類型由編碼長度決定
                    string xzq_type = getTypeFromXZQDM(xzqdm);
                    // Codes whose length is not 6, 9 or 12 get no type and are not written.
                    if (string.IsNullOrEmpty(xzq_type)) continue;

                    rowBuf.set_Value(idx_name, xzqdm2name[xzqdm]);
                    rowBuf.set_Value(idx_code, xzqdm);
                    rowBuf.set_Value(idx_type, xzq_type);
                    insertCursor.InsertRow(rowBuf);

                    xzqdm4used[xzqdm] = true;
                    if ((++flushCount) % 100 == 0)
                    {
                        insertCursor.Flush();
                    }
                }
                // The set is cleared so nothing is held between runs; the final Flush writes any
                // rows left after the last multiple of 100.
                xzqdm4used.Clear();
                insertCursor.Flush();
            }
            finally
            {
                if (insertCursor != null && System.Runtime.InteropServices.Marshal.IsComObject(insertCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(insertCursor); insertCursor = null;
                if (rowBuf != null && System.Runtime.InteropServices.Marshal.IsComObject(rowBuf)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rowBuf); rowBuf = null;
            }
        }

        /// <summary>
        /// Null items are ignored. For an entry already present (same code and type), the first one
        /// stays unless its name is empty and the new one's is not. The old entry is then removed
        /// before storing, so both key and value become the new instance.
        /// </summary>
        private void add2DataDic(TripleClass item)
        {
            if (item == null)
            {
                return;
            }

            if (data_dic == null)
            {
                data_dic = new Dictionary<TripleClass, TripleClass>();
            }

            if (data_dic.ContainsKey(item))//如果存在
            {
                object old_name = data_dic[item].name;
                if (isEmptyName(old_name) && !isEmptyName(item.name))
                {
                    data_dic.Remove(item);
                    data_dic[item] = item;
                }
            }
            else //如果不存在
            {
                data_dic[item] = item;
            }
        }

        /// <summary>
        /// DBNull, null, empty strings and any non-string value all count as empty, because the
        /// as-cast gives null for a non-string.
        /// </summary>
        private bool isEmptyName(object oname)
        {
            if (Convert.IsDBNull(oname) || string.IsNullOrEmpty(oname as string))
                return true;

            return false;
        }
        #endregion
    }
}

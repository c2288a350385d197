/*
 * Maps each metadata kind to a table in the main workspace and produces MetaInfoItem objects from
 * rows of that table. Key lookups build a where clause from escaped values and return an item for
 * the first matching row. The enumerators wrap a search cursor and yield one item per row. A
 * MetaInfoItem keeps only the kind and object ID, loading its row and table on first access and
 * caching them. Writes, deletes and shape updates go back to the table through queries filtered on
 * that object ID, and every cursor is released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Configuration;
using System.Collections;

namespace MelreRia.CommModule
{
    public class MetaDataManagement
    {
        /// <summary>
        /// Kinds not listed in the switch yield an empty string.
        /// </summary>
        public static string getTableNameFromType(MetaInfoType type)
        {
            switch (type)
            {
                case MetaInfoType.AttachDB:
                    return "LMS2AttachDb";
                case MetaInfoType.DOM:
                    return "LMS2REGDEM";
                case MetaInfoType.DEM:
                    return "LMS2REGDOM";
                case MetaInfoType.DOC:
                    return "LMS2REGDOC";
                case MetaInfoType.SubWufeng:
                    return "LMS2REGCITY";
                case MetaInfoType.SubFenfu:
                    return "LMS2REGSCOPE";
                case MetaInfoType.Wufeng:
                    return "LMS2CtrlData";
                case MetaInfoType.Fenfu:
                    return "LMS2REGSCOPE3";
                case MetaInfoType.Touyingdai:
                    return "LMS2DEGZONE";
                case MetaInfoType.Suobian:
                    return "LMS2SBSJ";
                case MetaInfoType.Biangenbao:
                    return "LMSCPSET";
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取元数据主要数据表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ITable getMainTableFromType(MetaInfoType type)
        {
            // Any exception from the workspace cast or OpenTable is swallowed and null is
            // returned, so callers must test the result for null.
            try
            {
                IFeatureWorkspace pWorkspace = MapHelper.MainWorkspace as IFeatureWorkspace;
                return pWorkspace.OpenTable(getTableNameFromType(type));
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static MetaInfoItem GetItemOfTypeByOID(MetaInfoType type, int oid)
        {
            // Only records the kind and ID without touching the table, so an ID with no row still
            // yields an item.
            return new MetaInfoItem(type, oid);
        }

        public static MetaInfoItem GetItemOfTypeByRow(MetaInfoType type, IRow row)
        {
            // A null row, as from a cursor with no matches, becomes a null item.
            return row == null ? null : new MetaInfoItem(type, row);
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so the value stays inside its quoted literal, e.g. a'b becomes
            // a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        public static MetaInfoItem GetItemOfTypeByKeys(MetaInfoType type, string dm, string lx)
        {
            dm = EscapeSqlValue(dm);
            lx = EscapeSqlValue(lx);
            string sQuery = string.Empty;
            // Each kind picks its key columns. string.Format writes a null key as empty text, so
            // DOM with no sheet number searches TFH=''.
            switch (type)
            {
                case MetaInfoType.AttachDB:
                    return null;
                case MetaInfoType.Wufeng:
                    // Wufeng is the only kind that skips the filter for an empty code. In that
                    // case the first row of the whole table is returned.
                    if (!string.IsNullOrEmpty(dm))
                        sQuery = string.Format("XZQDM='{0}'", dm);
                    break;
                case MetaInfoType.DOM:
                case MetaInfoType.DEM:
                    sQuery = string.Format("TFH='{0}'", lx);
                    break;
                case MetaInfoType.Fenfu:
                    sQuery = string.Format("TFH='{0}'", lx);
                    break;
                case MetaInfoType.SubWufeng:
                    sQuery = string.Format("XZQDM='{0}'", dm);
                    break;
                case MetaInfoType.SubFenfu:
                    sQuery = string.Format("TFH='{0}' and SZXZQDM='{1}'", lx, dm);
                    break;
                case MetaInfoType.DOC:
                    sQuery = string.Format("BH='{0}'", dm);
                    break;
                case MetaInfoType.Touyingdai:
                    sQuery = string.Format("DH='{0}' and LX={1}", dm, lx);
                    break;
                case MetaInfoType.Suobian:
                    sQuery = string.Format("XZQDM='{0}' and BLC='{1}'", dm, lx);
                    break;
                case MetaInfoType.Biangenbao:
                    sQuery = string.Format("XZQDM='{0}'", dm);
                    break;
                default:
                    return null;
            }

            IQueryFilter pQuery = null;
            // A null filter makes Search return every row.
            if (!string.IsNullOrEmpty(sQuery))
            {
                pQuery = new QueryFilterClass();
                pQuery.WhereClause = sQuery;
            }

            ITable pTable = getMainTableFromType(type);
            ICursor pCursor;
            pCursor = pTable.Search(pQuery, false);
            try
            {
                IRow pRow = null;
                // Only the first row is read, and any later matches are ignored.
                pRow = pCursor.NextRow();
                return GetItemOfTypeByRow(type, pRow);
            }
            finally
            {
                if (pCursor != null)
                {
                    // Cursors are COM objects, so they are released explicitly rather than left to
                    // the garbage collector.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                    pCursor = null;
                }
            }
        }

        public static MetaInfoItem AddItemOfType(MetaInfoType type)
        {
            return null;
        }

        public static IEnumerable EnumItemsFromType(MetaInfoType type)
        {
            // Enumerates every row of the kind's table by passing a null filter.
            foreach (MetaInfoItem item in EnumItemsFromTypeByQuery(type, null))
            {
                yield return item;
            }
        }

        public static IEnumerable EnumItemsFromTypeByQuery(MetaInfoType type, IQueryFilter query)
        {
            // This is an iterator: the table is opened and searched only when enumeration starts.
            // The finally block runs when the loop ends or the enumerator is disposed.
            ITable pTable = getMainTableFromType(type);

            string sSpatialFieldName = string.Empty;
            // For a feature class, the spatial filter's GeometryField is pointed at the table's
            // own shape field for the search. The caller's field name is kept so the finally block
            // can put it back.
            if (pTable is IFeatureClass && query != null && query is ISpatialFilter)
            {
                ISpatialFilter pSpatialFilter = query as ISpatialFilter;
                sSpatialFieldName = pSpatialFilter.GeometryField;
                pSpatialFilter.GeometryField = (pTable as IFeatureClass).ShapeFieldName;
            }

            ICursor pCursor;
            // A recycling cursor reuses one row object. This works because each item keeps only
            // the row's OID and rereads its row later.
            pCursor = pTable.Search(query, true);
            try
            {
                IRow pRow = null;
                while ((pRow = pCursor.NextRow()) != null)
                {
                    yield return GetItemOfTypeByRow(type, pRow);
                }
            }
            finally
            {
                if (pCursor != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                    pCursor = null;
                }

                // Restores the caller's geometry field, but only when it had a non-empty name.
                if (!string.IsNullOrEmpty(sSpatialFieldName)) (query as ISpatialFilter).GeometryField = sSpatialFieldName;
            }
        }

        public static IEnumerable<string> EnumMangementFeatureClassNames()
        {
            // Reads a comma-separated list from the FeatureClassNames app setting on first
            // iteration. Parts are not trimmed, so "A, B" yields "A" and " B".
            string sFeatureClassNames = ConfigurationManager.AppSettings["FeatureClassNames"];
            string[] arrClassNames = sFeatureClassNames.Split(',');
            for (int iIndex = 0; iIndex < arrClassNames.Length; iIndex++)
            {
                yield return arrClassNames[iIndex];
            }
        }
    }

    public class MetaInfoItem
    {
        protected MetaInfoType type;
        protected int oid;

        /// <summary>
        /// Cached row, null until MetaRow first loads it or a caller assigns it.
        /// </summary>
        protected IRow m_metaRow;

        /// <summary>
        /// 元数据主体表
        /// </summary>
        protected ITable m_metaTable;

        public MetaInfoItem(MetaInfoType type, int oid)
        {
            this.type = type;
            this.oid = oid;
        }

        /// <summary>
        /// Keeps only the row's OID, not the row itself, so the row is fetched again by ID on first
        /// field access. A null row gives OID 0.
        /// </summary>
        public MetaInfoItem(MetaInfoType type, IRow row)
            : this(type, row == null ? 0 : row.OID)
        {
        }

        public int OID
        {
            get { return oid; }
            // Changing the ID drops the cached row and table, so the next access reloads them for
            // the new ID.
            set { 
                oid = value;
                m_metaRow = null;
                m_metaTable = null;
            }
        }

        public MetaInfoType TYPE
        {
            get { return type; }
        }

        public string Name
        {
            get
            {
                // Wufeng and Suobian records take their name from XZQMC, AttachDB records from
                // Name, and every other kind from MC.
                return TYPE == MetaInfoType.Wufeng ||
                       TYPE == MetaInfoType.Suobian ? getValue("XZQMC", string.Empty).ToString() : (TYPE == MetaInfoType.AttachDB ? getValue("Name", string.Empty).ToString() : getValue("MC", string.Empty).ToString());
            }
        }

        /// <summary>
        /// 获取元数据数据库关系
        /// </summary>
        public int SJKBS
        {
            // Unboxes to int, so the field value must be a boxed int.
            get { return (int)getValue("SJKBS", -1); }
        }

        /// <summary>
        /// 获取元数据数据库连接名称
        /// </summary>
        public string SJJMC
        {
            get { return getValue("SJJMC", string.Empty) as string; }
        }

        /// <summary>
        /// 获取元数据附属数据库
        /// </summary>
        public MetaDataAttachDb AttachDb
        {
            get
            {
                MetaDataAttachDb attach = new MetaDataAttachDb();
                // The SJKBS value is used as the object ID of the attachment database record to
                // load.
                attach.loadFromOid(SJKBS);
                //返回附属数据库数据源对象
                return attach;
            }
        }

        /// <summary>
        /// 获取元数据记录
        /// </summary>
        public virtual IRow MetaRow
        {
            get
            {
                // Reading MetaTable first fills m_metaTable as a side effect, so the GetRow call
                // uses the table just resolved.
                if (m_metaRow == null && MetaTable != null)
                {
                    m_metaRow = m_metaTable.GetRow(oid);
                }
                return m_metaRow;
            }

            set { 
                m_metaRow = value;
                // Assigning a row also takes its OID and table. Assigning null clears only the
                // cached row and keeps the old ID and table.
                if (m_metaRow != null) {
                    oid = m_metaRow.OID;
                    m_metaTable = m_metaRow.Table;
                }
            }
        }

        /// <summary>
        /// 获取元数据所在数据表
        /// </summary>
        public ITable MetaTable
        {
            get
            {
                // Prefers the cached row's own table and opens the kind's main table only when no
                // row is cached. The result is null if opening fails.
                if (m_metaTable == null)
                {
                    if (m_metaRow != null)
                        m_metaTable = m_metaRow.Table;
                    else
                        m_metaTable = MetaDataManagement.getMainTableFromType(type);
                }
                return m_metaTable;
            }
        }

        public virtual IWorkspace DataWorkspace
        {
            get
            {
                // Opens a workspace from the row on each access. Nothing is cached here.
                return WorkspaceManage.openWorkspace(MetaRow);
            }
        }

        public virtual object getValue(string fieldName, object defaultValue)
        {
            // Field reads go through MetaRow, so the first read triggers the lazy row load.
            return Utility.GetFieldValue(MetaRow, fieldName, defaultValue);
        }

        public virtual object getValue(int fieldIndex, object defaultValue)
        {
            return Utility.GetFieldValue(MetaRow, fieldIndex, defaultValue);
        }

        public virtual void setValue(string fieldName, object value)
        {
            int fieldIndex = MetaTable.FindField(fieldName);
            // Throws with the field name when the table has no such column, before any cursor is
            // opened.
            if (fieldIndex < 0)
                throw new System.Exception(string.Format("登记数据不包含{0}字段。", fieldName));

            IQueryFilter pQuery = new QueryFilterClass();
            // Writes through an update cursor filtered on the stored OID rather than through the
            // cached row.
            pQuery.WhereClause = MetaTable.OIDFieldName + " = " + oid;
            ICursor pCursor = MetaTable.Update(pQuery, false);
            try
            {
                IRow pRow = pCursor.NextRow();
                pRow.set_Value(fieldIndex, value);
                // UpdateRow stores the changed value through the cursor.
                pCursor.UpdateRow(pRow);
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                pCursor = null;
            }
        }

        public virtual void setValue(int fieldIndex, object value)
        {
            // Only a negative index is rejected here. An index past the last field is left to
            // set_Value.
            if (fieldIndex < 0)
                throw new System.Exception(string.Format("索引[{0}]不正确。", fieldIndex));
            IQueryFilter pQuery = new QueryFilterClass();
            pQuery.WhereClause = MetaTable.OIDFieldName + " = " + oid;
            ICursor pCursor = MetaTable.Update(pQuery, false);
            try
            {
                IRow pRow = pCursor.NextRow();
                pRow.set_Value(fieldIndex, value);
                pCursor.UpdateRow(pRow);
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                pCursor = null;
            }
        }

        public virtual int findField(string fieldName)
        {
            return MetaTable.FindField(fieldName);
        }

        /// <summary>
        /// 删除元数据
        /// </summary>
        public virtual void delete()
        {
            ITable pTable = MetaTable;

            IQueryFilter pQuery = new QueryFilterClass();
            // Deletes through an OID filter, which removes at most the one row with this ID.
            pQuery.WhereClause = string.Format("{0} = {1}", pTable.OIDFieldName, oid);

            pTable.DeleteSearchedRows(pQuery);
        }

        public bool hasShape()
        {
            // An item has a shape only when its table is a feature class.
            return MetaTable is IFeatureClass;
        }

        /// <summary>
        /// 获取元数据图形
        /// </summary>
        /// <returns></returns>
        public virtual IGeometry getShape()
        {
            if (!hasShape()) return null;

            IFeature fe = MetaRow as IFeature;
            return fe.Shape;
        }

        public virtual void setShape(IGeometry geometry)
        {
            // Does nothing for a plain table.
            if (!hasShape()) return;

            IQueryFilter pQuery = new QueryFilterClass();
            pQuery.WhereClause = MetaTable.OIDFieldName + " = " + oid;
            // Uses a feature cursor so the new geometry is stored through UpdateFeature.
            IFeatureCursor pCursor = (MetaTable as IFeatureClass).Update(pQuery, false);
            try
            {
                IFeature feature = pCursor.NextFeature();
                feature.Shape = geometry;
                pCursor.UpdateFeature(feature);
            }
            finally
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(pCursor)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                pCursor = null;
            }
        }
    }
}

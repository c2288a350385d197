/*
 * Wraps one metadata record of a given kind behind typed accessors. Each subclass fixes its
 * MetaInfoType in a private constant. It builds the shared metaInfo item in one of three ways:
 * from an existing item, from an object ID, or from key values passed to
 * MetaDataManagement.GetItemOfTypeByKeys. Static helpers on each subclass return that kind's table
 * name and opened table. When metaInfo is null, the base class falls back to -1, an empty string,
 * null or false, so callers can detect a lookup that found nothing without catching exceptions.
 * HaveData is overridden per kind to decide whether the record carries data.
 */
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 元数据基类
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// 全局数据集标识字符串（替换显示中原数据集名称）
        /// </summary>
        public const string DatasetGlobalFlag = "{@}";
        /// <summary>
        /// Null when a key lookup matched no row or a null item was passed in. The OID constructors
        /// always set a non-null item, even if no row has that ID.
        /// </summary>
        protected MetaInfoItem metaInfo;

        public MetaInfoItem getMetaInfo()
        {
            return metaInfo;
        }

        /// <summary>
        /// 获取元数据数据库关系
        /// </summary>
        public int getSJKBS()
        {
            // Returns -1 when there is no record, the same fallback SJKBS passes as its default.
            if (metaInfo == null) return -1;

            return metaInfo.SJKBS;
        }

        /// <summary>
        /// 获取元数据数据库连接名称
        /// </summary>
        public string getSJJMC(bool bFormatGlobalFlag)
        {
            if (metaInfo == null) return string.Empty;

            // With bFormatGlobalFlag true, the stored name goes through FormatSJJMC, so the global
            // flag {@} is shown as empty.
            return bFormatGlobalFlag ? FormatSJJMC(metaInfo.SJJMC) : metaInfo.SJJMC;
        }

        /// <summary>
        /// Maps a null name or the global flag to an empty string and returns any other name
        /// unchanged: "{@}" gives "", and "ABC" gives "ABC".
        /// </summary>
        public static string FormatSJJMC(string sSJJMC)
        {
            return sSJJMC == null || sSJJMC == DatasetGlobalFlag ? string.Empty : sSJJMC;
        }

        /// <summary>
        /// Each call builds and loads a new MetaDataAttachDb from the record's SJKBS value.
        /// </summary>
        public MetaDataAttachDb getAttachDb()
        {
            if (metaInfo == null) return null;

            return metaInfo.AttachDb;
        }

        /// <summary>
        /// Opens the workspace from the record's row through WorkspaceManage on every call.
        /// </summary>
        public IWorkspace getDataWorkspace()
        {
            if (metaInfo == null) return null;

            return metaInfo.DataWorkspace;
        }


        /// <summary>
        /// Reads the MC field. MetaDataChg overrides this to read XZQMC instead.
        /// </summary>
        public virtual string getName()
        {
            if (metaInfo == null) return string.Empty;

            return metaInfo.getValue("MC", string.Empty) as string;
        }

        /// <summary>
        /// 图幅是否有数据
        /// </summary>
        /// <returns></returns>
        public virtual bool HaveData()
        {
            if (metaInfo == null) return false;

            // The value is unboxed as double, so XMAX must come back as a boxed double. A record
            // counts as having data only when XMAX exceeds ConfHelper.ZeroValue.
            return ((double)metaInfo.getValue("XMAX", 0.0) > ConfHelper.ZeroValue);
        }
    }

    /// <summary>
    /// 边根宝
    /// </summary>
    public class MetaDataChg : MetaData
    {
        /// <summary>
        /// 元数据类型
        /// </summary>
        private const MetaInfoType DATATYPE = MetaInfoType.Biangenbao;

        /// <summary>
        /// 行政区代码
        /// </summary>
        public const string FN_XZQDM = "XZQDM";

        public MetaDataChg(MetaInfoItem metaInfo)
        {
            this.metaInfo = metaInfo;
        }

        /// <summary>
        /// Looks up by object ID. The item is created even if no row has that ID, and its fields
        /// are read lazily.
        /// </summary>
        public MetaDataChg(int oid)
        {
            metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid);
        }

        public MetaDataChg(string xzqdm)
        {
            // Matches XZQDM in the first key slot. metaInfo is null when no row matches.
            metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, xzqdm, null);
        }

        /// <summary>
        /// 元数据表名称
        /// </summary>
        public static string MetaTableName()
        {
            return MetaDataManagement.getTableNameFromType(DATATYPE);
        }
       
        /// <summary>
        /// 元数据表
        /// </summary>
        public static ITable MetaTable()
        {
            return MetaDataManagement.getMainTableFromType(DATATYPE);
        }

        public override string getName()
        {
            if (metaInfo == null) return string.Empty;

            return metaInfo.getValue("XZQMC", string.Empty) as string;
        }

        /// <summary>
        /// 图幅是否有数据
        /// </summary>
        /// <returns></returns>
        public override bool HaveData()
        {
            // Always returns false for this kind, whatever the record holds.
            return false;
        }

        /// <summary>
        /// 行政区代码
        /// </summary>
        /// <returns></returns>
        public string getXZQDM()
        {
            if (metaInfo == null) return string.Empty;

            // ToString is applied to the value, so a non-string code is returned as text.
            return metaInfo.getValue(FN_XZQDM, string.Empty).ToString();
        }
    }

    /// <summary>
    /// 投影带信息
    /// </summary>
    public class MetaDataZone : MetaData
    {
        /// <summary>
        /// 元数据类型
        /// </summary>
        private const MetaInfoType DATATYPE = MetaInfoType.Touyingdai;

        /// <summary>
        /// Values of the LX field. One of them is passed as the second key by the key constructor.
        /// </summary>
        public const int LX_BJ3D = 0;
        public const int LX_XJ3D = 1;

        public const string FN_DH = "DH";
        public const string FN_LX = "LX";

        public MetaDataZone(MetaInfoItem metaInfo)
        {
            this.metaInfo = metaInfo;
        }

        public MetaDataZone(int oid)
        {
            metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid);
        }

        public MetaDataZone(string sDH, int iLX)
        {
            // The type is written into the query as an unquoted number: sDH "38" with iLX 1 gives
            // DH='38' and LX=1.
            metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, sDH, iLX.ToString());
        }

        /// <summary>
        /// 元数据表名称
        /// </summary>
        public static string MetaTableName()
        {
            return MetaDataManagement.getTableNameFromType(DATATYPE);
        }

        /// <summary>
        /// 元数据表
        /// </summary>
        public static ITable MetaTable()
        {
            return MetaDataManagement.getMainTableFromType(DATATYPE);
        }

        /// <summary>
        /// 带号
        /// </summary>
        /// <returns></returns>
        public string getDH()
        {
            if (metaInfo == null) return string.Empty;

            return metaInfo.getValue(FN_DH, string.Empty).ToString();
        }
        /// <summary>
        /// 类型
        /// </summary>
        /// <returns></returns>
        public int getLX()
        {
            if (metaInfo == null) return -1;

            // Unboxes straight to int, so LX must come back as a boxed int. -1 is the fallback
            // when there is no record.
            return (int)metaInfo.getValue(FN_LX, -1);
        }
    }

    /// <summary>
    /// DOM图幅
    /// </summary>
    public class MetaDataDOM : MetaData
    {
        /// <summary>
        /// 元数据类型
        /// </summary>
        private const MetaInfoType DATATYPE = MetaInfoType.DOM;

        public MetaDataDOM(MetaInfoItem metaInfo)
        {
            this.metaInfo = metaInfo;
        }

        public MetaDataDOM(int oid)
        {
            metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid);
        }

        public MetaDataDOM(string tfh)
        {
            // The sheet number goes in the second key slot, which the query matches against TFH.
            // The first slot is unused for this kind.
            metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, null, tfh);
        }

        /// <summary>
        /// 元数据表名称
        /// </summary>
        public static string MetaTableName()
        {
            return MetaDataManagement.getTableNameFromType(DATATYPE);
        }

        /// <summary>
        /// 元数据表
        /// </summary>
        public static ITable MetaTable()
        {
            return MetaDataManagement.getMainTableFromType(DATATYPE);
        }
    }

    /// <summary>
    /// DEM图幅
    /// </summary>
    public class MetaDataDEM : MetaData
    {
        /// <summary>
        /// 元数据类型
        /// </summary>
        private const MetaInfoType DATATYPE = MetaInfoType.DEM;

        public MetaDataDEM(MetaInfoItem metaInfo)
        {
            this.metaInfo = metaInfo;
        }

        public MetaDataDEM(int oid)
        {
            metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid);
        }

        public MetaDataDEM(string tfh)
        {
            // Same as DOM: the sheet number is passed in the second key slot and matched against
            // TFH.
            metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, null, tfh);
        }

        /// <summary>
        /// 元数据表名称
        /// </summary>
        public static string MetaTableName()
        {
            return MetaDataManagement.getTableNameFromType(DATATYPE);
        }

        /// <summary>
        /// 元数据表
        /// </summary>
        public static ITable MetaTable()
        {
            return MetaDataManagement.getMainTableFromType(DATATYPE);
        }
    }

    /// <summary>
    /// DOC
    /// </summary>
    public class MetaDataDOC : MetaData
    {
        /// <summary>
        /// 元数据类型
        /// </summary>
        private const MetaInfoType DATATYPE = MetaInfoType.DOC;

        public MetaDataDOC(MetaInfoItem metaInfo)
        {
            this.metaInfo = metaInfo;
        }

        public MetaDataDOC(int oid)
        {
            metaInfo = MetaDataManagement.GetItemOfTypeByOID(DATATYPE, oid);
        }

        public MetaDataDOC(string bh)
        {
            // The number is passed in the first key slot and matched against BH.
            metaInfo = MetaDataManagement.GetItemOfTypeByKeys(DATATYPE, bh, null);
        }

        /// <summary>
        /// 图幅是否有数据
        /// </summary>
        /// <returns></returns>
        public override bool HaveData()
        {
            if (metaInfo == null) return false;

            // A document counts as having data when its WDLX field, turned into text, is
            // non-empty.
            return !string.IsNullOrEmpty(metaInfo.getValue("WDLX", string.Empty).ToString());
        }

        /// <summary>
        /// 元数据表名称
        /// </summary>
        public static string MetaTableName()
        {
            return MetaDataManagement.getTableNameFromType(DATATYPE);
        }

        /// <summary>
        /// 元数据表
        /// </summary>
        public static ITable MetaTable()
        {
            return MetaDataManagement.getMainTableFromType(DATATYPE);
        }
    }
}

/*
 * Declares the module's enumerations. A rule-type enum packs an output kind and an origin kind
 * into separate bit fields. Others list database and import kinds, item icons and levels, metadata
 * kinds, and modes for error panels, progress display and feature database location.
 */
namespace MelreRia.CommModule
{
    /// <summary>
    /// 自定义拓扑规则类型
    /// </summary>
    public enum CustomTopologyRuleType
    {
        /// <summary>
        /// Each TRT value ORs MASKMagic with an output kind in the 0x000F0000 nibble and an origin
        /// kind in the 0x0000F000 nibble, and ANDing with MASKOutput or MASKOrigin recovers them.
        /// For example, TRTPlnPgn is 0x7FF23000, whose output part is 0x00020000 (OutputLine) and
        /// origin part 0x00003000 (OriginArea).
        /// </summary>
        MASKMagic = 0x7FF00000,
        MASKOutput = 0x000F0000,
        MASKOrigin = 0x0000F000,

        OutputPoint = 0x00010000,
        OutputLine = 0x00020000,
        OutputArea = 0x00030000,

        OriginPoint = 0x00001000,
        OriginLine = 0x00002000,
        OriginArea = 0x00003000,

        TRTAny = MASKMagic,
        TRTNulPtn = MASKMagic | OriginPoint,
        TRTPtnPtn = MASKMagic | OutputPoint | OriginPoint,
        TRTPlnPtn = MASKMagic | OutputLine | OriginPoint,
        TRTPgnPtn = MASKMagic | OutputArea | OriginPoint,
        TRTNulPln = MASKMagic | OriginLine,
        TRTPtnPln = MASKMagic | OutputPoint | OriginLine,
        TRTPlnPln = MASKMagic | OutputLine | OriginLine,
        TRTPgnPln = MASKMagic | OutputArea | OriginLine,
        TRTNulPgn = MASKMagic | OriginArea,
        TRTPtnPgn = MASKMagic | OutputPoint | OriginArea,
        TRTPlnPgn = MASKMagic | OutputLine | OriginArea,
        TRTPgnPgn = MASKMagic | OutputArea | OriginArea,

        /// <summary>
        /// Adding 1 sets a bit outside both masks, giving 0x7FF11001. Masking still reports point
        /// output and point origin, while the value stays distinct from TRTPtnPtn.
        /// TRTLineNoStrideArea is likewise 0x7FF22001.
        /// </summary>
        TRTPointNoOverlap = TRTPtnPtn + 1,
        TRTLineNoStrideArea = TRTPlnPln + 1,
    }

    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DatabaseType
    {
        Unknown = 0,
        SqlServer = 1,
        Oracle = 2,
        Access = 3,
        /// <summary>
        /// Placed at 0x100, apart from the small values above.
        /// </summary>
        SDEServer = 0x100,
    }

    /// <summary>
    /// 导入数据库类型
    /// </summary>
    public enum ImportDbType
    {
        /// <summary>
        /// Each value is a distinct bit, two in the low nibble and two in the next.
        /// </summary>
        ibw = 0x01,
        ibf = 0x02,
        ixw = 0x10,
        ixf = 0x20,
    }

    /// <summary>
    /// 信息项图标
    /// </summary>
    public enum ItemInfoIcon
    {
        Empty = 0,
        Disposing = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        OK = 5,
        Hand = 6,
        Offline = 7,
        Recall = 8,
        Turnoff = 9,
        /// <summary>
        /// 0x10000 lies above the icon values 0 to 9, so it can be ORed onto one of them and masked
        /// off again.
        /// </summary>
        UpdateMark = 0x10000,
    }

    /// <summary>
    /// 信息项级别
    /// </summary>
    public enum ItemLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
    }

    /// <summary>
    /// 元数据信息类型
    /// </summary>
    public enum MetaInfoType
    {
        AttachDB = 0,
        DOM = 1,
        DEM = 2,
        DOC = 3,
        SubFenfu = 4,
        Fenfu = 5,
        SubWufeng = 6,
        Wufeng = 7,
        Touyingdai = 8,
        Suobian = 9,
        Biangenbao = 10,
    }

    /// <summary>
    /// 有效的数据库类型
    /// </summary>
    [System.Flags]
    public enum ValidDatabaseType
    {
        ACCESS = 0x1,
        SQLSERVER = 0x2,
        ORACLE = 0x4,
        /// <summary>
        /// Sets the low 16 bits, covering all three database flags.
        /// </summary>
        ALL = 0xFFFF,
    }

    /// <summary>
    /// 错误面板类型
    /// </summary>
    public enum emOpenErrorPanel
    {
        PROP = 0,
        TOPO = 1,
        SPECIAL = 2,
        UNITE = 3,
    }

    /// <summary>
    /// 进度显示方式
    /// </summary>
    public enum ProcessType
    {
        pbsMarquee = 0,
        pbsNormal = 1,
        pbsPermanent = 2,
    }

    /// <summary>
    /// 要素库位置（位标志）
    /// </summary>
    public enum FeaturesDbType
    {
        /// <summary>
        /// Distinct bits, so both locations can be combined in one value.
        /// </summary>
        REMOTE_DB = 0x1,
        LOCAL_DB = 0x2,
    }
}

// Stand-in for ArcObjects ESRI.ArcGIS.Geodatabase (the GIS engine's geodatabase library).
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspace
    {
        esriWorkspaceType Type { get; }
        string PathName { get; }
        IPropertySet ConnectionProperties { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
        IEnumDataset get_Datasets(esriDatasetType datasetType);
        IEnumDatasetName get_DatasetNames(esriDatasetType datasetType);
    }
    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string name);
        ITable OpenTable(string name);
        IFeatureDataset OpenFeatureDataset(string name);
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
        ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword);
        IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference);
    }
    /// <summary>
    /// Indexer class that gives C# the NameExists[type, name] syntax that COM interop offers for
    /// the ArcObjects indexed property; it only forwards to get_NameExists.
    /// </summary>
    public sealed class NameExistsIndex
    {
        private readonly IWorkspace2 m_ws;
        internal NameExistsIndex(IWorkspace2 ws) { m_ws = ws; }
        public bool this[esriDatasetType type, string name] { get { return m_ws.get_NameExists(type, name); } }
    }
    public interface IWorkspace2
    {
        NameExistsIndex NameExists { get; }
        bool get_NameExists(esriDatasetType type, string name);
    }
    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        bool IsBeingEdited();
        void StartEditOperation();
        void StopEditOperation();
        void AbortEditOperation();
        void UndoEditOperation();
        void RedoEditOperation();
        void EnableUndoRedo();
        void DisableUndoRedo();
        void HasEdits(ref bool hasEdits);
        void HasUndos(ref bool hasUndos);
        void HasRedos(ref bool hasRedos);
    }
    public interface ISQLSyntax
    {
        string GetSpecialCharacter(esriSQLSpecialCharacters sqlSC);
        IEnumBSTR GetKeywords();
        void ParseTableName(string fullName, out string dbName, out string ownerName, out string tableName);
    }
    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        string Category { get; }
        esriDatasetType Type { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
        IEnumDataset Subsets { get; }
        bool CanDelete();
        void Delete();
        bool CanRename();
        void Rename(string name);
    }
    public interface IClass
    {
        IFields Fields { get; }
        int FindField(string name);
        UID CLSID { get; }
        UID EXTCLSID { get; }
        string OIDFieldName { get; }
        void AddField(IField field);
        void DeleteField(IField field);
    }
    public interface IObjectClass : IClass
    {
        string AliasName { get; }
    }
    public interface ITable : IClass
    {
        IRow CreateRow();
        IRowBuffer CreateRowBuffer();
        IRow GetRow(int oid);
        ICursor Insert(bool useBuffering);
        ICursor Search(IQueryFilter queryFilter, bool recycling);
        ICursor Update(IQueryFilter queryFilter, bool recycling);
        void DeleteSearchedRows(IQueryFilter queryFilter);
        int RowCount(IQueryFilter queryFilter);
    }
    public interface IFeatureClass : IObjectClass
    {
        esriGeometryType ShapeType { get; }
        string ShapeFieldName { get; }
        esriFeatureType FeatureType { get; }
        IFeatureDataset FeatureDataset { get; }
        IField AreaField { get; }
        IField LengthField { get; }
        IFeature CreateFeature();
        IFeatureBuffer CreateFeatureBuffer();
        IFeature GetFeature(int oid);
        IFeatureCursor Insert(bool useBuffering);
        IFeatureCursor Search(IQueryFilter filter, bool recycling);
        IFeatureCursor Update(IQueryFilter filter, bool recycling);
        int FeatureCount(IQueryFilter queryFilter);
    }
    public interface IRowBuffer
    {
        IFields Fields { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
    }
    public interface IRow : IRowBuffer
    {
        int OID { get; }
        ITable Table { get; }
        void Store();
        void Delete();
    }
    public interface IFeature : IRow
    {
        IGeometry Shape { get; set; }
        IGeometry ShapeCopy { get; }
        IObjectClass Class { get; }
    }
    public interface IFeatureBuffer : IRowBuffer
    {
        IGeometry Shape { get; set; }
    }
    public interface ICursor
    {
        IFields Fields { get; }
        int FindField(string name);
        IRow NextRow();
        object InsertRow(IRowBuffer buffer);
        void UpdateRow(IRow row);
        void DeleteRow();
        void Flush();
    }
    public interface IFeatureCursor
    {
        IFields Fields { get; }
        int FindField(string name);
        IFeature NextFeature();
        object InsertFeature(IFeatureBuffer buffer);
        void UpdateFeature(IFeature feature);
        void DeleteFeature();
        void Flush();
    }
    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
        int FindFieldByAliasName(string name);
    }
    public interface IFieldsEdit : IFields
    {
        void AddField(IField field);
        void DeleteField(IField field);
    }
    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        bool IsNullable { get; }
        bool Editable { get; }
        IGeometryDef GeometryDef { get; }
    }
    /// <summary>
    /// Empty in this stub: ArcObjects' IFieldEdit carries write-only setters such as Name_2 and
    /// Type_2. Here settable Name, Type and so on appear in IFieldEdit2 instead, so code that calls
    /// the _2 setters does not compile against it.
    /// </summary>
    public interface IFieldEdit : IField
    {
    }
    public interface IFieldEdit2 : IFieldEdit
    {
        new string Name { get; set; }
        new string AliasName { get; set; }
        new esriFieldType Type { get; set; }
        new int Length { get; set; }
        new int Precision { get; set; }
        new int Scale { get; set; }
        new bool IsNullable { get; set; }
        new bool Editable { get; set; }
        new IGeometryDef GeometryDef { get; set; }
        IRasterDef RasterDef { get; set; }
    }
    public interface IGeometryDef
    {
        esriGeometryType GeometryType { get; }
        ISpatialReference SpatialReference { get; }
        bool HasZ { get; }
        bool HasM { get; }
        int AvgNumPoints { get; }
        int GridCount { get; }
        double get_GridSize(int index);
    }
    /// <summary>
    /// Settable GeometryType, SpatialReference, HasZ and the rest stand in for the ArcObjects
    /// setters GeometryType_2, SpatialReference_2, HasZ_2 and the like.
    /// </summary>
    public interface IGeometryDefEdit : IGeometryDef
    {
        new esriGeometryType GeometryType { get; set; }
        new ISpatialReference SpatialReference { get; set; }
        new bool HasZ { get; set; }
        new bool HasM { get; set; }
        new int AvgNumPoints { get; set; }
        new int GridCount { get; set; }
        void set_GridSize(int index, double size);
    }
    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
    }
    public interface IQueryFilterDefinition
    {
        string PostfixClause { get; set; }
    }
    public interface ISpatialFilter : IQueryFilter
    {
        IGeometry Geometry { get; set; }
        string GeometryField { get; set; }
        esriSpatialRelEnum SpatialRel { get; set; }
    }
    public interface IGeoDataset
    {
        ISpatialReference SpatialReference { get; }
        IEnvelope Extent { get; }
    }
    public interface IDatasetName
    {
        string Name { get; set; }
        esriDatasetType Type { get; }
        IWorkspaceName WorkspaceName { get; set; }
        IEnumDatasetName SubsetNames { get; }
    }
    public interface IWorkspaceName
    {
        string PathName { get; set; }
        string WorkspaceFactoryProgID { get; set; }
        IPropertySet ConnectionProperties { get; set; }
        esriWorkspaceType Type { get; }
        IWorkspaceFactory WorkspaceFactory { get; }
    }
    public interface IWorkspaceFactory
    {
        IWorkspace Open(IPropertySet connectionProperties, int hWnd);
        IWorkspace OpenFromFile(string fileName, int hWnd);
        IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd);
        bool IsWorkspace(string fileName);
        UID GetClassID();
        esriWorkspaceType WorkspaceType { get; }
    }
    public interface IFeatureDataset : IDataset
    {
        IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword);
    }
    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }
    public interface IEnumDatasetName
    {
        IDatasetName Next();
        void Reset();
    }
    public interface IClassSchemaEdit
    {
        void AlterAliasName(string name);
        void AlterFieldAliasName(string fieldName, string aliasName);
    }
    public interface IRasterCatalog
    {
        string RasterFieldName { get; }
    }
    public interface IRasterDataset
    {
    }
    public interface IRasterWorkspaceEx
    {
        IRasterCatalog CreateRasterCatalog(string name, IFields fields, string shapeFieldName, string rasterFieldName, string configKeyword);
        IRasterCatalog OpenRasterCatalog(string name);
        IRasterDataset OpenRasterDataset(string name);
        void DeleteRasterCatalog(string name);
        void DeleteRasterDataset(string name);
    }
    public interface IRasterDef
    {
        string Description { get; set; }
        bool IsManaged { get; set; }
        ISpatialReference SpatialReference { get; set; }
    }
    public interface IGeoDatasetSchemaEdit2
    {
        bool CanAlterSpatialReference { get; }
        void AlterSpatialReference(ISpatialReference spatialReference);
    }
    public interface IVersionedObject3
    {
        bool IsRegisteredAsVersioned { get; }
        void RegisterAsVersioned3(bool moveEditsToBase);
    }
    public interface IVersion2
    {
        string VersionName { get; }
        bool IsRedefined { get; }
    }
    public interface IVersionEdit4
    {
        bool Reconcile(string targetVersionName);
        void Post(string targetVersionName);
    }
    public interface ITopology
    {
        IFeatureDataset FeatureDataset { get; }
    }
    public interface IEnumFeature
    {
        IFeature Next();
        void Reset();
    }
    public interface IDatabaseConnectionInfo2
    {
        object ConnectedDatabase { get; }
        string ConnectionServer { get; }
        esriConnectionDBMS ConnectionDBMS { get; }
    }
    public class QueryFilterClass : IQueryFilter, IQueryFilterDefinition
    {
        private string m_subFields = "*";
        public string WhereClause { get; set; }
        public string SubFields { get { return m_subFields; } set { m_subFields = value; } }
        public string PostfixClause { get; set; }
    }
    public class SpatialFilterClass : QueryFilterClass, ISpatialFilter
    {
        private esriSpatialRelEnum m_rel = esriSpatialRelEnum.esriSpatialRelIntersects;
        public IGeometry Geometry { get; set; }
        public string GeometryField { get; set; }
        public esriSpatialRelEnum SpatialRel { get { return m_rel; } set { m_rel = value; } }
    }
    public class FieldsClass : IFieldsEdit
    {
        internal readonly List<IField> Items = new List<IField>();
        public int FieldCount { get { return Items.Count; } }
        public IField get_Field(int index) { return Items[index]; }
        public int FindField(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            int dot = name.LastIndexOf('.');
            string bare = dot >= 0 ? name.Substring(dot + 1) : name;
            return Items.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(f.Name, bare, StringComparison.OrdinalIgnoreCase));
        }
        public int FindFieldByAliasName(string name) { return Items.FindIndex(f => string.Equals(f.AliasName, name, StringComparison.OrdinalIgnoreCase)); }
        public void AddField(IField field) { Items.Add(field); }
        public void DeleteField(IField field)
        {
            int i = Items.IndexOf(field);
            if (i < 0 && field != null) i = FindField(field.Name);
            if (i >= 0) Items.RemoveAt(i);
        }
    }
    public class FieldClass : IFieldEdit2
    {
        private string m_alias;
        private bool m_nullable = true, m_editable = true;
        private int m_length;
        public string Name { get; set; }
        public string AliasName { get { return string.IsNullOrEmpty(m_alias) ? Name : m_alias; } set { m_alias = value; } }
        public esriFieldType Type { get; set; }
        public int Length
        {
            get { return m_length > 0 ? m_length : Type == esriFieldType.esriFieldTypeString ? 50 : Type == esriFieldType.esriFieldTypeDate ? 8 : Type == esriFieldType.esriFieldTypeDouble || Type == esriFieldType.esriFieldTypeGeometry ? 8 : Type == esriFieldType.esriFieldTypeSmallInteger ? 2 : 4; }
            set { m_length = value; }
        }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public bool IsNullable { get { return m_nullable && Type != esriFieldType.esriFieldTypeOID; } set { m_nullable = value; } }
        public bool Editable { get { return m_editable && Type != esriFieldType.esriFieldTypeOID; } set { m_editable = value; } }
        public IGeometryDef GeometryDef { get; set; }
        public IRasterDef RasterDef { get; set; }
        internal FieldClass CopyField()
        {
            FieldClass f = (FieldClass)MemberwiseClone();
            GeometryDefClass g = GeometryDef as GeometryDefClass;
            if (g != null) f.GeometryDef = g.CopyDef();
            return f;
        }
    }
    public class GeometryDefClass : IGeometryDefEdit
    {
        private readonly Dictionary<int, double> m_grid = new Dictionary<int, double>();
        public esriGeometryType GeometryType { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public bool HasZ { get; set; }
        public bool HasM { get; set; }
        public int AvgNumPoints { get; set; }
        public int GridCount { get; set; }
        public double get_GridSize(int index) { double d; return m_grid.TryGetValue(index, out d) ? d : 0; }
        public void set_GridSize(int index, double size) { m_grid[index] = size; }
        internal GeometryDefClass CopyDef()
        {
            GeometryDefClass g = new GeometryDefClass { GeometryType = GeometryType, SpatialReference = SpatialReference, HasZ = HasZ, HasM = HasM, AvgNumPoints = AvgNumPoints, GridCount = GridCount };
            foreach (KeyValuePair<int, double> p in m_grid) g.m_grid[p.Key] = p.Value;
            return g;
        }
    }
    public class RasterDefClass : IRasterDef
    {
        public string Description { get; set; }
        public bool IsManaged { get; set; }
        public ISpatialReference SpatialReference { get; set; }
    }
    public enum esriFieldType { esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble, esriFieldTypeString, esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry, esriFieldTypeBlob, esriFieldTypeRaster, esriFieldTypeGUID, esriFieldTypeGlobalID, esriFieldTypeXML }
    public enum esriDatasetType { esriDTAny=1, esriDTContainer=2, esriDTGeo=3, esriDTFeatureDataset=4, esriDTFeatureClass=5, esriDTPlanarGraph=6, esriDTGeometricNetwork=7, esriDTTopology=8, esriDTText=9, esriDTTable=10, esriDTRelationshipClass=11, esriDTRasterDataset=12, esriDTRasterBand=13, esriDTTin=14, esriDTCadDrawing=15, esriDTRasterCatalog=16 }
    public enum esriWorkspaceType { esriFileSystemWorkspace, esriLocalDatabaseWorkspace, esriRemoteDatabaseWorkspace }
    public enum esriFeatureType { esriFTSimple=1, esriFTSimpleJunction=7, esriFTSimpleEdge=8, esriFTComplexJunction=9, esriFTComplexEdge=10, esriFTAnnotation=11, esriFTCoverageAnnotation=12, esriFTDimension=13, esriFTRasterCatalogItem=14 }
    public enum esriSpatialRelEnum { esriSpatialRelUndefined, esriSpatialRelIntersects, esriSpatialRelEnvelopeIntersects, esriSpatialRelIndexIntersects, esriSpatialRelTouches, esriSpatialRelOverlaps, esriSpatialRelCrosses, esriSpatialRelWithin, esriSpatialRelContains, esriSpatialRelRelation }
    public enum esriConnectionDBMS { esriDBMS_Unknown, esriDBMS_Oracle, esriDBMS_Informix, esriDBMS_SQLServer, esriDBMS_Access, esriDBMS_DB2, esriDBMS_PostgreSQL }
    public enum esriSQLSpecialCharacters { esriSQL_WildcardManyMatch=1, esriSQL_WildcardSingleMatch, esriSQL_DelimitedIdentifierPrefix, esriSQL_DelimitedIdentifierSuffix, esriSQL_EscapeKeyPrefix, esriSQL_EscapeKeySuffix }
    public enum esriTopologyRuleType { esriTRTAny=-1, esriTRTFeatureLargerThanClusterTolerance=0, esriTRTAreaNoGaps=1, esriTRTAreaNoOverlap=3, esriTRTAreaCoveredByAreaClass=4, esriTRTAreaAreaCoverEachOther=5, esriTRTAreaCoveredByArea=6, esriTRTAreaNoOverlapArea=7, esriTRTLineCoveredByAreaBoundary=8, esriTRTPointCoveredByAreaBoundary=9, esriTRTPointProperlyInsideArea=10, esriTRTLineNoOverlap=11, esriTRTLineNoIntersection=12, esriTRTLineNoDangles=13, esriTRTLineNoPseudos=14, esriTRTLineCoveredByLineClass=15, esriTRTLineNoOverlapLine=16, esriTRTPointCoveredByLine=17, esriTRTPointCoveredByLineEndpoint=18, esriTRTAreaBoundaryCoveredByLine=19, esriTRTAreaBoundaryCoveredByAreaBoundary=20, esriTRTLineNoSelfOverlap=21, esriTRTLineNoSelfIntersect=22, esriTRTLineNoIntersectOrInteriorTouch=23, esriTRTLineEndpointCoveredByPoint=24, esriTRTAreaContainPoint=25, esriTRTLineNoMultipart=26 }
}

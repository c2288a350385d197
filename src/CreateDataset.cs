/*
 * Builds geodatabase schema objects (feature classes, feature datasets, tables and raster
 * catalogs), along with the OID, geometry and raster fields they need. An instance holds a
 * workspace, a spatial reference and an optional feature dataset name. Its createFeatureClass and
 * createRasterCatalog methods assemble field sets from the static field factories and then create
 * the object in that workspace. The static members work on whatever workspace is passed in, and
 * the template-based CreateFeatureClass rebuilds another class's field set through
 * createFieldsFromTempl. Every feature class or table created here then goes through
 * RegisterVersion, which registers it as versioned when the dataset supports that.
 */
using System;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;  // UID

using MelreRia.CommonUtilityLib;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 数据集创建
    /// </summary>
    public class CreateDataset
    {
        /// <summary>
        /// Target workspace for createFeatureClass and createRasterCatalog; the constructor stores
        /// it unchecked, and both methods cast it with "as" to the workspace interface they need.
        /// </summary>
        private IWorkspace wk = null;
        /// <summary>
        /// Spatial reference for the shape and raster fields that instance methods build; after
        /// construction it is never null, since a null argument is replaced by an unknown
        /// coordinate system.
        /// </summary>
        private ISpatialReference sr = null;

        /// <summary>
        /// Builds an unknown coordinate system with an XY domain of 0 to 100000000 on both axes;
        /// the constructor, createShapeField and createRasterField fall back to it when given no
        /// spatial reference.
        /// </summary>
        private static ISpatialReference CreateUnknownCoorSys()
        {
            ISpatialReference pSpatialRef = new UnknownCoordinateSystemClass();

            pSpatialRef.SetDomain(0d, 100000000d, 0d, 100000000d);

            return pSpatialRef;
        }

        /// <summary>
        /// Feature dataset that createFeatureClass creates into, where an empty name means the
        /// workspace root; createFeatureClass reads its Length, so the constructor must receive a
        /// non-null string.
        /// </summary>
        private string dataSetName = String.Empty;

        public CreateDataset(IWorkspace _wk, ISpatialReference _sr, string _dataSetName)
        {
            wk = _wk;
            sr = _sr;

            dataSetName = _dataSetName;

            if (sr == null)
            {
                sr = CreateUnknownCoorSys();
            }
        }


        /// <summary>
        /// 删除要素类
        /// </summary>
        /// <param name="wk"></param>
        /// <param name="fclsName"></param>
        public static void deleteFcs(ESRI.ArcGIS.Geodatabase.IWorkspace wk, string fclsName)
        {
            // The explicit cast requires wk to implement IWorkspace2, and the name check makes the
            // method do nothing when no feature class of that name exists.
            IWorkspace2 ws2 = (IWorkspace2)wk;
            if (ws2.get_NameExists(esriDatasetType.esriDTFeatureClass, fclsName))
            {
                ESRI.ArcGIS.Geodatabase.IFeatureClass fcs = ((IFeatureWorkspace)wk).OpenFeatureClass(fclsName);
                IDataset ds = fcs as IDataset;
                if (ds != null)
                {
                    ds.Delete();
                }
            }
        }

        /// <summary>
        /// Returns true only when this call did the registering; it returns false for a null
        /// dataset, for one without IVersionedObject3 and for one already registered. Callers in
        /// this class ignore the result.
        /// </summary>
        public static bool RegisterVersion(IDataset pSet)
        {
            IVersionedObject3 pVObj = pSet as IVersionedObject3;
            if (pVObj == null)
                return false;

            if (!pVObj.IsRegisteredAsVersioned)
            {
                pVObj.RegisterAsVersioned3(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 创建要素类;
        /// 字段参数本身是一个数组;
        /// </summary>
        /// <param name="fclsName">要素类名称</param>
        /// <param name="geoType">要素类型</param>
        /// <param name="fldList">数据字段列表</param>
        /// <param name="featureType">0-只创建属性表类型;1-创建属性表和标识符列;2-创建属性表、标识符和几何类型。</param> 
        /// <returns></returns>
        public IFeatureClass createFeatureClass(string fclsName, ESRI.ArcGIS.Geometry.esriGeometryType geoType,
            ESRI.ArcGIS.Geodatabase.IFieldEdit2[] fldList, int featureType)
        {
            // Delegates with a null configuration keyword.
            return createFeatureClass(fclsName, geoType, fldList, featureType, null);
        }

        /// <summary>
        /// 创建要素类;
        /// 字段参数本身是一个数组;
        /// </summary>
        /// <param name="fclsName">要素类名称</param>
        /// <param name="geoType">要素类型</param>
        /// <param name="fldList">数据字段列表</param>
        /// <param name="featureType">0-只创建属性表类型;1-创建属性表和标识符列;2-创建属性表、标识符和几何类型。</param> 
        /// <param name="sConfigKeyword">存储关键字</param>
        /// <returns></returns>
        public IFeatureClass createFeatureClass(string fclsName, ESRI.ArcGIS.Geometry.esriGeometryType geoType, ESRI.ArcGIS.Geodatabase.IFieldEdit2[] fldList, int featureType, string sConfigKeyword)
        {
            // Fields go in this order: OBJECTID when featureType is at least 1, then a Shape field
            // using the instance spatial reference when it is at least 2, then fldList in array
            // order. For example, featureType 2 with two list fields gives OBJECTID, Shape and the
            // two fields, while featureType 0 uses fldList alone.
            IFields fields = new FieldsClass();
            ESRI.ArcGIS.Geodatabase.IFieldsEdit fldEd = fields as ESRI.ArcGIS.Geodatabase.IFieldsEdit;

            if (fldEd != null)
            {
                if (featureType >= 1)
                    fldEd.AddField(createOIDField("OBJECTID"));

                if (featureType >= 2)
                    fldEd.AddField(createShapeField(sr, geoType));

                // 字段列表
                if (fldList != null)
                {
                    foreach (ESRI.ArcGIS.Geodatabase.IFieldEdit2 fld in fldList)
                        fldEd.AddField(fld);
                }
            }

            IFeatureWorkspace fwk = wk as IFeatureWorkspace;
            // The shape field name is that of the geometry field: "Shape" as createShapeField
            // names it, or the one fldList brings when featureType is 0 or 1.
            string sShapeFld = "Shape";
            // With several geometry fields the last one found wins; with none, the name stays
            // "Shape".
            for (int i = 0; i < fields.FieldCount; i++)
                if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry) sShapeFld = fields.get_Field(i).Name;
            // Both branches create a simple feature class with no CLSID or extension CLSID and
            // then register it as versioned; the second branch needs the named feature dataset to
            // open in wk.
            if (dataSetName.Length == 0)
            {
                {
                    IFeatureClass fc = fwk.CreateFeatureClass(fclsName, fields, null, null,
                        esriFeatureType.esriFTSimple, sShapeFld, sConfigKeyword);
                    RegisterVersion(fc as IDataset);
                    return fc;
                }
            }
            else
            {
                {
                    IFeatureDataset fds = fwk.OpenFeatureDataset(dataSetName);
                    IFeatureClass fc = fds.CreateFeatureClass(fclsName, fields, null, null, esriFeatureType.esriFTSimple, sShapeFld, sConfigKeyword);
                    RegisterVersion(fc as IDataset);
                    return fc;
                }
            }
        }


        /// <summary>
        /// 在指定工作空间中，用一个模板要素类来生成相同结构的要素类
        /// </summary>
        /// <param name="pTargWs">目标工作空间</param>
        /// <param name="sDatasetName">用以承载该要素类的数据集名称，空表示直接创建在工作空间下</param>
        /// <param name="sFClassName">该要素类的名称</param>
        /// <param name="pFClassTempl">用以生成要素类的模板要素类</param>
        /// <returns>如果创建成功，则返回创建的要素类，否则返回null</returns>
        public static IFeatureClass CreateFeatureClass(IWorkspace pTargWs, string sDatasetName, string sFClassName, IFeatureClass pFClassTempl)
        {
            // Delegates with an empty configuration keyword.
            return CreateFeatureClass(pTargWs, sDatasetName, sFClassName, pFClassTempl, string.Empty);
        }

        /// <summary>
        /// 在指定工作空间中，用一个模板要素类来生成相同结构的要素类
        /// </summary>
        /// <param name="pTargWs">目标工作空间</param>
        /// <param name="sDatasetName">用以承载该要素类的数据集名称，空表示直接创建在工作空间下</param>
        /// <param name="sFClassName">该要素类的名称</param>
        /// <param name="pFClassTempl">用以生成要素类的模板要素类</param>
        /// <param name="sConfigKeyword">存储关键字</param>
        /// <returns>如果创建成功，则返回创建的要素类，否则返回null</returns>
        public static IFeatureClass CreateFeatureClass(IWorkspace pTargWs, string sDatasetName, string sFClassName, IFeatureClass pFClassTempl, string sConfigKeyword)
        {
            // A missing workspace, template or class name gives null at once instead of an
            // exception.
            if (pTargWs == null || pFClassTempl == null || string.IsNullOrEmpty(sFClassName))
                return null;

            IFeatureClass pFClass = null;
            // Any exception while building fields, opening the dataset, creating or registering
            // the class is swallowed and null is returned, so the caller gets null even when the
            // class was created before registration failed.
            try
            {
                IFeatureWorkspace pFWs = pTargWs as IFeatureWorkspace;
                // Keywords from the target workspace's SQL syntax let createFieldsFromTempl rename
                // fields that clash with them; a workspace without ISQLSyntax gives null here and
                // no renaming.
                ISQLSyntax sqlSyn = pTargWs as ISQLSyntax;

                IFields pFlds = createFieldsFromTempl(pFClassTempl, sqlSyn);
                IClass pFCls = pFClassTempl as IClass;
                // 要素类从模版复制保留类ID
                if (string.IsNullOrEmpty(sDatasetName))
                {
                    // Besides the CLSIDs, the new class takes the template's feature type and
                    // shape field name, which matches the geometry field that
                    // createFieldsFromTempl renames to that name.
                    pFClass = pFWs.CreateFeatureClass(sFClassName, pFlds, pFCls.CLSID, pFCls.EXTCLSID, pFClassTempl.FeatureType, pFClassTempl.ShapeFieldName, sConfigKeyword);
                }
                else
                {
                    IFeatureDataset pFds = pFWs.OpenFeatureDataset(sDatasetName);
                    pFClass = pFds.CreateFeatureClass(sFClassName, pFlds, pFCls.CLSID, pFCls.EXTCLSID, pFClassTempl.FeatureType, pFClassTempl.ShapeFieldName, sConfigKeyword);
                }

                RegisterVersion(pFClass as IDataset);
            }
            catch (Exception)
            {
                pFClass = null;
            }

            return pFClass;
        }


        /// <summary>
        /// 根据一个模板要素类来创建相同结构的新要素类的字段结构
        /// </summary>
        /// <param name="pFClassTempl">模板要素类</param>
        /// <param name="sqlSyn">关键字接口</param>
        /// <returns>代表字段结构的对象</returns>
        private static IFields createFieldsFromTempl(ESRI.ArcGIS.Geodatabase.IFeatureClass pFClassTempl, ESRI.ArcGIS.Geodatabase.ISQLSyntax sqlSyn)
        {
            //生成字段结构
            int iFldCount = pFClassTempl.Fields.FieldCount;

            // The result always starts with an OBJECTID field and ends with one geometry field;
            // between them come the template's fields that MapHelper.IsSysField does not flag, in
            // template order.
            IFieldsEdit pFldsEdit = new FieldsClass();
            pFldsEdit.AddField(createOIDField(""));

            ESRI.ArcGIS.Geodatabase.IField pField;
            ESRI.ArcGIS.Geodatabase.IFieldEdit2 pMyFld;
            string sFldName, sTmp;
            IEnumBSTR iEnumBSTR = null;
            // The keyword list is read once here and rewound for every field below.
            if (sqlSyn != null)
            {
                iEnumBSTR = sqlSyn.GetKeywords();
            }

            for (int i = 0; i < iFldCount; i++)
            {
                pField = pFClassTempl.Fields.get_Field(i);
                if (MapHelper.IsSysField(pField,pFClassTempl))
                    continue;

                // Each kept field is rebuilt, carrying over alias, editability, nullability, type,
                // precision, length and scale; no other field property is set here.
                pMyFld = new FieldClass();
                pMyFld.AliasName = pField.AliasName;
                pMyFld.Editable = pField.Editable;
                pMyFld.IsNullable = pField.IsNullable;

                sFldName = pField.Name;
                if (iEnumBSTR != null)
                {
                    // Enumeration stops at the first null or empty keyword. A case-insensitive
                    // match appends "_T" and the template field index, so a field named LEVEL at
                    // index 5 becomes LEVEL_T5 if LEVEL is in the list. The new name is not
                    // checked again against the keywords or other field names.
                    iEnumBSTR.Reset();
                    sTmp = iEnumBSTR.Next();
                    while (!string.IsNullOrEmpty(sTmp))
                    {
                        if (string.Compare(sTmp, sFldName, true) == 0)
                        {
                            sFldName = string.Format("{0}_T{1}", sFldName, i);
                            break;
                        }

                        sTmp = iEnumBSTR.Next();
                    }
                }

                pMyFld.Name = sFldName;

                pMyFld.Type = pField.Type;
                pMyFld.Precision = pField.Precision;
                pMyFld.Length = pField.Length;
                pMyFld.Scale = pField.Scale;

                pFldsEdit.AddField(pMyFld);
            }

            //添加图形字段
            // It keeps the template's shape field name and its Z and M awareness.
            pField = pFClassTempl.Fields.get_Field(pFClassTempl.FindField(pFClassTempl.ShapeFieldName));
            // Grid settings and the average point count come from createShapeField's fixed values,
            // not from the template.
            pMyFld = (IFieldEdit2)createShapeField(((IGeoDataset)pFClassTempl).SpatialReference, pFClassTempl.ShapeType);
            pMyFld.Name = pField.Name;
            IGeometryDefEdit pGeoDef = (IGeometryDefEdit)pMyFld.GeometryDef;
            pGeoDef.HasZ = pField.GeometryDef.HasZ;
            pGeoDef.HasM = pField.GeometryDef.HasM;
            pFldsEdit.AddField(pMyFld);

            return pFldsEdit;
        }


        /// <summary>
        /// 创建数据集;数据集的空间参考不可以为空
        /// </summary>
        /// <param name="pTargWs"></param>
        /// <param name="srDatasetName"></param>
        /// <param name="sr"></param>
        /// <returns></returns>
        public static IFeatureDataset CreateFeatureDataset(ESRI.ArcGIS.Geodatabase.IWorkspace pTargWs, string srDatasetName,
            ESRI.ArcGIS.Geometry.ISpatialReference sr)
        {
            // A null workspace, empty name or null spatial reference gives null.
            if (pTargWs == null || string.IsNullOrEmpty(srDatasetName) || sr == null)
                return null;

            IFeatureDataset pFDs = null;
            IWorkspace2 wk2 = (IWorkspace2)pTargWs;

            // An existing dataset of that name is opened and returned as is, so sr is ignored for
            // it; only a newly created dataset takes sr.
            if (wk2.get_NameExists(esriDatasetType.esriDTFeatureDataset, srDatasetName))
                pFDs = ((IFeatureWorkspace)pTargWs).OpenFeatureDataset(srDatasetName);
            else
                pFDs = ((IFeatureWorkspace)pTargWs).CreateFeatureDataset(srDatasetName, sr);

            return pFDs;
        }

        /// <summary>
        ///  创建属性表
        /// </summary>
        /// <param name="wk"></param>
        /// <param name="tableName"></param>
        /// <param name="tableTemp"></param>
        /// <returns></returns>
        public static ITable createTable(ESRI.ArcGIS.Geodatabase.IWorkspace wk, string tableName,  ESRI.ArcGIS.Geodatabase.ITable tableTemp)
        {
            // The template's Fields collection goes straight to CreateTable, so the new table gets
            // the same field list. No argument is null-checked, and the table has no CLSID,
            // extension CLSID or configuration keyword.
            IFields oldFields = tableTemp.Fields;

            IFeatureWorkspace fwk = wk as IFeatureWorkspace;
            ITable tdb = fwk.CreateTable(tableName, oldFields,
                    null, null, null);
            RegisterVersion(tdb as IDataset);
            return tdb;
        }
        /// <summary>
        /// 创建属性表
        /// </summary>
        /// <param name="wk"></param>
        /// <param name="fldList"></param>
        /// <returns></returns>
        public static ITable createTable(IWorkspace wk, string tableName, ESRI.ArcGIS.Geodatabase.IFieldEdit2[] fldList)
        {
            // Unlike createFeatureClass, no OBJECTID field is added: the table gets exactly the
            // fields in fldList, or none when it is null.
            IFields fields = new FieldsClass();
            IFieldsEdit fldEd = fields as IFieldsEdit;
            // 字段列表
            if (fldList != null)
            {
                foreach (ESRI.ArcGIS.Geodatabase.IFieldEdit2 fld in fldList)
                    fldEd.AddField(fld);
            }
            IFeatureWorkspace fwk = wk as IFeatureWorkspace;
            {
                // wk must be a feature workspace, and the new table is registered as versioned
                // when possible.
                ITable tdb = fwk.CreateTable(tableName, fields, null, null, null);
                RegisterVersion(tdb as IDataset);
                return tdb;
            }
        }

        /// <summary>
        /// 创建影像编目集
        /// </summary>
        /// <param name="sRCName"></param>
        /// <param name="fldList"></param>
        /// <returns></returns>
        public IRasterCatalog createRasterCatalog(string sRCName, ESRI.ArcGIS.Geometry.esriGeometryType geoType, 
            ESRI.ArcGIS.Geodatabase.IFieldEdit2[] fldList)
        {
            // Field order is OBJECTID, Shape with the instance spatial reference, Raster with the
            // same reference, then fldList.
            IFields fields = new FieldsClass();
            IFieldsEdit fldEd = fields as IFieldsEdit;
            fldEd.AddField(createOIDField("OBJECTID"));
            fldEd.AddField(createShapeField(sr, geoType));
            fldEd.AddField(createRasterField("", sr));

            // 字段列表
            if (fldList != null)
            {
                foreach (ESRI.ArcGIS.Geodatabase.IFieldEdit2 fld in fldList)
                    fldEd.AddField(fld);
            }

            IRasterWorkspaceEx rws = wk as IRasterWorkspaceEx;
            // The names "Shape" and "Raster" must match those that createShapeField always sets
            // and createRasterField sets for an empty name. The catalog uses the DEFAULTS
            // configuration keyword, needs wk to be a raster workspace, and is not registered as
            // versioned.
            return rws.CreateRasterCatalog(sRCName, fields, "Shape", "Raster", "DEFAULTS");
        }

        /// <summary>
        /// 创建字段：标识符
        /// </summary>
        /// <returns></returns>
        public static IField createOIDField(string OIDFldName)
        {
            ESRI.ArcGIS.Geodatabase.IFieldEdit2 fldOID = new FieldClass();

            // A null or empty name gives OBJECTID, which createFieldsFromTempl relies on by
            // passing an empty string.
            if (string.IsNullOrEmpty(OIDFldName))
            {
                fldOID.Name = "OBJECTID";
            }
            else
            {
                fldOID.Name = OIDFldName;
            }
            fldOID.Type = esriFieldType.esriFieldTypeOID;

            return fldOID;
        }

        /// <summary>
        /// 创建字段：栅格存储字段
        /// </summary>
        /// <returns></returns>
        public static IField createRasterField(string sRasterFldName, ISpatialReference pSpatialRef)
        {
            ESRI.ArcGIS.Geodatabase.IFieldEdit2 fldRaster = new FieldClass();

            fldRaster.AliasName = "图片内容";
            fldRaster.Editable = true;
            fldRaster.IsNullable = true;
            // A null or empty name gives Raster, the name createRasterCatalog passes as the raster
            // field.
            if (string.IsNullOrEmpty(sRasterFldName))
            {
                fldRaster.Name = "Raster";
            }
            else
            {
                fldRaster.Name = sRasterFldName;
            }
            fldRaster.Type = esriFieldType.esriFieldTypeRaster;

            // The raster definition is managed and falls back to the unknown coordinate system
            // when no spatial reference is given.
            IRasterDef rd = new RasterDefClass();
            rd.Description = "";
            rd.IsManaged = true;
            if (pSpatialRef == null)
            {
                pSpatialRef = CreateUnknownCoorSys();
            }
            rd.SpatialReference = pSpatialRef;
            fldRaster.RasterDef = rd;

            return fldRaster;
        }

        /// <summary>
        /// 创建字段：几何型字段
        /// </summary>
        /// <returns></returns>
        public static IField createShapeField(ISpatialReference pSpatialRef, esriGeometryType geoType)
        {
            ESRI.ArcGIS.Geodatabase.IFieldEdit2 fldShape = new FieldClass();

            fldShape.AliasName = "要素内容";
            fldShape.Editable = true;
            fldShape.IsNullable = true;
            // The name is always Shape, so createFieldsFromTempl renames the returned field
            // afterwards.
            fldShape.Name = "Shape";
            fldShape.Type = esriFieldType.esriFieldTypeGeometry;

            IGeometryDefEdit geoDefEd;

            geoDefEd = new GeometryDefClass();
            // The geometry definition uses fixed values: four average points, one spatial grid of
            // size 1000, and no Z or M; createFieldsFromTempl later copies Z and M awareness from
            // its template.
            geoDefEd.AvgNumPoints = 4;
            geoDefEd.GeometryType = geoType;
            geoDefEd.GridCount = 1;
            geoDefEd.set_GridSize(0, 1000);
            geoDefEd.HasM = false;
            geoDefEd.HasZ = false;

            if (pSpatialRef == null)
            {
                pSpatialRef = CreateUnknownCoorSys();
            }
            geoDefEd.SpatialReference = pSpatialRef;
            fldShape.GeometryDef = geoDefEd;

            return fldShape;
        }
    }
}

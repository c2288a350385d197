/*
 * Loads map frames from an mxd file, rebuilds their layers against project data and puts the
 * result on a map control. It also offers static helpers for building, sorting and finding layers.
 * A caller sets MxdPathFile, optionally seeding that file from a template with CopyFromTempl, then
 * calls ActiveMap. ActiveMap reads and caches the maps on first use, rebinds the main layers to
 * the main workspace, filters a second copy down to XW data layers, and swaps the result into the
 * control. Save and SaveToMxd write the control's contents back to an mxd. The static members take
 * their map or group as an argument and don't touch instance state.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using System.Runtime.InteropServices;

namespace MelreRia.CommModule
{
    /*
     * 功能说明：
     * 1、构建模板mxd
     * 2、根据工程路径构建不同的mxd
     * 
     */

    public class MxdMapLayer
    {
        #region 常量定义

        /// <summary>
        /// Type folder names are compared against the third segment of an upper-cased workspace
        /// path. ZK is also the fallback type for invalid layers whose path doesn't fit the
        /// C:\LMSDBMS\ layout, and XW is the type ActiveMap keeps and the group name loadDataLayer
        /// looks for.
        /// </summary>
        const string DataType_ZK = "ZK";
        const string DataType_BW = "BW";
        const string DataType_XW = "XW";
        const string DataType_BF = "BF";
        const string DataType_XF = "XF";        

        #endregion


        /// <summary>
        /// The constructor creates a MapControlClass when none is passed, so this is not null after
        /// construction.
        /// </summary>
        private IMapControl2 m_pMapCtrl;

        /// <summary>
        /// Maps read from m_sMxdFile. They are cached on the first GetMap call and dropped whenever
        /// MxdPathFile is set, so the next call rereads the file.
        /// </summary>
        private IArray m_maps;

        /// <summary>
        /// Full path of the project mxd. Empty means no file is set, which makes CopyFromTempl
        /// return false and Save return false.
        /// </summary>
        private string m_sMxdFile = string.Empty;


        /// <summary>
        /// Passing null makes the instance create its own control, so ReadMxMaps and saving still
        /// have one to work with.
        /// </summary>
        public MxdMapLayer(IMapControl2 pMapCtrl)
        {
            if (pMapCtrl == null)
            {
                m_pMapCtrl = new MapControlClass();
            }
            else
            {
                m_pMapCtrl = pMapCtrl;
            }
        }

        /// <summary>
        /// 指定用于显示地图内容的Mxd文件
        /// </summary>
        public string MxdPathFile
        {
            get
            {
                return m_sMxdFile;
            }
            set
            {
                // The cache is dropped even when the same path is assigned again, so assigning
                // forces a reread on the next GetMap.
                m_maps = null;

                if (!string.IsNullOrEmpty(value))
                {
                    // Relative paths are resolved against the current working directory at set
                    // time, so later directory changes don't move the target.
                    m_sMxdFile = Path.GetFullPath(value);
                }
                else
                {
                    m_sMxdFile = string.Empty;
                }
            }
        }

        // 复制模板文件 
        public bool CopyFromTempl(string sMxtPathFile)
        {
            // Returns false without touching disk when no project path is set or the template file
            // doesn't exist.
            if (string.IsNullOrEmpty(m_sMxdFile) || !File.Exists(sMxtPathFile))
            {
                return false;
            }

            //要是存在工程文件
            if (File.Exists(m_sMxdFile))
            {
                File.Delete(m_sMxdFile);
            }

            File.Copy(sMxtPathFile, m_sMxdFile, true);
            // File.Copy carries over the template's attributes, so a read-only template would give
            // a read-only project file. Resetting to Normal keeps the copy writable for later
            // saves.
            File.SetAttributes(m_sMxdFile, FileAttributes.Normal);

            return true;
        }

        /// <summary>
        /// Returns the map at iIndex, or null for an index outside 0..Count-1. For example, with a
        /// file holding 2 maps, index 2 gives null. With bCopy the caller gets a deep copy, so
        /// changes to it don't reach the cached map.
        /// </summary>
        public IMap GetMap(int iIndex, bool bCopy)
        {//第几号地图
            if (m_maps == null)
            {//加载地图
                // Reads every map frame of the file once, with Type.Missing for the optional
                // password. Later calls reuse m_maps until MxdPathFile is set again.
                m_maps = m_pMapCtrl.ReadMxMaps(m_sMxdFile, Type.Missing);
            }

            //若索引错误
            if (iIndex < 0 || iIndex >= m_maps.Count)
            {
                return null;
            }

            if (bCopy)
            {
                IObjectCopy objCopy = new ObjectCopyClass();
                // The copy is made from the cached element each time, so repeated calls give
                // separate objects.
                return objCopy.Copy(m_maps.get_Element(iIndex)) as IMap;
            }
            return m_maps.get_Element(iIndex) as IMap;
        }

        /// <summary>
        /// iIndex must be in range: GetMap returns null otherwise, and the calls below dereference
        /// the result. The shown map keeps the main layers, and data layers are merged in from a
        /// second copy.
        /// </summary>
        public void ActiveMap(int iIndex)
        {
            //取地图
            IMap pShowMap = GetMap(iIndex, true);
            // A second, separate copy is needed because FormatDataLayer deletes and clears layers
            // of the map it is given. Formatting pShowMap itself would strip the main layers.
            IMap pMap = GetMap(iIndex, true);

            loadMainLayer(pShowMap);

            // Only XW is requested, so FormatDataLayer works with a one-element type array.
            FormatDataLayer(pMap, DataType_XW);

            // Skipped when formatting left the map empty, for example when no layer's workspace
            // path lies under an XW type folder.
            if (pMap.LayerCount > 0)
            {
                loadDataLayer(pShowMap, pMap);
            }

            //获取当前地图 
            IMap pMapOld = m_pMapCtrl.Map;

            //加载新的地图
            m_pMapCtrl.Map = pShowMap;

            //销毁原来的mxd
            if (pMapOld != null)
            {
                // The previous map's wrapper is released right away, after the control already
                // holds the new map.
                if (Marshal.IsComObject(pMapOld)) Marshal.ReleaseComObject(pMapOld);
            }
        }

        public void ApplayLayer(int iIndex)
        {
        }

        /// <summary>
        /// 加载成果文件夹的数据
        /// </summary>
        /// <param name="pShowMap"></param>
        private void loadDataLayer(IMap pShowMap, IMap pMap)
        {
            #region 先获取工作空间

            IWorkspace pWorkspace = null;

            #endregion

            IObjectCopy pCopyer = new ObjectCopyClass();
            ILayer pLayr;
            ILayer pDataLayer = null;

            int iCount = pMap.LayerCount;
            // Only the first top-level group named XW is used; any other top-level layers of pMap
            // are ignored.
            for (int i = 0; i < iCount; i++)
            {
                pLayr = pMap.get_Layer(i);
                if (pLayr is IGroupLayer && pLayr.Name == DataType_XW) //数据
                {
                    pDataLayer = pLayr;
                    break;
                }
            }

            //定义数据          

            if (pDataLayer != null)
            {
                // A copy of the group is pruned and added, so the group inside pMap is left as it
                // was.
                ICompositeLayer pCopyClone = pCopyer.Copy(pDataLayer) as ICompositeLayer;
                bool bDelete;
                for (int i = 0; i < pCopyClone.Count; i++)
                {
                    pLayr = pCopyClone.get_Layer(i);//创建数据

                    bDelete = loadDataLayer(pLayr, pWorkspace);
                    // After a delete, the next child shifts into slot i, so i is stepped back to
                    // revisit that slot. A child is dropped when its data couldn't be bound or the
                    // layer reports itself invalid.
                    if (bDelete || !pLayr.Valid) //无效Layer
                    {//删除
                        (pCopyClone as IGroupLayer).Delete(pLayr); i--;
                    }
                }
                // The pruned group is added even when every child was deleted.
                pShowMap.AddLayer(pCopyClone as ILayer);
            }

            pDataLayer = null;
        }

        /// <summary>返回是否创建 </summary>
        private bool loadDataLayer(ILayer pLayer, IWorkspace pDataWork)
        {
            if (pLayer is IGroupLayer)
            {
                ICompositeLayer pGroupLayer = pLayer as ICompositeLayer;
                bool bDelete;

                for (int i = 0; i < pGroupLayer.Count; i++)
                {
                    ILayer pChildLayer = pGroupLayer.get_Layer(i);
                    bDelete = loadDataLayer(pChildLayer, pDataWork);
                    if (bDelete || !pChildLayer.Valid)
                    {//删除
                        (pGroupLayer as IGroupLayer).Delete(pChildLayer); i--;
                    }
                }
                return false;
            }

            bool bNotLoaded = true;

            #region 尝试创建数据

            IDataLayer pDtLayer = pLayer as IDataLayer;
            // Only the dataset name from the saved source is reused; the workspace it came from is
            // replaced by pDataWork.
            IDatasetName pDtName = pDtLayer.DataSourceName as IDatasetName;

            IWorkspace2 pMWorkspace = pDataWork as IWorkspace2;

            if (pLayer is IRasterLayer)
            {//栅格数据据
                // Each branch checks the name under the dataset type matching the layer kind. A
                // raster layer is therefore not bound to a feature class that happens to share its
                // name.
                if (pMWorkspace.get_NameExists(esriDatasetType.esriDTRasterDataset, pDtName.Name))
                {
                    IRasterLayer pRasterLayer = pLayer as IRasterLayer;
                    IRasterWorkspaceEx pWorkspace = pDataWork as IRasterWorkspaceEx;
                    IRasterDataset pRasterDt = pWorkspace.OpenRasterDataset(pDtName.Name);

                    pRasterLayer.CreateFromDataset(pRasterDt);
                    bNotLoaded = false;
                }
            }
            else if (pLayer is IGdbRasterCatalogLayer)
            {
                if (pMWorkspace.get_NameExists(esriDatasetType.esriDTRasterCatalog, pDtName.Name))
                {//栅格数据据
                    IGdbRasterCatalogLayer pRasterLayer = pLayer as IGdbRasterCatalogLayer;
                    IRasterWorkspaceEx pWorkspace = pDataWork as IRasterWorkspaceEx;

                    IRasterCatalog pRasterDt = pWorkspace.OpenRasterCatalog(pDtName.Name);
                    pRasterLayer.Setup(pRasterDt as ITable);//这里不需要Dataset对象

                    bNotLoaded = false;
                }
            }
            else if (pLayer is IFeatureLayer) //矢量数据
            {
                if (pMWorkspace.get_NameExists(esriDatasetType.esriDTFeatureClass, pDtName.Name))
                {//
                    IFeatureLayer pFeatureLayer = (pLayer as IFeatureLayer);
                    IFeatureWorkspace pWorkspace = pDataWork as IFeatureWorkspace;
                    IFeatureClass pFeaClass = pWorkspace.OpenFeatureClass(pDtName.Name);

                    pFeatureLayer.FeatureClass = pFeaClass;                    
                    bNotLoaded = false;
                }
            }

            #endregion

            // True also for data layers that are none of the three handled kinds, so those are
            // deleted by the caller.
            return bNotLoaded;
        }

        /// <summary>
        /// 格式化工程目录数据图层
        /// </summary>
        /// <param name="pMap"></param>
        /// <param name="sDirectorys">目录</param>
        private void FormatDataLayer(IMap pMap, string sTypes)
        {
            pMap.SpatialReferenceLocked = false;
            // The lock is cleared first so the map accepts the new, unknown coordinate system.
            pMap.SpatialReference = new UnknownCoordinateSystemClass();

            // For example, "xw;bf" gives ["XW","BF"], matching the upper-cased path segments that
            // PrevProcDataLayer compares.
            string[] saType = sTypes.ToUpper().Split(';');

            //建立数据
            Dictionary<string, List<ILayer>> dicDataLayer = new Dictionary<string, List<ILayer>>();

            ILayer pLayer;
            bool bDelete;
            // Walks backwards so deleting a layer doesn't shift the ones still to be visited.
            for (int i = pMap.LayerCount - 1; i >= 0; i--)
            {//先淘洗一下数据图层
                pLayer = pMap.get_Layer(i);
                bDelete = PrevProcDataLayer(pLayer, saType, dicDataLayer);

                // Groups left empty by their own recursive pruning are removed as well.
                if (bDelete || ((pLayer is IGroupLayer) && (pLayer as ICompositeLayer).Count == 0))//无效Layer
                {//删除
                    pMap.DeleteLayer(pLayer); //删除无效的
                }
            }

            // When no layer of a requested type was found, the map is emptied and no groups are
            // created.
            if (dicDataLayer.Count == 0)
            {
                if (pMap.LayerCount != 0)
                {
                    pMap.ClearLayers();
                }
                return;
            }

            //根据类型建立分组
            IGroupLayer[] saGroupLayer = new IGroupLayer[saType.Length];

            for (int i = 0; i < saType.Length; i++)
            {
                saGroupLayer[i] = new GroupLayerClass();
                saGroupLayer[i].Visible = true;
                saGroupLayer[i].Name = saType[i];

                //重循环压入！！
                for (int iCount = pMap.LayerCount - 1; iCount >= 0; iCount--)
                {
                    MoveToGroup(pMap.get_Layer(iCount), saType[i], dicDataLayer, saGroupLayer[i]);
                }
            }

            //清空
            pMap.ClearLayers();

            //根据组织进行压入
            foreach (IGroupLayer pGroup in saGroupLayer)
            {
                // Empty type groups are not added, so the map may end with fewer groups than
                // types.
                if ((pGroup as ICompositeLayer).Count > 0)
                {//
                    pMap.AddLayer(pGroup as ILayer);
                }
            }
        }

        /// <summary>
        /// 将Layer移入类型组中，递归压入
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="sType"></param>
        /// <param name="dicDataLayer"></param>
        /// <param name="pGroupLayer"></param>
        private void MoveToGroup(ILayer pLayer, string sType, Dictionary<string, List<ILayer>> dicDataLayer, IGroupLayer pGroupLayer)
        {
        }

        /// <summary>  预处理数据图层，添加数据到dicDataLayer(KEY为数据类型) </summary>
        /// <returns> 返回是否移动Layer</returns>
        private bool PrevProcDataLayer(ILayer pLayer, string[] saType, Dictionary<string, List<ILayer>> dicDataLayer)
        {
            if (pLayer is IGroupLayer)
            {
                ICompositeLayer pCrLayer = pLayer as ICompositeLayer;
                int iCount = pCrLayer.Count;

                bool bDelete;
                // Backwards, so a delete doesn't shift children still to be checked.
                for (int i = iCount - 1; i >= 0; i--)
                {
                    ILayer pChildLayer = pCrLayer.get_Layer(i);

                    bDelete = PrevProcDataLayer(pChildLayer, saType, dicDataLayer);
                    if (bDelete || (pChildLayer is IGroupLayer) && ((pChildLayer as ICompositeLayer).Count == 0))
                    {
                        (pCrLayer as IGroupLayer).Delete(pChildLayer);
                    }
                }

                return false;
            }

            IDataLayer pDtLayer = pLayer as IDataLayer;
            if (pDtLayer == null)
            {
                return true;  //表示移动
            }

            IDatasetName pDtName = pDtLayer.DataSourceName as IDatasetName;

            IWorkspaceName pWkName = pDtName.WorkspaceName;
            if (pWkName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                return true; //不认识的数据类型，移动到一边
            }

            // Upper-casing makes the prefix test case-insensitive. For example, "c:\lmsdbms\xw\p1"
            // gives ["C:","LMSDBMS","XW","P1"], which has 4 parts with type XW.
            // "C:\LMSDBMS\XW\P1\SUB" gives 5 parts and is removed, as is any path with a trailing
            // backslash.
            string sWkPath = pWkName.PathName.ToUpper();
            string[] saPath = sWkPath.Split('\\');

            if (saPath.Length != 4 || !sWkPath.StartsWith(@"C:\LMSDBMS\"))//目录格式
            {
                return true; //不认识的数据类型，移动到一边
            }

            //是属于源数据类型，才加入数据到dicDataLayer
            if (Utility.ArrayFindItem(saType, saPath[2], false) >= 0)
            {//判断是否存在，存在存入列表中
                List<ILayer> pLayerList;
                // Keys come from the upper-cased path, so each distinct type gets one list, and
                // layers from the same type share it.
                if (dicDataLayer.ContainsKey(saPath[2]))
                {
                    pLayerList = dicDataLayer[saPath[2]];
                }
                else
                {//先增加
                    pLayerList = new List<ILayer>();
                    dicDataLayer.Add(saPath[2], pLayerList);
                }

                pLayerList.Add(pLayer);
                return false;
            }

            return true;
        }

        /// <summary>加载主图</summary>
        private void loadMainLayer(IMap pMap)
        {
            ISpatialReference pSr = null;

            ILayer pLayer;
            bool bDelete;
            // LayerCount is reread every pass, and i is stepped back after a delete, so the
            // following layer isn't skipped.
            for (int i = 0; i < pMap.LayerCount; i++)
            {
                pLayer = pMap.get_Layer(i);

                bDelete = loadMainLayer(pLayer, ref pSr);

                if (bDelete || !pLayer.Valid)  //无效数据
                {
                    pMap.DeleteLayer(pLayer); i--; //删除无效的
                }
            }

            if (pSr != null)
            {//
                pMap.SpatialReferenceLocked = false;
                // A clone is assigned, so the map doesn't hold the dataset's own spatial reference
                // object.
                pMap.SpatialReference = (pSr as IClone).Clone() as ISpatialReference;
            }
        }

        ///<summary> 加载主图，改正保存路径</summary>
        private bool loadMainLayer(ILayer pLayer, ref ISpatialReference sr)
        {
            if (pLayer is IGroupLayer) //图层组
            {
                ICompositeLayer pGroupLayer = pLayer as ICompositeLayer;

                bool bDelete;

                for (int i = 0; i < pGroupLayer.Count; i++)
                {
                    ILayer pChildLayer = pGroupLayer.get_Layer(i);
                    bDelete = loadMainLayer(pChildLayer, ref sr);//调用子图层

                    if (bDelete || !pChildLayer.Valid)  //无效数据
                    {//删除
                        (pGroupLayer as IGroupLayer).Delete(pChildLayer); i--;
                    }
                }
                return false;
            }

            IDataLayer pDtLayer = pLayer as IDataLayer;
            if (pDtLayer == null)
            {
                return false;
            }

            IDatasetName pDtName = pDtLayer.DataSourceName as IDatasetName;

            IWorkspaceName pWkName = pDtName.WorkspaceName;
            if (pWkName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {//远程获取数据
                return false;
            }

            //数据路径格式须为C:\LMSDBMS\类型\名称
            string sWkPath = pWkName.PathName.ToUpper();
            string[] saPath = sWkPath.Split('\\');

            // For example, a layer at C:\LMSDBMS\BW\P1 gets type BW and is deleted. An invalid
            // layer at D:\DATA\X falls back to ZK and is retried in the main workspace.
            string sType = DataType_ZK;
            if (saPath.Length == 4 && sWkPath.StartsWith(@"C:\LMSDBMS\"))
            {
                sType = saPath[2];
            }
            else if (pLayer.Valid)
            {
                return false;
            }   

            #region 尝试创建数据

            bool bNotLoaded = true;

            if (sType == DataType_ZK)
            {
                IWorkspace2 pWorkspace1 = MapHelper.MainWorkspace as IWorkspace2;

                if (pLayer is IRasterLayer)
                {//栅格数据据
                    if (pWorkspace1.get_NameExists(esriDatasetType.esriDTRasterDataset, pDtName.Name))
                    {
                        IRasterLayer pRasterLayer = pLayer as IRasterLayer;
                        IRasterWorkspaceEx pWorkspace = MapHelper.MainWorkspace as IRasterWorkspaceEx;

                        IRasterDataset pRasterDt = pWorkspace.OpenRasterDataset(pDtName.Name);
                        pRasterLayer.CreateFromDataset(pRasterDt);

                        //压入坐标系统
                        if (sr == null && pRasterDt is IGeoDataset)
                        {
                            sr = (pRasterDt as IGeoDataset).SpatialReference;
                        }
                        bNotLoaded = false;
                    }
                }
                else if (pLayer is IGdbRasterCatalogLayer)
                {
                    if (pWorkspace1.get_NameExists(esriDatasetType.esriDTRasterCatalog, pDtName.Name))
                    {//栅格数据据
                        IGdbRasterCatalogLayer pRasterLayer = pLayer as IGdbRasterCatalogLayer;
                        IRasterWorkspaceEx pWorkspace = MapHelper.MainWorkspace as IRasterWorkspaceEx;

                        IRasterCatalog pRasterDt = pWorkspace.OpenRasterCatalog(pDtName.Name);
                        pRasterLayer.Setup(pRasterDt as ITable);//这里不需要Dataset对象

                        //压入坐标系统
                        if (sr == null && pRasterDt is IGeoDataset)
                        {
                            sr = (pRasterDt as IGeoDataset).SpatialReference;
                        }
                        bNotLoaded = false;
                    }
                }
                else if ((pLayer as IFeatureLayer) != null) //矢量数据
                {
                    if (pWorkspace1.get_NameExists(esriDatasetType.esriDTFeatureClass, pDtName.Name))
                    {                    
                        IFeatureLayer pFeatureLayer = (pLayer as IFeatureLayer);
                        IFeatureWorkspace pWorkspace = MapHelper.MainWorkspace as IFeatureWorkspace;
                        IFeatureClass pFeaClass = pWorkspace.OpenFeatureClass(pDtName.Name);

                        pFeatureLayer.FeatureClass = pFeaClass;

                        //压入坐标系统
                        if (sr == null && pFeaClass is IGeoDataset)
                        {
                            sr = (pFeaClass as IGeoDataset).SpatialReference;
                        }
                        bNotLoaded = false;
                    }
                }
            }

            #endregion
            return bNotLoaded;
        }

        /// <summary>
        /// 保存Mxd[通过模板]
        /// </summary>
        public bool Save()
        {
            return SaveToMxd(m_pMapCtrl, m_sMxdFile);
        }

        public bool SaveToMxd(string fileName)
        {
            // A null or empty name falls back to the project path set through MxdPathFile.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = m_sMxdFile;
            }
            return SaveToMxd(m_pMapCtrl, fileName);
        }

        /// <summary>保存地图到Mxd[通过模板]</summary>
        public static bool SaveToMxd(IMapControl2 pMapCtrl, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            IMapDocument pMapDoc = new MapDocumentClass();
            try
            {
                pMapDoc.New(fileName);

                pMapDoc.ReplaceContents(pMapCtrl as IMxdContents);
                pMapDoc.Save(true, true);

                return true;
            }
            catch (Exception)
            {                
                // Any exception from these calls is reported as false instead of being thrown.
                return false;
            }
            finally
            {
                // The document is closed on success and on failure alike.
                pMapDoc.Close();
            }
        }
     

        /// <summary>获取数据集的子图层</summary>
        public static bool LoadSubLayer(IGroupLayer pParentLayer, IDataset pDataset, string sMathPrefix, string sMatchSuffix)
        {
            if (pDataset == null || pParentLayer == null || !(pDataset is IFeatureDataset))
            {
                return false;
            }

            // Null affixes become empty strings. Every name starts and ends with the empty string,
            // so passing nulls loads every member.
            if (sMathPrefix == null)
            {
                sMathPrefix = string.Empty;
            }

            if (sMatchSuffix == null)
            {
                sMatchSuffix = string.Empty;
            }

            IEnumDataset pDtEnum = pDataset.Subsets;
            IDataset pDt;
            while ((pDt = pDtEnum.Next()) != null)
            {//根据数据库中的说明载入数据
                ILayer pLayer;
                string sName = MapHelper.NameNoPrefix(pDt.BrowseName);
                if (sName.StartsWith(sMathPrefix, StringComparison.OrdinalIgnoreCase) //前缀包含
                    && sName.EndsWith(sMatchSuffix, StringComparison.OrdinalIgnoreCase))   //后缀
                {
                    pLayer = LoadLayer(pDt);

                    // LoadLayer returns null for dataset types it doesn't handle, and those are
                    // skipped.
                    if (pLayer != null)
                    {
                        pParentLayer.Add(pLayer);
                    }
                }
            }

            // Sorting covers the whole group, including layers it held before this call.
            LayerSort(pParentLayer);

            return true;
        }

        /// <summary>
        /// Builds a hidden layer matching the dataset type: raster catalog, feature class,
        /// topology, feature dataset or raster dataset. Annotation feature classes get an
        /// annotation layer, a feature dataset gets a collapsed empty group, and any other type
        /// gives null. Names pass through MapHelper.NameNoPrefix.
        /// </summary>
        public static ILayer LoadLayer(IDataset pDataset)
        {
            ILayer pLayer = null;
            
            if (pDataset.Type == esriDatasetType.esriDTRasterCatalog)
            {//栅格数据类
                IGdbRasterCatalogLayer pGdbRasCatLayer = new GdbRasterCatalogLayerClass();
                pGdbRasCatLayer.Setup(pDataset as ITable);//这里不需要Dataset对象

                pLayer = pGdbRasCatLayer as ILayer;
                pLayer.Visible = false;

                // The catalog's alias is used when it exposes one as an object class; otherwise
                // the browse name is used.
                IObjectClass pObject = pDataset as IObjectClass;
                if (pObject != null)
                {
                    pLayer.Name = MapHelper.NameNoPrefix(pObject.AliasName);
                }
                else
                {
                    pLayer.Name = MapHelper.NameNoPrefix(pDataset.BrowseName);
                }
            }
            else if (pDataset.Type == esriDatasetType.esriDTFeatureClass)
            {//矢量类  
                IFeatureClass pFeaClass = pDataset as IFeatureClass;
                if (pFeaClass.FeatureType == esriFeatureType.esriFTAnnotation)
                {
                    IAnnotationLayerFactory pAntFactory = new FDOGraphicsLayerFactoryClass();
                    // The annotation layer is opened through the factory from the class's
                    // workspace, its feature dataset and the browse name, not by wrapping the
                    // class in a FeatureLayer.
                    IAnnotationLayer pAntLayer = pAntFactory.OpenAnnotationLayer(pDataset.Workspace as IFeatureWorkspace,
                        pFeaClass.FeatureDataset, pDataset.BrowseName);

                    pLayer = pAntLayer as ILayer;
                }
                else
                {
                    IFeatureLayer pFeaLayer = new FeatureLayerClass();
                    pFeaLayer.FeatureClass = pFeaClass;

                    pLayer = pFeaLayer;
                }

                // Set after both branches, so annotation layers are also named from the class
                // alias.
                pLayer.Name = MapHelper.NameNoPrefix(pFeaClass.AliasName);
                pLayer.Visible = false;
            }
            else if (pDataset.Type == esriDatasetType.esriDTTopology)
            {
                ITopologyLayer pTopoLayer = new TopologyLayerClass();
                pTopoLayer.Topology = pDataset as ITopology;

                pLayer = pTopoLayer as ILayer;
                pLayer.Name = MapHelper.NameNoPrefix(pDataset.BrowseName);
                pLayer.Visible = false;
            }
            else if (pDataset.Type == esriDatasetType.esriDTFeatureDataset)
            {
                // The group is returned without children; LoadSubLayer can fill it from the
                // dataset's members.
                IGroupLayer pGroupLayer = new GroupLayerClass();
                pGroupLayer.Expanded = false;
                pGroupLayer.Visible = false;
                pGroupLayer.Name = MapHelper.NameNoPrefix(pDataset.BrowseName);

                pLayer = pGroupLayer;
            }
            else if (pDataset.Type == esriDatasetType.esriDTRasterDataset)
            {
                IRasterLayer pRasterLayer = new RasterLayerClass();
                pRasterLayer.CreateFromDataset(pDataset as IRasterDataset);
                pRasterLayer.Visible = false;
                pRasterLayer.Name = MapHelper.NameNoPrefix(pDataset.BrowseName);                
                pLayer = pRasterLayer;
            }           

            return pLayer;
        }

        /// <summary>
        /// Layer排序
        /// 1、拓扑图层
        /// 2、矢量图层[Annotation、Point、Polyline、Polygon、NONE]
        /// 3、栅格图层
        /// </summary>
        public static void LayerSort(IGroupLayer pGroupLayer)
        {
            IArray pTopologyArray = new ArrayClass();
            IArray pAnnotationArray = new ArrayClass();
            IArray pPointArray = new ArrayClass();
            IArray pPolylineArray = new ArrayClass();
            IArray pPolygonArray = new ArrayClass();
            IArray pOtherArray = new ArrayClass();

            IFeatureLayer pFeaLayer;

            int i;
            ICompositeLayer pCompoLayer = pGroupLayer as ICompositeLayer;
            ILayer pLayer;
            for (i = 0; i < pCompoLayer.Count; i++)
            {
                pLayer = pCompoLayer.get_Layer(i);
                if (pLayer is ITopologyLayer)
                {
                    pTopologyArray.Add(pLayer);
                    continue;
                }

                if (pLayer is IFeatureLayer)
                {
                    pFeaLayer = pLayer as IFeatureLayer;

                    // Annotation is tested before shape type, so annotation classes sort ahead of
                    // every other feature layer whatever their geometry.
                    if (pFeaLayer.FeatureClass.FeatureType == esriFeatureType.esriFTAnnotation)
                    {
                        pAnnotationArray.Add(pFeaLayer);
                    }
                    else if (pFeaLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                    {
                        pPointArray.Add(pFeaLayer);
                    }
                    else if (pFeaLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        pPolylineArray.Add(pFeaLayer);
                    }
                    else if (pFeaLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        pPolygonArray.Add(pFeaLayer);
                    }
                    else //数据类型不知者
                    {
                        pOtherArray.Add(pFeaLayer); //其他数据图层，通常为数据图层
                    }
                }
                else //数据图层
                {//数据不知者
                    // Non-feature layers, such as rasters and groups, all go to the last bucket.
                    pOtherArray.Add(pLayer);
                }
            }

            //清空队列
            pGroupLayer.Clear();

            for (i = 0; i < pTopologyArray.Count; i++)
            {
                pLayer = pTopologyArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }

            for (i = 0; i < pAnnotationArray.Count; i++)
            {
                pLayer = pAnnotationArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }

            for (i = 0; i < pPointArray.Count; i++)
            {
                pLayer = pPointArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }

            for (i = 0; i < pPolylineArray.Count; i++)
            {
                pLayer = pPolylineArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }

            for (i = 0; i < pPolygonArray.Count; i++)
            {
                pLayer = pPolygonArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }

            for (i = 0; i < pOtherArray.Count; i++)
            {
                pLayer = pOtherArray.get_Element(i) as ILayer;
                pGroupLayer.Add(pLayer);
            }
        }
          
        /// <summary>
        /// 获取已打开的图层，为了避免重复图层，只面对矢量数据
        /// </summary>
        /// <param name="pDataset"></param>
        /// <param name="pParentLayer"></param>
        public static ILayer GetOpenLayer(ICompositeLayer pParentLayer, IDataset pDataset)
        {
            ILayer item;
            int iCount = pParentLayer.Count;

            ILayer pFindLayer = null;

            bool bIsFeatureDataset = pDataset is IFeatureDataset;
            string sName = MapHelper.NameNoPrefix(pDataset.BrowseName);

            for (int i = 0; i < iCount; i++)
            {
                item = pParentLayer.get_Layer(i);
                if (item is ICompositeLayer)
                {
                    if (bIsFeatureDataset &&
                        string.Compare(sName,item.Name,true)==0)
                    {//找到
                        return item;
                    }

                    // A composite whose name doesn't match is still searched inside, so nested
                    // groups are found.
                    pFindLayer = GetOpenLayer(item as ICompositeLayer, pDataset);
                    if (pFindLayer != null)
                    {
                        return pFindLayer;
                    }
                }
                else
                {
                    // For a feature dataset, leaf layers are never matched; only composites are.
                    if (!bIsFeatureDataset)
                    {
                        if (CMapLayers.IsAssocLayer(item, sName, pDataset.Workspace))
                        {//关联两个数据面
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>获取已打开的图层</summary>
        /// <param name="pDataset"></param>
        public static ILayer GetOpenLayer(IMap pMap, IDataset pDataset)
        {
            ILayer item;
            int iCount = pMap.LayerCount;

            ILayer pFindLayer = null;

            bool bIsFeatureDataset = pDataset is IFeatureDataset;
            string sName = MapHelper.NameNoPrefix(pDataset.BrowseName);

            for (int i = 0; i < iCount; i++)
            {
                item = pMap.get_Layer(i);
                if (item is ICompositeLayer)
                {
                    if (bIsFeatureDataset &&
                        string.Compare(sName, item.Name, true) == 0)
                    {//找到
                        return item;
                    }

                    pFindLayer = GetOpenLayer(item as ICompositeLayer, pDataset);
                    if (pFindLayer != null)
                    {
                        return pFindLayer;
                    }
                }
                else
                {
                    if (!bIsFeatureDataset)
                    {
                        if (CMapLayers.IsAssocLayer(item, sName, pDataset.Workspace))
                        {//关联两个数据面
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the composite that directly holds pLayer, which is pRoot itself when pLayer is a
        /// direct child. Matching is by object reference, searching depth-first. Returns null when
        /// pLayer isn't found.
        /// </summary>
        private static ILayer GetParentLayer(ICompositeLayer pRoot, ILayer pLayer)
        {
            int iCount = pRoot.Count;
            for (int i = 0; i < iCount; i++)
            {
                ILayer pTmpLayer = pRoot.get_Layer(i);
                if (object.ReferenceEquals(pTmpLayer, pLayer))
                {
                    return pRoot as ILayer;
                }

                if (pTmpLayer is ICompositeLayer)
                {
                    ICompositeLayer pCrLayer = pTmpLayer as ICompositeLayer;
                    pTmpLayer = GetParentLayer(pCrLayer, pLayer);
                    if(pTmpLayer != null)
                    {
                        return pTmpLayer;
                    }
                }
            }

            return null;
        }

        public static ILayer GetParentLayer(IMap pMap, ILayer pLayer)
        {
            int iCount = pMap.LayerCount;
            for (int i = 0; i < iCount; i++)
            {
                ILayer pTmpLayer = pMap.get_Layer(i);
                if (object.ReferenceEquals(pTmpLayer, pLayer))
                {
                    // A top-level layer has no parent group, so it gives null, the same result as
                    // a layer that isn't in the map.
                    return null; //不能移除主图
                }

                if (pTmpLayer is ICompositeLayer)
                {
                    ICompositeLayer pCrLayer = pTmpLayer as ICompositeLayer;
                    pTmpLayer = GetParentLayer(pCrLayer, pLayer);
                    if (pTmpLayer != null)
                    {
                        return pTmpLayer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when pLayer is a top-level layer or sits anywhere inside a composite. Matching is
        /// by reference, and the nested search reuses GetParentLayer.
        /// </summary>
        public static bool LayerInMap(IMap pMap, ILayer pLayer)
        {
            int iCount = pMap.LayerCount;
            for (int i = 0; i < iCount; i++)
            {
                ILayer pTmpLayer = pMap.get_Layer(i);
                if (object.ReferenceEquals(pTmpLayer, pLayer))
                {
                    return true;
                }

                if (pTmpLayer is ICompositeLayer)
                {
                    ICompositeLayer pCrLayer = pTmpLayer as ICompositeLayer;
                    pTmpLayer = GetParentLayer(pCrLayer, pLayer);
                    if (pTmpLayer != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


    }
}

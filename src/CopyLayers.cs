/*
 * Copies the layers of a source map, or of one chosen source group layer, into a group layer of a
 * target map, and points each copy at a dataset with a normalized name opened from a separate
 * workspace. Each constructor either reuses the target group layer found by its code or creates a
 * new one. useSrcGroupLayer, if called, narrows the source before start(). start() walks the
 * source recursively through copyLayer, adds the group to the map only when it is new, and then
 * sorts it. A dataset that cannot be opened drops its layer without an error.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 复制图层
    /// </summary>
    public class CopyLayers
    {
        /// <summary>
        /// One copier clones every source layer, so a copy keeps the source layer's settings and
        /// then gets its data source replaced.
        /// </summary>
        private IObjectCopy objCopy = new ObjectCopyClass();
        private IWorkspace m_workspace; // 数据源
        private IMap m_srcMap;  // 源地图
        private IMap m_dstMap;  // 目标地图
        private bool isNewGLayer;   // 目标组图层不存在
        private IGroupLayer m_dstGLayer;    // 目标组图层

        
        /// <summary>
        /// Keys are upper-cased names returned by MapHelper.NameNoPrefix, and every value is 0. The
        /// field stays null for a new group layer, which turns off the duplicate check in
        /// copyLayer.
        /// </summary>
        private IDictionary<string, int> loadedFTClass; // 已加载
        private string prefix;  // 图层前缀

        private IGroupLayer m_SrcGroupLayer = null; // 源组图层

        /// <param name="srcMap">源地图</param>
        /// <param name="dstMap">目标地图</param>
        /// <param name="name">组图层名</param>
        /// <param name="code">组图层标识码</param>
        /// <param name="prefix">图层前缀</param>
        /// <param name="lib">数据源</param>
        /// <param name="user">用户名</param>
        /// <param name="passwd">密码</param>
        public CopyLayers(IMap srcMap,IMap dstMap,string name,
            string code,string prefix,string lib,string user,string passwd)
        {
            m_srcMap = srcMap;
            m_dstMap = dstMap;

            // copyLayer opens every target dataset from this workspace, and it is also registered
            // with WorkspaceManage.
            m_workspace = WorkspaceManage.openWorkspace(lib, user, passwd);
            WorkspaceManage.addWorkspace(m_workspace);

            IDictionary<string, IGroupLayer> existLayers=MapHelper.getCurXianLayers(dstMap);
            // A null prefix becomes empty so the concatenation in copyLayer gives the bare name.
            if (string.IsNullOrEmpty(prefix))
                this.prefix = string.Empty;
            else
                this.prefix = prefix;
            loadedFTClass = null;
            // When a group layer with this code is already in the target map, it is reused and its
            // loaded datasets are recorded so they are not added twice.
            if (existLayers.ContainsKey(code))
            {
                m_dstGLayer = existLayers[code];
                loadedFTClass = new Dictionary<string, int>();
                getLoadedLayer(m_dstGLayer);
                isNewGLayer = false;
            }
            else
            {
                m_dstGLayer = new GroupLayerClass();
                m_dstGLayer.Name = name;
                // New groups and sub-groups take the target map's spatial reference.
                m_dstGLayer.SpatialReference = dstMap.SpatialReference;
                MapHelper.setGLayerCode(m_dstGLayer, code);
                isNewGLayer = true;
            }

        }

        public CopyLayers(IMap srcMap, IMap dstMap, string name,
            string code, string prefix, IWorkspace workspace)
        {            
            this.m_srcMap = srcMap;
            this.m_dstMap = dstMap;
            this.m_workspace = workspace;
            IDictionary<string, IGroupLayer> existLayers=MapHelper.getCurXianLayers(dstMap);
            // Unlike the other constructor, the prefix is passed through MetaData.FormatSJJMC
            // instead of a null check, and the caller supplies the workspace.
            this.prefix = MetaData.FormatSJJMC(prefix);
            loadedFTClass = null;
            if (existLayers.ContainsKey(code))
            {
                m_dstGLayer = existLayers[code];
                loadedFTClass = new Dictionary<string, int>();
                getLoadedLayer(m_dstGLayer);
                isNewGLayer = false;
            }
            else
            {
                m_dstGLayer = new GroupLayerClass();
                m_dstGLayer.Name = name;
                m_dstGLayer.SpatialReference = dstMap.SpatialReference;
                MapHelper.setGLayerCode(m_dstGLayer, code);
                isNewGLayer = true;
            }
        }

        /// <summary>
        /// 使用一个组图层下的所有图层
        /// </summary>
        /// <param name="gLayer">源组图层</param>
        public void useSrcGroupLayer(IGroupLayer gLayer)
        {
            // This takes effect only if it is called before start(); otherwise start() copies
            // every top-level layer of the source map.
            m_SrcGroupLayer = gLayer;
        }

        private string getFtClassName(string name)
        {
            return prefix + name;
        }

        public void start()
        {
            if (m_SrcGroupLayer == null)
            {
                for (int i = 0; i < m_srcMap.LayerCount; i++)
                {
                    copyLayer(m_srcMap.get_Layer(i), m_dstGLayer);
                }
            }
            else
            {
                ICompositeLayer laycol = (ICompositeLayer)m_SrcGroupLayer;
                for (int i = 0; i < laycol.Count; i++)
                {
                    copyLayer(laycol.get_Layer(i), m_dstGLayer);
                }
            }
            // A reused group is already in the target map, so it is added only when it was created
            // here.
            if (isNewGLayer)
                m_dstMap.AddLayer(m_dstGLayer);
            // Sorting happens once, after all copies are in place.
            MxdMapLayer.LayerSort(m_dstGLayer);
        }
        public IGroupLayer DstGLayer
        {
            get { return m_dstGLayer; }
        }

        /// <summary>
        /// This walks the layer tree. Feature, raster and raster catalog layers record their
        /// dataset name, group layers are descended into, and other layers are ignored. For
        /// example, a leaf whose stripped BrowseName is "roads" records the key "ROADS".
        /// </summary>
        private void getLoadedLayer(ILayer layer)
        {
            if (layer is IFeatureLayer || layer is IRasterLayer || layer is IRasterCatalog)
            {
                IDataset dataset = layer as IDataset;
                loadedFTClass[MapHelper.NameNoPrefix(dataset.BrowseName).ToUpper()] = 0;
                return;
            }
            if (layer is IGroupLayer)
            {
                ICompositeLayer compLayer = layer as ICompositeLayer;
                for (int i = 0; i < compLayer.Count; i++)
                {
                    getLoadedLayer(compLayer.get_Layer(i));
                }
            }
        }
        private void copyLayer(ILayer srcLayer, IGroupLayer dstGLayer)
        {
            // Group layers are rebuilt rather than cloned: a new group with the same name is
            // filled recursively and then added to its parent, so an empty source group still
            // gives an empty target group.
            if (srcLayer is IGroupLayer)
            {
                IGroupLayer dstSubGroupLayer = new GroupLayerClass();
                dstSubGroupLayer.Name = srcLayer.Name;
                dstSubGroupLayer.SpatialReference = m_dstMap.SpatialReference;
                ICompositeLayer laycol = srcLayer as ICompositeLayer;
                for (int i = 0; i < laycol.Count; i++)
                    copyLayer(laycol.get_Layer(i), dstSubGroupLayer);
                dstGLayer.Add(dstSubGroupLayer);
            }
            else if (srcLayer is IDataLayer)
            {
                // The name comes from the layer's data source, not from the layer's display name.
                IDatasetName dataname = (srcLayer as IDataLayer).DataSourceName as IDatasetName;
                // 获取标准化后的名称
                string fTName =this.prefix + MapHelper.NameNoPrefix(dataname.Name).ToUpper();
                if (loadedFTClass != null && loadedFTClass.ContainsKey(fTName.ToUpper()))
                    return;
                if (srcLayer is IFeatureLayer)
                {
                    IFeatureWorkspace workspace = m_workspace as IFeatureWorkspace;
                    IFeatureClass featureClass;
                    // If the open fails, this layer is skipped and the copy goes on with its
                    // siblings.
                    try
                    {
                        featureClass = workspace.OpenFeatureClass(fTName);
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    // After cloning, only the spatial reference and the feature class are
                    // replaced, so rendering comes from the source layer and data comes from
                    // m_workspace.
                    IFeatureLayer layer = objCopy.Copy(srcLayer) as IFeatureLayer;
                    layer.SpatialReference = m_dstMap.SpatialReference;
                    layer.FeatureClass=featureClass;
                    dstGLayer.Add(layer);                    
                }
                else if (srcLayer is IRasterLayer)
                {
                    IRasterWorkspaceEx workspace=m_workspace as IRasterWorkspaceEx;
                    IRasterDataset rasterDataset;
                    try
                    {
                        rasterDataset = workspace.OpenRasterDataset(fTName);
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    IRasterLayer layer = objCopy.Copy(srcLayer) as IRasterLayer;
                    layer.SpatialReference=m_dstMap.SpatialReference;
                    // CreateFromDataset binds the cloned layer to the raster opened from
                    // m_workspace.
                    layer.CreateFromDataset(rasterDataset);
                    dstGLayer.Add(layer);
                }
                else if (srcLayer is IGdbRasterCatalogLayer)
                {
                    IRasterWorkspaceEx workspace=m_workspace as IRasterWorkspaceEx;
                    IRasterCatalog rasterCatalog;
                    try
                    {
                        rasterCatalog = workspace.OpenRasterCatalog(fTName);
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    IGdbRasterCatalogLayer layer = objCopy.Copy(srcLayer) as IGdbRasterCatalogLayer;
                    (layer as ILayer).SpatialReference = m_dstMap.SpatialReference;
                    // The raster catalog opened from m_workspace is passed to Setup as a table.
                    layer.Setup((ITable)rasterCatalog);
                    dstGLayer.Add(layer as ILayer);
                }
            }
        }
    }

}

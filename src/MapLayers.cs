/*
 * Flattens an ArcGIS map, or a single layer tree, into a list of non-group layers and offers
 * lookups over that list. Both constructors feed CollectLayer, which recurses into group layers
 * and keeps only the leaves, depth-first in layer order. The list can be read whole, filtered to
 * feature layers, indexed, searched by name with an optional workspace check, or pruned to layers
 * the engine editor reports as editable. The static GetFeatureLayers queries the map directly and
 * does not use the collected list. TopoRuleInfo pairs a topology rule type with a feature class
 * index.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Controls;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 收集ArcMap中所有的使用图层(不包含组图层)
    /// </summary>
    public class CMapLayers
    {
        /// <summary>
        /// AllLayers hands out this same list, so changes made through it affect every later
        /// lookup, as RemoveNotedit's removals do.
        /// </summary>
        private List<ILayer> m_pLayers;
        /// <summary>
        /// 递归方法收集图层
        /// </summary>
        /// <param name="pLayer"></param>
        private void CollectLayer(ILayer pLayer)
        {
            // Group layers are opened as ICompositeLayer and are not added themselves. A nested
            // group recurses again, so its leaves appear where the group stood.
            if (pLayer is IGroupLayer)
            {
                ICompositeLayer pCom = pLayer as ICompositeLayer;
                int len = pCom.Count;
                for (int i = 0; i < len; ++i)
                {
                    CollectLayer(pCom.get_Layer(i));
                }
            }
            else
            {
                m_pLayers.Add(pLayer);
            }
        }

        /// <summary>
        /// 获取图层集合
        /// </summary>
        /// <param name="pMap">当前的Map</param>
        public CMapLayers(IMap pMap)
        {
            m_pLayers = new List<ILayer>(20);
            int iMax = pMap.LayerCount;
            for (int i = 0; i < iMax; ++i)
            {
                CollectLayer(pMap.get_Layer(i));
            }
        }

        /// <summary>
        /// 获取图层集合
        /// </summary>
        /// <param name="pLayer">待确定的组图层</param>
        public CMapLayers(ILayer pLayer)
        {
            m_pLayers = new List<ILayer>(20);
            // If pLayer is not a group layer, the collection holds just that one layer.
            CollectLayer(pLayer);
        }

        /// <summary>
        /// 构造出来的"图层集合"的图层个数
        /// </summary>
        public int LayerCount
        {
            get { return m_pLayers.Count; }
        }

        /// <summary>
        /// 构造出来的"图层集合"中的所有图层（为避免运气，不要修改集合中的图层）
        /// </summary>
        public IList<ILayer> AllLayers
        {
            get { return m_pLayers; }
        }

        /// <summary>
        /// 构造出来的"图层集合"中的所有矢量图层（为避免运气，不要修改集合中的图层）
        /// </summary>
        public IList<IFeatureLayer> FeatureLayers
        {
            get
            {
                // A new list is built on each read, so callers get a snapshot.
                IList<IFeatureLayer> pVectors = new List<IFeatureLayer>();
                foreach (ILayer pLayer in m_pLayers)
                {
                    if (pLayer is IFeatureLayer)
                    {
                        pVectors.Add((IFeatureLayer)pLayer);
                    }
                }
                return pVectors;
            }
        }

        /// <summary>
        /// 根据序号获取一个图层
        /// </summary>
        /// <param name="iInx">图层序号</param>
        /// <returns>返回对应的图层</returns>
        public ILayer Layer(int iInx)
        {
            // An index past the end returns null; for example, iInx 5 with five layers.
            if (m_pLayers == null || m_pLayers.Count < iInx + 1)
                return null;

            return m_pLayers[iInx];
        }

        /// <summary>
        /// 根据名字来寻找当前对应的图层
        /// </summary>
        /// <param name="strName">图层的名字</param>
        /// <returns>返回寻找到的图层</returns>
        public ILayer GetLayerByName(string strName, IWorkspace pWork)
        {
            if (m_pLayers == null)
                return null;

            int iMax = m_pLayers.Count;
            if (iMax == 0)
                return null;

            ILayer pLayer = null;
            // The first match wins. If checking a layer throws, for example a feature layer whose
            // FeatureClass is not an IDataset, that layer is skipped and the search continues.
            for (int i = 0; i < iMax; i++)
            {
                try
                {
                    pLayer = m_pLayers[i];
                    if (IsAssocLayer(pLayer, strName, pWork))
                        return pLayer;
                }
                catch (System.Exception)
                { }
            }
            return null;
        }

        /// <summary>
        /// 获取指定图层的名称，如果发生异常则为空字符串
        /// </summary>
        /// <param name="pLayer">指定图层</param>
        /// <returns></returns>
        public string GetLayerName(ILayer pLayer)
        {
            if (pLayer == null)
                return string.Empty;

            try
            {
                if (pLayer is IFeatureLayer)
                {
                    IFeatureLayer pFLayer = (IFeatureLayer)pLayer;
                    IDataset pDataset = pFLayer.FeatureClass as IDataset;
                    // This returns the dataset's full NameString, whereas IsAssocLayer matches on
                    // BrowseName, so the two can differ for the same layer.
                    return pDataset == null ? string.Empty : pDataset.FullName.NameString;
                }
                else if (pLayer is ITopologyLayer)
                {
                    ITopologyLayer pFLayer = (ITopologyLayer)pLayer;
                    IDataset pDataset = pFLayer.Topology as IDataset;
                    return pDataset == null ? string.Empty : pDataset.FullName.NameString;
                }
                else if (pLayer is IRasterLayer)
                {
                    IRasterLayer pRLayer = (IRasterLayer)pLayer;
                    // A raster layer yields its file path here, but IsAssocLayer matches raster
                    // layers by layer Name.
                    return pRLayer.FilePath;
                }
                else
                {
                    return pLayer.Name;
                }
            }
            catch (System.Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断指定图层是否是指定名称的图层，数据集全名称比较
        /// </summary>
        /// <param name="pLayer">指定图层</param>
        /// <param name="sName">指定名称</param>
        /// <param name="pWork">指定的工作空间【null：忽略工作空间】</param>
        /// <returns></returns>
        public static bool IsAssocLayer(ILayer pLayer, string sName, IWorkspace pWork)
        {
            // Both sides are upper-cased, so the match ignores case.
            string strFName = sName.ToUpper(), strLayerName;
            if (pLayer is IFeatureLayer)
            {
                IFeatureLayer pFLayer = (IFeatureLayer)pLayer;
                IDataset pDataset = pFLayer.FeatureClass as IDataset;
                // Feature and topology layers compare the BrowseName after MapHelper.NameNoPrefix.
                // Only these two kinds check the workspace, and only when pWork is not null.
                strLayerName = MapHelper.NameNoPrefix(pDataset.BrowseName).ToUpper();
                if (strLayerName == strFName &&
                    (pWork == null || WorkspaceManage.isSameWorkspace(pWork, pDataset.Workspace)))
                {
                    return true;
                }
            }
            else if (pLayer is ITopologyLayer)
            {
                ITopologyLayer pFLayer = (ITopologyLayer)pLayer;
                IDataset pDataset = pFLayer.Topology as IDataset;
                strLayerName = MapHelper.NameNoPrefix(pDataset.BrowseName).ToUpper();
                if (strLayerName == strFName &&
                    (pWork == null || WorkspaceManage.isSameWorkspace(pWork, pDataset.Workspace)))
                {
                    return true;
                }
            }
            else if (pLayer is IRasterLayer)
            {
                IRasterLayer pFLayer = (IRasterLayer)pLayer;
                strLayerName = pFLayer.Name.ToUpper();
                if (strLayerName == strFName)
                {
                    return true;
                }
            }
            else
            {
                strLayerName = pLayer.Name.ToUpper();
                if (strLayerName == strFName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 剔除没有编辑的图层
        /// </summary>
        public void RemoveNotedit()
        {
            IFeatureLayer pFLayer = null;
            IEngineEditLayers pEngEditor = MapHelper.Editor as IEngineEditLayers;
            int iMax = m_pLayers.Count;
            // Walking backwards means RemoveAt does not shift indices that are still to be
            // visited.
            for (int i = iMax - 1; i >= 0; i--)
            {
                pFLayer = m_pLayers[i] as IFeatureLayer;
                // Layers that are not feature layers are removed too, so only editable feature
                // layers remain.
                if (pFLayer == null || !(pEngEditor.IsEditable(pFLayer)))
                {
                    m_pLayers.RemoveAt(i);
                    continue;
                }
            }
        }

        /// <summary>
        /// 获取所有的矢量图层，忽略子图层
        /// </summary>
        /// <returns></returns>
        public static IEnumLayer GetFeatureLayers(IMap pMap)
        {
            try
            {
                UID pUID = new UIDClass();
                pUID.Value = "{40A9E885-5533-11d0-98BE-00805F7CED21}";
                // With recursive true, get_Layers also searches inside group layers and returns
                // only layers that implement the interface the UID identifies. Any failure returns
                // null.
                return pMap.get_Layers(pUID, true);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 地理数据库的拓扑规则
    /// </summary>
    public struct TopoRuleInfo
    {
        /// <summary>
        /// 拓扑规则的类别
        /// </summary>
        public esriTopologyRuleType type;
        /// <summary>
        /// 拓扑规则对应的要素类索引
        /// </summary>
        public int fclass;
        /// <summary>
        /// fclass is an index, not a class reference; no range check is made.
        /// </summary>
        public TopoRuleInfo(esriTopologyRuleType vt, int vf)
        {
            this.type = vt;
            this.fclass = vf;
        }
    }
}

/*
 * Keeps named temporary graphic elements on the active view of a map or page layout control. Each
 * name maps to one marker, line, polygon or text element, held both in a dictionary and in the
 * view's graphics container. The Update overloads create the element on first use and replace it
 * when the stored one no longer suits the new geometry or content. Otherwise they only move the
 * element, then push it into the graphics container and refresh the graphics phase. Symbol styles
 * and size are read from the fields only when an element is created, so setting them later leaves
 * existing elements unchanged. Delete and Clear remove elements from both the dictionary and the
 * container.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using stdole;
using ESRI.ArcGIS.Controls;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 地图临时图元类
    /// </summary>
    public class CElement
    {
        /// <summary>
        /// The hook or control passed to the constructor; GetActiveView resolves the view from it
        /// on every call instead of caching a view.
        /// </summary>
        private object m_pCtrl;
        /// <summary>
        /// Name to element map; each name holds at most one element, and an entry is added only
        /// after an element of a supported kind has been built for it.
        /// </summary>
        private Dictionary<string, IElement> m_drElement = new Dictionary<string, IElement>();
        private esriSimpleFillStyle m_iFillStyle = esriSimpleFillStyle.esriSFSCross;
        private esriSimpleLineStyle m_iOutlineStyle;
        private esriSimpleLineStyle m_iLineStyle;
        private esriSimpleMarkerStyle m_iMarkStyle;
        /// <summary>
        /// Line and outline width for new elements; markers use twice this value, so the default
        /// 1.6 gives a marker of size 3.2.
        /// </summary>
        private double m_dbSize = 1.6;
        /// <summary>
        /// 地图临时图元类
        /// </summary>
        /// <param name="pCtrl"></param>
        public CElement(object pCtrl)
        {
            m_pCtrl = pCtrl;
        }
        /// <summary>
        /// 填充样式
        /// </summary>
        public esriSimpleFillStyle FillStyle
        {
            get
            {
                return m_iFillStyle;
            }
            set
            {
                m_iFillStyle = value;
            }
        }
        /// <summary>
        /// 填充线型
        /// </summary>
        public esriSimpleLineStyle OutlineStyle
        {
            get
            {
                return m_iOutlineStyle;
            }
            set
            {
                m_iOutlineStyle = value;
            }
        }
        /// <summary>
        /// 线型
        /// </summary>
        public esriSimpleLineStyle LineStyle
        {
            get
            {
                return m_iLineStyle;
            }
            set
            {
                m_iLineStyle = value;
            }
        }
        /// <summary>
        /// 符号样式
        /// </summary>
        public esriSimpleMarkerStyle MarkeStyle
        {
            get
            {
                return m_iMarkStyle;
            }
            set
            {
                m_iMarkStyle = value;
            }
        }
        /// <summary>
        /// 尺寸
        /// </summary>
        public double SymbolSize
        {
            get
            {
                return m_dbSize;
            }
            set
            {
                m_dbSize = value;
            }
        }
        /// <summary>
        /// 更新或添加一个新临时图元
        /// </summary>
        /// <param name="sName">名字</param>
        /// <param name="pGeometry">几何体</param>
        public void Update(string sName, IGeometry pGeometry)
        {
            // Takes the colour of any element already stored under the name, falling back to
            // (0,0,250) with 255. Replacing a point with a polyline under the same name therefore
            // keeps the point's colour.
            int iRed, iGreen, iBlue;
            byte iAlph;
            GetElementColor(sName, out iRed, out iGreen, out iBlue, out iAlph);
            Update(sName, pGeometry, iRed, iGreen, iBlue, iAlph);
        }
        /// <summary>
        /// 更新或添加一个新文字临时图元
        /// </summary>
        /// <param name="sName">URN</param>
        /// <param name="sText">文字</param>
        /// <param name="pPosition">左下角位置点</param>
        /// <param name="dSize">尺寸</param>
        public void Update(string sName, string sText, IGeometry pPosition, double dSize)
        {
            int iRed = 0;
            int iGreen = 0;
            int iBlue = 0;
            byte iAlph = 255;
            // Null or empty text removes the element under the name instead of drawing an empty
            // label.
            if (string.IsNullOrEmpty(sText))
            {
                Delete(sName);
                return;
            }
            // Sizes below 1 fall back to 10: 0.5 becomes 10, while 1 is kept.
            if (dSize < 1)
            {
                dSize = 10;
            }
            ESRI.ArcGIS.Carto.IElement pEle = null;
            // A name that held a marker, line or polygon is deleted first, because only a text
            // element can take new text.
            if (m_drElement.ContainsKey(sName))
            {
                pEle = m_drElement[sName];
                if (!(pEle is ESRI.ArcGIS.Carto.ITextElement))
                {
                    Delete(sName);
                    pEle = null;
                }
            }
            // Only a new text element gets the bold Verdana font, black colour and size. An
            // existing one keeps its symbol and just takes the new text, so a changed dSize has no
            // effect on it.
            if (pEle == null)
            {
                ESRI.ArcGIS.Carto.ITextElement pTxtEle = new ESRI.ArcGIS.Carto.TextElementClass();
                ESRI.ArcGIS.Display.ITextSymbol pTextsym = new ESRI.ArcGIS.Display.TextSymbolClass();
                //字体
                stdole.IFontDisp pFontDisp = new stdole.StdFontClass() as stdole.IFontDisp;
                pFontDisp.Name = "Verdana";
                pFontDisp.Bold = true;

                //颜色
                ESRI.ArcGIS.Display.IRgbColor pRGB = new ESRI.ArcGIS.Display.RgbColorClass();
                pRGB.Red = iRed;
                pRGB.Green = iGreen;
                pRGB.Blue = iBlue;
                pRGB.Transparency = iAlph;
                pTextsym.Font = pFontDisp;
                pTextsym.Color = pRGB;
                pTextsym.Size = dSize;
                pTxtEle.Symbol = pTextsym;
                pTxtEle.Text = sText;
                pEle = pTxtEle as ESRI.ArcGIS.Carto.IElement;
                m_drElement[sName] = pEle;
            }
            else
            {
                ESRI.ArcGIS.Carto.ITextElement pTxtEle = pEle as ESRI.ArcGIS.Carto.ITextElement;
                pTxtEle.Text = sText;
            }
            // The position is set on both paths, so calling again with the same name moves the
            // label.
            pEle.Geometry = pPosition;
            ESRI.ArcGIS.Carto.IActiveView pView = GetActiveView();
            try
            {
                // If UpdateElement throws, the element is added at z-order 0 instead; newly
                // created elements reach the container this way.
                pView.GraphicsContainer.UpdateElement(pEle);
            }
            catch (System.Exception)
            {
                pView.GraphicsContainer.AddElement(pEle, 0);
            }

            // Only the graphics phase is redrawn, not the map layers.
            pView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
        }
        /// <summary>
        /// Reads the RGB and transparency of the element stored under the name. The defaults
        /// (0,0,250) with 255 are kept when the name is unknown or its symbol colour is not an
        /// IRgbColor.
        /// </summary>
        private void GetElementColor(string sName, out int iRed, out int iGreen, out int iBlue, out byte iAlph)
        {
            iRed = 0;
            iGreen = 0;
            iBlue = 250;
            iAlph = 255;
            if (m_drElement.ContainsKey(sName))
            {
                ESRI.ArcGIS.Carto.IElement pele = m_drElement[sName];
                ESRI.ArcGIS.Display.IColor pColor = null;
                // The kinds are checked in this order; an element matching none of the four leaves
                // pColor null, so the defaults are returned.
                if ((pele as IMarkerElement) != null)
                {
                    pColor = (pele as IMarkerElement).Symbol.Color;
                }
                else if ((pele as ILineElement) != null)
                {
                    pColor = (pele as ILineElement).Symbol.Color;
                }
                else if ((pele as IFillShapeElement) != null)
                {
                    pColor = (pele as IFillShapeElement).Symbol.Color;
                }
                else if ((pele as ITextElement) != null)
                {
                    pColor = (pele as ITextElement).Symbol.Color;
                }
                ESRI.ArcGIS.Display.IRgbColor pRgbColor = pColor as ESRI.ArcGIS.Display.IRgbColor;
                if (pRgbColor != null)
                {
                    iRed = pRgbColor.Red;
                    iBlue = pRgbColor.Blue;
                    iGreen = pRgbColor.Green;
                    iAlph = pRgbColor.Transparency;
                }
            }
        }
        /// <summary>
        /// 更新或添加临时图元
        /// </summary>
        /// <param name="sName">URN</param>
        /// <param name="pGeometry">图元</param>
        /// <param name="iRed">红</param>
        /// <param name="iGreen">绿</param>
        /// <param name="iBlue">蓝</param>
        /// <param name="iAlph">透明度</param>
        public void Update(string sName, ESRI.ArcGIS.Geometry.IGeometry pGeometry, int iRed, int iGreen, int iBlue, byte iAlph)
        {
            // A null geometry acts as a delete for the name.
            if (pGeometry == null)
            {
                Delete(sName);
                return;
            }
            ESRI.ArcGIS.Carto.IElement pEle = null;
            // An existing element is kept only if its kind matches the new geometry: marker with
            // point, line with polyline, fill with polygon. A text element stored under the name
            // is always replaced.
            if (m_drElement.ContainsKey(sName))
            {
                pEle = m_drElement[sName];
                if (pEle is ESRI.ArcGIS.Carto.IMarkerElement)
                {
                    if (pGeometry.GeometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
                    {
                        Delete(sName);
                        pEle = null;
                    }
                }
                else if (pEle is ESRI.ArcGIS.Carto.ILineElement)
                {
                    if (pGeometry.GeometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
                    {
                        Delete(sName);
                        pEle = null;
                    }
                }
                else if (pEle is ESRI.ArcGIS.Carto.IFillShapeElement)
                {
                    if (pGeometry.GeometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                    {
                        Delete(sName);
                        pEle = null;
                    }
                }
                else if (pEle is ESRI.ArcGIS.Carto.ITextElement)
                {
                    Delete(sName);
                    pEle = null;
                }
            }
            // The colour arguments take effect only here. A kept element retains its old symbol,
            // so calling with red for a name that already holds a blue point only moves the point.
            if (pEle == null)
            {
                ESRI.ArcGIS.Display.IRgbColor pColor = new ESRI.ArcGIS.Display.RgbColorClass();
                pColor.Red = iRed;
                pColor.Green = iGreen;
                pColor.Blue = iBlue;
                pColor.Transparency = iAlph;
                // Geometry types other than point, polyline or polygon have no element here, so
                // nothing is drawn or kept under the name.
                if (pGeometry.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPoint)
                {
                    //建立符号
                    ESRI.ArcGIS.Display.ISimpleMarkerSymbol pSymbol = new ESRI.ArcGIS.Display.SimpleMarkerSymbolClass();
                    pSymbol.Color = pColor;
                    pSymbol.Size = m_dbSize * 2;
                    pSymbol.Outline = false;
                    // The style fields are read at creation time only.
                    pSymbol.Style = m_iMarkStyle;
                    ESRI.ArcGIS.Carto.IMarkerElement pMark = new ESRI.ArcGIS.Carto.MarkerElementClass();
                    pMark.Symbol = pSymbol;
                    pEle = pMark as ESRI.ArcGIS.Carto.IElement;
                }
                else if (pGeometry.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolyline)
                {
                    ESRI.ArcGIS.Display.ISimpleLineSymbol pSymbol = new ESRI.ArcGIS.Display.SimpleLineSymbolClass();
                    pSymbol.Color = pColor;
                    pSymbol.Width = m_dbSize;
                    pSymbol.Style = m_iLineStyle;
                    ESRI.ArcGIS.Carto.ILineElement pLine = new ESRI.ArcGIS.Carto.LineElementClass();
                    pLine.Symbol = pSymbol;
                    pEle = pLine as ESRI.ArcGIS.Carto.IElement;
                }
                else if (pGeometry.GeometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                {
                    ESRI.ArcGIS.Display.ISimpleFillSymbol pSymbol = new ESRI.ArcGIS.Display.SimpleFillSymbolClass();
                    ESRI.ArcGIS.Display.ISimpleLineSymbol pLineSymbol = new ESRI.ArcGIS.Display.SimpleLineSymbolClass();
                    pLineSymbol.Color = pColor;
                    pLineSymbol.Width = m_dbSize;
                    pLineSymbol.Style = m_iOutlineStyle;
                    pSymbol.Outline = pLineSymbol;
                    pSymbol.Style = m_iFillStyle;
                    if (m_iFillStyle == esriSimpleFillStyle.esriSFSHollow)
                    {
                        pColor.Transparency = 255;
                    }
                    pSymbol.Color = pColor;
                    ESRI.ArcGIS.Carto.IFillShapeElement pPoly = new ESRI.ArcGIS.Carto.PolygonElementClass();
                    pPoly.Symbol = pSymbol;
                    pEle = pPoly as ESRI.ArcGIS.Carto.IElement;
                }
                else
                {
                    return;
                }
                // Stored only after a supported geometry produced an element, so the dictionary
                // never gains a null value.
                m_drElement[sName] = pEle;
            }
            pEle.Geometry = pGeometry;
            ESRI.ArcGIS.Carto.IActiveView pView = GetActiveView();
            try
            {
                // Same update-or-add step as the text overload: newly created elements enter the
                // container through the AddElement fallback.
                pView.GraphicsContainer.UpdateElement(pEle);
            }
            catch (System.Exception)
            {
                pView.GraphicsContainer.AddElement(pEle, 0);
            }
            pView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
        }
        /// <summary>
        /// 获取临时图元的图形
        /// </summary>
        /// <param name="sName">URN</param>
        /// <returns></returns>
        public ESRI.ArcGIS.Geometry.IGeometry GetGeometry(string sName)
        {
            // Returns null for an unknown name; otherwise returns the element's current geometry.
            ESRI.ArcGIS.Geometry.IGeometry pRetGeo = null;
            if (m_drElement.ContainsKey(sName))
            {
                ESRI.ArcGIS.Carto.IElement pele = m_drElement[sName];
                pRetGeo = pele.Geometry;
            }
            return pRetGeo;
        }
        /// <summary>
        /// 删除临时图元
        /// </summary>
        /// <param name="sName">URN</param>
        public void Delete(string sName)
        {
            // Any exception here is swallowed. The entry is removed from the dictionary before the
            // container call, so the name is forgotten even if the view-side delete fails. Unknown
            // names do nothing.
            try
            {
                if (m_drElement.ContainsKey(sName))
                {
                    ESRI.ArcGIS.Carto.IElement pele = m_drElement[sName];
                    m_drElement.Remove(sName);
                    ESRI.ArcGIS.Carto.IActiveView pView = GetActiveView();
                    pView.GraphicsContainer.DeleteElement(pele);
                    // While other elements remain, only the graphics phase is redrawn; after the
                    // last one goes, the background phase is refreshed instead.
                    if (m_drElement.Count > 0)
                    {
                        pView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
                    }
                    else
                    {
                        pView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, null);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 清空所有临时图元
        /// </summary>
        public void Clear()
        {
            ESRI.ArcGIS.Carto.IActiveView pView = GetActiveView();
            // A failed delete skips to the next element, and the dictionary is emptied afterwards
            // in any case, so every name is forgotten.
            foreach (ESRI.ArcGIS.Carto.IElement pEle in m_drElement.Values)
            {
                try
                {
                    pView.GraphicsContainer.DeleteElement(pEle);
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
            m_drElement.Clear();
            pView.PartialRefresh(esriViewDrawPhase.esriViewBackground, null, null);
        }
        /// <summary>
        /// Tries, in order, a hook helper, a map control, a page layout control, and then MapHelper
        /// lookups for a map control and a page layout reached through the hook. Returns null when
        /// the stored object is null or none of these yields a view.
        /// </summary>
        private IActiveView GetActiveView()
        {
            if (m_pCtrl != null)
            {
                if (m_pCtrl is IHookHelper)
                {
                    return (m_pCtrl as IHookHelper).ActiveView;
                }
                else if (m_pCtrl is IMapControl2)
                {
                    return (m_pCtrl as IMapControl2).ActiveView;
                }
                else if (m_pCtrl is IPageLayoutControl2)
                {
                    return (m_pCtrl as IPageLayoutControl2).ActiveView;
                }
                IMapControl2 pMapCtrl = MapHelper.GetMapControlFromHook(m_pCtrl);
                if (pMapCtrl != null)
                {
                    return pMapCtrl.ActiveView;
                }
                IPageLayoutControl2 pLayOutCtrl = MapHelper.GetPageLayoutFromHook(m_pCtrl);
                if (pLayOutCtrl != null)
                {
                    return pLayOutCtrl.ActiveView;
                }
            }
            return null;
        }
    }
}

/*
 * Placeholder ArcGIS command that only tells the user the function is not available yet. The
 * constructor fills in the caption, message, tooltip and category. OnCreate attaches a hook helper
 * to the control hook, and OnClick shows a fixed message. A private Update builds a marker, line
 * or hollow polygon element with fixed symbols and draws it through a given graphics container,
 * refreshing the view taken from the hook helper.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Diagnostics;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF.BaseClasses;

namespace MelreRia.CommModule
{
    /// <summary>
    /// The GUID and ProgId identify this class to COM; changing them makes it a different COM class
    /// for anything registered under the old values.
    /// </summary>
    [Guid("d779a69c-69d2-4548-bc42-75a15dc193c6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("MelreRia.CommModule.NoImplement")]
    public sealed class NoImplement : BaseCommand
    {
        private IHookHelper m_hookHelper;
        #region DLLImport
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();
        #endregion
        public NoImplement()
        {
            m_category = "CommModule";
            m_caption = "未实现功能";
            m_message = "功能项还没有被实现，只用于占位";
            m_toolTip = "此功能还未实现";
            m_name = "NoImplement" + "$cmd$";
            try
            {
                // The bitmap is read from an embedded resource named after the class,
                // NoImplement.bmp. If it is missing, only a trace line is written and the command
                // has no icon.
                string bitmapResourceName = GetType().Name + ".bmp";
                m_bitmap = new Bitmap(GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "NoImplement");
            }
        }

        public override void OnCreate(object hook)
        {
            // A null hook is ignored. The helper is created once, and later calls only rebind its
            // hook.
            if (hook == null)
                return;
            if (this.m_hookHelper == null)
                this.m_hookHelper = new HookHelperClass();
            this.m_hookHelper.Hook = hook;
        }
        public override void OnClick()
        {
            WinHelper.ShowMessage("此功能未实现");
        }

        /// <summary>
        /// Unlike CElement.Update, nothing is looked up or stored by name. Each call makes a new
        /// element with fixed sizes: 3.2 for points and 1.6 for lines and outlines.
        /// </summary>
        private void Update(IGraphicsContainer pCont, IGeometry pGeometry, int iRed, int iGreen, int iBlue, byte iAlph)
        {
            IElement pEle = null;

            if (pEle == null)
            {
                IRgbColor pColor = new RgbColorClass();
                pColor.Red = iRed;
                pColor.Green = iGreen;
                pColor.Blue = iBlue;
                pColor.Transparency = iAlph;
                if (pGeometry.GeometryType == esriGeometryType.esriGeometryPoint)
                {
                    //建立符号
                    ISimpleMarkerSymbol pSymbol = new SimpleMarkerSymbolClass();
                    pSymbol.Color = pColor;
                    pSymbol.Size = 3.2;
                    pSymbol.Outline = false;
                    pSymbol.Style = esriSimpleMarkerStyle.esriSMSCircle;
                    IMarkerElement pMark = new MarkerElementClass();
                    pMark.Symbol = pSymbol;
                    pEle = pMark as IElement;
                }
                else if (pGeometry.GeometryType == esriGeometryType.esriGeometryPolyline)
                {
                    ISimpleLineSymbol pSymbol = new SimpleLineSymbolClass();
                    pSymbol.Color = pColor;
                    pSymbol.Width = 1.6;
                    pSymbol.Style = esriSimpleLineStyle.esriSLSSolid;
                    ILineElement pLine = new LineElementClass();
                    pLine.Symbol = pSymbol;
                    pEle = pLine as IElement;
                }
                else if (pGeometry.GeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    ISimpleFillSymbol pSymbol = new SimpleFillSymbolClass();
                    ISimpleLineSymbol pLineSymbol = new SimpleLineSymbolClass();
                    pLineSymbol.Color = pColor;
                    pLineSymbol.Width = 1.6;
                    pLineSymbol.Style = esriSimpleLineStyle.esriSLSSolid;
                    pSymbol.Outline = pLineSymbol;
                    // Polygons always use a hollow fill, so only the outline shows the colour.
                    pSymbol.Style = esriSimpleFillStyle.esriSFSHollow;
                    pSymbol.Color = pColor;
                    IFillShapeElement pPoly = new PolygonElementClass();
                    pPoly.Symbol = pSymbol;
                    pEle = pPoly as IElement;
                }
            }
            pEle.Geometry = pGeometry;
            // Needs OnCreate to have bound the helper first; the view comes from the hook, while
            // the container is passed in.
            IActiveView pView = m_hookHelper.ActiveView;
            try
            {
                // If UpdateElement throws, the element is added at z-order 100000 instead.
                pCont.UpdateElement(pEle);
            }
            catch (System.Exception)
            {
                pCont.AddElement(pEle, 100000);
            }
            pView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, null);
        }
    }
}

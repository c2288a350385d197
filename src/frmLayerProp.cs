/*
 * Shows and edits the properties of one map layer, or of the map itself when no layer is given,
 * and writes the edits back to the ArcObjects layer, its renderer, its label engine and its
 * feature class. UpdateMapLayer takes the map and layer. RefreshMapInfo then decides which tab
 * pages exist for that kind of layer, and each page is filled the first time it is shown; a
 * non-empty TabPage.Tag marks a page as filled. Edits stay in the controls, and symbols in cloned
 * copies, until ApplyProp runs from Apply or OK. ApplyProp writes back only the pages that were
 * filled and refreshes the TOC's active view if any step reports a change. Control Tags act as
 * dirty flags: lblPrev.Tag for labels, picPrev.Tag for the symbol being edited, and each symbol
 * row's Tag for symbols still waiting to be pushed to the renderer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;


namespace MelreRia.CommModule
{
    /// <summary>
    /// 图层属性对话框
    /// </summary>
    public partial class frmLayerProp : Form
    {
        //单例化对话框
        private static frmLayerProp m_oPropDlg;
        /// <summary>
        /// 获取此类的唯一一个活动对话框实例
        /// </summary>
        public static frmLayerProp LayerPropDialog
        {
            // Builds a new dialog when none exists or the last one has been disposed, for example
            // after it was closed, so callers always get an instance they can show.
            get
            {
                if (m_oPropDlg == null || m_oPropDlg.IsDisposed)
                {
                    m_oPropDlg = new frmLayerProp();
                }
                return m_oPropDlg;
            }
        }

        /// <summary>
        /// 活动对话框是否已经打开
        /// </summary>
        /// <returns></returns>
        public static bool IsOpen()
        {
            // Unlike LayerPropDialog this never creates an instance; it is true only while the
            // shared instance exists and has not been disposed.
            return m_oPropDlg != null && !m_oPropDlg.IsDisposed;
        }

        /// <summary>
        /// 对图层做标注，如果标注表达式不支持则不做变动
        /// </summary>
        /// <param name="pLayer">要标注的图层</param>
        /// <param name="bShow">是否可见</param>
        /// <param name="bOverlay">是否可被压盖</param>
        /// <param name="pTextSym">文本样式符号,必须包含字号、颜色、字体信息</param>
        /// <param name="sPartExp">字段名数组，对，[]括起来</param>
        /// <param name="sLink">分隔符</param>
        public static void LabelLayer(ILayer pLayer, bool bShow, bool bOverlay,
           ITextSymbol pTextSym, string [] sPartExp, string sLink)
        {
            // Only layers that expose IGeoFeatureLayer carry label settings; for any other layer
            // the method returns and changes nothing.
            IGeoFeatureLayer pFLayer = pLayer as IGeoFeatureLayer;
            if (pFLayer == null) return;

            //获取图层的标注属性
            IAnnotateLayerPropertiesCollection pAnnoPCol = pFLayer.AnnotationProperties;
            IAnnotateLayerProperties pAnnoP;
            IElementCollection pElemCol, pPlaceElem;
            // Reads the first annotation class, at index 0, of the layer. RefreshTPLabel reads the
            // same class, so the page always shows what this method writes.
            pAnnoPCol.QueryItem(0, out pAnnoP, out pElemCol, out pPlaceElem);

            ILabelEngineLayerProperties pLblEngP = pAnnoP as ILabelEngineLayerProperties;
            // The method changes nothing when the class is not a label engine class or its
            // expression is not simple. RefreshTPLabel shows such layers in a read-only panel, so
            // the two methods agree on which layers can be edited.
            if (pLblEngP == null || !pLblEngP.IsExpressionSimple) return;
            //设置优先级
            ((IOverposterLayerProperties2)pLblEngP.BasicOverposterLayerProperties).TagUnplaced = !bOverlay;

            // Make the layer annotatable.  This must be done before any label properties are set 
            // since 'QueryItem' will create a new annotation if the layer is not already annotated.
            pFLayer.DisplayAnnotation = bShow;
            // Sets the class to label all features rather than a subset of them.
            pAnnoP.LabelWhichFeatures =
                esriLabelWhichFeatures.esriAllFeatures;

            string sExp = string.Empty;
            // A null or empty part array leaves sExp empty, and the label expression is then set
            // to an empty string.
            if (sPartExp != null && sPartExp.Length > 0)
            {
                // AppendCode is the parser's concatenation token. Each connector is wrapped in it,
                // so the joined expression reads field, token, quoted text, token, field. For
                // example, with AppendCode & and sLink "–", the parts [NAME] and [CODE] join to
                // [NAME]&"–"&[CODE].
                string sAppend = pLblEngP.ExpressionParser.AppendCode;
                if (!string.IsNullOrEmpty(sLink))
                {
                    // The newline choice from cmbLink becomes a line break for the active parser:
                    // the vbCrLf constant for VBScript, and a quoted \n literal for any other
                    // parser.
                    if (sLink == LabelNewline)
                    {
                        // The parser name is compared without regard to case, so "vbscript" also
                        // selects the vbCrLf form.
                        if (string.Compare(pLblEngP.ExpressionParser.Name, "VBScript", true) == 0)
                        {
                            sLink = sAppend + " vbCrLf " + sAppend;
                        }
                        else
                        {
                            sLink = sAppend + "\"\\n\"" + sAppend;
                        }
                    }
                    else
                    {
                        sLink = sAppend + "\"" + sLink + "\"" + sAppend;
                    }
                }

                // With a null or empty connector the parts are joined with nothing between them,
                // e.g. [NAME][CODE].
                sExp = string.Join(sLink, sPartExp);
            }

            // 设置简单标注
            pLblEngP.IsExpressionSimple = true;
            pLblEngP.Expression = sExp;
            // Places only one label for each feature shape.
            pLblEngP.BasicOverposterLayerProperties.NumLabelsOption
                = esriBasicNumLabelsOption.esriOneLabelPerShape;
            // The caller's text symbol is assigned as given; UpdateMapLabel builds a new
            // TextSymbol for every call.
            pLblEngP.Symbol = pTextSym;
        }

        //简单标注的预览文字
        private string m_sSimple = "示例-文本Aa-Zz";

        //所有的子Page
        private List<TabPage> m_lstAllTp;

        /// <summary>
        /// InitializeComponent must run first, because the page list and the column editors below
        /// refer to the designer's controls.
        /// </summary>
        public frmLayerProp()
        {
            InitializeComponent();

            //初始化预览图
            picPrev.BackgroundImage = Properties.Resources.TM;

            //保存所有子Page
            int iCount = tabProp.TabPages.Count;
            m_lstAllTp = new List<TabPage>(iCount);
            // Captured while all seven pages are still in tabProp. RefreshMapInfo later removes
            // pages from the control, and it resets the Tag of every page through this list,
            // including pages that are not currently shown.
            foreach (TabPage page in tabProp.TabPages)
            {
                m_lstAllTp.Add(page);
            }

            // Pairs lstLayers columns with in-place editors: the text box edits column 0 (name),
            // the yes/no list edits column 2 (selectable), and one scale combo edits both column 3
            // and column 4. The editors' VisibleChanged handlers copy a cell's text in and write
            // it back out.
            lstLayers.AddItemBuddy(0, txtEditLN);
            lstLayers.AddItemBuddy(2, cmbEditSel);
            lstLayers.AddItemBuddy(3, cmbEditScal);
            lstLayers.AddItemBuddy(4, cmbEditScal);
        }

        //当前地图
        private ITOCControl m_pToc;
        /// <summary>
        /// The map and layer last loaded. A null m_pLayer means the dialog shows the map itself.
        /// m_pToc's active view is refreshed after ApplyProp changes anything.
        /// </summary>
        private IMap m_pMap;
        private ILayer m_pLayer;

        /// <summary>
        /// 更新地图和图层信息
        /// </summary>
        /// <param name="pTOC"></param>
        /// <param name="pMap">将要新显示的地图</param>
        /// <param name="pLayer">在showmap中，pLayer<>nothing实例，图层属性对话框中的所有相关信息</param>
        /// <param name="sSelTabPage">选初始中那个页签</param>
        public void UpdateMapLayer(ITOCControl pTOC, IMap pMap, ILayer pLayer, string sSelTabPage)
        {
            try
            {
                m_pToc = pTOC;
                // When the map and layer are the same as before, the filled pages and any edits
                // not yet applied are kept. Only the named page is selected, and only if it is
                // currently present.
                if (ReferenceEquals(m_pMap, pMap) && ReferenceEquals(m_pLayer, pLayer))
                {
                    if (!string.IsNullOrEmpty(sSelTabPage))
                    {
                        foreach (TabPage tp in tabProp.TabPages)
                        {
                            if (tp.Name == sSelTabPage)
                            {
                                tabProp.SelectedTab = tp;
                                break;
                            }
                        }
                        return;
                    }

                    return;
                }
                // A different map or layer replaces the stored pair, and RefreshMapInfo reloads
                // from scratch.
                m_pMap = pMap;
                m_pLayer = pLayer;

                RefreshMapInfo(sSelTabPage);
            }
            catch (Exception ex)
            {
                // Exceptions while loading are shown to the user through WinHelper and are not
                // passed on to the caller.
                WinHelper.ShowExceptionMsg(ex);
            }
        }

        /// <summary>
        /// 更新基本界面信息
        /// </summary>
        private void RefreshMapInfo(string sSelTabPage)
        {
            //重置和加载TAG信息
            foreach (TabPage tp in m_lstAllTp)
            {
                // Clears the loaded mark on all pages, including pages currently removed from
                // tabProp. Each page then reloads for the new layer when it is next shown, and
                // ApplyProp skips pages that have not been reloaded.
                tp.Tag = string.Empty;
            }

            // Starts from the page that was selected before the switch; that page is kept when it
            // is still valid for the new kind of layer.
            TabPage pDefTP = tabProp.SelectedTab;

            if (m_pLayer != null)
            {
                txtName.Text = m_pLayer.Name;
                
                // Feature layers get General in first place, plus Field, Symbol, Label and Filter,
                // and lose Sub-layers. The Source page is never added or removed anywhere, so it
                // is present for every kind of layer.
                if (m_pLayer is IFeatureLayer)
                {
                    if (!tabProp.TabPages.Contains(tpGeneral))
                    {
                        tabProp.TabPages.Insert(0, tpGeneral);
                    }
                    if (tabProp.TabPages.Contains(tpSubLayers))
                    {
                        tabProp.TabPages.Remove(tpSubLayers);
                        // If Sub-layers was the page being shown, General becomes the default,
                        // because Sub-layers has just been removed.
                        if (string.Compare(pDefTP.Name, tpSubLayers.Name) == 0)
                        {
                            pDefTP = tpGeneral;
                        }
                    }
                    if (!tabProp.TabPages.Contains(tpField))
                    {
                        tabProp.TabPages.Add(tpField);
                    }
                    if (!tabProp.TabPages.Contains(tpSymbol))
                    {
                        tabProp.TabPages.Add(tpSymbol);
                    }
                    if (!tabProp.TabPages.Contains(tpLabel))
                    {
                        tabProp.TabPages.Add(tpLabel);
                    }
                    if (!tabProp.TabPages.Contains(tpFilter))
                    {
                        tabProp.TabPages.Add(tpFilter);
                    }
                }
                else
                {
                    // Group layers show Sub-layers instead of General. The default page becomes
                    // Sub-layers unless Source was the one selected.
                    if (m_pLayer is IGroupLayer)
                    {
                        if (!tabProp.TabPages.Contains(tpSubLayers))
                        {
                            tabProp.TabPages.Insert(0, tpSubLayers);
                        }
                        if (tabProp.TabPages.Contains(tpGeneral))
                        {
                            tabProp.TabPages.Remove(tpGeneral);
                        }
                        if (string.Compare(pDefTP.Name, tpSource.Name) != 0)
                        {
                            pDefTP = tpSubLayers;
                        }
                    }
                    else
                    {
                        // Any layer that is neither a feature layer nor a group layer, such as a
                        // raster layer, gets General. The default becomes General unless Source
                        // was selected.
                        if (!tabProp.TabPages.Contains(tpGeneral))
                        {
                            tabProp.TabPages.Insert(0, tpGeneral);
                        }
                        if (tabProp.TabPages.Contains(tpSubLayers))
                        {
                            tabProp.TabPages.Remove(tpSubLayers);
                        }
                        if (string.Compare(pDefTP.Name, tpSource.Name) != 0)
                        {
                            pDefTP = tpGeneral;
                        }
                    }

                    // Field, Symbol, Label and Filter are removed for every layer that is not a
                    // feature layer.
                    if (tabProp.TabPages.Contains(tpField))
                    {
                        tabProp.TabPages.Remove(tpField);
                    }
                    if (tabProp.TabPages.Contains(tpSymbol))
                    {
                        tabProp.TabPages.Remove(tpSymbol);
                    }
                    if (tabProp.TabPages.Contains(tpLabel))
                    {
                        tabProp.TabPages.Remove(tpLabel);
                    }
                    if (tabProp.TabPages.Contains(tpFilter))
                    {
                        tabProp.TabPages.Remove(tpFilter);
                    }
                }
            }
            else
            {
                // With no layer, the dialog shows the map: the name box holds the map's name, and
                // its layers are listed on Sub-layers, the only other page besides Source.
                txtName.Text = m_pMap.Name;

                if (!tabProp.TabPages.Contains(tpSubLayers))
                {
                    tabProp.TabPages.Insert(0, tpSubLayers);
                }
                if (string.Compare(pDefTP.Name, tpSource.Name) != 0)
                {
                    pDefTP = tpSubLayers;
                }

                if (tabProp.TabPages.Contains(tpGeneral))
                {
                    tabProp.TabPages.Remove(tpGeneral);
                }
                if (tabProp.TabPages.Contains(tpField))
                {
                    tabProp.TabPages.Remove(tpField);
                }
                if (tabProp.TabPages.Contains(tpSymbol))
                {
                    tabProp.TabPages.Remove(tpSymbol);
                }
                if (tabProp.TabPages.Contains(tpLabel))
                {
                    tabProp.TabPages.Remove(tpLabel);
                }
                if (tabProp.TabPages.Contains(tpFilter))
                {
                    tabProp.TabPages.Remove(tpFilter);
                }
            }

            // A named page overrides the computed default, but only when that page exists for this
            // kind of layer; otherwise the default stands.
            if (!string.IsNullOrEmpty(sSelTabPage))
            {
                foreach (TabPage tp in tabProp.TabPages)
                {
                    if (tp.Name == sSelTabPage)
                    {
                        pDefTP = tp;
                        break;
                    }
                }
            }

            // The page is loaded before it is selected because assigning SelectedTab raises
            // Selected only when the selection actually changes. If the same page stays selected,
            // it would otherwise never be filled. The loaded mark turns the second load from
            // tabProp_Selected into a no-op.
            RefreshTabPageInfo(pDefTP);
            tabProp.SelectedTab = pDefTP;
        }

        private void RefreshTabPageInfo(TabPage oPage)
        {
            // A non-empty Tag means the page is already filled for the current layer. Filling it
            // again would overwrite edits that have not been applied.
            if (oPage.Tag != null && !string.IsNullOrEmpty(oPage.Tag.ToString()))
            {
                return;
            }

            switch (oPage.Name)
            {
                case "tpGeneral":
                    RefreshTPGeneral();
                    break;
                case "tpSource":
                    RefreshTPSource();
                    break;
                case "tpSubLayers":
                    RefreshTPLayers();
                    break;
                case "tpField":
                    RefreshTPFields();
                    break;
                case "tpSymbol":
                    RefreshTPSymbol();
                    break;
                case "tpLabel":
                    RefreshTPLabel();
                    // Loading the controls runs their change handlers; nothing is edited yet.
                    lblPrev.Tag = string.Empty;
                    break;
                case "tpFilter":
                    RefreshTPFilter();
                    break;
                default :
                    break;
            }
            // Marks the page as loaded; ApplyProp writes back only pages that carry this mark.
            oPage.Tag = "1";
        }

        /// <summary>
        /// 把arcgis的样式独享转成Net标准颜色
        /// </summary>
        /// <param name="pSym"></param>
        /// <returns></returns>
        private Color ToNetColor(ISymbol pSym)
        {
            // Returns the colour of a marker, line or fill symbol, used for list swatches; any
            // other symbol type gives white.
            if (pSym is IMarkerSymbol)
            {
                return ToNetColor(((IMarkerSymbol)pSym).Color);
            }
            else if (pSym is ILineSymbol)
            {
                return ToNetColor(((ILineSymbol)pSym).Color);
            }
            else if (pSym is IFillSymbol)
            {
                return ToNetColor(((IFillSymbol)pSym).Color);
            }
            return Color.White;
        }

        private Color ToNetColor(IColor pColor)
        {
            // IColor.RGB is decoded with ColorTranslator.FromWin32, so the integer is read as a
            // Win32 colour value with red in the low byte. The IColor transparency is not carried
            // over.
            return System.Drawing.ColorTranslator.FromWin32(pColor.RGB);
        }

        private IColor ToIColor(Color oColor)
        {
            // The ADF converter builds an RGB IColor from the .NET colour; callers set
            // Transparency on the result afterwards.
            return ESRI.ArcGIS.ADF.Converter.ToRGBColor(oColor);
        }

        /// <summary>
        /// 刷新tabpage的信息
        /// </summary>
        private void RefreshTPLayers()
        {
            // Rows come from the group layer's members, or from the map when no layer is set. Each
            // row keeps its ILayer in Tag, and UpdateMapLayers writes the row back to that layer.
            lstLayers.Items.Clear();
            CMapLayers pLayers = null;
            if (m_pLayer != null)
            {
                if (m_pLayer is IGroupLayer)
                {
                    pLayers = new CMapLayers(m_pLayer);
                }
            }
            else
            {
                pLayers = new CMapLayers(m_pMap);
            }

            int iCount = pLayers.LayerCount;
            ILayer pLayer;
            for (int i = 0; i < iCount; i++)
            {
                pLayer = pLayers.Layer(i);
                AddLayerToList(pLayer);
            }
        }

        /// <summary>
        /// 加入一个图层到列表中
        /// </summary>
        /// <param name="pLayer"></param>
        private bool AddLayerToList(ILayer pLayer)
        {
            // Columns are name, data name, selectable, minimum scale and maximum scale. For a
            // layer that is not a feature layer, columns 1 and 2 stay null and bSel keeps its
            // default of true.
            bool bSel = true;
            //pLayer,图层名称,所属数据名称,是否可选,最小比例,最大比例
            string[] sText = new string[5];
            sText[0] = pLayer.Name;
            if (pLayer is IFeatureLayer)
            {
                IFeatureLayer pFLayer = (IFeatureLayer)pLayer;
                IDataset pDs = pFLayer.FeatureClass as IDataset;
                // The data name is the feature class's browse name after MapHelper.NameNoPrefix.
                sText[1] = MapHelper.NameNoPrefix(pDs.BrowseName);
                bSel = pFLayer.Selectable;
                sText[2] = bSel ? "是" : "否";
            }
            // A scale of zero or below means no limit and is shown as "<没有>", the first item of
            // every scale list. SetLayerUI turns that text back into 0.
            if (pLayer.MinimumScale <= 0)
            {
                sText[3] = "<没有>";
            }
            else
            {
                // The N2 format adds group separators and two decimals. For example, 10000 becomes
                // 1:10,000.00 in a culture that uses comma and point, and SetLayerUI parses the
                // text after the colon back into 10000.
                sText[3] = string.Format("1:{0:N2}", pLayer.MinimumScale);
            }
            if (pLayer.MaximumScale <= 0)
            {
                sText[4] = "<没有>";
            }
            else
            {
                sText[4] = string.Format("1:{0:N2}", pLayer.MaximumScale);
            }
            ListViewItem item = new ListViewItem(sText);
            // The row check box mirrors layer visibility, and UpdateMapLayers writes item.Checked
            // back to the layer.
            item.Checked = pLayer.Visible;
            item.Tag = pLayer;
            lstLayers.Items.Add(item);
            return bSel;
        }

        /// <summary>
        /// The hit cell arrives in Tag as a ListViewHitTestInfo. When the editor is shown, the cell
        /// text is copied in and selected. When it is hidden, the typed text goes back to the cell
        /// only if it differs. Tag is then cleared, so a later hide writes nothing.
        /// </summary>
        private void txtEditLN_VisibleChanged(object sender, EventArgs e)
        {
            if (txtEditLN.Visible)
            {
                if (txtEditLN.Tag != null && txtEditLN.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)txtEditLN.Tag;
                    txtEditLN.Text = hti.SubItem.Text;
                    txtEditLN.SelectAll();
                }
                txtEditLN.Focus();
            }
            else
            {
                if (txtEditLN.Tag != null && txtEditLN.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)txtEditLN.Tag;
                    if (string.Compare(hti.SubItem.Text, txtEditLN.Text) != 0)
                    {
                        hti.SubItem.Text = txtEditLN.Text;
                    }
                    txtEditLN.Tag = null;
                }
            }
        }


        /// <summary>
        /// Same show and hide exchange as the name editor, applied to the selectable column.
        /// </summary>
        private void cmbEditSel_VisibleChanged(object sender, EventArgs e)
        {
            if (cmbEditSel.Visible)
            {
                if (cmbEditSel.Tag != null && cmbEditSel.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)cmbEditSel.Tag;
                    cmbEditSel.Text = hti.SubItem.Text;
                }
                else
                {
                    // Without a hit cell the list starts on its first item, "是" (selectable).
                    cmbEditSel.SelectedIndex = 0;
                }
                cmbEditSel.Focus();
            }
            else
            {
                if (cmbEditSel.Tag != null && cmbEditSel.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)cmbEditSel.Tag;
                    if (string.Compare(hti.SubItem.Text, cmbEditSel.Text) != 0)
                    {
                        hti.SubItem.Text = cmbEditSel.Text;
                    }
                    cmbEditSel.Tag = null;
                }
            }
        }

        /// <summary>
        /// Same exchange for scale columns 3 and 4. The combo is not a drop-down list, so any typed
        /// text is accepted here and parsed later by SetLayerUI.
        /// </summary>
        private void cmbEditScal_VisibleChanged(object sender, EventArgs e)
        {
            if (cmbEditScal.Visible)
            {
                if (cmbEditScal.Tag != null && cmbEditScal.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)cmbEditScal.Tag;
                    cmbEditScal.Text = hti.SubItem.Text;
                    cmbEditScal.SelectAll();
                }
                cmbEditScal.Focus();
            }
            else
            {
                if (cmbEditScal.Tag != null && cmbEditScal.Tag is ListViewHitTestInfo)
                {
                    ListViewHitTestInfo hti = (ListViewHitTestInfo)cmbEditScal.Tag;
                    if (string.Compare(hti.SubItem.Text, cmbEditScal.Text) != 0)
                    {
                        hti.SubItem.Text = cmbEditScal.Text;
                    }
                    cmbEditScal.Tag = null;
                }
            }
        }

        /// <summary>
        /// 全部可见按钮等
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAll_Click(object sender, EventArgs e)
        {
            // The designer gives each button a Tag. "1" and "0" check or uncheck every row's
            // visibility box. "11" and "10" set the selectable column to 是 or 否. "20" and "21"
            // copy the minimum or maximum scale combo text into column 3 or 4. Only the grid
            // changes here; the layers change when the edits are applied.
            if (sender is Button)
            {
                object obj = ((Button)sender).Tag;
                if (obj != null)
                {
                    string sTag = obj.ToString();
                    if (sTag == "1")
                    {
                        //全可见
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.Checked = true;
                        }
                    }
                    else if (sTag == "0")
                    {
                        //全不可见
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.Checked = false;
                        }
                    }
                    else if (sTag == "10")
                    {
                        //全选不可选
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.SubItems[2].Text = "否";
                        }
                    }
                    else if (sTag == "11")
                    {
                        //全选可选
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.SubItems[2].Text = "是";
                        }
                    }
                    else if (sTag == "20")
                    {
                        //全部设定最小比例
                        string sScal = cmbAllMinScal.Text;
                        // The combo text is copied exactly as shown, e.g. "1:5000" or "<没有>";
                        // SetLayerUI parses it on apply.
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.SubItems[3].Text = sScal;
                        }
                    }
                    else if (sTag == "21")
                    {
                        //全部设定最大比例
                        string sScal = cmbAllMaxScal.Text;
                        foreach (ListViewItem item in lstLayers.Items)
                        {
                            item.SubItems[4].Text = sScal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 刷新Filter标签页
        /// </summary>
        private void RefreshTPFilter()
        {
            // Cleared first, so a layer without IFeatureLayerDefinition shows an empty filter.
            txtSqlFilter.Text = string.Empty;
            if (m_pLayer is IFeatureLayerDefinition)
            {
                txtSqlFilter.Text = ((IFeatureLayerDefinition)m_pLayer).DefinitionExpression;
            }
        }

        private void btnSql_Click(object sender, EventArgs e)
        {
            // The builder receives the current text and the feature class as a table. The text box
            // is replaced only when the builder returns OK.
            if (m_pLayer is IFeatureLayer)
            {
                frmSqlBuilder frmBuilder = new frmSqlBuilder();
                frmBuilder.SqlWhereString = txtSqlFilter.Text;
                //获取图层数据表
                ESRI.ArcGIS.Geodatabase.ITable pTable = ((IFeatureLayer)m_pLayer).FeatureClass as ITable;
                frmBuilder.UpdateInfo(pTable);
                if (frmBuilder.ShowDialog() == DialogResult.OK)
                {
                    txtSqlFilter.Text = frmBuilder.SqlWhereString;
                }
            }
        }

        /// <summary>
        /// 刷新标注界面
        /// </summary>
        private void RefreshTPLabel()
        {
            //清空
            lstSelFields.Items.Clear();
            lstLabel.Items.Clear();

            // Uses the same lookup as LabelLayer, the annotation class at index 0, so the page
            // reflects what LabelLayer writes.
            ILabelEngineLayerProperties pLblEngP = null;
            IGeoFeatureLayer pFLayer = m_pLayer as IGeoFeatureLayer;
            if (pFLayer != null)
            {
                IAnnotateLayerPropertiesCollection pAnnoPCol = pFLayer.AnnotationProperties;
                IAnnotateLayerProperties pAnnoP;
                IElementCollection pElemCol, pPlaceElem;
                pAnnoPCol.QueryItem(0, out pAnnoP, out pElemCol, out pPlaceElem);

                pLblEngP = pAnnoP as ILabelEngineLayerProperties;
            }
            // A layer with no label engine class, or with a complex expression, switches the page
            // to the read-only panel showing the raw expression. The field lists stay empty in
            // that case.
            if (pLblEngP == null || !pLblEngP.IsExpressionSimple)
            {
                //不支持
                NotSupportLabel(true);
                if (pLblEngP != null)
                {
                    txtExpressLabel.Text = pLblEngP.Expression;
                }
                else
                {
                    txtExpressLabel.Text = string.Empty;
                } 
                return;
            }
            NotSupportLabel(false);

            //设置标注字段
            IFeatureClass pFClass = pFLayer.DisplayFeatureClass;
            IFields pFields = pFClass.Fields;
            // Every field except blob fields becomes a choice. Each item shows the alias, or the
            // field name when the alias is empty, and is built with the field name as its second
            // argument.
            int iFieldCount = pFields.FieldCount;
            IField pField;
            string sAlias, sName;
            for (int i = 0; i < iFieldCount; i++)
            {
                pField = pFields.get_Field(i);
                if (!MapHelper.IsBlobField(pField))
                {
                    sAlias = pField.AliasName;
                    sName = pField.Name;
                    if (string.IsNullOrEmpty(sAlias))
                    {
                        sAlias = sName;
                    }

                    lstSelFields.Items.Add(new LCBoxItem(sAlias, sName));
                }
            }
            //显示标注
            chkShowLabel.Checked = pFLayer.DisplayAnnotation;
            //压盖
            if (pLblEngP != null)
            {
                // The overlay box is the inverse of TagUnplaced, mirroring LabelLayer, which sets
                // TagUnplaced = !bOverlay.
                chkLblOverlay.Checked = !((IOverposterLayerProperties2)pLblEngP.BasicOverposterLayerProperties).TagUnplaced;

                string sExp = string.Empty;
                if (pLblEngP.IsExpressionSimple)
                {
                    sExp = pLblEngP.Expression;
                }
                if (!string.IsNullOrEmpty(sExp))
                {
                    // For example, with AppendCode &, the expression [NAME]&"–"&[CODE] splits into
                    // [NAME], "–" and [CODE]. The first quoted part sets the connector to –, later
                    // quoted parts are skipped, and the bracketed parts become NAME and CODE,
                    // which are looked up in the field list.
                    string[] sExpPart = sExp.Split(new string[] { pLblEngP.ExpressionParser.AppendCode },
                        StringSplitOptions.RemoveEmptyEntries);
                    string sPart;
                    bool bSetLink = false;
                    object lci;
                    foreach (string sPp in sExpPart)
                    {
                        sPart = sPp.Trim();
                        //常量
                        if (sPart[0] == '\"')
                        {
                            if (!bSetLink)
                            {
                                cmbLink.Text = sPart.Trim(new char[] { '\"' });
                                bSetLink = true;
                            }
                            continue;
                        }
                        //字段
                        if (sPart[0] == '[')
                        {
                            // Drops the first and the last character, taking a bracketed part such
                            // as [NAME] down to NAME.
                            sPart = sPart.Substring(1, sPart.Length - 2);
                        }

                        // Parts that match no listed field, such as a vbCrLf token, are not added
                        // to lstLabel.
                        lci = FindLabelFieldItem(sPart);
                        if (lci != null)
                        {
                            lstLabel.Items.Add(lci);
                        }
                    }
                }

                //设置符号样式
                ITextSymbol pTextSym = pLblEngP.Symbol;
                //字体
                lblPrev.Font = Utility.FromStdFont(pTextSym.Font);
                // lblPrev holds the working font and colour. The font controls edit it, and
                // UpdateMapLabel reads it back when building the text symbol.
                lblPrev.ForeColor = ToNetColor(pTextSym.Color);

                // Copies the preview font into the controls. Their change handlers compare against
                // lblPrev first, so this sync does not alter the font.
                InitFontSet();
            }
        }

        /// <summary>
        /// 设置标注属性是否支持
        /// </summary>
        /// <param name="bNSupp"></param>
        private void NotSupportLabel(bool bNSupp)
        {
            chkShowLabel.Visible = !bNSupp;
            chkLblOverlay.Visible = !bNSupp;
            grpLabelFields.Visible = !bNSupp;
            grpLabelFont.Visible = !bNSupp;
            grpLabelPrev.Visible = !bNSupp;

            // Stretches the panel over the page below the top strip. For a 559×286 page it is
            // placed at (2,12) with size 555×272; the designer leaves it 20×20 and hidden.
            pnlNotSuppLabel.Left = 2;
            pnlNotSuppLabel.Top = 12;
            pnlNotSuppLabel.Width = tpLabel.Width - 4;
            pnlNotSuppLabel.Height = tpLabel.Height - 14;
            pnlNotSuppLabel.Visible = bNSupp;
        }

        /// <summary>
        /// 查找值对应的对象
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private object FindLabelFieldItem(string sValue)
        {
            // Returns the existing lstSelFields object rather than a new one, so lstLabel holds
            // the same items and the duplicate checks in the add handlers compare identical
            // display text.
            if (string.IsNullOrEmpty(sValue))
            {
                return null;
            }

            LCBoxItem lci;
            foreach (object obj in lstSelFields.Items)
            {
                // Matches on the item's Value, the string UpdateMapLabel wraps in brackets to form
                // each expression part.
                lci = obj as LCBoxItem;
                if (lci != null && lci.Value == sValue)
                {
                    return obj;
                }
            }

            return null;
        }

        private void InitFontSet()
        {
            // Each assignment below triggers a handler that finds the preview already matching, so
            // syncing marks nothing as edited.
            Font pFont = lblPrev.Font;
            txtFontName.Text = pFont.Name;
            lblFontClr.BackColor = lblPrev.ForeColor;
            nupFontSize.Value = (decimal)pFont.Size;
            chkBold.Checked = pFont.Bold;
            chkIncl.Checked = pFont.Italic;
            chkUnder.Checked = pFont.Underline;
            chkDelLine.Checked = pFont.Strikeout;
        }

        private void chkShowLabel_CheckedChanged(object sender, EventArgs e)
        {
            // Any change marks the label settings as edited. Turning labels on also turns overlay
            // on, and that change marks them as edited too.
            lblPrev.Tag = "1";
            if (chkShowLabel.Checked)
            {
                if (!chkLblOverlay.Checked)
                {
                    chkLblOverlay.Checked = true;
                }
            }
        }

        private void chkLblOverlay_CheckedChanged(object sender, EventArgs e)
        {
            lblPrev.Tag = "1";
        }

        private void btnFontDlg_Click(object sender, EventArgs e)
        {
            // The dialog is preset with the preview's font and colour; the designer enables its
            // colour choice. On OK the preview takes both, and InitFontSet resyncs the name, size,
            // style and colour controls.
            fntLabel.Color = lblPrev.ForeColor;
            fntLabel.Font = lblPrev.Font;
            if (fntLabel.ShowDialog() == DialogResult.OK)
            {
                lblPrev.Font = fntLabel.Font;
                lblPrev.ForeColor = fntLabel.Color;
                lblPrev.Tag = "1";

                InitFontSet();
            }
        }

        private void lblFontClr_MouseUp(object sender, MouseEventArgs e)
        {
            // Clicking the colour swatch opens the colour dialog. On OK both the swatch and the
            // preview text take the new colour.
            dlgColor.Color = lblFontClr.BackColor;
            if (dlgColor.ShowDialog() == DialogResult.OK)
            {
                lblFontClr.BackColor = dlgColor.Color;
                lblPrev.ForeColor = dlgColor.Color;
                lblPrev.Tag = "1";
            }
        }

        private void nupFontSize_ValueChanged(object sender, EventArgs e)
        {
            // Rebuilds the font with the same family, style, unit and charset. Only a real size
            // change marks the labels as edited, so InitFontSet writing the current size does
            // nothing.
            float fSize = (float)nupFontSize.Value;
            Font pFont = lblPrev.Font;
            if (fSize != pFont.Size)
            {
                lblPrev.Font = new Font(pFont.FontFamily, fSize, pFont.Style,
                    pFont.Unit, pFont.GdiCharSet);
                lblPrev.Tag = "1";
            }
        }

        private void chkBold_CheckedChanged(object sender, EventArgs e)
        {
            if (lblPrev.Font.Bold != chkBold.Checked)
            {
                // FontStyle is a sum of flags: Bold 1, Italic 2, Underline 4, Strikeout 8. The
                // outer check guarantees the flag is absent before adding and present before
                // removing. For example, Bold+Italic is 3, and unchecking Bold gives 2.
                int iStyle = (int)lblPrev.Font.Style;
                int iFlag = (int)FontStyle.Bold;
                if (chkBold.Checked)
                {
                    iStyle += iFlag;
                }
                else
                {
                    iStyle -= iFlag;
                }
                lblPrev.Font = new Font(lblPrev.Font, (FontStyle)iStyle);
                lblPrev.Tag = "1";
            }
        }

        private void chkIncl_CheckedChanged(object sender, EventArgs e)
        {
            if (lblPrev.Font.Italic != chkIncl.Checked)
            {
                // Same flag arithmetic as bold, using Italic (2).
                int iStyle = (int)lblPrev.Font.Style;
                int iFlag = (int)FontStyle.Italic;
                if (chkIncl.Checked)
                {
                    iStyle += iFlag;
                }
                else
                {
                    iStyle -= iFlag;
                }
                lblPrev.Font = new Font(lblPrev.Font, (FontStyle)iStyle);
                lblPrev.Tag = "1";
            }
        }

        private void chkUnder_CheckedChanged(object sender, EventArgs e)
        {
            if (lblPrev.Font.Underline != chkUnder.Checked)
            {
                // Same flag arithmetic as bold, using Underline (4).
                int iStyle = (int)lblPrev.Font.Style;
                int iFlag = (int)FontStyle.Underline;
                if (chkUnder.Checked)
                {
                    iStyle += iFlag;
                }
                else
                {
                    iStyle -= iFlag;
                }
                lblPrev.Font = new Font(lblPrev.Font, (FontStyle)iStyle);
                lblPrev.Tag = "1";
            }
        }

        private void chkDelLine_CheckedChanged(object sender, EventArgs e)
        {
            if (lblPrev.Font.Strikeout != chkDelLine.Checked)
            {
                // Same flag arithmetic as bold, using Strikeout (8).
                int iStyle = (int)lblPrev.Font.Style;
                int iFlag = (int)FontStyle.Strikeout;
                if (chkDelLine.Checked)
                {
                    iStyle += iFlag;
                }
                else
                {
                    iStyle -= iFlag;
                }
                lblPrev.Font = new Font(lblPrev.Font, (FontStyle)iStyle);
                lblPrev.Tag = "1";
            }
        }

        /// <summary>
        /// Display text of the newline connector. It is listed in cmbLink, and both LabelLayer and
        /// the preview recognise it and turn it into a real line break.
        /// </summary>
        public const string LabelNewline = "换行符";

        private void cmbLink_TextChanged(object sender, EventArgs e)
        {
            // The preview template's hyphens are replaced by the connector. For example, "／" gives
            // 示例／文本Aa／Zz, and the newline choice puts each piece on its own line.
            string sNewLine = cmbLink.Text;
            if (sNewLine == LabelNewline)
            {
                sNewLine = "\n";
            }
            lblPrev.Text = m_sSimple.Replace("-", sNewLine);

            lblPrev.Tag = "1";
        }

        private void lstLabel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Removes the entry under the double click. With multi-select this is SelectedIndex,
            // the first selected index.
            if (lstLabel.SelectedIndex >= 0)
            {
                lstLabel.Items.RemoveAt(lstLabel.SelectedIndex);
                lblPrev.Tag = "1";
            }
        }

        private void btnRemLabel_Click(object sender, EventArgs e)
        {
            if (lstLabel.SelectedItems != null)
            {
                // Removes from the highest selected index down, so the indices still to be removed
                // stay valid. For example, with rows 1 and 3 selected, row 3 goes first and then
                // row 1.
                ListBox.SelectedIndexCollection lstIndex = lstLabel.SelectedIndices;
                int iCnt = lstIndex.Count;
                for (int i = iCnt - 1; i >= 0; i--)
                {
                    lstLabel.Items.RemoveAt(lstIndex[i]);
                }
                lblPrev.Tag = "1";
            }
        }

        private void btnClrLabel_Click(object sender, EventArgs e)
        {
            // Marks the labels as edited only when there was something to clear.
            if (lstLabel.Items.Count > 0)
            {
                lstLabel.Items.Clear();
                lblPrev.Tag = "1";
            }
        }

        private void lstSelFields_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A field is added only when no lstLabel entry has exactly the same display text, so
            // the same field never appears twice.
            if (lstSelFields.SelectedItem == null)
            {
                return;
            }
            string sText = lstSelFields.SelectedItem.ToString();
            if (lstLabel.FindStringExact(sText) < 0)
            {
                lstLabel.Items.Add(lstSelFields.SelectedItem);
                lblPrev.Tag = "1";
            }
        }

        private void btnAddLabel_Click(object sender, EventArgs e)
        {
            // Adds each selected field in selection order, skipping any already present, and marks
            // the labels as edited only if something was added.
            if (lstSelFields.SelectedItems != null)
            {
                string sText;
                foreach (object obj in lstSelFields.SelectedItems)
                {
                    sText = obj.ToString();
                    if (lstLabel.FindStringExact(sText) < 0)
                    {
                        lstLabel.Items.Add(obj);
                        lblPrev.Tag = "1";
                    }
                }
            }
        }

        /// <summary>
        /// 刷新样式界面
        /// </summary>
        private void RefreshTPSymbol()
        {
            // Only IGeoFeatureLayer has a renderer to show; for any other layer the page keeps its
            // old content.
            if (!(m_pLayer is IGeoFeatureLayer))
            {
                return;
            }
            IGeoFeatureLayer pFLayer = (IGeoFeatureLayer)m_pLayer;
            //复杂样式
            ILegendInfo pLegInfo = pFLayer.Renderer as ILegendInfo;
            
            //判断样式类型
            string sLay = string.Empty;
            // Only simple, class-breaks and unique-value renderers are editable. sLay doubles as
            // the group heading when a legend group has none.
            if (pLegInfo is ISimpleRenderer)
            {
                sLay = "简单样式";
            }
            else if (pLegInfo is IClassBreaksRenderer)
            {
                sLay = "分级样式";
            }
            else if (pLegInfo is IUniqueValueRenderer)
            {
                sLay = "惟一值样式";
            }

            // Any other renderer shows only the not-supported message.
            if (string.IsNullOrEmpty(sLay))
            {
                //不支持复杂样式
                NotSupportSymbol(true);
                return;
            }
            NotSupportSymbol(false);

            //支持复杂样式
            int iGrpCount = pLegInfo.LegendGroupCount;
            //清空
            lsvSymbol.Items.Clear();
            // No row is current until the first one is chosen at the end of this method.
            lsvSymbol.Tag = null;
            //加载
            imageList2.Images.Clear();
            ILegendGroup pLegGrp;
            ILegendClass pLegClass;
            ListViewGroup lvg;
            ListViewItem item;

            for (int i = 0; i < iGrpCount; i++)
            {
                pLegGrp = pLegInfo.get_LegendGroup(i);
                string sName = pLegGrp.Heading;
                if (string.IsNullOrEmpty(sName))
                {
                    sName = sLay;
                }
                // The group key is the legend group index and each item's Name is its class index.
                // UpdateMapSymbol parses both back to find the legend class to replace.
                lvg = lsvSymbol.Groups.Add(i.ToString(), sName);
                
                int iCount = pLegGrp.ClassCount;
                for (int j = 0; j < iCount; j++)
                {
                    item = lsvSymbol.Items.Add(string.Empty);
                    pLegClass = pLegGrp.get_Class(j);
                    sName = pLegClass.Label;
                    if (string.IsNullOrEmpty(sName))
                    {
                        // An empty class label is shown as a single full-width space.
                        sName = "　";
                    }
                    //名称列名称
                    item.SubItems.Add(sName);
                    //数据放置
                    item.Group = lvg;
                    // Tag 0 means the row is unchanged. SaveSymbolInfo sets 1 after an edit, and
                    // UpdateMapSymbol pushes the symbol and resets the Tag to 0.
                    item.Tag = 0;
                    // The symbol is cloned, so edits change only this copy until ApplyProp pushes
                    // it to the renderer; closing without applying leaves the renderer as it was.
                    item.SubItems[0].Tag = ((IClone)pLegClass.Symbol).Clone();
                    item.Name = j.ToString();
                    //设置图标
                    Bitmap bmpRender = new Bitmap(
                        imageList2.ImageSize.Width, imageList2.ImageSize.Height);
                    // The swatch is an image-list-sized bitmap, 24×14 from the designer, filled
                    // with the symbol's colour and used as the row's state image.
                    Graphics g = Graphics.FromImage(bmpRender);
                    g.Clear(ToNetColor((ISymbol)item.SubItems[0].Tag));
                    g.Dispose();
                    imageList2.Images.Add(bmpRender);
                    item.StateImageIndex = imageList2.Images.Count - 1;
                }
            }
            //选中第一个
            if (lsvSymbol.Items.Count > 0)
            {
                // The first row becomes the current row without being selected in the list.
                item = lsvSymbol.Items[0];
                lsvSymbol.Tag = item;
                ShowSymbolInfo((ISymbol)item.SubItems[0].Tag);
            }
        }

        private void NotSupportSymbol(bool bNSupp)
        {
            lsvSymbol.Visible = !bNSupp;
            grpSymPrev.Visible = !bNSupp;
            grpLine.Visible = !bNSupp;
            grpFill.Visible = !bNSupp;

            lblNSuppSymbol.Visible = bNSupp;
        }

        /// <summary>
        /// 显示样式
        /// </summary>
        /// <param name="pSym"></param>
        private void ShowSymbolInfo(ISymbol pSym)
        {
            // Line controls are re-enabled because a previous non-simple marker may have disabled
            // them.
            picPrev.Tag = string.Empty;
            grpFill.Visible = false;
            chkLineTransp.Enabled = true;
            nudLineSize.Enabled = true;
            lblLineClr.Enabled = true;
            // The controls are chosen by the feature class shape type, not by the symbol's type.
            // grpLine.Tag records the mode, "0" for polygon, "1" for line and "." for point, and
            // SaveSymbol and DrawPrev both read it. Other shape types leave the mode and controls
            // from the previous call.
            switch (((IFeatureLayer)m_pLayer).FeatureClass.ShapeType)
            {
                //面
                case esriGeometryType.esriGeometryPolygon:
                    grpFill.Visible = true;
                    panPoint.Visible = false;
                    grpLine.Text = "边界线";
                    grpLine.Tag = "0";
                    IFillSymbol pFSym = pSym as IFillSymbol;
                    // Checked means Transparency 0. This matches SaveSymbol, which writes 0 when
                    // the box is checked, and DrawPrev, which then skips drawing.
                    chkFillTransp.Checked = pFSym.Color.Transparency == 0;
                    lblFillClr.BackColor = ToNetColor(pFSym.Color);
                    ILineSymbol pLSym = pFSym.Outline;
                    chkLineTransp.Checked = pLSym.Color.Transparency == 0;
                    nudLineSize.Value = (decimal)pLSym.Width;
                    lblLineClr.BackColor = ToNetColor(pLSym.Color);
                    break;
                //线
                case esriGeometryType.esriGeometryLine:
                case esriGeometryType.esriGeometryPolyline:
                    grpLine.Text = "线";
                    grpLine.Tag = "1";
                    pLSym = pSym as ILineSymbol;
                    chkLineTransp.Checked = pLSym.Color.Transparency == 0;
                    nudLineSize.Value = (decimal)pLSym.Width;
                    lblLineClr.BackColor = ToNetColor(pLSym.Color);
                    break;
                //点
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    grpFill.Visible = true;
                    panPoint.Visible = true;
                    grpLine.Text = "边界线";
                    grpLine.Tag = ".";
                    IMarkerSymbol pMSym = pSym as IMarkerSymbol;
                    chkFillTransp.Checked = pMSym.Color.Transparency == 0;
                    nudPointSize.Value = (decimal)pMSym.Size;
                    lblFillClr.BackColor = ToNetColor(pMSym.Color);

                    // Only simple markers expose an outline. A marker whose outline is off is
                    // shown as transparent with width 0.
                    ISimpleMarkerSymbol pSimSym = pMSym as ISimpleMarkerSymbol;
                    if (pSimSym != null)
                    {
                        if (pSimSym.Outline)
                        {
                            chkLineTransp.Checked = pSimSym.OutlineColor.Transparency == 0;
                            nudLineSize.Value = (decimal)pSimSym.OutlineSize;
                            lblLineClr.BackColor = ToNetColor(pSimSym.OutlineColor);
                        }
                        else
                        {
                            chkLineTransp.Checked = true;
                            nudLineSize.Value = 0;
                        }
                    }
                    else
                    {
                        // Other marker types have no outline here, so the line controls are
                        // disabled.
                        chkLineTransp.Checked = true;
                        chkLineTransp.Enabled = false;
                        nudLineSize.Value = 0;
                        nudLineSize.Enabled = false;
                        lblLineClr.Enabled = false;
                    }
                    
                    break;
            }
            picPrev.Refresh();
        }

        /// <summary>
        /// Pending edits are saved into the previously current row before switching. The event also
        /// fires when the selection becomes empty, and then the current row stays as it was.
        /// </summary>
        private void lsvSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            //保存修改
            SaveSymbolInfo();

            //显示新选择项
            if (lsvSymbol.SelectedItems.Count == 1)
            {
                ListViewItem item = lsvSymbol.SelectedItems[0];
                lsvSymbol.Tag = item;

                ShowSymbolInfo(item.SubItems[0].Tag as ISymbol);
            }
        }

        /// <summary>
        /// 保存之前选中的样式的修改
        /// </summary>
        private void SaveSymbolInfo()
        {
            ListViewItem item = lsvSymbol.Tag as ListViewItem;
            // Saves only when the preview has been marked as edited, and only into the row that
            // was current.
            if (item != null && picPrev.Tag != null && picPrev.Tag.ToString() == "1")
            {
                ISymbol pSym = item.SubItems[0].Tag as ISymbol;
                SaveSymbol(pSym);
                //防止再次保存
                item.Tag = 1;

                //强制刷新一下
                int iPos = item.StateImageIndex;
                // Redraws the swatch in the new colour. Setting the state index to -1 and back
                // makes the list repaint the row.
                Image img = imageList2.Images[iPos];
                Graphics g = Graphics.FromImage(img);
                g.Clear(ToNetColor(pSym));
                g.Dispose();
                imageList2.Images[iPos] = img;
                item.StateImageIndex = -1;
                item.StateImageIndex = iPos;

            }
        }

        private void SaveSymbol(ISymbol pSym)
        {
            // The casts below take any fill, line or marker symbol, matching the grpLine.Tag set in
            // ShowSymbolInfo; only a simple marker has an outline to set.
            string sTag = grpLine.Tag.ToString();
            if (pSym != null)
            {
                IColor pColor;
                // Polygon mode writes the fill colour with transparency 0 when checked and 255
                // otherwise, then the outline. An outline that is not a simple line symbol is
                // replaced by a new SimpleLineSymbol.
                if (sTag == "0")
                {
                    IFillSymbol pISFSym = pSym as IFillSymbol;
                    //外部
                    pColor = ToIColor(lblFillClr.BackColor);
                    pColor.Transparency = (byte)(chkFillTransp.Checked ? 0 : 255);
                    pISFSym.Color = pColor;
                    //边界
                    ISimpleLineSymbol pISLSym = pISFSym.Outline as ISimpleLineSymbol;
                    if (pISLSym == null)
                    {
                        pISLSym = new SimpleLineSymbol();
                    }
                    pColor = ToIColor(lblLineClr.BackColor);
                    pColor.Transparency = (byte)(chkLineTransp.Checked ? 0 : 255);
                    pISLSym.Color = pColor;
                    pISLSym.Width = (double)nudLineSize.Value + 0.001;
                    pISFSym.Outline = pISLSym;
                    pISLSym.Width = pISLSym.Width - 0.001;
                    pISFSym.Outline = pISLSym;
                }
                else if (sTag == "1")
                {
                    //线
                    ILineSymbol pISLSym = pSym as ILineSymbol;
                    pColor = ToIColor(lblLineClr.BackColor);
                    pColor.Transparency = (byte)(chkLineTransp.Checked ? 0 : 255);
                    pISLSym.Color = pColor;
                    pISLSym.Width = (double)nudLineSize.Value;
                }
                else if (sTag == ".")
                {
                    IMarkerSymbol pIMSym = pSym as IMarkerSymbol;
                    ISimpleMarkerSymbol pISMSym = pSym as ISimpleMarkerSymbol;
                    pColor = ToIColor(lblFillClr.BackColor);
                    pColor.Transparency = (byte)(chkFillTransp.Checked ? 0 : 255);
                    pIMSym.Color = pColor;
                    pIMSym.Size = (double)nudPointSize.Value;
                    // A width below 0.1 switches the marker outline off. DrawPrev uses the same
                    // 0.1 threshold, so the preview agrees. Other markers have no outline to set.
                    if (pISMSym != null && (double)nudLineSize.Value >= 0.1)
                    {
                        pISMSym.Outline = true;
                        pISMSym.OutlineSize = (double)nudLineSize.Value;
                        pColor = ToIColor(lblLineClr.BackColor);
                        pColor.Transparency = (byte)(chkLineTransp.Checked ? 0 : 255);
                        pISMSym.OutlineColor = pColor;
                    }
                    else if (pISMSym != null)
                    {
                        pISMSym.Outline = false;
                    }
                }
            }

            // Clears the edit mark so the same edits are not saved again when the selection
            // changes.
            picPrev.Tag = string.Empty;
        }

        /// <summary>
        /// 颜色用户自定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblLineClr_MouseUp(object sender, MouseEventArgs e)
        {
            // Shared by the line and fill swatches; the sender tells which one was clicked. The
            // preview is marked as edited even when the colour dialog is cancelled.
            if (!(sender is Label))
            {
                return;
            }
            Label lbl = (Label)sender;
            dlgColor.Color = lbl.BackColor;
            if (dlgColor.ShowDialog() == DialogResult.OK)
            {
                lbl.BackColor = dlgColor.Color;
            }
            //预览图更新
            picPrev.Tag = "1";
            picPrev.Refresh();
        }

        /// <summary>
        /// 预览图更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nudSize_ValueChanged(object sender, EventArgs e)
        {
            // Shared by the line width and point size boxes; marks the preview as edited and
            // repaints it.
            picPrev.Tag = "1";
            picPrev.Refresh();
        }

        /// <summary>
        /// 透明设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkTransp_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by both transparency boxes; marks the preview as edited and repaints it.
            picPrev.Tag = "1";
            picPrev.Refresh();
        }

        /// <summary>
        /// 绘制预览图
        /// </summary>
        /// <param name="oGraph"></param>
        private void DrawPrev(Graphics oGraph)
        {
            // No mode is set until ShowSymbolInfo has run, so nothing is drawn before then.
            if (grpLine.Tag == null)
            {
                return;
            }

            // Draws inside a 20-pixel margin; the designer's 136×104 picture gives the rectangle
            // (20,20) with size 96×64.
            Rectangle rectBound = new Rectangle(20, 20, picPrev.Width - 40, picPrev.Height - 40);
            string sTag = grpLine.Tag.ToString();
            float fLineWidth = (float)nudLineSize.Value + 0.6f;//正好比原始的设置大1点
            switch (sTag)
            {
                case "0":
                    //面
                    if (!chkFillTransp.Checked)
                    {
                        using (Brush pBrush = new SolidBrush(lblFillClr.BackColor))
                            oGraph.FillRectangle(pBrush, rectBound);
                    }
                    if (!chkLineTransp.Checked && (float)nudLineSize.Value >= 0.1f)
                    {
                        using (Pen pPen = new Pen(lblLineClr.BackColor, fLineWidth))
                            oGraph.DrawRectangle(pPen, rectBound);
                    }
                    break;
                case "1":
                    //线
                    if (!chkLineTransp.Checked && (float)nudLineSize.Value >= 0.1f)
                    {
                        float fCenter = rectBound.Top + rectBound.Height / 2f;
                        using (Pen pPen = new Pen(lblLineClr.BackColor, fLineWidth))
                            oGraph.DrawLine(pPen, rectBound.Left, fCenter, rectBound.Right, fCenter);
                    }
                    break;
                case ".":
                    //点
                    float fX = rectBound.Left + rectBound.Width / 2f;
                    float fY = rectBound.Top + rectBound.Height / 2f;
                    // The point is drawn as a circle one unit larger than its size and centred in
                    // the rectangle. For example, size 4 gives diameter 5 and radius 2.5; with
                    // centre (68,52) the circle starts at (65.5,49.5).
                    float fMs = (float)nudPointSize.Value + 1;
                    float fs = fMs / 2f;
                    // The fill is drawn only when not transparent and the size is at least 0.1.
                    if (!chkFillTransp.Checked && (float)nudPointSize.Value >= 0.1f)
                    {
                        using (Brush pBrush = new SolidBrush(lblFillClr.BackColor))
                            oGraph.FillEllipse(pBrush, fX - fs, fY - fs, fMs, fMs);
                    }
                    if (!chkLineTransp.Checked && (float)nudLineSize.Value >= 0.1f)
                    {
                        using (Pen pPen = new Pen(lblLineClr.BackColor, fLineWidth))
                            oGraph.DrawEllipse(pPen, fX - fs, fY - fs, fMs, fMs);
                    }
                    break;
            }
        }

        private void picPrev_Paint(object sender, PaintEventArgs e)
        {
            // Redraws on every paint, so the Refresh calls in the edit handlers show the current
            // control values.
            DrawPrev(e.Graphics);
        }

        private void RefreshTPFields()
        {
            lstFields.Items.Clear();
            if(m_pLayer is IFeatureLayer)
            {
                IFeatureClass pFClass = ((IFeatureLayer)m_pLayer).FeatureClass;
                IFields pFields = pFClass.Fields;
                int iFieldCount = pFields.FieldCount;
                IField pField;
                string[] sText = new string[4];
                for (int i = 0; i < iFieldCount; i++)
                {
                    pField = pFields.get_Field(i);
                    sText[0] = pField.AliasName;
                    sText[1] = pField.Name;
                    if (string.IsNullOrEmpty(sText[0]))
                    {
                        sText[0] = sText[1];
                    }
                    // The type column shows the DbType enum name of MapHelper.ToDbType's mapping
                    // of the field type.
                    sText[2] = System.Enum.GetName(typeof(DbType),
                        MapHelper.ToDbType(pField.Type));
                    sText[3] = pField.Length.ToString();
                    ListViewItem lvitem = new ListViewItem(sText);
                    // Tag keeps the alias as loaded. UpdateMapFields compares the edited first
                    // column against it and calls AlterFieldAliasName with the field name for each
                    // changed row.
                    lvitem.Tag = sText[0];
                    lstFields.Items.Add(lvitem);
                }
            }
        }

        /// <summary>
        /// 刷新基本数据页
        /// </summary>
        private void RefreshTPSource()
        {
            ISpatialReference pSR = null;
            StringBuilder sInfo = new StringBuilder();
            //数据源
            if (m_pLayer != null)
            {
                // Feature layers and topology layers share this branch; for a topology pFClass
                // stays null.
                if (m_pLayer is IFeatureLayer || m_pLayer is ITopologyLayer) //要素类数据
                {
                    IFeatureClass pFClass = null;
                    IDataset pDs = null;
                    IFeatureDataset pFDs = null;
                    if (m_pLayer is IFeatureLayer)
                    {
                        pFClass = ((IFeatureLayer)m_pLayer).FeatureClass;
                        pDs = (IDataset)pFClass;
                        pFDs = pFClass.FeatureDataset;
                    }
                    else
                    {
                        ITopology pTp = ((ITopologyLayer)m_pLayer).Topology;
                        pDs = (IDataset)pTp;
                        pFDs = pTp.FeatureDataset;
                    }
                    IWorkspace pWork = pDs.Workspace;
                    string sPath = string.Empty;
                    sInfo.Append("数据库类型：　");
                    // The workspace type selects the text for the database kind and where the path
                    // comes from.
                    if (pWork.Type == esriWorkspaceType.esriFileSystemWorkspace)
                    {
                        sInfo.Append("单文件");
                        sPath = pWork.PathName;
                    }
                    else if (pWork.Type == esriWorkspaceType.esriLocalDatabaseWorkspace)
                    {
                        // A local database workspace is told apart by comparing the factory's
                        // class ID with a fixed GUID string. A match prints 文件数据库; anything else
                        // prints 个人数据库.
                        if (((IUID)pWork.WorkspaceFactory.GetClassID()).Value.ToString()
                                == "{71FE75F0-EA0C-4406-873E-B7D53748AE7E}")
                        {
                            sInfo.Append("文件数据库");
                        }
                        else
                        {
                            sInfo.Append("个人数据库");
                        }

                        sPath = pWork.PathName;
                    }
                    else //esriWorkspaceType.esriRemoteDatabaseWorkspace
                    {
                        // For any other workspace type, server, instance and database are read
                        // from the connection properties. Each GetProperty call has its own try,
                        // so a missing key only leaves that part out.
                        sInfo.Append("空间数据库");
                        //服务器
                        object oParam;
                        try
                        {
                            oParam = pWork.ConnectionProperties.GetProperty("SERVER");
                        }
                        catch (Exception)
                        {
                            oParam = null;
                        }
                        if (oParam != null && !string.IsNullOrEmpty(oParam.ToString()))
                        {
                            sPath = oParam.ToString();
                            // A server value whose text is "null" is treated as empty.
                            if (sPath == "null")
                            {
                                sPath = string.Empty;
                            }
                        }
                        //实例
                        string sInst = string.Empty;
                        try
                        {
                            oParam = pWork.ConnectionProperties.GetProperty("INSTANCE");
                        }
                        catch (Exception)
                        {
                            oParam = null;
                        }
                        if (oParam != null)
                        {
                            sInst = oParam.ToString();
                        }
                        //数据库
                        string sDb = string.Empty;
                        try
                        {
                            oParam = pWork.ConnectionProperties.GetProperty("Database");
                        }
                        catch (Exception)
                        {
                            oParam = null;
                        }
                        if (oParam != null)
                        {
                            sDb = oParam.ToString();
                        }
                        // The path becomes the server text, then " [实例]" and the instance, then "
                        // [数据库]" and the database, each added only when non-empty.
                        if (!string.IsNullOrEmpty(sInst))
                        {
                            sPath += " [实例]" + sInst;
                        }
                        if (!string.IsNullOrEmpty(sDb))
                        {
                            sPath += " [数据库]" + sDb;
                        }
                    }
                    sInfo.Append("\r\n数据类型：　　");
                    // pFClass is null only for a topology layer, which is reported as 拓扑.
                    if (pFClass != null)
                    {
                        if (pFClass.FeatureType == esriFeatureType.esriFTAnnotation)
                        {
                            sInfo.Append("注记");
                        }
                        else if (pFClass.FeatureType == esriFeatureType.esriFTRasterCatalogItem)
                        {
                            sInfo.Append("图像集");
                        }
                        else if (pFClass.FeatureType == esriFeatureType.esriFTSimple)
                        {
                            switch (pFClass.ShapeType)
                            {
                                case esriGeometryType.esriGeometryPoint:
                                    sInfo.Append("点");
                                    break;
                                case esriGeometryType.esriGeometryMultipoint:
                                    sInfo.Append("点集");
                                    break;
                                case esriGeometryType.esriGeometryLine:
                                case esriGeometryType.esriGeometryPolyline:
                                    sInfo.Append("线");
                                    break;
                                case esriGeometryType.esriGeometryPolygon:
                                    sInfo.Append("面");
                                    break;
                                default:
                                    sInfo.Append("其它");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        sInfo.Append("拓扑");
                    }
                    sInfo.Append("\r\n位　置：　　　");
                    sInfo.Append(sPath);
                    if (pFDs != null)
                    {
                        sInfo.Append("\r\n所在要素集：　");
                        sInfo.Append(pFDs.Name);
                    }
                    sInfo.Append("\r\n名　称：　　　");
                    sInfo.Append(pDs.Name);
                    sInfo.Append("\r\n\r\n");
                }
                else if (m_pLayer is IRasterLayer) //图像数据
                {
                    sInfo.Append("数据类型：　　图像");
                    sInfo.Append("\r\n位　置：　　　");
                    sInfo.Append(((IRasterLayer)m_pLayer).FilePath);
                    sInfo.Append("\r\n\r\n");
                }
            }
            //数据参考
            if (m_pLayer != null && m_pLayer is IGeoDataset)
            {
                // Uses the layer's spatial reference when the layer is an IGeoDataset, and the
                // map's otherwise, including when the dialog shows the map itself.
                pSR = ((IGeoDataset)m_pLayer).SpatialReference;
            }
            else
            {
                pSR = m_pMap.SpatialReference;
            }
            // Reset to "0" so values from a previous layer are never left in the boxes when the
            // new reference has no XY domain.
            txtMinX.Text = "0";
            txtMaxX.Text = "0";
            txtMinY.Text = "0";
            txtMaxY.Text = "0";
            txtFCInfo.Text = string.Empty;
            if (pSR != null)
            {
                sInfo.Append("坐标参照系名：");
                sInfo.Append(pSR.Name);
                IGeographicCoordinateSystem pGCS = null;
                if (pSR is IProjectedCoordinateSystem)
                {
                    IProjectedCoordinateSystem pPCS = (IProjectedCoordinateSystem)pSR;
                    sInfo.Append("\r\n类　型：　　　投影坐标系");
                    sInfo.Append("\r\n中央经线：　　");
                    sInfo.Append(pPCS.get_CentralMeridian(true));
                    sInfo.Append("\r\n分度带：　　　");
                    int iCode = pPCS.FactoryCode;
                    // The zone-width line is filled from the factory code: 2349–2442 prints 3,
                    // 2327–2348 prints 6, and any other code leaves the line blank.
                    if (iCode>= 2349 && iCode <= 2442)
                    {
                        sInfo.Append("3");
                    }
                    else if (iCode >= 2327 && iCode <= 2348)
                    {
                        sInfo.Append("6");
                    }
                    sInfo.Append("\r\n单　位：　　　");
                    sInfo.Append(pPCS.CoordinateUnit.Name);
                    sInfo.Append("\r\n转换成米：　　");
                    sInfo.Append(pPCS.CoordinateUnit.MetersPerUnit);
                    sInfo.Append("\r\n东伪偏移值： ");
                    sInfo.Append(pPCS.FalseEasting);
                    sInfo.Append("\r\n北伪偏移值： ");
                    sInfo.Append(pPCS.FalseNorthing);
                    sInfo.Append("\r\n比例因子：　　");
                    sInfo.Append(pPCS.ScaleFactor);
                    sInfo.Append("\r\n\r\n地理坐标系名：");
                    pGCS = pPCS.GeographicCoordinateSystem;
                    sInfo.Append(pGCS.Name);
                }
                else if (pSR is IGeographicCoordinateSystem)
                {
                    pGCS = (IGeographicCoordinateSystem)pSR;
                    sInfo.Append("\r\n类　型：　　　地理坐标系");
                }
                if (pGCS != null)
                {
                    sInfo.Append("\r\n单　位：　　　");
                    sInfo.Append(pGCS.CoordinateUnit.Name);
                    sInfo.Append("\r\n转换成弧度：　");
                    sInfo.Append(pGCS.CoordinateUnit.RadiansPerUnit);
                    sInfo.Append("\r\n起始子午线：　");
                    sInfo.Append(pGCS.PrimeMeridian.Name);
                    sInfo.Append("\r\n起始经度：　　");
                    sInfo.Append(pGCS.PrimeMeridian.Longitude);
                    sInfo.Append("\r\n\r\n大地参照系：　");
                    sInfo.Append(pGCS.Datum.Name);
                    ISpheroid pSph = pGCS.Datum.Spheroid;
                    sInfo.Append("\r\n椭球体：　　　");
                    sInfo.Append(pSph.Name);
                    sInfo.Append("\r\n扁平率：　　　");
                    sInfo.Append(pSph.Flattening);
                    sInfo.Append("\r\n长半轴：　　　");
                    sInfo.Append(pSph.SemiMajorAxis);
                    sInfo.Append("\r\n短半轴：　　　");
                    sInfo.Append(pSph.SemiMinorAxis);
                }
                // The XY domain fills the four range boxes only when the reference defines XY
                // precision.
                if (pSR.HasXYPrecision())
                {
                    double dX0, dX1, dY0, dY1;
                    pSR.GetDomain(out dX0, out dX1, out dY0, out dY1);
                    txtMinX.Text = dX0.ToString();
                    txtMaxX.Text = dX1.ToString();
                    txtMinY.Text = dY0.ToString();
                    txtMaxY.Text = dY1.ToString();
                }
                if (pSR.HasMPrecision())
                {
                    double dM0, dM1;
                    pSR.GetMDomain(out dM0, out dM1);
                    sInfo.Append("\r\n\r\nM坐标范围： 　");
                    sInfo.Append(dM0);
                    sInfo.Append(" 至 ");
                    sInfo.Append(dM1);
                }
                if (pSR.HasZPrecision())
                {
                    double dZ0, dZ1;
                    pSR.GetZDomain(out dZ0, out dZ1);
                    sInfo.Append("\r\n\r\nZ坐标范围： 　");
                    sInfo.Append(dZ0);
                    sInfo.Append(" 至 ");
                    sInfo.Append(dZ1);
                    if (pSR.ZCoordinateUnit != null)
                    {
                        sInfo.Append("\r\n单位：");
                        sInfo.Append(pSR.ZCoordinateUnit.Name);
                        sInfo.Append("\r\n转换成米：");
                        sInfo.Append(pSR.ZCoordinateUnit.MetersPerUnit);
                    }
                }
            }
            else
            {
                sInfo.Append("坐标参照系：未定义");
            }
            txtFCInfo.Text = sInfo.ToString();
        }

        /// <summary>
        /// 刷新基本页
        /// </summary>
        private void RefreshTPGeneral()
        {
            if (m_pLayer != null)
            {
                chkVisible.Checked = m_pLayer.Visible;
                if (m_pLayer.MinimumScale <= 0)
                {
                    cmbMinScale.SelectedIndex = 0;
                }
                else
                {
                    // The formatted scale may not be one of the listed items; the combo still
                    // shows it, and SetLayerUI parses it on apply.
                    cmbMinScale.Text = string.Format("1:{0:N2}", m_pLayer.MinimumScale);
                }
                if (m_pLayer.MaximumScale <= 0)
                {
                    cmbMaxScale.SelectedIndex = 0;
                }
                else
                {
                    cmbMaxScale.Text = string.Format("1:{0:N2}", m_pLayer.MaximumScale);
                }

                if (m_pLayer is IFeatureLayer)
                {
                    chkSelect.Enabled = true;
                    chkSelect.Checked = ((IFeatureLayer)m_pLayer).Selectable;
                }
                else
                {
                    // The box is cleared and disabled for layers that are not feature layers;
                    // SetLayerUI applies the selectable flag only to feature layers.
                    chkSelect.Enabled = false;
                    chkSelect.Checked = false;
                }
            }
        }

        private void tabProp_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                // Selecting a page fills it on first show; errors are shown to the user instead of
                // being passed on.
                RefreshTabPageInfo(e.TabPage);
            }
            catch (Exception ex)
            {
                WinHelper.ShowExceptionMsg(ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without ApplyProp; changes already written by Apply remain on the layer.
            this.Close();
        }

        /// <summary>
        /// 最大最小比例设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Scale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox cmb = (ComboBox)sender;
                // Picking "<当前地图比例>" appends the current map scale as a new item and selects it,
                // e.g. 1:25,000.00 for a scale of 25000. The reselect runs this handler again, but
                // the text no longer matches. Each such pick appends another item.
                if (cmb.Text == "<当前地图比例>")
                {
                    int iIndex = cmb.Items.Add(string.Format("1:{0:N2}", m_pMap.MapScale));
                    cmb.SelectedIndex = iIndex;
                }
            }
        }
        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyProp();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Applies, then closes; the designer also gives this button DialogResult OK.
            ApplyProp();
            this.Close();
        }

        /// <summary>
        /// 应用
        /// </summary>
        private void ApplyProp()
        {
            bool bRefresh = false;
            if (m_pLayer != null)
            {
                // The name is applied first. For a feature layer the feature class alias is also
                // changed when the class supports schema edits.
                if (txtName.Text != m_pLayer.Name)
                {
                    m_pLayer.Name = txtName.Text;
                    IFeatureLayer pFLayer = m_pLayer as IFeatureLayer;
                    if (pFLayer != null)
                    {
                        IClassSchemaEdit pEdit = pFLayer.FeatureClass as IClassSchemaEdit;
                        if (pEdit != null)
                        {
                            pEdit.AlterAliasName(txtName.Text);
                        }
                    }
                    bRefresh = true;
                }
            }
            else
            {
                if (txtName.Text != m_pMap.Name)
                {
                    m_pMap.Name = txtName.Text;
                    bRefresh = true;
                }
            }
            //更新页信息
            if (tpGeneral.Tag != null && !string.IsNullOrEmpty(tpGeneral.Tag.ToString()))
            {
                // Only pages filled since the last RefreshMapInfo are written back; layer values
                // on pages never opened stay as they are.
                if (UpdateMapGeneral())
                {
                    bRefresh = true;
                }
            }
            if (tpSubLayers.Tag != null && !string.IsNullOrEmpty(tpSubLayers.Tag.ToString()))
            {
                if (UpdateMapLayers())
                {
                    bRefresh = true;
                }
            }
            if (tpField.Tag != null && !string.IsNullOrEmpty(tpField.Tag.ToString()))
            {
                if (UpdateMapFields())
                {
                    bRefresh = true;
                }
            }
            if (tpSymbol.Tag != null && !string.IsNullOrEmpty(tpSymbol.Tag.ToString()))
            {
                if (UpdateMapSymbol())
                {
                    bRefresh = true;
                }
            }
            if (tpLabel.Tag != null && !string.IsNullOrEmpty(tpLabel.Tag.ToString()))
            {
                if (UpdateMapLabel())
                {
                    bRefresh = true;
                }
            }
            if (tpFilter.Tag != null && !string.IsNullOrEmpty(tpFilter.Tag.ToString()))
            {
                if (UpdateMapFilter())
                {
                    bRefresh = true;
                }
            }

            if (bRefresh)
            {
                // The active view and the TOC are refreshed once, and only when some step reported
                // a change.
                m_pToc.ActiveView.Refresh();
                m_pToc.Update();                
            }
        }

        /// <summary>
        /// 设置过滤表达式
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapFilter()
        {
            bool bRefresh = false;
            if (m_pLayer is IFeatureLayerDefinition)
            {
                IFeatureLayerDefinition pFLD = (IFeatureLayerDefinition)m_pLayer;
                // Compares the text exactly; an unchanged filter leaves the definition expression
                // untouched.
                if (txtSqlFilter.Text != pFLD.DefinitionExpression)
                {
                    pFLD.DefinitionExpression = txtSqlFilter.Text;
                    bRefresh = true;
                }
            }
            return bRefresh;
        }

        /// <summary>
        /// 设置标注信息
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapLabel()
        {
            bool bRefresh = false;
            // Runs only when the label settings were marked as edited since they were loaded or
            // last applied.
            if (m_pLayer is IGeoFeatureLayer && lblPrev.Tag != null && lblPrev.Tag.ToString() == "1")
            {
                string[] sPart = null;
                int iCnt = lstLabel.Items.Count;
                LCBoxItem pLCB;
                int i;
                if (iCnt > 0)
                {
                    sPart = new string[iCnt];
                    for (i = 0; i < iCnt; i++)
                    {
                        pLCB = lstLabel.Items[i] as LCBoxItem;
                        // Each field item becomes a bracketed part, e.g. Value NAME gives [NAME].
                        // An empty list leaves sPart null, and LabelLayer then sets an empty
                        // expression.
                        sPart[i] = "[" + pLCB.Value + "]";
                    }
                }

                //标注样式
                ITextSymbol pTextSym = new TextSymbol();
                // The text symbol is built new from the preview's colour and font, with its size
                // taken from the size box.
                pTextSym.Color = ToIColor(lblPrev.ForeColor);
                pTextSym.Size = (double)nupFontSize.Value;
                pTextSym.Font = ESRI.ArcGIS.ADF.Converter.ToStdFont(lblPrev.Font);
                LabelLayer(m_pLayer, chkShowLabel.Checked,
                    chkLblOverlay.Checked, pTextSym, sPart, cmbLink.Text);
                
                //保存标注设置
                lblPrev.Tag = string.Empty;
                bRefresh = true;
            }
            return bRefresh;
        }

        /// <summary>
        /// 设置样式
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapSymbol()
        {
            bool bRefresh = false;
            //保存之前选中项的修改
            SaveSymbolInfo();
            // SaveSymbolInfo has just flushed the current row. Every row whose Tag is 1 is now
            // pushed to the renderer and its Tag reset to 0.
            if (m_pLayer is IGeoFeatureLayer)
            {
                IGeoFeatureLayer pFLayer = (IGeoFeatureLayer)m_pLayer;
                foreach (ListViewItem item in lsvSymbol.Items)
                {
                    if ((int)item.Tag == 1)
                    {
                        bRefresh = true;

                        // Group.Name and item.Name hold the legend group and class indexes set in
                        // RefreshTPSymbol.
                        UpdateSymbolToLayer(pFLayer, (ISymbol)item.SubItems[0].Tag,
                            int.Parse(item.Group.Name), int.Parse(item.Name));
                        item.Tag = 0;
                    }
                }
            }
            return bRefresh;
        }

        /// <summary>
        /// 更新显示符号
        /// </summary>
        /// <param name="pFLayer"></param>
        /// <param name="pSym"></param>
        /// <param name="iGroup">第几组</param>
        /// <param name="iClass">组中的第几组级</param>
        private void UpdateSymbolToLayer(IGeoFeatureLayer pFLayer, ISymbol pSym, int iGroup, int iClass)
        {
            IFeatureRenderer pFeaRend = pFLayer.Renderer;
            // A simple renderer has a single symbol, so the indexes are ignored. The other two
            // renderers are located by legend group and class index, matching how RefreshTPSymbol
            // read them.
            if (pFeaRend is ISimpleRenderer)
            {
                ISimpleRenderer pSimRend = pFeaRend as ISimpleRenderer;
                pSimRend.Symbol = pSym;
            }
            else if (pFeaRend is IClassBreaksRenderer)
            {
                ILegendInfo pLegInfo = pFeaRend as ILegendInfo;
                ILegendGroup pLegGrp = pLegInfo.get_LegendGroup(iGroup);
                ILegendClass pLegCls = pLegGrp.get_Class(iClass);
                pLegCls.Symbol = pSym;
            }
            else if (pFeaRend is IUniqueValueRenderer)
            {
                ILegendInfo pLegInfo = pFeaRend as ILegendInfo;
                ILegendGroup pLegGrp = pLegInfo.get_LegendGroup(iGroup);
                ILegendClass pLegCls = pLegGrp.get_Class(iClass);
                pLegCls.Symbol = pSym;
            }
        }

        private bool UpdateMapFields()
        {
            bool bRefresh = false;
            IFeatureLayer pFLayer = m_pLayer as IFeatureLayer;
            //更新图层显示名称
            if (pFLayer != null)
            {
                // Calls AlterFieldAliasName only for rows whose first column differs from the
                // alias stored in Tag at load time.
                IClassSchemaEdit pEdit = pFLayer.FeatureClass as IClassSchemaEdit;
                if (pEdit != null)
                {
                    foreach (ListViewItem item in lstFields.Items)
                    {
                        if (item.Tag == null || item.Tag.ToString() != item.SubItems[0].Text)
                        {
                            pEdit.AlterFieldAliasName(item.SubItems[1].Text, item.SubItems[0].Text);
                        }
                    }
                }
            }
            return bRefresh;
        }

        /// <summary>
        /// 更新图层信息
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapLayers()
        {
            bool bRefresh = false;
            bool bSel = true;
            ILayer pLayer;
            IFeatureLayer pFLayer;
            IClassSchemaEdit pEdit;
            foreach (ListViewItem item in lstLayers.Items)
            {
                // Only 否 in column 2 means not selectable. Any other text, including the empty
                // cell of a layer that is not a feature layer, means selectable.
                pLayer = item.Tag as ILayer;
                //是否可选
                if (item.SubItems[2].Text == "否")
                {
                    bSel = false;
                }
                else
                {
                    bSel = true;
                }
                //图层别名
                if (item.SubItems[0].Text != pLayer.Name)
                {
                    // Renames the row's layer and, for a feature layer, its feature class alias,
                    // the same way ApplyProp does for the dialog's own layer.
                    pLayer.Name = item.SubItems[0].Text;
                    pFLayer = pLayer as IFeatureLayer;
                    //更改数据显示别名
                    if (pFLayer != null)
                    {
                        pEdit = pFLayer.FeatureClass as IClassSchemaEdit;
                        if (pEdit != null)
                        {
                            pEdit.AlterAliasName(item.SubItems[0].Text);
                        }
                    }

                    bRefresh = true;
                }
                // Visibility, the selectable flag and both scale columns are applied through
                // SetLayerUI.
                if (SetLayerUI(pLayer, item.Checked, bSel, item.SubItems[3].Text, item.SubItems[4].Text))
                {
                    bRefresh = true;
                }
            }
            return bRefresh;
        }

        /// <summary>
        /// 更新常规信息
        /// </summary>
        /// <returns></returns>
        private bool UpdateMapGeneral()
        {
            // Writes the General page's visibility, selectable flag and scale combos to the
            // dialog's layer.
            return SetLayerUI(m_pLayer, chkVisible.Checked, chkSelect.Checked, cmbMinScale.Text,
                cmbMaxScale.Text);
        }

        /// <summary>
        /// 更新图层可见性等
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="bVis"></param>
        /// <param name="bSel"></param>
        /// <param name="sMinScal"></param>
        /// <param name="sMaxScal"></param>
        /// <returns></returns>
        private bool SetLayerUI(ILayer pLayer, bool bVis, bool bSel, string sMinScal, string sMaxScal)
        {
            bool bRefresh = false;
            if (pLayer != null)
            {
                int j;
                //是否可见
                if (bVis != pLayer.Visible)
                {
                    // Making a layer visible also shows all its descendants and every group above
                    // it. Hiding a layer changes only that layer.
                    pLayer.Visible = bVis;
                    //如果可见，父图层和子图必须可见
                    if (bVis)
                    {
                        if (pLayer is ICompositeLayer)
                        {
                            SetChildVisible((ICompositeLayer)pLayer, true);
                        }

                        //反向查找父图层
                        for (j = m_pMap.LayerCount - 1; j >= 0; j--)
                        {
                            // Scans the map's top-level layers from last to first. The first
                            // composite layer that contains the layer at any depth has its inner
                            // chain made visible by SetParentVisible, and is then set visible
                            // itself. For example, if group A holds group B, which holds L,
                            // SetParentVisible(A, L) finds L inside B, sets B visible and returns
                            // true, and A is then set visible.
                            ILayer pParentLayer = m_pMap.get_Layer(j);
                            if (pParentLayer is ICompositeLayer)
                            {
                                if (SetParentVisible((ICompositeLayer)pParentLayer,
                                    pLayer, true))
                                {
                                    pParentLayer.Visible = true;
                                    break;
                                }
                            }
                        }
                    }
                    bRefresh = true;
                }

                if (pLayer is IFeatureLayer)
                {
                    //是否可选
                    IFeatureLayer pFeaLayer = pLayer as IFeatureLayer;
                    if (bSel != pFeaLayer.Selectable)
                    {
                        pFeaLayer.Selectable = bSel;
                        bRefresh = true;
                    }
                }

                //显示范围
                double dScal = 0;
                double dOldScal = pLayer.MinimumScale;
                // Only the text after the colon is parsed: "1:10,000.00" gives 10000, since
                // double.TryParse's default styles accept group separators. "<没有>" has no colon
                // and does not parse, so dScal becomes 0, meaning no limit.
                j = sMinScal.IndexOf(':');
                if (j >= 0)
                {
                    sMinScal = sMinScal.Substring(j + 1);
                }
                double.TryParse(sMinScal.Trim(), out dScal);
                // Compared exactly; the layer is changed, and a refresh requested, only when the
                // value differs.
                if (dScal != dOldScal)
                {
                    pLayer.MinimumScale = dScal;
                    bRefresh = true;
                }
                //最大比例
                dOldScal = pLayer.MaximumScale;
                j = sMaxScal.IndexOf(':');
                if (j >= 0)
                {
                    sMaxScal = sMaxScal.Substring(j + 1);
                }
                double.TryParse(sMaxScal.Trim(), out dScal);
                if (dScal != dOldScal)
                {
                    pLayer.MaximumScale = dScal;
                    bRefresh = true;
                }
            }
            return bRefresh;
        }

        /// <summary>
        /// 设置所有的子图
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="bVisible"></param>
        private void SetChildVisible(ICompositeLayer pLayer,bool bVisible)
        {            
            ILayer pSubLayer;
            int j;
            //子图
            for (j = pLayer.Count - 1; j >= 0; j--)
            {
                pSubLayer = pLayer.get_Layer(j);
                pSubLayer.Visible = bVisible;
                if (pSubLayer is ICompositeLayer)
                {
                    SetChildVisible((ICompositeLayer)pSubLayer, bVisible);
                }
            }
        }
        
        /// <summary>
        /// 设置父图层可见
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="bVisible"></param>
        private bool SetParentVisible(ICompositeLayer pRootLayer, 
            ILayer pLayer, bool bVisible)
        {
            ILayer pSubLayer;
            int j;
            // Returns true when pLayer lies anywhere under pRootLayer. On the way back, each
            // composite on that path is given bVisible; the root itself is set by the caller. A
            // composite child is searched before it is compared with pLayer.
            for (j = pRootLayer.Count - 1; j >= 0; j--)
            {
                pSubLayer = pRootLayer.get_Layer(j);                
                if (pSubLayer is ICompositeLayer &&
                    SetParentVisible((ICompositeLayer)pSubLayer, pLayer, bVisible))
                {
                    pSubLayer.Visible = bVisible;
                    return true;
                }
                else if (ReferenceEquals(pSubLayer, pLayer))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

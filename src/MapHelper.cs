/*
 * Static GIS helpers that keep one process-wide geodatabase workspace and one editor object, open
 * that workspace from the connection chosen through DbHelper, and load its feature classes,
 * rasters and raster catalogs into a map control. Edit work is bracketed by WorkspaceBeginEdit,
 * which returns a save-state code, and WorkspaceStopEdit, which must receive that code back to
 * restore any session that was already running. Other helpers store key/value settings on controls
 * or in layer descriptions, and locate geometries on a map after projecting a copy into the map's
 * spatial reference. The rest run envelope tests, build spatial references, track loaded items in
 * a static registry and cache a table of topology rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Carto;

using ESRI.ArcGIS.AnalysisTools;

namespace MelreRia.CommModule
{
    /// <summary>
    /// Holds no instance state: every member is static, and the workspace, editor and topology-rule
    /// fields at the end are shared by all callers in the process.
    /// </summary>
    public class MapHelper
    {
        /// <summary>
        /// 设置或获取全局的工作空间
        /// </summary>
        public static IWorkspace MainWorkspace
        {
            // Returns whatever was last assigned or opened by OpenMainWorkspace; null means no
            // workspace is open, and then LoadSysFeatureClass returns false and ValidateUser
            // returns NONE.
            get { return m_pWorkspace; }
            // Assigning only replaces the reference and does not release the previous workspace,
            // so call CloseMainWorkspace first if that COM object should be freed.
            set { m_pWorkspace = value; }
        }

        /// <summary>
        /// 关闭全局工作空间
        /// </summary>
        public static void CloseMainWorkspace()
        {
            // Does nothing when no workspace is open, so repeated calls are harmless.
            if (m_pWorkspace != null)
            {
                // FinalReleaseComObject drops every runtime reference to the COM object at once,
                // so any other .NET variable still holding this workspace becomes unusable
                // afterwards; clearing the field next lets OpenMainWorkspace open a fresh one.
                if (System.Runtime.InteropServices.Marshal.IsComObject(m_pWorkspace)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(m_pWorkspace);
                m_pWorkspace = null;
            }
        }

        /// <summary>
        /// 获取全局唯一编辑控件对象
        /// </summary>
        public static IEngineEditor Editor
        {
            get
            {
                // Created on first access and then reused, so every caller shares one editor and
                // its EditWorkspace; the getter never returns null.
                if (m_pEditor == null)
                {
                    m_pEditor = new EngineEditorClass();
                }
                return m_pEditor;
            }
        }

        /// <summary>
        /// 判断当前是否处于编辑状态
        /// </summary>
        /// <returns></returns>
        public static bool IsBeingEdited()
        {
            // Editor itself cannot be null because its getter creates it, but EditWorkspace stays
            // null until an edit session is bound, so that check must come before the cast to
            // IWorkspaceEdit.
            return ((Editor != null) && (Editor.EditWorkspace != null) && ((IWorkspaceEdit)Editor.EditWorkspace).IsBeingEdited());
        }

        /// <summary>
        /// Prepares pWork, or MainWorkspace when pWork is null, for an edit and reports in
        /// iSaveState how WorkspaceStopEdit must restore it: 0 means editing was started here and
        /// will simply be stopped, 1 means an existing session was reused and will be saved and
        /// reopened. Returns false when the workspace does not support editing or the user declines
        /// to save pending work.
        /// </summary>
        public static bool WorkspaceBeginEdit(IWorkspace pWork, bool bCanUndo, out int iSaveState)
        {
            IWorkspaceEdit pEdit = null;
            if (pWork == null)
            {
                pEdit = MainWorkspace as IWorkspaceEdit;
            }
            else
            {
                pEdit = pWork as IWorkspaceEdit;
            }
            // Set before the first return so the out value is defined on every path, including the
            // ones that return false.
            iSaveState = 0;
            if (pEdit == null)
            {
                return false;
            }
            // No session yet: start one with the requested undo setting; state 0 tells
            // WorkspaceStopEdit not to reopen anything after stopping.
            if (!pEdit.IsBeingEdited())
            {
                pEdit.StartEditing(bCanUndo);
                iSaveState = 0;
                return true;
            }
            //已经处于编辑状态
            if (bCanUndo)
            {
                // A session is running and undo is wanted: keep it and only switch undo on;
                // WorkspaceStopEdit will later save the whole session, including edits made before
                // this call.
                pEdit.EnableUndoRedo();
                iSaveState = 1;
                return true;
            }
            //不能记录撤消，需要判断当前是否已经有编辑，如果有提示
            bool bHaveEdit = false, bHaveUndos = false, bHaveRedos = false;

            // Any pending edit, undo or redo counts as earlier work that WorkspaceStopEdit will
            // commit together with this operation, because the operation runs with undo disabled.
            pEdit.HasEdits(ref bHaveEdit);
            pEdit.HasUndos(ref bHaveUndos);
            pEdit.HasRedos(ref bHaveRedos);
            if (bHaveEdit || bHaveUndos || bHaveRedos)
            {
                // Only a Yes answer continues; No falls through to return false with iSaveState
                // still 0, leaving the session and its undo history untouched.
                if (MessageBox.Show("执行本操作将会自动保存当前所有的修改（保存后不能撤消这些修改）。是否继续进行？\n\n如果不想保存当前的修改，请选择【否】，然后撤消编辑到适当的状态，或手动退出编辑状态再进行本操作", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Undo is switched off for the coming operation, and state 1 makes
                    // WorkspaceStopEdit save and then reopen the session.
                    pEdit.DisableUndoRedo();
                    iSaveState = 1;
                    return true;
                }
            }
            else
            {
                //没有修改
                pEdit.DisableUndoRedo();
                iSaveState = 1;
                return true;
            }
            // Reached only when pending work existed and the user answered No.
            return false;
        }

        /// <summary>
        /// Ends an edit begun by WorkspaceBeginEdit; pass the same pWork and the iSaveState it
        /// produced. bAbort true discards the edits instead of saving them. Returns silently when
        /// the workspace is not editable or is not in an edit session.
        /// </summary>
        public static void WorkspaceStopEdit(IWorkspace pWork, int iSaveState, bool bAbort)
        {
            IWorkspaceEdit pEdit = null;
            if (pWork == null)
            {
                pEdit = MainWorkspace as IWorkspaceEdit;
            }
            else
            {
                pEdit = pWork as IWorkspaceEdit;
            }
            if (pEdit == null || !pEdit.IsBeingEdited())
            {
                return;
            }

            // For a versioned workspace whose version was redefined by another session since
            // editing began, the edits are reconciled first; Reconcile returning true is treated
            // as a conflict and thrown, so StopEditing is never reached and the session stays
            // open.
            IVersion2 pVer = pEdit as IVersion2;
            if (pVer != null && pVer.IsRedefined)
            {
                IVersionEdit4 pVer4 = pEdit as IVersionEdit4;
                if (pVer4 != null && pVer4.Reconcile(pVer.VersionName))
                {
                    throw new Exception("保存数据有冲突：其它用户可能修改了相同的信息。请退出操作，重新编辑");
                }
            }

            try
            {
                // Saves unless bAbort is set; if saving throws, the error is shown and the session
                // is stopped without saving, so the workspace leaves this block out of edit mode
                // unless that second call throws as well.
                pEdit.StopEditing(!bAbort);
            }
            catch (Exception ex)
            {
                WinHelper.ShowExceptionMsg(ex, 2);
                pEdit.StopEditing(false);
            }

            // State 1 from WorkspaceBeginEdit reopens the earlier session with undo enabled, any
            // other nonzero value reopens it without undo, and 0 leaves editing stopped.
            if (iSaveState != 0)
            {
                bool bRes = (iSaveState == 1);
                pEdit.StartEditing(bRes);
            }
        }

        /// <summary>
        /// 取得地图控件所在的窗体
        /// </summary>
        /// <param name="pMapCtrl">地图控件</param>
        /// <returns>地图控件所在的窗体</returns>
        public static Form MapForm(IMapControl2 pMapCtrl)
        {
            // Delegates to the IActiveView overload using the control's active view.
            return MapForm(pMapCtrl.ActiveView);
        }

        /// <summary>
        /// 取得视图所在的窗体
        /// </summary>
        /// <param name="pView">视图</param>
        /// <returns>视图所在的窗体</returns>
        public static Form MapForm(IActiveView pView)
        {
            //一定要用静态函数
            Control ctrl = Control.FromHandle(new IntPtr(pView.ScreenDisplay.hWnd));
            // Control.FromHandle returns null when the display's window handle does not belong to
            // a Windows Forms control in this process, and then no form is returned.
            if (ctrl != null)
            {
                // FindForm walks up the parent chain and returns null when the control is not
                // placed on a form.
                return ctrl.FindForm();
            }
            return null;
        }

        /// <summary>
        /// 从hook取得MapControl对象，如果hook不是MapControl，则返回NULL
        /// </summary>
        /// <param name="hook"></param>
        /// <returns></returns>
        public static IMapControl2 GetMapControlFromHook(object hook)
        {
            //如果传入的hook是hookhelper对象，取得hook的引用
            if (hook is IHookHelper)
            {
                // Commands may receive either the hook helper or the raw hook, so the helper is
                // unwrapped first and both cases continue the same way.
                hook = ((IHookHelper)hook).Hook;
            }
            //在菜单或工具里面可能就是MapControl
            IMapControl2 pMapCtrl = hook as IMapControl2;
            //如果不是，再判断hook是不是ToolbarControl，然后取出它的内部的MapControl
            if (pMapCtrl == null && hook is IToolbarControl)
            {
                // A toolbar's buddy is the control it drives; it is returned only when that buddy
                // is a map control, otherwise the result is null.
                pMapCtrl = ((IToolbarControl)hook).Buddy as IMapControl2;
            }
            return pMapCtrl;
        }

        /// <summary>
        /// 从hook取得PageLayoutControl对象，如果hook不是MapControl，则返回NULL
        /// </summary>
        /// <param name="hook"></param>
        /// <returns></returns>
        public static IPageLayoutControl2 GetPageLayoutFromHook(object hook)
        {
            //如果传入的hook是hookhelper对象，取得hook的引用
            if (hook is IHookHelper)
            {
                hook = ((IHookHelper)hook).Hook;
            }
            //在菜单或工具里面可能就是MapControl
            IPageLayoutControl2 pLayCtrl = hook as IPageLayoutControl2;
            //如果不是，再判断hook是不是ToolbarControl，然后取出它的内部的MapControl
            if (pLayCtrl == null && hook is IToolbarControl)
            {
                // Same toolbar fallback as GetMapControlFromHook, but only a page layout buddy is
                // accepted.
                pLayCtrl = ((IToolbarControl)hook).Buddy as IPageLayoutControl2;
            }
            return pLayCtrl;
        }



        /// <summary>
        /// 在控件中设置一个键值对属性
        /// </summary>
        /// <param name="oCtrol">控件对象，为 IMapControl3,IPageLayoutControl2,ITOCControl,LayerElementClass或SceneControl</param>
        /// <param name="sKey">属性名</param>
        /// <param name="oVal">属性值</param>
        /// <returns>成功返回true</returns>
        public static bool SetControlPropertyValue(object oCtrol, string sKey, object oVal)
        {
            // Uses two storage schemes: layers keep values inside their description text as
            // &-separated key=value pairs, while the listed controls keep a Dictionary<string,
            // object> in CustomProperty. Returns false for any other object or for a layer without
            // general properties; a control whose CustomProperty holds anything but such a
            // dictionary has it replaced by a new one.
            bool bRes = false;
            if (oCtrol is ILayer)//如果是图层，则保存图层的说明属性
            {
                if (oVal == null)
                {
                    // Null is stored as an empty value because the description text can only hold
                    // strings.
                    oVal = string.Empty;
                }
                ILayerGeneralProperties pLyrG = oCtrol as ILayerGeneralProperties;
                if (pLyrG != null)
                {
                    // A leading & is added so that the first pair can be found by the same "&key="
                    // search as every other pair; all offsets below refer to this padded text.
                    string sDesc = "&" + pLyrG.LayerDescription;
                    string sNew = string.Empty;
                    string sEnd = string.Empty;
                    string sNode = string.Format("{0}={1}", sKey, oVal.ToString());
                    int iBeg = sDesc.IndexOf("&" + sKey + "=");
                    int iEqu = -1;
                    // Example: description "a=1&b=2", setting b=3: sDesc is "&a=1&b=2", iBeg is 4,
                    // sNew becomes "a=1", no later & is found so sEnd stays empty, and the result
                    // is "a=1&b=3". Setting a=9 instead gives iBeg 0, an empty sNew, sEnd "&b=2"
                    // and the result "a=9&b=2".
                    if (iBeg >= 0)
                    {
                        if (iBeg > 0)
                        {
                            sNew = sDesc.Substring(1, iBeg - 1);
                        }
                        // The search for the next pair starts just past "&key="; everything from
                        // that & onwards is kept unchanged as sEnd.
                        iEqu = sDesc.IndexOf('&', iBeg + sKey.Length + 2);
                        if (iEqu > 0)
                        {
                            sEnd = sDesc.Substring(iEqu);
                        }
                    }
                    else
                    {
                        // Key not present: the whole existing description is kept, and the new
                        // pair is appended after an & or written alone when the description is
                        // empty.
                        sNew = pLyrG.LayerDescription;
                    }
                    // Joins the parts so that no leading or doubled & appears; only the first
                    // occurrence of the key is replaced.
                    pLyrG.LayerDescription = (sNew != string.Empty ? (sNew + "&") : sNew) + sNode + sEnd;
                    bRes = true;
                }
            }
            else
            {
                Dictionary<string, object> dicProps = null;
                // Each branch fetches the control's dictionary and, on first use, creates one and
                // attaches it, so a later GetControlPropertyValue call on the same control finds
                // it.
                if (oCtrol is IMapControl3)
                {
                    dicProps = ((IMapControl3)oCtrol).CustomProperty as Dictionary<string, object>;
                    if (dicProps == null)
                    {
                        dicProps = new Dictionary<string, object>();
                        ((IMapControl3)oCtrol).CustomProperty = dicProps;
                    }
                }
                else if (oCtrol is IPageLayoutControl2)
                {
                    dicProps = ((IPageLayoutControl2)oCtrol).CustomProperty as Dictionary<string, object>;
                    if (dicProps == null)
                    {
                        dicProps = new Dictionary<string, object>();
                        ((IPageLayoutControl2)oCtrol).CustomProperty = dicProps;
                    }
                }
                else if (oCtrol is ITOCControl)
                {
                    dicProps = ((ITOCControl)oCtrol).CustomProperty as Dictionary<string, object>;
                    if (dicProps == null)
                    {
                        dicProps = new Dictionary<string, object>();
                        ((ITOCControl)oCtrol).CustomProperty = dicProps;
                    }
                }
                else if (oCtrol is IToolbarControl)
                {
                    dicProps = ((IToolbarControl)oCtrol).CustomProperty as Dictionary<string, object>;
                    if (dicProps == null)
                    {
                        dicProps = new Dictionary<string, object>();
                        ((IToolbarControl)oCtrol).CustomProperty = dicProps;
                    }
                }
                else if (oCtrol is IToolbarItem)
                {
                    dicProps = ((IToolbarItem)oCtrol).CustomProperty as Dictionary<string, object>;
                    if (dicProps == null)
                    {
                        dicProps = new Dictionary<string, object>();
                        ((IToolbarItem)oCtrol).CustomProperty = dicProps;
                    }
                }
                if (dicProps != null)
                {
                    // An existing key is overwritten rather than added again, so Add is only
                    // reached for a new key and cannot throw on a duplicate.
                    if (dicProps.ContainsKey(sKey))
                    {
                        dicProps[sKey] = oVal;
                    }
                    else
                    {
                        dicProps.Add(sKey, oVal);
                    }
                    bRes = true;
                }
            }
            return bRes;
        }

        /// <summary>
        /// 取得保存在控件中的属性值
        /// </summary>
        /// <param name="oCtrol">控件对象，为 IMapControl3,IPageLayoutControl2,ITOCControl,LayerElementClass或SceneControl</param>
        /// <param name="sKey">属性名</param>
        /// <returns>返回属性值  </returns>
        public static object GetControlPropertyValue(object oCtrol, string sKey)
        {
            // Missing keys, unsupported objects and controls without a dictionary all yield an
            // empty string rather than null; values read from a layer are always strings, while
            // control values come back as the object that was stored.
            object oRes = string.Empty;
            if (oCtrol is ILayer)
            {
                ILayerGeneralProperties pLyrG = oCtrol as ILayerGeneralProperties;
                if (pLyrG != null)
                {
                    string sDesc = "&" + pLyrG.LayerDescription;
                    int iBeg = sDesc.IndexOf("&" + sKey + "=");
                    if (iBeg >= 0)
                    {
                        // Moves past "&key=" to the first character of the value, which ends at
                        // the next & or at the end of the text. Example: "&a=1&b=2" with key b
                        // gives iBeg 4, then 7, no further &, so the result is "2".
                        iBeg += sKey.Length + 2;
                        int iEqu = sDesc.IndexOf('&', iBeg);
                        if (iEqu < 0)
                        {
                            iEqu = sDesc.Length;
                        }
                        oRes = sDesc.Substring(iBeg, iEqu - iBeg);
                    }
                }
            }
            else
            {
                Dictionary<string, object> dicProps = null;
                if (oCtrol is IMapControl3)
                {
                    dicProps = ((IMapControl3)oCtrol).CustomProperty as Dictionary<string, object>;
                }
                else if (oCtrol is IPageLayoutControl2)
                {
                    dicProps = ((IPageLayoutControl2)oCtrol).CustomProperty as Dictionary<string, object>;
                }
                else if (oCtrol is ITOCControl)
                {
                    dicProps = ((ITOCControl)oCtrol).CustomProperty as Dictionary<string, object>;
                }
                else if (oCtrol is IToolbarControl)
                {
                    dicProps = ((IToolbarControl)oCtrol).CustomProperty as Dictionary<string, object>;
                }
                else if (oCtrol is IToolbarItem)
                {
                    dicProps = ((IToolbarItem)oCtrol).CustomProperty as Dictionary<string, object>;
                }
                // Unlike the setter this never creates a dictionary, so reading leaves the control
                // unchanged.
                if (dicProps != null && dicProps.ContainsKey(sKey))
                {
                    oRes = dicProps[sKey];
                }
            }
            return oRes;
        }

        /// <summary>
        /// 取得图层对应的行政区代码
        /// </summary>
        /// <param name="gLayer">图层组对象</param>
        /// <returns>代码</returns>
        public static string getGLayerCode(IGroupLayer gLayer)
        {
            // The code is stored under the key xzqdm in the layer description; a group layer
            // without that key yields an empty string.
            return GetControlPropertyValue(gLayer, "xzqdm").ToString();
        }

        /// <summary>
        /// 设置图层组对应的行政区代码
        /// </summary>
        /// <param name="gLayer">图层组对象</param>
        /// <param name="code">代码</param>
        public static void setGLayerCode(IGroupLayer gLayer, string code)
        {
            SetControlPropertyValue(gLayer, "xzqdm", code);
        }

        /// <summary>
        /// 获取地图文档中行政区范围图层
        /// </summary>
        /// <param name="map">地图文档</param>
        /// <returns>行政区范围图层组集</returns>
        public static IDictionary<string, ESRI.ArcGIS.Carto.IGroupLayer> getCurXianLayers(ESRI.ArcGIS.Carto.IMap map)
        {
            // Only the map's top-level layers are examined, not layers nested inside groups. Group
            // layers without a code are skipped, and when two carry the same code the later one in
            // the layer list wins.
            IDictionary<string, IGroupLayer> xianLayers = new Dictionary<string, IGroupLayer>();
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayer layer = map.get_Layer(i);
                if (layer is IGroupLayer)
                {
                    IGroupLayer gLayer = layer as IGroupLayer;
                    string gCode = getGLayerCode(gLayer);
                    if (!string.IsNullOrEmpty(gCode))
                    {
                        xianLayers[gCode] = gLayer;
                    }
                }
            }
            return xianLayers;
        }


        /// <summary>
        /// 打开主要的工作空间
        /// </summary>
        /// <returns>成功返回true</returns>
        public static bool OpenMainWorkspace(IMapControl2 pMapCtrl)
        {
            // Returns at once when a workspace is already open; call CloseMainWorkspace first to
            // reconnect with different settings.
            if (m_pWorkspace != null)
            {
                return true;
            }
            try
            {
                // ChangeDatabase must run first: it makes DbHelper's current connection the one
                // the user selected, and the connection string and database type read below come
                // from that connection.
                DbHelper.ChangeDatabase();
                string sServer, sUser, sPwd, sSDE;
                IWorkspaceFactory pWorkFact;
                IPropertySet pPropSet = new PropertySetClass();
                //经过ChangeDatabase后，DbHlper.CurDbconnection对象变成了当前用户配置选择的连接，因此直接用其创建连接
                DbConnectionStringBuilder dcsb = DbHelper.ConnectionStringInfo();
                DatabaseType dbType = DbHelper.CurDatabaseType;
                if (dbType == DatabaseType.Oracle)
                {
                    sServer = (string)dcsb["Data Source"];
                    sUser = (string)dcsb["User ID"];
                    if (dcsb.ContainsKey("Password"))
                        sPwd = (string)dcsb["Password"];
                    else
                        sPwd = string.Empty;
                    // The Oracle version defaults to 10g when the OracleVer app setting is absent
                    // or empty; with server srv this gives the instance sde:oracle10g:srv and a
                    // PASSWORD value of the password followed by @srv.
                    string oraVer = System.Configuration.ConfigurationManager.AppSettings["OracleVer"];
                    if (string.IsNullOrEmpty(oraVer))
                        oraVer = "10g";
                    pPropSet.SetProperty("SERVER", "null");
                    pPropSet.SetProperty("INSTANCE", "sde:oracle" + oraVer + ":" + sServer);
                    pPropSet.SetProperty("USER", sUser);
                    pPropSet.SetProperty("PASSWORD", sPwd + "@" + sServer);
                    pPropSet.SetProperty("VERSION", "sde.DEFAULT");
                    pWorkFact = new SdeWorkspaceFactoryClass();
                    m_pWorkspace = pWorkFact.Open(pPropSet, 0);
                }
                else if (dbType == DatabaseType.Access)
                {
                    // For Access, the connection's Data Source entry is used as the geodatabase
                    // file path.
                    sSDE = (string)dcsb["Data Source"];
                    pPropSet.SetProperty("DATABASE", sSDE);
                    pWorkFact = new AccessWorkspaceFactoryClass();
                    m_pWorkspace = pWorkFact.Open(pPropSet, 0);
                }
                else if (dbType == DatabaseType.SqlServer)
                {
                    sServer = (string)dcsb["Data Source"];
                    if (dcsb.ContainsKey("User ID"))
                        sUser = (string)dcsb["User ID"];
                    else
                        sUser = string.Empty;
                    if (dcsb.ContainsKey("Password"))
                        sPwd = (string)dcsb["Password"];
                    else
                        sPwd = string.Empty;
                    string sDatabase;
                    // Without an Initial Catalog the database name falls back to the user name,
                    // which is itself empty when no User ID is given.
                    if (dcsb.ContainsKey("Initial Catalog"))
                        sDatabase = (string)dcsb["Initial Catalog"];
                    else
                        sDatabase = sUser;
                    
                    pPropSet.SetProperty("SERVER", "null");
                    pPropSet.SetProperty("INSTANCE", "sde:sqlserver:" + sServer);
                    // No user name selects operating-system authentication with the dbo-owned
                    // default version; with a user name the credentials are passed and the
                    // sde-owned default version is used.
                    if (string.IsNullOrEmpty(sUser))
                    {
                        pPropSet.SetProperty("AUTHENTICATION_MODE", "OSA");
                        pPropSet.SetProperty("VERSION", "dbo.DEFAULT");
                    }
                    else
                    {
                        pPropSet.SetProperty("USER", sUser);
                        pPropSet.SetProperty("PASSWORD", sPwd);
                        pPropSet.SetProperty("VERSION", "sde.DEFAULT");
                    }           
                    pPropSet.SetProperty("Database", sDatabase);
                    pWorkFact = new ESRI.ArcGIS.DataSourcesGDB.SdeWorkspaceFactoryClass();
                    m_pWorkspace = pWorkFact.Open(pPropSet, 0);
                }

            }
            catch (Exception ex)
            {
                // A failed open leaves no partly opened workspace behind before the exception is
                // passed on to the caller.
                m_pWorkspace = null;
                throw ex;
            }
            // For a database type with no branch above, m_pWorkspace stays null and the method
            // returns false instead of throwing.
            return m_pWorkspace != null;
        }

        /// <summary>
        /// 载入工作空间中的图层及数据表
        /// </summary>
        /// <param name="oMapCtrl">地图控件对象</param>
        /// <param name="sXZQH">地域代码</param>
        /// <returns>成功返回true</returns>
        public static bool LoadSysFeatureClass(IMapControl2 oMapCtrl, string sXZQH)
        {
            // Requires a successful OpenMainWorkspace; otherwise nothing is loaded and false is
            // returned.
            if (m_pWorkspace == null)
                return false;
            ILayer pLayer;

            IFeatureWorkspace pWork = m_pWorkspace as IFeatureWorkspace;
            IFeatureDataset pFD; //当成公共数据集处理
            bool bLoadAll = false;
            string sName = string.Empty;
            try
            {
                // With an empty dataset name, every standalone feature class is loaded instead of
                // a single feature dataset.
                if (string.IsNullOrEmpty(sName))
                {
                    bLoadAll = true;
                }
                else
                {
                    pFD = pWork.OpenFeatureDataset(sName);
                    if (pFD != null)
                    {
                        pLayer = MxdMapLayer.GetOpenLayer(oMapCtrl.Map, (IDataset)pFD);
                        if (pLayer == null)
                        {
                            pLayer = MxdMapLayer.LoadLayer(pFD);
                        }
                        if (pLayer != null)
                        {
                            MxdMapLayer.LoadSubLayer(pLayer as IGroupLayer, pFD, string.Empty, sXZQH);

                            oMapCtrl.AddLayer(pLayer);
                        }
                    }
                }
            }
            catch (Exception)
            { }
            //添加独立的矢量图层
            IEnumDataset pEnumF;
            IDataset pFc;
            if (bLoadAll)
            {
                // Each feature class is turned into a layer by MxdMapLayer.LoadLayer; null results
                // are skipped, and each layer is inserted at index LayerCount, after the layers
                // already in the control, so enumeration order is kept.
                pEnumF = m_pWorkspace.get_Datasets(esriDatasetType.esriDTFeatureClass);
                pFc = pEnumF.Next();
                while (pFc != null)
                {
                    pLayer = MxdMapLayer.LoadLayer(pFc);
                    if (pLayer != null)
                    {
                        oMapCtrl.AddLayer(pLayer, oMapCtrl.LayerCount);
                    }
                    pFc = pEnumF.Next();
                }
            }
            //栅格数据集
            pEnumF = m_pWorkspace.get_Datasets(esriDatasetType.esriDTRasterDataset);
            // Raster datasets and then raster catalogs are added whatever bLoadAll is; exceptions
            // in these loops are not caught here and reach the caller, and the layers added before
            // the failure stay in the control.
            pFc = pEnumF.Next();
            while (pFc != null)
            {
                pLayer = MxdMapLayer.LoadLayer(pFc);
                if (pLayer != null)
                {
                    oMapCtrl.AddLayer(pLayer, oMapCtrl.LayerCount);
                }
                pFc = pEnumF.Next();
            }
            //栅格目录
            pEnumF = m_pWorkspace.get_Datasets(esriDatasetType.esriDTRasterCatalog);
            pFc = pEnumF.Next();
            while (pFc != null)
            {
                pLayer = MxdMapLayer.LoadLayer(pFc);
                if (pLayer != null)
                {
                    oMapCtrl.AddLayer(pLayer, oMapCtrl.LayerCount);
                }
                pFc = pEnumF.Next();
            }
            // True means only that the workspace was open, not that any layer was added.
            return true;
        }

        /// <summary>
        /// 检查用户权限
        /// </summary>
        /// <param name="sName">用户名</param>
        /// <param name="sPwd">密码</param>
        /// <returns>取得的操作权限级别</returns>
        public static ConfHelper.emDataOperatePower ValidateUser(string sName, string sPwd)
        {
            // NONE is returned when no workspace is open or when the LMS2USERINFO table does not
            // exist.
            ConfHelper.emDataOperatePower emROLE = ConfHelper.emDataOperatePower.NONE;
            if (MainWorkspace != null && ((IWorkspace2)MainWorkspace).get_NameExists(ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable, "LMS2USERINFO"))
            {
                ITable pTabUser = (MainWorkspace as IFeatureWorkspace).OpenTable("LMS2USERINFO");
                IQueryFilter pFilter = new QueryFilterClass();
                // Single quotes in the name are doubled for the SQL literal; the password is
                // compared in the form produced by Utility.MD5Encrypt, so the table must hold that
                // form rather than the plain text.
                pFilter.WhereClause = "NAME='" + (sName ?? string.Empty).Replace("'", "''") + "' and PWD='" + Utility.MD5Encrypt(sPwd) + "'";
                // The using block disposes the cursor wrapper even if reading throws; only the
                // first matching row is read, and NONE is passed to GetFieldValue as the fallback
                // value.
                using (GisCursorWrap gsor = new GisCursorWrap(pTabUser.Search(pFilter, true)))
                {
                    emROLE = (ConfHelper.emDataOperatePower)Utility.GetFieldValue(gsor.Cursor.NextRow(), "USERRIGHT",ConfHelper.emDataOperatePower.NONE);
                }
            }
            return emROLE;
        }

        /// <summary>
        /// 取得去掉前缀（最后一个“.”之前部分）的名称
        /// </summary>
        /// <param name="sFullName">完整名称</param>
        /// <returns>不含前缀的名称</returns>
        public static string NameNoPrefix(string sFullName)
        {
            // Example: "sde.OWNER.PARCEL" gives "PARCEL", a name without a dot is returned
            // unchanged, and "abc." gives an empty string; null or empty input also gives an empty
            // string.
            if (string.IsNullOrEmpty(sFullName))
            {
                return string.Empty;
            }
            string sName = string.Empty;
            if (!string.IsNullOrEmpty(sFullName))
            {
                int iPos = sFullName.LastIndexOf('.');
                if (iPos >= 0)
                {
                    sName = sFullName.Substring(iPos + 1);
                }
                else
                {
                    sName = sFullName;
                }
            }
            return sName;
        }

        /// <summary>
        /// 取得工作空间中未被使用的名称
        /// </summary>
        /// <param name="pWork">工作空间</param>
        /// <param name="sPrefixName">名称前缀，为空时使用Temp</param>
        /// <param name="emDType">数据集类型</param>
        /// <returns>未被使用的名称</returns>
        public static string GetUnusedName(IWorkspace2 pWork, string sPrefixName, esriDatasetType emDType)
        {
            // The bare prefix is tried first, then the prefix followed by 1, 2, 3 and so on: if
            // Temp and Temp1 exist the result is Temp2. With a null workspace the prefix is
            // returned unchecked.
            if (string.IsNullOrEmpty(sPrefixName))
            {
                sPrefixName = "Temp";
            }
            string sName = sPrefixName;
            if (pWork != null)
            {
                int iIdx = 1;
                while (pWork.get_NameExists(emDType, sName))
                {
                    sName = sPrefixName + iIdx.ToString();
                    iIdx++;
                }
            }
            return sName;
        }

        #region IGeometry相关的值计算


        /// <summary>
        /// 取得缓冲区
        /// </summary>
        /// <param name="oShape"></param>
        /// <param name="dbTolerance"></param>
        /// <returns>IGeometry</returns>
        public static IGeometry GetBuffer(IGeometry oShape, double dbTolerance)
        {
            IGeometry pRes = null;
            if (oShape == null)
            {
                return pRes;
            }
            // Simplify works on the geometry that was passed in, so the caller's shape is changed
            // when it was not simple.
            ITopologicalOperator pTo = oShape as ITopologicalOperator;
            if (!pTo.IsSimple)
            {
                pTo.Simplify();
            }
            esriGeometryType gType = oShape.GeometryType;
            // A negative distance shrinks a shape and is accepted only for polygons; for any other
            // geometry type the method returns null.
            if (dbTolerance < 0 && gType != esriGeometryType.esriGeometryPolygon)
            {
                return pRes;
            }
            // Up to ten attempts, each failure raising the distance by one more percent: for a
            // distance of 100 the tries are 100, 101 and so on up to 109. If all ten fail, null is
            // returned.
            int maxTry = 0;
            while (pRes == null && maxTry < 10)
            {
                try
                {
                    pRes = pTo.Buffer(dbTolerance * (1 + 0.01 * maxTry));
                }
                catch
                {
                    pRes = null;
                    maxTry++;
                }
            }
            return pRes;
        }

        /// <summary>
        /// 删除当前选择的要素
        /// </summary>
        /// <param name="oMapCtrl">当前地图控件</param>
        /// <returns>成功返回true</returns>
        public static bool DeleteSelectedFeatures(IMapControl2 oMapCtrl)
        {
            // Deletes nothing and returns false unless the shared editor's workspace is in an edit
            // session, the map has a selection and the user level is ADMIN or EDIT; && binds
            // tighter than ||, so the two level checks form a single test.
            IWorkspaceEdit pWsEdit = Editor.EditWorkspace as IWorkspaceEdit;
            IMap pMap = oMapCtrl.Map;
            if (pWsEdit == null || !pWsEdit.IsBeingEdited()
                || pMap.SelectionCount <= 0
                || ConfHelper.UserLevel != ConfHelper.emDataOperatePower.ADMIN && ConfHelper.UserLevel != ConfHelper.emDataOperatePower.EDIT)
                return false;
            // All deletions go into one edit operation so that a single undo restores them; if any
            // delete throws, the operation is aborted and the exception passed on.
            pWsEdit.StartEditOperation();
            try
            {
                IEnumFeature pEnumFe = pMap.FeatureSelection as IEnumFeature;
                IFeature pFe = pEnumFe.Next();
                while (pFe != null)
                {
                    // A selected feature is deleted only if its own workspace is being edited;
                    // features from other workspaces are skipped without notice.
                    IWorkspaceEdit pFeWsEdit = (pFe.Class as IDataset).Workspace as IWorkspaceEdit;
                    if (pFeWsEdit != null && pFeWsEdit.IsBeingEdited())
                    {
                        pFe.Delete();
                    }
                    pFe = pEnumFe.Next();
                }
                pWsEdit.StopEditOperation();
                oMapCtrl.ActiveView.Refresh();
                return true;
            }
            catch (Exception ex)
            {
                pWsEdit.AbortEditOperation();
                throw ex;
            }
        }

        /// <summary>
        /// 计算地图与屏幕距离的转换比例
        /// </summary>
        /// <param name="pActiveView">活动视图</param>
        /// <param name="iPixel">计算长度</param>
        /// <returns>返回iPixel在地图上的长度</returns>
        public static double ConvertPixelsToMapUnits(IActiveView pActiveView, int iPixel)
        {
            IScreenDisplay pScreenDisplay = pActiveView.ScreenDisplay;
            // Delegates to the screen display's transformation: iPixel is passed to FromPoints
            // unchanged and the result is a length in map units.
            return pScreenDisplay.DisplayTransformation.FromPoints(iPixel);
        }

        /// <summary>
        /// 转换esri字段类型为DbType
        /// </summary>
        /// <param name="ftype">esri字段类型</param>
        /// <returns>转换的DbType</returns>
        public static System.Data.DbType ToDbType(esriFieldType ftype)
        {
            // Unlisted field types fall back to String; keep this mapping in step with ToType
            // below, which returns the matching CLR type for each case.
            System.Data.DbType dtype = System.Data.DbType.String;
            switch (ftype)
            {
                case esriFieldType.esriFieldTypeDate:
                    dtype = System.Data.DbType.Date;
                    break;
                case esriFieldType.esriFieldTypeDouble:
                    dtype = System.Data.DbType.Double;
                    break;
                case esriFieldType.esriFieldTypeSingle:
                    dtype = System.Data.DbType.Single;
                    break;
                case esriFieldType.esriFieldTypeInteger:
                // Object ID fields are mapped the same way as 32-bit integer fields.
                case esriFieldType.esriFieldTypeOID:
                    dtype = System.Data.DbType.Int32;
                    break;
                case esriFieldType.esriFieldTypeSmallInteger:
                    dtype = System.Data.DbType.Int16;
                    break;
                case esriFieldType.esriFieldTypeGUID:
                    dtype = System.Data.DbType.Guid;
                    break;
                case esriFieldType.esriFieldTypeGlobalID:
                    dtype = System.Data.DbType.String;
                    break;
                case esriFieldType.esriFieldTypeXML:
                    dtype = System.Data.DbType.String;
                    break;
                // Blob, geometry and raster values have no scalar database type and are carried as
                // Object.
                case esriFieldType.esriFieldTypeBlob:
                    dtype = System.Data.DbType.Object;
                    break;
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeRaster:
                    dtype = System.Data.DbType.Object;
                    break;
                default:
                    dtype = System.Data.DbType.String;
                    break;
            }
            return dtype;
        }

        /// <summary>
        /// 转换esri字段类型为Type
        /// </summary>
        /// <param name="ftype">esri字段类型</param>
        /// <returns>转换的Type</returns>
        public static Type ToType(esriFieldType ftype)
        {
            // Mirrors ToDbType case for case, giving the CLR type to use for a column holding the
            // field; unlisted types become string.
            Type dtype = typeof(string);
            switch (ftype)
            {
                case esriFieldType.esriFieldTypeDate:
                    dtype = typeof(DateTime);
                    break;
                case esriFieldType.esriFieldTypeDouble:
                    dtype = typeof(double);
                    break;
                case esriFieldType.esriFieldTypeSingle:
                    dtype = typeof(float);
                    break;
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    dtype = typeof(Int32);
                    break;
                case esriFieldType.esriFieldTypeSmallInteger:
                    dtype = typeof(Int16);
                    break;
                case esriFieldType.esriFieldTypeGUID:
                    dtype = typeof(Guid);
                    break;
                case esriFieldType.esriFieldTypeGlobalID:
                    dtype = typeof(string);
                    break;
                case esriFieldType.esriFieldTypeXML:
                    dtype = typeof(string);
                    break;
                case esriFieldType.esriFieldTypeBlob:
                    dtype = typeof(object);
                    break;
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeRaster:
                    dtype = typeof(object);
                    break;
                default:
                    dtype = typeof(string);
                    break;
            }
            return dtype;
        }

        /// <summary>
        /// 判断是否为可编辑字段
        /// </summary>
        /// <param name="fd">字段</param>
        /// <returns>可编辑返回true</returns>
        public static bool CanEditField(IField fd)
        {
            // Null, read-only, geometry and object ID fields are excluded; shape and OID fields
            // are rejected even when they report themselves as editable.
            if (fd == null || !fd.Editable || fd.Type == esriFieldType.esriFieldTypeGeometry || fd.Type == esriFieldType.esriFieldTypeOID)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查一个字段是否为系统字段（几何字段，OID字段）
        /// </summary>
        /// <param name="fd">字段</param>
        /// <param name="fc">字段所在的要素类</param>
        /// <returns>是系统字段返回true</returns>
        public static bool IsSysField(IField fd, IFeatureClass fc)
        {
            // Geometry and OID fields always count; otherwise the name is compared
            // case-sensitively with the class's length and area fields, each checked for null
            // first because a class may have neither.
            if (fd.Type == esriFieldType.esriFieldTypeGeometry || fd.Type == esriFieldType.esriFieldTypeOID)
            {
                return true;
            }
            IField pf = fc.LengthField;
            if (pf != null && string.Compare(fd.Name, pf.Name, false) == 0)
            {
                return true;
            }
            pf = fc.AreaField;
            if (pf != null && string.Compare(fd.Name, pf.Name, false) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断一个字段是否为BOLB字段
        /// </summary>
        /// <param name="fd">字段</param>
        /// <returns>如果字段为几何、BLOB或栅格类型返回true</returns>
        public static bool IsBlobField(IField fd)
        {
            // Groups the three types whose values are binary rather than displayable text.
            return fd.Type == esriFieldType.esriFieldTypeGeometry || fd.Type == esriFieldType.esriFieldTypeBlob || fd.Type == esriFieldType.esriFieldTypeRaster;
        }

        #endregion

        #region 定位功能



        /// <summary>
        /// 闪烁显示空间几何图形
        /// </summary>
        /// <param name="pGeo">几何对象</param>
        /// <param name="pMapCtrl2">闪烁所在的地图控件</param>
        public static void FlashGeometry(IGeometry pGeo, IMapControl2 pMapCtrl2)
        {
            // Defaults: two flashes 400 ms apart, with iDelay 0 so that the green symbol below is
            // used.
            FlashGeometry(pGeo, pMapCtrl2, 2, 400, 0);
        }

        /// <summary>
        /// 闪烁显示空间几何图形
        /// </summary>
        /// <param name="pGeo">几何对象</param>
        /// <param name="pMapCtrl2">闪烁所在的地图控件</param>
        /// <param name="iFlashCount">闪烁次数</param>
        /// <param name="iInterval">闪烁间隔（毫秒）</param>
        /// <param name="iDelay">闪烁时间（毫秒）</param>
        public static void FlashGeometry(IGeometry pGeo, IMapControl2 pMapCtrl2, int iFlashCount, int iInterval, int iDelay)
        {
            if (pMapCtrl2 == null || pGeo == null)
            {
                return;
            }
            //克隆面状结构并使得他和pMapCtrl2的空间参考相同。
            IClone pClone = ((IClone)pGeo).Clone();
            // The geometry is cloned so that projecting it does not change the caller's object.
            IGeometry pCloneGeo = pClone as IGeometry;
            // A geometry without a spatial reference, or with an unknown one, is assumed to be in
            // map coordinates and only receives a copy of the map's reference; any other is
            // projected into it.
            if (pCloneGeo.SpatialReference == null || pCloneGeo.SpatialReference is IUnknownCoordinateSystem)
            {
                //获得地图的坐标系统
                pCloneGeo.SpatialReference = ((IClone)pMapCtrl2.Map.SpatialReference).Clone() as ISpatialReference;
            }
            else
            {
                pCloneGeo.Project(pMapCtrl2.Map.SpatialReference);
            }
            try
            {
                //创建用于符号显示的要素。
                ISymbol pFlashSym = null;

                //创建显示符号
                if (iDelay >= 0)
                {
                    // A negative iDelay skips this block and passes a null symbol to FlashShape;
                    // otherwise a green symbol is chosen by geometry type.
                    IRgbColor pClr = new RgbColorClass();
                    pClr.Green = 150;
                    // Polylines and lines get a line symbol of width 5, polygons a simple fill,
                    // and every other type, points and multipoints included, a circle marker of
                    // size 10.
                    switch (pCloneGeo.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPolyline:
                        case esriGeometryType.esriGeometryLine:
                            ISimpleLineSymbol pLs = new SimpleLineSymbolClass();
                            pLs.Color = pClr;
                            pLs.Width = 5;
                            pFlashSym = pLs as ISymbol;
                            break;
                        case esriGeometryType.esriGeometryPolygon:
                            ISimpleFillSymbol pSfs = new SimpleFillSymbolClass();
                            pSfs.Color = pClr;
                            pFlashSym = pSfs as ISymbol;
                            break;
                        default:
                            ISimpleMarkerSymbol pMs = new SimpleMarkerSymbolClass();
                            pMs.Color = pClr;
                            pMs.Size = 10;
                            pMs.Style = esriSimpleMarkerStyle.esriSMSCircle;
                            pFlashSym = pMs as ISymbol;
                            break;
                    }
                }
                // Any error while flashing is swallowed, so a failed flash never interrupts the
                // caller.
                pMapCtrl2.FlashShape(pCloneGeo, iFlashCount, iInterval, pFlashSym);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 按照pGeo缩放到相应地图位置
        /// </summary>
        /// <param name="pGeo">定位的几何对象</param>
        /// <param name="pMapCtrl2">目标地图控件</param>
        /// <param name="fExtScale">缩放的倍数，点无意义</param>
        public static void ZoomToGeometry(IGeometry pGeo, IMapControl2 pMapCtrl2, float fExtScale)
        {
            if (pMapCtrl2 == null || pGeo == null)
            {
                return;
            }
            //克隆面状结构并使得他和pMapCtrl2的空间参考相同。
            IClone pClone = ((IClone)pGeo).Clone();
            IGeometry pCloneGeo = pClone as IGeometry;
            if (pCloneGeo.SpatialReference == null || pCloneGeo.SpatialReference is IUnknownCoordinateSystem)
            {
                //获得地图的坐标系统
                pCloneGeo.SpatialReference = ((IClone)pMapCtrl2.Map.SpatialReference).Clone() as ISpatialReference;
            }
            else
            {
                pCloneGeo.Project(pMapCtrl2.Map.SpatialReference);
            }
            IEnvelope pEnv = pCloneGeo.Envelope;
            // A point has an empty envelope, so it is only centred, which is why fExtScale has no
            // effect on points; other geometries with an empty envelope leave the map unchanged.
            if (pEnv == null || pEnv.IsEmpty)
            {
                IPoint pt = pCloneGeo as IPoint;
                if (pt != null)
                {
                    pMapCtrl2.CenterAt(pt);
                }
            }
            else
            {
                //缩放显示范围
                pEnv.Expand(fExtScale, fExtScale, true);
                // Expand with asRatio true scales width and height about the centre: a factor of
                // 1.5 turns a 100 by 50 envelope into 150 by 75, and 1 keeps the geometry's exact
                // extent.
                pMapCtrl2.Extent = pEnv;
            }
        }

        /// <summary>
        /// 移动到制定坐标
        /// </summary>
        /// <param name="pGeo">目标几何对象</param>
        /// <param name="pMapCtrl2">控制地图</param>
        public static void MoveToGeometry(IGeometry pGeo, IMapControl2 pMapCtrl2)
        {
            if (pMapCtrl2 == null || pGeo == null)
            {
                return;
            }
            //克隆面状结构并使得他和pMapCtrl2的空间参考相同。
            IClone pClone = ((IClone)pGeo).Clone();
            IGeometry pCloneGeo = pClone as IGeometry;
            if (pCloneGeo.SpatialReference == null || pCloneGeo.SpatialReference is IUnknownCoordinateSystem)
            {
                //获得地图的坐标系统
                pCloneGeo.SpatialReference = ((IClone)pMapCtrl2.Map.SpatialReference).Clone() as ISpatialReference;
            }
            else
            {
                pCloneGeo.Project(pMapCtrl2.Map.SpatialReference);
            }
            // Unlike ZoomToGeometry the map scale is kept; only the centre moves, either to the
            // point itself or to the envelope's centre.
            IEnvelope pEnv = pCloneGeo.Envelope;
            IPoint pt = null;
            if (pEnv == null || pEnv.IsEmpty)
            {
                pt = pCloneGeo as IPoint;
            }
            else
            {
                // The centre is the lower-left corner plus half the width and height: the envelope
                // (0,0)-(10,20) gives (5,10).
                pt = pEnv.LowerLeft;
                pt.X += pEnv.Width / 2;
                pt.Y += pEnv.Height / 2;
            }
            if (pt != null)
            {
                pMapCtrl2.CenterAt(pt);
            }
        }

        /// <summary>
        /// 确保当前地图显示的图形包括指定范围
        /// </summary>
        /// <param name="pGeo"></param>
        /// <param name="pMapCtrl2"></param>
        /// <returns></returns>
        public static bool EnsureGeometryVisible(IGeometry pGeo, IMapControl2 pMapCtrl2)
        {
            // Returns false when nothing is done, because the geometry already shows in the
            // current extent or has no usable location, and true after centring the map on it; the
            // scale is never changed.
            if (pMapCtrl2 == null || pGeo == null)
            {
                return false;
            }
            //克隆面状结构并使得他和pMapCtrl2的空间参考相同。
            IClone pClone = ((IClone)pGeo).Clone();
            IGeometry pCloneGeo = pClone as IGeometry;
            // Unlike the other locate methods, projection is skipped when both spatial references
            // report the same factory code.
            if (pCloneGeo.SpatialReference == null || pCloneGeo.SpatialReference is IUnknownCoordinateSystem)
            {
                //获得地图的坐标系统
                pCloneGeo.SpatialReference = ((IClone)pMapCtrl2.Map.SpatialReference).Clone() as ISpatialReference;
            }
            else if (pCloneGeo.SpatialReference.FactoryCode != pMapCtrl2.Map.SpatialReference.FactoryCode)
            {
                pCloneGeo.Project(pMapCtrl2.Map.SpatialReference);
            }
            IEnvelope pEnv = pCloneGeo.Envelope;
            IPoint pt = null;
            IEnvelope pExt = pMapCtrl2.Extent;
            if (pEnv == null || pEnv.IsEmpty)
            {
                pt = pCloneGeo as IPoint;
                // A point on the extent border counts as visible.
                if (pt != null && pt.X >= pExt.XMin && pt.X <= pExt.XMax && pt.Y >= pExt.YMin && pt.Y <= pExt.YMax)
                {
                    return false;
                }
            }
            else
            {
                // Visible here means the envelopes overlap and isInsideEnvelope reports partial,
                // full or surrounding containment (1, 2 or 3); otherwise the map is centred on the
                // envelope's centre.
                if (isEnvelopeIntersect(pEnv, pExt) && isInsideEnvelope(pCloneGeo, pExt) > 0)
                {
                    return false;
                }
                pt = pEnv.LowerLeft;
                pt.X += pEnv.Width / 2;
                pt.Y += pEnv.Height / 2;
            }
            bool bRes = false;
            // pt is null only for a non-point geometry with an empty envelope, which leaves the
            // map unchanged and returns false.
            if (pt != null)
            {
                pMapCtrl2.CenterAt(pt);
                bRes = true;
            }
            return bRes;
        }

        #endregion

        #region 几何计算

        /// <summary>
        /// 判断范围是否有效（不为空，且下限小于上线）
        /// </summary>
        /// <param name="pEnv">范围集合体</param>
        /// <returns>有效返回true</returns>
        public static bool EnvelopeValid(IEnvelope pEnv)
        {
            // Zero width or zero height, as for a single point or a horizontal or vertical line,
            // makes the envelope invalid.
            if (pEnv == null || pEnv.IsEmpty || pEnv.XMin == pEnv.XMax || pEnv.YMin == pEnv.YMax)
            {
                return false;
            }
            return true;
        }


        //判断一个点是否在一个范围中
        public static bool PointInEnvelope(IPoint ptSrc, IEnvelope pEnv)
        {
            // Bounds are inclusive, so a point lying on an edge is inside.
            if (ptSrc == null || pEnv == null || pEnv.IsEmpty)
                return false;
            if (ptSrc.X >= pEnv.XMin && ptSrc.X <= pEnv.XMax
                && ptSrc.Y >= pEnv.YMin && ptSrc.Y <= pEnv.YMax)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 计算两点直线距离(二维绝对坐标系 pow(p1.Y-p2.Y,2) +pow(p1.X-p2.X,2) )
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns>返回两点距离</returns>
        public static double distance(IPoint p1, IPoint p2)
        {
            // Plain planar distance with no unit conversion: (0,0) to (3,4) gives 5.
            return Math.Sqrt(Math.Pow(p1.Y - p2.Y, 2) + Math.Pow(p1.X - p2.X, 2));     //二维绝对坐标系 pow(p1.Y-p2.Y,2) +pow(p1.X-p2.X,2) 
        }

        /// <summary>
        /// 取得pt的中点，取点靠左地值
        /// </summary>
        /// <param name="pts">多点集合</param>
        /// <param name="bNode">如果面包含偶数个点且是true，则取中间点靠右侧的位置，否则取中间两点的中间位置</param>
        /// <returns>返回取得的中点</returns>
        public static IPoint GetMidPoint(IPointCollection pts, bool bNode)
        {
            // Null or empty input yields null, and a single point is returned as it is.
            if (pts == null)
            {
                return null;
            }
            int iCnt = pts.PointCount;
            if (iCnt == 0)
            {
                return null;
            }
            if (iCnt == 1)
            {
                return pts.get_Point(0);
            }
            // iMid is the upper middle index: 5 points give 2, and 4 points also give 2.
            int iMid = iCnt / 2;
            // Averaging path, taken for two points or when bNode is false: with 4 points it
            // averages points 1 and 2, and with 5 points it also averages points 1 and 2 rather
            // than returning the middle point.
            if (iCnt == 2 || !bNode)
            {
                IPoint p1 = pts.get_Point(iMid - 1);
                IPoint p2 = pts.get_Point(iMid);
                // Cloning p1 keeps its spatial reference and its other properties; only X and Y
                // are replaced by the averages.
                IPoint p = (p1 as IClone).Clone() as IPoint;
                p.PutCoords((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                return p;
            }
            else
            {
                // With bNode true and three or more points, the vertex at iMid is returned: the
                // exact middle for an odd count, the one right of centre for an even count.
                return pts.get_Point(iMid);
            }
        }

        /// <summary>
        /// 判断指定的几何对象是否包含在范围中
        /// </summary>
        /// <param name="pGeo">几何对象</param>
        /// <param name="pEnv">范围对象</param>
        /// <returns>判断的结果，0 没有包含，1 部分包含，2 完全包含，3 范围位于图形内部</returns>
        public static int isInsideEnvelope(IGeometry pGeo, IEnvelope pEnv)
        {
            // Null or empty inputs give 0. A point gives 2 or 0, an envelope is judged by its four
            // corners, and other geometries by their vertices only, so segments crossing the range
            // with no vertex inside it are not detected.
            if (pGeo == null || pEnv == null || pGeo.IsEmpty || pEnv.IsEmpty)
                return 0;
            int iRes = 0;
            if (pGeo is IPoint)
            {
                IPoint p = pGeo as IPoint;
                if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                {
                    iRes = 2;
                }
            }
            else if (pGeo is IEnvelope)
            {
                IEnvelope pEnv2 = pGeo as IEnvelope;
                int iCnt = 0;
                IPoint p = pEnv2.LowerLeft;
                if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                {
                    iCnt++;
                }
                p = pEnv2.LowerRight;
                if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                {
                    iCnt++;
                }
                p = pEnv2.UpperLeft;
                if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                {
                    iCnt++;
                }
                p = pEnv2.UpperRight;
                if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                {
                    iCnt++;
                }
                // All four corners inside gives 2 and some gives 1; for example, an envelope
                // sticking out on one side has two corners inside and returns 1.
                if (iCnt > 0)
                {
                    if (iCnt == 4)
                    {
                        iRes = 2;
                    }
                    else
                    {
                        iRes = 1;
                    }
                }
                else
                {
                    // No corner inside: if the range's lower-left corner lies within the
                    // geometry's envelope, the range is treated as lying inside it and 3 is
                    // returned.
                    p = pEnv.LowerLeft;
                    if (p.X >= pEnv2.XMin && p.X <= pEnv2.XMax && p.Y >= pEnv2.YMin && p.Y <= pEnv2.YMax)
                    {
                        iRes = 3;
                    }
                }
            }
            else //多部分，多点，线面等结构
            {
                // Multipart geometries are read as one point collection, so every vertex of every
                // part is counted; the result is 2 only when all of them lie in the range.
                IPointCollection pPC = pGeo as IPointCollection;
                int iTol = pPC.PointCount;
                int iCnt = 0;
                for (int i = 0; i < iTol; i++)
                {
                    IPoint p = pPC.get_Point(i);
                    if (p.X >= pEnv.XMin && p.X <= pEnv.XMax && p.Y >= pEnv.YMin && p.Y <= pEnv.YMax)
                    {
                        iCnt++;
                    }
                }
                if (iCnt > 0)
                {
                    if (iCnt == iTol)
                    {
                        iRes = 2;
                    }
                    else
                    {
                        iRes = 1;
                    }
                }
                else if (pGeo is IPolygon)
                {
                    //如果全部的点都不在，判定目标范围的左下角是否在面内，返回3
                    IRelationalOperator pRO = pGeo as IRelationalOperator;
                    // Only polygons get this surrounding test: the range's lower-left corner lying
                    // inside the polygon is taken to mean the range lies within it.
                    if (pRO.Contains(pEnv.LowerLeft))
                    {
                        iRes = 3;
                    }
                }
            }
            return iRes;
        }

        /// <summary>
        /// 判断两个范围是否相交(外面包含里面，或者里面有部分（角，边）伸出去）
        /// </summary>
        /// <param name="envelope1">范围1</param>
        /// <param name="envelope2">范围2</param>
        /// <returns>相交返回true</returns>
        public static bool isEnvelopeIntersect(IEnvelope envelope1, IEnvelope envelope2)
        {
            if (envelope1 == null || envelope2 == null || envelope1.IsEmpty || envelope2.IsEmpty)
            {
                return false;
            }
            double XMin1 = envelope1.XMin;
            double XMax1 = envelope1.XMax;
            double YMin1 = envelope1.YMin;
            double YMax1 = envelope1.YMax;
            double XMin2 = envelope2.XMin;
            double XMax2 = envelope2.XMax;
            double YMin2 = envelope2.YMin;
            double YMax2 = envelope2.YMax;

            // The envelopes are apart only when the first lies wholly left of, right of, below or
            // above the second; edges that merely touch count as intersecting. Example: x ranges
            // 0–5 and 6–10 give false, while 0–6 and 6–10 give true.
            if (XMin1 < XMin2 && XMax1 < XMin2 || XMin1 > XMax2 && XMax1 > XMax2 || YMin1 < YMin2 && YMax1 < YMin2 || YMin1 > YMax2 && YMax1 > YMax2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将一个范围转换成面状结构
        /// </summary>
        /// <param name="pEnvelope">范围集合</param>
        /// <returns>转换的面状结构</returns>
        public static IPolygon ToPolygon(IEnvelope pEnvelope)
        {
            if (pEnvelope == null)
            {
                return null;
            }
            // The ring runs (XMin,YMin), (XMin,YMax), (XMax,YMax), (XMax,YMin) and back to the
            // start, which is clockwise and explicitly closed.
            IPolygon pPolygon = new PolygonClass();
            IPointCollection pPointCollection = pPolygon as IPointCollection;
            IPoint pPoint = new PointClass();
            // Type.Missing fills the optional before/after arguments, so each point is appended at
            // the end of the collection.
            object missing = Type.Missing;
            pPoint.X = pEnvelope.XMin;
            pPoint.Y = pEnvelope.YMin;
            pPointCollection.AddPoint(pPoint, ref missing, ref missing);
            pPoint.Y = pEnvelope.YMax;
            pPointCollection.AddPoint(pPoint, ref missing, ref missing);
            pPoint.X = pEnvelope.XMax;
            pPointCollection.AddPoint(pPoint, ref missing, ref missing);
            pPoint.Y = pEnvelope.YMin;
            pPointCollection.AddPoint(pPoint, ref missing, ref missing);
            pPoint.X = pEnvelope.XMin;
            pPointCollection.AddPoint(pPoint, ref missing, ref missing);
            // The spatial reference is copied so that the polygon does not share the envelope's
            // object; an envelope without one yields a polygon without one.
            if (pEnvelope.SpatialReference != null)
            {
                pPolygon.SpatialReference = (pEnvelope.SpatialReference as IClone).Clone() as ISpatialReference;
            }
            return pPolygon;
        }

        #endregion
        #region 加载队列管理
        /// <summary>
        /// Registry of loaded items keyed by the lower-cased type, a $ and the code: type Xian with
        /// code 3301 gives xian$3301, and a null or empty type gives $3301. The value is the loaded
        /// flag, and the static dictionary is shared by all callers until clearLoadedLayer empties
        /// it.
        /// </summary>
        private static IDictionary<string, bool> isLoadedDict = new Dictionary<string, bool>();

        /// <summary>
        /// 获取已经加载的图层信息
        /// </summary>
        /// <param name="type">加载类型</param>
        /// <returns>键集合</returns>
        public static IList<string> getLoadedLayer(string type)
        {
            // A null or empty type both give the prefix $, so they list only items stored without
            // a type. Only keys that are flagged true and start with the prefix are returned, with
            // the prefix removed.
            if (type == null)
            {
                type = "$";
            }
            else
            {
                type = type.ToLower() + "$";
            }
            IList<string> lyrs = new List<string>();
            foreach (KeyValuePair<string, bool> kvp in isLoadedDict)
            {
                if (kvp.Value && kvp.Key.IndexOf(type) == 0)
                {
                    lyrs.Add(kvp.Key.Substring(type.Length));
                }
            }
            return lyrs;
        }
        /// <summary>
        /// 检查编码是否加载
        /// </summary>
        /// <param name="type">类型名</param>
        /// <param name="code">编码</param>
        /// <returns>已加载返回true</returns>
        public static bool isLoadedLayer(string type, string code)
        {
            code = ((string.IsNullOrEmpty(type) ? "$" : type.ToLower() + "$")) + code;
            // An unknown key counts as not loaded, and so does a key stored with false.
            return isLoadedDict.ContainsKey(code) && isLoadedDict[code];
        }

        /// <summary>
        /// 设置某个数据项加载标记
        /// </summary>
        /// <param name="type">数据类型</param>
        /// <param name="code">数据编码（键）</param>
        /// <param name="flag">加载标记</param>
        public static void setLoadLayer(string type, string code, bool flag)
        {
            // Setting false keeps the key but hides it from isLoadedLayer and getLoadedLayer; type
            // matching ignores case because the type is lower-cased here and in both readers.
            isLoadedDict[((string.IsNullOrEmpty(type) ? "$" : type.ToLower() + "$")) + code] = flag;
        }

        /// <summary>
        /// 清空加载标记
        /// </summary>
        public static void clearLoadedLayer()
        {
            isLoadedDict.Clear();
        }
        #endregion

        #region 投影定义
        /// <summary>
        /// 创建空间参考直角坐标系
        /// </summary>
        /// <param name="unitType">The unit type.单位,当前只支持Radian和Second</param>
        /// <param name="falseX">假东坐标</param>
        /// <param name="falseY">假北坐标</param>
        /// <param name="xyUnits">直角坐标系统单位</param>
        /// <returns></returns>
        public static ISpatialReference createGeoSpatialReference(esriSRUnitType unitType, double falseX, double falseY, double xyUnits)
        {
            // Only Second and Radian get a custom definition; every other unit type falls back to
            // the factory's predefined system 4610, so the unit argument is otherwise ignored.
            ISpatialReferenceFactory pFactory = new SpatialReferenceEnvironmentClass();
            ISpatialReference pSpatialReference = null;
            IGeographicCoordinateSystem pGeoCoordinateSystem = null;
            int success;
            if (unitType == esriSRUnitType.esriSRUnit_Second)
            {
                // A geographic system on the Xian 1980 datum whose angular unit is one arc-second;
                // GetUnitName maps the same radians-per-unit value to seconds.
                pFactory.CreateESRISpatialReference("GEOGCS[\"GCS_Xian_1980_sec\",DATUM[\"D_Xian_1980\",SPHEROID[\"Xian_1980\",6378140.0,298.257]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Second\",0.00000484813681109536]]", out pSpatialReference, out success);
                pGeoCoordinateSystem = pSpatialReference as IGeographicCoordinateSystem;
            }
            else if (unitType == esriSRUnitType.esriSRUnit_Radian)
            {
                pFactory.CreateESRISpatialReference("GEOGCS[\"GCS_Xian_1980_rad\",DATUM[\"D_Xian_1980\",SPHEROID[\"Xian_1980\",6378140.0,298.257]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Radian\",1.0]]", out pSpatialReference, out success);
                pGeoCoordinateSystem = pSpatialReference as IGeographicCoordinateSystem;
            }
            else
            {
                //西安1980地理坐标系
                pGeoCoordinateSystem = pFactory.CreateGeographicCoordinateSystem(4610);
                pSpatialReference = pGeoCoordinateSystem as ISpatialReference;
            }
            //设置空间参考偏移
            pGeoCoordinateSystem.SetFalseOriginAndUnits(falseX, falseY, xyUnits);
            // Every branch gets the false origin and units applied before the reference is
            // returned.
            return pSpatialReference;
        }
        /// <summary>
        /// 创建空间参考投影坐标系
        /// </summary>
        /// <param name="primeString">投影带字符串，如E120，Z40</param>
        /// <param name="falseX">假东坐标</param>
        /// <param name="falseY">假北坐标</param>
        /// <param name="xyUnits">直角坐标系统单位</param>
        /// <returns></returns>
        public static ISpatialReference createPrjSpatialReference(string primeString, double falseX, double falseY, double xyUnits)
        {
            // Example: E120 goes through getPrjCodeFromMeridian3 to 2385, and Z40 goes through
            // getPrjCodeFromDaiHao to 2364.
            return createPrjSpatialReferenceFromCode(getPrjCodeFromString(primeString), falseX, falseY, xyUnits);
        }
        /// <summary>
        /// 创建空间参考投影坐标系
        /// </summary>
        /// <param name="code">指定投影系的代码</param>
        /// <param name="falseX">假东坐标</param>
        /// <param name="falseY">假北坐标</param>
        /// <param name="xyUnits">直角坐标系统单位</param>
        /// <returns></returns>
        public static ISpatialReference createPrjSpatialReferenceFromCode(int code, double falseX, double falseY, double xyUnits)
        {
            ISpatialReference pSr = null;
            ISpatialReferenceFactory pFactory = new SpatialReferenceEnvironmentClass();
            // The factory's predefined projected system for code is created and then given the
            // false origin and units.
            pSr = pFactory.CreateProjectedCoordinateSystem(code);
            pSr.SetFalseOriginAndUnits(falseX, falseY, xyUnits);
            return pSr;
        }
        /// <summary>
        /// 根据投影带字符串计算投影坐标系代码
        /// </summary>
        /// <param name="primeString">投影带字符串，如E120，Z40</param>
        /// <returns></returns>
        private static int getPrjCodeFromString(string primeString)
        {
            int iCode;
            // Everything after the first character must parse as an integer, and the first
            // character must be an upper-case E or Z; anything else throws with the offending
            // string in the message.
            if (!int.TryParse(primeString.Substring(1), out iCode))
            {
                throw new Exception(string.Format("'{0}' 不是正确的中央经线字符串。", primeString));
            }
            char head = (primeString[0]);
            switch (head)
            {
                case 'E':
                    return getPrjCodeFromMeridian3(iCode);
                case 'Z':
                    return getPrjCodeFromDaiHao(iCode);
            }
            throw new Exception(string.Format("'{0}' 不是正确的中央经线字符串。", primeString));
        }

        /// <summary>
        /// 根据分带号计算投影坐标系代码
        /// </summary>
        /// <param name="daihao"></param>
        /// <returns></returns>
        public static int getPrjCodeFromDaiHao(int daihao)
        {
            // A linear offset: zone 40 gives 2364.
            return daihao + 2324;
        }

        /// <summary>
        /// 根据中央经线计算投影坐标系代码（高斯３度分带）
        /// </summary>
        /// <param name="meridian">中央经线以度为单位mod 3 == 0</param>
        /// <returns></returns>
        public static int getPrjCodeFromMeridian3(int meridian)
        {
            // Uses integer division: meridian 120 gives 2345 + 40 = 2385, and a meridian not
            // divisible by 3, such as 121, is truncated to the same result.
            return (2345 + meridian / 3);
        }
        /// <summary>
        /// 从数据集获取空间参考坐标系
        /// </summary>
        /// <param name="wk">工作空间</param>
        /// <param name="prefix">数据集前缀</param>
        /// <returns></returns>
        public static ESRI.ArcGIS.Geometry.ISpatialReference getSRFromWorkspace(IWorkspace wk,string prefix)
        {
            // Tries each managed feature class name with the formatted prefix and returns the
            // spatial reference of the first one that opens; failures to open are ignored, and
            // null is returned when none opens.
            prefix = MetaData.FormatSJJMC(prefix);
            IFeatureWorkspace pWs = wk as IFeatureWorkspace;
            foreach (string fn in MetaDataManagement.EnumMangementFeatureClassNames())
            {
                try
                {
                    IFeatureClass fc = pWs.OpenFeatureClass(prefix + fn);
                    return (fc as IGeoDataset).SpatialReference;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// 获取到工作空间中的第一个空间参考
        /// </summary>
        /// <param name="ws">工作空间</param>
        /// <returns>如果获取失败，返回null</returns>
        public static ESRI.ArcGIS.Geometry.ISpatialReference getSRbyWorkspace(IWorkspace ws)
        {
            IDataset ds=null;
            //首先查找要素数据集
            IEnumDataset ed = ws.get_Datasets(esriDatasetType.esriDTFeatureDataset);
            // Feature datasets are checked before feature classes; only the first item enumerated
            // is used, and null means the workspace has neither kind.
            ds = ed.Next();
            if(ds!=null)
                return (ds as IGeoDataset).SpatialReference;
            //其次查找要素类
            IEnumDataset fed = ws.get_Datasets(esriDatasetType.esriDTFeatureClass);
            ds = fed.Next();
            if (ds != null)
                return (ds as IGeoDataset).SpatialReference;
            return null;
        }

        /// <summary>
        /// 改变工作空间中的参考系
        /// </summary>
        /// <param name="wsSrc">工作空间</param>
        /// <param name="sr">地理参考</param>
        public static void alterSpatialReference(IWorkspace wsSrc,ISpatialReference sr)
        {
            // Every top-level feature dataset, then every feature class the workspace enumerates
            // directly, gets the new reference if it reports that it can be altered; the others
            // are skipped without notice.
            IEnumDataset ed = wsSrc.get_Datasets(esriDatasetType.esriDTFeatureDataset);
            IDataset ds ;
            IGeoDatasetSchemaEdit2 gse;
            while ((ds = ed.Next()) != null)
            {
                gse = ds as IGeoDatasetSchemaEdit2;
                if (gse != null && gse.CanAlterSpatialReference)
                {
                    gse.AlterSpatialReference(sr);
                }
            }
            ed = wsSrc.get_Datasets(esriDatasetType.esriDTFeatureClass);
            while ((ds = ed.Next()) != null)
            {
                gse = ds as IGeoDatasetSchemaEdit2;
                if (gse != null && gse.CanAlterSpatialReference)
                {
                    gse.AlterSpatialReference(sr);
                }
            }
        }

        /// <summary>
        /// 获取参考系单位的中文名称
        /// </summary>
        /// <param name="psr">The psr.参考系</param>
        /// <returns></returns>
        public static string GetUnitName(ESRI.ArcGIS.Geometry.ISpatialReference psr)
        {
            string sUnit = string.Empty;
            // Unknown systems give 未定, while null or other reference types give an empty string.
            if (psr is IUnknownCoordinateSystem)
                sUnit = "未定";
            else if (psr is IProjectedCoordinateSystem)
            {
                double mpu = ((IProjectedCoordinateSystem)psr).CoordinateUnit.MetersPerUnit;
                // Units are matched within 1e-9 on meters per unit; any other value is written as
                // the number followed by 米, so 0.3048 gives 0.3048米.
                if (Math.Abs(mpu - 1) <= 0.000000001)
                    sUnit = "米";
                else if (Math.Abs(mpu - 0.1) <= 0.000000001)
                    sUnit = "分米";
                else if (Math.Abs(mpu - 0.01) <= 0.000000001)
                    sUnit = "厘米";
                else if (Math.Abs(mpu - 0.001) <= 0.000000001)
                    sUnit = "毫米";
                else
                    sUnit = mpu.ToString() + "米";
            }
            else if (psr is IGeographicCoordinateSystem)
            {
                // Geographic units are matched on radians per unit against radian, degree, minute
                // and second; any other value is written as the number followed by 弧度.
                double rpu = ((IGeographicCoordinateSystem)psr).CoordinateUnit.RadiansPerUnit;
                if (Math.Abs(rpu - 1) <= 0.000000001)
                    sUnit = "弧度";
                else if (Math.Abs(rpu - 0.0174532925199433) <= 0.000000001)
                    sUnit = "度";
                else if (Math.Abs(rpu - 0.0002908882086657216) <= 0.000000001)
                    sUnit = "分";
                else if (Math.Abs(rpu - 0.00000484813681109536) <= 0.000000001)
                    sUnit = "秒";
                else
                    sUnit = rpu.ToString() + "弧度";
            }
            return sUnit;
        }
        #endregion

        /// <summary>
        /// 取得拓扑规则，如果iType=-1，取得所有的规则，否则取得指定图层类型的规则
        /// </summary>
        /// <param name="iType">规则分类的高位值：1点，2线，3面</param>
        /// <returns>键对规则</returns>
        public static System.Collections.Generic.Dictionary<string, TopoRuleInfo> GetTopoRules(int iType)
        {
            // Built on the first call and reused afterwards. Each value pairs an ESRI rule type
            // with an fclass code whose second byte is the category from the summary (1 point, 2
            // line, 3 polygon).
            if (m_dicTopoRules == null)
            {
                m_dicTopoRules = new Dictionary<string, TopoRuleInfo>(26);
                m_dicTopoRules.Add("点必须被面边界覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTPointCoveredByAreaBoundary, 0x00000103));
                m_dicTopoRules.Add("点必须被线终点覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTPointCoveredByLineEndpoint, 0x00000102));
                m_dicTopoRules.Add("点必须被线覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTPointCoveredByLine, 0x00000102));
                m_dicTopoRules.Add("点必须完全位于面之内", new TopoRuleInfo(esriTopologyRuleType.esriTRTPointProperlyInsideArea, 0x00000103));

                m_dicTopoRules.Add("线不能重叠", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoOverlap, 0x00000200));
                m_dicTopoRules.Add("线不能相交", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoIntersection, 0x00000200));
                m_dicTopoRules.Add("线必须被其他层的线覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineCoveredByLineClass, 0x00000202));
                m_dicTopoRules.Add("线不能与其他层的线重叠", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoOverlapLine, 0x00000202));
                m_dicTopoRules.Add("线必须被面边界覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineCoveredByAreaBoundary, 0x00000203));
                m_dicTopoRules.Add("线不能有悬挂点", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoDangles, 0x00000200));
                m_dicTopoRules.Add("线不能有伪节点", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoPseudos, 0x00000200));
                m_dicTopoRules.Add("线不许自重叠", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoSelfOverlap, 0x00000200));
                m_dicTopoRules.Add("线不许自相交", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoSelfIntersect, 0x00000200));
                m_dicTopoRules.Add("线必须为单部分", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoMultipart, 0x00000200));
                m_dicTopoRules.Add("线不能相交或内部相接", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineNoIntersectOrInteriorTouch, 0x00000200));
                m_dicTopoRules.Add("线终点必须被点覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTLineEndpointCoveredByPoint, 0x00000201));

                m_dicTopoRules.Add("面不能重叠", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaNoOverlap, 0x00000300));
                m_dicTopoRules.Add("面不能有缝隙", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaNoGaps, 0x00000300));
                m_dicTopoRules.Add("面不能与其他层的面重叠", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaNoOverlapArea, 0x00000303));
                m_dicTopoRules.Add("面必须被其他层的面覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaCoveredByAreaClass, 0x00000303));
                m_dicTopoRules.Add("面必须与其他层的面相互覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaAreaCoverEachOther, 0x00000303));
                m_dicTopoRules.Add("面必须包含其他层的面", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaCoveredByArea, 0x00000303));
                m_dicTopoRules.Add("面边界必须被线覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaBoundaryCoveredByLine, 0x00000302));
                m_dicTopoRules.Add("面边界必须被其他层的面边界覆盖", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaBoundaryCoveredByAreaBoundary, 0x00000303));
                m_dicTopoRules.Add("面包含点", new TopoRuleInfo(esriTopologyRuleType.esriTRTAreaContainPoint, 0x00000301));
                // These two entries give their rule types as numeric values and are filed under
                // the point (0x100) and line (0x203) categories like the others.
                m_dicTopoRules.Add("点不能重叠", new TopoRuleInfo((esriTopologyRuleType)(2146504705), 0x00000100));
                m_dicTopoRules.Add("线必须被面包含", new TopoRuleInfo((esriTopologyRuleType)(2146574337), 0x00000203));

            }
            // -1 returns the cached dictionary itself, so any change a caller makes to it alters
            // every later result.
            if (iType == -1)
            {
                return m_dicTopoRules;
            }
            // Filters on a range of fclass: iType 2 gives 0x200 and keeps codes from 0x200 up to
            // but not including 0x300, which are the line rules; a new dictionary is returned, so
            // the cache is left untouched.
            uint i = (uint)(iType << 8);
            Dictionary<string, TopoRuleInfo> dicNew = new Dictionary<string, TopoRuleInfo>();
            foreach (string k in m_dicTopoRules.Keys)
            {
                if ((uint)m_dicTopoRules[k].fclass >= i && (uint)m_dicTopoRules[k].fclass < (i + 0x00000100))
                {
                    dicNew.Add(k, m_dicTopoRules[k]);
                }
            }
            return dicNew;
        }
        #region 拓扑规则信息
        /// <summary>
        /// Topology rule cache keyed by Chinese display name; null until GetTopoRules first runs.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, TopoRuleInfo> m_dicTopoRules = null;
        #endregion

        /// <summary>
        /// The shared workspace behind MainWorkspace: set by OpenMainWorkspace or by the setter,
        /// and cleared by CloseMainWorkspace.
        /// </summary>
        private static IWorkspace m_pWorkspace = null;
        /// <summary>
        /// Editor behind the Editor property, created on first access.
        /// </summary>
        private static IEngineEditor m_pEditor = null;
    }
}

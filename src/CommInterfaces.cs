/*
 * Declares the delegates, interfaces and struct through which parts of the module exchange
 * hotkeys, log messages, sorting settings, dockable controls, commands and import settings.
 * IFormHandle lets a caller look up, create and invoke commands and show toolbars and dock
 * controls. ImportDataEnv bundles an ArcGIS geodatabase workspace with the strings an import
 * carries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;

namespace MelreRia.CommModule
{
    /// <summary>
    /// 热键事件委托
    /// </summary>
    /// <param name="HotKeyID">热键标识</param>
    public delegate void HotkeyEventHandler(int HotKeyID);

    /// <summary>
    /// 日志消息委托
    /// </summary>
    /// <param name="message">消息内容</param>
    public delegate void LogMessage(string message);

    /// <summary>
    /// 带状态图标与分类的日志消息委托
    /// </summary>
    /// <param name="message">消息内容</param>
    /// <param name="iStatIcon">状态图标</param>
    /// <param name="sCatalog">分类</param>
    public delegate void LogMessage2(string message, int iStatIcon, string sCatalog);

    /// <summary>
    /// 支持指定排序列与排序方式的比较器接口
    /// </summary>
    public interface IComparerEx : IComparer
    {
        /// <summary>
        /// Adds to IComparer the column to compare and the SortOrder to apply, so one comparer
        /// instance can be reconfigured between sorts.
        /// </summary>
        int SortColumn { get; set; }
        SortOrder SortType { get; set; }
    }

    /// <summary>
    /// 停靠控件接口
    /// </summary>
    public interface IDockControl
    {
        void OnCreate(object hook);
        Bitmap GetIcon();
        string GetToolTip();
        /// <summary>
        /// Takes a command string with an argument array and returns an int result.
        /// </summary>
        int ExecCommand(string sCmd, object[] aParams);
    }

    /// <summary>
    /// 主窗体操作接口
    /// </summary>
    public interface IFormHandle
    {
        CommandWrap GetCommand(string sCmdName);
        bool InvokeCommand(string sClassFullName);
        bool InvokeCommand(CommandWrap cmdWrap);
        /// <summary>
        /// hookType selects the HookObject the created command is attached to.
        /// </summary>
        CommandWrap CreateCommand(string sDllPath, string sClassFullName, string sCmdName, HookObject hookType);
        Control GetDockControl(string sClassFullName, int iShow);
        void ShowToolbar(string sBarName, bool bVisible);
        void ShowToolbarGroup(string[] sGroupNames);
    }

    /// <summary>
    /// 系统运行环境初始化接口
    /// </summary>
    public interface ISysRuntimeInit
    {
        bool Init(IDictionary<string, object> dicParams);
    }

    /// <summary>
    /// 数据导入环境
    /// </summary>
    public struct ImportDataEnv
    {
        /// <summary>
        /// Workspace from the ArcGIS Geodatabase library that the import reads from or writes to.
        /// </summary>
        public IWorkspace pDataWs;
        public string sSJJM;
        public string sXZQDM;
        public string sTFH;
        public string sDH;
        public string sDBUPwd;
    }
}

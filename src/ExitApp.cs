using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;

namespace MelreRia.CommModule
{
    /// <summary>
    /// Summary description for ExitApp.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("f3c44e9c-8686-4520-afc2-ee545ee0d7a7")]
    [ProgId("MelreRia.CommModule.ExitApp")]
    public sealed class ExitApp : ESRI.ArcGIS.ADF.BaseClasses.BaseCommand
    {
        public ExitApp()
        {
            base.m_category = "CommModule"; //localizable text
            base.m_caption = "退出";  //localizable text
            base.m_message = "";  //localizable text
            base.m_toolTip = "退出本系统";  //localizable text
            // The name must stay unique among commands and is not localized.
            base.m_name = "exitApp$cmd$"; //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
        }

        /// <summary>
        /// Closing the main form is the only action taken. Exiting relies on what happens when that
        /// form closes.
        /// </summary>
        public override void OnClick()
        {
            WinHelper.MainForm.Close();
        }
    }
}

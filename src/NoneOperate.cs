using System;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Controls;

namespace MelreRia.CommModule
{
	/// <summary>
	/// 退出当前工具，恢复箭头光标
	/// </summary>
	[Guid("6c6023d4-98f4-45de-a873-91039645f830")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("MelreRia.CommModule.NoneOperate")]
	public sealed class NoneOperate : ESRI.ArcGIS.ADF.BaseClasses.BaseTool
	{
		private IHookHelper m_hookHelper = null;
		public NoneOperate()
		{
			base.m_category = "CommModule"; //localizable text 
			base.m_caption = "箭头光标";  //localizable text
			base.m_message = "退出当前工具";  //localizable text
			base.m_toolTip = "退出当前工具"; //localizable text
			base.m_name = "NoneOpt$cmd$";  //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

			try
			{
				// The bitmap and cursor are embedded resources named after the class, such as
				// NoneOperate.bmp.
				string strIconPath = this.GetType().Name + ".bmp";

				base.m_bitmap = new System.Drawing.Bitmap(this.GetType(), strIconPath);
				this.m_cursor = new System.Windows.Forms.Cursor(this.GetType(), this.GetType().Name + ".cur");
			}
			catch (Exception ex)
			{
				// A missing resource is only traced, and the tool is still created.
				System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
			}
		}
		#region Overriden Class Methods

		/// <summary>
		/// Occurs when this command is created
		/// </summary>
		/// <param name="hook">Instance of the application</param>
		public override void OnCreate(object hook)
		{
			// A null hook leaves the helper unset.
			if (hook == null)
				return;

			// The helper is created once and reused if OnCreate runs again with a new hook.
			if (m_hookHelper == null)
				m_hookHelper = new HookHelperClass();

			m_hookHelper.Hook = hook;
		}
		#endregion
	}
}

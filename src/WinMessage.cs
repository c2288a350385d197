using System.Windows.Forms;

namespace MelreRia.CommModule
{
    #region 系统消息常量定义
	/// <summary>
	/// WINDOWS消息定义类
	/// </summary>
	public static class WinMessage
	{
		#region 常规消息定义
		/// <summary>
		/// WM_USER:系统定义用户消息指数ID的基础值。
        /// 下面可以视为是个通用的WM_xxxx，这些WM_xxxx都是系统定义的，同名函数可以重载，也可以实现消息的圈定。void WndProc(ref Message m ){ switch(m.msg){ case WinMessage.WM_xxxx : // ::SendMessage(hWindow,WM_xxxx,0,0) do something break; case WinMessage.WM_USER + 1  : // value of m.msg will be same with '::SendMessage(hWindow, WM_USER+1, 0, 0)' break; }};
		/// </summary>
		public const int WM_USER = 0x400;
		
		/// <summary>
		/// 窗口之间发送消息
		/// </summary>
		/// <param name="hWnd">要向其发送消息的窗口句柄</param>
		/// <param name="wMsg">消息ID</param>
		/// <param name="wParam">消息的WParam参数</param>
		/// <param name="lParam">消息的LParam参数</param>
		/// <returns>响应消息的返回值</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int SendMessage(System.IntPtr hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// wMap selects how the key code is translated between virtual key and scan code.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern uint MapVirtualKey(uint wCode, uint wMap);

        /// <summary>
        /// Sends a synthesized key event; dwFlags carries key-up and extended-key bits.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        public extern static void keybd_event(byte bVk, byte bScan, uint dwFlags,
            uint dwExtraInfo);
		#endregion
	}
    #endregion
}

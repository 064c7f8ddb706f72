/*
 * Win32 calls used by the player window: synthesized mouse input, moving another program's window,
 * and a window without caption or frame.
 */
using System;
using System.Runtime.InteropServices;

namespace BridaTro
{
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, int dwExtraInfo);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }

    public static class BorderHelper
    {
        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_THICKFRAME = 0x00040000;

        public static void SetWindowNoBorder(IntPtr hWnd)
        {
            int nStyle = NativeMethods.GetWindowLong(hWnd, GWL_STYLE);
            NativeMethods.SetWindowLong(hWnd, GWL_STYLE, nStyle & ~(WS_CAPTION | WS_THICKFRAME));
        }
    }

    /// <summary>
    /// 把WPF窗口句柄交给WinForms窗体作为Owner
    /// </summary>
    public class WindowWapper : System.Windows.Forms.IWin32Window
    {
        public WindowWapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}

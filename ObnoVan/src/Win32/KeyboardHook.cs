using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ObnoVan.Win32
{
    /// <summary>
    /// 全局键盘钩子（WH_KEYBOARD_LL），按键按下时发出KeyDownArrived
    /// 没有user32（非Windows）时SetHook返回false
    /// </summary>
    public class KeyboardHook
    {
        public delegate void KeyDownHandler(int nKeyCode);
        public event KeyDownHandler KeyDownArrived;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;

        private IntPtr m_hHook = IntPtr.Zero;
        private HookProc m_hookProc;        //保持引用，防止被回收

        public bool SetHook()
        {
            if (m_hHook != IntPtr.Zero)
            {
                return true;
            }
            try
            {
                m_hookProc = new HookProc(KeyboardProc);
                using (ProcessModule module = Process.GetCurrentProcess().MainModule)
                {
                    m_hHook = SetWindowsHookEx(WH_KEYBOARD_LL, m_hookProc, GetModuleHandle(module.ModuleName), 0);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("KeyboardHook.SetHook-->" + ex.Message);
                m_hHook = IntPtr.Zero;
            }
            return m_hHook != IntPtr.Zero;
        }

        public void UnHook()
        {
            if (m_hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(m_hHook);
                m_hHook = IntPtr.Zero;
            }
        }

        private IntPtr KeyboardProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && (wParam == (IntPtr)WM_KEYDOWN || wParam == (IntPtr)WM_SYSKEYDOWN) && KeyDownArrived != null)
            {
                KeyDownArrived(Marshal.ReadInt32(lParam));     //KBDLLHOOKSTRUCT.vkCode
            }
            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        #region user32
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);
        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        #endregion
    }
}

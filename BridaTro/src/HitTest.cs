/*
 * Names the Win32 WM_NCHITTEST result codes, which tell the system what part of a window lies
 * under the cursor.
 */
using System.Windows;
using System.Windows.Interop;

namespace BridaTro
{
    public enum HitTest
    {
        HTERROR = -2,
        HTTRANSPARENT = -1,
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        /// <summary>
        /// Aliases share a value, so HTSIZE equals HTGROWBOX.
        /// </summary>
        HTSIZE = HTGROWBOX,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTREDUCE = HTMINBUTTON,
        HTMAXBUTTON = 9,
        HTZOOM = HTMAXBUTTON,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTOBJECT = 19,
        HTCLOSE = 20,
        HTHELP = 21,
        /// <summary>
        /// HTLEFT through HTBOTTOMRIGHT, 10 to 17, are the resize borders and corners.
        /// </summary>
        HTSIZEFIRST = HTLEFT,
        HTSIZELAST = HTBOTTOMRIGHT,

    }
}

// Plain stand-in for the Flash Player ActiveX control (AxInterop.ShockwaveFlashObjects), which cannot
// be had here: a Windows Forms control with the members BridaTro's player window calls. It keeps the
// movie path and paints its background; it plays nothing.
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control
    {
        public string Movie { get; set; }
        public int ScaleMode { get; set; }

        /// <summary>0x00RRGGBB</summary>
        public int BackgroundColor
        {
            get { return BackColor.ToArgb() & 0xFFFFFF; }
            set { BackColor = Color.FromArgb(0xFF, Color.FromArgb(value)); }
        }

        public void Play() { }
        public void Stop() { }

        /// <summary>The control answers no call from the host.</summary>
        public string CallFunction(string request) { return ""; }
    }
}

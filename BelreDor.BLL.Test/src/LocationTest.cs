/*
 * Draws a full-screen colour ramp that the keyboard and a context menu can change. _type picks the
 * channel, _count holds the shade chosen with the arrow keys, and _color is the shade the next
 * paint starts from. Key and menu handlers update these fields and call Refresh. The Paint handler
 * then draws one vertical line per screen column, advancing _color by one per column. Space cycles
 * the channel, and Escape or the Exit item reset the shade and close the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;


namespace BelreDor.BLL.Test {
    public partial class LocationTest : Form {
        private ComponentResourceManager _resources;

        private FileRead.SLanguage _language;

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height,
            int flags);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Selects which channel the Paint handler ramps. Location draws nothing and makes the
        /// arrow keys move the cursor instead.
        /// </summary>
        enum type {
            Red,
            Green,
            Blue,
            White,
            Location
        };
        private type _type;
        /// <summary>
        /// Starting shade of the next paint. The Paint handler advances it once per column and
        /// reduces it modulo 256 for each line.
        /// </summary>
        private int _color;
        /// <summary>
        /// Shade selected with the arrow keys. Left and Up wrap 256 to 1, Right and Down wrap 0 to
        /// 255, and the value is copied into _color before each repaint.
        /// </summary>
        int _count;

        public LocationTest() {
            InitializeComponent();

            _language = new FileRead.SLanguage();
            // String1 to String3, drawn as the on-screen text, come from the resources of
            // ShowBoxLanguage.
            _resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowBoxLanguage));
            // The form is sized to the primary screen's bounds, so the ramp, which loops over that
            // same width, covers the whole form.
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Height = Screen.PrimaryScreen.Bounds.Height;
            this.Text = this.ProductName;
            this._type = type.Red;
            this._color = 0;
            this._count = 0;
        }

        public void ControlInit() {

        }

        private void ExitStrip_Click(object sender, EventArgs e) {
            _color = 0;
            _count = 0;
            Close();
        }
        private void LocationTest_Paint(object sender, PaintEventArgs e) {
            var g = e.Graphics;
            _color = _count;
            // The three text lines sit 200 pixels from the right edge and 100, 80 and 60 pixels
            // from the bottom, so they stack 20 pixels apart in the lower-right corner.
            int width = Screen.PrimaryScreen.Bounds.Width;
            int height = Screen.PrimaryScreen.Bounds.Height;

            String str1 = _resources.GetString("String1");
            String str2 = _resources.GetString("String2");
            String str3 = _resources.GetString("String3");
            Font font = new Font("黑体", 10);
            // Near-white brush (250 per channel) for the text lines.
            Brush brush = new SolidBrush(Color.FromArgb(255, 250, 250, 250));
            if (_type == type.Red) {
                // Draws one line per screen column. With _color at 5, column 0 gets red 5, column
                // 250 gets 255, column 251 wraps to 0, and the ramp repeats every 256 columns.
                // _color ends the loop raised by the screen width, so a later repaint without a
                // key press starts from that value.
                for (int i = 0; i < Screen.PrimaryScreen.Bounds.Width; i++) {
                    Pen _pen = new Pen(Color.FromArgb(255, _color % 256, 0, 0));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, Screen.PrimaryScreen.Bounds.Height);
                    g.DrawLine(_pen, start, end);
                    _pen.Dispose();
                    _color++;
                }

                g.DrawString(str1, font, brush, new Point(width - 200, height - 100));
                g.DrawString(str2, font, brush, new Point(width - 200, height - 80));
                g.DrawString(str3, font, brush, new Point(width - 200, height - 60));
            }
            if (_type == type.Green) {
                for (int i = 0; i < Screen.PrimaryScreen.Bounds.Width; i++) {
                    Pen _pen = new Pen(Color.FromArgb(255, 0, _color % 256, 0));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, Screen.PrimaryScreen.Bounds.Height);
                    g.DrawLine(_pen, start, end);
                    _pen.Dispose();
                    _color++;
                }

                g.DrawString(str1, font, brush, new Point(width - 200, height - 100));
                g.DrawString(str2, font, brush, new Point(width - 200, height - 80));
                g.DrawString(str3, font, brush, new Point(width - 200, height - 60));
            }
            if (_type == type.Blue) {
                for (int i = 0; i < Screen.PrimaryScreen.Bounds.Width; i++) {
                    Pen _pen = new Pen(Color.FromArgb(255, 0, 0, _color % 256));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, Screen.PrimaryScreen.Bounds.Height);
                    g.DrawLine(_pen, start, end);
                    _pen.Dispose();
                    _color++;
                }

                g.DrawString(str1, font, brush, new Point(width - 200, height - 100));
                g.DrawString(str2, font, brush, new Point(width - 200, height - 80));
                g.DrawString(str3, font, brush, new Point(width - 200, height - 60));
            }
            if (_type == type.White) {
                for (int i = 0; i < Screen.PrimaryScreen.Bounds.Width; i++) {
                    // All three channels take the same value, which gives a grey ramp from black
                    // to white.
                    Pen _pen = new Pen(Color.FromArgb(255, _color % 256, _color % 256, _color % 256));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, Screen.PrimaryScreen.Bounds.Height);
                    g.DrawLine(_pen, start, end);
                    _pen.Dispose();
                    _color++;
                }

                g.DrawString(str1, font, brush, new Point(width - 200, height - 100));
                g.DrawString(str2, font, brush, new Point(width - 200, height - 80));
                g.DrawString(str3, font, brush, new Point(width - 200, height - 60));
            }
            font.Dispose();
            brush.Dispose();
        }
        /// <summary>
        /// Each menu item resets both shade fields so that the new channel starts at 0.
        /// </summary>
        private void redToolStripMenuItem_Click(object sender, EventArgs e) {
            _type = type.Red;
            _color = 0;
            _count = 0;
            Refresh();
        }
        private void greenToolStripMenuItem_Click(object sender, EventArgs e) {
            _type = type.Green;
            _color = 0;
            _count = 0;
            Refresh();
        }
        private void blueToolStripMenuItem_Click(object sender, EventArgs e) {
            _type = type.Blue;
            _color = 0;
            _count = 0;
            Refresh();
        }
        private void whiteToolStripMenuItem_Click(object sender, EventArgs e) {
            _type = type.White;
            _color = 0;
            _count = 0;
            Refresh();
        }
        /// <summary>
        /// Matches on the key's name string, so only these five keys have any effect.
        /// </summary>
        private void LocationTest_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode.ToString()) {
                case "Left":
                    // Left raises the shade by one. 255 becomes 256, which the modulo paints as 0,
                    // and the next press wraps 256 to 1.
                    if (_count == 256) {
                        _count = 1;
                    }
                    else {
                        _count++;
                    }

                    // In Location mode the counter still moves, but only the cursor shifts by one
                    // pixel and nothing is repainted.
                    if (_type == type.Location) {
                        Cursor.Position = new Point(Cursor.Position.X - 1, Cursor.Position.Y);
                    }
                    else {
                        _color = _count;
                        Refresh();
                    }
                    break;
                case "Right":
                    // Right lowers the shade by one, and from 0 it wraps to 255.
                    if (_count == 0) {
                        _count = 255;
                    }
                    else {
                        _count--;
                    }

                    if (_type == type.Location) {
                        Cursor.Position = new Point(Cursor.Position.X + 1, Cursor.Position.Y);
                    }
                    else {
                        _color = _count;
                        Refresh();
                    }
                    break;


                case "Up":
                    if (_count == 256) {
                        _count = 1;
                    }
                    else {
                        _count++;
                    }

                    if (_type == type.Location) {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - 1);
                    }
                    else {
                        _color = _count;
                        Refresh();
                    }
                    break;

                case "Down":
                    if (_count == 0) {
                        _count = 255;
                    }
                    else {
                        _count--;
                    }

                    if (_type == type.Location) {
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + 1);
                    }
                    else {
                        _color = _count;
                        Refresh();
                    }
                    break;


                case "Space":
                    // Cycles Red, Green, Blue, White and back to Red, restarting the shade at 0.
                    // In Location mode Space does nothing.
                    switch (_type) {
                        case type.Red:
                            _type = type.Green;
                            _color = 0;
                            _count = 0;
                            Refresh();
                            break;
                        case type.Green:
                            _type = type.Blue;
                            _color = 0;
                            _count = 0;
                            Refresh();
                            break;
                        case type.Blue:
                            _type = type.White;
                            _color = 0;
                            _count = 0;
                            Refresh();
                            break;

                        case type.White:
                            _type = type.Red;
                            _color = 0;
                            _count = 0;
                            Refresh();
                            break;
                    }
                    break;

                case "Escape":
                    // The shade is reset before closing, as the Exit menu item also does.
                    _color = 0;
                    _count = 0;
                    Close();
                    break;
            }
        }
    }
}

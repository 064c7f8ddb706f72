/*
 * Runs a borderless black window that stays above other windows. The user can drag it or resize it
 * from any edge or corner, and it is kept inside the primary screen. On mouse down, the form
 * records the press point and fixes a mode from where the pointer is. Moves with the left button
 * held then apply that mode. Moves without a button only update the mode and cursor. After every
 * move, the current location and size are written to MainSetting.Default.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    public partial class FrmMain : Form
    {
        [DllImport("User32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        public FrmMain()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Hides the window instead of closing it, so the form and its settings stay in memory and
        /// it can be shown again.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Hide();
        }

        private void FrmMain_Load(object sender, System.EventArgs e)
        {
            this.Text = Application.ProductName;
            // Makes the window topmost. Flag value 3 tells SetWindowPos to ignore the zero
            // position and size, so the window keeps its current bounds.
            SetWindowPos(this.Handle, -1, 0, 0, 0, 0, 3);
            // Takes the screen bounds only once, at load. These values limit how far the right and
            // bottom edges can be dragged.
            width = Screen.PrimaryScreen.Bounds.Width;
            height = Screen.PrimaryScreen.Bounds.Height;
        }


        #region 工作区移动/缩放

        /// <summary>
        /// The primary screen's width and height are kept in fields. Inside MyMouseMove, locals
        /// with the same names shadow them, so the code uses this.width and this.height for the
        /// limits.
        /// </summary>
        private int width;
        private int height;
        private const int Band = 5;
        private const int MinWidth = 10;
        private const int MinHeight = 10;
        private EnumMousePointPosition m_MousePointPosition;
        /// <summary>
        /// The press point in client coordinates. While the pointer is held, it stays the reference
        /// for dragging and for moving the top or left edge.
        /// </summary>
        private Point p;
        /// <summary>
        /// The last pointer position handled. It is updated after each move so that bottom and
        /// right sizing add only the change since that move.
        /// </summary>
        private Point p1;

        /// <summary>
        /// Describes the area under the pointer: none, one of eight resize edges or corners, or the
        /// middle, which means drag.
        /// </summary>
        private enum EnumMousePointPosition
        {
            MouseSizeNone,
            MouseSizeRight,
            MouseSizeLeft,
            MouseSizeBottom,
            MouseSizeTop,
            MouseSizeTopLeft,
            MouseSizeTopRight,
            MouseSizeBottomLeft,
            MouseSizeBottomRight,
            MouseDrag
        }

        private void MyMouseDown(object sender, MouseEventArgs e)
        {
            Control c = this;
            // Both points are reset at every press. Stale points would make the first move jump by
            // the distance since the previous gesture.
            this.p.X = e.X;
            this.p.Y = e.Y;
            this.p1.X = e.X;
            this.p1.Y = e.Y;
            // The mode is chosen only here, at the press. While the left button is held,
            // MyMouseMove does not reclassify it, so a drag that crosses an edge band keeps its
            // mode.
            this.MouseStyle(c.Size, e);
        }

        private void MyMouseLeave(object sender, EventArgs e)
        {
            // Clearing the mode means that a later held move does nothing until the next press or
            // hover classifies the pointer again.
            this.m_MousePointPosition = EnumMousePointPosition.MouseSizeNone;
            this.Cursor = Cursors.Arrow;
        }

        private void MouseStyle(Size size, MouseEventArgs e)
        {
            this.m_MousePointPosition = this.MousePointPosition(size, e);
            // Opposite diagonal corners share a cursor: top-left and bottom-right show SizeNWSE,
            // while top-right and bottom-left show SizeNESW.
            switch (this.m_MousePointPosition)
            {
                case EnumMousePointPosition.MouseSizeNone:
                    this.Cursor = Cursors.Arrow;
                    break;

                case EnumMousePointPosition.MouseDrag:
                    this.Cursor = Cursors.SizeAll;
                    break;

                case EnumMousePointPosition.MouseSizeBottom:
                    this.Cursor = Cursors.SizeNS;
                    break;

                case EnumMousePointPosition.MouseSizeTop:
                    this.Cursor = Cursors.SizeNS;
                    break;

                case EnumMousePointPosition.MouseSizeLeft:
                    this.Cursor = Cursors.SizeWE;
                    break;

                case EnumMousePointPosition.MouseSizeRight:
                    this.Cursor = Cursors.SizeWE;
                    break;

                case EnumMousePointPosition.MouseSizeBottomLeft:
                    this.Cursor = Cursors.SizeNESW;
                    break;

                case EnumMousePointPosition.MouseSizeBottomRight:
                    this.Cursor = Cursors.SizeNWSE;
                    break;

                case EnumMousePointPosition.MouseSizeTopLeft:
                    this.Cursor = Cursors.SizeNWSE;
                    break;

                case EnumMousePointPosition.MouseSizeTopRight:
                    this.Cursor = Cursors.SizeNESW;
                    break;
            }
        }

        private EnumMousePointPosition MousePointPosition(Size size, MouseEventArgs e)
        {
            if (((e.X >= -5) | (e.X <= size.Width)) || ((e.Y >= -5) | (e.Y <= size.Height)))
            {
                // Uses a 5-pixel band along each side. Corners are tested first, then the side
                // edges, then the top and bottom, and everything else counts as drag. For a 300 by
                // 200 window, (298, 100) gives MouseSizeRight, (2, 198) gives MouseSizeBottomLeft,
                // and (150, 100) gives MouseDrag.
                if (e.X < 5)
                {
                    if (e.Y < 5)
                    {
                        return EnumMousePointPosition.MouseSizeTopLeft;
                    }
                    if (e.Y > (-5 + size.Height))
                    {
                        return EnumMousePointPosition.MouseSizeBottomLeft;
                    }
                    return EnumMousePointPosition.MouseSizeLeft;
                }
                if (e.X > (-5 + size.Width))
                {
                    if (e.Y < 5)
                    {
                        return EnumMousePointPosition.MouseSizeTopRight;
                    }
                    if (e.Y > (-5 + size.Height))
                    {
                        return EnumMousePointPosition.MouseSizeBottomRight;
                    }
                    return EnumMousePointPosition.MouseSizeRight;
                }
                if (e.Y < 5)
                {
                    return EnumMousePointPosition.MouseSizeTop;
                }
                if (e.Y > (-5 + size.Height))
                {
                    return EnumMousePointPosition.MouseSizeBottom;
                }
                return EnumMousePointPosition.MouseDrag;
            }
            return EnumMousePointPosition.MouseSizeNone;
        }

        private void MyMouseMove(object sender, MouseEventArgs e)
        {
            Control c = this;
            if (e.Button == MouseButtons.Left)
            {
                switch (this.m_MousePointPosition)
                {
                    case EnumMousePointPosition.MouseDrag:
                        {
                            // The window follows the pointer, so after each move the pointer sits
                            // at the same client point again. Subtracting the press point
                            // therefore gives the step. For example, with a press at x 100, Left
                            // 200 and a move to x 103, the new Left is 203.
                            int x = c.Left + e.X - this.p.X;
                            int y = c.Top + e.Y - this.p.Y;
                            c.Left = x;
                            c.Top = y;
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeBottom:
                        {
                            // The height grows by the change since the last move. If Top plus
                            // height would pass the screen height, it is cut to fit. For example,
                            // with Top 700, height 60, a change of 20 and a screen height of 768,
                            // 80 becomes 68.
                            int height = c.Height + (e.Y - this.p1.Y);
                            height = c.Top + height > this.height ? this.height - c.Top : height;
                            c.Height = height;
                            this.p1.X = e.X;
                            this.p1.Y = e.Y;
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeBottomRight:
                        {
                            int width = c.Width + (e.X - this.p1.X);
                            width = c.Left + width > this.width ? this.width - c.Left : width;
                            int height = c.Height + (e.Y - this.p1.Y);
                            height = c.Top + height > this.height ? this.height - c.Top : height;
                            c.Width = width;
                            c.Height = height;
                            this.p1.X = e.X;
                            this.p1.Y = e.Y;
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeRight:
                        {
                            int width = c.Width + (e.X - this.p1.X);
                            // The new width comes from the change since the last move, and the
                            // limit check uses that new width.
                            width = c.Left + width > this.width ? this.width - c.Left : width;
                            c.Width = width;
                            this.p1.X = e.X;
                            this.p1.Y = e.Y;
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeTop:
                        {
                            // The press point is used here instead of the last point, because the
                            // top edge moves with the pointer and e.Y returns near p.Y. The edge
                            // moves only if the new height would be at least 10.
                            if (c.Height - e.Y + this.p.Y >= 10)
                            {
                                int top = c.Top + e.Y - this.p.Y;
                                int height = c.Height - (e.Y - this.p.Y);
                                // When the new top would be above the screen, top becomes 0 and
                                // the height grows by the old Top, so the bottom edge stays still.
                                // For example, with Top 3, height 100 and a move of -10, the
                                // result is Top 0 and height 103.
                                height = top < 0 ? c.Height + c.Top : height;
                                top = top < 0 ? 0 : top;
                                c.Top = top;
                                c.Height = height;
                            }
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeLeft:
                        {
                            // This mirrors the top edge for the left side. The new width must be
                            // at least 10, and when the window would pass the screen's left edge,
                            // Left stops at 0 while the right edge stays where it was.
                            if (c.Width - e.X + this.p.X >= 10)
                            {
                                int left = c.Left + e.X - this.p.X;
                                int width = c.Width - (e.X - this.p.X);
                                width = left < 0 ? c.Width + c.Left : width;
                                left = left < 0 ? 0 : left;
                                c.Left = left;
                                c.Width = width;
                            }
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeBottomLeft:
                        {
                            // The left side follows the press point, while the bottom follows the
                            // change since the last move, and the bottom is cut at the screen
                            // height. If the width test fails, neither side changes on this move.
                            if (c.Width - e.X + this.p.X >= 10)
                            {
                                int left = c.Left + e.X - this.p.X;
                                int width = c.Width - (e.X - this.p.X);
                                int height = c.Height + (e.Y - this.p1.Y);
                                width = left < 0 ? c.Width + c.Left : width;
                                left = left < 0 ? 0 : left;
                                height = c.Top + height > this.height ? this.height - c.Top : height;
                                c.Left = left;
                                c.Width = width;
                                c.Height = height;
                                this.p1.X = e.X;
                                this.p1.Y = e.Y;
                            }
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeTopRight:
                        {
                            int top = c.Top + e.Y - this.p.Y;
                            int width = c.Width + (e.X - this.p1.X);
                            int height = c.Height - (e.Y - this.p.Y);
                            height = top < 0 ? c.Height + c.Top : height;
                            top = top < 0 ? 0 : top;
                            width = c.Left + width > this.width ? this.width - c.Left : width;
                            // If the new height would be under 10, the height is set to 10 and Top
                            // is placed 10 above the current bottom, so the bottom edge stays
                            // fixed.
                            if ((c.Height + (this.p.Y - e.Y)) < 10)
                            {
                                height = 10;
                                top = (c.Top + c.Height) - 10;
                            }
                            c.Top = top;
                            c.Width = width;
                            c.Height = height;
                            this.p1.X = e.X;
                            this.p1.Y = e.Y;
                            break;
                        }
                    case EnumMousePointPosition.MouseSizeTopLeft:
                        {
                            int left = c.Left + e.X - this.p.X;
                            int top = c.Top + (e.Y - this.p.Y);
                            int width = c.Width - (e.X - this.p.X);
                            int height = c.Height - (e.Y - this.p.Y);
                            height = top < 0 ? c.Height + c.Top : height;
                            top = top < 0 ? 0 : top;
                            width = left < 0 ? c.Width + c.Left : width;
                            left = left < 0 ? 0 : left;
                            // Each axis keeps its own minimum of 10. The top and left are moved so
                            // that the bottom and right edges stay where they were.
                            if ((c.Height + this.p.Y - e.Y) < 10)
                            {
                                height = 10;
                                top = (c.Top + c.Height) - 10;
                            }
                            if ((c.Width - e.X + this.p.X) < 10)
                            {
                                width = 10;
                                left = (c.Left + c.Width) - 10;
                            }
                            c.Left = left;
                            c.Top = top;
                            c.Width = width;
                            c.Height = height;
                            break;
                        }
                }
                // This last lower limit applies after every held-button move, whatever the mode,
                // so no path can leave a side shorter than 10.
                if (c.Width < 10)
                {
                    c.Width = 10;
                }
                if (c.Height < 10)
                {
                    c.Height = 10;
                }
            }
            else
            {
                // With no left button held, hovering only reclassifies the pointer and updates the
                // cursor, so the cursor shows the action a press would start.
                this.MouseStyle(c.Size, e);
            }
            // Runs on every mouse move, including plain hovering, so MainSetting.Default always
            // holds the latest location and size.
            MainSetting.Default.X = c.Location.X;
            MainSetting.Default.Y = c.Location.Y;
            MainSetting.Default.Width = c.Size.Width;
            MainSetting.Default.Height = c.Size.Height;
        }

        private void MyMouseUp(object sender, MouseEventArgs e)
        {
        }

        #endregion
    }
}

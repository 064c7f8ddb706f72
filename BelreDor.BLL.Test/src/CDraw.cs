/*
 * Renders all the screen tests onto one Windows Forms control. Each Set call turns its data into
 * precomputed lines, rectangles, colours or text, records the active mode in _type and calls
 * Refresh. Ctrl_Paint then draws from those fields for the current mode. The gray-bar mode is
 * driven from the keyboard handler, which changes the channel, the start level and whether help
 * shows before repainting; a resize restarts the gradient. The brush, pen and font are shared by
 * all modes and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BelreDor.BLL.Test
{
    internal class CDraw:IGray,IGrid,IUnit, IDisposable
    {
        /// <summary>
        /// Selects what Ctrl_Paint draws; it is set by the last Set call or by SetGrayBarType.
        /// </summary>
        enum Type
        {
            Gray,
            Grid,
            Unit,
            GrayBar,
        }

        struct GridLine
        { 
            public Point Start;
            public Point End;
        }

        private Control _ctrl;
        /// <summary>
        /// Supplies the three help strings shown in gray-bar mode.
        /// </summary>
        private ComponentResourceManager _resources;

        private SolidBrush brush;
        private Font font;
        private Pen pen;

        private Type _type;
        /// <summary>
        /// _foreColor is the colour of lines, outlines and numbers; _blackColor is the background
        /// that every mode clears to.
        /// </summary>
        private Color _foreColor;
        private Color _blackColor;
        private string _text;
        private List<GridLine> _lines;
        private List<Rectangle> _rects;

        /// <summary>
        /// Gray-bar state. _color is the level of the next column DrawGrayBar paints and _count is
        /// the start level chosen from the keyboard (0 to 256). typeBar is the channel (0 red, 1
        /// green, 2 blue, 3 white) and visible controls whether the help text shows.
        /// </summary>
        private int _color;
        private int _count;
        private int typeBar;
        private bool visible = true;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ctrl"></param>
        public CDraw(Control ctrl)
        {
            _ctrl = ctrl;
            // All drawing happens in the Paint handler, so every Set call only updates fields and
            // then forces a repaint.
            ctrl.Paint += new PaintEventHandler(Ctrl_Paint);
            ctrl.KeyDown += new KeyEventHandler(ctrl_KeyDown);
            ctrl.SizeChanged += new EventHandler(ctrl_SizeChanged);

            brush =new SolidBrush (Color.Gray);
            font =new Font ("黑体",11F);
            pen  =new Pen (Color.White);

            _lines =new List<GridLine> ();
            _rects = new List<Rectangle>();

            _resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowBoxLanguage));
        }

        /// <summary>
        /// 绘制消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ctrl_Paint(object sender,PaintEventArgs e)
        {
            switch (_type)
            {
                case Type.Gray:
                    brush.Color = Color.Yellow;
                    // The label's top-left corner sits 40 pixels left of and 20 pixels above the
                    // control's centre.
                    e.Graphics.Clear(_blackColor);
                    e.Graphics.DrawString(_text, font, brush, new Point(_ctrl.Width / 2 - 40, _ctrl.Height / 2 - 20));
                    break;
                case Type.Grid:
                    pen.Color = _foreColor;
                    e.Graphics.Clear(_blackColor);
                    foreach (GridLine gridLine in _lines)
                    {
                        e.Graphics.DrawLine(pen, gridLine.Start, gridLine.End);
                    }
                    break;
                case Type.Unit:
                    e.Graphics.Clear(_blackColor);
                    brush.Color = _foreColor;
                    pen.Color = _foreColor;
                    // Cells are numbered from 1 in the order SetDraw added them, row by row, and
                    // each number sits 2 pixels inside its cell's top-left corner.
                    int count = 1;
                    foreach (Rectangle rect in _rects)
                    {
                        e.Graphics.DrawRectangle(pen, rect);
                        e.Graphics.DrawString((count++).ToString(), font, brush, Point.Add(rect.Location, new Size(2, 2)));
                    }
                    break;
                case Type.GrayBar:
                    this.DrawGrayBar(e.Graphics);
                    break;
            }
        }

        #region IGray 成员

        public void SetGray(SGray data)
        {
            // The level becomes the alpha of a full-strength colour, because Color.FromArgb(alpha,
            // baseColor) keeps the base RGB: Value 128 with Red gives ARGB (128, 255, 0, 0). Value
            // must be 0 to 255 or FromArgb throws. A colour that matches no case leaves yellow and
            // empty text.
            Color c = Color.Yellow;
            string str = string.Empty;
            switch (data.Color)
            {
                case EColor.Red:
                    c = Color.FromArgb(data.Value, Color.Red);
                    str = string.Format("R:[{0}]", data.Value);
                    break;
                case EColor.Green:
                    // Built explicitly because Color.Green is only (0, 128, 0); this gives a
                    // full-strength green like the other channels.
                    c = Color.FromArgb(data.Value, Color.FromArgb(255,0,255,0));
                    str = string.Format("G:[{0}]", data.Value);
                    break;
                case EColor.Blue:
                    c = Color.FromArgb(data.Value, Color.Blue);
                    str = string.Format("B:[{0}]", data.Value);
                    break;
                case EColor.White:
                    c = Color.FromArgb(data.Value, Color.White);
                    str = string.Format("W:[{0}]", data.Value);
                    break;
            }
    
            _blackColor = c;
            _text = str;
            _type = Type.Gray;
            _ctrl.Refresh();
        }

        #endregion

        #region IGrid 成员

        public void SetGrid(SGrid data)
        {
            _lines.Clear();
            GridLine line;

            int offset;
            // max is the longer side; the diagonal sweeps use it so they cover the whole control
            // in either orientation.
            int max = _ctrl.Width;

            if (_ctrl.Height > max)
            {
                max = _ctrl.Height;
            }

            // GridType is read as combinable bit flags: 1 horizontal, 2 vertical, 4 one diagonal,
            // 8 the other, so 3 draws both axes. Every loop steps by ScaleWidth, which must be
            // positive for the loop to end.
            int index = (int)data.GridType;

            //水平
            if ((index & 0x01) == 0x01)
            {
                // Lines fall at y = Offset, Offset + ScaleWidth and so on up to the height. With
                // Offset 3, ScaleWidth 20 and height 50 that gives y = 3, 23, 43.
                for (offset = data.Offset; offset <= _ctrl.Height; offset += data.ScaleWidth)
                {
                    line = new GridLine();
                    line.Start = new Point(0, offset);
                    line.End = new Point(_ctrl.Width, offset);
                    _lines.Add(line);
                }
            }

            //垂直
            if ((index & 0x02) == 0x02)
            {
                for (offset = data.Offset; offset <= _ctrl.Width; offset += data.ScaleWidth)
                {
                    line = new GridLine();
                    line.Start = new Point(offset, 0);
                    line.End = new Point(offset, _ctrl.Height);
                    _lines.Add(line);
                }
            }

            //左斜
            if ((index & 0x04) == 0x04)
            {
                // Each line joins (o, 0) and (0, o), cutting the top-left corner at 45 degrees.
                // Running o up to twice the longer side carries the lines past the far corner,
                // since the last visible line has o equal to width plus height.
                for (offset = data.Offset; offset <= (max * 2); offset += data.ScaleWidth)
                {
                    line = new GridLine();
                    line.Start = new Point(offset, 0);
                    line.End = new Point(0, offset);
                    _lines.Add(line);
                }
            }

            //右斜
            if ((index & 0x08) == 0x08)
            {
                // These lines run down-right at 45 degrees from (o, 0). Starting o at Offset minus
                // max lets lines that begin left of the control still cross its lower-left part.
                // The end point, 2*max down, lies past the bottom edge.
                for (offset = (data.Offset - max); offset <= max; offset += data.ScaleWidth)
                {
                    line = new GridLine();
                    line.Start = new Point(offset, 0);
                    line.End = new Point(offset + (2 * max), (2 * max));
                    _lines.Add(line);
                }
            }
            _foreColor = data.FontColor;
            _blackColor = data.BlackColor;
            _type = Type.Grid;
            _ctrl.Refresh();
        }

        #endregion

        #region IUnit 成员

        public void SetDraw(SUnit data)
        {
            _rects.Clear();
            Rectangle rectangle;
            for (int i = 0; i < data.RNum; i++)
            {
                for (int j = 0; j < data.CNum; j++)
                {
                    rectangle = new Rectangle();
                    rectangle.X = j * data.Width;
                    rectangle.Y = i * data.Height;
                    // One pixel comes off each size because DrawRectangle covers Width + 1 pixels.
                    // With cell width 64 the outline spans x 0 to 63 and the next cell starts at
                    // 64, so neighbouring cells do not overlap.
                    rectangle.Width = data.Width - 1;
                    rectangle.Height = data.Height - 1;
                    _rects.Add(rectangle);
                }
            }
            _foreColor = data.FontColor;
            _blackColor = data.BlackColor;
            _type = Type.Unit;
            _ctrl.Refresh();
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            brush.Dispose(); 
            font.Dispose();
            pen.Dispose();
        }

        #endregion

        /// <summary>
        /// 键盘按键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            //ESC退出
            if (e.KeyCode.ToString() == "Escape")
            {
                _ctrl.Hide();
            }

            // Arrow, Space and Tab keys act only in gray-bar mode, and all keys are compared by
            // their names as strings.
            if (_type == Type.GrayBar)
            {
                switch (e.KeyCode.ToString())
                {
                    case "Left":
                        // Left and Up raise the start level through 1 to 256, wrapping 256 to 1,
                        // and Right and Down lower it, wrapping 0 to 255. Columns use the level
                        // modulo 256, so 256 looks the same as 0.
                        if(_count == 256)
                        {
                            _count = 1;
                        }
                        else
                        {
                            _count++;
                        }
                        // _color is reassigned before each repaint because DrawGrayBar leaves it
                        // advanced by the control's width.
                        _color = _count;

                        _ctrl.Refresh();
                        break;

                    case "Right" :
                        if(_count == 0)
                        {
                            _count = 255;
                        }
                        else
                        {
                            _count--;
                        }
                        _color = _count;

                        _ctrl.Refresh();
                        break;

                    case "Up":
                        if (_count == 256)
                        {
                            _count = 1;
                        }
                        else
                        {
                            _count++;
                        }
                        _color = _count;

                        _ctrl.Refresh();
                        break;

                    case "Down":
                        if(_count == 0)
                        {
                            _count = 255;
                        }
                        else
                        {
                            _count--;
                        }
                        _color = _count;

                        _ctrl.Refresh();
                        break;
                    case "Space":
                        // Space cycles the channel from 0 to 3 and back, and restarts the ramp at
                        // level 0 on the left edge.
                        if(typeBar == 3)
                        {
                            typeBar = 0;
                        }
                        else
                        {
                            typeBar++;
                        }

                        _color = 0;
                        _count = 0;
                        _ctrl.Refresh();
                        break;
                    case "Tab":
                        if(visible)
                        {
                            visible = false;
                        }
                        else
                        {
                            visible = true;
                        }
                        _ctrl.Refresh();
                        break;
                }
            }
        }

        /// <summary>
        /// 绘制画面灰阶
        /// </summary>
        /// <param name="g"></param>
        private void DrawGrayBar(Graphics g)
        {
            g.Clear(_blackColor);
            _color = _count;
            int Width = _ctrl.Size.Width;
            int Height = _ctrl.Size.Height;
            string pattern = _resources.GetString("String1");
            string increase = _resources.GetString("String2");
            string exit = _resources.GetString("String3");

            Font font = new Font("黑体", 8f);
            Brush brush = new SolidBrush(Color.FromArgb(255, 250, 250, 250));

            // Column i is painted at level (start + i) modulo 256, so the ramp repeats every 256
            // pixels. On a 600-pixel-wide control with start 0, columns 0 to 255 and 256 to 511
            // each run from 0 to 255, and columns 512 to 599 reach level 87.
            if (typeBar == 0)
            {
                for (int i = 0; i < _ctrl.Size.Width; i = i + 1)
                {
                    Pen _penRed;
                    _penRed = new Pen(Color.FromArgb(255, _color % 256, 0, 0));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, _ctrl.Size.Height);
                    g.DrawLine(_penRed, start, end);
                    _penRed.Dispose();
                    _color++;
                }
            }
            if (typeBar == 1)
            {
                for (int i = 0; i < _ctrl.Size.Width; i = i + 1)
                {
                    Pen _penGreen;
                    _penGreen = new Pen(Color.FromArgb(255, 0, _color % 256, 0));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, _ctrl.Size.Height);
                    g.DrawLine(_penGreen, start, end);
                    _penGreen.Dispose();
                    _color++;
                }
            }
            if (typeBar == 2)
            {
                for (int i = 0; i < _ctrl.Size.Width; i = i + 1)
                {
                    Pen _penBlue;
                    _penBlue = new Pen(Color.FromArgb(255, 0, 0, _color % 256));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, _ctrl.Size.Height);
                    g.DrawLine(_penBlue, start, end);
                    _penBlue.Dispose();
                    _color++;
                }
            }
            if (typeBar == 3)
            {
                for (int i = 0; i < _ctrl.Size.Width; i = i + 1)
                {
                    Pen _penWhite;
                    _penWhite = new Pen(Color.FromArgb(255, _color % 256, _color % 256, _color % 256));
                    Point start = new Point(i, 0);
                    Point end = new Point(i, _ctrl.Size.Height);
                    g.DrawLine(_penWhite, start, end);
                    _penWhite.Dispose();
                    _color++;
                }
            }

            if (visible)
            {
                // The three help lines sit 140 pixels from the right edge and 15 pixels apart,
                // with the lowest one 15 pixels above the bottom.
                g.DrawString(pattern, font, brush, new Point(Width - 140, Height - 45));
                g.DrawString(increase, font, brush, new Point(Width - 140, Height - 30));
                g.DrawString(exit, font, brush, new Point(Width - 140, Height - 15));
            }
            font.Dispose();
            brush.Dispose();
        }


        /// <summary>
        /// 设置灰阶Bar
        /// </summary>
        public void SetGrayBarType()
        {
            // Switches to gray-bar mode; the channel and the key-chosen level keep their last
            // values.
            _type = Type.GrayBar;
            _ctrl.Refresh();
        }

        /// <summary>
        /// 改变大小事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrl_SizeChanged(object sender, EventArgs e)
        {
            // Sets _color back from where the previous paint left it; the repaint then starts the
            // ramp at the chosen level, as every gray-bar paint does.
            _color = 0;
            _ctrl.Refresh();

        }
    }
}

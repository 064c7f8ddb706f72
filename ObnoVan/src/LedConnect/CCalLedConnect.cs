/*
 * Works out how a main port's shapes fit load limits, with CCalculate doing the arithmetic.
 * SpiltData and GetMainPortStart reduce the shapes of a CMainPortData to a bounding size and a
 * top-left point whose X is rounded down to a multiple of 64. JudgeBeyong and GetMainPortLoadMode
 * pass that size and a freetime value to JudgeBorde to get a verdict or a load mode. The
 * distributor checks measure each shape from the main port start, reject layouts that reach past
 * the main load mode, and size the mode from the largest shape. SetDistrobutorParam derives packet
 * fields from a CLedConnectData's DisLoadMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SoldeTia.LedConnect;

namespace ObnoVan.LedConnect
{
    /// <summary>
    /// Keeps no state; each method creates its own CCalculate, so the methods can be called in any
    /// order.
    /// </summary>
    public class CCalLedConnect
    {
        public CCalLedConnect()
        {
            
        }

        /// <summary>
        /// SpiltData gives the bounding size of the shapes, and JudgeBorde tests it against
        /// candidate widths for the given freetime; the mode JudgeBorde picks is dropped.
        /// </summary>
        public bool JudgeBeyong(CMainPortData ledConnectData, int freetime)
        {
            CCalculate c = new CCalculate();
            Size s = SpiltData(ledConnectData);
            Size mode;
            bool result;
            result = c.JudgeBorde(s, out mode, freetime);
            
            return result;
        }

        /// <summary>
        /// 获取异形屏坐标的相对坐标
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Size SpiltData(CMainPortData data)
        {
            Size resultData;
            resultData = new Size();
            // No shapes gives an empty size (0,0) instead of a box built from the starting values
            // below.
            if (data.ListShapes.Count == 0)
            {
                return resultData;
            }
            // min starts at a large value and max at zero, so the loop leaves min at the smallest
            // left and top edges and max at the largest right and bottom edges, never below zero.
            Point min = new Point(0x0FFFFFFF, 0x0FFFFFFF), max = new Point(0, 0);
            for (int i = 0; i < data.ListShapes.Count; i++)
            {
                if (data.ListShapes[i].Location.X < min.X)
                {
                    min.X = data.ListShapes[i].Location.X;
                }
                if (data.ListShapes[i].Location.Y < min.Y)
                {
                    min.Y = data.ListShapes[i].Location.Y;
                }
                if (data.ListShapes[i].Location.X + data.ListShapes[i].Size.Width > max.X)
                {
                    max.X = data.ListShapes[i].Location.X + data.ListShapes[i].Size.Width;
                }
                if (data.ListShapes[i].Location.Y + data.ListShapes[i].Size.Height > max.Y)
                {
                    max.Y = data.ListShapes[i].Location.Y + data.ListShapes[i].Size.Height;
                }
            }
            CCalculate l = new CCalculate();
            // Only X is rounded down to a multiple of 64, which widens the box to the left. For
            // shapes at X 100 (width 128) and X 300 (width 64), min.X becomes 64, max.X is 364 and
            // the width is 300.
            min = l.ChangePoint(min, 64);
            resultData = new Size(max.X - min.X, max.Y - min.Y);
            return resultData;
        }

        /// <summary>
        /// Uses the same size and JudgeBorde search as JudgeBeyong, but returns the mode and
        /// ignores the verdict. When no width passes, the mode is the bounding size, with its
        /// height replaced by a candidate's row count if one covered the height.
        /// </summary>
        public Size GetMainPortLoadMode(CMainPortData data, int freetime)
        {
            Size origin = SpiltData(data);
            Size mode;
            CCalculate c = new CCalculate();
            bool result = c.JudgeBorde(origin, out mode, freetime);
            return mode;
        }

        public Size GetMainPortLoadSize(CMainPortData data)
        {
            return SpiltData(data);
        }

        /// <summary>
        /// Returns the same 64-aligned corner that SpiltData measures from: the smallest X and Y
        /// across shape locations. The empty check is needed because GetBorderPoint reads the first
        /// element.
        /// </summary>
        public Point GetMainPortStart(CMainPortData data)
        {
            Point resultData;
            resultData = new Point();
            if (data.ListShapes.Count == 0)
            {
                return resultData;
            }
            List<Point> lstStart = new List<Point>();
            Point min;
            for (int i = 0; i < data.ListShapes.Count; i++)
            {
                lstStart.Add(data.ListShapes[i].Location);
            }
            CCalculate c = new CCalculate();
            min = c.GetBorderPoint(lstStart.ToArray(), true);
            resultData = c.ChangePoint(min, 64);
            return resultData;
        }

        /// <summary>
        /// 判断分配机带载
        /// </summary>
        /// <param name="data"></param>
        /// <param name="szMainLoadMode"></param>
        /// <param name="disMode"></param>
        /// <param name="disSize"></param>
        public bool DistrobutorJudgeBeyong(CMainPortData data, Size szMainLoadMode,out Size disMode,out Size disSize)
        {
            // An empty port returns true with zero outputs. Shapes reaching past szMainLoadMode
            // return false with zero outputs. Otherwise the result is the JudgeMode verdict, with
            // the mode in disMode and the largest shape extent in disSize.
            bool flaflag = false;
            disMode = new Size(0, 0);
            disSize = new Size(0, 0);
            Point mainPoint = GetMainPortStart(data);
            if (data.ListShapes.Count == 0)
            {
                return true;
            }
            int num = data.ListShapes.Count;
            List<Point> disStart = new List<Point>();
            List<Point> disEnd = new List<Point>();
            CCalculate c = new CCalculate();
            for (int i = 0; i < num; i++)
            {
                // Starts are measured from the main port start and their X is rounded down to a
                // multiple of 16, while ends stay unrounded. With the main start at X 64, a shape
                // at X 100 of width 40 gets start 32 and end 76, an extent of 44.
                Point s = c.ChangePoint(new Point(data.ListShapes[i].Location.X - mainPoint.X, data.ListShapes[i].Location.Y - mainPoint.Y),16);
                Point e = new Point(data.ListShapes[i].Location.X - mainPoint.X + data.ListShapes[i].Size.Width, data.ListShapes[i].Location.Y - mainPoint.Y + data.ListShapes[i].Size.Height);
                disStart.Add(s);
                disEnd.Add(e);
            }
            Point mainLeast = new Point() { X = szMainLoadMode.Width, Y = szMainLoadMode.Height };
            Point disMin = c.GetBorderPoint(disStart.ToArray(), true);
            Size disfinal = c.GetSize(disStart.ToArray(), disEnd.ToArray());
            // disMin plus the span from the smallest start to the largest end equals the largest
            // end, so this compares the far right and bottom edges with the main load mode.
            Point disMostLeast = new Point() { X = disMin.X + disfinal.Width, Y = disMin.Y + disfinal.Height };
            if (disMostLeast.X > mainLeast.X || disMostLeast.Y > mainLeast.Y)
            {
                return flaflag;//超限
            }
            // Width and height are separate maxima, so they may come from different shapes.
            Size maxSize = c.GetMaxSize(disStart.ToArray(), disEnd.ToArray());
            Size newSize;
            flaflag = c.JudgeMode(maxSize, out newSize);
            disMode = newSize;
            disSize = maxSize;

            return flaflag;
        }

        /// <summary>
        /// Follows the same steps as DistrobutorJudgeBeyong, except that the mode comes from
        /// JudgeModeGtm.
        /// </summary>
        public bool DistrobutorJudgeBeyongGtm(CMainPortData data, Size szMainLoadMode, out Size disMode, out Size disSize)
        {
            bool flaflag = false;
            disMode = new Size(0, 0);
            disSize = new Size(0, 0);
            Point mainPoint = GetMainPortStart(data);
            if (data.ListShapes.Count == 0)
            {
                return true;
            }
            int num = data.ListShapes.Count;
            List<Point> disStart = new List<Point>();
            List<Point> disEnd = new List<Point>();
            CCalculate c = new CCalculate();
            for (int i = 0; i < num; i++)
            {
                Point s = c.ChangePoint(new Point(data.ListShapes[i].Location.X - mainPoint.X, data.ListShapes[i].Location.Y - mainPoint.Y), 16);
                Point e = new Point(data.ListShapes[i].Location.X - mainPoint.X + data.ListShapes[i].Size.Width, data.ListShapes[i].Location.Y - mainPoint.Y + data.ListShapes[i].Size.Height);
                disStart.Add(s);
                disEnd.Add(e);
            }
            Point mainLeast = new Point() { X = szMainLoadMode.Width, Y = szMainLoadMode.Height };
            Point disMin = c.GetBorderPoint(disStart.ToArray(), true);
            Size disfinal = c.GetSize(disStart.ToArray(), disEnd.ToArray());
            Point disMostLeast = new Point() { X = disMin.X + disfinal.Width, Y = disMin.Y + disfinal.Height };
            if (disMostLeast.X > mainLeast.X || disMostLeast.Y > mainLeast.Y)
            {
                return flaflag;//超限
            }
            Size maxSize = c.GetMaxSize(disStart.ToArray(), disEnd.ToArray());
            Size newSize;
            flaflag = c.JudgeModeGtm(maxSize, out newSize);
            disMode = newSize;
            disSize = maxSize;

            return flaflag;
        }

        /// <summary>
        /// Picks a power-of-two factor c so the packet length c*w or w/c stays within 256: from 16
        /// down for widths up to 256, from 1 up for wider modes. For w 64 and h 128, c is 4, giving
        /// PackeLen 255, PackeNum 31, PackeInterva 66720/31 - 256 = 1896 and HFlagNum 3.
        /// </summary>
        public void SetDistrobutorParam(CLedConnectData data)
        {
            int w = data.DisLoadMode.Width;
            int h = data.DisLoadMode.Height;
            if (w <= 256)
            {
                for (int i = 4; i >= 0; i--)
                {
                    int c = (int)Math.Pow(2, i);
                    if (c * w <= 256)
                    {
                        data.PackeLen = c * w - 1;
                        data.PackeNum = h / c - 1;
                        data.PackeInterva = 66720 / data.PackeNum - data.PackeLen - 1;
                        data.HFlagNum = c - 1;
                        break;
                    }
                }
            }
            else
            {
                // For w 512 and h 64, c is 2, giving PackeLen 255, PackeNum 127, PackeInterva 525
                // - 256 = 269 and HFlagNum 16. A width of 4112 or more matches no c and leaves the
                // fields unchanged.
                for (int i = 0; i <= 4; i++)
                {
                    int c = (int)Math.Pow(2, i);
                    if (w / c <= 256)
                    {
                        data.PackeLen = w / c - 1;
                        data.PackeNum = h * c - 1;
                        data.PackeInterva = 66720 / data.PackeNum - data.PackeLen - 1;
                        data.HFlagNum = (c - 1) * 16;
                        break;
                    }
                }
            }
            
        }
    }
}

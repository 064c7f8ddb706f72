/*
 * Integer geometry and load-mode search for LED layouts, with no fields. The Judge methods scan
 * candidate widths from widest to narrowest, stop at the first whose row budget covers the height,
 * and report the mode through an out Size. ChangePoint, GetBorderPoint, GetSize and GetMaxSize
 * reduce point arrays to aligned corners and extents. ConnectMode2AddressArray builds a grid of
 * logical addresses with GetUnit and reorders it by reversals, and GetViewAddress scales those
 * addresses into preview positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ObnoVan.Utilities;

namespace ObnoVan.LedConnect
{
    public class CCalculate
    {
        /// <summary>
        /// Returns 1 when witdh is not a multiple of 16 and 0 when it is. A negative non-multiple
        /// also gives 1, since the C# remainder keeps the sign.
        /// </summary>
        public int DisModeDIV(int witdh)
        {
            int i = 0;
            if (witdh % 16 != 0)
            {
                i = 1;
            }
            return i;
        }

        /// <summary>
        /// 计算带载模式
        /// </summary>
        /// <param name="s"></param>
        /// <param name="newSize"></param>
        /// <returns></returns>
        public bool JudgeMode(Size s, out Size newSize)
        {
            bool isBeyong = false;
            newSize = new Size(0, 0);
            int wholesize = 960 * 64;
            int wholewidth = CConstant.WholeWidth;
            // The narrower limit applies when the width fits within CConstant.WholeWidthC5M, which
            // starts the scan lower.
            if (s.Width <= CConstant.WholeWidthC5M)
            {
                wholewidth = CConstant.WholeWidthC5M;
            }
            // Each width i, stepping down by 16 to 32, allows 61440 / i rows. Rows grow as i
            // shrinks, so the first i whose rows cover s.Height is the widest usable one and the
            // search ends there. It returns true with mode (i, rows) if rows times s.Width fits in
            // 61440, else false with only the height set; if nothing matches, the mode stays
            // (0,0).
            for (int i=wholewidth;i>=32;i-=16)
            {
                int h = wholesize / i;
                if (s.Height <= h)
                {
                    newSize.Height = h;
                    if (newSize.Height*s.Width<= wholesize)
                    {
                        newSize.Width = i;
                        return isBeyong = true;
                    }
                    return isBeyong = false;
                }
            }
            return isBeyong;
        }

        /// <summary>
        /// Works like JudgeMode with a different budget: width i allows 830000 / (3i + 51) rows.
        /// For s (256,1000), the first match is i 256 with 1013 rows, and 1013 × 819 = 829647 fits
        /// in 830000, giving mode (256,1013).
        /// </summary>
        public bool JudgeModeGtm(Size s, out Size newSize)
        {
            bool isBeyong = false;
            newSize = new Size(0, 0);
            
            for (int i = 4096; i >= 64; i -= 16)
            {
                int h = i * 3 + 10 + 41;
                int h1 = 830000 / h;
                if (s.Height <= h1)
                {
                    newSize.Height = h1;
                    if (newSize.Height * (s.Width * 3 + 10 + 41) <= 830000)
                    {
                        newSize.Width = i;
                        return isBeyong = true;
                    }
                    return isBeyong = false;
                }
            }
            return isBeyong;
        }

        /// <summary>
        /// The mode starts as s itself. On failure it keeps the input width, and when no width
        /// matched, the input height as well.
        /// </summary>
        public bool JudgeBorde(Size s, out Size newSize, int freetime)
        {
            bool isBeyong = false;
            newSize = new Size();
            newSize.Width = s.Width;
            newSize.Height = s.Height;
            int wholewidth = CConstant.WholeWidth;
            if (s.Width <= CConstant.WholeWidthC5M)
            {
                wholewidth = CConstant.WholeWidthC5M;
            }
            // Rows per width are 167708 / (i/4 + freetime), capped at CConstant.WholeHight; for i
            // 512 and freetime 0 that is 1310 before the cap. Rows grow as i shrinks, so the first
            // match is the widest width covering s.Height. If that width is already narrower than
            // s.Width, no later one can pass, hence the early false.
            for (int i = wholewidth; i >= 64; i -= 64)
            {
                int freerow = 167708 / (i / 4 + freetime);
                if (freerow > CConstant.WholeHight)
                {
                    freerow = CConstant.WholeHight;
                }
                if (s.Height <= freerow)
                {
                    newSize.Height = freerow;
                    if (i >= s.Width)
                    {
                        newSize.Width = i;
                        return isBeyong = true;
                    }
                    return isBeyong = false;
                }
            }
            return isBeyong;
        }

        /// <summary>
        /// Rounds X down to a multiple of multiple and keeps Y, so (100,7) with 64 gives (64,7).
        /// Integer division truncates toward zero, so a negative X moves toward zero.
        /// </summary>
        public Point ChangePoint(Point p,int multiple)
        {
            return new Point() { X = (p.X/multiple)*multiple, Y = p.Y };
        }

        /// <summary>
        /// Takes the smallest X and Y separately (the largest when Min is false), so the result may
        /// not be any input point. pa must hold at least one point, since pa[0] is read first.
        /// </summary>
        public Point GetBorderPoint(Point[] pa, bool Min)
        {
            //true:min
            //else max
            Point p1 = pa[0];
            if (Min)
            {
                for (int i = 0; i < pa.Length; i++)
                {
                    if (p1.X > pa[i].X)
                    {
                        p1.X = pa[i].X;
                    }
                    if (p1.Y > pa[i].Y)
                    {
                        p1.Y = pa[i].Y;
                    }
                }
            }
            else
            {
                for (int i = 0; i < pa.Length; i++)
                {
                    if (p1.X < pa[i].X)
                    {
                        p1.X = pa[i].X;
                    }
                    if (p1.Y < pa[i].Y)
                    {
                        p1.Y = pa[i].Y;
                    }
                }
            }
            return p1;
        }

        /// <summary>
        /// 根据连接方式，生成逻辑地址
        /// </summary>
        /// <param name="cNum"></param>
        /// <param name="rNum"></param>
        /// <param name="connectMode"></param>
        /// <returns></returns>
        public Point[] ConnectMode2AddressArray(int cNum, int rNum, int connectMode)
        {
            // GetUnit gives lines of points: rows when isH is true, columns otherwise. Reverse
            // flips the order of lines, AllReverse flips the points within each line, and
            // EvenReverse flips every second line for a zigzag. Modes 0–7 end with EvenReverse,
            // modes 8–15 repeat them without it, and any other mode yields an empty array.
            List<Point[]> resultLstLst = new List<Point[]>();
            List<Point> resultLst = new List<Point>();
            switch (connectMode)
            {
                case 0://顺向起始
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 1:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 2:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst = AllReverse(resultLstLst);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 3:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst.Reverse();
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 4:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst.Reverse();
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 5:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst = AllReverse(resultLstLst);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 6:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst.Reverse();
                    resultLstLst = AllReverse(resultLstLst);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 7:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst.Reverse();
                    resultLstLst = AllReverse(resultLstLst);
                    resultLstLst = EvenReverse(resultLstLst);
                    break;
                case 8:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    break;
                case 9:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    break;
                case 10:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst = AllReverse(resultLstLst);
                    break;
                case 11:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst.Reverse();
                    break;
                case 12:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst.Reverse();
                    break;
                case 13:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst = AllReverse(resultLstLst);
                    break;
                case 14:
                    resultLstLst = GetUnit(cNum, rNum, true);
                    resultLstLst.Reverse();
                    resultLstLst = AllReverse(resultLstLst);
                    break;
                case 15:
                    resultLstLst = GetUnit(cNum, rNum, false);
                    resultLstLst.Reverse();
                    resultLstLst = AllReverse(resultLstLst);
                    break;
                default:
                    break;
            }
            // Lines are joined in order. For 3 columns, 2 rows and mode 0 the result is
            // (0,0),(1,0),(2,0),(2,1),(1,1),(0,1); mode 8 keeps the second row left to right.
            List<Point> resultSort = new List<Point>();
            foreach (var lst in resultLstLst)
            {
                foreach (var p in lst)
                {
                    resultSort.Add(p);
                }
            }
            return resultSort.ToArray(); 
        }

        /// <summary>
        /// Reverses the lines at odd indexes (second, fourth and so on) in place and returns the
        /// same list it was given.
        /// </summary>
        private List<Point[]> EvenReverse(List<Point[]> data)
        {
            List<Point> lst = new List<Point>();
            for (int i = 0; i < data.Count; i++)
            {
                if (i % 2 != 0)
                {
                    lst.Clear();
                    lst.AddRange(data[i]);
                    lst.Reverse();
                    data[i] = lst.ToArray();
                }
            }
            return data;
        }

        /// <summary>
        /// 设计是否左右交叉
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private List<Point[]> AllReverse(List<Point[]> data)
        {
            // Reverses every line in place. The shared buffer is cleared for each line and copied
            // out with ToArray, so lines do not share storage.
            List<Point> lst = new List<Point>();
            for (int i = 0; i < data.Count; i++)
            {
                lst.Clear();
                lst.AddRange(data[i]);
                lst.Reverse();
                data[i] = lst.ToArray();
            }
            return data;
        }

        /// <summary>
        /// X always holds the column and Y the row. isH only decides whether each inner array is
        /// one row (X varying) or one column (Y varying).
        /// </summary>
        private List<Point[]> GetUnit(int cNum, int rNum, bool isH)
        {
            List<Point[]> result = new List<Point[]>();
            List<Point> lst = new List<Point>();
            if(isH)
            {
                for (int i = 0; i < rNum; i++)
                {
                    lst.Clear();
                    for (int j = 0; j < cNum; j++)
                    {
                        lst.Add(new Point(j,i));
                    }
                    result.Add(lst.ToArray());
                }
            }
            else
            {
                for (int i = 0; i < cNum; i++)
                {
                    lst.Clear();
                    for (int j = 0; j < rNum; j++)
                    {
                        lst.Add(new Point(i, j));
                    }
                    result.Add(lst.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// 计算预览位置
        /// </summary>
        /// <param name="number">行列数</param>
        /// <param name="connectMode">连接方式</param>
        /// <param name="size">大小</param>
        /// <returns></returns>
        public Point[] GetViewAddress(Point number, int connectMode,Point size)
        {
            // number.X is the column count and number.Y the row count. Each logical address is
            // scaled by size, so with size (64,32) the address (2,1) becomes (128,32).
            List<Point> lst = new List<Point>();
            Point[] mArray = ConnectMode2AddressArray(number.X, number.Y, connectMode);
            for (int i = 0; i < mArray.Length; i++)
            {
                Point p;
                p = new Point();
                p.X = mArray[i].X * size.X;
                p.Y = mArray[i].Y * size.Y;
                lst.Add(p);
            }
            return lst.ToArray();
        }

        /// <summary>
        /// Measures from the smallest start to the largest end on each axis; both arrays need at
        /// least one point.
        /// </summary>
        public Size GetSize(Point[] start,Point[] end)
        {
            Size s;
            s = new Size();
            Point pStart = GetBorderPoint(start, true);
            Point pEnd = GetBorderPoint(end, false);
            s.Width = pEnd.X - pStart.X;
            s.Height = pEnd.Y - pStart.Y;
            return s;
        }

        /// <summary>
        /// 获取所有异型屏中最大屏寸
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public Size GetMaxSize(Point[] start, Point[] end)
        {
            // Width and height start at 0, so negative spans leave them at 0. end must hold at
            // least as many points as start.
            Size s = new Size();
            for (int i = 0; i < start.Length; i++)
            {
                int c = end[i].X - start[i].X;
                int h = end[i].Y - start[i].Y;
                if (s.Width < c)
                {
                    s.Width = c;
                }
                if (s.Height < h)
                {
                    s.Height = h;
                }
            }
            
            return s;
        }

        
    }
}

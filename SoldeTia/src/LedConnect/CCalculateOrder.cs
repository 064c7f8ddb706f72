/*
 * Assigns each display block a connection index by grouping the blocks into lines and numbering
 * them along a serpentine path. Each ConnectOrder_n method groups the COrderAssist entries into
 * rows (Y matched against yStartArr) or columns (X matched against xStartArr). It ranks the
 * entries inside each line by their sorted coordinate and records how many blocks each line holds.
 * GetOrderValue_Positive or GetOrderValue_Reverse turns a line number and a position into an
 * offset, which is added to nIndexStart and written to the ShapeBase at the same list position.
 * Every method writes the assists' m_nRow and m_nCol.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Flags;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// 计算连插值的工具类
    /// </summary>
    static class CCalculateOrder
    {
        #region 设置连插值函数
        /// <summary>
        /// Groups blocks into rows by Y and numbers them row after row: row 0 runs forward through
        /// the sorted X positions and every odd row runs backward. listShaps must be in the same
        /// order as listAss and at least as long, because the result for listAss[i] is written to
        /// listShaps[i]. The assists must still hold -1 in m_nRow, as COrderAssist's constructor
        /// leaves them.
        /// </summary>
        public static int ConnectOrder_0(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从上往下 从左往右
            // Number of blocks found on each row, indexed by row number; the order-value helper
            // sums the earlier entries to find where a row starts.
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < yStartArr.Length; i++)
            {
                int nCount = 0;
                List<int> listYNum = new List<int>();
                for (int j = 0; j < listAss.Count; j++)
                {
                    // Only entries still at -1 are considered, so a block already placed on an
                    // earlier row is not claimed again, and a repeated value in yStartArr yields a
                    // row with count 0. A block whose Y matches no element of yStartArr keeps
                    // m_nRow at -1.
                    if (listAss[j].m_nRow == -1)
                    {
                        if (listAss[j].m_ptLocation.Y == yStartArr[i])
                        {
                            listAss[j].m_nRow = i;
                            // The raw X coordinates are collected so they can be sorted and used
                            // to rank the blocks along this row.
                            listYNum.Add(listAss[j].m_ptLocation.X);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                // The order produced by this sort decides the column numbers: a block's column is
                // its position in the sorted list.
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        // Matching on both X and row assigns the column. Two blocks with the same
                        // X on one row are each listed, and both end with the later position: X
                        // values [5,5] leave both at column 1.
                        if (listAss[k].m_ptLocation.X == listYNum[j] && listAss[k].m_nRow == i)
                        {
                            listAss[k].m_nCol = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                // With three rows of 3 blocks (counts [3,3,3]), row 1, column 0 gives 3 + (3 - 0 -
                // 1) = 5, so the first block of the second row follows the last block of the first
                // row.
                listShaps[i].Index = nIndexStart + GetOrderValue_Positive(listAss[i].m_nRow, listAss[i].m_nCol, m_listXCount);
            }
            // Returns the index just past this group, counted from listShaps, so a caller can
            // start the next group there.
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// Column counterpart of ConnectOrder_0. Blocks are grouped into columns by X, ranked
        /// within a column by sorted Y, and the column is passed to GetOrderValue_Positive as the
        /// line, so even columns run forward through the sorted Y values and odd columns run
        /// backward.
        /// </summary>
        public static int ConnectOrder_1(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从左往右 从上往下
            // Counts here are per column, indexed by m_nCol.
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < xStartArr.Length; i++)
            {
                List<int> listYNum = new List<int>();
                int nCount = 0;
                for (int j = 0; j < listAss.Count; j++)
                {
                    // Only entries with m_nCol still at -1 are claimed, so each block joins the
                    // first matching column.
                    if (listAss[j].m_nCol == -1)
                    {
                        if (listAss[j].m_ptLocation.X == xStartArr[i])
                        {
                            listAss[j].m_nCol = i;
                            listYNum.Add(listAss[j].m_ptLocation.Y);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.Y == listYNum[j] && listAss[k].m_nCol == i)
                        {
                            // Within a column, the row number is the block's rank among the sorted
                            // Y values.
                            listAss[k].m_nRow = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                // Arguments are swapped relative to ConnectOrder_0: the column is the line and the
                // row is the position within it.
                listShaps[i].Index = nIndexStart + GetOrderValue_Positive(listAss[i].m_nCol, listAss[i].m_nRow, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// Same row grouping as ConnectOrder_0, but numbered with GetOrderValue_Reverse, so row 0
        /// runs backward through the sorted X positions and odd rows run forward.
        /// </summary>
        public static int ConnectOrder_2(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从上往下 从右往左
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < yStartArr.Length; i++)
            {
                int nCount = 0;
                List<int> listYNum = new List<int>();
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nRow == -1)
                    {
                        if (listAss[j].m_ptLocation.Y == yStartArr[i])
                        {
                            listAss[j].m_nRow = i;
                            listYNum.Add(listAss[j].m_ptLocation.X);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.X == listYNum[j] && listAss[k].m_nRow == i)
                        {
                            listAss[k].m_nCol = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                // With counts [3,3], row 0, column 0 gives 3 - 0 - 1 = 2 and row 1, column 0 gives
                // 3 + 0 = 3.
                listShaps[i].Index = nIndexStart + GetOrderValue_Reverse(listAss[i].m_nRow, listAss[i].m_nCol, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// The body matches ConnectOrder_1 step for step, so for the same input both produce the
        /// same indices.
        /// </summary>
        public static int ConnectOrder_3(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从左往右 从下往上
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < xStartArr.Length; i++)
            {
                List<int> listYNum = new List<int>();
                int nCount = 0;
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nCol == -1)
                    {
                        if (listAss[j].m_ptLocation.X == xStartArr[i])
                        {
                            listAss[j].m_nCol = i;
                            listYNum.Add(listAss[j].m_ptLocation.Y);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.Y == listYNum[j] && listAss[k].m_nCol == i)
                        {
                            listAss[k].m_nRow = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                listShaps[i].Index = nIndexStart + GetOrderValue_Positive(listAss[i].m_nCol, listAss[i].m_nRow, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// The body matches ConnectOrder_0 step for step, so for the same input both produce the
        /// same indices.
        /// </summary>
        public static int ConnectOrder_4(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从下往上 从左往右
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < yStartArr.Length; i++)
            {
                int nCount = 0;
                List<int> listYNum = new List<int>();
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nRow == -1)
                    {
                        if (listAss[j].m_ptLocation.Y == yStartArr[i])
                        {
                            listAss[j].m_nRow = i;
                            listYNum.Add(listAss[j].m_ptLocation.X);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.X == listYNum[j] && listAss[k].m_nRow == i)
                        {
                            listAss[k].m_nCol = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                listShaps[i].Index = nIndexStart + GetOrderValue_Positive(listAss[i].m_nRow, listAss[i].m_nCol, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// Column grouping as in ConnectOrder_1, numbered with GetOrderValue_Reverse: column 0 runs
        /// backward through the sorted Y values and odd columns run forward.
        /// </summary>
        public static int ConnectOrder_5(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从左往右 从下往上
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < xStartArr.Length; i++)
            {
                List<int> listYNum = new List<int>();
                int nCount = 0;
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nCol == -1)
                    {
                        if (listAss[j].m_ptLocation.X == xStartArr[i])
                        {
                            listAss[j].m_nCol = i;
                            listYNum.Add(listAss[j].m_ptLocation.Y);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.Y == listYNum[j] && listAss[k].m_nCol == i)
                        {
                            listAss[k].m_nRow = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                listShaps[i].Index = nIndexStart + GetOrderValue_Reverse(listAss[i].m_nCol, listAss[i].m_nRow, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// The body matches ConnectOrder_2 step for step, so for the same input both produce the
        /// same indices.
        /// </summary>
        public static int ConnectOrder_6(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从下往上 从右往左
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < yStartArr.Length; i++)
            {
                int nCount = 0;
                List<int> listYNum = new List<int>();
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nRow == -1)
                    {
                        if (listAss[j].m_ptLocation.Y == yStartArr[i])
                        {
                            listAss[j].m_nRow = i;
                            listYNum.Add(listAss[j].m_ptLocation.X);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.X == listYNum[j] && listAss[k].m_nRow == i)
                        {
                            listAss[k].m_nCol = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                listShaps[i].Index = nIndexStart + GetOrderValue_Reverse(listAss[i].m_nRow, listAss[i].m_nCol, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }
        /// <summary>
        /// The body matches ConnectOrder_5 step for step, so for the same input both produce the
        /// same indices.
        /// </summary>
        public static int ConnectOrder_7(List<COrderAssist> listAss, List<ShapeBase> listShaps, int[] xStartArr, int[] yStartArr, int nIndexStart)
        {
            #region 这种组合实现灯组圆形旋转到举行的布局方式，排序方式从左往右 从下往上
            List<int> m_listXCount = new List<int>();
            for (int i = 0; i < xStartArr.Length; i++)
            {
                List<int> listYNum = new List<int>();
                int nCount = 0;
                for (int j = 0; j < listAss.Count; j++)
                {
                    if (listAss[j].m_nCol == -1)
                    {
                        if (listAss[j].m_ptLocation.X == xStartArr[i])
                        {
                            listAss[j].m_nCol = i;
                            listYNum.Add(listAss[j].m_ptLocation.Y);
                            nCount++;
                        }
                    }
                }
                m_listXCount.Add(nCount);
                CGlobalFunction.SelectSort_Positive(listYNum);
                for (int j = 0; j < listYNum.Count; j++)
                {
                    for (int k = 0; k < listAss.Count; k++)
                    {
                        if (listAss[k].m_ptLocation.Y == listYNum[j] && listAss[k].m_nCol == i)
                        {
                            listAss[k].m_nRow = j;
                        }
                    }
                }
            }
            for (int i = 0; i < listAss.Count; i++)
            {
                listShaps[i].Index = nIndexStart + GetOrderValue_Reverse(listAss[i].m_nCol, listAss[i].m_nRow, m_listXCount);
            }
            return nIndexStart + listShaps.Count;
            #endregion
        }

        #endregion

        /// <summary>
        /// 使用列优先序不能适用于灯组是蛇形连插和列连插 原因是中间灯组在算连插值的变成了用行优先序  目前只考虑行连插的情况
        /// </summary>
        static int GetOrderValue_Positive(int nAddr,int nAdd_1,List<int> listCount)
        {
            #region 获取某个显示块的 连插值(行和列两个偏移量)
            // 定义一个val值
            int val = 0;
            // for 循环获取前几行的灯个数
            for (int i = 0; i < nAddr; i++)
            {
                // A line starts at the total block count of all earlier lines. nAddr must be a
                // real line number: -1 skips this loop, and because -1 % 2 is -1 in C# it then
                // reads listCount[-1] in the odd branch.
                val += listCount[i];
            }
            if (nAddr % 2 == 0)
            {
                val += nAdd_1;
            }
            else
            {
                // The mirrored position stays within 0 to count - 1 only while nAdd_1 is below
                // listCount[nAddr].
                val += (listCount[nAddr]-nAdd_1-1);
            }
            return val;
            #endregion
        }
        static int GetOrderValue_Reverse(int nAddr, int nAdd_1, List<int> listCount)
        {
            #region 获取某个显示块的 连插值(行和列两个偏移量)
            // 定义一个val值
            int val = 0;
            // for 循环获取前几行的灯个数
            for (int i = 0; i < nAddr; i++)
            {
                val += listCount[i];
            }
            if (nAddr % 2 != 0)
            {
                val += nAdd_1;
            }
            else
            {
                val += (listCount[nAddr] - nAdd_1 - 1);
            }
            return val;
            #endregion
        }
    }
}

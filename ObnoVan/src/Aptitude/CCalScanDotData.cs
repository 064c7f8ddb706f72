/*
 * Builds a lookup table that maps each scan-output slot to a pixel index in a load area, computed
 * as row * m_nLoadX + column, with 0xffff marking an empty slot. Three public methods cover three
 * layouts: a static module, a scanned module whose lines are split by a scan multiplier, and a set
 * of explicit dot lists that are interleaved. In the first two, an output slot is dotIndex *
 * m_nDataGroup + groupIndex, so the same dot of every group sits side by side, and clock or scan
 * steps add whole blocks on top. Mirrored groups go through the private Reverse helpers. Each
 * public method swallows any exception and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.MicroAdvanced;
using System.Drawing;

namespace ObnoVan.Aptitude
{
    public static class CCalScanDotData
    {
        /// <summary>
        /// Maps module-relative dots (dot), module offsets (group) and, when clock extend is on,
        /// clock offsets (clock) to load-area indices. Example: m_nDotX=4, m_nDotY=2, m_nLoadX=16,
        /// dot (1,1) and group (1,0) give row 1 and column 1+4=5, so the value is 1*16+5=21.
        /// </summary>
        public static int[] CalScanDota_Static(CMicroAdvancedData AdvanceData, List<Point> dot, List<Point> group, List<Point> clock)
        {
            try
            {
                // Every slot starts as 0xffff, so slots the loops never reach read as empty. If a
                // loop index passes m_TotalDot, the exception is caught below and the method
                // returns null.
                int[] arr = new int[AdvanceData.m_TotalDot];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = 0xffff;
                }
                if (AdvanceData.m_bClockExtendEn == false)
                {
                    if (AdvanceData.m_nIsReverse == false)
                    {
                        for (int i = 0; i < group.Count; i++)
                        {
                            for (int j = 0; j < dot.Count; j++)
                            {
                                // Groups are interleaved. With m_nDataGroup=2, dot 0 of group 0
                                // goes to slot 0, dot 0 of group 1 to slot 1, and dot 1 of group 0
                                // to slot 2.
                                int tempIndex = j * AdvanceData.m_nDataGroup + i;
                                int tempData = 0;
                                // A dot with either coordinate at 0xffff stays empty whatever its
                                // group.
                                if (dot[j].Y == 0xffff || dot[j].X == 0xffff)
                                {
                                    tempData = 0xffff;
                                }
                                else
                                {
                                    int yIndex = dot[j].Y + group[i].Y * AdvanceData.m_nDotY;
                                    int xIndex = dot[j].X + group[i].X * AdvanceData.m_nDotX;
                                    tempData = yIndex * AdvanceData.m_nLoadX + xIndex;
                                }
                                arr[tempIndex] = tempData;
                            }
                        }
                    }
                    else
                    {
                        ReverseGroupStatic(AdvanceData, dot, group, arr);
                    }
                }
                else
                {
                    // Counts the clock-extend steps plus one. It is used only when clock skew is
                    // 0, to spread group rows far enough apart that the clock rows fit between
                    // them.
                    int RealScanNum = AdvanceData.m_nClockExtend + 1;
                    for (int i = 0; i < clock.Count; i++)
                    {
                        for (int j = 0; j < group.Count; j++)
                        {
                            for (int k = 0; k < dot.Count; k++)
                            {
                                int tempIndex = k * AdvanceData.m_nDataGroup + j;
                                // Each clock step starts a new block of
                                // m_nDataGroup*m_nDotX*m_nDotY slots. For example, 2 groups of 4x2
                                // dots give blocks of 16.
                                tempIndex += i * AdvanceData.m_nDataGroup * AdvanceData.m_nDotX * AdvanceData.m_nDotY;
                                int tempData = 0;
                                if (dot[k].Y == 0xffff || dot[k].X == 0xffff)
                                {
                                    tempData = 0xffff;
                                }
                                else
                                {
                                    int yIndex = 0;
                                    // With skew 0, clock rows interleave inside each group's band.
                                    // With any other skew, they sit below all groups' rows.
                                    // Example: m_nDotY=2, RealScanNum=2, m_nDataGroup=2, group
                                    // Y=0, clock Y=1, dot Y=0 gives row 2 with skew 0 and row 4
                                    // otherwise.
                                    if (AdvanceData.m_nClockSkew == 0)
                                    {
                                        yIndex = dot[k].Y + group[j].Y * AdvanceData.m_nDotY * RealScanNum
                                          + clock[i].Y * AdvanceData.m_nDotY;
                                    }
                                    else
                                    {
                                        yIndex = dot[k].Y + group[j].Y * AdvanceData.m_nDotY + clock[i].Y * AdvanceData.m_nDataGroup
                                            * AdvanceData.m_nDotY;
                                    }

                                    int xIndex = dot[k].X + group[j].X * AdvanceData.m_nDotX;
                                    tempData = yIndex * AdvanceData.m_nLoadX + xIndex;
                                    // Only groups whose X differs from the first group's are
                                    // mirrored. In those, the column inside the module becomes
                                    // m_nDotX-1-dotX, so with m_nDotX=4, dot X 0 maps to module
                                    // column 3.
                                    if (AdvanceData.m_nIsReverse)
                                    {
                                        if (group[0].X != group[j].X)
                                        {
                                            tempData = yIndex * AdvanceData.m_nLoadX + group[j].X * AdvanceData.m_nDotX + AdvanceData.m_nDotX - dot[k].X - 1;
                                        }
                                    }

                                }
                                arr[tempIndex] = tempData;
                            }
                        }
                    }
                }

                return arr;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Computes the same values as the unreversed static path, one group at a time, into
        /// temporary arrays so they can be reordered before they are stored. Slots are filled by
        /// index, so the caller's prefill is kept for slots this method does not touch. Any
        /// exception thrown here, such as Array.Reverse running past dot.Count, reaches the
        /// caller's catch.
        /// </summary>
        static void ReverseGroupStatic(CMicroAdvancedData AdvanceData, List<Point> dot, List<Point> group, int[] scanData)
        {
            for (int i = 0; i < group.Count; i++)
            {
                int[] tempscanIndex = new int[dot.Count];
                int[] tempscanData = new int[dot.Count];
                for (int j = 0; j < dot.Count; j++)
                {
                    tempscanIndex[j] = j * AdvanceData.m_nDataGroup + i;
                    int tempPoint = 0;
                    if (dot[j].Y == 0xffff || dot[j].X == 0xffff)
                    {
                        tempPoint = 0xffff;
                    }
                    else
                    {
                        int tempY = dot[j].Y + group[i].Y * AdvanceData.m_nDotY;
                        int tempX = dot[j].X + group[i].X * AdvanceData.m_nDotX;
                        tempPoint = tempY * AdvanceData.m_nLoadX + tempX;
                    }
                    tempscanData[j] = tempPoint;
                }
                // For groups whose X differs from group[0].X, each run of m_nDotX values is
                // reversed while the slot indices stay in order. This swaps values end to end
                // within each row, which assumes the dot list is row-major with m_nDotX dots per
                // row.
                if (group[0].X != group[i].X)
                {
                    for (int j = 0; j < AdvanceData.m_nDotY; j++)
                    {
                        Array.Reverse(tempscanData, j * AdvanceData.m_nDotX, AdvanceData.m_nDotX);
                    }
                }
                for (int j = 0; j < tempscanIndex.Length; j++)
                {
                    scanData[tempscanIndex[j]] = tempscanData[j];
                }
            }
        }

        /// <summary>
        /// Like the static mapping, but each module line is split across scanNum scans, and nAddrV
        /// gives, per scan, which line of each split comes out. Direction 0 splits rows and
        /// direction 1 splits columns. Any other direction leaves the whole table at 0xffff.
        /// </summary>
        public static int[] CalScanDota_Scan(CMicroAdvancedData AdvanceData, List<Point> dot,
            List<Point> group, List<Point> nAddrV, List<Point> clock)
        {
            try
            {
                int[] arr = new int[AdvanceData.m_TotalDot];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = 0xffff;
                }
                int scanNum = AdvanceData.m_nScanNumMultiplier + 1;
                // Module width including m_nEmptyDotX padding columns. It is used only in the
                // clock-extend branches, both for group X spacing and for block size.
                int X = AdvanceData.m_nDotX + AdvanceData.m_nEmptyDotX;
                if (AdvanceData.m_nScanDirection == 0)
                {
                    // When reversed, direction 0 goes to ReverseGroupScan and does not look at the
                    // clock-extend flag.
                    if (AdvanceData.m_nIsReverse == false)
                    {
                        if (AdvanceData.m_bClockExtendEn == false)
                        {
                            for (int i = 0; i < scanNum; i++)
                            {
                                for (int j = 0; j < group.Count; j++)
                                {
                                    for (int k = 0; k < dot.Count; k++)
                                    {
                                        int temppoint = 0;
                                        int tempindex;
                                        if (dot[k].X == 0xffff || dot[k].Y == 0xffff)
                                        {
                                            temppoint = 0xffff;
                                        }
                                        else
                                        {
                                            // The dot row is compressed by scanNum and then
                                            // re-expanded with the scan's own line offset.
                                            // Example: scanNum=2, m_nDotY=4, group Y=0, dot Y=3,
                                            // nAddrV[i].Y=1 gives m_nTemp=1, m_nTempY=1 and row
                                            // 1*2+1=3.
                                            int m_nTemp = dot[k].Y / scanNum;
                                            int m_nTempY = group[j].Y * AdvanceData.m_nDotY + m_nTemp;
                                            int m_nYIndex = m_nTempY * scanNum + nAddrV[i].Y % scanNum;
                                            int m_nTempX = dot[k].X + group[j].X * AdvanceData.m_nDotX;
                                            int m_nXIndex = m_nTempX;
                                            temppoint = m_nYIndex * AdvanceData.m_nLoadX + m_nXIndex;
                                        }
                                        tempindex = k * AdvanceData.m_nDataGroup + j;
                                        // Each scan step takes a block of
                                        // m_nDataGroup*m_nDotX*m_nDotY slots, the same block size
                                        // the static clock path uses.
                                        tempindex += i * AdvanceData.m_nDataGroup * AdvanceData.m_nDotX * AdvanceData.m_nDotY;
                                        arr[tempindex] = temppoint;
                                    }
                                }
                            }
                        }
                        else
                        {
                            int RealScanNum = AdvanceData.m_nClockExtend + 1;
                            for (int i = 0; i < clock.Count; i++)
                            {
                                for (int j = 0; j < scanNum; j++)
                                {
                                    for (int k = 0; k < group.Count; k++)
                                    {
                                        for (int l = 0; l < dot.Count; l++)
                                        {
                                            int tempindex = l * AdvanceData.m_nDataGroup + k;
                                            // Blocks use the padded width X. Clock i moves by one
                                            // block, and scan j moves by RealScanNum blocks, so
                                            // all clocks of one scan are contiguous. Example:
                                            // m_nDataGroup=2, X=4, m_nDotY=2 gives 16-slot blocks,
                                            // and with RealScanNum=2, scan 1 clock 1 starts at 48.
                                            tempindex += i * AdvanceData.m_nDataGroup * X * AdvanceData.m_nDotY;
                                            tempindex += j * RealScanNum * AdvanceData.m_nDataGroup * X * AdvanceData.m_nDotY;
                                            int temppoint = 0;
                                            if (dot[l].X == 0xffff || dot[l].Y == 0xffff)
                                            {
                                                temppoint = 0xffff;
                                            }
                                            else
                                            {
                                                int m_nTemp = dot[l].Y / scanNum;
                                                int m_nTempY = 0;
                                                // Skew 0 multiplies the split row by both scanNum
                                                // and RealScanNum and adds clock[i].Y*m_nDotY. The
                                                // other branch adds clock[i].Y*m_nDataGroup*m_nDotY
                                                // to the row scaled by scanNum alone.
                                                if (AdvanceData.m_nClockSkew == 0)
                                                {
                                                    m_nTempY = (group[k].Y * AdvanceData.m_nDotY + m_nTemp) * scanNum * RealScanNum
                                            + nAddrV[j].Y % scanNum + clock[i].Y * AdvanceData.m_nDotY;
                                                }
                                                else
                                                {
                                                    m_nTempY = (group[k].Y * AdvanceData.m_nDotY + m_nTemp) * scanNum
                                            + nAddrV[j].Y % scanNum + clock[i].Y * AdvanceData.m_nDataGroup * AdvanceData.m_nDotY;
                                                }
                                                int m_nTempX = dot[l].X + group[k].X * X;
                                                temppoint = m_nTempY * AdvanceData.m_nLoadX + m_nTempX;
                                            }
                                            arr[tempindex] = temppoint;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ReverseGroupScan(AdvanceData, dot, group, nAddrV, arr);
                    }
                }
                else if (AdvanceData.m_nScanDirection == 1)
                {
                    if (AdvanceData.m_bClockExtendEn == false)
                    {
                        for (int i = 0; i < scanNum; i++)
                        {
                            for (int j = 0; j < group.Count; j++)
                            {
                                for (int k = 0; k < dot.Count; k++)
                                {
                                    int temppoint = 0;
                                    int tempindex;
                                    if (dot[k].X == 0xffff || dot[k].Y == 0xffff)
                                    {
                                        temppoint = 0xffff;
                                    }
                                    else
                                    {
                                        // Same split as direction 0, but on X. Example: scanNum=2,
                                        // group X=0, dot X=5, nAddrV[i].X=1 gives m_nTemp=2 and
                                        // column (0+2)*2+1=5, while the row is not divided.
                                        int m_nTemp = dot[k].X / scanNum;
                                        int m_nTempY = group[j].Y * AdvanceData.m_nDotY + dot[k].Y;
                                        int m_nYIndex = m_nTempY;
                                        int m_nTempX = (group[j].X * AdvanceData.m_nDotX + m_nTemp) * scanNum
                                            + nAddrV[i].X % scanNum;
                                        int m_nXIndex = m_nTempX;
                                        temppoint = m_nYIndex * AdvanceData.m_nLoadX + m_nXIndex;
                                    }
                                    tempindex = k * AdvanceData.m_nDataGroup + j;
                                    tempindex += i * AdvanceData.m_nDataGroup * AdvanceData.m_nDotX * AdvanceData.m_nDotY;
                                    arr[tempindex] = temppoint;
                                }
                            }
                        }
                    }
                    else
                    {
                        int RealScanNum = AdvanceData.m_nClockExtend + 1;
                        for (int i = 0; i < clock.Count; i++)
                        {
                            for (int j = 0; j < scanNum; j++)
                            {
                                for (int k = 0; k < group.Count; k++)
                                {
                                    for (int l = 0; l < dot.Count; l++)
                                    {
                                        int temppoint = 0;
                                        int tempindex = l * AdvanceData.m_nDataGroup + k;
                                        tempindex += i * AdvanceData.m_nDataGroup * X * AdvanceData.m_nDotY;
                                        tempindex += j * RealScanNum * AdvanceData.m_nDataGroup * X * AdvanceData.m_nDotY;
                                        if (dot[l].X == 0xffff || dot[l].Y == 0xffff)
                                        {
                                            temppoint = 0xffff;
                                        }
                                        else
                                        {
                                            // Rows follow the static clock-extend formulas with
                                            // dot Y left whole. Columns are split by scanNum, and
                                            // groups are spaced by the padded width X.
                                            int m_nTemp = dot[l].X / scanNum;
                                            int m_nTempY = 0;
                                            if (AdvanceData.m_nClockSkew == 0)
                                            {
                                                m_nTempY = dot[l].Y + group[k].Y * AdvanceData.m_nDotY * RealScanNum + clock[i].Y
                                                * AdvanceData.m_nDotY;
                                            }
                                            else
                                            {
                                                m_nTempY = dot[l].Y + group[k].Y * AdvanceData.m_nDotY + clock[i].Y
                                                * AdvanceData.m_nDataGroup * AdvanceData.m_nDotY;
                                            }
                                            int m_nTempX = ((group[k].X) * X + m_nTemp)
                                            * scanNum + nAddrV[j].X % scanNum;
                                            temppoint = m_nTempY * AdvanceData.m_nLoadX + m_nTempX;
                                        }
                                        arr[tempindex] = temppoint;
                                    }
                                }
                            }
                        }
                    }
                }
                return arr;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reversed form of the direction-0, no-clock-extend scan path. It computes each group's
        /// block of values, mirrors every row of m_nDotX values for groups whose X differs from
        /// group[0].X, then writes them to their slots.
        /// </summary>
        static void ReverseGroupScan(CMicroAdvancedData AdvanceData, List<Point> dot,
            List<Point> group, List<Point> nAddrV, int[] scanData)
        {
            int scanNum = AdvanceData.m_nScanNumMultiplier + 1;
            for (int i = 0; i < scanNum; i++)
            {
                for (int j = 0; j < group.Count; j++)
                {
                    int[] tempscanIndex = new int[dot.Count];
                    int[] tempscanData = new int[dot.Count];
                    for (int k = 0; k < dot.Count; k++)
                    {
                        int temppoint = 0;
                        if (dot[k].X == 0xffff || dot[k].Y == 0xffff)
                        {
                            temppoint = 0xffff;
                        }
                        else
                        {
                            int m_nTemp = dot[k].Y / scanNum;
                            int m_nTempY = group[j].Y * AdvanceData.m_nDotY + m_nTemp;
                            int m_nYIndex = m_nTempY * scanNum + nAddrV[i].Y % scanNum;
                            int m_nTempX = dot[k].X + group[j].X * AdvanceData.m_nDotX;
                            int m_nXIndex = m_nTempX;
                            temppoint = m_nYIndex * AdvanceData.m_nLoadX + m_nXIndex;
                        }
                        tempscanIndex[k] = k * AdvanceData.m_nDataGroup + j;
                        // Scan i adds a block of m_nDataGroup*m_nDotX*m_nDotY slots, matching the
                        // unreversed path, so the two layouts line up.
                        tempscanIndex[k] += i * AdvanceData.m_nDataGroup * AdvanceData.m_nDotX * AdvanceData.m_nDotY;
                        tempscanData[k] = temppoint;
                    }
                    if (group[0].X != group[j].X)
                    {
                        for (int k = 0; k < AdvanceData.m_nDotY; k++)
                        {
                            Array.Reverse(tempscanData, k * AdvanceData.m_nDotX, AdvanceData.m_nDotX);
                        }
                    }
                    for (int k = 0; k < tempscanIndex.Length; k++)
                    {
                        scanData[tempscanIndex[k]] = tempscanData[k];
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Interleaves several explicit dot lists, whose coordinates are already absolute in the
        /// load area. Pass i writes the i-th dot of each list in turn. Example: lists of 3 and 2
        /// dots write 6 slots, and the last one is 0xffff padding. An empty dot array makes dot[0]
        /// throw, so the method returns null.
        /// </summary>
        public static int[] CalScanDota(CMicroAdvancedData AdvanceData, List<Point>[] dot)
        {
            try
            {
                int[] arr = new int[AdvanceData.m_TotalDot];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = 0xffff;
                }
                // The longest list sets the number of passes, and shorter lists are padded with
                // 0xffff.
                int m_nLength = dot[0].Count;
                for (int i = 1; i < dot.Length; i++)
                {
                    if (m_nLength < dot[i].Count)
                    {
                        m_nLength = dot[i].Count;
                    }
                }
                int m_nIndex = 0;
                for (int i = 0; i < m_nLength; i++)
                {
                    for (int j = 0; j < dot.Length; j++)
                    {
                        if (i < dot[j].Count)
                        {
                            // Only X is checked for the 0xffff marker here, unlike the other
                            // paths, which check both coordinates.
                            if (dot[j][i].X == 0xffff)
                            {
                                arr[m_nIndex++] = 0xffff;
                            }
                            else
                            {
                                arr[m_nIndex++] = dot[j][i].Y * AdvanceData.m_nLoadX + dot[j][i].X;
                            }
                        }
                        else
                        {
                            arr[m_nIndex++] = 0xffff;
                        }
                    }
                }
                return arr;
            }
            catch
            {
                return null;
            }

        }
    }
}

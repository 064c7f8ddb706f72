/*
 * Loads a grid of nine-value (3×3) matrices from a comma-separated .txt file (1-based, row first)
 * or a .vu3 file (header line, 0-based, x first). Each loader first scans the file for m_ptStart
 * and m_ptEnd. It then fills m_dbAdjustArray with identity rows, one per cell, and overwrites the
 * cells the file lists, row-major with stride m_ptEnd.X + 1. m_ptOffset shifts file coordinates
 * and only affects loads made after it is set. The three Get methods slice a rectangle of the
 * array as bytes, scaled ints or doubles, substituting an identity for cells outside the loaded
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;

namespace SoldeTia.MicroAdvanced
{
    /// <summary>
    /// One labelled point: a group number, an index within that group and a location built from x
    /// and y.
    /// </summary>
    public class DotState
    {
        public int m_nGroupIndex { get; set; }
        public Point m_ptLocation { get; set; }
        public int m_nDotIndex { get; set; }

        public DotState(int nGroup, int nIndex, int x, int y)
        {
            m_nGroupIndex = nGroup;
            m_nDotIndex = nIndex;
            m_ptLocation = new Point(x, y);
        }
    }

    public class CAdjustFileData
    {
        public Point m_ptStart { get; set; }
        public Point m_ptEnd { get; set; }
        public Point m_ptOffset { get; set; }
        public double[][] m_dbAdjustArray { get; set; }
        /// <summary>
        /// Reset to 0 by each load; raised by one for each call to GetBoxStandardAdjustData that
        /// found loaded data.
        /// </summary>
        public int ScanCardEffectCount { get; set; }

        public CAdjustFileData()
        {
            m_ptOffset = new Point(0, 0);
        }
        /// <summary>
        /// Chooses the loader by extension, compared in lower case, so ".TXT" also matches. Any
        /// other extension returns false and leaves earlier data in place. The StreamReader is
        /// constructed outside each loader's try block, so a missing file throws out to the caller.
        /// </summary>
        public bool LoadAdjustFile(string strFileName)
        {
            bool isload = false;
            string strExtension = Path.GetExtension(strFileName).ToLower();
            if(strExtension == ".txt")
            {
                isload = LoadTxtFile(strFileName);
            }
            else if(strExtension == ".vu3")
            {
                isload = LoadVU3File(strFileName);
            }
            return isload;
        }
        /// <summary>
        /// Reads the first field of each line as the row (y) and the second as the column (x),
        /// keeping the smallest and largest of each. nMaxx collects the largest first field and
        /// nMaxy the largest second field, which is why m_ptEnd is built as (nMaxy, nMaxx). One is
        /// subtracted to make the 1-based file values 0-based. Example: lines starting "1,1" and
        /// "3,5" give m_ptStart (0,0) and m_ptEnd (4,2). An unparsable, blank or one-field line is
        /// caught and returns false.
        /// </summary>
        bool GetTxtInfo(string[] txt)
        {
            bool isOK = false;
            try
            {
                int nMinx = 65535;
                int nMiny = 65535;
                int nMaxy = 0;
                int nMaxx = 0;
                for (int i = 0; i < txt.Length; i++)
                {
                    string[] strtemp = txt[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int y = Convert.ToInt32(strtemp[0]);
                    int x = Convert.ToInt32(strtemp[1]);
                    if (nMiny > y)
                        nMiny = y;
                    if (nMinx > x)
                        nMinx = x;

                    if (nMaxx < y)
                        nMaxx = y;
                    if (nMaxy < x)
                        nMaxy = x;
                }
                // Fails only when no line was read, because any line makes each minimum no larger
                // than its maximum. With no lines the minima stay at 65535 and the maxima at 0.
                if (nMinx > nMaxy || nMiny > nMaxx)
                {
                    isOK = false;
                }
                else
                {
                    m_ptStart = new Point(nMinx - 1, nMiny - 1);
                    m_ptEnd = new Point(nMaxy - 1, nMaxx - 1);
                    isOK = true;
                }                
            }
            catch (Exception ex)
            {
                Console.WriteLine("文件加载异常：" + 
                ex.ToString());
                isOK = false;
            }
            return isOK;
        }
        /// <summary>
        /// Reads the lines and derives the bounds, then allocates (m_ptEnd.X + 1 + m_ptOffset.X) ×
        /// (m_ptEnd.Y + 1 + m_ptOffset.Y) cells. With m_ptEnd (4,2) and zero offset that is 5 × 3 =
        /// 15 cells. Cells the file does not mention keep the identity 1,0,0,0,1,0,0,0,1.
        /// </summary>
        bool LoadTxtFile(string strFileName)
        {
            bool isOK = false;
            string[] strArray = GetFileTxtArray(strFileName);
            if(!GetTxtInfo(strArray))
            {
                return false;
            }

            int nCount = (m_ptEnd.X + 1 + m_ptOffset.X) * (m_ptEnd.Y + 1 + m_ptOffset.Y);
            ScanCardEffectCount = 0;
            try
            {
                m_dbAdjustArray = new double[nCount][];
                for (int i = 0; i < nCount; i++)
                {
                    m_dbAdjustArray[i] = new double[]{1, 0, 0, 0, 1, 0, 0, 0, 1};
                }
                for (int i = 0; i < strArray.Length; i++)
                {
                    int n = 0;
                    string[] strTemp = strArray[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // Converts to 0-based and adds the offset, then indexes with stride m_ptEnd.X
                    // + 1. Example with zero offset: line "3,5,..." gives y 2, x 4 and index 2 × 5
                    // + 4 = 14. The nine values after the two coordinates fill the cell in order.
                    // A later line for the same cell overwrites an earlier one.
                    int y = Convert.ToInt32(strTemp[n++])+ m_ptOffset.Y - 1;
                    int x = Convert.ToInt32(strTemp[n++])+ m_ptOffset.X - 1;
                    int index = y * (m_ptEnd.X + 1) + x;
                    for (int j = 0; j < 9; j++)
                    {
                        m_dbAdjustArray[index][j] = Convert.ToDouble(strTemp[n++]);
                    }
                }
                isOK = true;
            }
            catch
            {
                // A parse error, a short line or an out-of-range index ends up here.
                // m_dbAdjustArray keeps whatever rows were written before the failure, and false
                // is returned.
                Console.WriteLine("文件加载异常");
                isOK = false;
            }
            return isOK;
        }
        /// <summary>
        /// Returns every line in order, blank ones included. A read error is logged and the lines
        /// read so far are returned, and the reader is closed in finally on both paths.
        /// </summary>
        string[] GetFileTxtArray(string strFileName)
        {
            StreamReader sr = new StreamReader(strFileName);
            List<string> strList = new List<string>();
            try
            {
                string strItem = null;
                while ((strItem = sr.ReadLine()) != null)
                {
                    strList.Add(strItem);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("文件加载异常：" +
                ex.ToString());
            }
            finally
            {
                sr.Close();
            }

            return strList.ToArray();
        }
        /// <summary>
        /// Splits on both '\r' and '\n' with empty entries removed, so blank lines are dropped and
        /// either line ending works. The first remaining line must equal "[VU30]", otherwise false
        /// is returned and the finally still closes the reader. An empty file throws on that first
        /// access and is caught as false. Bounds are taken as read, with no subtraction. Example:
        /// lines "0,0,..." and "4,2,..." give m_ptStart (0,0) and m_ptEnd (4,2).
        /// </summary>
        bool GetVU3Info(string strFileName)
        {
            bool isOK = false;
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                string[] strRead = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                int nMinx = 65535;
                int nMiny = 65535;
                int nMaxx = 0;
                int nMaxy = 0;
                if (strRead[0] != "[VU30]")
                    return false;
                for (int i = 1; i < strRead.Length; i++)
                {
                    string[] strTemp = strRead[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int nx = Convert.ToInt32(strTemp[0]);
                    int ny = Convert.ToInt32(strTemp[1]);
                    if (nMiny > ny)
                        nMiny = ny;
                    if (nMinx > nx)
                        nMinx = nx;

                    if (nMaxy < ny)
                        nMaxy = ny;
                    if (nMaxx < nx)
                        nMaxx = nx;
                }
                if (nMinx > nMaxx || nMiny > nMaxy)
                {
                    isOK = false;
                }
                else
                {
                    m_ptStart = new Point(nMinx, nMiny);
                    m_ptEnd = new Point(nMaxx, nMaxy);
                    isOK = true;
                }
            }
            catch
            {
                Console.WriteLine(
                   "文件加载异常");
                isOK = false;
            }
            finally
            {
                sr.Close();
            }
            return isOK;
        }
        /// <summary>
        /// Opens the file a second time after GetVU3Info succeeds and skips the header line. Each
        /// data line adds m_ptOffset to x and y and writes its nine values into cell y × (m_ptEnd.X
        /// + 1) + x; unlisted cells keep the identity. Errors are logged and return false, leaving
        /// any partly filled array in m_dbAdjustArray.
        /// </summary>
        bool LoadVU3File(string strFileName)
        {
            bool isOK = false;            
            if (!GetVU3Info(strFileName))
            {
                return false;
            }
            int nCount = (m_ptEnd.X + 1 + m_ptOffset.X) * (m_ptEnd.Y + 1 + m_ptOffset.Y);
            ScanCardEffectCount = 0;
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                string[] strArray = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                m_dbAdjustArray = new double[nCount][];
                for (int i = 0; i < nCount; i++)
                {
                    m_dbAdjustArray[i] = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
                }
                for (int i = 1; i < strArray.Length; i++)
                {
                    int n = 0;
                    string[] strTemp = strArray[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int x = Convert.ToInt32(strTemp[n++]) + m_ptOffset.X;
                    int y = Convert.ToInt32(strTemp[n++]) + m_ptOffset.Y;
                    int index = y * (m_ptEnd.X + 1) + x;
                    for (int j = 0; j < 9; j++)
                    {
                        m_dbAdjustArray[index][j] = Convert.ToDouble(strTemp[n++]);
                    }
                }
                isOK = true;
            }
            catch
            {
                Console.WriteLine("文件加载异常");
                isOK = false;
            }
            finally
            {
                sr.Close();
            }
            
            return isOK;
        }

        /// <summary>
        /// Packs the sz.Width × sz.Height rectangle at pt row by row, 9 bytes per cell, for Width ×
        /// Height × 9 bytes in all. Each value is multiplied by 255 and truncated to int, and only
        /// BitConverter's first byte is kept, which is the low byte on a little-endian machine.
        /// Examples: 1.0 gives 255, 0.5 gives 127, and -0.1 gives -25, stored as 0xE7. Cells past
        /// m_ptEnd get 1 on the diagonal and 0 elsewhere. Any exception is logged and null
        /// returned.
        /// </summary>
        public byte[] GetAdjustDataToSend(Point pt, Size sz)
        {
            try
            {
                List<byte> byLists = new List<byte>();
                for (int i = 0; i < sz.Height; i++)
                {
                    for (int j = 0; j < sz.Width; j++)
                    {
                        byte[] byValue = new byte[9];

                        int nindex = (pt.Y + i) * (m_ptEnd.X + 1) + pt.X + j;
                        if ((pt.Y + i)  <= m_ptEnd.Y && (pt.X + j) <= m_ptEnd.X)
                        {
                            for (int n = 0; n < 9; n++)
                            {
                                byte[] byTemp = BitConverter.GetBytes((int)(m_dbAdjustArray[nindex][n] * 255));
                                byValue[n] = byTemp[0];
                            }
                        }
                        else
                        {
                            byValue[0] = 1;
                            byValue[4] = 1;
                            byValue[8] = 1;
                        }
                        byLists.AddRange(byValue);
                    }
                }
                return byLists.ToArray();
            }
            catch
            {
                Console.WriteLine("生成数据出错");
                return null;
            }
        }

        /// <summary>
        /// Uses the same cell order as GetAdjustDataToSend but gives one int per value. Values are
        /// scaled by 1024 when nBit is 10 and by 255 for any other nBit. Convert.ToInt32 rounds to
        /// nearest with ties to even, so 0.5 × 255 = 127.5 gives 128, and 1.0 gives 255, or 1024 at
        /// 10 bits. Cells past m_ptEnd get the scale on the diagonal and 0 elsewhere.
        /// </summary>
        public int[] GetBoxAdjustData(Point pt, Size sz, int nBit)
        {
            try
            {
                int nFillCof = 0xFF;
                if(nBit == 10)
                {
                    nFillCof = 0x0400;
                }
                List<int> byLists = new List<int>();
                for (int j = 0; j < sz.Height; j++)
                {
                    for (int i = 0; i < sz.Width; i++)
                    {
                        int[] byValue = new int[9];

                        int nindex = (pt.Y + j) * (m_ptEnd.X + 1) + pt.X + i;
                        if ((pt.Y + j) <= m_ptEnd.Y && (pt.X + i) <= m_ptEnd.X)
                        {
                            for (int n = 0; n < 9; n++)
                            {
                                byValue[n] = Convert.ToInt32(m_dbAdjustArray[nindex][n] * nFillCof);
                            }
                        }
                        else
                        {
                            byValue[0] = nFillCof;
                            byValue[4] = nFillCof;
                            byValue[8] = nFillCof;
                        }
                        byLists.AddRange(byValue);
                    }
                }
                return byLists.ToArray();
            }
            catch
            {
                Console.WriteLine("生成数据出错");
                return null;
            }
        }

        /// <summary>
        /// Returns the rectangle at boxdata.m_cMicroPosition.m_ptStart of size m_szLoad as raw
        /// doubles, nine per cell, row by row. A cell uses loaded data only if it lies between
        /// m_ptStart and m_ptEnd, both shifted by m_ptOffset; other cells get the identity.
        /// boxdata.isValid is cleared first and set when at least one cell is loaded. Each call
        /// that sets it adds one to ScanCardEffectCount, so calling twice for the same box counts
        /// it twice.
        /// </summary>
        public double[] GetBoxStandardAdjustData(CBoxAdjustData boxdata)
        {
            try
            {
                boxdata.isValid = false;
                
                Point pt = boxdata.m_cMicroPostion.m_ptStart;
                Size sz = boxdata.m_cMicroPostion.m_szLoad;
                List<double> dbLists = new List<double>();
                for (int j = 0; j < sz.Height; j++)
                {
                    for (int i = 0; i < sz.Width; i++)
                    {
                        double[] dbValue = new double[9];
                        int nindex = (pt.Y + j) * (m_ptEnd.X + 1) + pt.X + i;
                        if ((pt.Y + j) <= m_ptEnd.Y + m_ptOffset.Y && (pt.X + i) <= m_ptEnd.X + m_ptOffset.X 
                           && (pt.X + i) >= m_ptStart.X + m_ptOffset.X && (pt.Y + j) >= m_ptStart.Y + m_ptOffset.Y)
                        {
                            for (int n = 0; n < 9; n++)
                            {
                                dbValue[n] = m_dbAdjustArray[nindex][n];
                            }
                            boxdata.isValid = true;
                        }
                        else
                        {
                            dbValue = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
                        }
                        dbLists.AddRange(dbValue);
                    }
                }
                if(boxdata.isValid)
                {
                    ScanCardEffectCount++;
                }
                return dbLists.ToArray();
            }
            catch
            {
                Console.WriteLine("生成数据出错");
                return null;
            }
        }
    }
}

/*
 * Loads a per-box color correction table from one of three file formats. It normalizes that table
 * into a flat array of 9 coefficients per box and turns the array into byte streams for sending.
 * LoadAdjustFile picks a loader by extension. Each loader first finds the grid extent into
 * m_ptEnd, then fills m_dbAdjustFileArray in row-major box order. FileDataToStandard maps that
 * onto the load size from m_cMicroPostion to build m_dbAdjustDataArray. StandardToparticular,
 * particularToStandard and GetDataForSend work on m_dbAdjustDataArray, so it must be loaded or
 * assigned before they are called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace SoldeTia.MicroAdvanced
{
    public class CBoxAdjustData
    {
        /// <summary>
        /// Raw per-box table from the file: one 9-element array per box at index row * (m_ptEnd.X +
        /// 1) + column, with diagonal entries 0, 4 and 8 defaulting to 1.0.
        /// </summary>
        private double[][] m_dbAdjustFileArray { get; set; }
        public CMicroPosition m_cMicroPostion { get; set; }
        private Point m_ptStart { get; set; }
        /// <summary>
        /// Zero-based highest column (X) and row (Y) found in the file; it sets the row stride and
        /// box count used by every loader and by FileDataToStandard.
        /// </summary>
        private Point m_ptEnd { get; set; }

        public bool isValid { get; set; }

        /// <summary>
        /// Flattened result: 9 normalized values per box, boxes in row-major order over the load
        /// size, so its length is Height * Width * 9.
        /// </summary>
        public double[] m_dbAdjustDataArray { get; set; }

        public CBoxAdjustData(CMicroPosition micro) {
            m_cMicroPostion = micro;
            isValid = false;
        }

        /// <summary>
        /// The extension is lowered first, so ".TXT" also loads; an unknown extension, a loader
        /// failure or a null from FileDataToStandard all give false.
        /// </summary>
        public bool LoadAdjustFile(string strFileName) {
            bool bRet = false;
            string strType = Path.GetExtension(strFileName).ToLower();

            if (strType == ".txt") { bRet = LoadTxtFile(strFileName); }
            else if (strType == ".vu3") { bRet = LoadVU3File(strFileName); }
            else if (strType == ".yadj") { bRet = LoadYadjFile(strFileName); }
            else { return false; }           //加载文件失败

            if (!bRet) { return false; }
            m_dbAdjustDataArray = FileDataToStandard();
            if (m_dbAdjustDataArray == null) { bRet = false; }
            return bRet;
        }

        private bool GetTxtInfo(string strFileName) 
        {
            bool bRet = false;
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                // Splitting on both '\r' and '\n' with empty entries removed handles CRLF and LF
                // files and skips blank lines.
                string[] strRcvDatArray = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Minimums start high and maximums at zero; if the file has no lines they never
                // move, and the check below reports failure.
                int nMinWidth = 65535;
                int nMinHeight = 65535;
                int nMaxWidth = 0;
                int nMaxHeight = 0;
                for (int i = 0; i < strRcvDatArray.Length; i++)
                {
                    string[] strLine = strRcvDatArray[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // Text files list the row first and the column second, both 1-based.
                    int nHeight = Convert.ToInt32(strLine[0]);
                    int nWidth = Convert.ToInt32(strLine[1]);

                    if (nMinHeight > nHeight) { nMinHeight = nHeight; }
                    if (nMinWidth > nWidth) { nMinWidth = nWidth; }

                    if (nMaxHeight < nHeight) { nMaxHeight = nHeight; }
                    if (nMaxWidth < nWidth) { nMaxWidth = nWidth; }
                }

                if ((nMinWidth > nMaxWidth)||(nMinHeight > nMaxHeight)) { bRet = false; }
                else {
                    // Subtracts 1 to make coordinates zero-based; a file whose largest row is 4
                    // and largest column is 8 gives m_ptEnd (7, 3).
                    m_ptStart = new Point(nMinWidth - 1, nMinHeight - 1);
                    m_ptEnd = new Point(nMaxWidth - 1, nMaxHeight - 1);
                    bRet = true;
                }
            }
            catch {
                Console.WriteLine("文件加载异常");
                bRet = false;
            }
            finally
            {
                sr.Close();
            }
            return bRet;
        }

        private bool LoadTxtFile(string strFileName) {
            bool bRet = true;
            if (!GetTxtInfo(strFileName)) { return false; }
            // The text file is read a second time here; with m_ptEnd (7, 3) this is 8 * 4 = 32
            // boxes.
            int nAllAdjustCount = (m_ptEnd.X + 1) * (m_ptEnd.Y + 1);
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                string[] strRcvDatArray = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                m_dbAdjustFileArray = new double[nAllAdjustCount][];
                for (int i = 0; i < nAllAdjustCount; i++) {
                    m_dbAdjustFileArray[i] = new double[9];
                    // Boxes the file does not list keep these unity diagonal values.
                    m_dbAdjustFileArray[i][0] = 1.0;
                    m_dbAdjustFileArray[i][4] = 1.0;
                    m_dbAdjustFileArray[i][8] = 1.0;
                }

                for (int i = 0; i < strRcvDatArray.Length; i++)
                {
                    int nLoc = 0;
                    string[] strLine = strRcvDatArray[i].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int nHeight = Convert.ToInt32(strLine[nLoc++]) - 1;
                    int nWidth = Convert.ToInt32(strLine[nLoc++]) - 1;
                    // Row 2, column 3 in the file becomes zero-based (1, 2) and index 1 * 8 + 2 =
                    // 10 in an 8-column grid.
                    int nBoxIndex = nHeight * (m_ptEnd.X + 1) + nWidth;

                    // Each line needs at least 11 fields, two coordinates then nine values; a
                    // shorter line throws and the whole load returns false with the table partly
                    // filled.
                    for (int nRgbIndex = 0; nRgbIndex < 9; nRgbIndex++) {              
                        m_dbAdjustFileArray[nBoxIndex][nRgbIndex] = Convert.ToDouble(strLine[nLoc++]);
                    }
                }
            }

            catch
            {
                Console.WriteLine("文件加载异常");
                bRet = false;
            }
            finally
            {
                sr.Close();
            }
            return bRet;
        }

        private bool GetVU3Info(string strFileName)
        {
            bool bRet = false;
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                string[] strRcvDatArray = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                int nMinWidth = 65535;
                int nMinHeight = 65535;
                int nMaxWidth = 0;
                int nMaxHeight = 0;

                // The first non-empty line must be exactly the header tag; the finally block still
                // closes the reader on this early return.
                if (strRcvDatArray[0] != "[VU30]") { return false; }

                for (int j = 1; j < strRcvDatArray.Length; j++)
                {
                    string[] strLine = strRcvDatArray[j].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // Unlike text files, VU3 lines give the column first, then the row, and are
                    // already zero-based, so no 1 is subtracted.
                    int nWidth = Convert.ToInt32(strLine[0]);
                    int nHeight = Convert.ToInt32(strLine[1]);
                    if (nMinHeight > nHeight) { nMinHeight = nHeight; }
                    if (nMinWidth > nWidth) { nMinWidth = nWidth; }

                    if (nMaxHeight < nHeight) { nMaxHeight = nHeight; }
                    if (nMaxWidth < nWidth) { nMaxWidth = nWidth; }
                }

                if ((nMinWidth > nMaxWidth) || (nMinHeight > nMaxHeight)) { bRet = false; }
                else {
                    m_ptStart = new Point(nMinWidth, nMinHeight);
                    m_ptEnd = new Point(nMaxWidth, nMaxHeight);
                    bRet = true;
                }
            }
            catch {
                Console.WriteLine("文件加载异常");
                bRet = false;
            }
            finally
            {
                sr.Close();
            }
            return bRet;

        }

        private bool LoadVU3File(string strFileName) {
            bool bRet = true;
            if (!GetVU3Info(strFileName)) { return false; }
            int nAllAdjustCount = (m_ptEnd.X + 1) * (m_ptEnd.Y + 1);
            StreamReader sr = new StreamReader(strFileName);
            try
            {
                string[] strRcvDatArray = sr.ReadToEnd().Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                m_dbAdjustFileArray = new double[nAllAdjustCount][];
                for (int i = 0; i < nAllAdjustCount; i++)
                {
                    m_dbAdjustFileArray[i] = new double[9];
                    m_dbAdjustFileArray[i][0] = 1.0;
                    m_dbAdjustFileArray[i][4] = 1.0;
                    m_dbAdjustFileArray[i][8] = 1.0;
                }
                // Starts at 1 to skip the header line.
                for (int j = 1; j < strRcvDatArray.Length; j++) 
                {
                    int nLoc = 0;
                    string[] strLine = strRcvDatArray[j].Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int nWidth = Convert.ToInt32(strLine[nLoc++]);
                    // Despite its name this holds the box index row * (m_ptEnd.X + 1) + column;
                    // column 2, row 1 in an 8-column grid gives 10.
                    int nHeight = Convert.ToInt32(strLine[nLoc++]) * (m_ptEnd.X + 1) + nWidth;
                    for (int nRgbIndex = 0; nRgbIndex < 9; nRgbIndex++) {
                        m_dbAdjustFileArray[nHeight][nRgbIndex] = Convert.ToDouble(strLine[nLoc++]);
                    }
                }     
            }

            catch
            {
                Console.WriteLine("文件加载异常");
                bRet = false;
            }
            finally
            {
                sr.Close();
            }
            return bRet;
        }

        private bool LoadYadjFile(string strFileName) {
            bool bRet = false;
            try
            {
                byte[] rcvData = File.ReadAllBytes(strFileName);
                byte[] nCodeIndex = new byte[14];
                // Array.Copy throws for a file shorter than 14 bytes, which the catch turns into
                // false.
                Array.Copy(rcvData, nCodeIndex, 14);
                // The first 14 bytes, decoded with the system default encoding and lowered, must
                // match a fixed tag.
                if (Encoding.Default.GetString(nCodeIndex).ToLower() != "galdefenadjust") { return false; }

                m_ptStart = new Point(0, 0);
                // Width and height are 16-bit big-endian counts at bytes 16-17 and 18-19; bytes
                // 0x00, 0x40 give 64 columns and an m_ptEnd.X of 63.
                m_ptEnd = new Point(rcvData[16] * 256 + rcvData[17] - 1, rcvData[18] * 256 + rcvData[19] - 1);
                int nTotalCount = (m_ptEnd.X + 1) * (m_ptEnd.Y + 1);

                byte[] dataRgb = new byte[nTotalCount * 9];
                // Box data starts at byte 256, 9 bytes per box; a file too short for the stated
                // grid makes Array.Copy throw and the load fail.
                Array.Copy(rcvData, 256, dataRgb, 0, nTotalCount * 9);
                m_dbAdjustFileArray = new double[nTotalCount][];
                for (int i = 0; i < nTotalCount; i++) {
                    m_dbAdjustFileArray[i] = new double[9];       //初始化参数矩阵
                    m_dbAdjustFileArray[i][0] = 1.00;
                    m_dbAdjustFileArray[i][4] = 1.00;
                    m_dbAdjustFileArray[i][8] = 1.00;
                }
                for (int i = 0; i < nTotalCount; i++) {
                    for (int j = 0; j < 9; j++) {
                        // Scales each byte to the 0..1 range, so 255 becomes 1.0 and 0 becomes
                        // 0.0; this loop writes all 9 entries of every box.
                        m_dbAdjustFileArray[i][j] = dataRgb[(i * 9 + j)] / 255.0;
                    }
                }
                bRet = true;
            }
            catch
            {
                Console.WriteLine("文件加载异常");
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Walks the load size row by row and copies each box from the file table, giving boxes
        /// past the file extent unity diagonals; a load 10 wide over a file with m_ptEnd.X of 7
        /// gives columns 8 and 9 the default. Returns null on any exception.
        /// </summary>
        private double[] FileDataToStandard() {
            try
            {
                List<double> listAdjustData = new List<double>();
                int boxIndex;
                for (int i = 0; i < m_cMicroPostion.m_szLoad.Height; i++)
                {
                    for (int j = 0; j < m_cMicroPostion.m_szLoad.Width; j++)
                    {
                        double[] adjustmentDataRGB = new double[9];
                        // Uses the file's row stride, not the load width, and starts from box 0
                        // regardless of m_ptStart.
                        boxIndex = i * (m_ptEnd.X + 1) + j;

                        if ((i > m_ptEnd.Y) || (j > m_ptEnd.X)) { adjustmentDataRGB[0] = 1.0; adjustmentDataRGB[4] = 1.0; adjustmentDataRGB[8] = 1.0; }
                        else {
                            for (int k = 0; k < 9; k++) {
                                adjustmentDataRGB[k] = m_dbAdjustFileArray[boxIndex][k];
                            }
                        }
                        listAdjustData.AddRange(adjustmentDataRGB);
                    }
                }
                return listAdjustData.ToArray();
            }
            catch { Console.WriteLine("生成数据出错"); return null; }
        }

        public int[] StandardToparticular(int nBaseBit) {
            // Maps normalized values to integers of the given bit depth, truncating; 0.5 at 8 bits
            // gives (int)127.5 = 127.
            int nStandard = (int)(Math.Pow(2, nBaseBit)) - 1;
            List<int> adjustProcessedListValue = new List<int>();
            for (int i = 0; i < m_dbAdjustDataArray.Length; i++) {
                int value = (int)(m_dbAdjustDataArray[i] * nStandard);
                adjustProcessedListValue.Add(value);
            }
            return adjustProcessedListValue.ToArray();
        }

        /// <summary>
        /// Reverse of StandardToparticular for one entry: nValue 255 at 8 bits stores 1.0 at index
        /// nAddr.
        /// </summary>
        public void particularToStandard(int nAddr,int nValue,int nBaseBit) {
            double dbStandard = Math.Pow(2, nBaseBit) - 1;
            m_dbAdjustDataArray[nAddr] = nValue / dbStandard;
        }

        public byte[] GetDataForSend(MicroAdvanced.CMicroAdvancedData m_cScanAdvancedData, int nAdjustBit) {
            // Mode 1 returns data only for an 8-bit depth and null for any other; every other mode
            // takes the brightness path.
            if (m_cScanAdvancedData.m_nCorectionMode == 1) {                //校正模式为色度矫正模式
                if (nAdjustBit == 8) { return GenCorAdjust_8bit(); }
            } else                                                          //校正模式为亮度矫正模式
            {
                return GenBrightessAdjust(m_cScanAdvancedData.m_nMicroTypeIndex);
            }
            return null;
        }

        /// <summary>
        /// This overload has no brightness path: anything but mode 1 with 8 bits returns null.
        /// </summary>
        public byte[] GetDataForSend(GigabitAdvanced.CGigabitAdvancedData m_cScanAdvancedData, int nAdjustBit) {
            if (m_cScanAdvancedData.m_nCorectionMode == 1) {                //校正模式为色度矫正模式
                if (nAdjustBit == 8) { return GenCorAdjust_8bit(); }
            }
            return null;
        }

        private byte[] GenCorAdjust_8bit() {
            int nStandard = (int)(Math.Pow(2, 8)) - 1;
            List<byte> m_lCOrAdjust = new List<byte>();
            for (int i = 0; i < m_dbAdjustDataArray.Length; i++) {
                // Takes byte 0 of the int, the low byte on a little-endian machine, so each entry
                // becomes one byte and each box 9 bytes.
                byte[] bRgb = BitConverter.GetBytes((int)(m_dbAdjustDataArray[i] * nStandard));
                m_lCOrAdjust.Add(bRgb[0]);
            }
            return m_lCOrAdjust.ToArray();
        }

        private byte[] GenBrightessAdjust(int m_index) {
            // nmin splits the box list into two halves that are sent together; types 3 and 6 use
            // 4096, others 2048.
            int nmin = 2048;
            if (m_index == 3 || m_index == 6)
            {
                nmin = 4096;
            }
            int nStandard = (int)(Math.Pow(2, 12)) - 1;
            // Number of boxes, since each box has 9 entries.
            int addrMax = m_dbAdjustDataArray.Length / 9;
            int addrMin = addrMax;
            if (addrMax > nmin)
                addrMin = nmin;
            List<byte> m_lDatRgbBright = new List<byte>();
            // Box i is paired with box nmin + i; with 3000 boxes and nmin 2048 there are 2048
            // records, where the first 952 carry a real partner and the rest pad the partner with
            // 4095.
            for (int i = 0; i < addrMin; i++) 
            {
                // Only the diagonal entries 0, 4 and 8 of each box are sent, scaled to 12 bits.
                int addr0 = (int)(m_dbAdjustDataArray[i * 9 + 0] * nStandard);
                int addr1 = (int)(m_dbAdjustDataArray[i * 9 + 4] * nStandard);
                int addr2 = (int)(m_dbAdjustDataArray[i * 9 + 8] * nStandard);
                int addrTemp = nmin + i;
                int addr3 = 4095;
                int addr4 = 4095;
                int addr5 = 4095;
                if (addrTemp < addrMax) {
                    addr3 = (int)(m_dbAdjustDataArray[addrTemp * 9 + 0] * nStandard);
                    addr4 = (int)(m_dbAdjustDataArray[addrTemp * 9 + 4] * nStandard);
                    addr5 = (int)(m_dbAdjustDataArray[addrTemp * 9 + 8] * nStandard);
                }

                byte[] arraySend = new byte[9];
                // Packs six 12-bit values into 9 bytes, two per three bytes: the first value's
                // high 8 bits, then its low 4 bits joined with the second value's high 4 bits,
                // then the second's low 8 bits. 0xABC and 0x123 give 0xAB, 0xC1, 0x23.
                arraySend[0] = (byte)(addr0 >> 4);
                arraySend[1] = (byte)((addr0 << 4) | (addr1 >> 8));
                arraySend[2] = (byte)(addr1);
                arraySend[3] = (byte)(addr2 >> 4);
                arraySend[4] = (byte)((addr2 << 4) | (addr3 >> 8));
                arraySend[5] = (byte)(addr3);
                arraySend[6] = (byte)(addr4 >> 4);
                arraySend[7] = (byte)((addr4 << 4) | (addr5 >> 8));
                arraySend[8] = (byte)(addr5);

                m_lDatRgbBright.AddRange(arraySend);
            }
            return m_lDatRgbBright.ToArray();
        }
    }
}

/*
 * Drives scan cards through CGaldefenSystem.WriteScanMemoryEx and ReadScanMemoryEx. It sends and
 * saves correction data and correction-enable flags, issues init commands, and pushes register
 * images plus a 256-entry gamma table built from the settings. Most writes take a save flag that
 * switches between a working address and a higher address in the 0x808C0000 or 0x808D0000 range
 * used when saving. A selection either broadcasts (main port 0xFF, scan index 0x1FF) or loops over
 * listed scan indices, stopping at the first failed write. It also checks a timing inequality on
 * the settings and searches for the largest refresh and gray-change counts that still satisfy it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SoldeTia.GigabitAdvanced;
using ObnoVan.Utilities;
using System.Collections.ObjectModel;
using ObnoVan.GigabitAdvanced.Method;
using SoldeTia.MicroAdvanced.Table;
using SoldeTia.Gamma;
using SoldeTia.MicroAdvanced;
using System.Windows;

namespace ObnoVan.GigabitAdvanced
{
    /// <summary>
    /// Holds no state apart from the shared calculator; every hardware call receives the
    /// CGaldefenSystem to use, so connection setup happens outside this class.
    /// </summary>
    class CMethodGigabitAdvanced
    {
        /// <summary>
        /// Calculator shared by the timing methods; CalculateInequation re-creates it if it is ever
        /// null, but ParameterCalculate and CalculateMaxMonmentTime use it directly.
        /// </summary>
        ParameterCalculation calculate = new ParameterCalculation();

        /// <summary>
        /// Writes correction data to one scan card: to 0x20000 normally, or to 0x808D0000 with the
        /// save flag set, which is the area ReadAdjustFromScan reads back. The whole array is sent,
        /// so its length decides how much is written.
        /// </summary>
        public bool SendAdjustToScan(CGaldefenSystem galdefen, CGigabitAdvancedData ScanData, byte[] byAdjustData, int nMainPort, int nScanIndex, bool isSave)
        {
            byte channel = 0xFF;
            uint address = 0x20000u;
            if (isSave)
            {
                address = 0x808D0000u;
            }
            return galdefen.WriteScanMemoryEx(0, nMainPort, nScanIndex, 0xFF, channel, address, isSave, byAdjustData,  byAdjustData.Length, null);
        }
        /// <summary>
        /// Reads the saved correction area back and writes it to a file as a 256-byte header
        /// followed by the data; a failed read leaves the file unwritten, and any exception is
        /// logged to the console and reported as false.
        /// </summary>
        public bool ReadAdjustFromScan(CGaldefenSystem galdefen, CGigabitAdvancedData ScanData, string strFileName, int nMainPort, int nScanIndex, CMicroPosition scanInfo)
        {
            try
            {
                byte channel = 0xFF;

                // Header: the text signature from byte 0 (14 bytes, rest zero), then width and
                // height as big-endian 16-bit values at bytes 16–19. Example: width 300 stores 1
                // and 44; sizes above 65535 do not fit the two bytes.
                byte[] head = new byte[256];
                byte[] info = Encoding.Default.GetBytes("galdefenAdjust");
                Array.Copy(info, head, info.Length);
                head[16] = (byte)(scanInfo.m_szLoad.Width / 256);
                head[17] = (byte)(scanInfo.m_szLoad.Width % 256);
                head[18] = (byte)(scanInfo.m_szLoad.Height/ 256);
                head[19] = (byte)(scanInfo.m_szLoad.Height% 256);
                // Nine bytes per load pixel: a 64 × 32 load reads 18432 bytes and gives a file of
                // 18688 bytes.
                int iLength = scanInfo.m_szLoad.Width * scanInfo.m_szLoad.Height * 9;

                byte[] data = new byte[iLength];

                if (!galdefen.ReadScanMemoryEx(nMainPort, nScanIndex, 0xFF, channel, 0x808D0000u,
                    true, data, iLength, null))
                {
                    return false;
                }

                List<byte> listData = new List<byte>();
                listData.AddRange(head);
                listData.AddRange(data);

                File.WriteAllBytes(strFileName, listData.ToArray());
               
                return true;
            }
            catch
            {
                Console.WriteLine("ReadAdjustFromScan-->Exception!");
                return false;
            }
        }
        /// <summary>
        /// Sends the correction-enable command live to every card, then stores the same flags in
        /// the saved register image through SaveScanCardReg; the save step is skipped if the live
        /// write fails.
        /// </summary>
        public bool SendAdjustEn(CGaldefenSystem galdefen, CGigabitAdvancedData ScanData, byte[] byRegImage)
        {
            byte[] data = new byte[256];
            data[0] = 0x49;
          
            // Flag byte: bit 0 = correction on, bit 1 = precision 0, bit 2 = precision 1, bit 3 =
            // mode 1; other precision or mode values set no bit. Example: correction on, precision
            // 1, mode 1 gives 0x01 | 0x04 | 0x08 = 0x0D.
            if (ScanData.m_bCorrection)
            {
                data[1] = 1;
            }
            else
            {
                data[1] = 0;
            }

            if (ScanData.m_nCorectionPrecise == 0)
            {
                data[1] |= 0x02;
            }
            else if (ScanData.m_nCorectionPrecise == 1)
            {
                data[1] |= 0x04;
            }

            if (ScanData.m_nCorectionMode == 1)
            {
                data[1] |= 0x08;
            }

            byte channel = 0xFF;
            uint address = 0u;
           
            // Broadcast to main port 0xFF and scan index 0x1FF at address 0, with the save flag
            // off.
            if (!galdefen.WriteScanMemoryEx(0, 0xFF, 0x1FF, 0xFF, channel, address, false, data, 256, null))
            {
                return false;
            }

            return SaveScanCardReg(galdefen, ScanData, byRegImage);
        }

        /// <summary>
        /// Patches only offset 0x49 of the given register image with the same flag layout
        /// SendAdjustEn builds, then writes the whole image with the save flag to 0x808C0000, the
        /// same saved-register address SendData uses. The caller's array is changed in place and
        /// must be longer than 0x49 bytes.
        /// </summary>
        public bool SaveScanCardReg(CGaldefenSystem galdefen, CGigabitAdvancedData ScanData, byte[] byRegImage)
        {
            byte channel = 0xFF;
            byte[] data = byRegImage;//保存的寄存器映像（GenRegDataForSend(isSave)），只改0x49
            // The flag byte is reset to 0 or 1 before the OR steps, so stale precision or mode
            // bits in the image do not survive.
            if (ScanData.m_bCorrection)
            {
                data[0x49] = 1;
            }
            else
            {
                data[0x49] = 0;
            }

            if (ScanData.m_nCorectionPrecise == 0)
            {
                data[0x49] |= 0x02;
            }
            else if (ScanData.m_nCorectionPrecise == 1)
            {
                data[0x49] |= 0x04;
            }

            if (ScanData.m_nCorectionMode == 1)
            {
                data[0x49] |= 0x08;
            }

            uint address = 0x808C0000u;
            return galdefen.WriteScanMemoryEx(0, 0xFF, 0x1FF, 0xFF, channel, address, true, data, data.Length, null); 
        }

        /// <summary>
        /// Broadcasts a 256-byte command page whose first byte is 0x23 and whose second byte is 5
        /// when bSave is set and 4 otherwise; the rest stays zero.
        /// </summary>
        public bool InitionScan(CGaldefenSystem galdefen, CGigabitAdvancedData ScanData, bool bSave)
        {
            byte[] data = new byte[256];
            data[0] = 0x23;
            if (bSave)
            {
                data[1] = 0x05;
            }
            else
            {
                data[1] = 0x04;
            }
            byte channel = 0xFF;
            uint address = 0u;

            return galdefen.WriteScanMemoryEx(0, 0xFF, 0x1FF, 0xFF, channel, address, false, data, 256, null);
        }

        /// <summary>
        /// Same 0x23 command with second byte 1, but sent with 0x00 as the fourth argument and
        /// channel 0x09, the pair SendData and SendGammaToScan also use.
        /// </summary>
        public bool InitionScanSetting(CGaldefenSystem galdefen)
        {
            byte[] data = new byte[256];
            data[0] = 0x23;
            data[1] = 0x01;

            byte channel = 0x09;
            uint address = 0u;

            return galdefen.WriteScanMemoryEx(0, 0xFF, 0x1FF, 0x00, channel, address, false, data, 256, null);
        }
        #region 写数据
        /// <summary>
        /// 发送数据至扫描卡
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="ScanData"></param>
        /// <param name="isSave"></param>
        /// <returns></returns>
        public bool SendDataToScan(MainViewModel m_vmMain, CGaldefenSystem galdefen, CGigabitSettingData ScanData, SelectGigabitData select, bool isSave)
        {
            // An all-card selection sends once with scan index 0x1FF. Otherwise each listed index
            // is sent in turn and the first failure stops the loop. An empty index list sends
            // nothing and returns true.
            if (select.m_isAllGigabit)
            {
                return SendData(m_vmMain, galdefen, ScanData, isSave, 0x1FF, select);
            }
            for (int i = 0; i < select.m_listGigabitIndex.Count; i++)
            {
                if (!SendData(m_vmMain, galdefen, ScanData, isSave, select.m_listGigabitIndex[i], select))
                {
                    return false;
                }
            }
            return true;
        }
        private bool SendData(MainViewModel m_vmMain, CGaldefenSystem galdefen, CGigabitSettingData ScanData, bool isSave, int ScanIndex, SelectGigabitData select)
        {
            uint address = 0u;
            // Main port 0xFF goes with the all-card broadcast; otherwise the selected main port is
            // used.
            int nMainPort = select.m_isAllGigabit ? 0xFF : select.m_nMainPort;
            GigabitMethodProtocol rp = new GigabitMethodProtocol();
            // The working image (save flag off) always goes to address 0 first. With isSave, a
            // second image built for saving is written to 0x808C0000, so saving updates both the
            // live and the stored registers.
            byte[] reData = rp.GenRegDataForSend(m_vmMain,false, ScanData);
            if (!galdefen.WriteScanMemoryEx(0, nMainPort, ScanIndex, 0x00, 0x09, address, false, reData, reData.Length, null))
            {
                return false;
            }
            if (isSave)
            {
                address = 0x808C0000u;
               
                reData = rp.GenRegDataForSend(m_vmMain,isSave, ScanData);
                if (!galdefen.WriteScanMemoryEx(0, nMainPort, ScanIndex, 0x00, 0x09, address, true, reData, reData.Length, null))
                {
                    return false;
                }
            }

            // The gamma step uses the whole selection, not ScanIndex, so in the per-index loop of
            // SendDataToScan each pass writes the gamma table to every listed card.
            byte[] gamaData = GetGammaValue(ScanData);
            if (!SendGammaToScan(galdefen, gamaData, select, isSave))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a 512-byte gamma page: 256 entries of the red channel, two bytes each.
        /// </summary>
        public byte[] GetGammaValue(CGigabitSettingData ScanData)
        {
            CGammaTableModel m_cGammaTableModel = new CGammaTableModel();
            m_cGammaTableModel.GrayLevel = ScanData.GrayLevel;
            m_cGammaTableModel.GammaValue = ScanData.m_nGammaValue;
            m_cGammaTableModel.GammaLevel = ScanData.m_nGammaLevel;
            m_cGammaTableModel.StartValue = ScanData.m_nGammaStart;
            // The top of the range is 2^(GrayLevel + 12) − 1: GrayLevel 0 gives 4095 and GrayLevel
            // 4 gives 65535. Larger levels exceed the two bytes each entry gets.
            m_cGammaTableModel.EndValue = (int)Math.Pow(2, m_cGammaTableModel.GrayLevel + 12) - 1;
            m_cGammaTableModel.GammaMaxValue = (int)Math.Pow(2, m_cGammaTableModel.GrayLevel + 12) - 1;
            if (ScanData.m_nGammaLiner == 1)
            {
                m_cGammaTableModel.IsLine = true;
            }
            else
            {
                m_cGammaTableModel.IsLine = false;
            }

            CalculateGamma(m_cGammaTableModel);

            byte[] data = new byte[512];
            for (int i = 0; i < m_cGammaTableModel.ListGammaData.Count; i++)
            {
                // Takes the first two bytes BitConverter gives for the int, which on a
                // little-endian host are its low 16 bits, low byte first.
                byte[] values = BitConverter.GetBytes(m_cGammaTableModel.ListGammaData[i].RED);
                data[i * 2] = values[0];
                data[i * 2 + 1] = values[1];
            }

            return data;
        }
        /// <summary>
        /// 发送伽马to扫描卡
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="data"></param>
        /// <param name="isSave"></param>
        /// <returns></returns>
        public bool SendGammaToScan(CGaldefenSystem galdefen, byte[] data, SelectGigabitData select, bool isSave)
        {
            // The save address is the working address plus 0x808C0000, which places the stored
            // table 0x1000 above the saved register image.
            uint address = 0x1000u;
            if (isSave)
            {
                address = 0x808C1000u;
            }
            if (select.m_isAllGigabit)
            {
                if (!galdefen.WriteScanMemoryEx(0, 0xFF, 0x1FF, 0x00, 0x09, address, isSave, data, data.Length, null))
                {
                    return false;
                }
                return true;
            }
            // Per-card writes stop at the first failure; cards written before it keep the new
            // table.
            for (int i = 0; i < select.m_listGigabitIndex.Count; i++)
            {
                int nMainPort = select.m_nMainPort;
                int nScanIndex = select.m_listGigabitIndex[i];

                if (!galdefen.WriteScanMemoryEx(0, nMainPort, nScanIndex, 0x00, 0x09, address, isSave, data, data.Length, null))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region 系统计算
        #region 计算不等式
        /// <summary>
        /// Checks that the line time left after the header is at least the data time. Both sides
        /// are int products of the settings and the calculator's counts.
        /// </summary>
        public bool CalculateInequation(CGigabitSettingData Data)
        {
            if(calculate==null)
            {
                calculate = new ParameterCalculation();
            }
            int cheek_num = calculate.CSingleDataIcNum(Data);
            // Header term is 2048 times the chip count plus three; for example, 4 chips gives 2048
            // × 7 = 14336.
            int t_head = 2048 * (cheek_num + 3);
            // 16666000 × (FrameRate + 1) goes past int range once FrameRate reaches 128; in an
            // unchecked context the product wraps instead of throwing.
            int t_line = 16666000 * (Data.FrameRate + 1) - t_head;
            // t_data is a multiple of Refnum, and ChangeGrayTime adds to it once for each gray
            // step beyond the first, scaled by the outer factors.
            int t_data = 8 * Data.DclkDiv * (Data.ScanNumIndex + 1) * ((Data.BreakUpMuti + 1) * 16) * Data.Refnum *
                (cheek_num * Data.ChipChannel + calculate.CChangeLineNum(Data.ChangeLineTime, Data.DclkDiv) + (cheek_num * Data.ChipChannel + Data.ChangeGrayTime) * (calculate.CGray_num(Data.GrayLevel) - 1));
            if (t_line >= t_data)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 刷新时间计算方法，增多刷新时间计算消失
        /// </summary>
        public bool RefreshEffectCalculate(CGigabitSettingData Data)
        {
            // Starts from Refnum 1 and ChangeGrayTime 3; if even these fail, it returns false and
            // leaves those values in Data.
            Data.Refnum = 1;
            Data.ChangeGrayTime = 3;
            bool flag = CalculateInequation(Data);
            if (flag == false)
            {
                return false;
            }
            else
            {
                // Refnum is raised only when InlinePeriod is 0: it counts up until the inequality
                // fails and then steps back one, leaving the largest passing value. Otherwise
                // Refnum stays 1.
                if (Data.InlinePeriod == 0)
                {
                    while (flag == true)
                    {
                        Data.Refnum++;
                        flag = CalculateInequation(Data);
                    }
                    Data.Refnum = Data.Refnum - 1;
                }
                flag = true;
                // ChangeGrayTime is then maximised the same way with the chosen Refnum fixed; each
                // loop ends only when CalculateInequation returns false. Example: if 7 passes and
                // 8 fails, the loop ends at 7.
                while (flag == true)
                {
                    Data.ChangeGrayTime++;
                    flag = CalculateInequation(Data);
                }
                Data.ChangeGrayTime = Data.ChangeGrayTime - 1;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Fills the derived timing fields in this order, storing each result on Data before the
        /// next call, so later calculations see earlier results; WeightBasisB is set before
        /// WeightBasisA.
        /// </summary>
        public void ParameterCalculate(CGigabitSettingData Data)
        {
            Data.LatNumA = calculate.CLatNumA(Data);
            Data.LatNumB = calculate.CLatNumB(Data);
            Data.OeDelayNum = calculate.COeDelayNum(Data);
            Data.OeNum = calculate.COeNum(Data);
            Data.OeMin = calculate.COeMin(Data);
            Data.WeightBasisB = calculate.CWeightBasisB(Data);
            Data.WeightBasisA = calculate.CWeightBasisA(Data);
        }
        public int CalculateMaxMonmentTime(CGigabitSettingData Data)
        {
            // Returns the change-line count for the given change-line time and clock divider,
            // minus 3.
            return calculate.CChangeLineNum(Data.ChangeLineTime, Data.DclkDiv) - 3;
        }
        #endregion
        #region 算法
        /// <summary>
        /// 计算伽玛表
        /// </summary>
        /// <param name="m_cGammaTableModel"></param>
        public void CalculateGamma(CGammaTableModel m_cGammaTableModel)
        {
            // Fills ListGammaData with 256 entries whose red, green and blue values are equal.
            double[] data = new double[256];
            double baseValue = 1;
           

            // GammaLevel 2 scales the curve to a quarter and 1 to three quarters; 0 and any other
            // value keep full scale.
            switch (m_cGammaTableModel.GammaLevel)
            {
                case 2: baseValue = 0.25; break;
                case 1: baseValue = 0.75; break;
                case 0: baseValue = 1; break;
            }

            for (int i = 0; i < 256; i++)
            {
                // Entry i = EndValue × (i/255)^(GammaValue/10) × scale, so GammaValue 22 means an
                // exponent of 2.2.
                double value = m_cGammaTableModel.EndValue * Math.Pow(((double)i / 255), ((double)m_cGammaTableModel.GammaValue / 10)) * baseValue;
              
                int result = (int)value;
                // A fractional value is rounded up except at i = 1 and i = 255, which are
                // truncated. Example: EndValue 4095, GammaValue 22, full scale, i = 128 gives
                // about 898.97, which is stored as 899; i = 255 gives exactly 4095.
                if (value % 1 != 0)
                {
                    if (i != 255 && i != 1)
                        result = (int)value + 1;
                }
                data[i] = result;
            }
            if (m_cGammaTableModel.IsLine)
            {
                // In linear mode, Liner then rewrites the low end of the curve starting at entry
                // 1.
                data = Liner(data, m_cGammaTableModel.StartValue );
            }
            List<CGammaData> listResult = new List<CGammaData>();

            for (int i = 0; i < 256; i++)
            {
                CGammaData data1 = new CGammaData();

                data1.NO = i;
                data1.RED = (int)data[i];
                data1.GREEN = (int)data[i];
                data1.BLUE = (int)data[i];
                listResult.Add(data1);
            }
            m_cGammaTableModel.ListGammaData = new ObservableCollection<CGammaData>(listResult);

        }

        /// <summary>
        /// Forces entry 1 to startValue, then makes entries from 2 upward strictly increasing: any
        /// entry not above its predecessor becomes predecessor + 1. The first entry after index 10
        /// that already rises ends the pass, so the rest of the curve is kept. Example: startValue
        /// 5 with entries 2–4 at 0, 1, 1 gives 6, 7, 8. Entry 0 is untouched, and the array is
        /// changed in place and returned.
        /// </summary>
        private double[] Liner(double[] data,int startValue)
        {
            data[1] = startValue;
            for (int i = 2; i < data.Length; i++)
            {
                if (data[i - 1] >= data[i])
                {
                    data[i] = data[i - 1] + 1;
                }
                else
                {
                    if (i > 10)//遇到低灰增加的情况停止,此时若为直线模式也停止
                        break;
                }
            }
            return data;
        }
        #endregion
    }


}

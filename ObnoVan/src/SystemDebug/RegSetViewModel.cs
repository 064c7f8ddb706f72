/*
 * Collects six register settings and writes them as one 256-byte page of (register, value) pairs
 * through the owning ScanDebugViewModel. Five of the settings are hex strings that start at "00",
 * and PowerReduction is an int. OKCmd parses them, places them at registers 0x10–0x15 and returns
 * the result of the write. It returns false if any value fails to parse.
 */
using System;
using ObnoVan.Commands;

namespace ObnoVan.SystemDebug
{
    public class RegSetViewModel:ViewModelBase
    {
        private string m_strReg2Red;
        private string m_strReg2Green;
        private string m_strReg2Blue;
        private string m_strGrayCompensate1;
        private string m_strGraycompensate2;
        /// <summary>
        /// Sent as a byte cast, so only its low 8 bits go out. For example, 300 becomes 0x2C.
        /// </summary>
        private int m_nPowerReduction;
        /// <summary>
        /// 打开本对话框的扫描卡调试页, 寄存器写到其所选的扫描卡/灯板
        /// </summary>
        private ScanDebugViewModel m_vmScanDebug;
        /// <summary>
        /// 寄存器号(本处所定): 红/绿/蓝, 灰度补偿1/2, 降功耗
        /// </summary>
        private static readonly byte[] m_byRegNo = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15 };

        public string Reg2Red
        {
            get { return m_strReg2Red; }
            set { m_strReg2Red = value; OnPropertyChanged("Reg2Red"); }
        }

        public string Reg2Green
        {
            get { return m_strReg2Green; }
            set { m_strReg2Green = value; OnPropertyChanged("Reg2Green"); }
        }

        public string Reg2Blue
        {
            get { return m_strReg2Blue; }
            set { m_strReg2Blue = value; OnPropertyChanged("Reg2Blue"); }
        }

        public string GrayCompensate1
        {
            get { return m_strGrayCompensate1; }
            set {
                m_strGrayCompensate1 = value;
                OnPropertyChanged("GrayCompensate1"); 
            }
        }

        public string GrayCompensate2
        {
            get { return m_strGraycompensate2; }
            set { m_strGraycompensate2 = value; OnPropertyChanged("GrayCompensate2"); }
        }

        public int PowerReduction
        {
            get { return m_nPowerReduction; }
            set { m_nPowerReduction = value; OnPropertyChanged("PowerReduction");}
        }

        /// <summary>
        /// PowerReduction keeps its default of 0, so a fresh dialog sends all six registers as 00.
        /// </summary>
        public RegSetViewModel(ScanDebugViewModel vmScanDebug)
        {
            m_vmScanDebug = vmScanDebug;
            m_strReg2Red = "00";
            m_strReg2Green = "00";
            m_strReg2Blue = "00";
            m_strGrayCompensate1 = "00";
            m_strGraycompensate2 = "00";
        }

        public System.Windows.Input.ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>(param => {
                    SendRegSetData();
                });
            }
        }

        private bool SendRegSetData()
        {
            try
            {
                byte[] byValue = { Convert.ToByte(Reg2Red, 16), Convert.ToByte(Reg2Green, 16), Convert.ToByte(Reg2Blue, 16),
                    Convert.ToByte(GrayCompensate1, 16), Convert.ToByte(GrayCompensate2, 16), (byte)PowerReduction };
                //(寄存器,值)对
                byte[] byBuf = new byte[256];
                // Pair i fills bytes 2i and 2i+1, so the six pairs occupy bytes 0–11 as 10 rr 11
                // gg 12 bb 13 g1 14 g2 15 pp. The other 244 bytes stay zero.
                for (int i = 0; i < byValue.Length; i++)
                {
                    byBuf[i * 2] = m_byRegNo[i];
                    byBuf[i * 2 + 1] = byValue[i];
                }
                return m_vmScanDebug.WriteScanPage(byBuf);
            }
            catch
            {
                // A non-hex string or a value above FF makes Convert.ToByte throw, and that is
                // reported here as false. Exceptions thrown by WriteScanPage end up here as well.
                return false;
            }
        }
    }
}

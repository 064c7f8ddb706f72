/*
 * Talks to one main controller over either a serial port or TCP; CConstant.m_isNetwork decides
 * which each time the link is opened. OpenSerial opens the link and then runs a handshake, and
 * closes the link again if either step fails. The page, register and port-switch calls all go
 * through Transfer, which sends a frame built by CMainProtocol. Transfer then polls the receive
 * buffer until the expected reply length arrives or the timeout passes. Writes succeed only when
 * the two-byte acknowledgement comes back, and reads also check a trailing checksum.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using ObnoVan.NetTool;
using ObnoVan.Utilities;
using SolsaVo;
using SolsaVo.Utilities;
using SoldeTia.MainDevice;

namespace ObnoVan
{
    /// <summary>
    /// 主控设备：打开串口/网口，握手，主控页读写，寄存器写
    /// 应答：握手 DD C5/C6；写 DD 80；读 DD 80 + 数据 + 校验和
    /// </summary>
    public class CMainDevice
    {
        /// <summary>
        /// After a successful open, at most one of these two links is non-null; Transfer uses
        /// whichever is set, trying serial first.
        /// </summary>
        private MySerialPort m_cSerialPort;
        private CTCPOperate m_cTcpOperate;
        /// <summary>
        /// For TCP this holds an IP address, and for serial a port name; it is reused by the
        /// parameterless OpenSerial.
        /// </summary>
        private string m_strPortName;                 //串口号或IP
        private MainType m_mainType;
        /// <summary>
        /// The serial link always uses 115200 baud, 8 data bits, no parity and one stop bit (see
        /// the constructor call below).
        /// </summary>
        private const int m_nBaudRate = 115200;
        /// <summary>
        /// Limits the whole wait for reply bytes in Transfer, counted from after the send
        /// completes.
        /// </summary>
        private const int m_nTimeOut = 3000;          //应答超时(ms)

        #region 打开/关闭

        public bool OpenSerial(string strPortName, MainType mainType)
        {
            m_strPortName = strPortName;
            m_mainType = mainType;
            return OpenSerial();
        }

        /// <summary>
        /// 按上次的串口号/IP重新打开
        /// </summary>
        public bool OpenSerial()
        {
            // Closing first means a repeated call replaces the previous link instead of opening a
            // second one beside it.
            CloseSerial();
            try
            {
                if (CConstant.m_isNetwork)
                {
                    m_cTcpOperate = new CTCPOperate();
                    if (!m_cTcpOperate.OpenTcp(m_strPortName, m_mainType))
                    {
                        CloseSerial();
                        return false;
                    }
                }
                else
                {
                    m_cSerialPort = new MySerialPort(m_strPortName, m_nBaudRate, Parity.None, 8, StopBits.One);
                    if (!m_cSerialPort.OpenComm())
                    {
                        CloseSerial();
                        return false;
                    }
                }
            }
            catch
            {
                CloseSerial();
                return false;
            }

            // A link that opens but gives no valid handshake reply counts as a failure and is
            // closed, so true means a controller actually answered.
            if (!HandShake())
            {
                CloseSerial();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears both links. The result comes from the last close performed, and is true when
        /// nothing was open.
        /// </summary>
        public bool CloseSerial()
        {
            bool bRet = true;
            if (m_cSerialPort != null)
            {
                bRet = m_cSerialPort.CloseComm();
                m_cSerialPort = null;
            }
            if (m_cTcpOperate != null)
            {
                bRet = m_cTcpOperate.CloseTcp();
                m_cTcpOperate = null;
            }
            return bRet;
        }

        /// <summary>
        /// 探测该串口上是否有主控
        /// </summary>
        public bool InitDeviceSerial(string strPortName)
        {
            // Keeps the stored main type but overwrites the stored port name, so a later
            // parameterless OpenSerial targets the probed port.
            bool bRet = OpenSerial(strPortName, m_mainType);
            CloseSerial();
            return bRet;
        }

        #endregion

        #region 主控页/寄存器

        public bool WriteMainPage(uint uAddr, byte[] byData, int nLen)
        {
            try
            {
                return WriteWithAck(CMainProtocol.WriteMainPage(uAddr, byData, nLen));
            }
            catch
            {
                Console.WriteLine("WriteMainPage-->Exception!");
                return false;
            }
        }

        public bool ReadMainPage(uint uAddr, byte[] byData, int nLen)
        {
            try
            {
                // The reply is two ack bytes, then nLen data bytes, then one checksum byte; for
                // nLen 4 that is 7 bytes, with the checksum at index 6 compared against
                // GenCheckSum taken from index 2.
                byte[] byRead = new byte[nLen + 3];
                if (!Transfer(CMainProtocol.ReadMainPage(uAddr, nLen), byRead, nLen + 3)) return false;
                if (byRead[0] != Flags.AckFlag1 || byRead[1] != Flags.AckFlag2) return false;
                if (CMainProtocol.GenCheckSum(byRead, 2, nLen + 2) != byRead[nLen + 2]) return false;
                // byData is filled only after both checks pass, and it must hold at least nLen
                // bytes.
                Array.Copy(byRead, 2, byData, 0, nLen);
                return true;
            }
            catch
            {
                Console.WriteLine("ReadMainPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// 写主控FPGA寄存器（128组 地址/值）
        /// </summary>
        public bool WriteMainFpgaReg(byte[] byAddr, byte[] byData)
        {
            try
            {
                return WriteWithAck(CMainProtocol.WrtieMainReg(byAddr, byData));
            }
            catch
            {
                Console.WriteLine("WriteMainFpgaReg-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// 写主控MCU寄存器区
        /// </summary>
        public bool WriteMainMcuReg(uint uAddr, byte[] byData)
        {
            // MCU registers go through the page write, with the whole array length as the count.
            return WriteMainPage(uAddr, byData, byData.Length);
        }

        /// <summary>
        /// 切换主控输出口（FPGA寄存器0x24）
        /// </summary>
        /// <param name="nMainPort">端口号0～3，其他值时全部端口</param>
        public bool SwitchPortEx(int nMainPort)
        {
            // The register frame always carries 128 address/value slots. Only slot 0 is filled
            // here, and the rest stay zero.
            byte[] byAddr = new byte[128];
            byte[] byData = new byte[128];
            byAddr[0] = 0x24;
            // Builds a one-hot port mask: port 2 gives 0x04, while -1 or 4 gives 0x0F, which
            // selects all four ports.
            byData[0] = (nMainPort >= 0 && nMainPort < 4) ? (byte)(0x01 << nMainPort) : (byte)0x0F;
            return WriteMainFpgaReg(byAddr, byData);
        }

        #endregion

        #region 收发

        private bool HandShake()
        {
            byte[] byRead = new byte[2];
            if (!Transfer(CMainProtocol.MainHandshake(), byRead, 2)) return false;
            // The first reply byte must match exactly, while either of two values is accepted for
            // the second.
            return byRead[0] == Flags.HandRespondFlag1
                && (byRead[1] == Flags.HandRespondFlagC5 || byRead[1] == Flags.HandRespondFlagC6);
        }

        private bool WriteWithAck(byte[] bySend)
        {
            byte[] byAck = new byte[2];
            if (!Transfer(bySend, byAck, 2)) return false;
            return byAck[0] == Flags.AckFlag1 && byAck[1] == Flags.AckFlag2;
        }

        /// <summary>
        /// 发送后等待nLen字节应答
        /// </summary>
        private bool Transfer(byte[] bySend, byte[] byRead, int nLen)
        {
            if (m_cSerialPort != null)
            {
                if (!m_cSerialPort.WriteCommData(bySend, bySend.Length)) return false;
            }
            else if (m_cTcpOperate != null)
            {
                if (!m_cTcpOperate.WriteTcp(bySend, bySend.Length)) return false;
            }
            else
            {
                return false;
            }

            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 2 ms until nLen bytes are buffered. If 3 bytes are wanted and only 2
            // arrive, it gives up and returns false after about 3 s.
            while ((m_cSerialPort != null ? m_cSerialPort.GetCommBUFL() : m_cTcpOperate.GetTcpBUFL()) < nLen)
            {
                if (sw.ElapsedMilliseconds > m_nTimeOut) return false;
                Thread.Sleep(2);
            }
            return m_cSerialPort != null ? m_cSerialPort.ReadCommData(byRead, nLen) : m_cTcpOperate.ReadTcp(byRead, nLen);
        }

        #endregion
    }
}

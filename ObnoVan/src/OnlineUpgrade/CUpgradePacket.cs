using System;

namespace share
{
    /// <summary>
    /// 在线升级的控制包：写入主控MCU寄存器区（WriteMainMcuReg）的256字节页，
    /// 按 寄存器地址/值 成对排列（同 CMainProtocol.WrtieMcuReg）
    /// 寄存器1：升级模式（1 MCU烧录，2 MCU烧录结束，3 FPGA烧录）；寄存器2：复位（1 MCU，3 FPGA）
    /// </summary>
    public static class CUpgradePacket
    {
        private const byte m_byRegMode = 0x01;
        private const byte m_byRegReset = 0x02;

        /// <summary>
        /// MCU置为烧录模式
        /// </summary>
        public static byte[] GenMcuImpData()
        {
            return GenRegPage(m_byRegMode, 0x01);
        }

        /// <summary>
        /// MCU烧录结束（写到结束页0x1031FF00）
        /// </summary>
        public static byte[] GenMcuEndData()
        {
            return GenRegPage(m_byRegMode, 0x02);
        }

        /// <summary>
        /// 复位MCU
        /// </summary>
        public static byte[] GenResetData()
        {
            return GenRegPage(m_byRegReset, 0x01);
        }

        /// <summary>
        /// FPGA置为烧录模式
        /// </summary>
        public static byte[] GenFpgaImpData()
        {
            return GenRegPage(m_byRegMode, 0x03);
        }

        /// <summary>
        /// 复位FPGA
        /// </summary>
        public static byte[] GenResetFpga()
        {
            return GenRegPage(m_byRegReset, 0x03);
        }

        private static byte[] GenRegPage(byte byAddr, byte byValue)
        {
            byte[] byPage = new byte[256];
            byPage[0] = byAddr;
            byPage[1] = byValue;
            return byPage;
        }
    }
}

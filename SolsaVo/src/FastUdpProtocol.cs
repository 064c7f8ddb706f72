/*
 * Assembles request frames as byte arrays for distributor boards, the main IC, slave ICs and scan
 * ICs; nothing is sent here. Distributor, slave and scan frames share one 1024-byte layout: two
 * MainFlag bytes, the downlink delimiter, a read or write opcode, a mode byte in byte 4, target
 * bytes 5 to 7, a big-endian address in 8 to 10 with 0xFF in 11, payload from 12, and a checksum
 * at 268 from GenCheckSum over bytes 3 to 267. Main-IC frames start with one MainFlag, carry their
 * length in bytes 3 and 4 and are trimmed to size. All methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaVo.Utilities;


namespace SolsaVo
{
    #region Distributor

    /// <summary>
    /// Frames addressed to a distributor: byte 5 carries 0x40 plus the distributor index, byte 6
    /// stays zero, and byte 7 holds either the distributor type or the 0xF0 broadcast value.
    /// </summary>
    public class CDistributorProtocol
    {

        /// <summary>
        /// Distributor页读请求
        /// </summary>
        /// <param name="byDistributorType">byDistributorType Brocast 为0xF0</param>
        /// <param name="nIndex">第nIndex个Distributor 【0，7】</param>
        /// <param name="uAddr">对Distributor页寄存器的读出，ADDR[3：0]=0；</param>
        /// <param name="bFlash">是否是Flash页的读出。False读出RAM的数据，True读出Flash(EEPROM)的数据。缺省参数为RAM页，所以尽量不要传false进来。</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] ReadDistributorPagePro(byte byDistributorType, int nIndex, uint uAddr, bool bFlash) // -> U32...RAM  U64...FLASH 
        {
            // The whole 1024-byte buffer is returned, not just the 269 bytes up to the checksum;
            // every byte not set below stays zero, including byte 6 and the payload area.
            byte[] byData = new byte[1024];

            byData[0] = Flags.MainFlag;
            byData[1] = Flags.MainFlag;
            byData[2] = Flags.FrameDelimiterDown;
            byData[3] = Flags.Read_Opr;
            if (bFlash)
            {
                // Only the flash case sets the mode byte, so a RAM read leaves byte 4 at zero.
                byData[4] = 0x03;
            }
            // Ctrl byte
            byData[5] = 0x40;
            // For nIndex 0 to 7 the index fills bits 3:1 under the 0x40 bit, so nIndex 5 gives
            // 0x40 | 0x0A = 0x4A.
            byData[5] |= (byte)(nIndex << 1);
            // Distributor
            if (byDistributorType != 0xF0)
            {
                byData[7] = 0x40;
                // A specific type is ORed onto 0x40, so type 2 gives 0x42.
                byData[7] |= byDistributorType;
            }
            else
            {
                // The broadcast value is written as is, without the 0x40 bit added.
                byData[7] = 0xF0;
            }
            // Addr

            byte[] byAddr = BitConverter.GetBytes(uAddr);
            // BitConverter returns the host byte order, little-endian on usual hosts, so indexes
            // 3, 2 and 1 are the top three address bytes written most significant first; the
            // lowest byte is dropped and replaced by 0xFF. For uAddr 0x00012300, bytes 8 to 11
            // become 00 01 23 FF.
            byData[8] = byAddr[3];
            byData[9] = byAddr[2];
            byData[10] = byAddr[1];
            byData[11] = 0xFF;

            // Check sum
            byData[268] = CMainProtocol.GenCheckSum(byData, 3, 268);

            // Byte 268 holds the sum of bytes 3 to 267 modulo 256; in a read frame the payload
            // area is zero, so only the header from byte 3 contributes.
            return byData;

        }

        /// <summary>
        /// Distributor页写请求
        /// </summary>
        /// <param name="byDistributorType">byDistributorType Brocast 为0xF0 </param>
        /// <param name="nIndex">第nIndex个Distributor 【0，7】</param>
        /// <param name="uAddr">对Distributor页寄存器的读出，ADDR[3：0]=0；</param>
        /// <param name="bFlash">是否是Flash页的写入。False写入RAM的数据，True写入Flash(EEPROM)的数据。缺省参数为RAM页，所以尽量不要传false进来。</param>
        /// <param name="byData">要写入的数据</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WirteDistributorPagePro(byte byDistributorType, int nIndex, uint uAddr, bool bFlash, byte[] byData)
        {
            // Same header as the read frame, but with the write opcode, the flash mode value 0x02
            // in byte 4, and a payload after byte 11.
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Write_Opr;
            if (bFlash)
            {
                byRets[4] = 0x02;
            }

            // Ctrl byte
            byRets[5] = 0x40;
            byRets[5] |= (byte)(nIndex << 1);
            // Distributor
            if (byDistributorType != 0xF0)
            {
                byRets[7] = 0x40;
                byRets[7] |= byDistributorType;
            }
            else
            {
                byRets[7] = 0xF0;
            }
            // Addr
            byte[] byAddr = BitConverter.GetBytes(uAddr);
            byRets[8] = byAddr[3];
            byRets[9] = byAddr[2];
            byRets[10] = byAddr[1];
            byRets[11] = 0xFF;

            // Exactly 256 bytes are copied into bytes 12 to 267, so byData must hold at least 256
            // bytes or Array.Copy throws; any bytes past 256 are ignored.
            Array.Copy(byData, 0, byRets, 12, 256);

            // Check sum
            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);

            // The checksum at 268 now covers the header from byte 3 plus the whole 256-byte
            // payload.
            return byRets;
        }

        /// <summary>
        /// Distributor页擦除
        /// </summary>
        /// <param name="byDistributorType">byDistributorType Brocast 为0xF0 </param>
        /// <param name="nIndex">第nIndex个Distributor 【0，7】</param>
        /// <param name="uAddr">对Distributor页寄存器的读出，ADDR[3：0]=0；</param>
        /// <param name="nEraseMode">擦除方式（0：4K，1：64K）</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] EraseDistributorPro(byte byDistributorType, int nIndex, uint uAddr, int nEraseMode)
        {
            // Erase frames use the write opcode and carry no payload; byte 4 selects the erase
            // size instead of RAM or flash.
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Write_Opr;
            // nEraseMode values other than Erase_4K and Erase_64K leave byte 4 at zero, which
            // gives the same header as a RAM write.
            if (nEraseMode == Flags.Erase_4K)
            {
                byRets[4] = 0x20;
            }
            else if (nEraseMode == Flags.Erase_64K)
            {
                byRets[4] = 0xD8;
            }

            byRets[5] = 0x40;
            byRets[5] |= (byte)(nIndex << 1);
            // Distributor
            if (byDistributorType != 0xF0)
            {
                byRets[7] = 0x40;
                byRets[7] |= byDistributorType;
            }
            else
            {
                byRets[7] = 0xF0;
            }
            // Addr
            byte[] byAddr = BitConverter.GetBytes(uAddr);
            // uAddr is encoded as given here, without being rounded down to the erase block as the
            // slave and scan erase builders do.
            byRets[8] = byAddr[3];
            byRets[9] = byAddr[2];
            byRets[10] = byAddr[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;
        }
    }


    #endregion

    #region

    /// <summary>
    /// Main-IC frames and the checksum used by every builder; these frames start with a single
    /// MainFlag, put the opcode in byte 1 and are cut to their exact length.
    /// </summary>
    public class CMainProtocol
    {
        /// <summary>
        /// 获取主令牌连接数据包
        /// </summary>
        /// <returns>由3字节组成的数组</returns>
        public static byte[] MainHandshake()
        {
            // The three bytes have the same values as Flags.MainFlag, HandFlag1 and HandFlag2.
            return new List<byte>() { 0x55, 0xD1, 0xD3 }.ToArray();

        }

        /// <summary>
        /// MainPage页的写入数据包
        /// </summary>
        /// <param name="uAddr">要写入地址</param>
        /// <param name="data">写入内容</param>
        /// <param name="nLen">数据长度</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WriteMainPage(uint uAddr, byte[] data, int nLen)
        {
            List<byte> byRet = new List<byte>();
            // The frame is built in a 1024-byte scratch buffer and then cut to nLen + 11 bytes, so
            // nLen must not exceed 1013 or the checksum index falls outside the buffer.
            byte[] byData = new byte[1024];

            byData[0] = Flags.MainFlag;
            // 0xC0 is the same value as Flags.Write_Opr; byte 2 stays zero and is the first byte
            // the checksum covers.
            byData[1] = 0xC0;
            // The length is split into 3 high bits in byte 3 and 8 low bits in byte 4, so values
            // up to 2047 can be expressed; nLen 256 gives 0x01, 0x00.
            byData[3] = (byte)((nLen >> 8) & 0x7);
            byData[4] = (byte)nLen;
            byData[5] = (byte)0x00;

            byte[] byAddr = BitConverter.GetBytes(uAddr);
            // The address uses the same layout as the other frames: its top three bytes most
            // significant first, then 0xFF.
            byData[6] = byAddr[3];
            byData[7] = byAddr[2];
            byData[8] = byAddr[1];
            byData[9] = 0xFF;

            // data must hold at least nLen bytes; they are placed right after the 10-byte header.
            Array.Copy(data, 0, byData, 10, nLen);

            // The checksum sits right after the data and sums bytes 2 to nLen + 9; with nLen 256
            // it lands at byte 266.
            byData[nLen + 10] = GenCheckSum(byData, 2, (nLen + 10));

            for (int nIndex = 0; nIndex < (nLen + 11); nIndex++)
            {
                byRet.Add(byData[nIndex]);
            }

            return byRet.ToArray();
        }


        /// <summary>
        /// MainPage页的读出数据包
        /// </summary>
        /// <param name="uAddr">要读出地址</param>
        /// <param name="nLen">读出数据长度</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] ReadMainPage(uint uAddr, int nLen)
        {
            byte[] byData = new byte[1024];
            byData[0] = Flags.MainFlag;
            // 0xE0 has the same value as Flags.Read_Opr. No data is copied, yet the frame still
            // keeps nLen zero bytes after the header, so the checksum sits at nLen + 10 and the
            // result is nLen + 11 bytes long; nLen 16 gives a 27-byte frame.
            byData[1] = 0xE0;
            byData[3] = (byte)((nLen >> 8) & 0x7);
            byData[4] = (byte)nLen;
            byData[5] = 0x00;

            byte[] byAddr = BitConverter.GetBytes(uAddr);
            byData[6] = byAddr[3];
            byData[7] = byAddr[2];
            byData[8] = byAddr[1];
            byData[9] = 0xFF;

            byData[nLen + 10] = GenCheckSum(byData, 2, (nLen + 10));

            List<byte> byRet = new List<byte>();

            for (int nIndex = 0; nIndex < nLen + 11; nIndex++)
            {
                byRet.Add(byData[nIndex]);
            }

            return byRet.ToArray();
        }

        /// <summary>
        /// 写入主IC的寄存器值
        /// </summary>
        /// <param name="byAddr">寄存器的Addr值</param>
        /// <param name="byData">要写入的寄存器的值</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WrtieMainReg(byte[] byAddr, byte[] byData)
        {
            // Builds a fixed 267-byte write of 128 register pairs: the length bytes 0x01, 0x00
            // mean 256 data bytes, and the address bytes 6 to 8 stay zero.
            byte[] byMain = new byte[1024];
            byMain[0] = Flags.MainFlag;
            byMain[1] = 0xC0;
            byMain[3] = 0x01;
            byMain[4] = 0x00;
            byMain[9] = 0xFF;
            // Pairs are interleaved as address then value from byte 10 to 265, so both arrays must
            // hold at least 128 entries.
            for (int nIndex = 0; nIndex < 128; nIndex++)
            {
                byMain[10 + (nIndex * 2)] = byAddr[nIndex];
                byMain[10 + (nIndex * 2) + 1] = byData[nIndex];
            }

            // The checksum at 266 covers bytes 2 to 265, the same result WriteMainPage gives for
            // nLen 256.
            byMain[266] = GenCheckSum(byMain, 2, 266);

            List<byte> m_ls = new List<byte>();
            for (int nIndex = 0; nIndex < 267; nIndex++)
            {
                m_ls.Add(byMain[nIndex]);
            }
            return m_ls.ToArray();
        }

        /// <summary>
        /// 写入主IC内部的Mcu寄存器
        /// </summary>
        /// <param name="uAddr">Mcu寄存器的地址</param>
        /// <param name="byAddr">12位有效的地址值</param>
        /// <param name="byData">写入的值</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WrtieMcuReg(uint uAddr, byte[] byAddr, byte[] byData)
        {
            List<byte> lValue = new List<byte>();
            // Interleaves address and value pairs, so byData must be at least as long as byAddr.
            // The list is then passed on as exactly 256 bytes: byAddr needs at least 128 entries
            // or Array.Copy in WriteMainPage throws, and pairs past 128 are dropped.
            for (int nIndex = 0; nIndex < byAddr.Length; nIndex++)
            {
                lValue.Add(byAddr[nIndex]);
                lValue.Add(byData[nIndex]);
            }

            return WriteMainPage(uAddr, lValue.ToArray(), 256);
        }

        /// <summary>
        /// 校验和
        /// </summary>
        /// <param name="byData">进行运算的数组</param>
        /// <param name="nIndex">起始位置</param>
        /// <param name="nLen">结果位置</param>
        /// <returns>校验和</returns>
        public static byte GenCheckSum(byte[] byData, int nIndex, int nLen)
        {
            // Adds the bytes from nIndex up to, but not including, nLen. Byte addition wraps
            // modulo 256 in the default unchecked context, so 0xC0 + 0x50 gives 0x10. An empty
            // range returns 0.
            byte byCheckSum = 0x00;
            for (int i = nIndex; i < nLen; i++)
            {
                byCheckSum += byData[i];
            }
            return byCheckSum;
        }
    }

    #endregion

    #region 从IC(Microphone)

    /// <summary>
    /// Frames for slave ICs behind a distributor: byte 5 holds 0x80, the distributor index and bit
    /// 8 of the slave index; byte 6 holds the slave index's low byte; byte 7 holds the slave type.
    /// </summary>
    public class CMicroProtocol
    {

        /// <summary>
        /// 从IC Page页 写入数据
        /// </summary>
        /// <param name="nDisIndex">第几个Distributor</param>
        /// <param name="nIndex">几号从IC</param>
        /// <param name="byMicroType">M1 --0x0 or M2-- 0x02 or Misc(HoverH,HoverL...)--0xF</param>
        /// <param name="uAddr">PageAddress</param>
        /// <param name="bFlash">是否是Flash页写</param>
        /// <param name="byData">数据</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WriteMicroPage(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData)
        {
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;//0x55
            byRets[1] = Flags.MainFlag;//0x55
            byRets[2] = Flags.FrameDelimiterDown;//0xFA
            byRets[3] = Flags.Write_Opr;//0xC0
            if (bFlash)
            {
                byRets[4] = 0x02;
            }
            //[7:5] Disctrinuter Index
            //[4:3] Microcontrol 对应Index
            //[2:0] Optype 用于区分进入"缺省PP"还是"扫图Scan/手绘Legal" 
            byRets[5] = (byte)(0x80 | (nDisIndex & 0x1F) << 1);

            //[0] Index
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            // Above, nDisIndex is masked to 5 bits and shifted into bits 5:1 under the 0x80 bit.
            // Here bit 0 takes bit 8 of nIndex and byte 6 takes its low byte, so a 9-bit slave
            // index fits. For nDisIndex 3 and nIndex 300 (0x12C), byte 5 is 0x87 and byte 6 is
            // 0x2C.
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            //[7] Type
            //[6:5] Wacom 从IC (M1 Only 81,M2 Only 82)
            //[4:0] Optype
            if (byMicroType != 0xFF)
            {
                byRets[7] = 0x80;
                // Type 2 gets 0x30 and every other type except 0xFF gets 0x20; the type itself is
                // then ORed in, so 0 gives 0xA0, 1 gives 0xA1 and 2 gives 0xB2.
                if (byMicroType == 2)
                {
                    byRets[7] |= 0x30;
                }
                else
                {
                    byRets[7] |= 0x20;
                }
                byRets[7] |= byMicroType;
            }
            else
            {
                // A type of 0xFF selects the fixed target byte 0xF1.
                byRets[7] = 0xF1;
            }
            byte[] byAddr = BitConverter.GetBytes(uAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byAddr[3];
            byRets[9] = byAddr[2];
            byRets[10] = byAddr[1];
            byRets[11] = 0xFF;

            // As in the distributor write, exactly 256 payload bytes are copied, so byData needs
            // at least that many.
            Array.Copy(byData, 0, byRets, 12, 256);

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;
        }

        /// <summary>
        /// 读从IC的Page页的数据
        /// </summary>
        /// <param name="nDisIndex">第几个Distributor</param>
        /// <param name="nIndex">几号从IC</param>
        /// <param name="byMicroType">M1 --0x0 or M2-- 0x02 or Misc(HoverH,HoverL...)--0xF</param>
        /// <param name="uAddr">PageAddress</param>
        /// <param name="bFlash">是否是Flash页写</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] ReadMicroPage(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, bool bFlash)
        {
            // Same target bytes as WriteMicroPage, with the read opcode, the flash mode value 0x03
            // and no payload.
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Read_Opr;
            if (bFlash)
            {
                byRets[4] = 0x03;
            }
            //[7:5] Disctrinuter Index
            //[4:3] Microcontrol 对应Index
            //[2:0] Optype 用于区分进入"缺省PP"还是"扫图Scan/手绘Legal" 
            byRets[5] = (byte)(0x80 | (nDisIndex & 0x1F) << 1);

            //[0] Index
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            //[7] Type
            //[6:5] Wacom 从IC (M1 Only 81,M2 Only 82)
            //[4:0] Optype
            if (byMicroType != 0xFF)
            {
                byRets[7] = 0x80;
                if (byMicroType == 2)
                {
                    byRets[7] |= 0x30;
                }
                else
                {
                    byRets[7] |= 0x20;
                }
                byRets[7] |= byMicroType;
            }
            else
            {
                byRets[7] = 0xF1;
            }

            byte[] byAddr = BitConverter.GetBytes(uAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byAddr[3];
            byRets[9] = byAddr[2];
            byRets[10] = byAddr[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;
        }

        /// <summary>
        /// 从IC 空包，按照初定协议里连续写都是同一个PageAddress时需要用一个空包结束连续写
        /// </summary>
        /// <param name="nDisIndex">第几个Distributor</param>
        /// <param name="nIndex">几号从IC</param>
        /// <param name="byMicroType">M1 --0x0 or M2-- 0x02 or Misc(HoverH,HoverL...)--0xF</param>
        /// <param name="uAddr">PageAddress</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] MicroEmptyPacket(int nDisIndex, int nIndex, byte byMicroType, uint uAddr)
        {
            // The result is byte for byte the frame ReadMicroPage builds with bFlash false: read
            // opcode, byte 4 zero and no payload.
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Read_Opr;
            //[7:5] Disctrinuter Index
            //[4:3] Microcontrol 对应Index
            //[2:0] Optype 用于区分进入"缺省PP"还是"扫图Scan/手绘Legal" 
            byRets[5] = (byte)(0x80 | (nDisIndex & 0x1F) << 1);

            //[0] Index
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            //[7] Type
            //[6:5] Wacom 从IC (M1 Only 81,M2 Only 82)
            //[4:0] Optype
            if (byMicroType != 0xFF)
            {
                byRets[7] = 0x80;
                if (byMicroType == 2)
                {
                    byRets[7] |= 0x30;
                }
                else
                {
                    byRets[7] |= 0x20;
                }
                byRets[7] |= byMicroType;
            }
            else
            {
                byRets[7] = 0xF1;
            }

            byte[] byAddr = BitConverter.GetBytes(uAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byAddr[3];
            byRets[9] = byAddr[2];
            byRets[10] = byAddr[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;

        }

        /// <summary>
        /// Micro页擦除
        /// </summary>
        /// <param name="byDistributorType">byDistributorType Brocast 为0xF0 </param>
        /// <param name="nIndex">第nIndex个Distributor 【0，7】</param>
        /// <param name="uAddr">对Distributor页寄存器的读出，ADDR[3：0]=0；</param>
        /// <param name="nEraseMode">擦除方式（0：4K，1：64K）</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] EraseMicroFalsh(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, int nEraseMode)
        {
            uint uRealAddr = 0x0;
            if (nEraseMode == Flags.Erase_4K)
            {
                // The address is rounded down to the erase block. 4K mode keeps multiples of
                // 0x1000 and any other mode keeps multiples of 0x10000, so 0x12345 becomes 0x12000
                // in 4K mode and 0x10000 in 64K mode.
                uRealAddr = ((uint)(uAddr / 0x1000)) * 0x1000;

            }
            else
            {
                uRealAddr = ((uint)(uAddr / 0x10000)) * 0x10000;
            }
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Write_Opr;
            // As in the distributor erase, only the two known modes set byte 4.
            if (nEraseMode == Flags.Erase_4K) //4K
            {
                byRets[4] = 0x20;
            }
            else if (nEraseMode == Flags.Erase_64K) //64K
            {
                byRets[4] = 0xD8;
            }
            //[7:5] Disctrinuter Index
            //[4:3] Microcontrol 对应Index
            //[2:0] Optype 用于区分进入"缺省PP"还是"扫图Scan/手绘Legal" 
            byRets[5] = (byte)(0x80 | (nDisIndex & 0x1F) << 1);

            //[0] Index
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            //[7] Type
            //[6:5] Wacom 从IC (M1 Only 81,M2 Only 82)
            //[4:0] Optype
            if (byMicroType != 0xFF)
            {
                byRets[7] = 0x80;
                if (byMicroType == 2)
                {
                    byRets[7] |= 0x30;
                }
                else
                {
                    byRets[7] |= 0x20;
                }
                byRets[7] |= byMicroType;
            }
            else
            {
                byRets[7] = 0xF1;
            }
            // The index buffer is reused to hold the bytes of the aligned address.
            byIndex = BitConverter.GetBytes(uRealAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byIndex[3];
            byRets[9] = byIndex[2];
            byRets[10] = byIndex[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;

        }
    }

    #endregion

    #region 扫图IC

    /// <summary>
    /// Frames for scan ICs: byte 5 holds only bit 8 of the row index, byte 6 its low byte, and byte
    /// 7 the extend number and scan type.
    /// </summary>
    public class CScanProtocol
    {

        /// <summary>
        /// Scan页写入数据
        /// </summary>
        /// <param name="nIndex">第几排IC</param>
        /// <param name="byScanExtend">Scan附属序号</param>
        /// <param name="byScanType">ScanType</param>
        /// <param name="uAddr">PageAddress</param>
        /// <param name="bFlash">Flash页</param>
        /// <param name="byData">数据</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] WriteScanPage(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash, byte[] byData)
        {
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Write_Opr;
            if (bFlash)
            {
                byRets[4] = 0x02;
            }
            //7:0 第X排IC(0-15)
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            // Byte 5 starts at zero, so after the OR it is 0 or 1; rows 0 to 15 leave it at zero.
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            if (byScanExtend != 0xFF)
            {
                byRets[7] = 0x80;
                //7:4-->Extend Micro IC编号 (0-15)
                //3:2-->Type制式
                //1:0-->Op类型
                byRets[7] |= (byte)(byScanExtend << 4);
                // Byte 7 is 0x80 | extend << 4 | type, so extend 3 with type 2 gives 0xB2. The
                // type is ORed in unmasked, and extend values 8 to 15 already set the 0x80 bit.
                byRets[7] |= byScanType;
            }
            else
            {
                // An extend value of 0xFF selects the fixed target byte 0xF1 and ignores
                // byScanType.
                byRets[7] = 0xF1;
            }

            byIndex = BitConverter.GetBytes(uAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byIndex[3];
            byRets[9] = byIndex[2];
            byRets[10] = byIndex[1];
            byRets[11] = 0xFF;

            // This copies all of byData rather than a fixed 256 bytes. A 256-byte payload fills
            // bytes 12 to 267; a shorter one leaves zeros that still count in the checksum; more
            // than 1012 bytes makes Array.Copy throw.
            Array.Copy(byData, 0, byRets, 12, byData.Length);

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;

        }

        /// <summary>
        /// Scan页读出数据
        /// </summary>
        /// <param name="nIndex">第几排IC</param>
        /// <param name="byScanExtend">Scan附属序号</param>
        /// <param name="byScanType">ScanType</param>
        /// <param name="uAddr">PageAddress</param>
        /// <param name="bFlash">Flash页</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] ReadScanPage(int nPort, int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash)
        {
            // Same layout as WriteScanPage, with the read opcode, the flash mode value 0x03 and no
            // payload.
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Read_Opr;
            if (bFlash)
            {
                byRets[4] = 0x03;
            }
            //7:0 第X排IC(0-15)
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            byRets[5] |= (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            if (byScanExtend != 0xFF)
            {
                byRets[7] = 0x80;
                //7:4-->Extend Micro IC编号 (0-15)
                //3:2-->Type制式
                //1:0-->Op类型
                byRets[7] |= (byte)(byScanExtend << 4);
                byRets[7] |= byScanType;
            }
            else
            {
                byRets[7] = 0xF1;
            }

            byIndex = BitConverter.GetBytes(uAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byIndex[3];
            byRets[9] = byIndex[2];
            byRets[10] = byIndex[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;

        }

        /// <summary>
        /// Scan页擦除
        /// </summary>
        /// <param name="byDistributorType">byDistributorType Brocast 为0xF0 </param>
        /// <param name="nIndex">第nIndex个Distributor 【0，7】</param>
        /// <param name="uAddr">对Distributor页寄存器的读出，ADDR[3：0]=0；</param>
        /// <param name="nEraseMode">擦除方式（0：4K，1：64K）</param>
        /// <returns>组装好的数据包</returns>
        public static byte[] EraseScanFalsh(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, int nEraseMode)
        {
            // The address is aligned down to a 4K or 64K block in the same way as EraseMicroFalsh.
            uint uRealAddr = 0x0;
            if (nEraseMode == Flags.Erase_4K)
            {
                uRealAddr = ((uint)(uAddr / 0x1000)) * 0x1000;

            }
            else
            {
                uRealAddr = ((uint)(uAddr / 0x10000)) * 0x10000;
            }
            byte[] byRets = new byte[1024];
            byRets[0] = Flags.MainFlag;
            byRets[1] = Flags.MainFlag;
            byRets[2] = Flags.FrameDelimiterDown;
            byRets[3] = Flags.Write_Opr;
            if (nEraseMode == Flags.Erase_4K) //4K
            {
                byRets[4] = 0x20;
            }
            else if (nEraseMode == Flags.Erase_64K) //64K
            {
                byRets[4] = 0xD8;
            }
            //7:0 第X排IC(0-15)
            byte[] byIndex = BitConverter.GetBytes(nIndex);
            // Byte 5 is assigned here rather than ORed, which gives the same value because the
            // buffer starts zeroed.
            byRets[5] = (byte)(byIndex[1] & 0x01);
            byRets[6] = byIndex[0];
            if (byScanExtend != 0xFF)
            {
                byRets[7] = 0x80;
                //7:4-->Extend Micro IC编号 (0-15)
                //3:2-->Type制式
                //1:0-->Op类型
                byRets[7] |= (byte)(byScanExtend << 4);
                byRets[7] |= byScanType;
            }
            else
            {
                byRets[7] = 0xF1;
            }

            byIndex = BitConverter.GetBytes(uRealAddr);
            //先扩展到32bit=4个byte
            byRets[8] = byIndex[3];
            byRets[9] = byIndex[2];
            byRets[10] = byIndex[1];
            byRets[11] = 0xFF;

            byRets[268] = CMainProtocol.GenCheckSum(byRets, 3, 268);
            return byRets;

        }
    }

    #endregion
}

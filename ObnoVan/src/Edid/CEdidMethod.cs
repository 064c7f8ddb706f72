/*
 * Builds display-resolution data and writes it to a main unit over a connection the caller has
 * already opened and later closes. Width and height go into page 0 as register/value pairs. A
 * resolution file is expanded into 256 index/value pairs, split into 256-byte blocks and written
 * to two page addresses in turn, with a two-second pause after each block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Threading;
using ObnoVan.Utilities;

namespace ObnoVan.Edid
{
    public class CEdidMethod
    {

        /// <summary>
        /// 发送分辨率到主机
        /// </summary>
        public bool SendResolveToMain(CGaldefenSystem galdefen, int nWidth, int nHeight)
        {
            // Writes the whole 256-byte buffer at page 0; only its first eight bytes are set, and
            // the rest are zero.
            byte[] arrWrite = GetResolvingFpgeData(nWidth, nHeight);
            return galdefen.WriteMainPage(0,
                arrWrite, 256);
        }

        /// <summary>
        /// 发送EDID文件内容到主机
        /// </summary>
        public bool SendEdidToMain(CGaldefenSystem galdefen, byte[] FileData)
        {
            // The 512-byte pair buffer splits into two 256-byte blocks, and both go to the same
            // page address one after the other.
            List<byte[]> lstEdid = CGlobalFunction.SplitArray<byte>(
                GetEdidToSend(FileData), 256, false);
            bool bRet = false;

            #region 第一片
            for (int i = 0; i < lstEdid.Count; i++)
            {
                bRet = galdefen.WriteMainPage(0x10509000,
                lstEdid[i], 256);
                if (!bRet)
                {
                    // Stops at the first failed write, so the remaining blocks and the second
                    // address are not written.
                    return bRet;
                }
                // Two seconds per block means a full send of two blocks to each of two addresses
                // takes at least eight seconds.
                Thread.Sleep(2000);
            }
            #endregion

            #region 第二片
            for (int i = 0; i < lstEdid.Count; i++)
            {
                bRet = galdefen.WriteMainPage(0x10509100,
                lstEdid[i], 256);
                if (!bRet)
                {
                    return bRet;
                }
                Thread.Sleep(2000);
            }

            #endregion
            return bRet;
        }

        /// <summary>
        /// Entry i fills bytes 2i and 2i+1 with the index and then the file byte. For example, a
        /// 128-byte file fills pairs 0–127 from the file and pairs 128–255 with their index and 0,
        /// while any file bytes past 256 are ignored.
        /// </summary>
        private byte[] GetEdidToSend(byte[] FileData)
        {
            byte[] byCountGram1 = new byte[256 * 2];
            for (int i = 0; i < FileData.Length; i++)
            {
                if (i >= 256)
                {
                    break;
                }
                byCountGram1[i * 2] = (byte)(i);
                byCountGram1[i * 2 + 1] = FileData[i];
            }

            for (int i = FileData.Length; i < 256; i++)
            {
                byCountGram1[i * 2] = (byte)(i);
                byCountGram1[i * 2 + 1] = 0;
            }
            return byCountGram1;
        }

        /// <summary>
        /// 获取分辨率的FPGA配置数据
        /// </summary>
        private byte[] GetResolvingFpgeData(int nWidth, int nHeight)
        {
            // Puts register numbers 22–25 before the two low bytes of each value, in the
            // little-endian order BitConverter gives on such machines. For example, height 1080
            // (0x0438) gives 22, 0x38, 23, 0x04 and width 1920 (0x0780) gives 24, 0x80, 25, 0x07,
            // and values above 65535 lose their upper bits.
            byte[] byRet = new byte[256];
            byte[] vHeight = BitConverter.GetBytes(nHeight);
            byRet[0] = 22;
            byRet[1] = vHeight[0];
            byRet[2] = 23;
            byRet[3] = vHeight[1];

            byte[] vWidth = BitConverter.GetBytes(nWidth);
            byRet[4] = 24;
            byRet[5] = vWidth[0];
            byRet[6] = 25;
            byRet[7] = vWidth[1];

            return byRet;
        }

    }
}

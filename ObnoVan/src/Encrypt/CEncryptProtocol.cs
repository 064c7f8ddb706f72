/*
 * Builds the fixed 256-byte pages written to the main and scan boards, and derives a six-byte
 * check code. Each page is a run of tag/value byte pairs from offset 0, and the rest of the page
 * stays zero. Encrypt pages carry start and end dates, hours and four ASCII password bytes;
 * decrypt pages reuse the password tags with 0xff values. The delayed page adds six check-code
 * bytes parsed from hex and XORed with byKey. GetCheckCode mixes time and serial bytes through
 * wrapping sums, a 3-bit rotation, a byte rotation, a complement and mod 10, and CalCheckSum then
 * weights the digits and XORs them with byKey.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using SoldeTia.Encrypt;

namespace ObnoVan.Encrypt
{
    internal class CEncryptProtocol
    {
        /// <summary>
        /// XOR key used both by CalCheckSum and by GetMainDelayedData for the check-code bytes.
        /// </summary>
        private readonly byte byKey = 113;

        #region 加密校验码
        /// <summary>
        /// 获取校验码
        /// </summary>
        /// <param name="byStartTime">开始时间</param>
        /// <param name="byEndTime">结束时间</param>
        /// <param name="byCurTime">当前时间</param>
        /// <param name="bySN">设备序列号</param>
        /// <returns>校验码</returns>
        public byte[] GetCheckCode(byte[] byStartTime, byte[] byEndTime, byte[] byCurTime, byte[] bySN)
        {
            //第一步  
            byte[] byQrqA = new byte[6];
            // Each time array and bySN must hold at least four bytes, or indexing throws. Start
            // time is taken in reverse order (bytes 3 to 0), followed by current-time bytes 3 and
            // 2.
            byQrqA[0] = byStartTime[3];
            byQrqA[1] = byStartTime[2];
            byQrqA[2] = byStartTime[1];
            byQrqA[3] = byStartTime[0];
            byQrqA[4] = byCurTime[3];
            byQrqA[5] = byCurTime[2];

            byte[] byQrqS = new byte[6];
            // End time is reversed the same way, followed by current-time bytes 1 and 0.
            byQrqS[0] = byEndTime[3];
            byQrqS[1] = byEndTime[2];
            byQrqS[2] = byEndTime[1];
            byQrqS[3] = byEndTime[0];
            byQrqS[4] = byCurTime[1];
            byQrqS[5] = byCurTime[0];

            byte[] bySqhA = new byte[6];
            bySqhA[0] = bySN[0];
            bySqhA[1] = bySN[1];
            bySqhA[2] = bySN[2];
            bySqhA[3] = bySN[3];
            bySqhA[4] = 0x31;
            bySqhA[5] = 0x38;

            //第二步  
            byte[] byRight3bit = new byte[6];
            byte[] byLeft3bit = new byte[6];

            //第三步  
            byte[] byNqzA;
            byte[] byNqzA2;

            //第一步 
            for (int i = 0; i < 6; i++)
            {
                // The byte cast wraps each sum mod 256, for example 200 + 100 gives 44. byLeft3bit
                // pairs index i with byQrqS[5 - i], so index 0 pairs with byQrqS[5].
                byRight3bit[i] = (byte)(byQrqA[i] + byQrqS[i]);
                byLeft3bit[i] = (byte)(bySqhA[i] + byQrqS[5 - i]);
            }

            //第二步 
            RightShift3bit(ref byRight3bit);
            LeftShiftByte(ref byLeft3bit);

            //第三步 
            byNqzA = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                // The index is reversed, so pair 0 lands in byNqzA[5]. The sum is complemented as
                // an int and then truncated: 10 + 20 = 30, ~30 = -31, and -31 becomes 225.
                byNqzA[5 - i] = (byte)~(byRight3bit[i] + byLeft3bit[i]);
            }
            //第四步 
            byNqzA2 = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                // Keeps one decimal digit (0 to 9) per byte; for example, 225 % 10 = 5.
                byNqzA2[i] = (byte)(byNqzA[i] % 10);
            }

            return CalCheckSum(byNqzA2);
        }

        /// <summary>
        /// 右移3位
        /// </summary>
        /// <param name="arr">数组</param>
        private void RightShift3bit(ref byte[] arr)
        {
            // Treats arr as a little-endian multi-byte number, with arr[0] lowest, and rotates it
            // right by 3 bits. For example, {0x08, 0x01, 0, 0, 0, 0} becomes {0x21, 0, ...}, since
            // 0x0108 >> 3 = 0x21. An empty array throws at the last index.
            int nLen = arr.Length;
            byte[] byte1 = new byte[nLen];
            byte[] byte2 = new byte[nLen];
            for (int i = 0; i < nLen; i++)
            {
                //BYTE1：右移3位后左边5位补0  
                byte1[i] = (byte)((arr[i] & 0x07) << 5);
                //BYTE1右移3位 左边补0  
                byte2[i] = (byte)((arr[i] & 0xF8) >> 3);
            }

            for (int i = 0; i < nLen - 1; i++)
            {
                // Each byte keeps its own top five bits as its low bits and takes the next byte's
                // low three bits as its top bits.
                arr[i] = (byte)(byte2[i] | byte1[i + 1]);
            }
            // The low three bits of arr[0] wrap into the top of the last byte, which closes the
            // rotation.
            arr[nLen - 1] = (byte)(byte2[nLen - 1] | byte1[0]);
        }

        /// <summary>
        /// 左移位
        /// </summary>
        /// <param name="arr">数组</param>
        private void LeftShiftByte(ref byte[] arr)
        {
            // Moves every byte up one index, and the last byte wraps to index 0; for example, {1,
            // 2, 3, 4, 5, 6} becomes {6, 1, 2, 3, 4, 5}. The copy keeps the old values while arr
            // is overwritten. An empty array throws.
            int nLen = arr.Length;
            byte[] byTemp = new byte[nLen];
            Array.Copy(arr, byTemp, nLen);
            arr[0] = byTemp[nLen - 1];
            for (int i = 1; i < nLen; i++)
            {
                arr[i] = byTemp[i - 1];
            }
        }

        /// <summary>
        /// 计算校验和
        /// </summary>
        /// <param name="byData">数据</param>
        /// <returns>校验和</returns>
        private byte[] CalCheckSum(byte[] byData)
        {
            byte[] byCheckCode = new byte[byData.Length];
            // Always runs six iterations, so byData needs at least six bytes; extra bytes are
            // ignored but still size the output, leaving its tail zero. Output byte i is the sum
            // of (i + j + 1) * byData[j], truncated, then XORed with 113. For all-ones input, i =
            // 0 gives 21, and 21 ^ 113 = 100.
            for (int i = 0; i < 6; i++)
            {
                byte byValue = (byte)((i + 1) * byData[0] + (i + 2) * byData[1] + (i + 3) * byData[2] + (i + 4) * byData[3] + (i + 5) * byData[4] + (i + 6) * byData[5]);
                byCheckCode[i] = (byte)(byValue ^ byKey);
            }

            return byCheckCode;
        }
        #endregion

        #region 加密
        /// <summary>
        /// 获取主控设备加密数据
        /// </summary>
        /// <param name="model">加密数据</param>
        /// <returns>下载的数据</returns>
        public byte[] GetMainEncryptData(CEncryptModel model)
        {
            // Uses 24 bytes: tags 1 to 4 carry the start date and hour, tags 7 to 10 the end date
            // and hour, and tags 13 to 16 the password. Years are stored as an offset from 2000
            // (2024 becomes 24) and wrap through the byte cast outside 2000 to 2255.
            byte[] byData = new byte[256];
            int n = 0;
            byData[n++] = (byte)0x01;
            byData[n++] = (byte)(model.StartDate.Year - 2000);
            byData[n++] = (byte)0x02;
            byData[n++] = (byte)model.StartDate.Month;
            byData[n++] = (byte)0x03;
            byData[n++] = (byte)model.StartDate.Day;
            byData[n++] = (byte)0x04;
            byData[n++] = (byte)model.StartHour;
            byData[n++] = (byte)0x07;
            byData[n++] = (byte)(model.EndDate.Year - 2000);
            byData[n++] = (byte)0x08;
            byData[n++] = (byte)model.EndDate.Month;
            byData[n++] = (byte)0x09;
            byData[n++] = (byte)model.EndDate.Day;
            byData[n++] = (byte)0x0a;
            byData[n++] = (byte)model.EndHour;
            // Only the first four encoded bytes are used; Encoding.ASCII turns characters outside
            // ASCII into '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(model.Password);
            byData[n++] = (byte)13;
            byData[n++] = bytes[0];
            byData[n++] = (byte)14;
            byData[n++] = bytes[1];
            byData[n++] = (byte)15;
            byData[n++] = bytes[2];
            byData[n++] = (byte)16;
            byData[n++] = bytes[3];
            return byData;
        }

        /// <summary>
        /// 获取扫描板加密数据
        /// </summary>
        /// <param name="model">加密数据</param>
        /// <returns>下载的数据</returns>
        public byte[] GetScanEncryptData(CEncryptModel model)
        {
            // Uses 8 bytes, pairing tags 83 to 86 with the same four password bytes the main page
            // gets.
            byte[] byData = new byte[256];
            int n = 0;
            byte[] bytes = Encoding.ASCII.GetBytes(model.Password);
            byData[n++] = (byte)83;
            byData[n++] = bytes[0];
            byData[n++] = (byte)84;
            byData[n++] = bytes[1];
            byData[n++] = (byte)85;
            byData[n++] = bytes[2];
            byData[n++] = (byte)86;
            byData[n++] = bytes[3];
            return byData;
        }

        /// <summary>
        /// 获取主控板解密数据
        /// </summary>
        /// <returns>解密数据</returns>
        public byte[] GetMainDecryptData()
        {
            // Only the password tags are written; no dates or hours appear on the clearing page.
            byte[] byData = new byte[256];
            int n = 0;
            byData[n++] = (byte)13;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)14;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)15;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)16;
            byData[n++] = (byte)0xff;
            return byData;
        }

        /// <summary>
        /// 获取扫描板解密数据
        /// </summary>
        /// <returns>解密数据</returns>
        public byte[] GetScanDecryptData()
        {
            byte[] byData = new byte[256];
            int n = 0;
            byData[n++] = (byte)83;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)84;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)85;
            byData[n++] = (byte)0xff;
            byData[n++] = (byte)86;
            byData[n++] = (byte)0xff;
            return byData;
        }

        /// <summary>
        /// 获取延期发送的数据
        /// </summary>
        /// <param name="model">延期数据</param>
        /// <returns>延期数据</returns>
        public byte[] GetMainDelayedData(CDelayedModel model)
        {
            // Opens with the pair 127, 7. Tags 183 to 186 carry the start, 189 to 192 the end, and
            // 199 to 204 the check code, for 36 bytes in all; years wrap as in GetMainEncryptData.
            byte[] byData = new byte[256];
            int n = 0;
            byData[n++] = (byte)127;
            byData[n++] = (byte)7;
            byData[n++] = (byte)183;
            byData[n++] = (byte)(model.StartDate.Year - 2000);
            byData[n++] = (byte)184;
            byData[n++] = (byte)model.StartDate.Month;
            byData[n++] = (byte)185;
            byData[n++] = (byte)model.StartDate.Day;
            byData[n++] = (byte)186;
            byData[n++] = (byte)model.StartHour;
            byData[n++] = (byte)189;
            byData[n++] = (byte)(model.EndDate.Year - 2000);
            byData[n++] = (byte)190;
            byData[n++] = (byte)model.EndDate.Month;
            byData[n++] = (byte)191;
            byData[n++] = (byte)model.EndDate.Day;
            byData[n++] = (byte)192;
            byData[n++] = (byte)model.EndHour;
            // The hex text must parse to at least six bytes, since a parse failure yields an empty
            // array and the indexing below then throws. Bytes are XORed with byKey and reversed:
            // "01 02 03 04 05 06" puts 6 ^ 113 = 119 first and 1 ^ 113 = 112 last.
            byte[] declarecode = String2ByteArray(model.CheckCode);
            byte[] declarecode2 = new byte[declarecode.Length];
            for (int i = 0; i < declarecode.Length; i++)
            {
                declarecode2[declarecode.Length - i - 1] = (byte)(declarecode[i] ^ byKey);
            }
            byData[n++] = (byte)199;
            byData[n++] = (byte)declarecode2[0];
            byData[n++] = (byte)200;
            byData[n++] = (byte)declarecode2[1];
            byData[n++] = (byte)201;
            byData[n++] = (byte)declarecode2[2];
            byData[n++] = (byte)202;
            byData[n++] = (byte)declarecode2[3];
            byData[n++] = (byte)203;
            byData[n++] = (byte)declarecode2[4];
            byData[n++] = (byte)204;
            byData[n++] = (byte)declarecode2[5];
            return byData;
        }

        /// <summary>
        /// 字符串转为字符数组
        /// </summary>
        /// <param name="data">需要转换的字符串</param>
        /// <returns>字符数组</returns>
        public byte[] String2ByteArray(string data)
        {
            // Returns an empty array on any invalid hex character or null input, because the catch
            // discards partial results.
            List<byte> intListBuffer = new List<byte>();
            try
            {
                // Strips spaces and CRLF pairs so that digits pair up across them; "AB CD" reads
                // as "ABCD".
                string strTemp = data.Replace(" ", "");
                strTemp = strTemp.Replace("\r\n", "");
                for (int i = 0; i < strTemp.Length; i += 2)
                {
                    // An odd trailing digit becomes its own byte: "ABC" gives {0xAB, 0x0C}.
                    if ((strTemp.Length % 2) == 1 && i == (strTemp.Length - 1))
                    {
                        intListBuffer.Add(Convert.ToByte(strTemp.Substring(i, 1), 16));
                    }
                    else
                    {
                        intListBuffer.Add(Convert.ToByte(strTemp.Substring(i, 2), 16));
                    }
                }
            }
            catch
            {
                intListBuffer.Clear();
            }

            return intListBuffer.ToArray();
        }
        #endregion
    }
}

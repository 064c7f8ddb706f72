using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using SolsaVo.Utilities;

namespace ObnoVan.Utilities
{
    public static class CGlobalFunction
    {
        /// <summary>
        /// 数组合并
        /// </summary>
        public static byte[] JoinArray(List<byte[]> listData)
        {
            List<byte> listRet = new List<byte>();
            for (int i = 0; i < listData.Count; i++)
            {
                listRet.AddRange(listData[i]);
            }
            return listRet.ToArray();
        }

        /// <summary>
        /// 数组按nSize拆分，bFill为true时最后一段补足nSize
        /// </summary>
        public static List<T[]> SplitArray<T>(T[] data, int nSize, bool bFill)
        {
            List<T[]> listRet = new List<T[]>();
            for (int i = 0; i < data.Length; i += nSize)
            {
                int nLen = Math.Min(nSize, data.Length - i);
                T[] part = new T[bFill ? nSize : nLen];
                Array.Copy(data, i, part, 0, nLen);
                listRet.Add(part);
            }
            return listRet;
        }

        /// <summary>
        /// 字符串拆分成数组
        /// </summary>
        public static string[] GetStringArray(string str)
        {
            return StringUtil.GetStringArray(str);
        }

        /// <summary>
        /// 是否为串口名(COMn)或网口IP地址
        /// </summary>
        public static bool StringIsSerialName(this string strName)
        {
            if (string.IsNullOrEmpty(strName)) return false;
            if (Regex.IsMatch(strName, @"^COM\d+$", RegexOptions.IgnoreCase)) return true;
            IPAddress ip;
            return Regex.IsMatch(strName, @"^\d{1,3}(\.\d{1,3}){3}$") && IPAddress.TryParse(strName, out ip);
        }

        /// <summary>
        /// 选择排序（升序）
        /// </summary>
        public static void SelectSort(List<long> list)
        {
            for (int i = 0; i < list.Count - 1; i++)
            {
                int nMin = i;
                for (int j = i + 1; j < list.Count; j++)
                {
                    if (list[j] < list[nMin]) nMin = j;
                }
                long temp = list[i];
                list[i] = list[nMin];
                list[nMin] = temp;
            }
        }

        /// <summary>
        /// CRC16 (Modbus)，低字节在前
        /// </summary>
        public static ushort CRC16_1(byte[] byData, ushort nLen)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < nLen; i++)
            {
                crc ^= byData[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 0x0001) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}

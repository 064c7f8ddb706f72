/*
 * Converts between byte arrays, numbers and strings, and supplies two host helpers. Multi-byte
 * numbers are read and written most significant byte first: GetIntValueFromArr assembles 2 or 4
 * bytes in that order, and the GetArrValueFrom methods reverse BitConverter's output, which is
 * little-endian on usual hosts. getMyId draws an id from a clock-seeded random generator, and
 * GetLocalIp asks WMI for adapter addresses. None of the methods keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using System.Net;
using System.Management;

namespace SolsaVo.Utilities
{
    public class StringUtil
    {
        /// <summary>
        /// 转换int数值，2-short换成int 4-int
        /// </summary>
        /// <param name="source"> byte数组</param>
        /// <param name="start">开始地址</param>
        /// <param name="num">长度</param>
        /// <returns></returns>
        public static int GetIntValueFromArr(byte[] source, int start, int num)
        {
            int sout = 0;
            // num 2 reads a big-endian 16-bit value and num 4 a 32-bit one; any other num returns
            // 0. Bytes 0x01 0x02 give 258, and four bytes starting with 0x80 give a negative int.
            switch (num)
            {
                case 2:
                    sout = (int)((source[start] & 255) << 8 | (source[start + 1] & 255));
                    break;
                case 4:
                    sout = (int)((source[start] & 255) << 24 | (source[start + 1] & 255) << 16 | (source[start + 2] & 255) << 8 | (source[start + 3] & 255));
                    break;


            }
            return sout;

        }

        /// <summary>
        /// 反转long类型
        /// </summary>
        /// <param name="source">long源数据</param>
        /// <returns></returns>
        public static byte[] GetArrValueFromLong(long source)
        {
            // Reversing the BitConverter bytes gives big-endian order on a little-endian host, so
            // 0x0102030405060708 becomes 01 02 03 04 05 06 07 08.
            byte[] byRet = BitConverter.GetBytes(source);
            int nLen = byRet.Length;
            byte[] byRev = new byte[nLen];
            for (int i = 0; i < nLen; i++)
            {
                byRev[i] = byRet[nLen - i - 1];
            }

            return byRev;
        }

        /// <summary>
        /// 反转int类型
        /// </summary>
        /// <param name="source">int源数据</param>
        /// <returns></returns>
        public static byte[] GetArrValueFromInt(int source)
        {
            // On a little-endian host, 0x12345678 becomes 12 34 56 78.
            byte[] byRet = BitConverter.GetBytes(source);
            int nLen = byRet.Length;
            byte[] byRev = new byte[nLen];
            for (int i = 0; i < nLen; i++)
            {
                byRev[i] = byRet[nLen - i - 1];
            }
            return byRev;
        }

        /// <summary>
        /// 反转short类型
        /// </summary>
        /// <param name="source">short源数据</param>
        /// <returns></returns>
        public static byte[] GetArrValueFromShort(short source)
        {
            // On a little-endian host, 0x1234 becomes 12 34.
            byte[] byRet = BitConverter.GetBytes(source);
            int nLen = byRet.Length;
            byte[] byRev = new byte[nLen];
            for (int i = 0; i < nLen; i++)
            {
                byRev[i] = byRet[nLen - i - 1];
            }
            return byRev;
        }

        public static string GetStringValueFromArr(byte[] source, int start, int num)
        {
            // num bytes are decoded as ASCII, so bytes above 0x7F come back as '?'.
            // GetArrValueFromString encodes with UTF-8, so non-ASCII text does not survive a round
            // trip through these two helpers.
            byte[] bySrc = new byte[num];
            Array.Copy(source, start, bySrc, 0, num);
            return Encoding.ASCII.GetString(bySrc);
        }

        public static byte[] GetArrValueFromString(string source)
        {
            return Encoding.UTF8.GetBytes(source);
        }

        public static IPAddress GetAddressValueFromArr(byte[] buffer, int start)
        {

            // The copy sits outside the try, so fewer than four bytes after start throws. The four
            // bytes form an IPv4 address, and null is returned only if constructing the IPAddress
            // fails.
            byte[] ipValue = new byte[4];
            Array.Copy(buffer, start, ipValue, 0, 4);
            try
            {


                return new IPAddress(ipValue);
            }
            catch { }
            return null;
        }
        /// <summary>
        /// byte数组转换为字符
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes)
        {
            // Each byte becomes two uppercase hex digits and a space, including after the last, so
            // {0x0A, 0xFF} gives "0A FF "; null gives an empty string.
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                    returnStr += " ";
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 字符串分割
        /// </summary>
        public static string[] GetStringArray(string str)
        {
            // Splits on parentheses, colons, commas, CR and LF and drops empty pieces, so
            // "Ax(1,2)\r\n" gives Ax, 1 and 2.
            return str.Split("():,\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        /// <returns></returns>
        public static int getMyId()
        {
            long tick = DateTime.Now.Ticks;
            // The seed ORs the low and high 32-bit halves of the tick count; Next returns a
            // non-negative int below int.MaxValue.
            Random ran = new Random((int)(tick & 0xffffffffL) | (int)(tick >> 32));
            return ran.Next();
        }

        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        public static string GetLocalIp()
        {
            List<string> ipStr = new List<string>();
            try
            {
                //获取所有网卡
                using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                using (ManagementObjectCollection moc = mc.GetInstances())
                foreach (ManagementObject mo in moc)
                {
                    string serviceName = mo["ServiceName"] as string;
                    // Only IP-enabled adapters whose service name contains none of these
                    // substrings are used, compared in lower case; a null ServiceName throws here
                    // and ends the loop through the catch.
                    if ((bool)mo["IPEnabled"] && !serviceName.ToLower().Contains("vmnetadapter")
                    && !serviceName.ToLower().Contains("ppoe")
                    && !serviceName.ToLower().Contains("bthpan")
                    && !serviceName.ToLower().Contains("tapvpn")
                    && !serviceName.ToLower().Contains("ndisip")
                    && !serviceName.ToLower().Contains("sinforvnic"))
                    {
                        string[] address = mo["IPAddress"] as string[];
                        if (address != null)
                        {
                            foreach (string ip in address)
                            {
                                if (ip != "0.0.0.0")
                                {
                                    ipStr.Add(ip);
                                }
                            }
                        }
                    }
                    // Each management object is disposed once it has been inspected, whether or
                    // not it was used.
                    mo.Dispose();

                }
                // The first collected address wins; if none was found the method returns 0.0.0.0.
                if (ipStr.Count > 0)
                {
                    return ipStr[0];
                }
                else
                {
                    return "0.0.0.0";
                }
            }
            catch
            {
                // After an exception, whatever was collected before the failure is still used, so
                // a partial scan can still yield an address.
                if (ipStr.Count > 0)
                {
                    return ipStr[0];
                }
                else
                {
                    return "0.0.0.0";
                }
            }
        }


    }
}

/*
 * Builds the byte packets a phone sends to the server over UDP. The keep-alive and answer packets
 * share one 512-byte layout and differ only in the sixth byte. That layout is the ASCII header
 * AND, version 1, two type bytes, a 4-byte person id, the nickname and the password each after a
 * 2-byte length, then four IP bytes, with zeros after. The offline packet is just the six header
 * and type bytes.
 */
using System;


using System.Net;
using System.Net.Sockets;
using SolsaVo.Utilities;

namespace SolsaVo
{
    #region 手机端与服务器连接保持数据格式

    /// <summary>
    /// Has no state: every method is static and builds a new array on each call.
    /// </summary>
    public class udpkeepaliveSendProtocol
    {


        #region 手机向服务器发送保活数据

        /// <summary>
        /// 子客户端保活数据：
        /// byte[] DATA.LENGTH--->参读UDP1包格式文档
        /// 手机==>服务器
        /// 参照文档：UDPdata211构成---UDPpackerage2 对应childKeepAliveSend的第2个packera 40字节
        /// </summary>
        /// <param name="phone">手机对象</param>
        /// <returns></returns>
        public static byte[] phoneKeepAliveSend(Person person)
        {
            // Any exception here is caught, such as a null person or field, an IpAddress that does
            // not parse, or fields too long for the buffer. The method then prints a console
            // message and returns null, so callers must check for null.
            try
            {
                byte[] arrMsgSend = new byte[512];
                //头1
                arrMsgSend[0] = (byte)'A';
                arrMsgSend[1] = (byte)'N';
                arrMsgSend[2] = (byte)'D';
                //版本
                arrMsgSend[3] = 0x01;
                //类型
                arrMsgSend[4] = 0x50;//20002
                arrMsgSend[5] = 0x01;//20001
                //ID
                Array.Copy(StringUtil.GetArrValueFromInt(person.PersonId), 0, arrMsgSend, 6, 4);
                //昵称
                byte[] arrPersonNickeName = StringUtil.GetArrValueFromString(person.PersonNickeName);

                int nPersonNickeName = arrPersonNickeName.Length;
                // The nickname's byte count goes in a 2-byte prefix at offset 10 and its bytes
                // follow from offset 12, so every later offset moves with this length.
                Array.Copy(StringUtil.GetArrValueFromShort((short)nPersonNickeName), 0, arrMsgSend, 10, 2);
                Array.Copy(arrPersonNickeName, 0, arrMsgSend, 12, nPersonNickeName);


                byte[] arrPassword = StringUtil.GetArrValueFromString(person.Password);
                int nPassword = arrPassword.Length;

                // Example: with a 5-byte nickname and a 6-byte password, the password length sits
                // at bytes 17–18, the password at 19–24 and the IP at 25–28.
                Array.Copy(StringUtil.GetArrValueFromShort((short)nPassword), 0, arrMsgSend, 12 + nPersonNickeName, 2);
                Array.Copy(arrPassword, 0, arrMsgSend, 14 + nPersonNickeName, nPassword);


                //IP
                Array.Copy(IPAddress.Parse(person.IpAddress).GetAddressBytes(), 0, arrMsgSend, 14 + nPersonNickeName + nPassword, 4);


                // Only the first four address bytes are copied, so IpAddress is expected to be
                // IPv4; the array returned is always 512 bytes long, whatever the fields hold.
                return arrMsgSend;
            }
            catch
            {
                Console.WriteLine("phoneKeepAliveSend--exception");
                return null;
            }
        }

        /// <summary>
        /// 回答数据，在第二步，回答看门狗给手机发送数据
        /// 发送2次20次发一次100次发一次
        /// 手机==》服务器
        /// 参照文档：UDPdata211构成---UDPpackerage2 对应respondPhoneInfo的第2个packera 40字节
        /// </summary>
        /// <param name="phone">手机对象</param>
        /// <returns></returns>
        public static byte[] respondPhoneInfo(Person person)
        {
            // Same layout as phoneKeepAliveSend but with no try block, so a bad person or IP
            // throws to the caller instead of giving null.
            byte[] arrMsgSend = new byte[512];
            //头1
            arrMsgSend[0] = (byte)'A';
            arrMsgSend[1] = (byte)'N';
            arrMsgSend[2] = (byte)'D';
            //版本
            arrMsgSend[3] = 0x01;
            //类型
            arrMsgSend[4] = 0x50;//20002
            // Second type byte 0x02 tells this answer apart from keep-alive (0x01) and offline
            // (0x03).
            arrMsgSend[5] = 0x02;//20002
            //ID
            Array.Copy(StringUtil.GetArrValueFromInt(person.PersonId), 0, arrMsgSend, 6, 4);
            //昵称
            byte[] arrPersonNickeName = StringUtil.GetArrValueFromString(person.PersonNickeName);

            int nPersonNickeName = arrPersonNickeName.Length;
            Array.Copy(StringUtil.GetArrValueFromShort((short)nPersonNickeName), 0, arrMsgSend, 10, 2);
            Array.Copy(arrPersonNickeName, 0, arrMsgSend, 12, nPersonNickeName);


            byte[] arrPassword = StringUtil.GetArrValueFromString(person.Password);
            int nPassword = arrPassword.Length;

            Array.Copy(StringUtil.GetArrValueFromShort((short)nPassword), 0, arrMsgSend, 12 + nPersonNickeName, 2);
            Array.Copy(arrPassword, 0, arrMsgSend, 14 + nPersonNickeName, nPassword);


            //IP
            Array.Copy(IPAddress.Parse(person.IpAddress).GetAddressBytes(), 0, arrMsgSend, 14 + nPersonNickeName + nPassword, 4);
            return arrMsgSend;
        }

        /// <summary>
        /// Six bytes only: header, version and type 0x50 0x03; unlike the other two packets, it
        /// carries no person id, nickname, password or IP.
        /// </summary>
        public static byte[] offlinePhone()
        {
            return new byte[] { (byte)'A',(byte)'N',(byte)'D',0x01, 0x50, 0x03 };
        }

        #endregion



    }
    #endregion
}

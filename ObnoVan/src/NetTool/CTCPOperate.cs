/*
 * Wraps AsyncTcpClient, connecting on port 5761, in a read/write interface that buffers received
 * bytes. TcpCallBack, called by the client as data arrives, appends it to a list under a lock.
 * WriteTcp clears that buffer before sending, so later reads see only bytes received after the
 * latest write. GetTcpBUFL reports how many bytes are buffered, and ReadTcp takes them from the
 * front.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ObnoVan.NetTool
{
    public class CTCPOperate
    {
        /// <summary>
        /// Count of buffered bytes, changed together with m_byReceiveDataList under the same lock.
        /// </summary>
        private int m_nReceiveLength { get; set; }

        private List<byte> m_byReceiveDataList { get; set; }

        private AsyncTcpClient m_cAsyTcp;

        public SoldeTia.MainDevice.MainType deviceType
        {
            get
            {
                return m_cAsyTcp.deviceType;
            }
            set
            {
                m_cAsyTcp.deviceType = value;
            }
        }

        public CTCPOperate()
        {
            m_byReceiveDataList = new List<byte>();
            m_nReceiveLength = 0;
            TCPReceiveCallBackDelegate callBack = new TCPReceiveCallBackDelegate(TcpCallBack);
            m_cAsyTcp = new AsyncTcpClient(callBack);
        }

        public bool OpenTcp(string strIp, SoldeTia.MainDevice.MainType deviceType)
        {
            return m_cAsyTcp.ConnectDevice(strIp, 5761, deviceType);
        }

        public bool CloseTcp()
        {
            return m_cAsyTcp.Close();
        }

        public void TcpCallBack(byte[] data, string strip)
        {
            lock (m_byReceiveDataList)
            {
                m_byReceiveDataList.AddRange(data);
                m_nReceiveLength += data.Length;
            }
        }

        public bool WriteTcp(byte[] data, int nLength)
        {
            try
            {
                lock (m_byReceiveDataList)
                {
                    // Clearing before the send drops bytes left over from earlier replies.
                    m_nReceiveLength = 0;
                    m_byReceiveDataList.Clear();
                }
                return m_cAsyTcp.SendMsg(data);
            }
            catch
            {
                return false;
            }
        }

        public bool ReadTcp(byte[] data, int nLen)
        {
            try
            {
                lock (m_byReceiveDataList)
                {
                    // A request for more bytes than are buffered returns false and leaves the
                    // buffer untouched; with 10 bytes buffered, ReadTcp(data, 4) copies the first
                    // 4 and leaves 6.
                    if (nLen > m_nReceiveLength)
                        return false;
                    Array.Copy(m_byReceiveDataList.ToArray(), data, nLen);
                    m_byReceiveDataList.RemoveRange(0, nLen);
                    m_nReceiveLength -= nLen;
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public int GetTcpBUFL()
        {
            return m_nReceiveLength;
        }

    }
}

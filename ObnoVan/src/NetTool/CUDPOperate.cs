/*
 * Offers the same buffered read/write interface as CTCPOperate, but over UDP on port 8080. Sending
 * goes through SyncUdpClient, while replies arrive through the MessageArrived event of the shared
 * UDP server from CUtilities. OpenTcp subscribes the handler, CloseTcp unsubscribes it, and
 * WriteTcp clears the buffer before each send.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObnoVan.NetTool
{
    public class CUDPOperate
    {
        private int m_nReceiveLength { get; set; }

        private List<byte> m_byReceiveDataList { get; set; }

        private SyncUdpClient m_cAsyUdp;

        public CUDPOperate()
        {
            m_byReceiveDataList = new List<byte>();
            m_nReceiveLength = 0;
            UDPReceiveCallBackDelegate UdpCallBack = null;
            m_cAsyUdp = new SyncUdpClient(UdpCallBack);
            // The handler is created once and stored so that the same delegate instance can later
            // be removed from the event.
            handler = new Interaction.InteractionUdpSever.MessageHandler(TcpCallBack);
        }

        Interaction.InteractionUdpSever.MessageHandler handler;

        public bool OpenTcp(string strIp)
        {
            // Removing before adding keeps a single subscription when OpenTcp is called
            // repeatedly; a failed connect removes it again.
            Utilities.CUtilities.GetInstanceUdpServer().MessageArrived -= handler;
            Utilities.CUtilities.GetInstanceUdpServer().MessageArrived += handler;
            bool bConnected = m_cAsyUdp.ConnectDevice(strIp, 8080);
            if (!bConnected)
                Utilities.CUtilities.GetInstanceUdpServer().MessageArrived -= handler;
            return bConnected;
        }

        public bool CloseTcp()
        {
            Utilities.CUtilities.GetInstanceUdpServer().MessageArrived -= handler;
            return m_cAsyUdp.Close();
        }

        private void TcpCallBack(byte[] data, string strip)
        {
            // Messages over 500 bytes are dropped without being buffered.
            if (data.Length > 500)
                return;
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
                    m_nReceiveLength = 0;
                    m_byReceiveDataList.Clear();
                }
                return m_cAsyUdp.SendMsg(data);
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
                    // A request for more bytes than are buffered returns false and removes
                    // nothing.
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

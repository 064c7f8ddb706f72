using System;
using System.Net.Sockets;
using SoldeTia.MainDevice;

namespace ObnoVan.NetTool
{
    /// <summary>
    /// TCP客户端：连接设备，发送数据，异步接收后回调
    /// </summary>
    public class AsyncTcpClient
    {
        private const int m_nConnectTimeOut = 3000;   //连接超时(ms)
        private TCPReceiveCallBackDelegate m_callBack;
        private TcpClient m_cTcpClient;
        private NetworkStream m_stream;
        private string m_strIp;
        private byte[] m_byBuffer = new byte[4096];

        public MainType deviceType { get; set; }

        public AsyncTcpClient(TCPReceiveCallBackDelegate callBack)
        {
            m_callBack = callBack;
        }

        public bool ConnectDevice(string strIp, int nPort, MainType type)
        {
            try
            {
                deviceType = type;
                m_strIp = strIp;
                m_cTcpClient = new TcpClient();
                IAsyncResult ar = m_cTcpClient.BeginConnect(strIp, nPort, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(m_nConnectTimeOut))
                {
                    Close();
                    return false;
                }
                m_cTcpClient.EndConnect(ar);
                m_stream = m_cTcpClient.GetStream();
                m_stream.BeginRead(m_byBuffer, 0, m_byBuffer.Length, new AsyncCallback(ReceiveCallback), m_stream);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("AsyncTcpClient: ConnectDevice-->Exception:" + e.Message);
                Close();
                return false;
            }
        }

        private void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                NetworkStream stream = (NetworkStream)iar.AsyncState;
                int nLen = stream.EndRead(iar);
                if (nLen <= 0) return;   //对端已关闭
                byte[] byData = new byte[nLen];
                Array.Copy(m_byBuffer, byData, nLen);
                if (m_callBack != null) m_callBack(byData, m_strIp);
                stream.BeginRead(m_byBuffer, 0, m_byBuffer.Length, new AsyncCallback(ReceiveCallback), stream);
            }
            catch (Exception e)
            {
                if (m_stream != null) Console.WriteLine("AsyncTcpClient: ReceiveCallback-->Exception:" + e.Message);
            }
        }

        public bool SendMsg(byte[] data)
        {
            try
            {
                m_stream.Write(data, 0, data.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Close()
        {
            try
            {
                if (m_stream != null) m_stream.Close();
                if (m_cTcpClient != null) m_cTcpClient.Close();
                m_stream = null;
                m_cTcpClient = null;
                return true;
            }
            catch
            {
                Console.WriteLine("AsyncTcpClient: Close-->Exception!");
                return false;
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;

namespace ObnoVan.Interaction
{
    class CInteractionRespondNet
    {
        Socket m_socketSend;
        IPEndPoint endpoint;
        public CInteractionRespondNet()
        {
            endpoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 60001);  //用户接受命令的端口

            IPEndPoint localIPEP = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 10000);  //口令软件的端口

            //实例发送口令
            m_socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                // The 5 ms send timeout keeps a blocked send from stalling the caller. If binding
                // fails, for example because port 10000 is taken, the socket is closed and the
                // exception rethrown, so no instance is left holding an unbound socket.
                m_socketSend.SendTimeout = 5;
                m_socketSend.Bind(localIPEP);
            }
            catch
            {
                m_socketSend.Close();
                throw;
            }
        }

        public void SendData(byte[] data)
        {
            try
            {
                // The lock makes concurrent callers send one at a time. Send failures are only
                // logged, so the caller cannot tell that a datagram was lost.
                lock (m_socketSend)
                {
                    m_socketSend.SendTo(data, SocketFlags.None, endpoint);
                }
            }
            catch
            {
                Console.WriteLine("SendData!");
            }
        }

        public void Close()
        {
            Console.WriteLine(" CMainClient-->  Close!");
            // Exceptions from closing are swallowed, so calling Close on a socket that is already
            // closed does not throw.
            try
            {
                m_socketSend.Close();
            }
            catch
            {
            }
        }
    }
}

/*
 * Broadcasts one UDP payload a set number of times on a background thread that each constructor
 * starts at once. The payload is the bytes passed in, or a keepalive built from a Person when none
 * are given. SendMsg and SendCallback share a ManualResetEvent: the loop resets it, starts an
 * asynchronous send and blocks until the callback sets it, then sleeps the delay before the next
 * round. StopAsynchronousSocket clears the run flag and sets the event, which releases a waiting
 * loop.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SolsaVo;
using System.IO.Ports;

namespace ObnoVan.NetTool
{
    //该类为udp协议专用类
    internal class StateObject
    {
        //表示socket处理的客户端的套接口
        public Socket workSocket = null;


        //存储来自客户端的异步数据的接受缓存区大小-1M bytes
        public const int BufferSize = 1048576;

        //存储来自远程客户端数据的缓冲区
        public byte[] buffer = new byte[BufferSize];

        public StringBuilder sb = new StringBuilder();
    }

    public class AsyncUdpClient
    {
        public static bool messageSent = false;
        private int remotePort = Utilities.CConstant.m_nUdpPort;
        IPEndPoint remoteEP;
        UdpClient udpSend;
        UdpState udpSendState;
        /// <summary>
        /// Sends made so far; after each send it is compared with udpSendState.counter to decide
        /// whether the loop ends.
        /// </summary>
        int counter = 0;
        Person person = new Person();
        ManualResetEvent sendDone = new ManualResetEvent(false);
        bool m_bStart;

        /// <summary>
        /// Read on every pass of the loop, so SetDelayTime changes the pause after the next send.
        /// </summary>
        int m_nDelayTime = 6000;//6s
        /// <summary>
        /// Left empty, this makes SendMsg send a keepalive instead of caller data.
        /// </summary>
        byte[] sendData = new byte[0];

        public AsyncUdpClient()
        {
            remoteEP = new IPEndPoint(IPAddress.Parse(Utilities.CConstant.m_strBroadcastIP), remotePort);
            udpSend = new UdpClient();
            udpSendState = new UdpState();
            udpSendState.ipEndPoint = remoteEP;
            udpSendState.udpClient = udpSend;
            // The default run sends twice: the check after the second send sees 2 >= 2.
            udpSendState.counter = 2;
            m_bStart = true;
            Thread threadSend = new Thread(SendMsg);
            threadSend.IsBackground = true;
            threadSend.Start();
        }
        public AsyncUdpClient(byte[] TxData, int count)
        {
            sendData = TxData;
            remoteEP = new IPEndPoint(IPAddress.Parse(Utilities.CConstant.m_strBroadcastIP), remotePort);
            udpSend = new UdpClient();
            udpSendState = new UdpState();
            udpSendState.ipEndPoint = remoteEP;
            udpSendState.udpClient = udpSend;
            // count is the number of sends, and the check comes after sending, so a count of 0 or
            // 1 still sends once. With count 3 and the 6000 ms delay the thread runs about 18 s,
            // because it also sleeps after the last send.
            udpSendState.counter = count;
            m_bStart = true;
            Thread threadSend = new Thread(SendMsg);
            threadSend.IsBackground = true;
            threadSend.Start();
        }
        public void SendMsg()
        {
            // Connecting fixes the broadcast endpoint as the default destination, so BeginSend
            // needs no address.
            udpSend.Connect(remoteEP);
            byte[] sendbytes;
            if (sendData.Length == 0)
                sendbytes = udpkeepaliveSendProtocol.phoneKeepAliveSend(person);
            else
                sendbytes = sendData;
            // If the built payload is null, the thread ends without sending anything.
            if (sendbytes == null)
                return;
            while (true == m_bStart)
            {
                counter++;
                lock (this)
                {
                    sendDone.Reset();
                    udpSend.BeginSend(sendbytes, sendbytes.Length, new AsyncCallback(SendCallback), udpSendState);
                    // Blocks until SendCallback sets the event, so only one send is in flight at a
                    // time.
                    sendDone.WaitOne();
                    Thread.Sleep(m_nDelayTime);
                    if (counter >= udpSendState.counter)
                    {
                        m_bStart = false;
                    }
                }
            }
        }

        public void SetDelayTime(int time)
        {
            m_nDelayTime = time;
        }

        public void SendCallback(IAsyncResult iar)
        {
            try
            {
                UdpState udpState = (UdpState)iar.AsyncState;
                udpState.udpClient.EndSend(iar);
                if (iar.IsCompleted)
                {
                    sendDone.Set();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("UdpClient: ReceiveCallback-->Exception:" + e.Message);
                // The event is set on failure too, so SendMsg is not left waiting and goes on to
                // its next round.
                sendDone.Set();
            }
        }
        public void StopAsynchronousSocket()
        {
            try
            {
                // The loop checks this flag only at its top, so it stops after its current sleep
                // ends.
                m_bStart = false;
                sendDone.Set();
                udpSend.Close();
            }
            catch
            {
                Console.WriteLine("StopAsynchronousSocket-->Exception!");
                return;
            }
        }
    }

    public class UdpState
    {
        public UdpClient udpClient;

        public IPEndPoint ipEndPoint;

        public const int BufferSize = 1024;

        public byte[] buffer = new byte[BufferSize];
        public int counter = 0;
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObnoVan.NetTool;

namespace ObnoVan.Interaction
{
    public class InteractionUdpSever
    {
        public delegate void MessageHandler(Byte[] data, string remoteIp);
        public event MessageHandler MessageArrived;

        /// <summary>
        /// 本机Ip地址
        /// </summary>
        public System.Net.IPAddress MyIPAddress { get; set; }  
           
        //同步异步接收
        IPEndPoint ipEndPoint;
        UdpClient udpReceive;
        const int m_nPort = 5760;
        UdpState udpReceiveState;
        ManualResetEvent receiveDone = new ManualResetEvent(false);
        bool m_bRun = false;
        public Socket m_cReceiveUdpClient;

        public InteractionUdpSever()
        {
            MyIPAddress = NetTool.NetUtilites.LocalIP();
            ipEndPoint = new IPEndPoint(IPAddress.Any, m_nPort);  //任意ip监听
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public bool StartListen()
        {
            if (m_bRun)
                return false;
            m_bRun = true;
            Thread recvThread = new Thread(ReceiveMsg);
            recvThread.IsBackground = true;
            recvThread.Start();
            return true;
        }
        /// <summary>
        /// 同步接收消息
        /// </summary>
        private void ReceiveData()
        {
            string remoteIp = "";
            try
            {
                byte[] buffer = new Byte[2048];
                IPEndPoint localIpep = new IPEndPoint(IPAddress.Any, m_nPort); //本机IP和监听端口号
                m_cReceiveUdpClient = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                m_cReceiveUdpClient.ReceiveTimeout = 10;
                m_cReceiveUdpClient.Bind(localIpep);
                Console.WriteLine("This is a Server, host name is {0}", Dns.GetHostName());
                Console.WriteLine("Waiting for a client");

                EndPoint tempRemoteEP = new IPEndPoint(IPAddress.Any, 0);

                while (m_bRun)
                {
                    try
                    {
                        int rByte = m_cReceiveUdpClient.ReceiveFrom(buffer, ref tempRemoteEP);

                        Byte[] receiveBytes = new Byte[rByte];
                        Array.Copy(buffer, receiveBytes, rByte);
                        remoteIp = GetStringArray(tempRemoteEP.ToString())[0];

                        if (!remoteIp.Equals(this.MyIPAddress))
                        {
                            this.MessageArrived(receiveBytes, remoteIp);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Receive Error: {0}", e.ToString());
                    }
                }
            }
            catch (SocketException e)
            {
                Byte[] receiveBytes = new Byte[1024];
                for (int i = 0; i < 5; ++i)
                {
                    receiveBytes[i] = 0x55;
                }
                for (int i = 5; i < 10; ++i)
                {
                    receiveBytes[i] = 0xAA;
                }
                Console.WriteLine("Create Error: {0}", e.ToString());
            }
        }
        /// <summary>
        /// 字符串拆分成数组
        /// </summary>
        public static string[] GetStringArray(string str)
        {
            return str.Split("():,\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// 异步接收信息
        /// </summary>
        public void ReceiveMsg()
        {
            udpReceive = new UdpClient(ipEndPoint);
            udpReceiveState = new UdpState();
            udpReceiveState.udpClient = udpReceive;
            udpReceiveState.ipEndPoint = ipEndPoint;
            while (m_bRun)
            {
                lock (this)
                {      // 使用Lock，保持线程安全
                    receiveDone.Reset();
                    udpReceive.BeginReceive(new AsyncCallback(ReceiveCallback), udpReceiveState);
                    receiveDone.WaitOne(); // 阻塞当前线程这样可以保证不会出现多个线程同时执行接收方法的情况
                }
            }
        }
        /// <summary>
        /// 异步接收回调
        /// </summary>
        /// <param name="iar"></param>
        private void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                UdpState udpReceiveState = iar.AsyncState as UdpState;
                if (iar.IsCompleted)
                {   //如果异步操作完成
                    Byte[] receiveData = udpReceiveState.udpClient.EndReceive(iar, ref udpReceiveState.ipEndPoint);
                    IPAddress remoteIp = udpReceiveState.ipEndPoint.Address;

                    if (!remoteIp.Equals(this.MyIPAddress))
                    {
                        this.MessageArrived(receiveData, remoteIp.ToString());
                    }

                    receiveDone.Set();      // 激活主线程继续执行在ReceiveMsg方法中因为收到WaitOne信号而停止的active 碎片
                    if (receiveData.Length < 500)
                    {
                        string receiveString = NetUtilites.ByteArrayToString(receiveData);
                        Console.WriteLine("Recive data: {0}", receiveString);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("UdpSever: ReceiveCallback-->Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void StopLisen()
        {
            try
            {
                m_bRun = false;
                receiveDone.Set(); 
                udpReceive.Close();
            }
            catch
            {
            }
        }
    }
}

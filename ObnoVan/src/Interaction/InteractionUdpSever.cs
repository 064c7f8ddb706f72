/*
 * Lets several instances listen on UDP port 5760 through one shared static UdpClient. StartListen
 * adds an instance to s_listListening; the first call also creates the client and one background
 * ReceiveMsg thread. That thread passes each datagram to a snapshot of all listening instances,
 * and each instance raises MessageArrived unless the sender is its own address. StopLisen removes
 * the instance and, when the last one leaves, closes the client, which ends the thread. The
 * s_listListening lock guards the list, udpReceive and m_bRun.
 */
using System;
using System.Collections.Generic;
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
        //5760端口只绑定一次：所有实例（互动中继、设备应答、搜索、播放器）共用一个监听，收到的包分给每个在监听的实例
        static UdpClient udpReceive;
        static readonly List<InteractionUdpSever> s_listListening = new List<InteractionUdpSever>();
        const int m_nPort = 5760;
        bool m_bRun = false;
        public Socket m_cReceiveUdpClient;

        public InteractionUdpSever()
        {
            MyIPAddress = NetTool.NetUtilites.LocalIP();
            // StartListen replaces this Any address with CConstant.m_strListenIP before binding.
            ipEndPoint = new IPEndPoint(IPAddress.Any, m_nPort);  //任意ip监听
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public bool StartListen()
        {
            lock (s_listListening)
            {
                // A second StartListen on the same instance returns false without registering it
                // twice.
                if (m_bRun)
                    return false;
                if (udpReceive == null)
                {
                    try
                    {
                        ipEndPoint.Address = IPAddress.Parse(Utilities.CConstant.m_strListenIP);
                        // Only the first listener binds the port and starts the thread. Later
                        // instances share both.
                        udpReceive = new UdpClient(ipEndPoint);
                    }
                    catch (SocketException ex)
                    {
                        Console.WriteLine("UdpSever: StartListen-->Exception:" + ex.Message);
                        return false;
                    }
                    Thread recvThread = new Thread(ReceiveMsg);
                    recvThread.IsBackground = true;
                    recvThread.Start();
                }
                // Registered only after a successful bind, so a failed start leaves the list and
                // the flag unchanged.
                m_bRun = true;
                s_listListening.Add(this);
            }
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
                // With the 10 ms timeout, ReceiveFrom throws every time it waits too long. The
                // inner catch logs this and the loop keeps polling while m_bRun is true.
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
                        // Strips the port from the endpoint text, leaving only the IP string.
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
        /// 接收信息：一个线程收5760端口的包，交给每个在监听的实例
        /// </summary>
        public void ReceiveMsg()
        {
            // The client is captured at start. After StopLisen nulls or replaces udpReceive and
            // closes this client, the failing Receive sees the mismatch and the thread returns.
            UdpClient client = udpReceive;
            while (true)
            {
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, 0);
                Byte[] receiveData;
                try
                {
                    receiveData = client.Receive(ref remoteEP);
                }
                catch (Exception ex)
                {
                    if (client != udpReceive)
                        return;     // 已停止监听
                    Console.WriteLine("UdpSever: ReceiveMsg-->Exception:" + ex.Message);
                    // Other receive errors, while this client is still current, are logged and the
                    // loop continues.
                    continue;
                }
                InteractionUdpSever[] listening;
                lock (s_listListening)
                {
                    // Handlers run on a copy taken under the lock. They may call StartListen or
                    // StopLisen without changing the list being iterated, and without holding the
                    // lock.
                    listening = s_listListening.ToArray();
                }
                foreach (InteractionUdpSever sever in listening)
                {
                    sever.ReceiveCallback(receiveData, remoteEP.Address);
                }
            }
        }
        /// <summary>
        /// 接收回调：处理函数出错不影响监听
        /// </summary>
        private void ReceiveCallback(Byte[] receiveData, IPAddress remoteIp)
        {
            try
            {
                // Datagrams from this machine's own address are dropped. Handler exceptions are
                // caught here, so one listener cannot stop the others or the thread.
                if (!remoteIp.Equals(this.MyIPAddress) && this.MessageArrived != null)
                {
                    this.MessageArrived(receiveData, remoteIp.ToString());
                }

                // Only payloads under 500 bytes are logged as text.
                if (receiveData.Length < 500)
                {
                    string receiveString = NetUtilites.ByteArrayToString(receiveData);
                    Console.WriteLine("Recive data: {0}", receiveString);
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
            lock (s_listListening)
            {
                m_bRun = false;
                s_listListening.Remove(this);
                // The shared client is closed only when no instance is still listening. Setting
                // udpReceive to null first lets the receive thread recognize the shutdown, and
                // lets the next StartListen bind again.
                if (s_listListening.Count == 0 && udpReceive != null)
                {
                    UdpClient client = udpReceive;
                    udpReceive = null;
                    client.Close();
                }
            }
        }
    }
}

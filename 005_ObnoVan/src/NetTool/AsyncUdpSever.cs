using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO.Ports;
using System.Management; // 这个名字空间访问windows管理仪器，对windows操作系统产生管理任务对象。 
using System.Windows;


namespace ObnoVan.NetTool
{
    public class AsyncUdpSever
    {
        private IPEndPoint ipEndPoint;
        private UdpClient udpReceive;
        private const int listenPort = 5760;
        UdpState udpReceiveState;

        UDPReceiveCallBackDelegate UdpCallBack;
        bool m_bStart;
        IPAddress LocalIP;

        ManualResetEvent receiveDone = new ManualResetEvent(false);

        public AsyncUdpSever(object udpcallback)
        {
            LocalIP = NetUtilites.LocalIP();
            UdpCallBack = udpcallback as UDPReceiveCallBackDelegate;
            ipEndPoint = new IPEndPoint(IPAddress.Any, listenPort);
            udpReceive = new UdpClient(ipEndPoint);
            udpReceiveState = new UdpState();
            udpReceiveState.udpClient = udpReceive;
            udpReceiveState.ipEndPoint = ipEndPoint;
            m_bStart = true;
            Thread threadRecv = new Thread(ReceiveMsg);
            threadRecv.IsBackground = true;
            threadRecv.Start();
        }
        //新线程中无限循环接收数据,循环等待,受到数据后继续等待
        public void ReceiveMsg()
        {
            while (true == m_bStart)
            {
                lock (this)
                {
                    receiveDone.Reset();
                    udpReceive.BeginReceive(new AsyncCallback(ReceiveCallback), udpReceiveState);
                    receiveDone.WaitOne();
                }
            }
        }
        //接收数据，然后通知本类执行程序获取数据后执行的回调函数，处理接收到的数据
        private void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                UdpState udpState = iar.AsyncState as UdpState;
                if (iar.IsCompleted)
                {
                    byte[] receiveBytes = udpState.udpClient.EndReceive(iar, ref udpState.ipEndPoint);
                    IPAddress remoteIp = udpState.ipEndPoint.Address;
                    //进行判断是否是本机，只接收其他设备广播的消息
                    if (!remoteIp.Equals(LocalIP))
                        UdpCallBack.Invoke(receiveBytes, remoteIp.ToString());
                    receiveDone.Set();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("UdpSever: ReceiveCallback-->Exception:" + e.Message);
            }
        }
        public void StopAsynchronousSocket()
        {
            try
            {
                m_bStart = false;
                receiveDone.Set();
                udpReceive.Close();
            }
            catch
            {
                Console.WriteLine("StopAsynchronousSocket-->Exception!");
                return;
            }
        }
    }
}

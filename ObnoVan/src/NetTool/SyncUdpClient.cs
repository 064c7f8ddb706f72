/*
 * Sends UDP datagrams to one remote endpoint and turns each asynchronous send into a blocking
 * call. ConnectDevice only builds the endpoints and the send client; SendMsg connects it, starts
 * BeginSend and waits on sendDone, which SendCallback sets. Receiving follows the same pattern:
 * ReceiveMessages starts BeginReceive and waits on receiveDone, and ReceiveCallback passes small
 * packets on and starts the next receive until Close clears m_bStart. Close also sets both events
 * so that a blocked caller is released.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace ObnoVan.NetTool
{
    public class SyncUdpClient
    {
        public static Boolean messageSent;
        private const int listenPort = 8080;    //监听端口
        private const int remotePort = 8080;    //远程端口

        private IPEndPoint localEP;    //创建本地IPEndPoint对象
        private IPEndPoint remoteEP;    //创建远程IPEndPoint对象
        private UdpClient udpReceive;   //Udp接收监听端口客户端
        private UdpClient udpSend;   //Udp发送监听端口客户端

        private SyncUdpState udpSendState;  //udp发送用的状态对象
        private SyncUdpState udpReceiveState;   //udp接收用的状态对象

        private ManualResetEvent sendDone = new ManualResetEvent(false);
        private ManualResetEvent receiveDone = new ManualResetEvent(false);

        int counter;

        private UDPReceiveCallBackDelegate UdpCallBack;

        private bool m_bStart = true;

        /// <summary>
        /// The argument is taken as object; anything other than a UDPReceiveCallBackDelegate,
        /// including null, leaves UdpCallBack null.
        /// </summary>
        public SyncUdpClient(object udpcallback)
        {
            UdpCallBack = udpcallback as UDPReceiveCallBackDelegate;
        }
        public bool ConnectDevice(string strIP, int port)
        {
            try
            {
                localEP = new IPEndPoint(IPAddress.Any, port);
                // IPAddress.Parse throws on a malformed address, which is caught and returned as
                // false.
                remoteEP = new IPEndPoint(IPAddress.Parse(strIP), port);
                udpSend = new UdpClient();
                udpSendState = new SyncUdpState();
                udpSendState.ipEndPoint = remoteEP;
                udpSendState.udpClient = udpSend;
                // The counter restarts at zero for each connection and numbers sends in the log
                // output.
                counter = 0;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SendMsg(byte[] data)
        {
            bool ret = false;
            try
            {
                // Connect sets the default remote host, so BeginSend is called without an
                // endpoint.
                udpSend.Connect(remoteEP);
                byte[] sendBytes = data;    //编码要发送的字符串
                counter++;

                // Locking on this makes sends from different threads run one after another, each
                // waiting for its own callback.
                lock (this)
                {
                    String strInput = NetUtilites.ByteArrayToString(sendBytes);  //HEX格式发送
                    Console.WriteLine("Send data: {0}", strInput);
                    //开始异步发送
                    udpSendState.counter = counter;
                    sendDone.Reset();
                    udpSend.BeginSend(sendBytes, sendBytes.Length, new AsyncCallback(SendCallback), udpSendState);
                    // sendDone is reset just before BeginSend, so WaitOne waits for this
                    // datagram's callback; Close also sets it.
                    sendDone.WaitOne();
                    Thread.Sleep(10);
                }
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        // 数据发送结束
        public void SendCallback(IAsyncResult iar)
        {
            //从IAsyncResule接口获取状态对象
            SyncUdpState usResult = iar.AsyncState as SyncUdpState;
            if (iar.IsCompleted)
            {
                // EndSend returns the number of bytes sent, which is logged with the datagram's
                // counter.
                Console.WriteLine(String.Format("第{0}条数据，发送{1}个字节！", usResult.counter, usResult.udpClient.EndSend(iar)));
                sendDone.Set();
            }
        }

        public void ReceiveMessages()
        {
            try
            {
                lock (this)
                {
                    udpReceive.BeginReceive(new AsyncCallback(ReceiveCallback), udpReceiveState);
                    receiveDone.WaitOne();
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
            }
        }

        public void ReceiveCallback(IAsyncResult iar)
        {
            //从IAsyncResule接口获取状态对象
            SyncUdpState usResult = iar.AsyncState as SyncUdpState;
            if (iar.IsCompleted && m_bStart)
            {
                //结束接收
                Byte[] receiveBytes = usResult.udpClient.EndReceive(iar, ref udpReceiveState.ipEndPoint);
                // Only packets under 512 bytes reach UdpCallBack, together with the trimmed first
                // element GetStringArray returns for the sender endpoint string.
                if (receiveBytes.Length < 512)
                {
                    UdpCallBack(receiveBytes, Utilities.CGlobalFunction.GetStringArray(udpReceiveState.ipEndPoint.ToString())[0].Trim());
                    //处理接收的数据
                    String strInput = NetUtilites.ByteArrayToString(receiveBytes);
                    Console.WriteLine("Received: {0}", strInput);
                }
                receiveDone.Set();
                // The next receive is started from inside the callback, so receiving continues
                // until Close clears m_bStart.
                ReceiveMessages();  //重调数据接收异步函数
            }
        }

        public bool Close()
        {
            try
            {
                // m_bStart is cleared first so that a pending receive callback stops without
                // starting another receive.
                m_bStart = false;
                sendDone.Set();
                receiveDone.Set();
                udpSend.Close();
                if (udpReceive != null)
                    udpReceive.Close();
                return true;
            }
            catch
            {
                Console.WriteLine("StopAsynchronousSocket-->Exception!");
                return false;
            }
        }

    }


    /// <summary>
    /// State handed through AsyncState: the client used to end the operation, its endpoint, and the
    /// send counter used for logging.
    /// </summary>
    public class SyncUdpState
    {
        public UdpClient udpClient;    //定义一个UdpClient对象
        public IPEndPoint ipEndPoint;  //定义一个接收客户端状态的IPEndPoint对象
        public const int BufferSize = 1024;  //定义一个接收数据用的缓冲区
        public byte[] buffer = new byte[BufferSize];  //定义一个接收数据用的字节数组
        public int counter;
    }

}

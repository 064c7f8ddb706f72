/*
 * Passes UDP messages from an InteractionUdpSever listener to a delegate supplied by the caller,
 * starting the listener in the constructor and stopping it on request.
 */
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
        //与互动中继、设备应答共用5760端口的监听（InteractionUdpSever）
        private Interaction.InteractionUdpSever m_cUdpSever;

        UDPReceiveCallBackDelegate UdpCallBack;

        public AsyncUdpSever(object udpcallback)
        {
            // The argument must be a UDPReceiveCallBackDelegate; any other object leaves this
            // field null, because 'as' does not throw.
            UdpCallBack = udpcallback as UDPReceiveCallBackDelegate;
            m_cUdpSever = new Interaction.InteractionUdpSever();
            //本机发出的包由监听滤掉，只接收其他设备的消息
            m_cUdpSever.MessageArrived += (data, ip) => UdpCallBack.Invoke(data, ip);
            m_cUdpSever.StartListen();
        }
        public void StopAsynchronousSocket()
        {
            try
            {
                m_cUdpSever.StopLisen();
            }
            catch
            {
                // A failure while stopping is written to the console and not passed on.
                Console.WriteLine("StopAsynchronousSocket-->Exception!");
                return;
            }
        }
    }
}

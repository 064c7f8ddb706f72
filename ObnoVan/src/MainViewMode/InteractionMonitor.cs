/*
 * Receives UDP packets from display controllers and passes those with the expected four-byte
 * header to a ScreenInteraction, which decodes them. Start creates that ScreenInteraction once,
 * restarts listening on the shared UDP server and attaches the handler. Stop stops listening and
 * detaches the handler. Two more helpers decode status and interaction fields from packets that
 * have the same layout.
 */
using System;
using System.Linq;

namespace ObnoVan.MainViewMode
{
    using SoldeTia.LedConnect;
    using ObnoVan.Interaction;
    using ObnoVan.Utilities;

    public class InteractionMonitor
    {
        private InteractionUdpSever m_cInteractionSever;

        private MainViewModel mainViewModel;

        private ScreenInteraction screenInteraction;

        private InteractionUdpSever.MessageHandler handler;//绑定解析Udp数据

        public InteractionMonitor(MainViewModel ViewModel)
        {
            mainViewModel = ViewModel;
            m_cInteractionSever = CUtilities.GetInstanceUdpServer();
            // One delegate instance is created here and reused for both attaching and detaching,
            // so that removing it matches the earlier subscription.
            handler = new InteractionUdpSever.MessageHandler(AnalyticalInteractive);
        }

        /// <summary>
        /// 解析Udp数据
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="ipAddr"></param>
        private void AnalyticalInteractive(byte[] byData, string ipAddr)
        {
            // Packets that are too short or lack the header are dropped silently.
            // screenInteraction is only set by Start, so packets must not reach this handler
            // before Start has run.
            if (byData == null || byData.Length < 4)
            {
                return;
            }

            //验证头部信息是否正确
            if (byData[0] != 0x55 || byData[1] != 0x55 || byData[2] != 0xfb || byData[3] != 0xaf)
            {
                return;
            }

            // The sender address is passed on as the key that ScreenInteraction uses to find the
            // controller and its buffers.
            screenInteraction.InteractionInBox(ipAddr, byData);
        }

        /// <summary>
        /// 解析Udp数据状态信息
        /// </summary>
        /// <param name="mainIndex">主机序号</param>
        /// <param name="mainPort">主机端口</param>
        /// <param name="byData">udp数据包</param>
        private void StatusData(int _index, int mainPort, byte[] byData)
        {
            //状态信息
            int length = mainViewModel.LedConnectData[_index].MainPortData[mainPort].ListShapes.Count;

            // Each shape's status is an 8-byte block starting at byte 14, so shape i starts at 14
            // + 8i. Every index from 0 to the shape count minus one must be present among the
            // shapes.
            for (int i = 0; i < length; i++)
            {
                int startIndex = 14 + i * 8; //起始Index
                ShapeBase shapeBase = mainViewModel.LedConnectData[_index].MainPortData[mainPort].ListShapes.FirstOrDefault(p => p.Index == i);
                shapeBase.Humidity = (int)byData[startIndex];
                shapeBase.Temperature = (int)byData[startIndex + 1];
                // Power keeps the low two bits of the third status byte and CardException keeps
                // its upper six bits; e.g. 0x0D gives Power 1 and CardException 3.
                shapeBase.Power = (byte)(byData[startIndex + 2] << 6) >> 6;
                shapeBase.CardException = byData[startIndex + 2] >> 2;
                // Ticks are 100 ns each, so dividing by 10000 stores LastTime in milliseconds.
                shapeBase.LastTime = DateTime.Now.Ticks / 10000;
            }
        }

        /// <summary>
        /// 解析Udp数据交互信息
        /// </summary>
        /// <param name="mainIndex">主机序号</param>
        /// <param name="mainPort">主机端口</param>
        /// <param name="byData">udp数据包</param>
        private void InteractionData(int _index, int mainPort, byte[] byData)
        {
            //处理功能图层中交互信息，64个ASCII码 从第0位开始到第63位
            byte[] outputdata = new byte[4096];
            byte flagBytes = byData[12];
            // Byte 12 selects which 8-byte part of each 32-byte slot the packet fills: 0x0B offset
            // 0, 0x0C offset 8, 0x0D offset 16, 0x0E offset 24. For example, with 0x0C the block
            // at byte 22 goes to 40. Any other flag returns without copying.
            switch (flagBytes)
            {
                case 0x0B:
                    for (int i = 14; i < byData.Length; i = i + 8)
                    {
                        Array.Copy(byData, i, outputdata, ((i - 14) / 8) * 32, 8);//前64个交互数据
                    }
                    break;
                case 0x0C:
                    for (int i = 14; i < byData.Length; i = i + 8)
                    {
                        Array.Copy(byData, i, outputdata, ((i - 14) / 8) * 32 + 8, 8);
                    }
                    break;
                case 0x0D:
                    for (int i = 14; i < byData.Length; i = i + 8)
                    {
                        Array.Copy(byData, i, outputdata, ((i - 14) / 8) * 32 + 16, 8);
                    }
                    break;
                case 0x0E:
                    for (int i = 14; i < byData.Length; i = i + 8)
                    {
                        Array.Copy(byData, i, outputdata, ((i - 14) / 8) * 32 + 24, 8);
                    }
                    break;
                default:
                    return;
            }
        }

        //开始获取主机串口数据
        public void Start(object obj)
        {
            if (screenInteraction == null)
            {
                screenInteraction = new ScreenInteraction(mainViewModel, this);
            }

            if (m_cInteractionSever != null)
            {
                m_cInteractionSever.StopLisen();
            }

            m_cInteractionSever.StartListen();
            // Start detaches any earlier subscription before attaching, so the handler runs once
            // per packet even when Start is called again without Stop.
            UnBindUdpServer();
            BindUdpServer();
        }

        public void Stop(object obj)
        {
            if (m_cInteractionSever != null)
            {
                m_cInteractionSever.StopLisen();
                UnBindUdpServer();
            }
        }

        /// <summary>
        /// 绑定解析Udp数据
        /// </summary>
        public void BindUdpServer()
        {
            m_cInteractionSever.MessageArrived += handler;
        }

        /// <summary>
        /// 解除绑定解析Udp数据
        /// </summary>
        public void UnBindUdpServer()
        {
            m_cInteractionSever.MessageArrived -= handler;
        }
    }
}

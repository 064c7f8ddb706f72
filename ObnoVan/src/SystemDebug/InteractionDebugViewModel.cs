/*
 * Collects UDP packets from the selected main unit and assembles them into one 5120-byte buffer
 * per main port, so the last complete frame can be shown as hex text. AnalyticalInteractive
 * filters each packet, and when the packet's frame counter changes it publishes the buffer built
 * so far to StrOprData and m_byLastFrame. It then passes the packet to InteractionData, which
 * scatters 8-byte chunks into 40-byte rows. ReadMainData saves the last shown frame, and
 * SetWriteFile renders a saved file the same way. Play and Stop control the listener.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SoldeTia;
using SoldeTia.SystemDebug;
using SolsaVo;
using ObnoVan.Commands;
using ObnoVan.Interaction;
using ObnoVan.Utilities;

namespace ObnoVan.SystemDebug
{
    public class InteractionDebugViewModel : ViewModelBase
    {
        private string m_strOprData;
        public string StrOprData
        {
            get { return m_strOprData; }
            set
            {
                m_strOprData = value;
                OnPropertyChanged("StrOprData");
            }
        }
        private MainViewModel m_vmMain;
        private InteractionUdpSever m_cInteractionSever;
        /// <summary>
        /// Creates four slots, each a 5120-byte buffer with a frame counter starting at 0. Packets
        /// aren't handled until Play starts the listener.
        /// </summary>
        public InteractionDebugViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_strOprData = "Demo Corp!";
            this.m_cInteractionSever = new InteractionUdpSever();
            this.m_cInteractionSever.MessageArrived += AnalyticalInteractive;

            reciveData = new List<byte[]>();
            flag = new List<byte>();
            for (int i = 0; i < 4; i++)
            {
                reciveData.Add(new byte[5120]);
                flag.Add((byte)(0));
            }

        }

        //数据交互
        private void AnalyticalInteractive(byte[] byData, string ipAddr)
        {
            // Handles packets of at least 14 bytes that start with the fixed four-byte header and
            // come from the address stored as the selected main's SerialPortName. Byte 4 gives the
            // port slot, byte 12 the column and byte 13 the frame counter.
            if (byData == null || byData.Length < 14)
            {
                return;
            }
            if (byData[0] != 0x55 || byData[1] != 0x55 || byData[2] != 0xFB || byData[3] != 0xAF)
            {
                return;
            }
            if (m_vmMain.ListMainInfo[m_vmMain.SelectMainIndex].SerialPortName != ipAddr)
            {
                return;
            }
            int mainPortIndex = (int)byData[4];
            if (mainPortIndex >= flag.Count || mainPortIndex >= reciveData.Count)
            {
                return;
            }
            // A new counter value means the previous frame is finished. That buffer is rendered 40
            // bytes per line (128 lines for 5120 bytes) and kept, and then replaced by a fresh
            // one. The display therefore always shows the frame before the current packet, and
            // because the counters start at 0, a first packet with counter 0 shows nothing.
            if (flag[mainPortIndex] != byData[13])
            {//重新组数据帧计数器
                flag[mainPortIndex] = byData[13];
                string resultInfo = string.Empty;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < reciveData[mainPortIndex].Length; i++)
                {
                    if (i != 0 && i % 40 == 0)
                    {
                        sb.Append("\n");
                    }
                    sb.Append(reciveData[mainPortIndex][i].ToString("X2") + " ");
                }
                resultInfo = sb.ToString();
                StrOprData = resultInfo;
                m_byLastFrame = reciveData[mainPortIndex];
                reciveData[mainPortIndex] = new byte[5120];
            }
            // The current packet always goes into the buffer, which is a new one if a frame was
            // just closed.
            InteractionData(mainPortIndex, byData);
        }


        List<byte[]> reciveData;//组帧之后信息
        List<byte> flag;//数据分包帧计数器
        /// <summary>
        /// Null until the first frame is published.
        /// </summary>
        byte[] m_byLastFrame;//最近显示的一帧

        /// <summary>
        /// 把最近显示的一帧存为文件(.dat)
        /// </summary>
        public bool ReadMainData(string strFileName)
        {
            try
            {
                // Before any frame is published, File.WriteAllBytes gets null and throws, so this
                // method returns false.
                File.WriteAllBytes(strFileName, m_byLastFrame);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 导入数据文件(.dat)并按十六进制显示(每行40字节)
        /// </summary>
        public bool SetWriteFile(string strFileName)
        {
            try
            {
                byte[] byData = File.ReadAllBytes(strFileName);
                // Prints (length + 39) / 40 lines of at most 40 bytes each. For example, 100 bytes
                // give lines of 40, 40 and 20, and an empty file gives "".
                StrOprData = string.Join("\n", Enumerable.Range(0, (byData.Length + 39) / 40)
                    .Select(i => string.Concat(byData.Skip(i * 40).Take(40).Select(b => b.ToString("X2") + " "))));
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region 获取收到命令(保存到相应的内存块当中)

        /// <summary>
        /// 获取收到命令(保存到相应的内存块当中)
        /// </summary>
        /// <param name="byData"></param>
        private void GetData(byte[] byData)
        {
            // Copies the first 30 bytes of the packet to the start of the slot chosen by byte 12.
            if (byData == null || byData.Length < 30)
            {
                return;
            }
            switch (byData[12])
            {
                case 0x0A:
                    Array.Copy(byData, 0, reciveData[0], 0, 30);
                    break;
                case 0x0B:
                    Array.Copy(byData, 0, reciveData[1], 0, 30);
                    break;
                case 0x0C:
                    Array.Copy(byData, 0, reciveData[2], 0, 30);
                    break;
                case 0x0D:
                    Array.Copy(byData, 0, reciveData[3], 0, 30);
                    break;
                case 0x0E:
                    Array.Copy(byData, 0, reciveData[4], 0, 30);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 组帧数据

        /// <summary>
        /// 组帧数据
        /// </summary>
        /// <param name="byData"></param>
        private void InteractionData(int mainPort, byte[] byData)
        {
            // Byte 12 picks the column offset (0, 8, 16, 24 or 32) inside each 40-byte row.
            // Payload chunk k starts at byte 14 + 8k and goes to row k. For example, with type
            // 0x0C, the chunk at byte 30 is chunk 2 and lands at 2 × 40 + 16 = 96. Other types are
            // ignored.
            switch (byData[12])
            {
                case 0x0A:
                    for (int i = 14; HasRoom(byData, reciveData[mainPort], i); i = i + 8)
                    {
                        Array.Copy(byData, i, reciveData[mainPort], (i - 14) / 8 * 40 + 0, 8);
                    }
                    break;
                case 0x0B:
                    for (int i = 14; HasRoom(byData, reciveData[mainPort], i); i = i + 8)
                    {
                        Array.Copy(byData, i, reciveData[mainPort], (i - 14) / 8 * 40 + 8, 8);
                    }
                    break;
                case 0x0C:
                    for (int i = 14; HasRoom(byData, reciveData[mainPort], i); i = i + 8)
                    {
                        Array.Copy(byData, i, reciveData[mainPort], (i - 14) / 8 * 40 + 16, 8);
                    }
                    break;
                case 0x0D:
                    for (int i = 14; HasRoom(byData, reciveData[mainPort], i); i = i + 8)
                    {
                        Array.Copy(byData, i, reciveData[mainPort], (i - 14) / 8 * 40 + 24, 8);
                    }
                    break;
                case 0x0E:
                    for (int i = 14; HasRoom(byData, reciveData[mainPort], i); i = i + 8)
                    {
                        Array.Copy(byData, i, reciveData[mainPort], (i - 14) / 8 * 40 + 32, 8);
                    }
                    break;
                default:
                    break;
            }
        }

        private static bool HasRoom(byte[] byData, byte[] target, int i)
        {
            // Stops at the first chunk that lacks 8 source bytes or whose row would end beyond the
            // target. Any trailing bytes fewer than 8 are dropped, and a 5120-byte buffer holds at
            // most rows 0 to 127.
            return i + 8 <= byData.Length && (i - 14) / 8 * 40 + 40 <= target.Length;
        }
        #endregion
        /// <summary>
        /// Stops the listener and starts it again, so calling Play repeatedly restarts it.
        /// </summary>
        public void Play(object obj)
        {
            if (m_cInteractionSever != null)
            {
                m_cInteractionSever.StopLisen();
            }
            m_cInteractionSever.StartListen();
        }

        public void Stop(object obj)
        {
            if (m_cInteractionSever != null)
            {
                m_cInteractionSever.StopLisen();
            }
        }
        private void reflashUI()
        {
        }
    }
}

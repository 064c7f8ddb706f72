/*
 * Collects four kinds of UDP packets for each controller port into one buffer per port. When the
 * last kind arrives, it runs InteractProcess from Interaction.dll on that buffer and writes the
 * results back to the controller over its serial link. Buffers are keyed by the controller names
 * in ListMainInfo, four per controller, and packet byte 4 chooses the port. Type 10 fills a header
 * and status bytes, types 11 to 13 fill data blocks, and type 14 fills the last block, adds a
 * checksum and starts the send on a background thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ObnoVan.MainViewMode
{
    using SoldeTia.LedConnect;
    using SoldeTia.MainDevice;

    public class ScreenInteraction
    {
        [DllImport("Interaction.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InteractProcess(byte[] indata, byte[] outdata);

        private MainViewModel mainViewModel;
        private Dictionary<string, List<byte[]>> Dict;
        private byte[] outPutData;

        private CGaldefenSystem galdefen;

        private readonly object sendLock = new object();

        private InteractionMonitor monitor;

        private BackgroundWorker sendWorker;

        private int mainPort;
        private MainType mainType;
        private string serialPorName;
        private int length;
        public ScreenInteraction(MainViewModel mainViewModel, InteractionMonitor monitor)
        {
            // Keys are the controller names in ListMainInfo; a controller added or loaded later
            // gets its buffers with its first packet (InteractionInBox).
            Dict = new Dictionary<string, List<byte[]>>();
            this.mainViewModel = mainViewModel;
            // Receives InteractProcess output; SendData reads 32-byte blocks from it starting at
            // byte 8.
            outPutData = new byte[4105];
            this.monitor = monitor;

            sendWorker = new BackgroundWorker();
            sendWorker.WorkerReportsProgress = true;
            sendWorker.WorkerSupportsCancellation = true;
            sendWorker.DoWork += new DoWorkEventHandler(bwSend_DoWork);
        }

        public void InteractionInBox(string serialPorName, byte[] byData)
        {
            if (byData == null || byData.Length < 14)
            {
                return;
            }
            MainInfomationModel mainInfo = mainViewModel.ListMainInfo.FirstOrDefault(p => p.SerialPortName == serialPorName);
            if (mainInfo == null || serialPorName == null)
            {
                return;
            }
            if (!Dict.ContainsKey(serialPorName))
            {
                List<byte[]> list = new List<byte[]>();
                // Each controller has four buffers, so only port values 0 to 3 pass the checks
                // below.
                list.Add(new byte[4393]);
                list.Add(new byte[4393]);
                list.Add(new byte[4393]);
                list.Add(new byte[4393]);
                Dict.Add(serialPorName, list);
            }
            int mainIndex = mainViewModel.ListMainInfo.IndexOf(mainInfo);
            int port = byData[4]; //主机端口号，
            // The port must also exist in the controller's port list in LedConnectData.
            if (mainIndex < 0 || mainIndex >= mainViewModel.LedConnectData.Count()
                || port >= Dict[serialPorName].Count
                || port >= mainViewModel.LedConnectData[mainIndex].MainPortData.Count())
            {
                return;
            }
            int shapeCount = mainViewModel.LedConnectData[mainIndex].MainPortData[port].ListShapes.Count;
            byte Type = byData[12];
            // Type 10 reads three bytes per shape and the other types copy eight. For example,
            // with 3 shapes a type 11 packet needs 14 + 16 + 8 = 38 bytes, and the buffer needs
            // 2*34 + 42 = 110 bytes, which is the end of the last shape's type 14 block.
            int needed = (Type == 10) ? 3 : 8;
            if (shapeCount > 0 && (byData.Length < 14 + (shapeCount - 1) * 8 + needed
                || Dict[serialPorName][port].Length < (shapeCount - 1) * 34 + 42))
            {
                return;
            }

            // The fields shared with SendData are set only by the send thread, under sendLock.
            int mainPort = port;
            MainType mainType = mainInfo.MainType;
            int length = shapeCount;

            switch (Type)
            {
                case 10: //第一组状态
                    StatuData(serialPorName, byData, mainIndex, length);
                    break;
                case 11: //第二组状态
                    for (int i = 0; i < length; i++)
                    {
                        // Each shape has a 34-byte record in the buffer. Types 11 to 14 write its
                        // 8-byte blocks at offsets 10, 18, 26 and 34; e.g. shape 1 of a type 12
                        // packet lands at bytes 52 to 59.
                        int StartScreen = 14 + (i * 8);
                        Array.Copy(byData, StartScreen, Dict[serialPorName][mainPort], (i) * 34 + 10, 8);
                    }
                    break;
                case 12:
                    for (int i = 0; i < length; i++)
                    {
                        int StartScreen = 14 + (i * 8);
                        Array.Copy(byData, StartScreen, Dict[serialPorName][mainPort], (i) * 34 + 18, 8);
                    }
                    break;
                case 13:
                    for (int i = 0; i < length; i++)
                    {
                        int StartScreen = 14 + (i * 8);
                        Array.Copy(byData, StartScreen, Dict[serialPorName][mainPort], (i) * 34 + 26, 8);
                    }
                    break;
                case 14:
                    for (int i = 0; i < length; i++)
                    {
                        int StartScreen = 14 + (i * 8);
                        Array.Copy(byData, StartScreen, Dict[serialPorName][mainPort], (i) * 34 + 34, 8);
                    }
                    // Once the buffer is complete, it gets its checksum, InteractProcess writes
                    // into a new output buffer, and a new background thread sends the result, so this
                    // handler returns without waiting for the serial writes.
                    SetSum(Dict[serialPorName][mainPort]);
                    byte[] result = new byte[outPutData.Length];
                    ScreenInteraction.InteractProcess(Dict[serialPorName][mainPort], result);
                    Thread thread = new Thread(() =>
                    {
                        lock (sendLock)
                        {
                            this.serialPorName = serialPorName;
                            this.mainPort = mainPort;
                            this.mainType = mainType;
                            this.length = length;
                            outPutData = result;
                            SendData();
                        }
                    });
                    thread.IsBackground = true;
                    thread.Start();
                    break;
                default:
                    break;
            }
        }

        //处理状态数据
        private void StatuData(string serialPorName, byte[] byData, int _index, int length)
        {
            int mainPort = byData[4]; //主机端口号，
            // The key here is the sender address handed in by InteractionMonitor. It must split on
            // '.' into four parts that each parse as a byte, or byte.Parse throws.
            string[] ips = serialPorName.Split('.');
            // Bytes 0 to 2 are fixed marker bytes, byte 3 is the port and bytes 4 to 7 are the
            // four address parts.
            Dict[serialPorName][mainPort][0] = 0x55;
            Dict[serialPorName][mainPort][1] = 0x66;
            Dict[serialPorName][mainPort][2] = 0xca;
            Dict[serialPorName][mainPort][3] = (byte)mainPort;
            Dict[serialPorName][mainPort][4] = byte.Parse(ips[0]);
            Dict[serialPorName][mainPort][5] = byte.Parse(ips[1]);
            Dict[serialPorName][mainPort][6] = byte.Parse(ips[2]);
            Dict[serialPorName][mainPort][7] = byte.Parse(ips[3]);
            
            //状态信息
            for (int i = 0; i < length; i++)
            {
                int startIndex = 14 + i * 8; //起始Index
                ShapeBase shapeBase = mainViewModel.LedConnectData[_index].MainPortData[mainPort].ListShapes.FirstOrDefault(p => p.Index == i);
                shapeBase.Humidity = (int)byData[startIndex];
                shapeBase.Temperature = (int)byData[startIndex + 1];
                shapeBase.Power = (byte)(byData[startIndex + 2] << 6) >> 6;
                shapeBase.CardException = byData[startIndex + 2] >> 2;
                shapeBase.LastTime = DateTime.Now.Ticks / 10000;
                // Only the first two status bytes of each shape are copied, to offset 8 + 34i,
                // just before that shape's first data block at 10 + 34i.
                Array.Copy(byData, startIndex, Dict[serialPorName][mainPort], 8 + i * 34, 2);
            }
        }

        /// <summary>
        /// Adds bytes 8 through length-33 into a byte that wraps modulo 256 and stores the result
        /// at length-32. For a 4393-byte buffer, that sums bytes 8 to 4360 into byte 4361; on
        /// little-endian hosts by[0] is that sum.
        /// </summary>
        private void SetSum(byte[] checkData)
        {
            byte sum = 0;
            int length = checkData.Length;
            for (int i = 8; i < length - 32; i++)
            {
                sum += checkData[i];
            }
            byte[] by = BitConverter.GetBytes((short)sum);
            checkData[length - 32] = by[0];
        }

        /// <summary>
        /// Shape i has a 32-byte block at 8 + 32i of outPutData. A zero byte sum means the block is
        /// all zero and it is skipped; every other block is written with the serial link opened and
        /// closed around that single write.
        /// </summary>
        private void SendData()
        {
            galdefen = new CGaldefenSystem();

            for (int i = 0; i < length; i++)
            {
                int startIndex = 8 + i * 32;
                int SumInt = 0;
                for (int j = 0; j < 32; j++)
                {
                    SumInt += (int)outPutData[startIndex + j];
                }
                if (SumInt != 0)
                {
                    //长度是代码中添加。
                    if (galdefen.OpenSerial(serialPorName, mainType))
                    {
                        galdefen.WriteScanMemoryEx(0, mainPort, i, 0, 2, 1024, false, GetScanData(startIndex, SumInt), 256, null);
                    }
                    galdefen.CloseSerial();
                }
            }

        }

        /// <summary>
        /// Builds a 256-byte frame from four fixed bytes, the 32-byte block at offsets 4 to 35, and
        /// at offset 36 the low byte of the sum of those 36 bytes; the rest stays zero. The caller
        /// passes in the block's sum, so only the fixed bytes are added here.
        /// </summary>
        private byte[] GetScanData(int _index, int sum)
        {
            byte[] buff = new byte[256];
            buff[0] = 0xd3;
            sum += 0xd3;
            buff[1] = 0xc5;
            sum += 0xc5;
            buff[2] = 0xbe;
            sum += 0xbe;
            buff[3] = 0xa0;
            sum += 0xa0;
            Array.Copy(outPutData, _index, buff, 4, 32);
            byte[] sumByte = BitConverter.GetBytes(sum);
            buff[36] = sumByte[0];
            return buff;
        }

        /// <summary>
        /// Detaches the monitor's UDP handler for the duration of the send, so no packets are
        /// processed while it runs, and reattaches it afterwards.
        /// </summary>
        private void bwSend_DoWork(object sender, DoWorkEventArgs args)
        {
            monitor.UnBindUdpServer();
            SendData();
            monitor.BindUdpServer();
        }
    }
}

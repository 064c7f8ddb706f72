// The interactive screen (005 Interaction, MainViewMode): the relay on UDP 5760 with the Interaction.dll
// stand-in, the one shared 5760 listener, the interaction and sensor settings on the cards, the player.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.Interaction;
using ObnoVan.NetTool;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;
using SoldeTia.Interaction;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.Interaction
{
    // "Device": a new MainViewModel resets the global CConstant.m_isNetwork.
    [Collection("Device")]
    public class InteractionTests : IDisposable
    {
        /// <summary>
        /// The stub, the view model and m_sender all use this address, so frames sent from m_sender
        /// carry the controller's own source IP, which the relay expects of a known sender.
        /// </summary>
        private const string Address = "127.0.0.12";
        private readonly CDeviceStub m_stub = Devices.Stub(Address);
        private readonly MainViewModel m_main = Devices.Main(Address);
        /// <summary>
        /// Port 0 lets the system pick any free local port; only the source IP of the datagrams
        /// matters to the tests.
        /// </summary>
        private readonly UdpClient m_sender = new UdpClient(new IPEndPoint(IPAddress.Parse(Address), 0));

        /// <summary>
        /// Taken before the constructor overwrites the global, so that Dispose can put the
        /// process-wide value back for later tests.
        /// </summary>
        private readonly string m_strListenIP = CConstant.m_strListenIP;

        public InteractionTests()
        {
            CConstant.m_strListenIP = "127.0.0.1";      // the 5760 listener on loopback
        }

        /// <summary>
        /// Clean-up runs after every test: the shared socket and stub are released, the Messenger
        /// recipients registered by the sensor and player tests are dropped, and the global listen
        /// IP is restored.
        /// </summary>
        public void Dispose()
        {
            m_sender.Close();
            m_stub.Dispose();
            Messenger.Default.Unregister(this);
            CConstant.m_strListenIP = m_strListenIP;
        }

        /// <summary>55 55 FB AF, main port at 4, type at 12, 8-byte blocks from 14.</summary>
        private static byte[] Frame(int nPort, int nType, params byte[][] blocks)
        {
            // Frame(1, 10, a, b) gives 14 + 2 * 8 = 30 bytes: header at 0-3, port 1 at byte 4,
            // type 10 at byte 12, a at 14, b at 22; bytes 5-11 and 13 stay zero unless the caller
            // sets them, as the player test does for bytes 7 and 9.
            byte[] frame = new byte[14 + 8 * blocks.Length];
            new byte[] { 0x55, 0x55, 0xFB, 0xAF, (byte)nPort }.CopyTo(frame, 0);
            frame[12] = (byte)nType;
            for (int i = 0; i < blocks.Length; i++) blocks[i].CopyTo(frame, 14 + 8 * i);
            return frame;
        }

        /// <summary>
        /// Pads the given bytes with zeros to eight, so Block() is an all-zero block; more than
        /// eight bytes would make CopyTo throw.
        /// </summary>
        private static byte[] Block(params byte[] by)
        {
            byte[] block = new byte[8];
            by.CopyTo(block, 0);
            return block;
        }

        private void Send(UdpClient sender, byte[] data)
        {
            // Every datagram goes to loopback port 5760, where the constructor has put the shared
            // listener.
            sender.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, 5760));
        }

        [Fact]
        public void RelayTakesEachFrameTypeToTheCabinetsAndWritesTheResultToTheScanCard()
        {
            // One shape list per main port of the first connection; index 1 is the port that
            // frames with port byte 1 address.
            ObservableCollection<ShapeBase>[] ports = m_main.LedConnectData[0].MainPortData.Select(p => p.ListShapes).ToArray();
            ports[1].Add(new ShapeBase { Index = 0 });
            ports[1].Add(new ShapeBase { Index = 1 });
            ports[2].Add(new ShapeBase { Index = 5 });     // numbering gap: its status frame throws in the handler
            // Four blocks, one for each touch type 11-14; block t holds t * 16 + k, so type 11
            // gives 0xB0..0xB7 and every type's bytes differ in the card read-back.
            byte[][] touch = Enumerable.Range(11, 4).Select(t => Block(Enumerable.Range(0, 8).Select(k => (byte)(t * 16 + k)).ToArray())).ToArray();
            byte[] read = new byte[256];
            // Starts the shared 5760 listener; the finally below stops it even when an assertion
            // fails, so the next test can bind again.
            m_main.StartInteraction();
            try
            {
                // Sent once before the loop: the handler throws on it, and the later assertions
                // show that frames arriving after the fault are still handled.
                Send(m_sender, Frame(2, 10, Block(1, 1, 1)));
                using (UdpClient stranger = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.13"), 0)))
                {
                    // The outer wait resends the whole batch about every 500 ms for up to 5 s, as
                    // the listener starts asynchronously and UDP may drop datagrams; the inner
                    // wait ends when the card's first byte becomes 0xD3.
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        // Status frame: each block is humidity, temperature, then a byte that the
                        // final assertion splits as 0x0D into Power 1 and CardException 3 and 0x02
                        // into 2 and 0.
                        Send(m_sender, Frame(1, 10, Block(40, 45, 0x0D), Block(50, 30, 0x02)));
                        // dropped: no header, unknown sender, no such port, too short for two cabinets
                        byte[] bad = Frame(1, 10, Block(99, 99, 99), Block(99, 99, 99));
                        // Alters the fourth header byte, so the frame no longer starts with the
                        // expected header.
                        bad[3] = 0xAE;
                        Send(m_sender, bad);
                        Send(stranger, Frame(1, 10, Block(99, 99, 99), Block(99, 99, 99)));
                        Send(m_sender, Frame(4, 10, Block(99, 99, 99), Block(99, 99, 99)));
                        // Only one block while port 1 has two cabinets.
                        Send(m_sender, Frame(1, 10, Block(99, 99, 99)));
                        // Each touch type carries the touch block for cabinet 0 and an empty block
                        // for cabinet 1.
                        for (int t = 11; t <= 14; t++) Send(m_sender, Frame(1, t, touch[t - 11], Block()));
                        return SpinWait.SpinUntil(() => ReadCard(1, 0, read) && read[0] == 0xD3, 500);
                    }, 5000));
                }
            }
            finally
            {
                CUtilities.GetInstanceUdpServer().StopLisen();
            }
            // Per shape: humidity, temperature, power, card exception; no value 99 from the
            // dropped frames reaches port 1.
            Assert.Equal(new[] { 40, 45, 1, 3, 50, 30, 2, 0 }, ports[1].SelectMany(s => new[] { s.Humidity, s.Temperature, s.Power, s.CardException }));
            // the frame the stand-in's result gives: D3 C5 BE A0, the cabinet's touch blocks of types 11-14, sum
            Assert.Equal(new byte[] { 0xD3, 0xC5, 0xBE, 0xA0 }.Concat(touch.SelectMany(b => b)), read.Take(36));
            // The check byte is the low byte of the sum of the 36 bytes before it; the cast drops
            // everything above the low byte.
            Assert.Equal((byte)read.Take(36).Sum(b => b), read[36]);
            // the second cabinet's blocks are empty: nothing is written to its card
            Assert.True(ReadCard(1, 1, read));
            Assert.Equal(0, read[0]);
        }

        [Fact]
        public void ResultGoesToTheCardsOfItsOwnPortWhileAnotherPortsFramesArrive()
        {
            // its own controller: the monitors of the other tests' view models stay on the shared listener
            const string Own = "127.0.0.15";
            // The using blocks release this test's own stub and socket before the shared Dispose
            // runs.
            using (CDeviceStub stub = Devices.Stub(Own))
            using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse(Own), 0)))
            {
                MainViewModel main = Devices.Main(Own);
                ObservableCollection<ShapeBase>[] ports = main.LedConnectData[0].MainPortData.Select(p => p.ListShapes).ToArray();
                // Two cabinets, numbered 0 and 1, on each of ports 1 and 2.
                for (int n = 0; n < 2; n++)
                {
                    ports[1].Add(new ShapeBase { Index = n });
                    ports[2].Add(new ShapeBase { Index = n });
                }
                byte[] read = new byte[256];
                main.StartInteraction();
                try
                {
                    // Resends until the second cabinet of port 1 reports temperature 45, which
                    // proves the listener now serves this controller.
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        Send(sender, Frame(1, 10, Block(40, 45), Block(40, 45)));
                        return SpinWait.SpinUntil(() => ports[1][1].Temperature == 45, 200);
                    }, 5000));
                    for (int t = 11; t <= 14; t++)
                    {
                        // The last byte of each block is its type, so read[35], the last byte of
                        // the type-14 block in the result, shows which block was written last.
                        byte[] block = Block(0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, (byte)t);
                        Send(sender, Frame(1, t, block, block));
                    }
                    // port 2's frames keep coming while port 1's result is sent, one cabinet after the other;
                    // the cards are read only afterwards, as a read switches the controller's port too
                    SpinWait.SpinUntil(() => { Send(sender, Frame(2, 11, Block(), Block())); Thread.Sleep(5); return false; }, 2000);
                }
                finally
                {
                    CUtilities.GetInstanceUdpServer().StopLisen();
                }
                for (int n = 0; n < 2; n++)
                {
                    Assert.True(ReadCard(Own, 1, n, read));
                    // Both port 1 cards hold the result (first byte 0xD3, byte 35 = 14); port 2's
                    // touch blocks were all zero, so its cards stay empty.
                    Assert.Equal(new byte[] { 0xD3, 14 }, new[] { read[0], read[35] });
                    Assert.True(ReadCard(Own, 2, n, read));
                    Assert.Equal(0, read[0]);
                }
            }
        }

        [Fact]
        public void ControllerOfALayoutOpenedAfterStartIsServed()
        {
            const string Later = "127.0.0.14";
            // The layout of a controller at another address is saved here and imported into m_main
            // after interaction has started.
            string strPath = Path.GetTempFileName();
            MainViewModel saved = Devices.Main(Later);
            // One cabinet on port 0 gives the port 0 status frame below a target.
            saved.LedConnectData[0].MainPortData[0].ListShapes.Add(new ShapeBase { Index = 0 });
            Assert.True(saved.SaveConfig(strPath));
            m_main.StartInteraction();
            try
            {
                // The shape is fetched only after the import, since the import replaces the
                // layout's shape lists.
                Assert.True(m_main.ImportConfig(strPath, false));
                ShapeBase shape = m_main.LedConnectData[0].MainPortData[0].ListShapes[0];
                using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse(Later), 0)))
                {
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        // Port 0 status frame from the imported controller's address; the
                        // temperature of 45 shows it was handled without restarting interaction.
                        Send(sender, Frame(0, 10, Block(40, 45, 0x0D)));
                        return SpinWait.SpinUntil(() => shape.Temperature == 45, 200);
                    }, 3000));
                }
            }
            finally
            {
                CUtilities.GetInstanceUdpServer().StopLisen();
                File.Delete(strPath);
            }
        }

        private bool ReadCard(int nPort, int nIndex, byte[] read)
        {
            return ReadCard(Address, nPort, nIndex, read);
        }

        private static bool ReadCard(string strAddress, int nPort, int nIndex, byte[] read)
        {
            CGaldefenSystem galdefen = new CGaldefenSystem();
            // The && skips the memory read when the link cannot be opened, yet CloseSerial runs in
            // both cases and the result is false when either step fails.
            bool bOk = galdefen.OpenSerial(strAddress, MainType.Main_C6) && galdefen.ReadScanMemoryEx(nPort, nIndex, 0, 2, 1024, false, read, 256, null);
            galdefen.CloseSerial();
            return bOk;
        }

        [Fact]
        public void OneListenerOn5760ServesTheRelayAndTheSearchAndOutlivesAFailingHandler()
        {
            // The same process-wide server that StartInteraction starts, so the test drives it
            // directly.
            InteractionUdpSever relay = CUtilities.GetInstanceUdpServer();
            BlockingCollection<string> relayGot = new BlockingCollection<string>(), searchGot = new BlockingCollection<string>();
            // Records the sender's IP and the first byte and throws on byte 1, so the test can
            // check that the listener keeps delivering after a handler fault.
            InteractionUdpSever.MessageHandler handler = (data, ip) =>
            {
                relayGot.Add(ip + " " + data[0]);
                if (data[0] == 1) throw new InvalidOperationException("handler fault");
            };
            relay.MessageArrived += handler;
            AsyncUdpSever search = null;
            string got;
            try
            {
                // Stopped first, so StartListen binds afresh whatever state earlier tests left.
                relay.StopLisen();
                Assert.True(relay.StartListen());
                // A second receiver on the same port: each datagram must reach both it and the
                // relay, including datagram 2, which comes right after the handler threw.
                search = new AsyncUdpSever(new UDPReceiveCallBackDelegate((data, ip) => searchGot.Add(ip + " " + data[0])));
                for (byte n = 1; n <= 2; n++)
                {
                    Send(m_sender, new[] { n });
                    Assert.True(relayGot.TryTake(out got, 2000));
                    Assert.Equal(Address + " " + n, got);
                    Assert.True(searchGot.TryTake(out got, 2000));
                    Assert.Equal(Address + " " + n, got);
                }
                // the relay stops: the search listens on
                relay.StopLisen();
                Send(m_sender, new byte[] { 3 });
                Assert.True(searchGot.TryTake(out got, 2000));
                Assert.Equal(Address + " 3", got);
                // the search stops, the relay listens again at once
                search.StopAsynchronousSocket();
                Assert.True(relay.StartListen());
                Send(m_sender, new byte[] { 4 });
                Assert.True(relayGot.TryTake(out got, 2000));
                Assert.Equal(Address + " 4", got);
                // Each datagram arrived once per active receiver; no extra copy is left in either
                // queue.
                Assert.Equal(0, relayGot.Count + searchGot.Count);
            }
            finally
            {
                // Unsubscribes before stopping, because the server outlives the test and would
                // keep calling this handler.
                relay.MessageArrived -= handler;
                relay.StopLisen();
            }
        }

        [Fact]
        public void InteractionSettingsWrittenToTheControllerAreReadBack()
        {
            // Respond mode 1 and group 2 are read back as WorkMode and SensorNum; the sensor table
            // cell row 0, column 1 is set to "9".
            InteractionSettingViewModel setting = new InteractionSettingViewModel(m_main);
            setting.InteractionSettingModel.RespondMode = 1;
            setting.InteractionSettingModel.GroupIndex = 2;
            setting.InitSensorParameter();
            setting.SensorIndex.Rows[0][1] = "9";
            DisplayModel display = new DisplayModel { IpAddress = Address, OffsetX = 300, OffsetY = 260 };
            DisplayModel back = new DisplayModel();
            // CInteractionMethod is internal: InteractionViewModel (LoadAddressCmd, SearchDeviceCmd) calls it,
            // and that view model needs PresentationCore, which Mono lacks.
            Type method = typeof(InteractionSettingViewModel).Assembly.GetType("ObnoVan.Interaction.CInteractionMethod");
            // Reached by reflection because the type is internal.
            object cMethod = Activator.CreateInstance(method);
            CGaldefenSystem galdefen = new CGaldefenSystem();
            Assert.True(galdefen.OpenSerial(Address, MainType.Main_C6));
            try
            {
                Assert.True((bool)method.GetMethod("WriteConfigurationToMCU").Invoke(cMethod, new object[] { galdefen, setting, display, true }));
                Assert.True((bool)method.GetMethod("ReadConfigurationFromMCU").Invoke(cMethod, new object[] { galdefen, back }));
            }
            finally
            {
                galdefen.CloseSerial();
            }
            // The view model, settings and display values all return through the controller in a
            // separate DisplayModel.
            Assert.Equal(new object[] { 1, 2, 300, 260, Address }, new object[] { back.WorkMode, back.SensorNum, back.OffsetX, back.OffsetY, back.IpAddress });
            // Once written, the text "9" from the sensor table is found as the index of sensor
            // location 1 and at this address in controller memory.
            Assert.Equal(9, setting.InteractionSettingModel.m_cSensorLocation[1].nIndex);
            Assert.Equal((byte)9, m_stub.ReadMainByte(0x10500500 + 0x11));
        }

        [Fact]
        public void TouchPositionFrameCountsOnlyThePointsItCarries()
        {
            // CInteractionProtocol is internal: InteractionViewModel.SendPosition sends this frame
            Type protocol = typeof(InteractionSettingViewModel).Assembly.GetType("ObnoVan.Interaction.CInteractionProtocol");
            // (500, 20) lies outside the 100 x 100 rectangle, so only two points are counted.
            List<Point> points = new List<Point> { new Point(10, 20), new Point(500, 20), new Point(30, 40) };
            byte[] frame = (byte[])protocol.GetMethod("GenLocationUdp").Invoke(Activator.CreateInstance(protocol), new object[] { points, new Rectangle(0, 0, 100, 100) });
            Assert.Equal(2, frame[9]);
            // From byte 16 the frame holds Int32 x, y pairs in BitConverter's byte order: 10, 20,
            // 30, 40, then 0, as the outside point is left out.
            Assert.Equal(new[] { 10, 20, 30, 40, 0 }, Enumerable.Range(0, 5).Select(i => BitConverter.ToInt32(frame, 16 + 4 * i)));
        }

        [Fact]
        public void SensorSettingsSavedToTheScanCardFlashAreReadBack()
        {
            string strFile = Path.GetTempFileName() + ".txt";
            // The leading space on " 200" still loads as 200, as the bytes read back show.
            File.WriteAllLines(strFile, new[] { "100", " 200", "4000" });
            SensorSettingViewModel sensor = new SensorSettingViewModel(m_main, new CInteractionSettingModel());
            CircularWaitingBoxViewModel box = null;
            // The save posts its waiting-box view model under this token; holding on to it lets
            // the test wait for the end of the work.
            Messenger.Default.Register<object>(this, "SendDataProgress", o => box = o as CircularWaitingBoxViewModel);
            try
            {
                Assert.True(sensor.LoadConfigFile(strFile));
                // The save runs in the background; IsWorkEnd on the captured box marks its end.
                sensor.SaveConfigCmd.Execute(null);
                Assert.NotNull(box);
                Assert.True(SpinWait.SpinUntil(() => box.CircularWaitingBoxModel.IsWorkEnd, 10000));
            }
            finally
            {
                File.Delete(strFile);
            }
            Assert.Equal(MainViewModel.GetTextValue("SendSuccess"), box.CircularWaitingBoxModel.TextPrompt);

            byte[] read = new byte[256];
            CGaldefenSystem galdefen = new CGaldefenSystem();
            Assert.True(galdefen.OpenSerial(Address, MainType.Main_C6));
            Assert.True(galdefen.ReadScanPage(0, 0x1FF, 0, 0xF1, 0x808C0400, true, read));
            galdefen.CloseSerial();
            // Modbus write of registers 0x36..: slave 03, function 10, count 3, the values big-endian, CRC low byte first
            Assert.Equal(new byte[] { 0x03, 0x10, 0x00, 0x36, 0x00, 0x03, 0x00, 100, 0x00, 200, 0x0F, 0xA0 }, read.Take(12));
            // The CRC is computed over the first 12 bytes and must follow them low byte first.
            ushort crc = CGlobalFunction.CRC16_1(read, 12);
            Assert.Equal(new[] { (byte)crc, (byte)(crc >> 8) }, read.Skip(12).Take(2));
        }

        [Fact]
        public void DeviceListIsSavedBesideTheExeAndReadBack()
        {
            // InteractionViewModel's file (that view model needs PresentationCore, which Mono lacks); the build ships it
            string strFile = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\Config\Interactive\device_info.config";
            // The shipped bytes are kept and written back in the finally, so the file is the same
            // for later runs.
            byte[] shipped = File.ReadAllBytes(strFile);
            try
            {
                // The shipped file holds an empty device list.
                Assert.Empty(new DisplayModel().ReadFile(strFile).DisplayList);
                DisplayModel display = new DisplayModel { DisplayList = new List<DisplayModel> { new DisplayModel { IpAddress = Address, OffsetX = 300 } } };
                Assert.True(display.SaveFile(strFile));
                DisplayModel back = new DisplayModel().ReadFile(strFile).DisplayList.Single();
                Assert.Equal(new object[] { Address, 300 }, new object[] { back.IpAddress, back.OffsetX });
            }
            finally
            {
                File.WriteAllBytes(strFile, shipped);
            }
        }

        [Fact]
        public void PlayerListIsSavedAndOpenedAgainAndTheTouchesReachThePlayerWhilePlaying()
        {
            // The player view model writes its list here; the file is deleted at the end so later
            // runs start without it.
            string strConfig = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config\\Interactive\\player.config";
            InteractionSettingViewModel setting = new InteractionSettingViewModel(m_main);
            setting.InteractionSettingModel.RespondMode = 1;
            m_main.LedConnectData[0].MainPortData[0].ListShapes.Add(new ShapeBase { Index = 0, Location = new Point(32, 16) });
            // Constructor arguments for the player: settings, screen rectangle, layout, and null.
            List<object> obj = new List<object> { setting, new Rectangle(0, 0, 1920, 1080), m_main.LedConnectData, null };
            BlockingCollection<string> calls = new BlockingCollection<string>();
            // Each touch that reaches the player posts its call string under this token.
            Messenger.Default.Register<string>(this, "ShockwaveCall", s => calls.Add(s));
            string call = null;
            try
            {
                PlayerViewModel player = new PlayerViewModel(obj);
                player.PlayerList.FlashList.Add(new FlashModel { FileName = "a.swf", FilePath = "flash/a.swf", PlayTime = 30 });
                player.PlayerList.FlashList.Add(new FlashModel { FileName = "b.exe", FilePath = "flash/b.exe", IsExeFile = true });
                player.PlayerList.PlayerInfo.LocationX = 100;
                player.PlayerList.PlayerInfo.LocationY = 50;
                // Playing must be under way for touches to reach the player.
                player.PlayFlashCmd.Execute(null);
                try
                {
                    // port origin (200, 100); sensor 0 of a cabinet at (64, 32), sensor 8 of the cabinet at (0, 0),
                    // which ends the list (FF): the block after it is not read
                    byte[] frame = Frame(0, 0, Block(0x00, 0x01, 0, 0, 0, 64, 0, 32), Block(0x01, 0x00, 0, 0xFF), Block(0xFF, 0xFF));
                    frame[7] = 200;
                    frame[9] = 100;
                    // Resends every 300 ms for up to 3 s until a call string arrives.
                    Assert.True(SpinWait.SpinUntil(() => { Send(m_sender, frame); return calls.TryTake(out call, 300); }, 3000));
                }
                finally
                {
                    // Stops playing and removes the keyboard hook even when the wait fails.
                    player.StopPlayFlashCmd.Execute(null);
                    player.UnHookKeyBoard();
                }
                // sensor centres (10, 10) and (50, 10) of the 80x80 cabinet, less the player's place
                Assert.Equal("{\"x\":\"174,150\",\"y\":\"92,60\"}", call);

                // A new view model reads back the list the first one saved.
                PlayerListModel opened = new PlayerViewModel(obj).PlayerList;
                Assert.Equal(new[] { "a.swf|flash/a.swf|30|False", "b.exe|flash/b.exe|0|True" },
                    opened.FlashList.Select(f => f.FileName + "|" + f.FilePath + "|" + f.PlayTime + "|" + f.IsExeFile));
                // Width and height are never set here, so 400 x 400 is what was saved unchanged.
                Assert.Equal(new[] { 100, 50, 400, 400 }, new[] { opened.PlayerInfo.LocationX, opened.PlayerInfo.LocationY, opened.PlayerInfo.PlayerWidth, opened.PlayerInfo.PlayerHeight });
            }
            finally
            {
                File.Delete(strConfig);
            }
        }
    }
}

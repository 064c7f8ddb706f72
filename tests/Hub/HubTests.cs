/*
 * Tests that drive MainViewModel as its window would, against a CDeviceStub on a loopback address,
 * while recording every Messenger message the window listens for. The constructor starts the stub
 * and registers the window's tokens, so a command's dialog request or result can be read back with
 * Sent or awaited with WaitSent. Two tokens are answered as the window answers them: they call
 * back into the view model to switch version and link. The tests change process-wide state
 * (CConstant, the default config path, the UDP server, the registry), so each test restores what
 * it changed in a finally block or relies on Dispose. Dispose then unregisters the handlers and
 * stops the stub.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using ObnoVan;
using ObnoVan.Edid;
using ObnoVan.Encrypt;
using ObnoVan.Gamma;
using ObnoVan.LedConnect;
using ObnoVan.LedMonitor;
using ObnoVan.MainDevice;
using ObnoVan.SystemDebug;
using ObnoVan.UpgradeFile;
using ObnoVan.Utilities;
using SoldeTia;
using SoldeTia.Gamma;
using SoldeTia.LedMonitor;
using SoldeTia.Light;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.Hub
{
    /// <summary>
    /// Runs alone: these tests switch the global link/version (CConstant), use the Messenger tokens
    /// MainWindow registers, and bind the suite's UDP port 5760 (relay, network search).
    /// </summary>
    [CollectionDefinition("Hub", DisableParallelization = true)]
    public class HubCollection
    {
    }

    /// <summary>
    /// The main application's own jobs, driven through MainViewModel as MainWindow drives it,
    /// against the device stand-in on its own loopback address.
    /// </summary>
    [Collection("Hub")]
    public class HubTests : IDisposable
    {
        /// <summary>
        /// The stub's own loopback address. Tests use it as a serial port name or a device IP, so
        /// the stub answers whichever link the test selects.
        /// </summary>
        private const string Address = "127.0.0.61";
        /// <summary>
        /// Passed to the stub and later set as CConstant.m_nUdpPort, so the network search sends
        /// its requests here instead of to the usual port.
        /// </summary>
        private const int SearchPort = 15761;
        private readonly CDeviceStub m_stub = new CDeviceStub(Address, 5761, SearchPort, 5760);
        private readonly MainViewModel m_vm = new MainViewModel();
        /// <summary>
        /// Each token and payload in the order the messages arrived. Messages can arrive on other
        /// threads, so every access locks the list.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> m_listSent = new List<KeyValuePair<string, object>>();

        /// <summary>The tokens MainWindow registers; each message is recorded, or handled as the window does.</summary>
        public HubTests()
        {
            // The stub must be listening before any test sends frames or searches.
            m_stub.Start();
            foreach (string token in new[] { "InitialSoftVersion", "InitialCommunicationType", "AddMainDeviceError", "AddSuccess", "AddFailure",
                "GammaSetDlg", "EdidDlg", "SystemMonitor", "PackageDlg", "SystemDebugDlg", "DevicePasswordDlg", "DetectSetDlg", "ErrorMonitorDlg",
                "ProductDlg", "DisPortModeDlg", "BatchDlg", "AboutDlg", "AddMainDeviceDlg", "MainDeviceDetailDlg", "ChangeConnectOrder",
                "LightSetDlg", "AutoLightDlg", "MicroAdvancedDlg", "CorrectionDlg", "OnlineUpgrade", "MultiFunctionDlg" })
            {
                // A local copy, so each handler records the token it was registered for.
                string t = token;
                Messenger.Default.Register<object>(this, t, o => { lock (m_listSent) m_listSent.Add(new KeyValuePair<string, object>(t, o)); }, true);
            }
            // Like the window, this hands the payload back to the view model, which updates the
            // version from it.
            Messenger.Default.Register<object>(this, "ChangeSoftVersion", o => m_vm.ChangeSoftVersion((SoftVersion)o));
            Messenger.Default.Register<object>(this, "ChangeCommunicationType", o => m_vm.ChangeCommunication(Convert.ToBoolean(o)));
        }

        public void Dispose()
        {
            // Unregistering first stops handlers from the finished test from recording into a
            // disposed instance when the next test sends messages.
            Messenger.Default.Unregister(this);
            m_stub.Dispose();
            // Constructing a MainViewModel is relied on, as in the first test, to put the global
            // version and link back to their start state for the next test.
            new MainViewModel();
        }

        private object Sent(string token)
        {
            // Returns the payload of the latest message with that token. If none arrived,
            // LastOrDefault yields a default pair, so the result is null.
            lock (m_listSent) return m_listSent.LastOrDefault(p => p.Key == token).Value;
        }

        private bool WaitSent(string token)
        {
            // Polls for up to 5000 ms and returns false on timeout. This is for messages sent from
            // background work rather than during the call.
            return SpinWait.SpinUntil(() => { lock (m_listSent) return m_listSent.Any(p => p.Key == token); }, 5000);
        }

        /// <summary>
        /// Adds a controller and its layout at the same index, so ListMainInfo and LedConnectData
        /// stay aligned, then selects it. On an empty view model the new entry is at index 0.
        /// </summary>
        private static MainInfomationModel NewMain(MainViewModel vm, string strName)
        {
            MainInfomationModel main = new MainInfomationModel { SerialPortName = strName };
            vm.ListMainInfo.Add(main);
            vm.LedConnectData.Add(new CLedConnectData());
            vm.SelectMainIndex = vm.ListMainInfo.Count - 1;
            return main;
        }

        [Fact]
        public void StartLoadsTheDefaultLayoutAnnouncesVersionAndLinkAndRelaysCabinetStatus()
        {
            string strPath = Path.GetTempFileName();
            string strDefault = MainViewModel.m_strDefaultConfig;
            // Builds a layout with a second instance of the view model, so m_vm itself starts
            // empty and gets all its state from the import.
            MainViewModel saved = new MainViewModel();
            saved.ChangeSoftVersion(SoftVersion.C6M);
            saved.ChangeCommunication(true);
            NewMain(saved, "127.0.0.62");
            saved.LedConnectData[0].MainPortData[0].ListShapes.Add(new ShapeBase { Index = 0, Location = new Point(0, 0), Size = new Size(64, 32) });
            // Saving first gives the default config path a real file that holds version C6M, the
            // network link and one 64x32 cabinet on port 0.
            Assert.True(saved.SaveConfig(strPath));
            try
            {
                MainViewModel.m_strDefaultConfig = strPath;
                // Construction resets the globals, so the asserts below prove the import, not the
                // earlier ChangeSoftVersion and ChangeCommunication calls, set them.
                new MainViewModel();    // the start state is C6C over serial again
                Assert.True(m_vm.ImportDefaultConfig());
                Assert.Equal(SoftVersion.C6M, Sent("InitialSoftVersion"));
                Assert.Equal(true, Sent("InitialCommunicationType"));
                Assert.Equal(SoftVersion.C6M, CConstant.m_softVersion);
                Assert.True(CConstant.m_isNetwork);

                // Starts listening for cabinet status on UDP port 5760. The shape is read
                // afterwards because the status updates the loaded layout object in place.
                m_vm.StartInteraction();
                ShapeBase shape = m_vm.LedConnectData[0].MainPortData[0].ListShapes[0];
                // A 22-byte status frame. The asserts expect byte 14 to come back as Humidity (40)
                // and byte 15 as Temperature (45). Byte 16 is expected to yield Power 1 and
                // CardException 3.
                byte[] status = new byte[22];
                new byte[] { 0x55, 0x55, 0xFB, 0xAF }.CopyTo(status, 0);
                status[12] = 10;
                status[14] = 40;
                status[15] = 45;
                status[16] = 0x0D;
                using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.62"), 0)))
                {
                    // Resends every 200 ms for up to 3 s, since the listener may not be ready when
                    // the first frame goes out.
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        sender.Send(status, status.Length, new IPEndPoint(IPAddress.Loopback, 5760));
                        return SpinWait.SpinUntil(() => shape.Temperature == 45, 200);
                    }, 3000));
                }
                Assert.Equal(new[] { 40, 1, 3 }, new[] { shape.Humidity, shape.Power, shape.CardException });
            }
            finally
            {
                // Frees port 5760 for the other tests in the collection, whether or not the
                // asserts passed.
                CUtilities.GetInstanceUdpServer().StopLisen();
                MainViewModel.m_strDefaultConfig = strDefault;
                File.Delete(strPath);
            }
            // With the original default path back in place, the import is expected to report
            // failure.
            Assert.False(m_vm.ImportDefaultConfig());
        }

        [Fact]
        public void LayoutFileHoldsEverythingOfTheConfigAndReadsBackEqual()
        {
            CConfigFile config = new CConfigFile
            {
                SoftVersion = SoftVersion.C6M, m_isNetwork = true, m_isBootUp = true, m_InteractionBootStart = true, m_FreeTime = 7,
                m_EDID = "1920 * 1080", m_nDisMaxPortNum = 6, m_nSelectMainIndex = 0,
                m_cMonitorSet = new CMonitorSetModel(), m_cLightModel = new CLightModel(),
                m_cGammaModel = new CGammaModel(), m_detectSetModel = new DetectSetModel { ThresholdTemperature = 55 },
                m_listMainInfo = new ObservableCollection<MainInfomationModel> { new MainInfomationModel { SerialPortName = "COM3", MainType = MainType.Mdea2, DeviceIndex = 0, ConnectedNormal = true } },
                m_cLedConnectData = new ObservableCollection<CLedConnectData> { new CLedConnectData() },
                m_listProductModelAll = new ObservableCollection<CProductModel> { new CProductModel { ProductName = "P", Width = 64, Height = 32 } },
                m_listDisPortModelAll = new ObservableCollection<CDistributorPortModel> { new CDistributorPortModel { ModeName = "M", SizeX = 32, NumX = 2 } },
            };
            // The selected lists are copies of the full lists, so both the full and selected
            // collections are written.
            config.m_listProductSelected = new ObservableCollection<CProductModel>(config.m_listProductModelAll);
            config.m_listDisPortSelected = new ObservableCollection<CDistributorPortModel>(config.m_listDisPortModelAll);
            config.m_cLightModel.Light = 77;
            config.m_cLedConnectData[0].MainPortData[2].ListShapes.Add(new ShapeBase { Index = 4, Location = new Point(64, 32), Size = new Size(64, 32) });
            config.m_cLedConnectData[0].MainPortData[2].IndexOrder = 5;   // numbering goes on where it stopped
            string strIn = Path.GetTempFileName(), strOut = Path.GetTempFileName();
            try
            {
                Assert.True(CUtilities.SaveToXml(strIn, config));
                string strXml = File.ReadAllText(strIn);
                // Each public field and property of CConfigFile must appear as an element. A
                // member added later but not serialized makes this test fail.
                foreach (MemberInfo member in typeof(CConfigFile).GetMembers().Where(m => m is FieldInfo || m is PropertyInfo))
                {
                    Assert.Contains("<" + member.Name + ">", strXml);
                }

                // The import must apply the version and link globally and announce the version, as
                // the start-up import does.
                Assert.True(m_vm.ImportConfig(strIn, true));
                Assert.Equal(SoftVersion.C6M, m_vm.SoftVersion);
                Assert.Equal(SoftVersion.C6M, Sent("InitialSoftVersion"));
                Assert.True(CConstant.m_isNetwork);
                Assert.True(m_vm.InteractionBootStart);
                Assert.Equal("COM3", m_vm.GetCurMain().SerialPortName);
                Assert.Equal(4, m_vm.LedConnectData[0].MainPortData[2].ListShapes[0].Index);
                Assert.True(m_vm.SaveConfig(strOut));
                // Saving after the import must produce exactly the text that was read, so nothing
                // is lost or reordered on the round trip.
                Assert.Equal(strXml, File.ReadAllText(strOut));

                File.WriteAllText(strIn, "not a layout");
                // A file that is not a layout must be rejected without replacing the controller
                // already loaded.
                Assert.False(m_vm.ImportConfig(strIn, false));
                Assert.Equal("COM3", m_vm.GetCurMain().SerialPortName);
            }
            finally
            {
                File.Delete(strIn);
                File.Delete(strOut);
            }
        }

        [Fact]
        public void SerialControllerIsFoundByItsPortAndAdded()
        {
            CGaldefenSystem system = new CGaldefenSystem();
            CConstant.m_isNetwork = true;
            // Written to the stub through the network link to Address before the search, so the
            // search finds this page already in place.
            byte[] page = new byte[256];
            page[1] = 0x10;
            Assert.True(system.OpenSerial(Address, MainType.Main_C6) && system.WriteMainPage(0x10000000, page, 256));
            system.CloseSerial();

            // Serial mode makes the add dialog use AddDeviceViewModel, the port-list search.
            m_vm.ChangeCommunication(false);
            m_vm.AddMainDeviceDlgCmd.Execute(null);
            AddDeviceViewModel dlg = Assert.IsType<AddDeviceViewModel>(Sent("AddMainDeviceDlg"));
            // No serial port here: the stand-in's address takes the port's place, and its frames run over the network branch.
            dlg.SerialPorts = new List<string> { dlg.SerialPorts[0], "127.0.0.63", Address };
            // ChangeCommunication(false) cleared the network flag. It is set again so the search
            // frames go over the network branch.
            CConstant.m_isNetwork = true;
            dlg.ExecuteSearchMainDevice();
            Assert.True(WaitSent("AddSuccess"));
            // The search is expected to settle on index 2, the first entry that answered.
            Assert.Equal(2, dlg.SelectIndex);
            m_vm.AddMainDevice();

            MainInfomationModel main = m_vm.GetCurMain();
            Assert.Equal(new object[] { Address, true, 0, 0, MainType.Mdea2, 0 },
                new object[] { main.SerialPortName, main.ConnectedNormal, main.DeviceIndex, main.SelectPort, main.MainType, m_vm.SelectMainIndex });
            Assert.Single(m_vm.LedConnectData);

            // Adding the same port again must be refused with the repeat-name text followed by the
            // name.
            m_vm.AddMainDevice();
            Assert.Equal(MainViewModel.GetTextValue("NameRepeat") + " " + Address, Sent("AddMainDeviceError"));
            // Index 0 was never found by the search, so adding it must fail with SearchFail.
            dlg.SelectIndex = 0;
            m_vm.AddMainDevice();
            Assert.Equal(MainViewModel.GetTextValue("SearchFail"), Sent("AddMainDeviceError"));
            // Neither refused add may leave a partial entry behind.
            Assert.Single(m_vm.ListMainInfo);
        }

        [Fact]
        public void NetworkControllerIsFoundBySearchAndAdded()
        {
            string strBroadcast = CConstant.m_strBroadcastIP;
            int nPort = CConstant.m_nUdpPort;
            // An existing serial controller at index 0 checks that the network add appends a new
            // entry instead of replacing it.
            NewMain(m_vm, "COM1");
            m_vm.ChangeCommunication(true);
            // The broadcast address and port are redirected to the stub's search port. Both are
            // restored in finally because they are global.
            CConstant.m_strBroadcastIP = Address;
            CConstant.m_nUdpPort = SearchPort;
            try
            {
                m_vm.AddMainDeviceDlgCmd.Execute(null);
                AddDeviceNetViewModel dlg = Assert.IsType<AddDeviceNetViewModel>(Sent("AddMainDeviceDlg"));
                dlg.SearchCmd.Execute(null);
                // Gives the stub time to answer before the dialog closes. The reply is still
                // expected to show up in the list after closing.
                Thread.Sleep(500);
                dlg.ClosingCommand.Execute(null);
                Assert.True(SpinWait.SpinUntil(() => dlg.ListAddDeviceNetModel.Count > 0, 3000));
                Assert.Equal(Address, dlg.ListAddDeviceNetModel.Single().DeviceIp);
                dlg.ListAddDeviceNetModel[0].IsSelected = true;
                m_vm.AddMainDevice();
            }
            finally
            {
                CConstant.m_strBroadcastIP = strBroadcast;
                CConstant.m_nUdpPort = nPort;
            }
            // The new controller is expected at index 1 and selected, with DeviceIndex 1 matching
            // its position.
            Assert.Equal(new object[] { 2, 1, Address, true, 1 }, new object[] { m_vm.ListMainInfo.Count, m_vm.SelectMainIndex,
                m_vm.GetCurMain().SerialPortName, m_vm.GetCurMain().ConnectedNormal, m_vm.GetCurMain().DeviceIndex });
            m_vm.SelectMainIndex = 0;
            Assert.Equal("COM1", m_vm.GetCurMain().SerialPortName);
        }

        [Fact]
        public void VersionAndLinkSwitchThroughTheWindow()
        {
            m_vm.ChangeSoftVersionCmd.Execute("C6M");
            Assert.Equal(SoftVersion.C6M, m_vm.SoftVersion);
            Assert.Equal(SoftVersion.C6M, CConstant.m_softVersion);
            // Each execution of the command flips the link, so two calls return to serial.
            m_vm.ChangeCommunicationTypeCmd.Execute(null);
            Assert.True(CConstant.m_isNetwork);
            m_vm.ChangeCommunicationTypeCmd.Execute(null);
            Assert.False(CConstant.m_isNetwork);
        }

        [Fact]
        public void EachDialogGetsItsViewModelBuiltOnTheHub()
        {
            NewMain(m_vm, "COM1");
            var dialogs = new[]
            {
                Tuple.Create(m_vm.GammaSetDlgCmd, "GammaSetDlg", typeof(GammaSetViewModel)),
                Tuple.Create(m_vm.EdidDlgCmd, "EdidDlg", typeof(EdidViewModel)),
                Tuple.Create(m_vm.SystemMonitorCmd, "SystemMonitor", typeof(LedMonitorViewModel)),
                Tuple.Create(m_vm.PackageDlgCmd, "PackageDlg", typeof(FilePackageViewModel)),
                Tuple.Create(m_vm.SystemDebugDlgCmd, "SystemDebugDlg", typeof(SystemDebugViewModel)),
                Tuple.Create(m_vm.DevicePasswordDlgCmd, "DevicePasswordDlg", typeof(DevicePasswordViewModel)),
                Tuple.Create(m_vm.DetectSetDlgCmd, "DetectSetDlg", typeof(DetectSetViewModel)),
                Tuple.Create(m_vm.ErrorMonitorDlgCmd, "ErrorMonitorDlg", typeof(ErrorMonitorViewModel)),
                Tuple.Create(m_vm.ProductDlgCmd, "ProductDlg", typeof(ProductViewModel)),
                Tuple.Create(m_vm.DisPortModeDlgCmd, "DisPortModeDlg", typeof(DisPortModeViewMode)),
                Tuple.Create(m_vm.BatchDlgCmd, "BatchDlg", typeof(BatchAddViewModel)),
                Tuple.Create(m_vm.AddMainDeviceDlgCmd, "AddMainDeviceDlg", typeof(AddDeviceViewModel)),
                Tuple.Create(m_vm.MainDeviceDetailDlgCmd, "MainDeviceDetailDlg", typeof(MainDeviceDetailViewModel)),
                Tuple.Create(m_vm.LightSetDlgCmd, "LightSetDlg", typeof(ObnoVan.Light.LightViewModel)),
                Tuple.Create(m_vm.AutoLightDlgCmd, "AutoLightDlg", typeof(ObnoVan.Light.AutoLightViewModel)),
                Tuple.Create(m_vm.MicroAdvancedDlgCmd, "MicroAdvancedDlg", typeof(ObnoVan.MicroAdvanced.MicroAdvancedViewModel)),
                Tuple.Create(m_vm.CorrectionDlgCmd, "CorrectionDlg", typeof(ObnoVan.GigabitAdvanced.GigabitAdvancedViewModel)),
                Tuple.Create(m_vm.OnlineUpgradeCmd, "OnlineUpgrade", typeof(ObnoVan.OnlineUpgrade.OnlineUpgradeViewModel)),
                Tuple.Create(m_vm.MultiFunctionDlgCmd, "MultiFunctionDlg", typeof(ObnoVan.MultiFunction.MultiFunctionCardViewModel)),
            };
            // Each command must send its own token with a view model of the expected type. Every
            // private MainViewModel field of that view model must hold m_vm itself.
            foreach (var dialog in dialogs)
            {
                dialog.Item1.Execute(null);
                object vm = Sent(dialog.Item2);
                Assert.IsType(dialog.Item3, vm);
                foreach (FieldInfo field in vm.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(MainViewModel)))
                {
                    Assert.Same(m_vm, field.GetValue(vm));
                }
            }
            // The string argument is sent on as the number 3.
            m_vm.ChangeConnectOrderCmd.Execute("3");
            Assert.Equal(3, Sent("ChangeConnectOrder"));
            m_vm.AboutDlgCmd.Execute(null);
            // Waited for rather than read at once, since this message is not expected to be sent
            // during Execute.
            Assert.True(WaitSent("AboutDlg"));
        }

        [Fact]
        public void ControllerDetailsShowWhatTheControllerReportsAndSendTheChosenDistributorType()
        {
            m_vm.ChangeCommunication(true);
            MainInfomationModel main = NewMain(m_vm, Address);
            main.ConnectedNormal = true;
            m_vm.LedConnectData[0].MainPortData[1].ListShapes.Add(new ShapeBase { Index = 0, Location = new Point(0, 0), Size = new Size(64, 32) });
            // Bytes written into the stub's page at 0x10000000. The detail view model is expected
            // to read 'L','E','D','0','6','1' back as the serial number.
            Devices.WritePage(Address, 0x10000000, 0, 0x02, (byte)'L', (byte)'E', (byte)'D', (byte)'0', (byte)'6', (byte)'1');
            m_vm.MainDeviceDetailDlgCmd.Execute(null);
            // what MainDeviceDetailView binds
            MainDeviceDetailViewModel detail = Assert.IsType<MainDeviceDetailViewModel>(Sent("MainDeviceDetailDlg"));
            Assert.Equal(new object[] { "LED061", Address, 0, "GTM" }, new object[] { detail.SerialNumber, detail.Ip, detail.DisplayCombinationType,
                detail.DisplayCombinationTypeEnumList[1].Value });
            // The cabinet on port index 1 is listed as "2:64*32": the port is numbered from 1,
            // followed by the cabinet's width*height.
            Assert.Equal(new[] { "2:64*32" }, detail.ChildScreenDeatils);

            // Choosing combination type 1 is expected to store 2 both in the controller model and
            // in the stub's MCU parameter page.
            detail.DisplayCombinationType = 1;
            Assert.True(m_vm.SendMcuParameterState(detail));
            Assert.Equal(2, main.DistributorType);
            Assert.Equal(2, m_stub.ReadMainByte(MainDeviceDetailViewModel.m_uMcuParamPage));
        }

        [Fact]
        public void TextComesInTheLanguageChosenInTheMenu()
        {
            Assert.Equal("是否保存当前文件?", MainViewModel.GetTextValue("SaveFileQ"));
            m_vm.ChangeLanguageCmd.Execute("en");
            try
            {
                Assert.Equal("Save the current file?", MainViewModel.GetTextValue("SaveFileQ"));
            }
            finally
            {
                m_vm.ChangeLanguageCmd.Execute("ch");
            }
            Assert.Equal("是否保存当前文件?", MainViewModel.GetTextValue("SaveFileQ"));
            // An unknown key yields an empty string rather than an exception.
            Assert.Equal("", MainViewModel.GetTextValue("NoSuchKey"));
        }

        [Fact]
        public void DeveloperMenusStartHiddenForTheirKeySequences()
        {
            // MainWindow.SetSoftMode: mode 0 collapses these and "debug" shows them; "time" turns Freetime from Hidden to Visible
            string strDir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(strDir, "BridaTro"))) strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            // Maps each x:Name in MainWindow.xaml to its Visibility attribute. An element without
            // one maps to null, and a name used twice makes ToDictionary throw.
            Dictionary<string, string> start = XDocument.Load(Path.Combine(strDir, "BridaTro", "src", "MainWindow.xaml")).Descendants()
                .Where(e => e.Attribute(x + "Name") != null).ToDictionary(e => (string)e.Attribute(x + "Name"), e => (string)e.Attribute("Visibility"));
            Assert.Equal(new[] { "Collapsed", "Collapsed", "Collapsed", "Collapsed", "Collapsed", "Collapsed", "Hidden" },
                new[] { "miUpgrade", "miSystemDebug", "miPacket", "miDetectSet", "startDetect", "miErrorMonitor", "Freetime" }.Select(n => start[n]));
        }

        [Fact]
        public void BootUpSettingWritesTheAutoStartEntry()
        {
            string strExe = System.Windows.Forms.Application.ExecutablePath;
            // The part after the last backslash is the executable's file name, which the test uses
            // as the entry name under Run.
            string strName = strExe.Substring(strExe.LastIndexOf(@"\") + 1);
            m_vm.IsBootUp = true;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\"))
            {
                // Turning the setting on must write the executable path followed by " Auto".
                Assert.Equal(strExe + " Auto", key.GetValue(strName));
            }
            m_vm.IsBootUp = false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\"))
            {
                // Turning it off must remove the value, not just blank it.
                Assert.Null(key.GetValue(strName));
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DeviceStub;
using ObnoVan;
using ObnoVan.LedMonitor;
using SolsaVo;
using SoldeTia;
using SoldeTia.LedMonitor;
using Xunit;

namespace Tests.LedMonitor
{
    public class MonitorTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own report folder under the temp path, so parallel or earlier
        /// runs never share a report file.
        /// </summary>
        private readonly string m_strReportDir = Path.Combine(Path.GetTempPath(), "monitor" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit creates one instance per test and calls this afterwards, so the folder goes even
        /// when an assertion fails.
        /// </summary>
        public void Dispose()
        {
            new MainViewModel();   // resets the link and version
            if (Directory.Exists(m_strReportDir)) Directory.Delete(m_strReportDir, true);
        }

        private static string[] Names(CMonitorNodeModel node)
        {
            return node.ListMonitorNodes.Select(n => n.DeviceName).ToArray();
        }

        [Fact]
        public void DeviceTreeAndReportAreReadAndARepeatedRunStopsOnRequest()
        {
            using (CDeviceStub stub = Devices.Stub("127.0.0.88"))
            {
                // distributors 1 and 2 (T4) on port A; in C6C mode a DMX card with an S35 scan card behind it and a VCS card on port B
                stub.Cards = new HashSet<string>
                {
                    CDeviceStub.CardKey(0, CDistributorProtocol.ReadDistributorPagePro(1, 0, 0, false)),
                    CDeviceStub.CardKey(0, CDistributorProtocol.ReadDistributorPagePro(1, 1, 0, false)),
                    CDeviceStub.CardKey(1, CScanProtocol.ReadScanPage(1, 0, 1, 0, 0, false)),
                    CDeviceStub.CardKey(1, CScanProtocol.ReadScanPage(1, 0, 0, 0, 0, false)),
                    CDeviceStub.CardKey(1, CScanProtocol.ReadScanPage(1, 1, 3, 0, 0, false)),
                };
                MainViewModel main = Devices.Main("127.0.0.88");
                // After the leading 0x02, the bytes spell LED001, the identifier the device node
                // is expected to show.
                Devices.WritePage("127.0.0.88", 0x10000000, 0, 0x02, (byte)'L', (byte)'E', (byte)'D', (byte)'0', (byte)'0', (byte)'1');
                main.ChangeSoftVersion(SoftVersion.C6M);
                // Await returns the object sent on "SystemMonitor", which is the monitor window's
                // view model.
                LedMonitorViewModel vm = (LedMonitorViewModel)Devices.Await("SystemMonitor", () => main.SystemMonitorCmd.Execute(null));

                MonitorSetViewModel set = (MonitorSetViewModel)Devices.Await("MonitorSetDlg", () => vm.MonitorSetDlg.Execute(null));
                // Only Micro2Dot2 is kept on, and the report is switched on with the temporary
                // folder as its path, before OK copies the settings into vm.
                set.MonitorSetModel.Micro1Dot8 = set.MonitorSetModel.Micro1Dot9 = set.MonitorSetModel.Micro2Dot4 = false;
                set.MonitorSetModel.Micro2Dot2 = true;
                set.MonitorSetModel.Report = true;
                set.MonitorSetModel.ReportPath = m_strReportDir;
                set.OkCommand.Execute(null);
                Assert.True(vm.MonitorSetModel.Micro2Dot2);

                Devices.Await("MonitorEnd", () => vm.StartMonitor.Execute(null));
                // port buffers cleared through the switch register 0x23 (0x40, then 0x01); registers 0x40 and 0x01 untouched
                Assert.Equal(new byte[] { 0x01, 0, 0 }, new[] { stub.ReadMainByte(0x23), stub.ReadMainByte(0x40), stub.ReadMainByte(0x01) });
                CMonitorNodeModel device = vm.ListMonitorNodes.Single();
                Assert.Equal(new object[] { MonitorNodeType.DEVICE, "C6-0", "LED001" }, new object[] { device.MonitorNodeType, device.DeviceName, device.DeviceIdentifier });
                Assert.Equal(new[] { "Port A" }, Names(device));
                string[] distributors = Names(device.ListMonitorNodes[0]);
                // Each distributor node's name ends in its number, 1 and 2 as put in the stub's
                // card set.
                Assert.Equal(new[] { ":1", ":2" }, distributors.Select(n => n.Substring(n.Length - 2)));
                Assert.All(device.ListMonitorNodes[0].ListMonitorNodes, n => Assert.Equal(MonitorNodeType.DISTRIBUTOR, n.MonitorNodeType));
                // The report is named after the current day as yyyyMMdd.txt, and each node's name
                // stands on a line ending in CRLF.
                string report = File.ReadAllText(Path.Combine(m_strReportDir, DateTime.Now.ToString("yyyyMMdd") + ".txt"));
                Assert.Contains("C6-0\r\n", report);
                Assert.All(distributors, n => Assert.Contains(n + "\r\n", report));

                // repeated rounds until Stop
                vm.MonitorSetModel.Micro2Dot2 = vm.MonitorSetModel.Report = false;
                vm.MonitorSetModel.MonitorCount = 1;
                // Each round replaces ListMonitorNodes, so a different reference shows that a
                // second round has begun.
                ObservableCollection<CMonitorNodeModel> first = vm.ListMonitorNodes;
                vm.StartMonitor.Execute(null);
                Devices.WaitFor(() => vm.ListMonitorNodes != first);
                // With MonitorCount 1 rounds keep coming, so MonitorEnd is sent only after Stop.
                Devices.Await("MonitorEnd", () => vm.StopMonitor.Execute(null));

                // C6C: DMX, scan and VCS cards
                main.ChangeSoftVersion(SoftVersion.C6C);
                // With MonitorCount back at 0, the round ends on its own, as the first one did.
                vm.MonitorSetModel.MonitorCount = 0;
                // Every listed scan kind except S35 is switched off, leaving S35 to match the scan
                // card the stub answers.
                vm.MonitorSetModel.S38 = vm.MonitorSetModel.S51 = vm.MonitorSetModel.S53 = vm.MonitorSetModel.S55 = false;
                vm.MonitorSetModel.S58 = vm.MonitorSetModel.S60 = vm.MonitorSetModel.S65 = vm.MonitorSetModel.S30 = false;
                Devices.Await("MonitorEnd", () => vm.StartMonitor.Execute(null));
                CMonitorNodeModel port = vm.ListMonitorNodes.Single().ListMonitorNodes.Single();
                Assert.Equal("Port B", port.DeviceName);
                // Port B holds a DMX node and a VCS node, and the scan card hangs under the DMX
                // node.
                Assert.Equal(new[] { "Dmx 1", "Vcs:2" }, Names(port));
                Assert.Equal(new[] { (int)MonitorNodeType.DMX, (int)MonitorNodeType.VCS }, port.ListMonitorNodes.Select(n => (int)n.MonitorNodeType));
                Assert.Equal(new[] { "S35:1" }, Names(port.ListMonitorNodes[0]));
                Assert.Equal(MonitorNodeType.SCANBOARD, port.ListMonitorNodes[0].ListMonitorNodes[0].MonitorNodeType);
            }
        }
    }
}

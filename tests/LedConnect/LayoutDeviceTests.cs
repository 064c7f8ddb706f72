/*
 * Checks that layout work done in the view model ends up in the memory of the controller the
 * fixture provides. Each test builds a MainViewModel on the fixture address, lays out cabinets
 * with the LayoutTests helpers, and runs the commands through LayoutTests.Capture, which returns
 * what the command posts under the given token. The results are then read from the stub's main
 * memory as bytes, or as little-endian 16-bit words through Word and Words, at addresses given by
 * CLedConnectMethod. Because creating a MainViewModel resets CConstant.m_isNetwork, the value is
 * saved when the test class is built and restored in Dispose. The detection test runs a Detecting
 * round on a worker thread and stops it once an error count appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using DeviceStub;
using ObnoVan;
using ObnoVan.LedConnect;
using ObnoVan.LedMonitor;
using ObnoVan.Utilities;
using SoldeTia;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.LedConnect
{
    /// <summary>
    /// The layout jobs that reach the controller, against the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class LayoutDeviceTests : IDisposable
    {
        private const string Address = Tests.DeviceLink.DeviceStubFixture.Address;
        private readonly CDeviceStub m_stub;
        /// <summary>
        /// Taken before any test creates a MainViewModel, because doing so changes this global.
        /// </summary>
        private readonly bool m_bNetwork = CConstant.m_isNetwork;

        public LayoutDeviceTests(Tests.DeviceLink.DeviceStubFixture fixture)
        {
            m_stub = fixture.Stub;
        }

        public void Dispose()
        {
            CConstant.m_isNetwork = m_bNetwork;
        }

        /// <summary>
        /// Picks a 64 x 32 product and adds a 2 x 2 block at (128, 64) to the caller's list, so the
        /// tests can look at the cabinets afterwards.
        /// </summary>
        private static MainViewModel NewConnectedMain(int nPort, List<ShapeBase> block)
        {
            MainViewModel vm = Devices.Main(Address);
            vm.ListMainInfo[0].SelectPort = nPort;
            LayoutTests.ChooseProduct(vm, 64, 32, 1);
            block.AddRange(LayoutTests.Block(vm, 128, 64, 2, 2));
            return vm;
        }

        private int Word(uint uAddr)
        {
            // Little-endian: bytes 0x80, 0x00 give 128.
            return m_stub.ReadMainByte(uAddr) | m_stub.ReadMainByte(uAddr + 1) << 8;
        }

        [Fact]
        public void LayoutIsSentAndSavedToTheController()
        {
            List<ShapeBase> block = new List<ShapeBase>();
            MainViewModel vm = NewConnectedMain(1, block);
            // Numbers the cabinets of the block, which are then sent to port 2.
            vm.CalculateConnectOrder(0, 1, block, 0);

            // Capture returns what the command posts under "SendLedData"; true means the send
            // succeeded.
            Assert.Equal(true, LayoutTests.Capture<object>("SendLedData", () => vm.SendLedDataCmd.Execute(null)));

            // port 2: start, load size (two rotated 64 x 32 cabinets each way), numbered cabinets
            uint p = CLedConnectMethod.m_uMainParamAddr + 16;
            Assert.Equal(new[] { 128, 64, 64, 128, 4 }, new[] { Word(p), Word(p + 2), Word(p + 4), Word(p + 6), Word(p + 8) });
            Assert.Equal(vm.LedConnectData[0].LoadMode.Width, Word(CLedConnectMethod.m_uMainParamAddr + 64));
            // scan address table of port 2, entry n = cabinet numbered n
            foreach (ShapeBase shape in block)
            {
                // Port 2's table starts 0x800 above the base, eight bytes per entry; X and Y are
                // given relative to the block origin (128, 64).
                uint e = CLedConnectMethod.m_uScanAddrBase + 0x800 + (uint)shape.Index * 8;
                Assert.Equal(new[] { 1, 1, shape.Index, shape.Location.X - 128, shape.Location.Y - 64 },
                    new[] { m_stub.ReadMainByte(e), m_stub.ReadMainByte(e + 1), Word(e + 2), Word(e + 4), Word(e + 6) });
            }
            // The entry after the four cabinets holds 0xFF, which ends the table.
            Assert.Equal(0xFF, m_stub.ReadMainByte(CLedConnectMethod.m_uScanAddrBase + 0x800 + 4 * 8));

            Assert.Equal(true, LayoutTests.Capture<object>("SaveLedData", () => vm.SaveLedDataCmd.Execute(null)));
            // The saved copy sits m_uFlashOffset above the live parameters; its cabinet count is
            // 4.
            Assert.Equal(4, Word(CLedConnectMethod.m_uFlashOffset + CLedConnectMethod.m_uMainParamAddr + 16 + 8));

            // With no controller at this address the send posts false.
            vm.ListMainInfo[0].SerialPortName = "127.0.0.72";   // nothing answers there
            Assert.Equal(false, LayoutTests.Capture<object>("SendLedData", () => vm.SendLedDataCmd.Execute(null)));
        }

        /// <summary>C6M: the port-mode dialog as the window opens it, one mode added and picked in its list.</summary>
        private static DisPortModeViewMode AddPortMode(MainViewModel vm, int w, int h, int nx, int ny)
        {
            vm.ChangeSoftVersion(SoftVersion.C6M);
            // The dialog is taken from the message the command posts, not from a window.
            DisPortModeViewMode dlg = LayoutTests.Capture<DisPortModeViewMode>("DisPortModeDlg", () => vm.DisPortModeDlgCmd.Execute(null));
            dlg.SelectDisMode.ModeName = "M";
            dlg.SelectDisMode.SizeX = w;
            dlg.SelectDisMode.SizeY = h;
            dlg.SelectDisMode.NumX = nx;
            dlg.SelectDisMode.NumY = ny;
            dlg.AddDisPortMode.Execute(null);
            dlg.SelectItemChanged.Execute(null);
            return dlg;
        }

        private int[] Words(uint uAddr, int n)
        {
            return Enumerable.Range(0, n).Select(i => Word(uAddr + (uint)i * 2)).ToArray();
        }

        [Fact]
        public void PortModesAndTheirWiringOrderAreSentAndSaved()
        {
            MainViewModel vm = Devices.Main(Address);
            vm.ListMainInfo[0].SelectPort = 1;
            DisPortModeViewMode dlg = AddPortMode(vm, 32, 16, 2, 2);
            // wiring-order dialog: cleared, cell (1,1) wired first, then (0,0), which is turned
            DisPortOrderViewModel order = LayoutTests.Capture<DisPortOrderViewModel>("DisPortOrderDlg", () => dlg.DisPortOrderDlg.Execute(null));
            order.ClearCmd.Execute(null);
            // The order of the calls sets the wiring order: (1,1) first, then (0,0), and the turn
            // applies to the cell selected last.
            order.SetSelectIndex(new List<Point> { new Point(1, 1) });
            order.SetSelectIndex(new List<Point> { new Point(0, 0) });
            order.Rotation = 2;
            Assert.Equal(true, LayoutTests.Capture<object>("ConfirmCmd", () => order.ConfirmCmd.Execute(null)));
            // Hands the selected port modes to the view model, so the send below includes them.
            vm.SetSelectedPortModels(dlg);
            List<ShapeBase> block = LayoutTests.Block(vm, 0, 0, 1, 2);
            vm.CalculateConnectOrder(0, 1, block, 0);

            Assert.Equal(true, LayoutTests.Capture<object>("SendLedData", () => vm.SendLedDataCmd.Execute(null)));
            uint b = CLedConnectMethod.m_uDisPortBase + 0x100000 + 0x1000;   // port 2, cabinet numbered 1
            Assert.Equal(new[] { 0, 1, 32, 16, 2, 2, 4 }, Words(b, 7));
            CDistributorPortOrderModel wiring = vm.ListDisPortSelecteds[0].DisPortOrder;
            for (int i = 0; i < 4; i++)
            {
                Point cell = wiring.CellPoint[i];
                // (1,1) was wired first, giving 0, and (0,0) second, giving 1; unwired cells read
                // 0xFFFF.
                int nPhy = cell == new Point(1, 1) ? 0 : cell == new Point(0, 0) ? 1 : 0xFFFF;
                // Each cell has an eight-byte entry from b + 16: physical order, view address X
                // and Y, then the turn, which is 2 only for (0,0).
                Assert.Equal(new[] { nPhy, wiring.ViewAddress[i].X, wiring.ViewAddress[i].Y, cell == new Point(0, 0) ? 2 : 0 }, Words(b + 16 + (uint)i * 8, 4));
            }

            Assert.Equal(true, LayoutTests.Capture<object>("SaveLedData", () => vm.SaveLedDataCmd.Execute(null)));
            // After the save, the first 48 words of the flash copy match the live ones.
            Assert.Equal(Words(b, 48), Words(CLedConnectMethod.m_uFlashOffset + b, 48));
        }

        [Fact]
        public void SelectingSeveralCellsKeepsTheTurnOfEach()
        {
            MainViewModel vm = Devices.Main(Address);
            DisPortModeViewMode dlg = AddPortMode(vm, 32, 16, 2, 2);
            DisPortOrderViewModel order = LayoutTests.Capture<DisPortOrderViewModel>("DisPortOrderDlg", () => dlg.DisPortOrderDlg.Execute(null));
            order.SetSelectIndex(new List<Point> { new Point(1, 1) });
            order.Rotation = 2;
            // (0,0) and (1,1) selected together: the first one's turn is shown, neither is changed
            order.SetSelectIndex(new List<Point> { new Point(0, 0), new Point(1, 1) });
            Assert.Equal(0, order.Rotation);
            Assert.Equal(true, LayoutTests.Capture<object>("ConfirmCmd", () => order.ConfirmCmd.Execute(null)));
            CDistributorPortOrderModel wiring = dlg.ListDisPortMode[dlg.SelectModeIndex].DisPortOrder;
            // Looks up each point's index in CellPoint and reads its turn: (0,0) keeps 0 and (1,1)
            // keeps 2.
            Assert.Equal(new[] { 0, 2 }, new[] { new Point(0, 0), new Point(1, 1) }.Select(pt => (int)wiring.Rotation[Array.IndexOf(wiring.CellPoint, pt)]));
        }

        [Fact]
        public void PortModeDialogUsesTheGtmCheckOfAGtmController()
        {
            MainViewModel vm = Devices.Main(Address);
            vm.ListMainInfo[0].DistributorType = 2;
            // 512 x 256 on one distributor port: too much for JudgeMode, not for JudgeModeGtm
            DisPortModeViewMode dlg = AddPortMode(vm, 128, 64, 4, 4);
            // The 512 x 256 mode is accepted, which the single entry in the list shows.
            Assert.Single(dlg.ListDisPortMode);
            vm.SetSelectedPortModels(dlg);
            vm.AddShapIndex(LayoutTests.Block(vm, 0, 0, 1, 1)[0]);

            Assert.Equal(true, LayoutTests.Capture<object>("SendLedData", () => vm.SendLedDataCmd.Execute(null)));
            // From four bytes above the base: size 128 x 64, 4 x 4 cabinets, 16 in all.
            Assert.Equal(new[] { 128, 64, 4, 4, 16 }, Words(CLedConnectMethod.m_uDisPortBase + 4, 5));
        }

        [Fact]
        public void DetectionRoundReportsTheHotCabinetAndProtectsThePower()
        {
            List<ShapeBase> block = new List<ShapeBase>();
            MainViewModel vm = NewConnectedMain(0, block);
            foreach (ShapeBase shape in block)
            {
                vm.AddShapIndex(shape);
                shape.Humidity = 40;
                shape.Temperature = 30;
                shape.Power = (int)ShapeBase.PowerControll.CLOSE;
                // Milliseconds (ticks / 10000), so every cabinet counts as recently reported.
                shape.LastTime = DateTime.Now.Ticks / 10000;
            }
            // Cabinet 1 goes over the 60-degree threshold set below, and cabinet 3 has its power
            // on while the others are closed.
            block[1].Temperature = 90;
            block[3].Power = 1;
            DetectSetViewModel set = LayoutTests.Capture<DetectSetViewModel>("DetectSetDlg", () => vm.DetectSetDlgCmd.Execute(null));
            set.detectSetModel.ThresholdTemperature = 60;
            set.detectSetModel.SpecialLight = 30;

            // built on the UI thread (a thread with a synchronization context), run on a worker
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            Detecting detecting;
            try { detecting = new Detecting(vm); }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
            // The refresh interval is cut to 10 through reflection so a round finishes quickly.
            typeof(Detecting).GetField("reFlashTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(detecting, 10);
            Thread worker = new Thread(detecting.StartDetecting) { IsBackground = true };
            worker.Start();
            Stopwatch sw = Stopwatch.StartNew();
            while (vm.CurErrorNum == "" && sw.ElapsedMilliseconds < 10000) Thread.Sleep(10);
            detecting.StopDetecting();
            // The join confirms the worker left StartDetecting after StopDetecting.
            Assert.True(worker.Join(10000));

            Assert.Equal("0/0/1/1", vm.CurErrorNum);
            // Sorted, because the order in which nodes are reported is not fixed.
            Assert.Equal(new[] { 1, 3 }, vm.ListErrorNodes[0].ListErrorNodes[0].ListErrorNodes.Select(n => n.m_Index).OrderBy(i => i));
            // The second power-state byte holds 30, the SpecialLight value set above.
            Assert.Equal(new byte[] { 0, 30 }, new[] { m_stub.ReadMainByte(CLedConnectMethod.m_uPowerStateAddr), m_stub.ReadMainByte(CLedConnectMethod.m_uPowerStateAddr + 1) });

            // what "ErrorMonitorDlg" shows
            ErrorMonitorViewModel errors = new ErrorMonitorViewModel(vm.ListErrorNodes, vm.CurErrorNum);
            // The dialog's text ends with the last part of the error count.
            Assert.EndsWith("1", errors.CurErrorInfo);
        }
    }
}

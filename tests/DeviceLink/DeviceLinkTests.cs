/*
 * Exercises CGaldefenSystem over the network transport against the CDeviceStub that
 * DeviceStubFixture runs at 127.0.0.2. It writes main, distributor, scan-card and micro-board
 * memory and reads each back, expecting the same bytes. The constructor turns the global
 * CConstant.m_isNetwork on and opens the link, and Dispose closes it and restores the flag, so
 * each test gets a freshly opened link.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using ObnoVan;
using ObnoVan.Utilities;
using SoldeTia;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.DeviceLink
{
    /// <summary>
    /// The device link (CGaldefenSystem over CMainDevice, network transport) against the stand-in.
    /// </summary>
    [Collection("Device")]
    public class DeviceLinkTests : IDisposable
    {
        private readonly CGaldefenSystem m_cSystem = new CGaldefenSystem();
        /// <summary>
        /// A field initializer runs before the constructor body sets the flag, so this holds the
        /// earlier value that Dispose puts back.
        /// </summary>
        private readonly bool m_bNetwork = CConstant.m_isNetwork;

        public DeviceLinkTests()
        {
            // OpenSerial is given an IP address rather than a port name, so network mode has to be
            // on before the call.
            CConstant.m_isNetwork = true;
            Assert.True(m_cSystem.OpenSerial(DeviceStubFixture.Address, MainType.Main_C6));
        }

        public void Dispose()
        {
            m_cSystem.CloseSerial();
            CConstant.m_isNetwork = m_bNetwork;
        }

        [Fact]
        public void MainPageWrittenIsReadBack()
        {
            // Pattern makes byte i equal to i * 7 + 1, truncated to a byte: 1, 8, 15, and so on.
            // For i = 37 that is 260, stored as 4.
            byte[] data = Devices.Pattern(256, 7);
            Assert.True(m_cSystem.WriteMainPage(0x10500100, data, 256));

            byte[] read = new byte[256];
            Assert.True(m_cSystem.ReadMainPage(0x10500100, read, 256));
            Assert.Equal(data, read);
        }

        [Fact]
        public void DistributorPageWrittenIsReadBackOnItsMainPort()
        {
            byte[] data = Devices.Pattern(256, 3);
            Assert.True(m_cSystem.SwitchPortEx(1));
            Assert.True(m_cSystem.WriteDisPage(0x01, 2, 0x300, false, data));

            byte[] read = new byte[256];
            Assert.True(m_cSystem.ReadDistributorPage(1, 0x01, 2, 0x300, false, read));
            // The link is switched back before the equality check, so a mismatch still leaves the
            // link off port 1.
            Assert.True(m_cSystem.SwitchPortEx(255));
            Assert.Equal(data, read);
        }

        [Fact]
        public void ScanCardFlashBlockWrittenIsReadBackAndTheWriteReportsItsEnd()
        {
            byte[] data = Devices.Pattern(300, 5);
            ConcurrentQueue<WorkState> states = new ConcurrentQueue<WorkState>();
            BackgroundWorker bw = new BackgroundWorker { WorkerReportsProgress = true };
            // The worker may raise ProgressChanged on another thread, so the states go into a
            // concurrent queue.
            bw.ProgressChanged += (s, e) => states.Enqueue((WorkState)e.UserState);
            Assert.True(m_cSystem.WriteScanMemoryEx(0, 2, 3, 0, 1, 0x808C0000, true, data, data.Length, bw));

            byte[] read = new byte[data.Length];
            Assert.True(m_cSystem.ReadScanMemoryEx(2, 3, 0, 1, 0x808C0000, true, read, read.Length, null));
            Assert.Equal(data, read);
            // Progress reports arrive asynchronously, so the test waits up to two seconds for
            // Finish to show up.
            Assert.True(SpinWait.SpinUntil(() => states.Contains(WorkState.Finish), 2000));
        }

        [Fact]
        public void MicroBoardFlashBlockWrittenIsReadBack()
        {
            byte[] data = Devices.Pattern(300, 11);
            Assert.True(m_cSystem.WriteMicroMemoryEx(0, 0, 0x01, 4, 2, 5, 0, 0x2000, true, data, data.Length, null));

            byte[] read = new byte[data.Length];
            Assert.True(m_cSystem.ReadMicroMemoryEx(0, 0x01, 4, 2, 5, 0, 0x2000, true, read, read.Length, null));
            Assert.Equal(data, read);
        }

        [Fact]
        public void NoDeviceAtTheAddressGivesNoLinkAndNoPage()
        {
            CGaldefenSystem cSystem = new CGaldefenSystem();
            Assert.False(cSystem.OpenSerial("127.0.0.3", MainType.Main_C6));
            // cSystem was never opened, so the read must report failure rather than return a page.
            Assert.False(cSystem.ReadDistributorPage(0, 0x01, 0, 0x300, false, new byte[256]));
        }
    }
}

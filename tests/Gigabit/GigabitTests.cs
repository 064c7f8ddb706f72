/*
 * Drives the gigabit scan-card dialog through its view models against the shared DeviceStubFixture
 * device. It then reads card memory back over a second CGaldefenSystem link to see what arrived.
 * The constructor opens the dialog from a MainViewModel on the network link. It also registers a
 * handler that fills every card-selection dialog from m_nPort and m_strRange and validates it, so
 * a test sets those two fields before running a command. Sent captures what a command sends on a
 * messenger token, Run waits for the command's waiting box to end, and Read fetches card memory.
 * Dispose removes the handlers, closes the link, restores the global network flag and deletes the
 * temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.GigabitAdvanced;
using ObnoVan.GigabitAdvanced.GigabitAptitude;
using ObnoVan.GigabitAdvanced.Method;
using ObnoVan.MicroAdvanced;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;
using SoldeTia;
using SoldeTia.GigabitAdvanced;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Tests.DeviceLink;
using Xunit;

namespace Tests.Gigabit
{
    /// <summary>
    /// The gigabit scan-card dialog ("CorrectionDlg") driven as GigabitAdvancedView and its dialogs drive it,
    /// against the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class GigabitTests : IDisposable
    {
        /// <summary>
        /// A field initializer, so this is read before the constructor switches to the network
        /// link; Dispose restores it.
        /// </summary>
        private readonly bool m_bNetwork = CConstant.m_isNetwork;
        /// <summary>
        /// Handlers compare against this thread so they ignore messages that worker threads send on
        /// the same tokens.
        /// </summary>
        private readonly int m_nThread = Thread.CurrentThread.ManagedThreadId;
        private readonly MainViewModel m_vmMain;
        private readonly GigabitAdvancedViewModel m_vm;
        private readonly CGaldefenSystem m_cLink = new CGaldefenSystem();
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "gigabit" + Guid.NewGuid().ToString("N"));
        private int m_nPort;
        private string m_strRange;   // null: all cards
        private SelectGigabitViewModel m_vmSelect;

        public GigabitTests()
        {
            // With no synchronization context, completions that the dialog's workers post go to
            // thread-pool threads, so Run's wait on this thread can see the work end.
            SynchronizationContext.SetSynchronizationContext(null);
            Directory.CreateDirectory(m_strDir);
            m_vmMain = Devices.Main(DeviceStubFixture.Address);
            m_vm = Sent<GigabitAdvancedViewModel>("CorrectionDlg", () => m_vmMain.CorrectionDlgCmd.Execute(null));
            // the card selection dialog as the user fills it in
            foreach (string token in new[] { "SelectGigabit", "ReadGigabit" })
            {
                // This plays the user. Whichever selection dialog a command opens is filled from
                // m_nPort and m_strRange and validated, and the last one is kept in m_vmSelect for
                // the assertions.
                Messenger.Default.Register<object>(this, token, o =>
                {
                    if (Thread.CurrentThread.ManagedThreadId != m_nThread) return;
                    m_vmSelect = (SelectGigabitViewModel)o;
                    // 0 selects all cards; 1 uses the range in GigabitIndexInfo.
                    m_vmSelect.IsAllGigabit = m_strRange == null ? 0 : 1;
                    m_vmSelect.SelectMainPort = m_nPort;
                    m_vmSelect.GigabitIndexInfo = m_strRange;
                    m_vmSelect.ValidationCmd.Execute(null);
                });
            }
            // Read uses this link to inspect card memory without going through the dialog.
            Assert.True(m_cLink.OpenSerial(DeviceStubFixture.Address, MainType.Main_C6));
        }

        public void Dispose()
        {
            // This removes every handler registered with this object as recipient, including the
            // ModifyAdjustValue one that a test adds.
            Messenger.Default.Unregister(this);
            m_cLink.CloseSerial();
            CConstant.m_isNetwork = m_bNetwork;
            Directory.Delete(m_strDir, true);
        }

        private CGigabitSettingData Data { get { return m_vm.GigabitSettingViewModel.GigabitSettingData; } }

        /// <summary>What the command sends on token (from this test's thread).</summary>
        private T Sent<T>(string token, Action command) where T : class
        {
            T got = null;
            object me = new object();
            // got ends up as the last message from this thread, cast with as. It is therefore null
            // when nothing of type T was sent.
            Messenger.Default.Register<object>(me, token, o => { if (Thread.CurrentThread.ManagedThreadId == m_nThread) got = o as T; });
            try { command(); } finally { Messenger.Default.Unregister<object>(me, token); }
            return got;
        }

        /// <summary>Runs a device command to its end as the waiting box shows it; true when it reports success.</summary>
        private bool Run(Action command)
        {
            // This is null when the command sends no waiting box, for example when the card range
            // fails validation.
            CircularWaitingBoxViewModel box = Sent<CircularWaitingBoxViewModel>("SendProgress", command);
            Assert.NotNull(box);
            // PicPrompt turning non-null marks the end of the work. A timeout after 30 seconds
            // fails the test.
            Assert.True(SpinWait.SpinUntil(() => box.CircularWaitingBoxModel.PicPrompt != null, 30000));
            string strText = box.CircularWaitingBoxModel.TextPrompt;
            // Any other prompt text, such as a failure message, gives false.
            return strText == MainViewModel.GetTextValue("SendSuccess") || strText == MainViewModel.GetTextValue("SaveSuccess");
        }

        private byte[] Read(int nPort, int nIndex, byte byExtend, byte byType, uint uAddr, bool bFlash, int nLength, CGaldefenSystem link = null)
        {
            byte[] data = new byte[nLength];
            Assert.True((link ?? m_cLink).ReadScanMemoryEx(nPort, nIndex, byExtend, byType, uAddr, bFlash, data, nLength, null));
            return data;
        }

        [Fact]
        public void ParametersGoToTheChosenCardsOfTheChosenPortOnly()
        {
            Data.RgbOrder = 3;
            Data.ScanNumIndex = 15;
            m_nPort = 1;
            m_strRange = "7-9";
            Assert.True(Run(() => m_vm.GigabitSettingViewModel.SendCmd.Execute(null)));

            // With false, the protocol returns address/value register pairs as they are sent to
            // cards; with true, it returns the full register image.
            byte[] pairs = new GigabitMethodProtocol().GenRegDataForSend(m_vmMain, false, Data);
            // The one-based range 7-9 becomes card indices 6, 7 and 8.
            for (int i = 6; i < 9; i++)
            {
                Assert.Equal(pairs, Read(1, i, 0x00, 0x09, 0, false, 256).Take(pairs.Length));
            }
            // Card 6 on port 0 stays all zeros, because the send went to port 1 only.
            Assert.All(Read(0, 6, 0x00, 0x09, 0, false, 256), b => Assert.Equal(0, b));
        }

        [Fact]
        public void WorkGoesToTheChosenControllerAndEachCabinetsCorrectionToItsOwn()
        {
            using (CDeviceStub stub = Devices.Stub("127.0.0.122"))
            {
                MainViewModel main = Devices.Main(DeviceStubFixture.Address, stub.Address);
                // Each controller gets one 2 x 1 cabinet on port 1, at x 0 and x 2. So screen
                // columns 1-2 belong to the first controller and columns 3-4 to the second.
                main.LedConnectData[0].MainPortData[1].ListShapes.Add(new ShapeBase { Index = 0, Location = new Point(0, 0), Size = new Size(2, 1) });
                main.LedConnectData[1].MainPortData[1].ListShapes.Add(new ShapeBase { Index = 0, Location = new Point(2, 0), Size = new Size(2, 1) });
                GigabitAdvancedViewModel vm = Sent<GigabitAdvancedViewModel>("CorrectionDlg", () => main.CorrectionDlgCmd.Execute(null));
                CGaldefenSystem second = new CGaldefenSystem();
                Assert.True(second.OpenSerial(stub.Address, MainType.Main_C6));

                m_nPort = 5;            // "1B": port B of the second controller
                m_strRange = "3";
                Assert.True(Run(() => vm.GigabitSettingViewModel.SendCmd.Execute(null)));
                byte[] pairs = new GigabitMethodProtocol().GenRegDataForSend(main, false, vm.GigabitSettingViewModel.GigabitSettingData);
                // Port 5 arrives at port 1 of the second link, and the range "3" arrives at card
                // index 2.
                Assert.Equal(pairs, Read(1, 2, 0x00, 0x09, 0, false, 256, second).Take(pairs.Length));
                // The same card on the first controller is left untouched.
                Assert.All(Read(1, 2, 0x00, 0x09, 0, false, 256), b => Assert.Equal(0, b));

                string path = Path.Combine(m_strDir, "screen.txt");   // row, column, 3 x 3 coefficients
                File.WriteAllLines(path, new[] { "1,1,0.5,0,0,0,1,0,0,0,1", "1,4,1,0,0,0,0.2,0,0,0,1" });
                Assert.True(vm.GigabitCorrectionViewModel.ImportFile(path));
                m_strRange = null;      // all controllers
                Assert.True(Run(() => vm.GigabitCorrectionViewModel.SendCorrectCmd.Execute(null)));
                // Each pixel takes 9 bytes, each a coefficient times 255 truncated, so 0.5 gives
                // 127 and 1 gives 255. The tenth byte starts column 2, which is not in the file,
                // and it reads 255.
                Assert.Equal(new byte[] { 127, 0, 0, 0, 255, 0, 0, 0, 255, 255 }, Read(1, 0, 0xFF, 0xFF, 0x20000, false, 10));
                // Column 4 is the second pixel of the second cabinet. Column 3 keeps the identity
                // 255,0,0,0,255,0,0,0,255, and column 4 has 0.2 x 255 = 51 in its fifth byte.
                Assert.Equal(new byte[] { 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 0, 0, 0, 51 }, Read(1, 0, 0xFF, 0xFF, 0x20000, false, 14, second));
                second.CloseSerial();
            }
        }

        [Fact]
        public void ConfigFileReadsBackWhatItWrote()
        {
            string path = Path.Combine(m_strDir, "panel.ycfg");
            Data.LoadX = 2;
            Data.J3Order = 7;
            Data.ScanOrder = 1;
            Data.FrameRate = 1;
            Data.m_byGamaTable[9] = 0x5A;
            GigabitSettingViewModel vm = m_vm.GigabitSettingViewModel;
            Assert.True(vm.SaveFile(path));

            // Each value is changed before the import, so the check below passes only if
            // ImportFile restored it.
            Data.LoadX = 5;
            Data.J3Order = 3;
            Data.ScanOrder = 0;
            Data.FrameRate = 0;
            Data.m_byGamaTable[9] = 0;
            Assert.True(vm.ImportFile(path));
            Assert.Equal(new[] { 2, 7, 1, 1, 0x5A }, new[] { Data.LoadX, Data.J3Order, Data.ScanOrder, Data.FrameRate, Data.m_byGamaTable[9] });
            Assert.Equal("panel.ycfg", Data.m_strFileName);
            // The imported file's name and raw bytes are also kept on the settings.
            Assert.Equal(File.ReadAllBytes(path), Data.m_byFileData);

            File.WriteAllText(path, "not a config");
            Assert.False(vm.ImportFile(path));
        }

        [Fact]
        public void WizardOrdersAndValuesArePackedIntoTheRegisters()
        {
            AptitudeBaseViewModel wizard = Sent<AptitudeBaseViewModel>("AptitudeSet", () => m_vm.GigabitSettingViewModel.AptitudeSetCmd.Execute(null));
            InterfaceOrderViewModel order = Sent<InterfaceOrderViewModel>("InterfaceOrder", () => wizard.AptitudeParViewModel.InterfaceOrderCmd.Execute(null));
            order.ListData[0].JOrder = 3;
            order.EnterCmd.Execute(null);
            DotOrderViewModel dot = Sent<DotOrderViewModel>("DotOrder", () => wizard.AptitudeParViewModel.DotOrderCmd.Execute(null));
            dot.CDotOrderModel.F8DotOrder = 1;
            dot.CDotOrderModel.ScanOrder = 1;
            dot.EnterCmd.Execute(null);
            Data.LoadX = 40;
            Data.LoadY = 40;
            m_vmMain.m_vmLight.LightModel.Light = 200;

            GigabitMethodProtocol protocol = new GigabitMethodProtocol();
            // The full image is 4096 bytes; everything past the first 256 is filler 0xFF.
            byte[] image = protocol.GenRegDataForSend(m_vmMain, true, Data);
            Assert.Equal(4096, image.Length);
            Assert.All(image.Skip(256), b => Assert.Equal(0xFF, b));
            Assert.Equal(0x21, image[97]);                     // F8 dot order bit 0, scan order bit 5
            Assert.Equal(new byte[] { 4, 5, 2, 3 }, image.Skip(112).Take(4));   // J1 = 3, J2 = 2
            Assert.Equal(new byte[] { 0x00, 0x00, 0x2D }, image.Skip(68).Take(3)); // 1280 x 1280 dots: 11 + 11 bits
            // Brightness 200 from the main window's light model lands in byte 8.
            Assert.Equal(200, image[8]);

            byte[] pairs = protocol.GenRegDataForSend(m_vmMain, false, Data);
            // The register addresses are 7 to 21 and 35 to 144, 125 in all, so the pair form is
            // 250 bytes.
            byte[] addrs = Enumerable.Range(7, 15).Concat(Enumerable.Range(35, 110)).Select(i => (byte)i).ToArray();
            Assert.Equal(addrs, pairs.Where((b, i) => i % 2 == 0));
            // Each odd byte is the image value at the address just before it.
            Assert.Equal(addrs.Select(a => image[a]), pairs.Where((b, i) => i % 2 == 1));
        }

        [Fact]
        public void TimingIsCalculatedFromTheValues()
        {
            GigabitSettingViewModel vm = m_vm.GigabitSettingViewModel;
            vm.MaxChangeMonment();                              // line time 1000 / 8 / dclk 6 - 3
            // Worked: 1000 / 8 = 125, then 125 / 6 = 20 in integer division, and 20 - 3 = 17.
            Assert.Equal(17, vm.MaxChangeScanMoment);

            Data.GrayLevel = 0;
            Data.ScanNumIndex = 15;
            vm.RefreshDisplayEffect();
            Assert.Equal(new[] { 2, 62, 148, 190, 768, 2028, 6, 888, 1140 }, new[] { Data.Refnum, Data.ChangeGrayTime,
                Data.LatNumA, Data.LatNumB, Data.OeDelayNum, Data.OeNum, Data.OeMin, Data.WeightBasisA, Data.WeightBasisB });

            Data.InlinePeriod = 1;                              // no group repeat: all the time goes to the gray change
            vm.RefreshDisplayEffect();
            Assert.Equal(new[] { 1, 401 }, new[] { Data.Refnum, Data.ChangeGrayTime });
        }

        [Fact]
        public void GammaEditsAndImportAreKeptInTheSettings()
        {
            string path = Path.Combine(m_strDir, "gamma.ycfg");
            Assert.True(m_vm.GigabitSettingViewModel.SaveFile(path));    // gamma 2.8
            GammaTableViewModel gamma = Sent<GammaTableViewModel>("GammaSet", () => m_vm.GigabitSettingViewModel.GammaSetCmd.Execute(null));
            gamma.GammaTableModel.GammaValue = 22;
            // OK copies the value and the table into the settings; the table is stored as
            // little-endian 16-bit pairs in m_byGamaTable.
            gamma.OKCmd.Execute(null);
            Assert.Equal(22, Data.m_nGammaValue);
            Assert.Equal(gamma.GammaTableModel.ListGammaData.Select(d => d.RED), Enumerable.Range(0, 256).Select(i => Data.m_byGamaTable[2 * i] | Data.m_byGamaTable[2 * i + 1] << 8));
            // Before any gray level change, the top entry is 16383, which is 2^14 - 1.
            Assert.Equal(16383, gamma.GammaTableModel.ListGammaData[255].RED);

            gamma = Sent<GammaTableViewModel>("GammaSet", () => m_vm.GigabitSettingViewModel.GammaSetCmd.Execute(null));
            // Importing the file saved before the edit brings the gamma back to 28.
            Assert.True(gamma.ImportFile(path));
            gamma.GammaTableModel.GrayLevel = 0;
            // Gray level 0 lowers the end value to 4095, which the table's last entry (bytes 510
            // and 511) then takes.
            gamma.GrayChangedCmd.Execute(null);
            Assert.Equal(4095, gamma.GammaTableModel.EndValue);
            gamma.OKCmd.Execute(null);
            Assert.Equal(new[] { 28, 0 }, new[] { Data.m_nGammaValue, Data.GrayLevel });
            Assert.Equal(4095, Data.m_byGamaTable[510] | Data.m_byGamaTable[511] << 8);
        }

        [Fact]
        public void CorrectionOfA64x32CardIsReadToAFileImportedEditedAndSent()
        {
            Data.LoadX = 2;
            Data.LoadY = 1;
            // 64 x 32 pixels of 9 bytes each make 18432 bytes, or 72 pages of 256. The i / 256
            // term makes each page differ, since i * 7 alone repeats every 256 bytes.
            byte[] card = Enumerable.Range(0, 64 * 32 * 9).Select(i => (byte)(i * 7 + i / 256)).ToArray();
            // The data goes straight into the flash of card 1 on port 2, the card that port 2 and
            // the range "2" select below.
            Assert.True(m_cLink.WriteScanMemoryEx(0, 2, 1, 0xFF, 0xFF, 0x808D0000, true, card, card.Length, null));
            GigabitCorrectionViewModel vm = m_vm.GigabitCorrectionViewModel;
            string path = Path.Combine(m_strDir, "card.yAdj");
            m_nPort = 2;
            m_strRange = "2";
            // This opens the selection dialog on the ReadGigabit token, which the constructor's
            // handler fills and validates.
            vm.ReadGigabitCmd.Execute(null);
            Assert.True(m_vmSelect.SelectOK);
            Assert.True(Run(() => vm.ReadCorrectFromCard(path)));
            byte[] file = File.ReadAllBytes(path);
            Assert.Equal("galdefenAdjust", Encoding.ASCII.GetString(file, 0, 14));
            // Bytes 16 to 19 hold width 64 and height 32 as big-endian 16-bit values, and the card
            // data starts at byte 256.
            Assert.Equal(new byte[] { 0, 64, 0, 32 }, file.Skip(16).Take(4));
            Assert.Equal(card, file.Skip(256));

            Assert.True(vm.ImportBoxFile(path));
            Assert.Equal(64 * 32, vm.AdjustTable.Rows.Count);
            // Row r, column c holds card byte 9 * r + c, so row 1, column 4 is byte 13.
            Assert.Equal((int)card[13], (int)vm.AdjustTable.Rows[1][4]);
            // Points are (column, row), so they select bytes 13 and 2047 * 9 = 18423.
            vm.SetSelectIndex(new List<Point> { new Point(4, 1), new Point(0, 2047) });
            Messenger.Default.Register<object>(this, "ModifyAdjustValue", o => { ((ModifyAdjustAreaViewModel)o).ColorValue = 77; ((ModifyAdjustAreaViewModel)o).OKCmd.Execute(null); });
            vm.ModifyAdjustValueCmd.Execute(null);
            card[13] = 77;
            card[2047 * 9] = 77;

            Assert.True(Run(() => vm.SendCorrectCmd.Execute(null)));
            Assert.Equal(card.Take(512), Read(2, 1, 0xFF, 0xFF, 0x20000, false, 512));
            // 71 * 256 = 18176 is the start of the last 256-byte page, which holds the edited byte
            // 18423.
            Assert.Equal(card.Skip(71 * 256), Read(2, 1, 0xFF, 0xFF, 0x20000 + 71 * 256, false, 256));
        }

        [Fact]
        public void CorrectionEnableIsSavedIntoTheSavedRegisterImage()
        {
            Data.RgbOrder = 4;
            m_vm.GigabitCorrectionViewModel.GigabitAdvancedData.m_bCorrection = true;
            m_vm.GigabitCorrectionViewModel.GigabitAdvancedData.m_nCorectionPrecise = 1;
            Assert.True(Run(() => m_vm.GigabitCorrectionViewModel.CorrectionEnCmd.Execute(null)));

            // Card 0x1FF of port 3 receives, at address 0, the pair for register 0x49 with value
            // 0x0D.
            Assert.Equal(new byte[] { 0x49, 0x0D }, Read(3, 0x1FF, 0xFF, 0xFF, 0, false, 2));
            byte[] image = new GigabitMethodProtocol().GenRegDataForSend(m_vmMain, true, Data);
            image[0x49] = 0x0D;
            // The saved flash copy is the full register image with register 0x49 replaced by 0x0D.
            Assert.Equal(image.Take(512), Read(3, 0x1FF, 0xFF, 0xFF, 0x808C0000, true, 512));
        }

        [Fact]
        public void CardRangesAreReadAsOneBasedListsAndABadRangeSendsNothing()
        {
            m_nPort = 3;
            m_strRange = "x-3";
            // A range that fails validation stops the command before any waiting box is sent.
            Assert.Null(Sent<CircularWaitingBoxViewModel>("SendProgress", () => m_vm.GigabitSettingViewModel.SendCmd.Execute(null)));
            Assert.False(m_vmSelect.SelectOK);

            m_vmSelect.GigabitIndexInfo = "1-3;5";
            Assert.True(m_vmSelect.ValidationSelect());
            // Ranges are inclusive, ';' separates parts and numbers are one-based, so 1-3;5
            // becomes 0, 1, 2 and 4.
            Assert.Equal(new[] { 0, 1, 2, 4 }, m_vmSelect.SelectGigabitData.m_listGigabitIndex);
            Assert.Equal(3, m_vmSelect.SelectGigabitData.m_nMainPort);
            // Zero, a reversed range and an empty string are each rejected.
            foreach (string strBad in new[] { "0", "3-1", "" })
            {
                m_vmSelect.GigabitIndexInfo = strBad;
                Assert.False(m_vmSelect.ValidationSelect());
            }
        }
    }
}

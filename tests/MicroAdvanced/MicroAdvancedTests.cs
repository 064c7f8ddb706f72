/*
 * Drives the micro-board advanced settings window and the system-debug tabs through their view
 * models, on a MainViewModel linked to DeviceStubFixture.Address. What was written is checked by
 * reading board memory back through the scan-debug tab. The helpers answer the board-selection
 * dialog by replying to "SelectMicro" and validating, wait for the progress box to finish, import
 * a saved settings file, and read a board's RAM into a .dat file. Each instance works in its own
 * temporary folder, which Dispose deletes, and restores the global CConstant.m_isNetwork saved at
 * construction. The collection keeps these tests from running alongside others that use the same
 * globals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.MicroAdvanced;
using ObnoVan.MicroAdvanced.Table;
using ObnoVan.SystemDebug;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;
using SoldeTia;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using Tests.DeviceLink;
using Tests.LedConnect;
using Xunit;

namespace Tests.MicroAdvanced
{
    /// <summary>
    /// Micro-board advanced settings and system debugging, through their view models on the real
    /// MainViewModel, against the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class MicroAdvancedTests : IDisposable
    {
        private readonly bool m_bNetwork = CConstant.m_isNetwork;
        /// <summary>
        /// Built per test instance, so each test starts from a main model linked to the fixture's
        /// address.
        /// </summary>
        private readonly MainViewModel m_main = Devices.Main(DeviceStubFixture.Address);
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "MicroTests" + Guid.NewGuid().ToString("N"));

        public MicroAdvancedTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            CConstant.m_isNetwork = m_bNetwork;
            Directory.Delete(m_strDir, true);
        }

        /// <summary>What SelectMicroView does: the user's choice, then its validation.</summary>
        private static CircularWaitingBoxViewModel Selecting(Action<SelectMicroViewModel> choose, Action send)
        {
            // The handler fills the choice and validates inside the send, so the dialog is
            // answered before the command goes on; the progress box sent on "SendProgress" is
            // returned, or null when none is sent.
            object me = new object();
            Messenger.Default.Register<object>(me, "SelectMicro", o => { choose((SelectMicroViewModel)o); ((SelectMicroViewModel)o).ValidationCmd.Execute(null); });
            try { return LayoutTests.Capture<CircularWaitingBoxViewModel>("SendProgress", send); }
            finally { Messenger.Default.Unregister<object>(me, "SelectMicro"); }
        }

        private static bool Succeeded(CircularWaitingBoxViewModel box)
        {
            // Waits up to 60 s for the work to end and fails the test otherwise; the result is
            // true only when PicPrompt equals the fixed string in the return.
            Assert.True(SpinWait.SpinUntil(() => box.CircularWaitingBoxModel.IsWorkEnd, 60000));
            return box.CircularWaitingBoxModel.PicPrompt == "\ue659";
        }

        /// <summary>The settings the user imports first: micro boards of type 2 (Micro 1.9), a few changed values.</summary>
        private MicroSettingViewModel ImportSettings(MicroAdvancedViewModel vm, CMicroAdvancedData data)
        {
            data.m_nMicroTypeIndex = 1;
            data.m_nLoadX = 300;
            data.m_nRedCoefficient = 0x1C;
            data.m_nGammaValue = 22;
            // The gamma table is built after the gamma value is set, so the file saved below holds
            // the table for 22.
            data.GenDefaultGamma();
            string strFile = Path.Combine(m_strDir, "board.ycfg");
            Assert.True(data.SaveFile(strFile));
            // The caller's data object keeps the same values and serves later to build the
            // expected bytes.
            Assert.True(vm.MicroSettingViewModel.ImportFile(strFile));
            return vm.MicroSettingViewModel;
        }

        /// <summary>The scan tab reads a micro board's RAM (type index 1: Micro 1.9) into a .dat.</summary>
        private byte[] ReadBoard(ScanDebugViewModel vm, int nPort, string strDis, int nDisPort, string strBoard, string strAddr, int nLen)
        {
            vm.ScanExtendIndex = 2;
            vm.ScanTypeIndex = 1;
            vm.MainPortIndex = nPort;
            vm.DistributorIndex = strDis;
            vm.DistributorPortIndex = nDisPort;
            vm.ScanIndex = strBoard;
            vm.OprAddr = strAddr;
            vm.OprLength = nLen;
            // The reads target RAM rather than flash.
            vm.IsFlash = false;
            string strFile = Path.Combine(m_strDir, "board.dat");
            // The same board.dat is overwritten by every read, so its bytes are taken right after
            // the result arrives.
            Assert.Equal(true, Devices.Await("SystemDebugResult", () => vm.ReadScanData(strFile)));
            return File.ReadAllBytes(strFile);
        }

        [Fact]
        public void RegisterPageAndGammaTableSentToAllBoardsAreReadBackFromEachBoard()
        {
            MicroAdvancedViewModel vmAdvanced = new MicroAdvancedViewModel(m_main);
            CMicroAdvancedData data = new CMicroAdvancedData();
            ImportSettings(vmAdvanced, data);
            // MicroDebug sends the table window's view model on "MicroAdvancedDebug".
            MicroDataTableViewModel vm = LayoutTests.Capture<MicroDataTableViewModel>("MicroAdvancedDebug", vmAdvanced.MicroDebug);

            vm.BaseRegViewModel.AllSelect = true;
            // All registers are selected; table 0 (registers) and table 1 (gamma) are then each
            // sent to every board.
            vm.BaseRegViewModel.AllSelectCmd.Execute(null);
            vm.TableIndex = 0;
            Assert.Equal(true, Devices.Await("SendResult", () => vm.SendToCardCmd.Execute(null)));
            vm.TableIndex = 1;
            Assert.Equal(true, Devices.Await("SendResult", () => vm.SendToCardCmd.Execute(null)));

            // the register table holds what the settings give, so every board got the settings' register page
            byte[] byGamma = vm.GammaTableViewModel.GammaTableModel.ListGammaData.SelectMany(g => BitConverter.GetBytes((ushort)g.RED)).ToArray();
            ScanDebugViewModel vmScan = new SystemDebugViewModel(m_main).ScanDebugViewModel;
            // Two boards at different places, one with the board index "1A", show that the send
            // reached more than one board.
            foreach (var board in new[] { new { Port = 0, Dis = "2", DisPort = 1, Index = "5" }, new { Port = 3, Dis = "0", DisPort = 7, Index = "1A" } })
            {
                // 256 bytes at address "0" must equal the register page the settings give, and 512
                // bytes at "1000" must equal the gamma words.
                Assert.Equal(data.GenRegDataForSend(), ReadBoard(vmScan, board.Port, board.Dis, board.DisPort, board.Index, "0", 256));
                Assert.Equal(byGamma, ReadBoard(vmScan, board.Port, board.Dis, board.DisPort, board.Index, "1000", 512));
            }
        }

        [Fact]
        public void SettingsSavedToFlashOfAllBoardsAreReadBackFromOne()
        {
            MicroAdvancedViewModel vmAdvanced = new MicroAdvancedViewModel(m_main);
            CMicroAdvancedData data = new CMicroAdvancedData();
            MicroSettingViewModel vm = ImportSettings(vmAdvanced, data);

            // IsAllMicro 0 selects every board for the save.
            Assert.True(Succeeded(Selecting(s => s.IsAllMicro = 0, () => vm.SendToCardCmd.Execute("True"))));

            // other settings in the window, then the boards' own: port B, distributor 3, its port 1, board 6
            string strOther = Path.Combine(m_strDir, "other.ycfg");
            Assert.True(new CMicroAdvancedData { m_nMicroTypeIndex = 1 }.SaveFile(strOther));
            // Importing other settings first means the values checked below can only come from the
            // board.
            Assert.True(vm.ImportFile(strOther));
            CMicroAdvancedData got = null;
            // The read result is sent on "EnableControls" with the data read.
            Messenger.Default.Register<object>(this, "EnableControls", o => got = (CMicroAdvancedData)o);
            try
            {
                Assert.True(Succeeded(Selecting(s => { s.SelectMainPort = 1; s.DisIndex = 3; s.DisPort = 1; s.MicroIndexInfo = "6"; },
                    () => vm.ReadFromCardCmd.Execute(null))));
            }
            finally { Messenger.Default.Unregister<object>(this, "EnableControls"); }

            Assert.NotNull(got);
            Assert.Equal(300, got.m_nLoadX);
            Assert.Equal(0x1C, got.m_nRedCoefficient);
            Assert.Equal(data.m_byGamaTable, got.m_byGamaTable);
            Assert.Equal(data.m_byGrayTable, got.m_byGrayTable);
            // Only the length of the saved PWM table is compared, since the table read back can be
            // longer.
            Assert.Equal(data.m_byPWMTable, got.m_byPWMTable.Take(data.m_byPWMTable.Length));
            Assert.Equal(data.m_byScanDotData, got.m_byScanDotData);   // types 2/6/8 keep it at 0x808C8000
            Assert.Equal(data.m_byPinNCArray, got.m_byPinNCArray);
        }

        [Fact]
        public void SettingsExportedToYcfgAreImportedAndTheWindowKeepsItsDefaultFile()
        {
            MicroAdvancedViewModel vmAdvanced = new MicroAdvancedViewModel(m_main);
            CMicroAdvancedData data = new CMicroAdvancedData();
            MicroSettingViewModel vm = ImportSettings(vmAdvanced, data);
            string strFile = Path.Combine(m_strDir, "export.ycfg");
            Assert.True(vm.SaveFile(strFile));
            // FileName follows the last file imported.
            Assert.True(vm.ImportFile(Path.Combine(m_strDir, "board.ycfg")) && vm.ImportFile(strFile));
            Assert.Equal("export.ycfg", vm.FileName);
            // Exporting the imported settings unchanged gives a file identical to the one
            // imported.
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_strDir, "board.ycfg")), File.ReadAllBytes(strFile));

            string strBad = Path.Combine(m_strDir, "bad.ycfg");
            File.WriteAllText(strBad, "no settings");
            // A file without settings and a missing file are both refused, and FileName keeps the
            // last good import.
            Assert.False(vm.ImportFile(strBad));
            Assert.False(vm.ImportFile(Path.Combine(m_strDir, "none.ycfg")));
            Assert.Equal("export.ycfg", vm.FileName);

            // closing saves the default file, the next window loads it
            vmAdvanced.ClosingCmd.Execute(null);
            MicroAdvancedViewModel vmNext = new MicroAdvancedViewModel(m_main);
            // WindowLoadedCmd sends the loaded data on "EnableControls"; the default file
            // Config.ycfg holds the LoadX 300 in effect when the first window closed.
            CMicroAdvancedData shown = (CMicroAdvancedData)Devices.Await("EnableControls", () => vmNext.WindowLoadedCmd.Execute(null));
            Assert.Equal("Config.ycfg", vmNext.MicroSettingViewModel.FileName);
            Assert.Equal(300, shown.m_nLoadX);
        }

        [Fact]
        public void GammaTableRefusesASettingsFileThatDoesNotLoad()
        {
            CMicroAdvancedData data = new CMicroAdvancedData();
            GammaTableViewModel vm = new GammaTableViewModel(data);
            byte[] byGamma = data.m_byGamaTable;
            string strBad = Path.Combine(m_strDir, "bad.ycfg");
            File.WriteAllText(strBad, "no settings");
            Assert.False(vm.ImportFile(strBad));
            // A failed import leaves the very same array in place, not just equal values.
            Assert.Same(byGamma, data.m_byGamaTable);
        }

        [Fact]
        public void DotTableImportKeepsTheFirstValuesOfAFileLongerThanTheTable()
        {
            CMicroAdvancedData data = new CMicroAdvancedData();
            DotTableViewModel vm = new DotTableViewModel(data);
            string strFile = Path.Combine(m_strDir, "dots.txt");
            // The file holds m_TotalDot + 2 comma-separated numbers counting from 0, so the last
            // two have no place in the table.
            File.WriteAllText(strFile, string.Join(",", Enumerable.Range(0, data.m_TotalDot + 2)));
            vm.ImportFile(strFile);
            Assert.Equal(data.m_TotalDot, vm.ListDotTableModel.Count);
            Assert.Equal(new[] { 0, 1, data.m_TotalDot - 1 }, new[] { vm.ListDotTableModel[0].DotValue, vm.ListDotTableModel[1].DotValue, vm.ListDotTableModel[data.m_TotalDot - 1].DotValue });
        }

        [Fact]
        public void FileWrittenToScanCardMemoryIsReadBackToAnEqualDatAndTheTabKeepsItsSettings()
        {
            SystemDebugViewModel vmDebug = new SystemDebugViewModel(m_main);
            ScanDebugViewModel vm = vmDebug.ScanDebugViewModel;
            // 1024 bytes of i*13 + 7, kept to the low byte by the cast.
            byte[] data = Enumerable.Range(0, 1024).Select(i => (byte)(i * 13 + 7)).ToArray();
            string strFile = Path.Combine(m_strDir, "scan.dat"), strRead = Path.Combine(m_strDir, "read.dat");
            File.WriteAllBytes(strFile, data);
            vm.ScanExtendIndex = 0;
            vm.ScanTypeIndex = 2;
            vm.ScanIndex = "3";
            vm.MainPortIndex = 1;
            vm.OprAddr = "20000";
            vm.IsFlash = false;
            // Loading the file also sets OprLength to its 1024 bytes, as the reopened tab shows
            // below.
            Assert.True(vm.SetWriteFile(strFile));
            vm.FileSelect = true;

            // the button pressed decides, whichever radio button is set
            vm.IsRead = true;
            Assert.Equal(true, Devices.Await("SystemDebugResult", () => vm.StartWriteCmd.Execute(null)));
            vm.IsRead = false;
            // The read uses that same length, so the file read back must equal the one written.
            Assert.Equal(true, Devices.Await("SystemDebugResult", () => vm.ReadScanData(strRead)));
            Assert.Equal(data, File.ReadAllBytes(strRead));

            // Config\debug.config keeps the tab for the next window
            vmDebug.Closing.Execute(null);
            ScanDebugViewModel vmNext = new SystemDebugViewModel(m_main).ScanDebugViewModel;
            // Address, board, length, file, port and file choice all come back in a new window.
            Assert.Equal(new object[] { "20000", "3", 1024, strFile, 1, true }, new object[] { vmNext.OprAddr, vmNext.ScanIndex, vmNext.OprLength, vmNext.FileName, vmNext.MainPortIndex, vmNext.FileSelect });
        }

        [Fact]
        public void MainTabReadSavesTheLengthAskedFor()
        {
            MainDebugViewModel vm = new SystemDebugViewModel(m_main).MainDebugViewModel;
            byte[] data = Devices.Pattern(100, 3);
            string strFile = Path.Combine(m_strDir, "main.dat"), strRead = Path.Combine(m_strDir, "read.dat");
            File.WriteAllBytes(strFile, data);
            vm.OprAddr = "30000";
            Assert.True(vm.SetWriteFile(strFile));
            vm.FileSelect = true;
            Assert.Equal(true, Devices.Await("SystemDebugResult", () => vm.StartWriteCmd.Execute(null)));
            // The read saves exactly the written length, 100 bytes.
            Assert.Equal(true, Devices.Await("SystemDebugResult", () => vm.ReadMainData(strRead)));
            Assert.Equal(data, File.ReadAllBytes(strRead));
        }

        [Fact]
        public void DebugCommandsWithAFieldLeftEmptyStartNothing()
        {
            SystemDebugViewModel vmDebug = new SystemDebugViewModel(m_main);
            vmDebug.MainDebugViewModel.FileSelect = false;
            vmDebug.MainDebugViewModel.OprAddr = "";
            // The test has no assertions: it passes when both commands return without throwing.
            vmDebug.MainDebugViewModel.StartWriteCmd.Execute(null);
            vmDebug.ScanDebugViewModel.ScanIndex = "";
            vmDebug.ScanDebugViewModel.InitScanCmd.Execute(null);
        }

        [Fact]
        public void RegisterSetDialogWritesItsRegistersToTheChosenBoard()
        {
            ScanDebugViewModel vm = new SystemDebugViewModel(m_main).ScanDebugViewModel;
            // The dialog's view model arrives on "RegSetDlg".
            RegSetViewModel dlg = LayoutTests.Capture<RegSetViewModel>("RegSetDlg", () => vm.RegSetCmd.Execute(null));
            dlg.Reg2Red = "1F";
            // Fields are hex text in either case: "1F" gives 0x1F and "a0" gives 0xA0.
            dlg.Reg2Blue = "a0";
            dlg.GrayCompensate2 = "3";
            dlg.PowerReduction = 2;
            ReadBoard(vm, 2, "4", 0, "9", "0", 256);   // the board chosen in the tab
            dlg.OKCmd.Execute(null);

            // The page begins with number/value pairs 0x10 to 0x15; the numbers 0x11 and 0x13 hold
            // 0 because those fields were left as they were.
            Assert.Equal(new byte[] { 0x10, 0x1F, 0x11, 0, 0x12, 0xA0, 0x13, 0, 0x14, 3, 0x15, 2 }, ReadBoard(vm, 2, "4", 0, "9", "0", 256).Take(12));
        }

        [Fact]
        public void CorrectionImportedAndEditedIsSentToEachBoardAndEnabled()
        {
            CMicroAdvancedData data = new CMicroAdvancedData { m_nMicroTypeIndex = 1, m_nCorectionMode = 1, m_bCorrection = true };
            List<CMicroPosition> boards = new List<CMicroPosition> {
                new CMicroPosition { m_nMainPort = 1, m_nDisIndex = 2, m_nDisPort = 3, m_nMicroIndex = 4, m_szLoad = new Size(2, 1) },
                new CMicroPosition { m_nMainPort = 1, m_nDisIndex = 2, m_nDisPort = 3, m_nMicroIndex = 5, m_ptStart = new Point(2, 0), m_szLoad = new Size(2, 1) } };
            MicroCorrectionViewModel vm = new MicroCorrectionViewModel(data, m_main, boards);
            string strFile = Path.Combine(m_strDir, "screen.txt");   // row, column, 3 x 3 coefficients
            File.WriteAllLines(strFile, new[] { "1,1,0.5,0,0,0,1,0,0,0,1", "1,4,1,0,0,0,0.2,0,0,0,1" });
            Assert.True(vm.ImportFile(strFile));
            // Coefficients are scaled by 255 with the fraction dropped: 0.5 gives 127 and 0.2
            // gives 51.
            Assert.Equal(new object[] { 127, 255, 255, 51 }, new object[] { vm.CorrectionTable[0][0], vm.CorrectionTable[1][0], vm.CorrectionTable[2][4], vm.CorrectionTable[3][4] });

            // an area of two cells set to 200 in the dialog
            object me = new object();
            Messenger.Default.Register<object>(me, "ModifyAdjustValue", o => { ModifyAdjustAreaViewModel dlg = (ModifyAdjustAreaViewModel)o;
                // The dialog opens showing 255 with a maximum of 255 for the area and is set to
                // 200.
                Assert.Equal(new[] { 255, 255 }, new[] { dlg.ColorValue, dlg.ColorMaxValue }); dlg.ColorValue = 200; dlg.OKCmd.Execute(null); });
            try { vm.SetSelectIndex(new List<Point> { new Point(0, 1), new Point(8, 3) }); }
            finally { Messenger.Default.Unregister<object>(me, "ModifyAdjustValue"); }

            Assert.True(Succeeded(LayoutTests.Capture<CircularWaitingBoxViewModel>("SendProgress", () => vm.SendCorrectionCmd.Execute("False"))));
            ScanDebugViewModel vmScan = new SystemDebugViewModel(m_main).ScanDebugViewModel;
            // Nine bytes per cell at "20000": file column 1 lands in board 4's first cell (127),
            // and file column 4 in board 5's second cell (51), since board 5 covers columns 3 and
            // 4.
            Assert.Equal(new byte[] { 127, 0, 0, 0, 255, 0, 0, 0, 255, 200, 0, 0, 0, 255, 0, 0, 0, 255 }, ReadBoard(vmScan, 1, "2", 3, "4", "20000", 256).Take(18));
            Assert.Equal(new byte[] { 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 0, 0, 0, 51, 0, 0, 0, 200 }, ReadBoard(vmScan, 1, "2", 3, "5", "20000", 256).Take(18));
            Assert.Equal(new byte[] { 0x49, 0x0B }, ReadBoard(vmScan, 1, "2", 3, "5", "0", 256).Take(2));   // correction on, 8 bits, chroma
        }

        [Fact]
        public void InteractionTabShowsEachPortsFramesSavesTheShownFrameAndImportsAFile()
        {
            string strListenIP = CConstant.m_strListenIP;
            // The listen address is global, so it is set to loopback for this test and put back in
            // finally.
            CConstant.m_strListenIP = "127.0.0.1";
            SystemDebugViewModel vmDebug = new SystemDebugViewModel(m_main);
            InteractionDebugViewModel vm = vmDebug.InteractionDebugViewModel;
            string strFile = Path.Combine(m_strDir, "frame.dat");
            try
            {
                vmDebug.SelectionChanged.Execute(3);
                // Binding the sender to the fixture address makes the frames come from the linked
                // controller.
                using (UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse(DeviceStubFixture.Address), 0)))
                {
                    // main port 2, block 0x0A: counter 1 carries 8 bytes, counter 2 shows them
                    foreach (byte n in new byte[] { 1, 2 })
                    {
                        // Byte 4 is the main port and byte 12 the block, as the comment above
                        // says; byte 13 is the counter n, followed by eight bytes of 0x11 * n.
                        byte[] frame = new byte[] { 0x55, 0x55, 0xFB, 0xAF, 2, 0, 0, 0, 0, 0, 0, 0, 0x0A, n }.Concat(Enumerable.Repeat((byte)(0x11 * n), 8)).ToArray();
                        sender.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, 5760));
                        Thread.Sleep(100);
                    }
                }
                // The eight 0x11 bytes of counter 1 are shown followed by 00; on failure the
                // message gives the text actually shown.
                Assert.True(SpinWait.SpinUntil(() => vm.StrOprData.StartsWith("11 11 11 11 11 11 11 11 00 "), 5000), vm.StrOprData);
                Assert.True(vm.ReadMainData(strFile));
            }
            finally
            {
                vmDebug.Closing.Execute(null);
                CConstant.m_strListenIP = strListenIP;
            }
            // The saved frame is 5120 bytes long.
            Assert.Equal(5120, File.ReadAllBytes(strFile).Length);
            File.WriteAllBytes(strFile, Enumerable.Range(0, 41).Select(i => (byte)i).ToArray());
            Assert.True(vm.SetWriteFile(strFile));
            // Each byte is shown as two hex digits and a space, forty to a line, so the 41st byte,
            // 0x28, starts a second line.
            Assert.Equal(string.Concat(Enumerable.Range(0, 40).Select(i => i.ToString("X2") + " ")) + "\n28 ", vm.StrOprData);
        }

        [Fact]
        public void OutOfRangeBoardSelectionIsRefusedAndSendsNothing()
        {
            MicroSettingViewModel vm = new MicroAdvancedViewModel(m_main).MicroSettingViewModel;
            foreach (Action<SelectMicroViewModel> choose in new Action<SelectMicroViewModel>[] {
                s => { s.IsAllMicro = 1; s.SelectMainPort = 4; },         // only ports A-D of one controller
                s => { s.IsAllMicro = 1; s.MicroIndexInfo = "0"; },       // boards count from 1
                s => { s.IsAllMicro = 1; s.MicroIndexInfo = "2-x"; } })
            {
                object valid = null;
                Messenger.Default.Register<object>(this, "DataValidation", o => valid = o);
                // A refused choice shows no progress box, so nothing is sent.
                try { Assert.Null(Selecting(choose, () => vm.SendToCardCmd.Execute("False"))); }
                finally { Messenger.Default.Unregister<object>(this, "DataValidation"); }
                // Validation reports false on "DataValidation".
                Assert.Equal(false, valid);
            }

            // a good one: port C of controller 0, all distributors and ports, boards 2-3 and 5
            SelectMicroViewModel select = new SelectMicroViewModel(false, new[] { "0A", "0B", "0C", "0D" }.ToList())
                { IsAllMicro = 1, SelectMainPort = 2, DisIndex = 0, DisPort = 8, MicroIndexInfo = "2-3;5" };
            Assert.True(select.ValidationSelect());
            // DisIndex 0 and DisPort 8 are taken as "all" and become 31 and 255; controller 0
            // gives device index 0.
            Assert.Equal(new object[] { 2, 31, 255, 0 }, new object[] { select.SelectMicroData.m_nMainPort, select.SelectMicroData.m_nDisIndex, select.SelectMicroData.m_nDisPort, select.SelectMicroData.m_nDeviceIndex });
            // "2-3;5" becomes the zero-based board list 1, 2, 4.
            Assert.Equal(new[] { 1, 2, 4 }, select.SelectMicroData.m_listMicroIndex);
        }
    }
}

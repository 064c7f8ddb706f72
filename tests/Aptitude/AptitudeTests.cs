// The receiving-card set-up wizard (005 Aptitude), opened from the micro settings panel and driven as
// its views drive it, against the shared device stand-in; and the scan-dot calculation rules.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.Aptitude;
using ObnoVan.MicroAdvanced;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using Tests.DeviceLink;
using Xunit;

namespace Tests.Aptitude
{
    [Collection("Device")]
    public class AptitudeTests
    {
        private readonly MainViewModel m_main = Devices.Main(DeviceStubFixture.Address);

        // What this thread sends on the token while act runs.
        private static List<object> Capture(string token, Action act)
        {
            List<object> sent = new List<object>();
            object recipient = new object();
            int tid = Thread.CurrentThread.ManagedThreadId;
            // Messages that other threads send on the same token are dropped by the thread check;
            // the last argument keeps the lambda alive while it is registered, and the finally
            // block unregisters it even when act throws.
            Messenger.Default.Register<object>(recipient, token, o => { if (Thread.CurrentThread.ManagedThreadId == tid) sent.Add(o); }, true);
            try { act(); }
            finally { Messenger.Default.Unregister<object>(recipient, token); }
            return sent;
        }

        private AptitudeBaseViewModel Open(MicroSettingViewModel panel)
        {
            // The panel's command sends the wizard on the AptitudeSet token; Single fails unless
            // exactly one message is sent, and the cast fails unless it is an
            // AptitudeBaseViewModel.
            return (AptitudeBaseViewModel)Capture("AptitudeSet", () => panel.AptitudeSetCmd.Execute(null)).Single();
        }

        private static void Next(AptitudeBaseViewModel wiz, int nStep)
        {
            // A step whose check fails leaves CurStep unchanged, as the too-many-dots test shows,
            // so this assert also catches a refused step.
            wiz.NextStepCmd.Execute(null);
            Assert.Equal(nStep, wiz.CurStep);
        }

        // RAM of all boards behind all distributors (where the wizard writes), read on main port 0.
        private static byte[] ReadBoards(uint uAddr, int nLen)
        {
            // A separate connection is opened for each read; it returns null when the open or the
            // read fails, and CloseSerial runs in both cases.
            CGaldefenSystem sys = new CGaldefenSystem();
            byte[] by = new byte[nLen];
            bool b = sys.OpenSerial(DeviceStubFixture.Address, MainType.Main_C6) && sys.ReadMicroMemoryEx(0, 0, 31, 255, 511, 1, uAddr, false, by, nLen, null);
            sys.CloseSerial();
            return b ? by : null;
        }

        [Fact]
        public void StaticScanCabinetRunsEveryStepToAScanDotTableAndRegistersTheBoardsHold()
        {
            // A 32x16 cabinet is two 16-wide groups side by side (2*16 = 32) on two 8-high clock
            // rows (2*8 = 16).
            CMicroAdvancedData data = new CMicroAdvancedData { m_nLoadX = 32, m_nLoadY = 16 };
            MicroSettingViewModel panel = new MicroSettingViewModel(data, m_main);
            AptitudeBaseViewModel wiz = Open(panel);

            AptitudeParViewModel par = wiz.AptitudeParViewModel;   // 2 groups of 16x8, 2 clock rows
            par.DotX = 16; par.DotY = 8; par.ScanModeIndex = 1; par.ClockExtend = 1;
            // The new group count takes effect only through DataGroupChangeCmd, which this line
            // runs just as the view does.
            par.DataGroupValue = 2; par.DataGroupChangeCmd.Execute(null);
            Next(wiz, 1);
            // a MY9868 chip reads <exe dir>Config\MY9868 (the test host's base lacks the exe's trailing '/')
            Assert.True(new CMicroAdvancedData().InitMy9868ConfigCoefficient(AppDomain.CurrentDomain.BaseDirectory + "/Config\\MY9868\\MY9868_16_14bit.coe"));

            wiz.AptitudeOeViewModel.Oe1Index = 2; wiz.AptitudeOeViewModel.Oe2Index = 1;
            Next(wiz, 2);
            // Reaching step 2 writes the register page to the boards; the test polls for up to
            // five seconds rather than reading once, and a failed read counts as not there yet.
            Assert.True(SpinWait.SpinUntil(() => { byte[] p = ReadBoards(0, 256); return p != null && p[0] == 0x34 && (p[1] & 0x20) != 0; }, 5000));

            // This picks all 128 dots of a 16x8 group row by row: k = 17 gives pixel (1,1).
            for (int k = 0; k < 128; k++) wiz.AptitudeScanSingleViewModel.SetSelectIndex(new Point(k % 16, k / 16));
            Next(wiz, 3);
            wiz.AptitudeGroupViewModel.SetSelectIndex(new Point(0, 0));
            wiz.AptitudeGroupViewModel.SetSelectIndex(new Point(1, 0));
            Next(wiz, 4);
            wiz.AptitudeClockViewModel.SetSelectIndex(new Point(0, 0));
            wiz.AptitudeClockViewModel.SetSelectIndex(new Point(0, 1));
            Next(wiz, 5);
            wiz.AptitudeRGBViewModel.State2Index = 2; wiz.AptitudeRGBViewModel.State3Index = 1;
            // Finishing sends exactly one AptitudeFinished message.
            Assert.Single(Capture("AptitudeFinished", () => wiz.FinishCmd.Execute(null)));

            // the panel's data took the wizard's copy back, with the table: dot k of group j on clock row i is entry
            // 256i + 2k + j, pixel (k%16 + 16j, k/16 + 8i); the rest is blank
            Assert.Equal(new[] { 16, 8, 2, 1, 1 }, new[] { data.m_nDotX, data.m_nDotY, data.m_nDataGroup, data.m_nOEPolarity, data.m_nRgbOrder });
            // Each table entry is two bytes, low byte first: entry n is made from bytes 2n and
            // 2n+1.
            int[] nDot = Enumerable.Range(0, 600).Select(n => data.m_byScanDotData[2 * n] | data.m_byScanDotData[2 * n + 1] << 8).ToArray();
            for (int n = 0; n < 512; n++)
            {
                int i = n / 256, k = n % 256 / 2, j = n % 2;
                // For n = 259: i = 1, k = 1, j = 1, so the pixel is (1 + 16, 0 + 8) = (17, 8), and
                // its index is 8*32 + 17 = 273.
                Assert.Equal((k / 16 + 8 * i) * 32 + k % 16 + 16 * j, nDot[n]);
            }
            Assert.All(nDot.Skip(512), v => Assert.Equal(0xFFFF, v));

            // The first 512 entries (1024 bytes) must match what the boards hold at 0x2000.
            Assert.Equal(data.m_byScanDotData.Take(1024), ReadBoards(0x2000, 1024));   // sent to the boards
            Assert.Equal(data.GenRegDataForSend(), ReadBoards(0, 256));   // with the registers of the new RGB order
        }

        [Fact]
        public void SinglePointTraceUndoesTheLastPickAndResetClearsItAndThePinTableOnTheBoards()
        {
            AptitudeBaseViewModel wiz = Open(new MicroSettingViewModel(new CMicroAdvancedData { m_nLoadX = 32, m_nLoadY = 16 }, m_main));
            wiz.AptitudeParViewModel.ScanModeIndex = 1;
            wiz.AptitudeParViewModel.IsOffline = true;
            Next(wiz, 1);
            Next(wiz, 2);
            AptitudeScanSingleViewModel single = wiz.AptitudeScanSingleViewModel;
            single.SetSelectIndex(new Point(0, 0));
            single.SetSelectIndex(new Point(1, 0));
            // Picking (1,0) a second time gives that pixel a second dot, so its cell lists dots 2
            // and 3; the blank dot after it is counted separately.
            single.SetSelectIndex(new Point(1, 0));
            single.BlankDotCmd.Execute(null);
            Assert.Equal("2,3", single.ScanDot.Rows[0][1]);
            Assert.Equal(1, single.BlankDotCount);

            // The first undo removes only the blank dot; the second removes the last pick, sends
            // one RollbackPoint, and leaves the two earlier picks.
            single.UndoCmd.Execute(null);
            Assert.Equal(0, single.BlankDotCount);
            Assert.Single(Capture("RollbackPoint", () => single.UndoCmd.Execute(null)));
            Assert.Equal("2", single.ScanDot.Rows[0][1]);
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 0) }, single.m_listCellPoint);

            single.InsertNcCmd.Execute(2);   // two blank pins before dot 3
            Assert.Equal(0x50, ReadBoards(0x11800, 256)[0]);

            // Reset sends one ResetDraw, empties the picks and the cell text, and rewrites the pin
            // table on the boards, which the read of 0x11800 then shows.
            Assert.Single(Capture("ResetDraw", () => single.ResetCmd.Execute(null)));
            Assert.Empty(single.m_listCellPoint);
            Assert.Equal("", single.ScanDot.Rows[0][1]);
            Assert.Equal(0x55, ReadBoards(0x11800, 256)[0]);
        }

        [Fact]
        public void GlobalTraceCountsABlankDotOnceInTheDotIndices()
        {
            AptitudeScanGlobalViewModel global = new AptitudeScanGlobalViewModel(new CMicroAdvancedData { m_nLoadX = 4, m_nLoadY = 1, m_nDataGroup = 1 }, m_main);
            global.InitScanDot();
            global.SetSelectIndex(new Point(0, 0));
            global.BlankDotCmd.Execute(null);
            global.SetSelectIndex(new Point(1, 0));
            // The pick at (0,0) takes index 1, the blank takes 2, and the next pick continues at
            // 3, so the blank uses exactly one index.
            Assert.Equal(new[] { 1, 2, 3 }, global.m_listDotState.Select(d => d.m_nDotIndex));
            Assert.Equal("1-3", global.ScanDot.Rows[0][1]);
        }

        [Fact]
        public void TooManyDotsAtStepZeroShowTheErrorAndStay()
        {
            AptitudeBaseViewModel wiz = Open(new MicroSettingViewModel(new CMicroAdvancedData { m_nLoadX = 128, m_nLoadY = 128 }, m_main));
            wiz.AptitudeParViewModel.DotX = 128;
            wiz.AptitudeParViewModel.DotY = 128;
            // For 128x128 dots, NextStepCmd sends the localized DotCountError text once on
            // ErrorTip and stays at step 0.
            Assert.Equal(new object[] { MainViewModel.GetTextValue("DotCountError") }, Capture("ErrorTip", () => wiz.NextStepCmd.Execute(null)));
            Assert.Equal(0, wiz.CurStep);
        }

        [Fact]
        public void DataGroupIsClampedToItsLineTypesRangeAndGroupUndoTakesBackTheLastPick()
        {
            AptitudeParViewModel par = new AptitudeParViewModel(new CMicroAdvancedData { m_nDataGroup = 30 }, m_main);
            // An out-of-range count such as 30 comes out as 1, not as the top of the range.
            Assert.Equal(1, par.DataGroupValue);   // 1..24
            par.DataGroupValue = 12; par.DataGroupChangeCmd.Execute(null);
            par.DataLineTypeIndex = 3; par.DataLineTypeChangeCmd.Execute(null);
            // Changing the line type to index 3 narrows the range to 1..8, so the 12 set before
            // falls back to 1.
            Assert.Equal(1, par.DataGroupValue);   // MIX8: 1..8

            AptitudeGroupViewModel group = new AptitudeGroupViewModel(new CMicroAdvancedData { m_nDataGroup = 3 }, m_main);
            group.InitGroupData();
            group.SetSelectIndex(new Point(0, 0));
            group.SetSelectIndex(new Point(1, 0));
            group.SetSelectIndex(new Point(0, 0));
            // Groups are numbered in pick order, so cell (0,0), picked first and third, shows
            // "1,3"; undo removes only the third pick.
            Assert.Equal("1,3", group.GroupTable.Rows[0][0]);
            group.UndoCmd.Execute(null);
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 0) }, group.m_listCellGroup);
            Assert.Equal("1", group.GroupTable.Rows[0][0]);
        }

        [Fact]
        public void ScanDotTablesForStaticGlobalAndMultiScanLayouts()
        {
            // This point stands for a blank dot in a dot list, and 0xFFFF marks a blank entry in
            // the tables.
            Point blank = new Point(0xFFFF, 0xFFFF);
            // static: dot k of group j is entry 2k + j, groups offset by the dot width
            CMicroAdvancedData d = new CMicroAdvancedData { m_nLoadX = 4, m_nDotX = 2, m_nDotY = 1, m_nDataGroup = 2 };
            int[] arr = CCalScanDotData.CalScanDota_Static(d, new List<Point> { new Point(1, 0), blank, new Point(0, 0) },
                new List<Point> { new Point(0, 0), new Point(1, 0) }, null);
            // Dot 0 is pixel 1, so entries 0 and 1 are 1 and 1+2 = 3; dot 1 is blank, giving two
            // 0xFFFF entries; dot 2 is pixel 0, giving 0 and 2; entry 6 is blank padding.
            Assert.Equal(new[] { 1, 3, 0xFFFF, 0xFFFF, 0, 2, 0xFFFF }, arr.Take(7));

            // global: the groups' points interleave, a shorter group is padded blank
            arr = CCalScanDotData.CalScanDota(d, new[] { new List<Point> { new Point(0, 0), new Point(1, 0) }, new List<Point> { new Point(0, 1) } });
            // With LoadX 4, point (0,1) is pixel 4; the table alternates group 0 and group 1 (0,
            // 4, 1), and group 1's missing second point becomes 0xFFFF.
            Assert.Equal(new[] { 0, 4, 1, 0xFFFF, 0xFFFF }, arr.Take(5));

            // 2-scan, horizontal: one block per scan address, its rows interleaved by address
            d = new CMicroAdvancedData { m_nLoadX = 2, m_nDotX = 2, m_nDotY = 1, m_nDataGroup = 1, m_nScanNumMultiplier = 1 };
            arr = CCalScanDotData.CalScanDota_Scan(d, new List<Point> { new Point(0, 0), new Point(1, 0) }, new List<Point> { new Point(0, 0) },
                new List<Point> { new Point(0, 0), new Point(0, 1) }, null);
            // Scan address 0 covers row 0 (pixels 0, 1) and address 1 covers row 1 (pixels 2, 3);
            // the table is fixed at 12288 entries however few of them are used.
            Assert.Equal(new[] { 0, 1, 2, 3, 0xFFFF }, arr.Take(5));
            Assert.Equal(12288, arr.Length);
        }

        [Fact]
        public void ReversedStaticGroupWithClockExtensionIsMirroredInsideItsOwnColumns()
        {
            // the second group (columns 2-3) runs right to left: its dots 0 and 1 are pixels 3 and 2
            CMicroAdvancedData d = new CMicroAdvancedData { m_nLoadX = 4, m_nDotX = 2, m_nDotY = 1, m_nDataGroup = 2, m_bClockExtendEn = true, m_nIsReverse = true };
            int[] arr = CCalScanDotData.CalScanDota_Static(d, new List<Point> { new Point(0, 0), new Point(1, 0) },
                new List<Point> { new Point(0, 0), new Point(1, 0) }, new List<Point> { new Point(0, 0) });
            // Entries follow the static order 2k + j: dot 0 gives 0 and mirrored 3, and dot 1
            // gives 1 and mirrored 2.
            Assert.Equal(new[] { 0, 3, 1, 2, 0xFFFF }, arr.Take(5));
        }
    }
}

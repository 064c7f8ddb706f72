// Upgrade-file packaging (005 UpgradeFile) and online upgrade (005 OnlineUpgrade) through their view
// models on the real MainViewModel, against a device stand-in of their own.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.OnlineUpgrade;
using ObnoVan.UpgradeFile;
using SoldeTia;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.Upgrade
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, and xUnit builds a new instance of
    /// this class for every test, so each test gets its own stub, view model and temp folder.
    /// </summary>
    [Collection("Device")]
    public class UpgradeTests : IDisposable
    {
        /// <summary>
        /// The stub, the main view model and every direct CGaldefenSystem link in these tests use
        /// this one address.
        /// </summary>
        private const string Address = "127.0.0.132";
        private readonly CDeviceStub m_stub = Devices.Stub(Address);
        private readonly MainViewModel m_main = Devices.Main(Address);
        /// <summary>
        /// A Guid in "N" format adds 32 hex digits without hyphens, so tests never share a folder
        /// for their .bin and .sbin files.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));

        public UpgradeTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            m_stub.Dispose();
            // The delete is recursive, so it removes every firmware and package file a test wrote.
            Directory.Delete(m_strDir, true);
        }

        // A firmware file packaged as the packaging dialog does (import, export); returns the package path.
        private string Package(FilePackageViewModel vm, string strName, byte[] data)
        {
            string strFile = Path.Combine(m_strDir, strName + ".bin");
            File.WriteAllBytes(strFile, data);
            // The import has to succeed before SaveFile, because the package is built from the
            // imported file; the .sbin is written next to its .bin.
            Assert.True(vm.ImportUpgradeFile(strFile));
            string strPackage = Path.Combine(m_strDir, strName + ".sbin");
            Assert.True(vm.SaveFile(strPackage));
            return strPackage;
        }

        // The window's thread: posted callbacks run one after another, in order.
        private sealed class WindowContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
            /// <summary>
            /// A single background thread drains the queue, so posted callbacks never overlap and
            /// run in the order they were posted; as a background thread it does not keep the test
            /// process alive.
            /// </summary>
            public WindowContext() { new Thread(() => { foreach (Action a in m_queue.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start(); }
            /// <summary>
            /// Only Post is overridden; Send keeps the base behaviour and runs the callback at once
            /// on the caller's thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { m_queue.Add(() => d(state)); }
        }

        // Starts the upgrade as the window's button does; returns what it sends on "Upgrade".
        private static object RunUpgrade(OnlineUpgradeViewModel vm, List<WorkState> states)
        {
            // The recipient object is the registration token, so the one Unregister in finally
            // removes both handlers.
            object result = null, recipient = new object();
            ManualResetEventSlim done = new ManualResetEventSlim();
            Messenger.Default.Register<object>(recipient, "Progress_Upgrade", o => states.Add((WorkState)o));
            // The result is stored before done is set, so it is already in place when the wait
            // below returns.
            Messenger.Default.Register<object>(recipient, "Upgrade", o => { result = o; done.Set(); });
            SynchronizationContext old = SynchronizationContext.Current;
            // While UpgradeCmd runs, any code that captures SynchronizationContext.Current gets
            // the ordered queue thread instead of the thread pool.
            SynchronizationContext.SetSynchronizationContext(new WindowContext());
            try
            {
                vm.UpgradeCmd.Execute(null);
                // If the "Upgrade" message does not come within 20 seconds, the wait returns false
                // and the test fails.
                Assert.True(done.Wait(20000));
            }
            finally
            {
                // The old context is restored even when the wait fails, so later tests on this
                // thread do not inherit WindowContext.
                SynchronizationContext.SetSynchronizationContext(old);
                Messenger.Default.Unregister<object>(recipient);
            }
            return result;
        }

        [Fact]
        public void ThreeFilesArePackagedAndReadBackAndTheControllerIsUpgradedFromOne()
        {
            byte[] mcu = Devices.Pattern(600, 7);
            FilePackageViewModel package = new FilePackageViewModel();
            string strMcu = Package(package, "C6M", mcu);
            string strFpga = Package(package, "C6F", Devices.Pattern(300, 3));
            string strDis = Package(package, "D4A", Devices.Pattern(100, 5));

            OnlineUpgradeViewModel vm = new OnlineUpgradeViewModel(m_main);
            // The FPGA package is imported only to check its description: a length line of 300
            // bytes, as packaged.
            Assert.True(vm.ImportUpgradeFile(strFpga));
            Assert.Contains(MainViewModel.GetTextValue("Length") + "300Byte", vm.OnlineUpgradeModel.ListState);
            Assert.True(vm.ImportUpgradeFile(strDis));
            Assert.Equal("D4A", vm.OnlineUpgradeModel.UpgradeType);
            // The MCU package is imported last, so it is the one UpgradeCmd sends.
            Assert.True(vm.ImportUpgradeFile(strMcu));

            List<int> values = new List<int>();
            vm.OnlineUpgradeModel.PropertyChanged += (s, e) => { if (e.PropertyName == "ProValue") values.Add(vm.OnlineUpgradeModel.ProValue); };
            List<WorkState> states = new List<WorkState>();
            Assert.Equal(true, RunUpgrade(vm, states));
            Assert.Equal(MainViewModel.GetTextValue("UpgradeSuccess"), vm.OnlineUpgradeModel.ListState.Last());

            // the controller holds the firmware in whole pages (the last one filled up with zeros) and the end page
            byte[] expect = new byte[768];
            // 768 is 3 pages of 256: the 600 bytes fill pages 0 and 1 and 88 bytes of page 2, and
            // the remaining 168 bytes stay zero.
            mcu.CopyTo(expect, 0);
            CGaldefenSystem link = new CGaldefenSystem();
            Assert.True(link.OpenSerial(Address, MainType.Main_C6));
            byte[] read = new byte[256];
            for (int i = 0; i < 3; i++)
            {
                // The pages are read at 0x10300000, 0x10300100 and 0x10300200 and compared one
                // slice at a time.
                Assert.True(link.ReadMainPage((uint)(0x10300000 + 256 * i), read, 256));
                Assert.Equal(expect.Skip(256 * i).Take(256), read);
            }
            Assert.True(link.ReadMainPage(0x1031FF00, read, 256));
            link.CloseSerial();
            Assert.Equal(share.CUpgradePacket.GenMcuEndData(), read);

            // progress: the start gives the steps (pages + 3), each step moves it, the end fills it
            Assert.Equal(6, vm.OnlineUpgradeModel.MaxPro);
            // Each value from 0 to 6 appears exactly once, so the bar never jumps a step or
            // repeats one.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, values);
            // Only the start and end states are posted on "Progress_Upgrade", with nothing in
            // between.
            Assert.True(states.SequenceEqual(new[] { WorkState.StartWork, WorkState.EndWork }));
        }

        [Fact]
        public void ScanCardAndMicroBoardFirmwareIsWrittenToAllOfTheirType()
        {
            byte[] scan = Devices.Pattern(300, 11), micro = Devices.Pattern(300, 13);
            FilePackageViewModel package = new FilePackageViewModel();
            OnlineUpgradeViewModel vm = new OnlineUpgradeViewModel(m_main);
            // The same view model is used for both upgrades; the second import replaces the file
            // that UpgradeCmd sends.
            Assert.True(vm.ImportUpgradeFile(Package(package, "S58", scan)));
            Assert.Equal(true, RunUpgrade(vm, new List<WorkState>()));
            Assert.True(vm.ImportUpgradeFile(Package(package, "1Dot8", micro)));
            Assert.Equal(true, RunUpgrade(vm, new List<WorkState>()));

            // S58: scan type 2 at 0x80780000; micro 1.8: micro type 8 at 0x80800000; any card of the type holds it
            byte[] read = new byte[300];
            CGaldefenSystem link = new CGaldefenSystem();
            Assert.True(link.OpenSerial(Address, MainType.Main_C6));
            Assert.True(link.ReadScanMemoryEx(3, 7, 0, 2, 0x80780000, true, read, 300, null));
            Assert.Equal(scan, read);
            // Both reads fill the same 300-byte buffer, so the scan data is compared before this
            // read overwrites it.
            Assert.True(link.ReadMicroMemoryEx(2, 0, 5, 6, 100, 8, 0x80800000, true, read, 300, null));
            link.CloseSerial();
            Assert.Equal(micro, read);
        }

        [Fact]
        public void DistributorFirmwareWrittenToAllIsReadBackFromTheFirst()
        {
            // distributor 0 (type 1) names itself D4A on its RAM page 0
            byte[] info = new byte[256], read = new byte[300], data = Devices.Pattern(300, 5);
            // The name goes into bytes 160 to 162 of the 256-byte page; the rest of the page stays
            // zero.
            Encoding.ASCII.GetBytes("D4A").CopyTo(info, 160);
            CGaldefenSystem link = new CGaldefenSystem();
            // Because && short-circuits, a failed open skips the write and the assertion fails.
            Assert.True(link.OpenSerial(Address, MainType.Main_C6) && link.WriteDisPage(1, 0, 0, false, info));
            link.CloseSerial();

            OnlineUpgradeViewModel vm = new OnlineUpgradeViewModel(m_main);
            // The package has the same name that was written on the distributor's page above.
            Assert.True(vm.ImportUpgradeFile(Package(new FilePackageViewModel(), "D4A", data)));
            Assert.Equal(true, RunUpgrade(vm, new List<WorkState>()));
            Assert.True(link.OpenSerial(Address, MainType.Main_C6) && link.ReadDisMemorryEx(2, 1, 9, 0x807D0000, true, read, 300, null));
            link.CloseSerial();
            Assert.Equal(data, read);
        }

        [Fact]
        public void FirmwareOfAWrongTypeIsRefused()
        {
            FilePackageViewModel package = new FilePackageViewModel();
            OnlineUpgradeViewModel vm = new OnlineUpgradeViewModel(m_main);

            // no product of that name: refused at import, nothing is sent
            Assert.False(vm.ImportUpgradeFile(Package(package, "readme", Devices.Pattern(300, 1))));
            Assert.Equal(new[] { MainViewModel.GetTextValue("NoSupport") + "readme" }, vm.OnlineUpgradeModel.ListState);
            // The command is executed directly, without waiting, because after a refused import
            // nothing is expected to start.
            vm.UpgradeCmd.Execute(null);
            // The first controller byte is still zero, so nothing reached the controller.
            Assert.Equal(0, m_stub.ReadMainByte(0x10300000));

            // a D4B distributor's firmware while the controller has none: the upgrade fails
            Assert.True(vm.ImportUpgradeFile(Package(package, "D4B", Devices.Pattern(300, 1))));
            Assert.Equal(false, RunUpgrade(vm, new List<WorkState>()));
            Assert.Equal(MainViewModel.GetTextValue("UpgradeFail"), vm.OnlineUpgradeModel.ListState.Last());
        }

        [Fact]
        public void ExportIntoAMissingFolderFailsAndSaysSo()
        {
            string strFile = Path.Combine(m_strDir, "C6M.bin");
            File.WriteAllBytes(strFile, Devices.Pattern(300, 1));
            FilePackageViewModel package = new FilePackageViewModel();
            Assert.True(package.ImportUpgradeFile(strFile));
            // SaveFile does not create the missing folder; it returns false and writes a failure
            // line instead of throwing.
            Assert.False(package.SaveFile(Path.Combine(m_strDir, "missing", "C6M.sbin")));
            Assert.Equal(MainViewModel.GetTextValue("GenerateFail"), package.FilePackageModel.ListState.Last());
        }

        [Fact]
        public void PackageHoldsHeaderFileAndSumAndABrokenOneIsNotTaken()
        {
            byte[] data = Devices.Pattern(300, 9);
            string strFile = Path.Combine(m_strDir, "firmware.bin"), strPackage = Path.Combine(m_strDir, "p.sbin");
            File.WriteAllBytes(strFile, data);
            FilePackageViewModel package = new FilePackageViewModel();
            Assert.True(package.ImportUpgradeFile(strFile));
            package.FilePackageModel.HardwareInfo = "H1";
            package.FilePackageModel.SoftwareInfo = "S22";
            package.FilePackageModel.Author = "me";
            Assert.True(package.SaveFile(strPackage));

            byte[] by = File.ReadAllBytes(strPackage);
            // The package is 557 bytes: a 256-byte header, the 300 data bytes and one sum byte.
            Assert.Equal(256 + 300 + 1, by.Length);
            // The name field is 7 bytes, so "firmware" is cut to "firmwar".
            Assert.Equal("firmwar", Encoding.ASCII.GetString(by, 0, 7));                    // name: the file's, 7 at most
            // Bytes 7 to 23 hold the creation time padded with zero bytes; once trimmed, it must
            // be the start of the model's FileCreateTime.
            Assert.StartsWith(Encoding.ASCII.GetString(by, 7, 17).TrimEnd('\0'), package.FilePackageModel.FileCreateTime);
            // Hardware and software info follow as length-prefixed ASCII: 2 then "H1", 3 then
            // "S22", in bytes 24 to 30.
            Assert.Equal(new byte[] { 2, (byte)'H', (byte)'1', 3, (byte)'S', (byte)'2', (byte)'2' }, by.Skip(24).Take(7));
            // Bytes 31 to 38 hold the data length as a 64-bit integer in BitConverter's byte
            // order.
            Assert.Equal(300L, BitConverter.ToInt64(by, 31));
            Assert.Equal(new byte[] { 2, (byte)'m', (byte)'e' }, by.Skip(39).Take(3));
            Assert.Equal(data, by.Skip(256).Take(300));
            // The last byte is the byte sum of the data with only the low 8 bits kept, which is
            // what the (byte) cast of the int sum yields.
            Assert.Equal((byte)data.Sum(b => b), by[556]);

            // the name set in the dialog makes it an upgrade file; with its sum broken it is not taken
            package.FilePackageModel.FirmwareInfo = "C6M";
            Assert.True(package.SaveFile(strPackage));
            OnlineUpgradeViewModel vm = new OnlineUpgradeViewModel(m_main);
            Assert.True(vm.ImportUpgradeFile(strPackage));
            by = File.ReadAllBytes(strPackage);
            by[556]++;
            File.WriteAllBytes(strPackage, by);
            Assert.False(vm.ImportUpgradeFile(strPackage));
            // The list holds only ParseError even after the earlier successful import, so each
            // import starts a new list.
            Assert.Equal(new[] { MainViewModel.GetTextValue("ParseError") }, vm.OnlineUpgradeModel.ListState);
            Assert.False(vm.OnlineUpgradeModel.ImportTrue);
        }
    }
}

/*
 * Checks the EDID blocks shipped under Config/EDID and the dialog that sends them. One test loads
 * the resolutions that EdidView.xaml offers and verifies that each one has a 128-byte block with
 * the EDID header, a valid checksum and matching timings. The other test copies the 1280X720 block
 * to where EdidViewModel looks for it, sends it to a CDeviceStub and reads device memory back. It
 * then selects a resolution that has no file and expects the send to fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DeviceStub;
using ObnoVan;
using ObnoVan.Edid;
using Xunit;

namespace Tests.Edid
{
    public class EdidTests : IDisposable
    {
        public void Dispose()
        {
            // Only the constructor's side effects are wanted here; the new instance itself is
            // discarded.
            new MainViewModel();   // resets the link and version
        }

        /// <summary>The EDID block shipped beside the assemblies, Config/EDID/<W>X<H>.bin</summary>
        private static string Shipped(int nWidth, int nHeight)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "EDID", nWidth + "X" + nHeight + ".bin");
        }

        [Fact]
        public void EveryOfferedResolutionShipsAnEdidOfThatTiming()
        {
            XDocument view = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../BridaTro/src/Edid/EdidView.xaml"));
            // Each entry is a sys:String element in the view's resource markup.
            string[] offered = view.Descendants(XName.Get("String", "clr-namespace:System;assembly=mscorlib")).Select(e => e.Value).ToArray();
            Assert.Equal(4, offered.Length);
            // Each offered string is split on '*' into a width and a height, which name the file
            // and drive the timing checks.
            foreach (int[] wh in offered.Select(s => s.Split('*').Select(int.Parse).ToArray()))
            {
                byte[] edid = File.ReadAllBytes(Shipped(wh[0], wh[1]));
                Assert.Equal(128, edid.Length);
                Assert.Equal(new byte[] { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0 }, edid.Take(8));
                // EDID requires all 128 bytes to sum to a multiple of 256.
                Assert.Equal(0, edid.Sum(b => b) % 256);
                // the first (preferred) detailed timing, and the first standard timing
                Assert.Equal(wh, new[] { edid[56] | edid[58] >> 4 << 8, edid[59] | edid[61] >> 4 << 8 });
                // The first standard timing stores width / 8 - 31; for 1280 that is 160 - 31 =
                // 129.
                Assert.Equal(wh[0] / 8 - 31, edid[38]);
            }
        }

        [Fact]
        public void EdidOfAResolutionIsSentAndAMissingFileFails()
        {
            // EdidViewModel reads <application base>Config\EDID\; the test host's base lacks the exe's trailing '/': copy the block there
            string file = Path.GetFullPath(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config/EDID/1280X720.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The copy overwrites any block left from an earlier run, and the finally below
            // deletes it again.
            File.Copy(Shipped(1280, 720), file, true);
            try
            {
                using (CDeviceStub stub = Devices.Stub("127.0.0.87"))
                {
                    MainViewModel main = Devices.Main("127.0.0.87");
                    EdidViewModel vm = (EdidViewModel)Devices.Await("EdidDlg", () => main.EdidDlgCmd.Execute(null));
                    vm.SelectEdid = "1280 * 720 @ 60";
                    Assert.Equal(true, Devices.Await("SendEdid", () => vm.SendEdidCmd.Execute(null)));
                    // Bytes 22 to 25 hold the sent resolution as little-endian 16-bit values:
                    // 0x02D0 = 720, then 0x0500 = 1280.
                    Assert.Equal(new byte[] { 0xD0, 0x02, 0x00, 0x05 }, new[] { stub.ReadMainByte(22), stub.ReadMainByte(23), stub.ReadMainByte(24), stub.ReadMainByte(25) });
                    // both EDID memories hold the shipped block, and zeros after it
                    byte[] expected = File.ReadAllBytes(file).Concat(new byte[128]).ToArray();
                    // Devices.Page reads the stub memory byte by byte. The expected value is the
                    // 128-byte block followed by 128 zeros.
                    Assert.Equal(expected, Devices.Page(stub, 0x10509000, 256));
                    Assert.Equal(expected, Devices.Page(stub, 0x10509100, 256));

                    vm.SelectEdid = "1366 * 768";   // no such file
                    Assert.Equal(false, Devices.Await("SendEdid", () => vm.SendEdidCmd.Execute(null)));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

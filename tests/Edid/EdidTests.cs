using System;
using System.IO;
using System.Linq;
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
            new MainViewModel();   // resets the link and version
        }

        [Fact]
        public void EdidOfAResolutionIsSentAndAMissingFileFails()
        {
            // where EdidViewModel looks: <application base>Config\EDID\<W>X<H>.bin
            string file = Path.GetFullPath(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config/EDID/1280X720.bin");
            byte[] edid = Enumerable.Range(0, 256).Select(i => (byte)(i * 7)).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, edid);
            try
            {
                using (CDeviceStub stub = Devices.Stub("127.0.0.87"))
                {
                    MainViewModel main = Devices.Main("127.0.0.87");
                    EdidViewModel vm = (EdidViewModel)Devices.Await("EdidDlg", () => main.EdidDlgCmd.Execute(null));
                    vm.SelectEdid = "1280 * 720 @ 60";
                    Assert.Equal(true, Devices.Await("SendEdid", () => vm.SendEdidCmd.Execute(null)));
                    Assert.Equal(new byte[] { 0xD0, 0x02, 0x00, 0x05 }, new[] { stub.ReadMainByte(22), stub.ReadMainByte(23), stub.ReadMainByte(24), stub.ReadMainByte(25) });
                    // index/value pairs; each block of 128 goes to both pages, the second one last
                    byte[] expected = Enumerable.Range(128, 128).SelectMany(i => new[] { (byte)i, edid[i] }).ToArray();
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

/*
 * Runs the gamma dialog against a CDeviceStub at 127.0.0.86. It checks the 256-entry table that
 * sending writes at 0x7900 and that saving writes at 0x80007900, comparing only the RED channel of
 * each entry.
 */
using System;
using System.Linq;
using DeviceStub;
using ObnoVan;
using ObnoVan.Gamma;
using SoldeTia.Gamma;
using Xunit;

namespace Tests.Gamma
{
    public class GammaTests : IDisposable
    {
        public void Dispose()
        {
            new MainViewModel();   // resets the link and version
        }

        /// <summary>The 256 two-byte entries at addr, addr + 0x100.</summary>
        private static int[] Table(CDeviceStub stub, uint addr)
        {
            byte[] data = Devices.Page(stub, addr, 512);
            // Entries are little-endian, so the bytes 0xFF, 0x0F give 4095.
            return Enumerable.Range(0, 256).Select(i => data[2 * i] | data[2 * i + 1] << 8).ToArray();
        }

        [Fact]
        public void GammaTableIsCalculatedSentAndSaved()
        {
            using (CDeviceStub stub = Devices.Stub("127.0.0.86"))
            {
                MainViewModel main = Devices.Main("127.0.0.86");
                GammaSetViewModel vm = (GammaSetViewModel)Devices.Await("GammaSetDlg", () => main.GammaSetDlgCmd.Execute(null));
                // sent as opened: the table its gamma values give
                Devices.Finished("SendProgress", () => vm.SendGammaData.Execute(null));
                // A fresh GammaSetViewModel for the same main holds the table for the default
                // values, which the opened dialog has not changed yet.
                Assert.Equal(new GammaSetViewModel(main).GammaModel.ListGammaData.Select(d => d.RED), Table(stub, 0x7900));
                vm.GammaModel.GammaValue = 22;
                vm.UpdateGammaData.Execute(null);
                // The advanced dialog's model is the message the command sends, captured by
                // Devices.Await.
                CGammaAdvanceModel advance = (CGammaAdvanceModel)Devices.Await("GammaAdvanceSetDlg", () => vm.AdvanceDlg.Execute(null));
                advance.EndValue = 4095;
                vm.ChangeAdvancePar();   // the advanced dialog's OK
                int[] table = vm.GammaModel.ListGammaData.Select(d => d.RED).ToArray();
                Assert.Equal(4095, table[255]);
                Assert.Equal(new[] { 0, 1, 2, 3 }, table.Take(4));   // the low end made linear from StartValue

                Assert.Equal(MainViewModel.GetTextValue("SendSuccess"), Devices.Finished("SendProgress", () => vm.SendGammaData.Execute(null)));
                Assert.Equal(table, Table(stub, 0x7900));
                // The byte after 0x1B equals the GammaValue 22 set above.
                Assert.Equal(new byte[] { 0x1A, 14, 0x1B, 22, 0x1C, 0 }, Devices.Page(stub, 0x10000000, 6));

                vm.GammaModel.GammaValue = 28;
                vm.UpdateGammaData.Execute(null);
                Devices.Finished("SendProgress", () => vm.SaveGammaData.Execute(null));
                Assert.Equal(vm.GammaModel.ListGammaData.Select(d => d.RED), Table(stub, 0x80007900));
                // Saving leaves the table sent earlier at 0x7900 unchanged, so the send and save
                // addresses are separate stores.
                Assert.Equal(table, Table(stub, 0x7900));
            }
        }
    }
}

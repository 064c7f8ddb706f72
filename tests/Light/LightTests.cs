/*
 * Drives the brightness, automatic-light and time-sync view models against one or two CDeviceStub
 * controllers and checks the bytes left on the stub pages named by CLightMethod. Devices.Main
 * links a MainViewModel to the given addresses, and each test builds the view model it needs on
 * that model, executes its commands, and reads stub memory back with Devices.Page. Results
 * reported through messages are awaited by their token. The time-source URL in CTimeMethod is
 * static, so it is saved at construction and put back in Dispose along with a fresh MainViewModel.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DeviceStub;
using ObnoVan;
using ObnoVan.Light;
using SoldeTia.Light;
using Xunit;

namespace Tests.Light
{
    public class LightTests : IDisposable
    {
        private readonly string m_strTimeUrl = CTimeMethod.m_strTimeUrl;

        public void Dispose()
        {
            CTimeMethod.m_strTimeUrl = m_strTimeUrl;
            new MainViewModel();   // resets the link and version
        }

        [Fact]
        public void BrightnessGainAndSwitchReachEveryController()
        {
            using (CDeviceStub a = Devices.Stub("127.0.0.81"), b = Devices.Stub("127.0.0.82"))
            {
                MainViewModel main = Devices.Main("127.0.0.81", "127.0.0.82");
                LightViewModel vm = new LightViewModel(main);   // as LightSetDlgCmd opens it
                vm.LightModel.Light = 128;
                vm.LightModel.ColorTem = 1;   // 2800K
                vm.SetLight.Execute(null);
                foreach (CDeviceStub stub in new[] { a, b })
                {
                    // Number/value pairs: brightness under 1 is 128, and 2, 3, 4 carry 255, 200,
                    // 195 for 2800K, followed by a 0; both controllers must hold the same page.
                    Assert.Equal(new byte[] { 1, 128, 2, 255, 3, 200, 4, 195, 0 }, Devices.Page(stub, CLightMethod.m_uLightPage, 9));
                }
                vm.LightModel.LedSwitch = false;
                vm.LedSwithCmd.Execute(null);
                // Switching off writes the pair 8, 0.
                Assert.Equal(new byte[] { 8, 0, 0 }, Devices.Page(b, CLightMethod.m_uLightPage, 3));

                vm.LightModel.IsLink = true;
                // With IsLink set, the red gain is expected under all three gain numbers 5, 6 and
                // 7.
                vm.LightModel.RedGain = 0x40;
                // Finished returns the final text shown through "SendProgress"; saving goes to the
                // flash copy, at m_uFlashOffset past the light page.
                Assert.Equal(MainViewModel.GetTextValue("SaveSuccess"), Devices.Finished("SendProgress", () => vm.SaveLightCmd.Execute(null)));
                foreach (CDeviceStub stub in new[] { a, b })
                {
                    Assert.Equal(new byte[] { 5, 0x40, 6, 0x40, 7, 0x40 }, Devices.Page(stub, CLightMethod.m_uFlashOffset + CLightMethod.m_uLightPage, 6));
                }

                main.ListMainInfo[0].SerialPortName = main.ListMainInfo[1].SerialPortName = "127.0.0.89";   // nothing answers
                // When no controller answers, the send reports false on "SendLight".
                Assert.Equal(false, Devices.Await("SendLight", () => vm.SetLight.Execute(null)));
            }
        }

        [Fact]
        public void TimingScheduleIsCopiedToTheSecondControllerSentAndReadBack()
        {
            using (CDeviceStub a = Devices.Stub("127.0.0.83"), b = Devices.Stub("127.0.0.84"))
            {
                MainViewModel main = Devices.Main("127.0.0.83", "127.0.0.84");
                AutoLightViewModel vm = Open(main);
                vm.SelectAutoLightModel.StartTiming = true;
                TimingViewModel timing = vm.SelectTiming;
                timing.CurTimingModel.StartTime = "18:00";
                timing.CurTimingModel.Light = 200;
                timing.CurTimingModel.ColorTem = 1;   // 2800K: 255, 200, 195
                // Two entries: 18:00 with brightness 200 at 2800K, then 06:30 with brightness 50
                // in custom colour with blue 10.
                timing.AddTimingSet.Execute(null);
                timing.CurTimingModel.StartTime = "06:30";
                timing.CurTimingModel.Light = 50;
                timing.CurTimingModel.ColorTem = 0;
                timing.CurTimingModel.Blue = 10;
                timing.AddTimingSet.Execute(null);

                vm.CopyAutoLightCmd.Execute(null);
                vm.SelectIndex = 1;
                vm.ChangeLedIndex.Execute(null);
                // The first LED's schedule is copied, the second LED selected, and pasted there.
                vm.PasteAutoLightCmd.Execute(null);
                // Pasting keeps the target's own controller address.
                Assert.Equal("127.0.0.84", vm.ListAutoLightModel[1].SerialName);

                vm.SelectType = 0;
                Assert.Equal(MainViewModel.GetTextValue("SendSuccess"), Devices.Finished("SendData", () => vm.SendAutoLightCmd.Execute(null)));
                foreach (CDeviceStub stub in new[] { a, b })
                {
                    Assert.Equal(new byte[] { 0, 1, 2, 0 }, Devices.Page(stub, CLightMethod.m_uAutoLightPage, 4));
                    // Entries are stored sorted by time, four bytes each from offset 16: hour,
                    // minute, brightness, then a fourth byte (6, 30, 50, 0 and 18, 0, 200).
                    Assert.Equal(new byte[] { 6, 30, 50, 0, 18, 0, 200 }, Devices.Page(stub, CLightMethod.m_uAutoLightPage + 16, 7));
                    // Colour entries are colour index, red, green, blue: the custom entry keeps
                    // the 255 and 200 left in the form by the 2800K entry, plus its own blue 10.
                    Assert.Equal(new byte[] { 0, 255, 200, 10, 1, 255, 200, 195 }, Devices.Page(stub, CLightMethod.m_uAutoColorPage + 16, 8));
                }

                // the dialog opened again reads the schedule back; the live values follow the sensor
                Devices.WritePage("127.0.0.84", CLightMethod.m_uLivePage, 1, 0x2C, 0x01, 90, 255, 240, 225);
                AutoLightViewModel again = Open(main);
                CTimingModel[] read = again.ListAutoLightModel[1].ListTimingModel.ToArray();
                Assert.Equal(new[] { "06:30", "18:00" }, read.Select(t => t.StartTime));
                // The schedule read back is sorted, and each entry's colour index is named: 0 as
                // Custom, 1 as 2800K.
                Assert.Equal(new[] { "Custom", "2800K" }, read.Select(t => t.StrColorTem));
                // The timer handler is called directly rather than waiting for the timer.
                again.timeCycle(null, null);
                Devices.WaitFor(() => again.ListAutoLightModel[0].CurLux != null && again.ListAutoLightModel[1].CurLux != null);
                // Nothing was written to the first controller's live page, so its LED shows the
                // NoSensor text.
                Assert.Equal(MainViewModel.GetTextValue("NoSensor"), again.ListAutoLightModel[0].CurLux);
                Assert.Equal(new object[] { "300", 90, 240 }, new object[] { again.ListAutoLightModel[1].CurLux, again.ListAutoLightModel[1].CurLight, again.ListAutoLightModel[1].CurGreen });
            }
        }

        [Fact]
        public void TimeSynchronisationSetsTheClockAndReportsAFailedTimeSource()
        {
            using (CDeviceStub a = Devices.Stub("127.0.0.85"))
            {
                AutoLightViewModel vm = Open(Devices.Main("127.0.0.85"));
                // Port 0 lets the system pick a free port, read back from LocalEndpoint below.
                TcpListener time = new TcpListener(IPAddress.Loopback, 0);
                time.Start();
                // Serves exactly one connection: it reads the request once and answers with a
                // fixed HTTP reply whose Date header is the time to be set.
                new Thread(() =>
                {
                    using (TcpClient client = time.AcceptTcpClient())
                    {
                        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: Sat, 02 Mar 2024 10:20:30 GMT\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        client.GetStream().Read(new byte[4096], 0, 4096);
                        client.GetStream().Write(reply, 0, reply.Length);
                    }
                }) { IsBackground = true }.Start();
                int nPort = ((IPEndPoint)time.LocalEndpoint).Port;
                CTimeMethod.m_strTimeUrl = "http://127.0.0.1:" + nPort + "/";
                // The Date header is UTC, and the expected clock bytes are in local time.
                DateTime local = new DateTime(2024, 3, 2, 10, 20, 30, DateTimeKind.Utc).ToLocalTime();

                Assert.Equal(MainViewModel.GetTextValue("SendSuccess"), Devices.Finished("SendData", () => vm.Timesynchronization.Execute(null)));
                // Clock page: year minus 2000, month, day, hour, minute, second, then day of week.
                Assert.Equal(new[] { local.Year - 2000, local.Month, local.Day, local.Hour, local.Minute, local.Second, (int)local.DayOfWeek },
                    Devices.Page(a, CLightMethod.m_uTimePage, 7).Select(x => (int)x));
                // After Stop no one accepts connections, so the next sync must report NetError.
                time.Stop();

                // nothing listens now
                Assert.Equal(MainViewModel.GetTextValue("NetError"), Devices.Finished("SendData", () => vm.Timesynchronization.Execute(null)));
            }
        }

        [Fact]
        public void TablesAreSortedRefuseDuplicatesAndBadRangesAndStopAtTwenty()
        {
            // No device is linked; only the in-memory tables are checked.
            AutoLightViewModel vm = new AutoLightViewModel(new MainViewModel());
            vm.ListAutoLightModel.Add(new CAutoLightModel());
            vm.SelectIndex = 0;
            vm.ChangeLedIndex.Execute(null);

            TimingViewModel timing = vm.SelectTiming;
            // Times go from 22:15 down to 1:15; only the first twenty (22:15 to 3:15) are taken,
            // listed ascending and numbered 1 to 20.
            for (int i = 0; i < 22; i++)
            {
                timing.CurTimingModel.StartTime = (22 - i) + ":15";
                timing.AddTimingSet.Execute(null);
            }
            Assert.Equal(Enumerable.Range(3, 20).Select(h => h + ":15"), vm.SelectAutoLightModel.ListTimingModel.Select(t => t.StartTime));
            Assert.Equal(Enumerable.Range(1, 20), vm.SelectAutoLightModel.ListTimingModel.Select(t => t.No));

            timing.SelectIndex = 0;
            // Deleting 3:15 frees a place, so refusing "04:15" below comes from the duplicate time
            // and not from the limit of twenty.
            timing.DeleteTimingSet.Execute(null);
            timing.CurTimingModel.StartTime = "04:15";   // the same minute as "4:15"
            Assert.Equal(MainViewModel.GetTextValue("TimeSame"), Devices.Await("Message_Tip", () => timing.AddTimingSet.Execute(null)));

            SensorViewModel sensor = vm.SelectSensor;
            sensor.CurSensorModel.StartLux = 500;
            sensor.CurSensorModel.EndLux = 100;
            // A start above the end is refused with LuxGreater.
            Assert.Equal(MainViewModel.GetTextValue("LuxGreater"), Devices.Await("Message_Tip", () => sensor.AddSensorSet.Execute(null)));
            sensor.CurSensorModel.EndLux = 900;
            sensor.CurSensorModel.ColorTem = 8;
            sensor.AddSensorSet.Execute(null);
            sensor.CurSensorModel.StartLux = 0;
            sensor.AddSensorSet.Execute(null);
            // The second add put 0 to 900 in the table, so adding that range again is refused with
            // LuxSame; the list stays sorted by start lux.
            Assert.Equal(MainViewModel.GetTextValue("LuxSame"), Devices.Await("Message_Tip", () => sensor.AddSensorSet.Execute(null)));
            Assert.Equal(new[] { 0, 500 }, vm.SelectAutoLightModel.ListSensorModel.Select(s => s.StartLux));
            // Colour index 8 shows as 9300K.
            Assert.Equal("9300K", vm.SelectAutoLightModel.ListSensorModel[1].StrColorTem);
        }

        /// <summary>What AutoLightDlgCmd and the window do: open, read the controllers, select the first LED.</summary>
        private static AutoLightViewModel Open(MainViewModel main)
        {
            AutoLightViewModel vm = new AutoLightViewModel(main);
            vm.LoadedCommand.Execute(null);
            // Reading the controllers runs in the background, so the test waits for IsReading to
            // fall before checking one model per controller.
            Devices.WaitFor(() => !vm.IsReading);
            Assert.Equal(main.ListMainInfo.Count, vm.ListAutoLightModel.Count);
            vm.ChangeLedIndex.Execute(null);
            return vm;
        }
    }
}

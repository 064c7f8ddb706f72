// Device password page, trial extension and lock panel (005 Encrypt) against the dongle and device
// stand-ins, with network time from a time host on loopback.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.Encrypt;
using ObnoVan.Light;
using ObnoVan.WorkProgress;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests.Encrypt
{
    // In the "Device" collection (a new MainViewModel resets the global CConstant.m_isNetwork), with a
    // stand-in of its own, as this job writes page 0x10000000.
    [Collection("Device")]
    public class EncryptTests : IDisposable
    {
        private readonly CDeviceStub m_stub = Devices.Stub("127.0.0.14");
        private readonly MainViewModel m_main = Devices.Main("127.0.0.14");

        public void Dispose()
        {
            m_stub.Dispose();
        }

        // Sends from inside act on this thread on the token are the job's own.
        private static object Capture(string token, Action act)
        {
            object got = null, recipient = new object();
            int tid = Thread.CurrentThread.ManagedThreadId;
            Messenger.Default.Register<object>(recipient, token, o => { if (Thread.CurrentThread.ManagedThreadId == tid) got = o; }, true);
            try { act(); }
            finally { Messenger.Default.Unregister<object>(recipient, token); }
            return got;
        }

        private static string WaitResult(CircularWaitingBoxViewModel box)
        {
            for (int i = 0; i < 300 && !box.CircularWaitingBoxModel.IsWorkEnd; i++) Thread.Sleep(50);
            Assert.True(box.CircularWaitingBoxModel.IsWorkEnd);
            return box.CircularWaitingBoxModel.TextPrompt;
        }

        [Fact]
        public void DevicePasswordPageShowsDongleRefusalAndReadsNoLockState()
        {
            DevicePasswordViewModel vm = new DevicePasswordViewModel(m_main);
            Assert.Equal(false, Devices.Await("CheckDogResult", () => vm.LoadedCmd.Execute(null), 10000));
            // the stand-in device is locked: had the page been read, the lock panel would say so
            Assert.False(vm.EncryptViewModel.EncryptModel.IsEncrypt);
        }

        [Fact]
        public void TrialExtensionIsRefusedByTheDeviceAndReportedAsFailed()
        {
            DelayedViewModel vm = new DelayedViewModel(m_main);
            vm.DelayedModel.CheckCode = "12345";
            Assert.IsType<string>(Capture("CheckCodeError", () => vm.SendCmd.Execute(null)));

            vm.DelayedModel.StartDate = new DateTime(2025, 6, 1);
            vm.DelayedModel.EndDate = new DateTime(2026, 6, 1);
            vm.DelayedModel.CheckCode = "597999b9d9f9";
            CircularWaitingBoxViewModel box = (CircularWaitingBoxViewModel)Capture("SendDelayedData", () => vm.SendCmd.Execute(null));
            Assert.Equal(MainViewModel.GetTextValue("SendFail"), WaitResult(box));
            Assert.Equal(127, m_stub.ReadMainByte(0x10000000));   // the page reached the device
        }

        // One answer of a time host on loopback (HTTP, the given Date header), after a short wait.
        private static void AnswerTime(TcpListener time, string strDate)
        {
            new Thread(() =>
            {
                using (TcpClient c = time.AcceptTcpClient())
                {
                    c.GetStream().Read(new byte[4096], 0, 4096);
                    Thread.Sleep(200);
                    byte[] by = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + strDate + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    c.GetStream().Write(by, 0, by.Length);
                }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void CheckCodeComesFromNetworkTimeAndAFailedLookupGivesNoCode()
        {
            EncryptViewModel vm = new EncryptViewModel(m_main);
            vm.EncryptModel.Password = "123";
            Assert.IsType<string>(Capture("CheckCodeError", () => vm.CalculateCheckCodeCmd.Execute(null)));

            vm.EncryptModel.Password = "1234";
            vm.EncryptModel.StartDate = new DateTime(2025, 6, 1);
            vm.EncryptModel.StartHour = 14;
            vm.EncryptModel.EndDate = new DateTime(2026, 6, 1);
            vm.EncryptModel.EndHour = 14;
            string strUrl = CTimeMethod.m_strTimeUrl;
            TcpListener time = new TcpListener(IPAddress.Loopback, 0);
            time.Start();
            try
            {
                CTimeMethod.m_strTimeUrl = "http://127.0.0.1:" + ((IPEndPoint)time.LocalEndpoint).Port + "/";

                // network time 2025-06-03 14:30 local
                AnswerTime(time, new DateTime(2025, 6, 3, 14, 30, 0, DateTimeKind.Local).ToUniversalTime().ToString("r"));
                object box = Capture("SendProgress", () => vm.CalculateCheckCodeCmd.Execute(null));
                Assert.Equal(MainViewModel.GetTextValue("VerificationCodeSuccess"), WaitResult((CircularWaitingBoxViewModel)box));
                Assert.Equal("597999b9d9f9", vm.EncryptModel.CheckCode);

                // a failed lookup: no code from the failure date, whatever the date format
                vm.EncryptModel.CheckCode = null;
                AnswerTime(time, "none");
                box = Capture("SendProgress", () => vm.CalculateCheckCodeCmd.Execute(null));
                Assert.Equal(MainViewModel.GetTextValue("NetTimeError"), WaitResult((CircularWaitingBoxViewModel)box));
                Assert.Null(vm.EncryptModel.CheckCode);
            }
            finally
            {
                CTimeMethod.m_strTimeUrl = strUrl;
                time.Stop();
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.WorkProgress;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using Xunit;

namespace Tests
{
    /// <summary>Controllers on the stand-in, and the waits the dialogs' workers need.</summary>
    internal static class Devices
    {
        internal static CDeviceStub Stub(string address)
        {
            CDeviceStub stub = new CDeviceStub(address, 5761, 15781, 15782);
            stub.Start();
            return stub;
        }

        /// <summary>A MainViewModel on the network link with one connected controller per address.</summary>
        internal static MainViewModel Main(params string[] addresses)
        {
            MainViewModel vm = new MainViewModel();
            vm.ChangeCommunication(true);
            foreach (string address in addresses)
            {
                vm.ListMainInfo.Add(new MainInfomationModel { SerialPortName = address, MainType = MainType.Main_C6, ConnectedNormal = true, DeviceIndex = vm.ListMainInfo.Count });
                vm.LedConnectData.Add(new CLedConnectData());
            }
            vm.SelectMainIndex = 0;
            return vm;
        }

        /// <summary>Writes a page to the controller at address (what the device itself would hold).</summary>
        internal static void WritePage(string address, uint addr, params byte[] data)
        {
            CGaldefenSystem system = new CGaldefenSystem();
            byte[] page = new byte[256];
            data.CopyTo(page, 0);
            Assert.True(system.OpenSerial(address, MainType.Main_C6) && system.WriteMainPage(addr, page, 256));
            system.CloseSerial();
        }

        internal static byte[] Page(CDeviceStub stub, uint addr, int n)
        {
            return Enumerable.Range(0, n).Select(i => stub.ReadMainByte(addr + (uint)i)).ToArray();
        }

        /// <summary>Runs send and returns the first message on token (waits for it).</summary>
        internal static object Await(string token, Action send, int nWait = 30000)
        {
            object got = null, me = new object();
            ManualResetEventSlim done = new ManualResetEventSlim();
            Messenger.Default.Register<object>(me, token, o => { if (!done.IsSet) { got = o; done.Set(); } }, true);
            try
            {
                send();
                Assert.True(done.Wait(nWait), token);
            }
            finally { Messenger.Default.Unregister<object>(me, token); }
            return got;
        }

        /// <summary>The waiting box a worker command sends on token, once its work has ended. As on the window's
        /// thread, the worker's completion runs only once the command has returned (the box is listening then).</summary>
        internal static string Finished(string token, Action send)
        {
            ManualResetEventSlim returned = new ManualResetEventSlim();
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new AfterContext(returned));
            CircularWaitingBoxViewModel box;
            try { box = (CircularWaitingBoxViewModel)Await(token, send); }
            finally { returned.Set(); SynchronizationContext.SetSynchronizationContext(old); }
            WaitFor(() => box.CircularWaitingBoxModel.IsWorkEnd);
            return box.CircularWaitingBoxModel.TextPrompt;
        }

        private sealed class AfterContext : SynchronizationContext
        {
            private readonly ManualResetEventSlim m_returned;
            public AfterContext(ManualResetEventSlim returned) { m_returned = returned; }
            public override void Post(SendOrPostCallback d, object state) { ThreadPool.QueueUserWorkItem(o => { m_returned.Wait(); d(state); }); }
        }

        internal static byte[] Pattern(int nLen, int nSeed)
        {
            return Enumerable.Range(0, nLen).Select(i => (byte)(i * nSeed + 1)).ToArray();
        }

        internal static void WaitFor(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < 30000) Thread.Sleep(10);
            Assert.True(condition());
        }
    }
}

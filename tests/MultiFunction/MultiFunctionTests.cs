// Multi-function card and controller power (005 MultiFunction) through their view models on the real
// MainViewModel, against a device stand-in of their own.
using System;
using System.Linq;
using System.Threading;
using DeviceStub;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.MultiFunction;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;
using Xunit;

namespace Tests.MultiFunction
{
    [Collection("Device")]
    public class MultiFunctionTests : IDisposable
    {
        private const string Address = "127.0.0.131";
        private readonly CDeviceStub m_stub = new CDeviceStub(Address, 5761, 0, 0);
        private readonly MainViewModel m_main = new MainViewModel();

        public MultiFunctionTests()
        {
            m_stub.Start();
            m_main.ChangeCommunication(true);
            m_main.ListMainInfo.Add(new MainInfomationModel { SerialPortName = Address, MainType = MainType.Main_C6, ConnectedNormal = true });
            m_main.SelectMainIndex = 0;
        }

        public void Dispose()
        {
            m_stub.Dispose();
        }

        // The result a job sends on "SendDataResult" (from any thread), within 10 s.
        private static object SendResult(Action act)
        {
            object got = null, recipient = new object();
            ManualResetEventSlim done = new ManualResetEventSlim();
            Messenger.Default.Register<object>(recipient, "SendDataResult", o => { got = o; done.Set(); });
            try
            {
                act();
                Assert.True(done.Wait(10000));
            }
            finally { Messenger.Default.Unregister<object>(recipient, "SendDataResult"); }
            return got;
        }

        private CMultiControCardlModel[] ReadCards(int nCards)
        {
            MultiFunctionCardViewModel vm = new MultiFunctionCardViewModel(m_main);
            vm.NumDelay = nCards;
            vm.InitRead();
            return vm.ManulPowerControlViewModel.ListCardModel.ToArray();
        }

        [Fact]
        public void CardStateIsReadAndTwoChannelsAreSwitched()
        {
            // card 2 reports power 3 off
            CGaldefenSystem link = new CGaldefenSystem();
            Assert.True(link.OpenSerial(Address, MainType.NetControl));
            Assert.True(link.WriteScanPage(1, 0, 7, 0, false, Page(4, 0)));
            link.CloseSerial();

            CMultiControCardlModel[] cards = ReadCards(2);
            Assert.Equal(2, cards.Length);
            Assert.True(cards[0].Power3);
            Assert.False(cards[1].Power3);

            // on card 1, switch power 1 off, then power 6 off: each reaches the card and is read back
            MultiFunctionCardViewModel vm = new MultiFunctionCardViewModel(m_main);
            vm.InitRead();
            ManulPowerControlViewModel manual = vm.ManulPowerControlViewModel;
            manual.SelectChanged.Execute(manual.ListCardModel[0]);
            manual.FunctionModel.Power1 = false;
            Assert.Equal(true, SendResult(() => manual.PowerSwithCmd.Execute("1")));
            Assert.False(ReadCards(1)[0].Power1);

            manual.FunctionModel.Power6 = false;
            Assert.Equal(true, SendResult(() => manual.PowerSwithCmd.Execute("6")));
            Assert.False(ReadCards(1)[0].Power6);
        }

        private static byte[] Page(byte byTag, byte byValue)
        {
            byte[] by = new byte[256];
            by[0] = byTag;
            by[1] = byValue;
            return by;
        }

        [Fact]
        public void TwoEntryPowerScheduleIsSentAndReadBack()
        {
            MultiFunctionViewModel vm = new MultiFunctionViewModel(m_main);
            Assert.Empty(vm.ListMultiFunctionModel[0].ListAutoPowerModel);
            AutoPowerViewModel auto = vm.AutoPowerViewModel;
            auto.AutoPowerModel = new CAutoPowerModel { StartDate = new DateTime(2025, 6, 1), StartTime = "20:15", PowerIndex = 6, PowerState = false, ControlType = 1 };
            auto.AddCmd.Execute(null);
            auto.AutoPowerModel = new CAutoPowerModel { StartDate = new DateTime(2025, 6, 1), StartTime = "08:30", PowerIndex = 1, PowerState = true };
            auto.AddCmd.Execute(null);
            Assert.Equal(true, SendResult(() => auto.SendDataCmd.Execute(null)));

            // opened again: the schedule comes back from the controller, sorted by time
            MultiFunctionViewModel back = new MultiFunctionViewModel(m_main);
            var list = back.AutoPowerViewModel.ListAutoPowerModel;
            Assert.Same(back.ListMultiFunctionModel[0].ListAutoPowerModel, list);
            Assert.Equal(2, list.Count);
            Assert.Equal(new object[] { new DateTime(2025, 6, 1), "08:30", 1, true, 0 },
                         new object[] { list[0].StartDate, list[0].StartTime, list[0].PowerIndex, list[0].PowerState, list[0].ControlType });
            Assert.Equal(new object[] { new DateTime(2025, 6, 1), "20:15", 6, false, 1 },
                         new object[] { list[1].StartDate, list[1].StartTime, list[1].PowerIndex, list[1].PowerState, list[1].ControlType });
        }
    }
}

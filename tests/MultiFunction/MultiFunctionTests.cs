// Multi-function card and controller power (005 MultiFunction) through their view models on the real
// MainViewModel, against a device stand-in of their own.
using System;
using System.Linq;
using DeviceStub;
using ObnoVan;
using ObnoVan.MultiFunction;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;
using Xunit;

namespace Tests.MultiFunction
{
    /// <summary>
    /// Joins the xUnit "Device" collection, so this class never runs at the same time as other
    /// classes in that collection.
    /// </summary>
    [Collection("Device")]
    public class MultiFunctionTests : IDisposable
    {
        /// <summary>
        /// The stub and the MainViewModel are built from the same address, so the view models below
        /// exchange data with this class's stub.
        /// </summary>
        private const string Address = "127.0.0.131";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh stub and a fresh
        /// MainViewModel.
        /// </summary>
        private readonly CDeviceStub m_stub = Devices.Stub(Address);
        private readonly MainViewModel m_main = Devices.Main(Address);

        /// <summary>
        /// xUnit calls this after each test. Disposing the stub ends it before the next test builds
        /// another one on the same address.
        /// </summary>
        public void Dispose()
        {
            m_stub.Dispose();
        }

        /// <summary>
        /// Builds a new view model on every call, so the card states come from this InitRead and
        /// not from one an earlier step already holds. NumDelay is set to the expected card count
        /// before InitRead.
        /// </summary>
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
            // Writes the page over a direct link rather than through the view models. The link is
            // closed before any view model reads.
            Assert.True(link.OpenSerial(Address, MainType.NetControl));
            Assert.True(link.WriteScanPage(1, 0, 7, 0, false, Page(4, 0)));
            link.CloseSerial();

            // Card 1 was not written, so it still reports power 3 on while card 2 reports it off.
            CMultiControCardlModel[] cards = ReadCards(2);
            Assert.Equal(2, cards.Length);
            Assert.True(cards[0].Power3);
            Assert.False(cards[1].Power3);

            // on card 1, switch power 1 off, then power 6 off: each reaches the card and is read back
            MultiFunctionCardViewModel vm = new MultiFunctionCardViewModel(m_main);
            // InitRead runs here without setting NumDelay. The test uses only card index 0 from
            // this list.
            vm.InitRead();
            ManulPowerControlViewModel manual = vm.ManulPowerControlViewModel;
            // Selects card 1 before editing FunctionModel.
            manual.SelectChanged.Execute(manual.ListCardModel[0]);
            manual.FunctionModel.Power1 = false;
            // Devices.Await gets the "SendDataResult" name, the command to run and a limit of
            // 10000, and must yield true. A separate ReadCards call then confirms the change on
            // the card.
            Assert.Equal(true, Devices.Await("SendDataResult", () => manual.PowerSwithCmd.Execute("1"), 10000));
            Assert.False(ReadCards(1)[0].Power1);

            // The second switch uses the same view model, whose power 1 is already off. The
            // read-back therefore checks power 6 on top of that earlier change.
            manual.FunctionModel.Power6 = false;
            Assert.Equal(true, Devices.Await("SendDataResult", () => manual.PowerSwithCmd.Execute("6"), 10000));
            Assert.False(ReadCards(1)[0].Power6);
        }

        /// <summary>
        /// Builds a 256-byte page holding a tag and a value in its first two bytes, with all other
        /// bytes zero.
        /// </summary>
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
            // The first controller starts with an empty schedule. The read-back count of 2
            // therefore holds only the two entries added here.
            MultiFunctionViewModel vm = new MultiFunctionViewModel(m_main);
            Assert.Empty(vm.ListMultiFunctionModel[0].ListAutoPowerModel);
            AutoPowerViewModel auto = vm.AutoPowerViewModel;
            // The later time (20:15) is added first, so reading it back second shows the sort.
            // ControlType 1 is set only here; the second entry leaves it unset and is expected
            // back as 0.
            auto.AutoPowerModel = new CAutoPowerModel { StartDate = new DateTime(2025, 6, 1), StartTime = "20:15", PowerIndex = 6, PowerState = false, ControlType = 1 };
            auto.AddCmd.Execute(null);
            auto.AutoPowerModel = new CAutoPowerModel { StartDate = new DateTime(2025, 6, 1), StartTime = "08:30", PowerIndex = 1, PowerState = true };
            auto.AddCmd.Execute(null);
            Assert.Equal(true, Devices.Await("SendDataResult", () => auto.SendDataCmd.Execute(null), 10000));

            // opened again: the schedule comes back from the controller, sorted by time
            MultiFunctionViewModel back = new MultiFunctionViewModel(m_main);
            var list = back.AutoPowerViewModel.ListAutoPowerModel;
            // The auto-power view model shows the very list object of the first controller's
            // model, not a copy.
            Assert.Same(back.ListMultiFunctionModel[0].ListAutoPowerModel, list);
            Assert.Equal(2, list.Count);
            // Comparing object arrays checks all five fields of an entry in one assertion.
            Assert.Equal(new object[] { new DateTime(2025, 6, 1), "08:30", 1, true, 0 },
                         new object[] { list[0].StartDate, list[0].StartTime, list[0].PowerIndex, list[0].PowerState, list[0].ControlType });
            Assert.Equal(new object[] { new DateTime(2025, 6, 1), "20:15", 6, false, 1 },
                         new object[] { list[1].StartDate, list[1].StartTime, list[1].PowerIndex, list[1].PowerState, list[1].ControlType });
        }

        [Fact]
        public void ScheduleSendReportsFailureWhenAControllerCannotBeOpened()
        {
            // a second controller with nothing answering at its address
            MultiFunctionViewModel vm = new MultiFunctionViewModel(Devices.Main(Address, "127.0.0.139"));
            AutoPowerViewModel auto = vm.AutoPowerViewModel;
            auto.AutoPowerModel = new CAutoPowerModel { StartDate = new DateTime(2025, 6, 1), StartTime = "08:30", PowerIndex = 1, PowerState = true };
            auto.AddCmd.Execute(null);
            // The first controller answers, yet the send still reports false, because the second
            // one could not be opened.
            Assert.Equal(false, Devices.Await("SendDataResult", () => auto.SendDataCmd.Execute(null), 10000));
        }
    }
}

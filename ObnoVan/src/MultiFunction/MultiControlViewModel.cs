/*
 * View model for the six switches of the multifunction device currently selected in the main view
 * model. SwitchPowerCmd takes the switch number, applies the overall-control linkage to the shared
 * CMultiControlModel and then sends through CMultiMethod.SendManualSwitch. It broadcasts the bool
 * result under the "SendDataResult" token. The linkage must run before the send because in overall
 * mode the send writes all six states from the model.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;
using ObnoVan.Utilities;


namespace ObnoVan.MultiFunction
{
    public class MultiControlViewModel : ViewModelBase
    {
        private CMultiControlModel m_cMultiControlModel;
        private MultiFunctionViewModel m_vmMain;

        public CMultiControlModel MultiControlModel
        {
            get { return m_cMultiControlModel; }
            set
            {
                m_cMultiControlModel = value;
                base.OnPropertyChanged("MultiControlModel");
            }
        }

        public MultiControlViewModel(MultiFunctionViewModel main)
        {
            m_vmMain = main;
            m_cMultiControlModel = new CMultiControlModel();
        }

        #region 开关控制
        public ICommand SwitchPowerCmd
        {
            get
            {
                // Convert.ToInt32 throws on a parameter that is not numeric. The send runs on the
                // calling thread, so the caller is blocked until the serial exchange ends.
                return new DelegateCommand<object>(param =>
                {
                    int nIndex = Convert.ToInt32(param);
                    LinkageControl(nIndex);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(SendSwithData(nIndex), "SendDataResult");
                });
            }
        }

        /// <summary>
        /// In overall-control mode the switch just toggled sets all the others, so toggling 3 to on
        /// also turns 1, 2, 4, 5 and 6 on. Outside that mode, or for a number outside 1 to 6,
        /// nothing changes.
        /// </summary>
        private void LinkageControl(int nIndex)
        {
            if (!MultiControlModel.OverallControl)
            {
                return;
            }
            switch (nIndex)
            {
                case 1:
                    MultiControlModel.Power2 = MultiControlModel.Power1;
                    MultiControlModel.Power3 = MultiControlModel.Power1;
                    MultiControlModel.Power4 = MultiControlModel.Power1;
                    MultiControlModel.Power5 = MultiControlModel.Power1;
                    MultiControlModel.Power6 = MultiControlModel.Power1;
                    break;
                case 2:
                    MultiControlModel.Power1 = MultiControlModel.Power2;
                    MultiControlModel.Power3 = MultiControlModel.Power2;
                    MultiControlModel.Power4 = MultiControlModel.Power2;
                    MultiControlModel.Power5 = MultiControlModel.Power2;
                    MultiControlModel.Power6 = MultiControlModel.Power2;
                    break;
                case 3:
                    MultiControlModel.Power1 = MultiControlModel.Power3;
                    MultiControlModel.Power2 = MultiControlModel.Power3;
                    MultiControlModel.Power4 = MultiControlModel.Power3;
                    MultiControlModel.Power5 = MultiControlModel.Power3;
                    MultiControlModel.Power6 = MultiControlModel.Power3;
                    break;
                case 4:
                    MultiControlModel.Power1 = MultiControlModel.Power4;
                    MultiControlModel.Power2 = MultiControlModel.Power4;
                    MultiControlModel.Power3 = MultiControlModel.Power4;
                    MultiControlModel.Power5 = MultiControlModel.Power4;
                    MultiControlModel.Power6 = MultiControlModel.Power4;
                    break;
                case 5:
                    MultiControlModel.Power1 = MultiControlModel.Power5;
                    MultiControlModel.Power2 = MultiControlModel.Power5;
                    MultiControlModel.Power3 = MultiControlModel.Power5;
                    MultiControlModel.Power4 = MultiControlModel.Power5;
                    MultiControlModel.Power6 = MultiControlModel.Power5;
                    break;
                case 6:
                    MultiControlModel.Power1 = MultiControlModel.Power6;
                    MultiControlModel.Power2 = MultiControlModel.Power6;
                    MultiControlModel.Power3 = MultiControlModel.Power6;
                    MultiControlModel.Power4 = MultiControlModel.Power6;
                    MultiControlModel.Power5 = MultiControlModel.Power6;
                    break;
            }
        }

        /// <summary>
        /// Uses the serial name of the entry at SelectIndex in the main list. A name that fails
        /// StringIsSerialName, or a port that does not open, gives false before any write. Once the
        /// port is open, it is closed after the write whether the write succeeded or not.
        /// </summary>
        private bool SendSwithData(int nIndex)
        {
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.ListMultiFunctionModel[m_vmMain.SelectIndex].SerialName))
            {
                return false;
            }
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (!galdefen.OpenSerial(m_vmMain.ListMultiFunctionModel[m_vmMain.SelectIndex].SerialName,
                MainType.NetControl))
            {
                return false;
            }
            CMultiMethod functionMethod = new CMultiMethod();
            bool sendBool = functionMethod.SendManualSwitch(galdefen, MultiControlModel, nIndex);
            galdefen.CloseSerial();

            return sendBool;
        }
        #endregion
    }
}

/*
 * View model for switching individual multifunction cards by hand. IninitITEM fills the card list,
 * SelectChanged sets the selected card in FunctionModel, and PowerSwithCmd starts a background
 * send of one switch state to that card. The worker reads functionModel on its own thread, opens
 * the serial port named by the parent, writes a scan page and closes the port. The completed
 * handler then broadcasts the bool outcome under the "SendDataResult" token.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using ObnoVan.Commands;
using SoldeTia.MultiFunction;

namespace ObnoVan.MultiFunction
{
    public class ManulPowerControlViewModel : ViewModelBase
    {
        private ObservableCollection<CMultiControCardlModel> m_listCardModel;
        private CMultiControCardlModel functionModel;
        private MultiFunctionCardViewModel parent;
        /// <summary>
        /// One worker is shared by every send, so at most one send runs at a time.
        /// </summary>
        private BackgroundWorker m_bwManulSend;
        public ObservableCollection<CMultiControCardlModel> ListCardModel
        {
            get { return m_listCardModel; }
            set
            {
                m_listCardModel = value;
                base.OnPropertyChanged("ListCardModel");
            }
        }

        public CMultiControCardlModel FunctionModel
        {
            get { return functionModel; }
            set
            {
                functionModel = value;
                base.OnPropertyChanged("FunctionModel");
            }
        }

        public ManulPowerControlViewModel(MultiFunctionCardViewModel parent)
        {
            this.parent = parent;
            functionModel = new CMultiControCardlModel();
            m_listCardModel = new ObservableCollection<CMultiControCardlModel>();

            m_bwManulSend = new BackgroundWorker();
            m_bwManulSend.WorkerReportsProgress = true;
            m_bwManulSend.DoWork += bwManulSend_DoWork;
            m_bwManulSend.RunWorkerCompleted += bwManulSend_RunWorkerCompleted;
        }

        /// <summary>
        /// Replaces the card list with num new entries. Each entry's Index is zero-based while its
        /// displayed number is one-based, so i = 0 is named with 1. A num of 0 or less gives an
        /// empty list. Assigning through ListCardModel raises the change notification.
        /// </summary>
        public void IninitITEM(int num) 
        {
            string strTitle = CommonViewModel.Current.LanguageDefn.GetTextValue("MultiCard") + "  ";
            ObservableCollection<CMultiControCardlModel> oTemp = new ObservableCollection<CMultiControCardlModel>();
            for (int i = 0; i < num; ++i)
            {
                CMultiControCardlModel model = new CMultiControCardlModel() { Index = i, 
                    CardName = strTitle + (i+1).ToString(), 
                    CardIcon = "\uE6A4" };
                oTemp.Add(model);
            }
            ListCardModel = oTemp;
        }

        /// <summary>
        /// A new command is created on each get. A null parameter is ignored, and an argument of
        /// another type fails the cast, which the empty catch swallows, so the selection stays as
        /// it was.
        /// </summary>
        public ICommand SelectChanged
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    try
                    {
                        if(param == null)
                        {
                            return;
                        }
                        FunctionModel = (CMultiControCardlModel)param;
                        
                    }
                    catch
                    {
                    }
                });
            }
        }

        #region 开关控制
        public ICommand PowerSwithCmd
        {
            get
            {
                return new DelegateCommand<object>(obj =>
                {
                    // A click while a send is running is dropped, and no result message is sent
                    // for it.
                    if (!m_bwManulSend.IsBusy)
                    {
                        m_bwManulSend.RunWorkerAsync(obj);
                    }
                });
            }
        }

        /// <summary>
        /// Puts channel code 2 to 7 for switches 1 to 6 at byte 0 and the state (1 on, 0 off) at
        /// byte 1. The remaining bytes stay zero, and an index outside 1 to 6 returns an all-zero
        /// page.
        /// </summary>
        private byte[] GetSendData(int index)
        {
            byte[] pagedata = new byte[256];
            int ptr = 0;
            switch(index)
            {
                case 1:
                    pagedata[ptr++] = 2;
                    pagedata[ptr++] = (byte)(functionModel.Power1 ? 1 : 0);
                    break;
                case 2:
                    pagedata[ptr++] = 3;
                    pagedata[ptr++] = (byte)(functionModel.Power2 ? 1 : 0);
                    break;
                case 3:
                    pagedata[ptr++] = 4;
                    pagedata[ptr++] = (byte)(functionModel.Power3 ? 1 : 0);
                    break;
                case 4:
                    pagedata[ptr++] = 5;
                    pagedata[ptr++] = (byte)(functionModel.Power4 ? 1 : 0);
                    break;
                case 5:
                    pagedata[ptr++] = 6;
                    pagedata[ptr++] = (byte)(functionModel.Power5 ? 1 : 0);
                    break;
                case 6:
                    pagedata[ptr++] = 7;
                    pagedata[ptr++] = (byte)(functionModel.Power6 ? 1 : 0);
                    break;
            }
            return pagedata;
        }

        /// <summary>
        /// Runs on the worker thread, and the selected card's Index chooses the target of the
        /// scan-page write. The port is closed only after a successful open. A failed open or a
        /// failed write returns false.
        /// </summary>
        public bool ExecuteSet(int index)
        {
            bool bRet = true;
            CGaldefenSystem galdefen = new CGaldefenSystem();
            string strSerialPort = parent.GetSerialPort();
            if (galdefen.OpenSerial(strSerialPort, SoldeTia.MainDevice.MainType.NetControl))
            {
                byte[] bSend = GetSendData(index);
                if (!galdefen.WriteScanPage(functionModel.Index, 0, 7, 0, false, bSend))
                {
                    bRet = false;
                }
                galdefen.CloseSerial();
            }
            else
            {
                bRet = false;
            }
            return bRet;
        }

        private void bwManulSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // The command parameter must be a numeric string; anything else throws here and
            // reaches the completed handler as e.Error.
            int index = int.Parse((string)e.Argument);
            e.Result = ExecuteSet(index);
        }

        private void bwManulSend_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error and Cancelled are checked first because reading Result after a failed run
            // rethrows the worker's exception.
            bool bFlags = e.Error == null && !e.Cancelled && (bool)e.Result;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(bFlags, "SendDataResult");
        }
        #endregion
    }
}

/*
 * Edits up to four timed power entries for one card and writes them to the device over a serial
 * link. The view's commands fill an observable list from the editor model AutoPowerModel: adding
 * takes its start time and power state, ChangeIndexCmd loads a clicked entry and marks it
 * selected, and deleting uses that entry's Index. Sending runs on a BackgroundWorker whose DoWork
 * calls ExecuteSetProgram. That method opens the port named by the parent, encodes each of four
 * slots with GetSendProtocal and writes each one as a 256-byte page at the address from
 * GetSendAddress. SetCardNum has to be called before sending for the card number to reach the
 * encoded pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;
using ObnoVan.Commands;

namespace ObnoVan.MultiFunction
{
    public class AutoPowerControlViewModel : ViewModelBase
    {
        public SoldeTia.MultiFunction.CAutoPowerCardModel AutoPowerModel
        {
            get
            {
                return m_cAutoPowerModel;
            }
            set
            {
                m_cAutoPowerModel = value;
                this.OnPropertyChanged("AutoPowerModel");
            }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<SoldeTia.MultiFunction.CAutoPowerCardModel> ListAutoPowerModel
        {
            get
            {
                return m_listAutoPowerModel;
            }
            set
            {
                m_listAutoPowerModel = value;
                OnPropertyChanged("ListAutoPowerModel");
            }
        }

        public AutoPowerControlViewModel(MultiFunctionCardViewModel parent)
        {
            DateTime tempTime = DateTime.Now;
            m_cAutoPowerModel = new CAutoPowerCardModel();
            // StartTime is built as hour and minute without zero padding, so 9:05 gives "9:5";
            // GetSendProtocal splits on ':' and parses each part as a number, so either form is
            // read the same way.
            m_cAutoPowerModel.StartTime = tempTime.Hour.ToString() + ":" + tempTime.Minute;
            m_listAutoPowerModel = new System.Collections.ObjectModel.ObservableCollection<CAutoPowerCardModel>();
            this.parent = parent;

            // One worker is created here and reused for every send; SendDataCmd checks IsBusy so
            // only one send runs at a time.
            m_bwManulSend = new System.ComponentModel.BackgroundWorker();
            m_bwManulSend.DoWork += bwManulSend_DoWork;
            m_bwManulSend.RunWorkerCompleted += bwManulSend_RunWorkerCompleted;
        }

        #region WPF控件指令
        public System.Windows.Input.ICommand AddCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        // At most four entries are kept, matching the four pages ExecuteSetProgram
                        // writes; further adds are ignored without a message.
                        if (m_listAutoPowerModel.Count >= 4)
                            return;
                        CAutoPowerCardModel temp = new CAutoPowerCardModel();
                        // Indexes are 1-based and equal list position plus one; DeleteCmd relies
                        // on this to find the entry to remove.
                        temp.Index = m_listAutoPowerModel.Count + 1;
                        temp.StartTime = m_cAutoPowerModel.StartTime;
                        temp.PowerState = m_cAutoPowerModel.PowerState;
                        // New entries start enabled; ExecuteState becomes the first value byte of
                        // their page.
                        temp.ExecuteState = true;
                        m_listAutoPowerModel.Add(temp);
                    }
                    catch
                    { }
                });
            }
        }
        public System.Windows.Input.ICommand DeleteCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        // Selected is set only by ChangeIndexCmd, so an entry must be picked
                        // before deleting, and it is cleared afterwards so the next delete needs a
                        // new pick.
                        if (!Selected)
                            return;
                        // The picked entry's 1-based Index gives its position: in a list of three
                        // with entry 2 picked, RemoveAt(1) runs and the remaining two are
                        // renumbered 1 and 2.
                        int index = m_cAutoPowerModel.Index - 1;
                        m_listAutoPowerModel.RemoveAt(index);
                        for (int i = 0; i < m_listAutoPowerModel.Count; i++)
                        {
                            m_listAutoPowerModel[i].Index = i + 1;
                        }
                        Selected = false;
                    }
                    catch
                    { }
                });
            }
        }
        public System.Windows.Input.ICommand ChangeIndexCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        if (param == null)
                            return;
                        // A param of another type makes the cast throw, which the catch swallows,
                        // leaving the selection unchanged.
                        AutoPowerModel = (CAutoPowerCardModel)param;
                        Selected = true;
                    }
                    catch
                    { }
                });
            }
        }
        public System.Windows.Input.ICommand SendDataCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        // A click while a send is still running does nothing, since the worker is
                        // busy.
                        if (!m_bwManulSend.IsBusy)
                        {
                            m_bwManulSend.RunWorkerAsync();
                            List<string> lsString = new List<string>();
                            lsString.Add(MainViewModel.GetTextValue("SendingData"));
                            lsString.Add(MainViewModel.GetTextValue("SendSuccess"));
                            lsString.Add(MainViewModel.GetTextValue("SendFail"));
                            // The waiting box gets the running worker and three localized texts in
                            // the order sending, success, failure, and is handed to the view
                            // through the messenger under the "SendProgress" token.
                            WorkProgress.CircularWaitingBoxViewModel circularWaitingBox = new WorkProgress.CircularWaitingBoxViewModel(m_bwManulSend, lsString, false);
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(circularWaitingBox, "SendProgress");
                        }
                    }
                    catch
                    { }
                    return;
                });
            }
        }
        #endregion

        /// <summary>
        /// 配置自动发送的参数
        /// </summary>
        /// <returns></returns>
        public bool ExecuteSetProgram()
        {
            // The result is true only if the port opens and every one of the four page writes
            // succeeds.
            bool ret = true;
            CGaldefenSystem cGaldefen = new CGaldefenSystem();
            string str = parent.GetSerialPort();
            if (cGaldefen.OpenSerial(str, MainType.Succar2200))
            {
                try
                {
                    // Four slots are written on every send; slots beyond the list's count get
                    // GetSendProtocal(null), so a list of two still writes pages 3 and 4 in the
                    // empty form.
                    for (int i = 0; i < 4; i++)
                    {
                        byte[] sendData;
                        if (m_listAutoPowerModel.Count > i)
                            sendData = GetSendProtocal(m_listAutoPowerModel[i]);
                        else
                            sendData = GetSendProtocal(null);
                        // Writing stops at the first failed page and later pages are left
                        // unwritten; the finally block still closes the port, also when encoding
                        // throws.
                        if(!cGaldefen.WriteMainPage(GetSendAddress(i),sendData,256))
                        {
                            ret = false;
                            break;
                        }
                    }
                }
                finally
                {
                    cGaldefen.CloseSerial();
                }
            }
            else
                ret = false;
            return ret;
        }

        public UInt32 GetSendAddress(int _index)
        {
            // Slots lie 0x100 apart from 0x10001100; any index outside 0 to 3 falls back to the
            // first slot's address.
            uint address = 0x10001100u;
            switch (_index)
            {
                case 0:
                    address = 0x10001100u;
                    break;
                case 1:
                    address = 0x10001200u;
                    break;
                case 2:
                    address = 0x10001300u;
                    break;
                case 3:
                    address = 0x10001400u;
                    break;
                default:
                    break;
            }
            return address;
        }

        private Byte[] GetSendProtocal(CAutoPowerCardModel model)
        {
            // The page is a fixed 256-byte buffer of tag/value byte pairs; bytes after the last
            // pair stay zero.
            byte[] protocal = new byte[256];
            int index = 0;
            if (model == null)
            {
                // An empty slot carries only tag 1 with value 0, the same first pair as an entry
                // with ExecuteState false.
                protocal[index++] = 1;
                protocal[index++] = 0;
            }
            else
            {
                protocal[index++] = 1;
                protocal[index++] = (byte)(model.ExecuteState ? 1 : 0);
                

                // Tags 2 and 4 always carry 0.
                protocal[index++] = 2;
                protocal[index++] = 0;

                //控制序号
                protocal[index++] = 3;
                protocal[index++] = (byte)CardNum;

                protocal[index++] = 4;
                protocal[index++] = 0;

                protocal[index++] = 5;
                // The value is the parent's NumDelay minus one, so a NumDelay of 1 is sent as 0.
                protocal[index++] = (byte)(parent.NumDelay - 1);

                protocal[index++] = 9;
                // StartTime must have the form "hour:minute" with both parts between 0 and 255;
                // otherwise indexing or Convert.ToByte throws and the exception ends
                // ExecuteSetProgram.
                string[] strHourMin = model.StartTime.Split(':');
                protocal[index++] = Convert.ToByte(strHourMin[0]);

                protocal[index++] = 10;
                protocal[index++] = Convert.ToByte(strHourMin[1]);

                // One power state covers all 64 outputs: tags 12 through 75 each get 0xFF when on
                // and 0x00 when off, so the filled part is 14 + 128 = 142 bytes.
                byte bState = (byte)(model.PowerState ? 0xFF : 0x00);
                for (int i = 0; i < 64; i++)
                {
                    protocal[index++] = (byte)(12 + i);
                    protocal[index++] = bState;
                }
            }
            return protocal;
        }

        private void bwManulSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // The send's bool lands in e.Result; an exception thrown by ExecuteSetProgram is
            // caught by the worker and reported through e.Error instead.
            e.Result = ExecuteSetProgram();
        }

        private void bwManulSend_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// The value goes into tag 3 of every non-empty page, cut to its low byte by the cast.
        /// </summary>
        public void SetCardNum(int num)
        {
            CardNum = num;
        }

        SoldeTia.MultiFunction.CAutoPowerCardModel m_cAutoPowerModel;
        System.Collections.ObjectModel.ObservableCollection<SoldeTia.MultiFunction.CAutoPowerCardModel> m_listAutoPowerModel;
        bool Selected = false;

        BackgroundWorker m_bwManulSend;

        MultiFunctionCardViewModel parent;

        int CardNum = 0;
    }
}

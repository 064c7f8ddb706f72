/*
 * Keeps a list of up to twenty timed power entries, each with a start date, start time and power
 * index, and passes the main view model's card models to the serial cards. Entries are built from
 * the editor model AutoPowerModel, checked against duplicates and kept in time order by
 * TimingDataSort, which also renumbers Index from 1. SelectIndex ties the view's selection to the
 * list: ChangeIndexCmd loads the selected entry into the editor, and DeleteCmd removes it and
 * moves the selection to a neighbour. SendDataCmd sends on the calling thread and reports the bool
 * result through the messenger under "SendDataResult".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Windows;
using SoldeTia.MultiFunction;
using SoldeTia.MainDevice;

namespace ObnoVan.MultiFunction
{
    public class AutoPowerViewModel : ViewModelBase
    {
        public SoldeTia.MultiFunction.CAutoPowerModel AutoPowerModel
        {
            get{
                return m_cAutoPowerModel;
            }
            set{
                m_cAutoPowerModel = value;
                this.OnPropertyChanged("AutoPowerModel");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SoldeTia.MultiFunction.CAutoPowerModel> ListAutoPowerModel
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

        public System.Collections.ObjectModel.ObservableCollection<int> ListPowerItems
        {
            get
            {
                return m_listPowerItems;
            }
            set
            {
                m_listPowerItems = value;
                OnPropertyChanged("ListPowerItems");
            }
        }

        public int SelectIndex
        {
            get
            {
                return m_nSelectIndex;
            }
            set
            {
                m_nSelectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }

        public AutoPowerViewModel(MultiFunctionViewModel main)
        {
            m_vmMain = main;
            m_listAutoPowerModel = new ObservableCollection<CAutoPowerModel>();
            m_cAutoPowerModel = new CAutoPowerModel();
            m_listPowerItems = new ObservableCollection<int>();
            // ListPowerItems offers the power indexes 1 through 6 for selection.
            for (int i = 1; i <= 6; i++)
            {
                m_listPowerItems.Add(i);
            }
        }
        #region WPF控件指令
        public System.Windows.Input.ICommand AddCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    AddAutoData();
                    return;
                });
            }
        }

        public System.Windows.Input.ICommand ChangeIndexCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // A selection of -1 or one past the end of the list does nothing.
                    if (SelectIndex == -1 || SelectIndex >= ListAutoPowerModel.Count)
                        return;
                    // A new model is built from the selected entry and loaded into the editor,
                    // rather than the entry itself.
                    AutoPowerModel = new CAutoPowerModel(ListAutoPowerModel[SelectIndex]);
                    return;
                });
            }
        }

        public System.Windows.Input.ICommand DeleteCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (SelectIndex == -1 || SelectIndex >= ListAutoPowerModel.Count)
                        return;
                    // The position is saved and the selection cleared before RemoveAt, so
                    // SelectIndex never points at the slot being removed while the list changes.
                    int iRemove = m_nSelectIndex;
                    SelectIndex = -1;
                    ListAutoPowerModel.RemoveAt(iRemove);
                    this.TimingDataSort();
                    // The selection moves to the previous entry: removing position 2 of four
                    // selects 1, removing position 0 selects the new first entry, and an empty
                    // list leaves -1.
                    int iAfter = iRemove - 1;
                    if (ListAutoPowerModel.Count == 0)
                    {
                        SelectIndex = -1;
                        return;
                    }
                    if (iAfter == -1)
                    {
                        SelectIndex = 0;
                        return;
                    }
                    SelectIndex = iAfter;
                    return;
                });
            }
        }

        public System.Windows.Input.ICommand SendDataCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // This runs on the command's thread, so the caller waits until every card has
                    // been tried before the result message is sent.
                    bool bRet = this.SendDataToCard();
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(bRet, "SendDataResult");
                    return;
                });
            }
        }
        #endregion

        #region 私有方法
        private void AddAutoData()
        {
            // Adding requires the main view model to have a valid card selected, an editor model,
            // a list and fewer than twenty entries; otherwise it returns silently.
            if (m_vmMain.ListMultiFunctionModel == null || m_vmMain.ListMultiFunctionModel.Count == 0 || m_vmMain.SelectIndex == -1 || m_vmMain.SelectIndex >= m_vmMain.ListMultiFunctionModel.Count)
                return;
            if (m_cAutoPowerModel == null)
                return;
            if (m_listAutoPowerModel == null)
                return;
            if (m_listAutoPowerModel.Count >= 20)
                return;
            bool isSame = false;
            // An entry counts as a duplicate when its date and hour:minute give the same ticks and
            // its PowerIndex matches, so two entries at the same time with different power indexes
            // are allowed; times that fail to parse both give -1 and so also compare equal.
            for (int i = 0; i < m_listAutoPowerModel.Count; i++)
            {
                if (TimeString2Ticks(m_cAutoPowerModel.StartDate, m_cAutoPowerModel.StartTime) == TimeString2Ticks(ListAutoPowerModel[i].StartDate, ListAutoPowerModel[i].StartTime)&&
                    m_cAutoPowerModel.PowerIndex == ListAutoPowerModel[i].PowerIndex)
                {
                    isSame = true;
                    break;
                }
            }
            if (isSame)
            {
                string strTip = "已存在同样的起始时间!";
                strTip = MainViewModel.GetTextValue("TimeSame");
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(strTip, "Message_Tip");
                return;
            }
            // Index count + 1 holds only until TimingDataSort renumbers the whole list by time.
            CAutoPowerModel temp = new CAutoPowerModel(m_cAutoPowerModel);
            temp.Index = ListAutoPowerModel.Count + 1;
            ListAutoPowerModel.Add(temp);
            this.TimingDataSort();
        }

        private void DeleteAutoData()
        {
            if (m_vmMain.ListMultiFunctionModel == null || m_vmMain.ListMultiFunctionModel.Count == 0 || m_vmMain.SelectIndex == -1 || m_vmMain.SelectIndex >= m_vmMain.ListMultiFunctionModel.Count)
                return;
            if (m_cAutoPowerModel == null)
                return;
            if (m_listAutoPowerModel == null)
                return;
            if (m_listAutoPowerModel.Count >= 20)
                return;
            bool isSame = false;
            for (int i = 0; i < m_listAutoPowerModel.Count; i++)
            {
                if (TimeString2Ticks(m_cAutoPowerModel.StartDate, m_cAutoPowerModel.StartTime) == TimeString2Ticks(ListAutoPowerModel[i].StartDate, ListAutoPowerModel[i].StartTime) &&
                    m_cAutoPowerModel.PowerIndex == ListAutoPowerModel[i].PowerIndex)
                {
                    isSame = true;
                    break;
                }
            }
            if (isSame)
            {
                string strTip = "已存在同样的起始时间!";
                strTip = MainViewModel.GetTextValue("TimeSame");
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(strTip, "Message_Tip");
                return;
            }
            CAutoPowerModel temp = new CAutoPowerModel(m_cAutoPowerModel);
            temp.Index = ListAutoPowerModel.Count + 1;
            ListAutoPowerModel.Add(temp);
            this.TimingDataSort();
        }
        /// <summary>
        /// Combines the calendar day of date with an "hour:minute" string, ignoring date's own time
        /// of day; "8:30" gives the ticks of 08:30:00 on that day. Any parse or range failure, such
        /// as "25:00" or a missing colon, returns -1.
        /// </summary>
        private long TimeString2Ticks(DateTime date,string strStart)
        {
            try
            {
                string[] strStrat = strStart.Split(':');
                int hour = Convert.ToInt32(strStrat[0]);
                int min = Convert.ToInt32(strStrat[1]);
                DateTime start = new DateTime(date.Year, date.Month, date.Day, hour, min, 0);
                
                return start.Ticks;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 对定时数据进行排序
        /// </summary>
        private bool TimingDataSort()
        {
            // listTim holds models built from the current entries and listTimer their ticks; both
            // are filled before the observable list is cleared, since the rebuild reads from them.
            List<SoldeTia.MultiFunction.CAutoPowerModel> listTim = new List<CAutoPowerModel>();
            List<long> listTimer = new List<long>();
            for (int i = 0; i < ListAutoPowerModel.Count; i++)
            {
                listTim.Add(new CAutoPowerModel(ListAutoPowerModel[i]));
                listTimer.Add(this.TimeString2Ticks(ListAutoPowerModel[i].StartDate, ListAutoPowerModel[i].StartTime));
            }
            // The order SelectSort leaves in listTimer decides the new order of the list.
            Utilities.CGlobalFunction.SelectSort(listTimer);
            ListAutoPowerModel.Clear();
            // For each tick the first remaining model with that tick is taken and removed from the
            // pool, so entries sharing a time each appear once, in their previous relative order,
            // numbered i + 1.
            for (int i = 0; i < listTimer.Count; i++)
            {
                for (int j = 0; j < listTim.Count; j++)
                {
                    if (listTimer[i] == this.TimeString2Ticks(listTim[j].StartDate, listTim[j].StartTime))
                    {
                        CAutoPowerModel temp = new CAutoPowerModel(listTim[j]);
                        temp.Index = i + 1;
                        this.ListAutoPowerModel.Add(temp);
                        listTim.RemoveAt(j);
                        break;
                    }
                }
            }
            return true;
        }

        private bool SendDataToCard()
        {
            // With no cards the send fails at once.
            if (m_vmMain.ListMultiFunctionModel.Count == 0)
                return false;
            bool bIsComplete = true;
            CMultiMethod methodNet = new CMultiMethod();
            for (int i = 0; i < m_vmMain.ListMultiFunctionModel.Count; i++)
            {
                // Cards whose SerialName is not accepted by StringIsSerialName are skipped and do
                // not affect the result.
                if (Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.ListMultiFunctionModel[i].SerialName))
                {
                    CGaldefenSystem cGaldefen = new CGaldefenSystem();
                    // A port that fails to open or a failed send marks the result false, but the
                    // loop goes on with the remaining cards.
                    if (cGaldefen.OpenSerial(m_vmMain.ListMultiFunctionModel[i].SerialName, MainType.Succar2200))
                    {
                        if (!methodNet.SendAutoData(cGaldefen, m_vmMain.ListMultiFunctionModel[i]))
                            bIsComplete = false;
                        cGaldefen.CloseSerial();
                    }
                    else
                        bIsComplete = false;
                }
            }
            return bIsComplete;
        }
        #endregion

        private SoldeTia.MultiFunction.CAutoPowerModel m_cAutoPowerModel;

        private System.Collections.ObjectModel.ObservableCollection<SoldeTia.MultiFunction.CAutoPowerModel> m_listAutoPowerModel;

        private System.Collections.ObjectModel.ObservableCollection<int> m_listPowerItems;

        private int m_nSelectIndex;

        private MultiFunctionViewModel m_vmMain;
    }
}

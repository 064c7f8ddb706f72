/*
 * Keeps the editable list of timed lighting entries and the entry being edited, driven by three
 * commands bound from the view. Add copies CurTimingModel into the list only when an auto-light
 * entry is selected, the list holds fewer than twenty entries and no entry has the same start
 * minute. Delete removes the entry at SelectIndex, and ChangeSelectIndex loads the selected entry
 * back into CurTimingModel for editing. After every Add and Delete, TimingDataSort rebuilds the
 * list in start-time order and renumbers No from 1, so SelectIndex and No both refer to that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia;
using SoldeTia.Light;
using ObnoVan.Utilities;

namespace ObnoVan.Light
{
    public class TimingViewModel : ViewModelBase
    {
        private ObservableCollection<CTimingModel> m_listTimingModel;
        public ObservableCollection<CTimingModel> ListTimingModel
        {
            get { return m_listTimingModel; }
            set
            {
                m_listTimingModel = value;
                this.OnPropertyChanged("ListTimingModel");
            }
        }

        private CTimingModel m_cCurTimingModel;
        public CTimingModel CurTimingModel
        {
            get { return m_cCurTimingModel; }
            set
            {
                m_cCurTimingModel = value;
                this.OnPropertyChanged("CurTimingModel");
            }
        }

        private int m_nSelectIndex;
        public int SelectIndex
        {
            get { return m_nSelectIndex; }
            set
            {
                m_nSelectIndex = value;
                this.OnPropertyChanged("SelectIndex");
            }
        }

        /// <summary>
        /// Uses the given collection itself as the list and leaves both CurTimingModel and the
        /// AutoLightViewModel link unset.
        /// </summary>
        public TimingViewModel(ObservableCollection<CTimingModel> model)
        {
            this.m_listTimingModel = model;

            AddTimingSet = new RelayCommand(ExecuteAddTimingSet);
            DeleteTimingSet = new RelayCommand(ExecuteDeleteTimingSet);
            ChangeSelectIndex = new RelayCommand(ExecuteChangeSelectIndex);
        }

        [XmlIgnore]
        private AutoLightViewModel m_vmAutoLight = null;
        /// <summary>
        /// Starts with an empty list and a blank CurTimingModel. The AutoLightViewModel is kept for
        /// Add, which requires a valid selected auto-light entry.
        /// </summary>
        public TimingViewModel(AutoLightViewModel vmAutoLight)
        {
            this.m_vmAutoLight = vmAutoLight;
            this.m_listTimingModel = new ObservableCollection<CTimingModel>();
            this.m_cCurTimingModel = new CTimingModel();

            AddTimingSet = new RelayCommand(ExecuteAddTimingSet);
            DeleteTimingSet = new RelayCommand(ExecuteDeleteTimingSet);
            ChangeSelectIndex = new RelayCommand(ExecuteChangeSelectIndex);
        }

        #region AddTimingSet

        [XmlIgnore]
        public RelayCommand AddTimingSet { get; private set; }
        private void ExecuteAddTimingSet()
        {
            // Adding is allowed only while the owning auto-light view model has a selected entry
            // that lies inside its list bounds.
            if (this.m_vmAutoLight == null ||
                this.m_vmAutoLight.ListAutoLightModel == null ||
                this.m_vmAutoLight.ListAutoLightModel.Count == 0 ||
                this.m_vmAutoLight.SelectIndex == -1 ||
                this.m_vmAutoLight.SelectIndex >= m_vmAutoLight.ListAutoLightModel.Count)
            {
                return;
            }

            if (null == this.m_cCurTimingModel)
            {
                return;
            }

            if (null == this.m_listTimingModel)
            {
                return;
            }

            // Caps the schedule at twenty entries. A twenty-first add is ignored and no message is
            // shown.
            if (ListTimingModel.Count >= 20)
            {
                return;
            }

            // Start times are compared as minutes since midnight, so "7:05" and "07:05" both give
            // 425 and count as the same start. Any unparsable time gives 0, so it matches "00:00".
            bool issame = false;
            for (int i = 0; i < ListTimingModel.Count; i++)
            {
                int timeSourInt = TimeString2Int(this.m_cCurTimingModel.StartTime);
                int timeDestInt = TimeString2Int(ListTimingModel[i].StartTime);
                if (timeSourInt == timeDestInt)
                {
                    issame = true;
                    break;
                }
            }

            if (issame)
            {
                string strTip = "已存在同样的起始时间!";//time same
                strTip = MainViewModel.GetTextValue("TimeSame");//time same
                // The localized warning is sent through the messenger under the "Message_Tip"
                // token, to whichever recipient registered for that token.
                Messenger.Default.Send<object>(strTip, "Message_Tip");
                return;
            }

            // The added entry is a separate instance from CurTimingModel. No is set to Count + 1
            // here, but the renumbering in TimingDataSort replaces it.
            CTimingModel data = new CTimingModel();
            data.CopyData(this.m_cCurTimingModel);
            data.No = ListTimingModel.Count + 1;
            // The display text for the color temperature is looked up by using ColorTem as an
            // index into CLightMethod's ColorTemArray.
            data.StrColorTem = (new CLightMethod()).ColorTemArray[data.ColorTem];
            ListTimingModel.Add(data);

            this.TimingDataSort();
        }
        #endregion

        #region DeleteTimingSet

        [XmlIgnore]
        public RelayCommand DeleteTimingSet { get; private set; }
        private void ExecuteDeleteTimingSet()
        {
            try
            {
                if (this.m_nSelectIndex == -1)
                {
                    return;
                }

                if (this.m_nSelectIndex >= this.m_listTimingModel.Count)
                {
                    return;
                }

                // The index is saved and SelectIndex is cleared before the removal and the
                // rebuild. SelectIndex is set again once the list is final.
                int nIndex = this.m_nSelectIndex;
                this.SelectIndex = -1;

                ListTimingModel.RemoveAt(nIndex);

                this.TimingDataSort();

                // Selects the entry before the removed one in the sorted list: removing index 2
                // selects 1, and removing index 0 selects the new first entry. A list left empty
                // gets -1.
                int index = nIndex - 1;
                if (ListTimingModel.Count == 0)
                {
                    this.SelectIndex = -1;
                }
                else
                {
                    if (index == -1)
                    {
                        this.SelectIndex = 0;
                    }
                    else
                    {
                        this.SelectIndex = index;
                    }
                }
            }
            catch
            {
                System.Console.WriteLine("ExecuteDeleteSensorSet--exception!");
            }
        }
        #endregion

        #region ChangeSelectIndex

        [XmlIgnore]
        public RelayCommand ChangeSelectIndex { get; private set; }
        private void ExecuteChangeSelectIndex()
        {
            if (m_nSelectIndex == -1)
            {
                return;
            }

            if (m_nSelectIndex >= ListTimingModel.Count)
            {
                return;
            }

            // Edits go to a new instance filled by CopyData, so CurTimingModel is never the same
            // object as the list entry. A later Add checks its start time against every entry,
            // including the one it was loaded from.
            CTimingModel data = new CTimingModel();
            data.CopyData(ListTimingModel[m_nSelectIndex]);
            this.CurTimingModel = data;
        }
        #endregion

        #region sort
        /// <summary>
        /// Rebuilds ListTimingModel in start-time order. It snapshots each entry and its minute
        /// value, orders the values with CGlobalFunction.SelectSort and clears the list. Then, for
        /// each value j, it adds a copy of the first snapshot with that value, numbered j + 1. For
        /// example, starts 18:00, 06:30 and 12:00 (1080, 390 and 720) come back as 06:30 No 1,
        /// 12:00 No 2 and 18:00 No 3. Each value maps to exactly one entry because Add refuses
        /// equal start minutes. The method always returns true.
        /// </summary>
        private bool TimingDataSort()
        {
            List<CTimingModel> tempTimingList = new List<CTimingModel>();
            List<long> tempTimeList = new List<long>();
            for (int i = 0; i < this.ListTimingModel.Count; i++)
            {
                tempTimingList.Add(new CTimingModel(this.ListTimingModel[i]));
                tempTimeList.Add(TimeString2Int(this.ListTimingModel[i].StartTime));
            }

            CGlobalFunction.SelectSort(tempTimeList);

            // Clearing and re-adding raise collection-changed notifications, so bound views follow
            // the rebuild.
            this.ListTimingModel.Clear();

            for (int j = 0; j < tempTimeList.Count; j++)
            {
                for (int k = 0; k < tempTimingList.Count; k++)
                {
                    if (tempTimeList[j] == TimeString2Int(tempTimingList[k].StartTime))
                    {
                        CTimingModel temp = new CTimingModel(tempTimingList[k]);
                        temp.No = j + 1;
                        this.ListTimingModel.Add(temp);
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns "H:M" into minutes since midnight as hour * 60 + minute, so "07:30" gives 450.
        /// Null input, a missing minute part or non-numeric text is caught and yields 0. Text after
        /// a second ':' is ignored, and hours are not range-checked, so "25:00" gives 1500.
        /// </summary>
        private int TimeString2Int(string strSource)
        {
            try
            {
                string[] timeStr = strSource.Split(':');
                int hour = Convert.ToInt32(timeStr[0]);
                int minute = Convert.ToInt32(timeStr[1]);
                return hour * 60 + minute;
            }
            catch
            {
                return 0;
            }
        }

        #endregion
    }
}

/*
 * Backs a dialog that chooses which gigabit outputs a later action targets. The caller passes the
 * port names for the list and says whether this is a read. In read mode the "all" choice is turned
 * off and IsAllGigabit is forced to 1. ValidationSelect builds a SelectGigabitData from the
 * current choices and stores it only on success. It reports the outcome as a bool under the
 * "DataValidation" messenger token and sets m_bSelectOK to match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.GigabitAdvanced;
using GalaSoft.MvvmLight.Messaging;


namespace ObnoVan.GigabitAdvanced
{
    public class SelectGigabitViewModel : ViewModelBase
    {
        #region 成员变量
        private SelectGigabitData m_cSelectGigabitData;
        private bool m_bSelectOK;

        //千兆网卡序号信息
        private string m_strGigabitIndexInfo;//gigabit网卡序号
        /// <summary>
        /// A value of 0 means every output is selected. Any other value means one port plus the
        /// index list in GigabitIndexInfo.
        /// </summary>
        private int m_nIsAllGigabit = 0;
        private bool m_bAllGigabitEnable;
        private ObservableCollection<string> m_listMainPortItems;
        private int m_nSelectMainPort;

        
        #endregion 成员变量
        #region 属性

        public SelectGigabitData SelectGigabitData
        {
            get { return m_cSelectGigabitData; }
            set { m_cSelectGigabitData = value; OnPropertyChanged("SelectGigabitData"); }
        }

        public bool SelectOK
        {
            get { return m_bSelectOK; }
            set { m_bSelectOK = value; OnPropertyChanged("SelectOK"); }
        }

        public string GigabitIndexInfo
        {
            get { return m_strGigabitIndexInfo; }
            set { m_strGigabitIndexInfo = value; OnPropertyChanged("GigabitIndexInfo"); }
        }

        public int IsAllGigabit
        {
            get { return m_nIsAllGigabit; }
            set { m_nIsAllGigabit = value; OnPropertyChanged("IsAllGigabit"); }
        }

        public bool AllGigabitEnable
        {
            get { return m_bAllGigabitEnable; }
            set { m_bAllGigabitEnable = value; OnPropertyChanged("AllGigabitEnable"); }
        }


        public ObservableCollection<string> ListMainPortItems
        {
            get { return m_listMainPortItems; }
            set { m_listMainPortItems = value; OnPropertyChanged("ListMainPortItems"); }
        }

        public int SelectMainPort
        {
            get { return m_nSelectMainPort; }
            set
            {
                m_nSelectMainPort = value;
                OnPropertyChanged("SelectMainPort");
            }
        }

        #endregion 属性
        #region 构造函数

        /// <summary>
        /// isRead为true时是read设置
        /// </summary>
        /// <param name="isRead"></param>
        /// <param name="listMainPort"></param>
        public SelectGigabitViewModel(bool isRead,List<string> listMainPort)
        {
            // The default index text "1" selects just index 0 once parsed.
            GigabitIndexInfo = "1";
            ListMainPortItems = new ObservableCollection<string>(listMainPort);
            if (isRead)
            {
                IsAllGigabit = 1;
                AllGigabitEnable = false;
            }
            else
            {
                AllGigabitEnable = true;
            }
        }
        #endregion 构造函数
        #region 命令
        public ICommand ValidationCmd
        {
            // This assigns the field directly, so no SelectOK change notification is raised. The
            // result is also repeated in ValidationSelect's own message.
            get { return new DelegateCommand<object>(param => { m_bSelectOK = ValidationSelect(); }); }
        }
        #endregion 命令
        #region 方法
        public bool ValidationSelect()
        {
            try
            {
                // Cleared first, so an exception part way through leaves m_bSelectOK false.
                m_bSelectOK = false;
                SelectGigabitData data = new SelectGigabitData();
                if (IsAllGigabit == 0)//选ALL
                {
                    data.m_isAllGigabit = true;
                }
                else
                {
                    data.m_isAllGigabit = false;
                    string tempStr = this.ListMainPortItems[this.SelectMainPort];
                    // The last character of the port text is dropped and the rest is parsed as the
                    // device index. An entry "3A" gives device 3.
                    data.m_nDeviceIndex = Convert.ToInt32(tempStr.Substring(0, tempStr.Length - 1)); //卡序号
                    // Four ports per device are assumed by position in the list. List index 6
                    // gives port 2.
                    data.m_nMainPort = this.SelectMainPort % 4;//千兆口号
                    // The text is ';'-separated items. Each item is either one number or a
                    // 'start-end' range of 1-based indexes, which become 0-based. "1-3;5" gives 0,
                    // 1, 2, 4, and "5" alone gives 4.
                    string[] ArrayRange = GigabitIndexInfo.Split(';');

                    foreach (string str in ArrayRange)
                    {
                        string[] ArrayItem = str.Split('-');
                        int start = Convert.ToInt32(ArrayItem[0]);
                        int end = Convert.ToInt32(ArrayItem[ArrayItem.Length - 1]);

                        for (int i = start - 1; i <= end - 1; i++)
                        {
                            // Indexes below 0 come from values under 1 and are skipped.
                            // Overlapping ranges are not merged, so "1-2;2" adds index 1 twice.
                            if (i < 0)
                                continue;
                            data.m_listGigabitIndex.Add(i);
                        }
                    }
                    // A range whose end is below its start adds nothing. If that leaves the list
                    // empty, validation fails without storing data.
                    if (data.m_listGigabitIndex.Count == 0)//如果没有可以设置的卡序号则返回false
                    {
                        Messenger.Default.Send<object>(false, "DataValidation");
                        m_bSelectOK = false;
                        return false;
                    }
                        
                }
                Messenger.Default.Send<object>(true, "DataValidation");
                m_cSelectGigabitData = data;
                m_bSelectOK = true;
                return true;
            }
            catch
            {
                Messenger.Default.Send<object>(false, "DataValidation");
                m_bSelectOK = false;
                return false;
            }
        }
        #endregion 方法
    }
}

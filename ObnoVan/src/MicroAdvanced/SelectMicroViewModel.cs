/*
 * Collects the user's choice of micro-controlled transceivers and turns it into a SelectMicroData
 * result. The constructor fills the main-port list and sets defaults. When isRead is true, it sets
 * IsAllMicro to 1 and disables the option that changes it. ValidationSelect runs either directly
 * or through ValidationCmd. It reads the bound properties and builds a new SelectMicroData. On
 * success it stores that object and sets SelectOK. In every case it sends true or false on the
 * default Messenger with the token "DataValidation".
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SoldeTia.MicroAdvanced;
using ObnoVan;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced
{
    /// <summary>
    /// 选择微控收发器绑定
    /// </summary>
    public class SelectMicroViewModel : ViewModelBase
    {
        /// <summary>
        /// ValidationSelect treats 0 as all transceivers; any other value takes the
        /// specific-selection branch.
        /// </summary>
        int m_nIsAllMicro;
        public int IsAllMicro
        {
            get { return m_nIsAllMicro; }
            set
            {
                m_nIsAllMicro = value;
                OnPropertyChanged("IsAllMicro");
            }
        }

        bool m_bAllMicroEnable;
        public bool AllMicroEnable
        {
            get { return m_bAllMicroEnable; }
            set
            {
                m_bAllMicroEnable = value;
                OnPropertyChanged("AllMicroEnable");
            }
        }

        ObservableCollection<string> m_listMainPortItems;
        public ObservableCollection<string> ListMainPortItems
        {
            get { return m_listMainPortItems; }
            set
            {
                m_listMainPortItems = value;
                OnPropertyChanged("ListMainPortItems");
            }
        }

        int m_nSelectMainPort;
        public int SelectMainPort
        {
            get { return m_nSelectMainPort; }
            set
            {
                m_nSelectMainPort = value;
                OnPropertyChanged("SelectMainPort");
            }
        }

        /// <summary>
        /// Transceiver address choice. In the result, 0 maps to 31 and any other value n maps to
        /// n-1, so 1 gives 0.
        /// </summary>
        int m_nDisIndex;
        public int DisIndex
        {
            get { return m_nDisIndex; }
            set
            {
                m_nDisIndex = value;
                OnPropertyChanged("DisIndex");
            }
        }

        /// <summary>
        /// Port choice. In the result, 8 maps to 255 and every other value passes through
        /// unchanged.
        /// </summary>
        int m_nDisPort;
        public int DisPort
        {
            get { return m_nDisPort; }
            set
            {
                m_nDisPort = value;
                OnPropertyChanged("DisPort");
            }
        }

        /// <summary>
        /// Text of semicolon-separated numbers or ranges, such as "1-3;5". ValidationSelect parses
        /// it into zero-based indices.
        /// </summary>
        string m_strMicroIndexInfo;
        public string MicroIndexInfo
        {
            get { return m_strMicroIndexInfo; }
            set
            {
                m_strMicroIndexInfo = value;
                OnPropertyChanged("MicroIndexInfo");
            }
        }

        SelectMicroData m_cSelectMicroData;
        /// <summary>
        /// 选择微控收发器结果
        /// </summary>
        public SelectMicroData SelectMicroData
        {
            get { return m_cSelectMicroData; }
            set
            {
                m_cSelectMicroData = value;
                OnPropertyChanged("SelectMicroData");
            }
        }

        bool m_bSelectOK;
        /// <summary>
        /// 选择微控收发器是否OK
        /// </summary>
        public bool SelectOK
        {
            get { return m_bSelectOK; }
            set
            {
                m_bSelectOK = value;
                OnPropertyChanged("SelectOK");
            }
        }

        /// <summary>
        /// CTOR
        /// </summary>
        public SelectMicroViewModel(bool isRead,List<string> listMainPort)
        {
            // 默认值
            DisIndex = 1;
            MicroIndexInfo = "1";
            ListMainPortItems = new ObservableCollection<string>(listMainPort);

            // 如果是读取数据则微控收发器为全部
            if (isRead)
            {
                IsAllMicro = 1;
                AllMicroEnable = false;
            }
            else
            {
                AllMicroEnable = true;
            }
        }

        /// <summary>
        /// 校验输入的数据
        /// </summary>
        public System.Windows.Input.ICommand ValidationCmd
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Writes the outcome to the backing field, so this command raises no
                        // SelectOK change notification.
                        m_bSelectOK = ValidationSelect();
                    });
            }
        }
        
        /// <summary>
        /// Returns true and stores the new data only when the input parses. Any exception from
        /// indexing the port list or converting numbers is caught and reported as false, and the
        /// previous SelectMicroData stays in place.
        /// </summary>
        public bool ValidationSelect()
        {
            try
            {
                m_bSelectOK = false;
                SelectMicroData data = new SelectMicroData();
                // 如果为全选则返回默认数据
                if (IsAllMicro == 0)
                {
                    data.m_isAllMicro = true;
                }
                else
                {
                    data.m_isAllMicro = false;
                    // 获取选择的主端口和控制器地址
                    string port = ListMainPortItems[SelectMainPort];
                    // Position 4 of the port list is handled separately. The main port becomes
                    // 255, and the last three characters of the item are dropped before the rest
                    // is parsed as the device index.
                    if (SelectMainPort == 4)    // 相机端口
                    {
                        data.m_nMainPort = 255;
                        data.m_nDeviceIndex = Convert.ToInt32(port.Substring(0, port.Length - 3));
                    }
                    else
                    {
                        // Other positions wrap modulo 4, so position 6 gives main port 2. The
                        // item's last character is dropped and the rest is parsed as the device
                        // index.
                        data.m_nMainPort = SelectMainPort % 4;
                        data.m_nDeviceIndex = Convert.ToInt32(port.Substring(0, port.Length - 1));
                    }
                    // 微控收发器地址
                    if (DisIndex == 0)
                        data.m_nDisIndex = 31;
                    else
                        data.m_nDisIndex = (DisIndex - 1);
                    // 口号
                    if(DisPort == 8)
                        data.m_nDisPort = 255;
                    else
                        data.m_nDisPort = DisPort;

                    // 从指定索引里面获取数据
                    string[] array1 = MicroIndexInfo.Split(';');
                    for (int i = 0; i < array1.Length; i++)
                    {
                        // A piece without '-' yields one element, so start and end are the same
                        // number. The piece "3-5" gives start 3 and end 5.
                        string[] array2 = array1[i].Split('-');
                        int start = Convert.ToInt32(array2[0]);
                        int end = Convert.ToInt32(array2[array2.Length - 1]);
                        // One-based numbers become zero-based indices, and negative results are
                        // skipped. A range whose end is below its start adds nothing, and repeated
                        // numbers are added again. For "1-3;5" the list becomes 0, 1, 2, 4.
                        for (int j = start - 1; j <= end - 1; j++)
                        {
                            if (j >= 0)
                                data.m_listMicroIndex.Add(j);
                        }
                    }

                    // Input that parses but yields no indices, such as "0", still fails
                    // validation.
                    if (data.m_listMicroIndex.Count == 0)
                    {
                        Messenger.Default.Send<object>(false, "DataValidation");
                        m_bSelectOK = false;
                        return false;
                    }
                }
                // The all-transceivers branch reaches this line with only m_isAllMicro assigned on
                // the new data object.
                Messenger.Default.Send<object>(true, "DataValidation");
                m_cSelectMicroData = data;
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
    }
}

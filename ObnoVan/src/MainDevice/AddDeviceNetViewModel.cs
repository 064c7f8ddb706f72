/*
 * Searches the network for controllers for about ten seconds and lists those that answer.
 * SearchCmd starts a background worker that creates a UDP server with UdpCallBack as its receive
 * callback, plus a UDP client, and then waits while replies collect in m_listSearch. When the
 * worker ends, both sockets are stopped and the found devices are copied into the bound list.
 * GetSelectNetDevice then returns copies of the checked entries.
 */
namespace ObnoVan.MainDevice
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Input;
    using SoldeTia.MainDevice;
    using SolsaVo.Utilities;
    using ObnoVan.Commands;
    using ObnoVan.NetTool;

    /// <summary>
    /// 搜索网口设备ViewModel
    /// </summary>
    public class AddDeviceNetViewModel : ViewModelBase
    {
        private ObservableCollection<CAddDeviceNetModel> m_listAddDeviceNetModel;
        private bool m_bSearching;
        private MainViewModel m_vmMain;
        private BackgroundWorker m_bwSearch;
        private AsyncUdpSever m_cAsyUdpSever;
        private AsyncUdpClient m_cAsyUdpClient;
        private List<CAddDeviceNetModel> m_listSearch;
        public ObservableCollection<CAddDeviceNetModel> ListAddDeviceNetModel
        {
            get { return m_listAddDeviceNetModel; }
            set
            {
                m_listAddDeviceNetModel = value;
                OnPropertyChanged("ListAddDeviceNetModel");
            }
        }

        public bool Searching
        {
            get { return m_bSearching; }
            set
            {
                m_bSearching = value;
                OnPropertyChanged("Searching");
            }
        }

        public AddDeviceNetViewModel(MainViewModel mainViewModel)
        {
            m_vmMain = mainViewModel;
            m_listAddDeviceNetModel = new ObservableCollection<CAddDeviceNetModel>();
            m_bwSearch = new BackgroundWorker();
            m_bwSearch.WorkerSupportsCancellation = true;
            m_bwSearch.DoWork += new DoWorkEventHandler(bwSearch_DoWork);
            m_bwSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwSearch_RunWorkerCompleted);
        }

        #region Command
        //搜索
        public ICommand SearchCmd
        {
            get
            {
                return new DelegateCommand<object>(delegate(object param)
                {
                    // A press while a search is running is ignored, so only one search and one
                    // pair of sockets exist at a time.
                    if (m_bwSearch.IsBusy)
                    {
                        return;
                    }
                    Searching = true;
                    m_bwSearch.RunWorkerAsync();
                });
            }
        }

        public ICommand ClosingCommand
        {
            get
            {
                return new DelegateCommand<object>(delegate(object param)
                {
                    // This only requests cancellation. The wait loop checks once per second, so
                    // the search ends up to a second later, and the completion handler still stops
                    // the sockets and lists what was found.
                    m_bwSearch.CancelAsync();
                });
            }
        }

        public ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>(delegate(object param)
                {
                    
                });
            }
        }


        #endregion

        #region Function

        private void bwSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // A fresh list is made for each search so earlier results do not carry over;
            // UdpCallBack fills it while this thread waits.
            m_listSearch = new List<CAddDeviceNetModel>();
            m_cAsyUdpSever = null;
            m_cAsyUdpClient = null;
            UDPReceiveCallBackDelegate callBack = new UDPReceiveCallBackDelegate(UdpCallBack);
            m_cAsyUdpSever = new AsyncUdpSever(callBack);
            m_cAsyUdpClient = new AsyncUdpClient();
            // Ten one-second sleeps give replies about ten seconds to arrive.
            for (int i = 0; i < 10; i++)
            {
                if (m_bwSearch.CancellationPending)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
        }

        private void bwSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This also runs after a cancelled search. The bound collection is cleared and
            // refilled, not replaced, so no property change is raised for it.
            Searching = false;
            if (m_cAsyUdpClient != null)
            {
                m_cAsyUdpClient.StopAsynchronousSocket();
            }
            if (m_cAsyUdpSever != null)
            {
                m_cAsyUdpSever.StopAsynchronousSocket();
            }
            ListAddDeviceNetModel.Clear();
            for (int i = 0; i < m_listSearch.Count; i++)
            {
                ListAddDeviceNetModel.Add(new CAddDeviceNetModel(m_listSearch[i]));
            }
        }

        /// <summary>
        /// Returns new models built from the checked rows, or an empty list when nothing is
        /// checked.
        /// </summary>
        public List<CAddDeviceNetModel> GetSelectNetDevice()
        {
            List<CAddDeviceNetModel> listDevice = new List<CAddDeviceNetModel>();
            for (int j = 0; j < ListAddDeviceNetModel.Count; j++)
            {
                if (ListAddDeviceNetModel[j].IsSelected)
                {
                    listDevice.Add(new CAddDeviceNetModel(ListAddDeviceNetModel[j]));
                }
            }
            return listDevice;
        }

        public void UdpCallBack(byte[] data, string strip)
        {
            if (data == null || data.Length < 6)
            {
                return;
            }
            string sFlag = StringUtil.GetStringValueFromArr(data, 0, 3);
            int responseCode = data[3];
            // A reply is accepted only when bytes 0 to 2 read "AND", byte 3 is 2 and byte 4 is
            // 0x50.
            if ("AND".Equals(sFlag) && 2 == responseCode) //search device
            {
                byte startType = data[4];
                byte state = data[5];
                if (0x50 == startType) //读取设备信息
                {
                    if (data.Length < 12)
                    {
                        return;
                    }
                    // The name length comes from the two bytes at offset 10 and the name starts at
                    // 12. A zero length is read as 2, and a length of 5, for example, needs at
                    // least 17 bytes.
                    int iNameLen = StringUtil.GetIntValueFromArr(data, 10, 2);
                    if (0 == iNameLen)
                    {
                        iNameLen = 2;
                    }
                    if (iNameLen < 0 || 12 + iNameLen > data.Length)
                    {
                        return;
                    }
                    string sName = StringUtil.GetStringValueFromArr(data, 12, iNameLen);
                    // The check and the add happen under a lock on m_listSearch. A sender address
                    // already in the list is skipped, so only the first reply from each address is
                    // kept, with that reply's name.
                    lock (m_listSearch)
                    {
                        bool bIsFind = false;
                        for (int i = 0; i < m_listSearch.Count; i++)
                        {
                            if (m_listSearch[i].DeviceIp == strip)
                            {
                                bIsFind = true;
                                break;
                            }
                        }

                        if (false == bIsFind)
                        {
                            CAddDeviceNetModel tempModel = new CAddDeviceNetModel();
                            tempModel.DeviceName = sName;
                            tempModel.DeviceIp = strip;
                            m_listSearch.Add(tempModel);
                        }
                    }
                }
            }
        }
        #endregion
    }
}

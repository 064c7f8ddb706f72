/*
 * Finds a controller on a serial port for adding a device. The port list is read once at
 * construction, with a localized "Empty" entry at index 0, so real ports start at index 1.
 * SearchMainDevice runs a background probe that tries the selected port first, then every port not
 * already used by a known controller, and stops at the first port where InitDeviceSerial succeeds.
 * On completion the found index becomes SelectIndex, and a localized success or failure text is
 * sent through the MVVM Light Messenger under the token "AddSuccess" or "AddFailure".
 */
namespace ObnoVan.MainDevice
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using System.IO.Ports;
    using System.ComponentModel;
    using GalaSoft.MvvmLight.Messaging;
    using ObnoVan.Commands;

    public class AddDeviceViewModel : ViewModelBase
    {
        private MainViewModel m_vmMain;
        private List<string> m_listSerialPorts;
        private string m_IpAddress;
        //定义选择哪个串口索引，Ip
        private int m_nSelectIndex;
        private bool m_isSearch;
        private bool m_isEdit;
        private BackgroundWorker m_bwSearch;
        /// <summary>
        /// Carries the found index from the worker thread to the completion handler, which applies
        /// it to SelectIndex.
        /// </summary>
        private int m_nSearchIndex;

        public AddDeviceViewModel(MainViewModel mainViewModel)
        {
            m_IpAddress = "192.168.2.100";
            m_vmMain = mainViewModel;
            SearchMainDevice = new RelayCommand(ExecuteSearchMainDevice);
            m_listSerialPorts = new List<string>();
            string[] strSerialArr = SerialPort.GetPortNames();
            m_listSerialPorts.Add(CommonViewModel.Current.LanguageDefn.GetTextValue("Empty"));
            m_listSerialPorts.AddRange(strSerialArr);

            m_bwSearch = new BackgroundWorker();
            m_bwSearch.DoWork+=new DoWorkEventHandler(bwSearch_DoWork);
            m_bwSearch.RunWorkerCompleted+=new RunWorkerCompletedEventHandler(bwSearch_RunWorkerCompleted);
        }

        public List<string> SerialPorts
        {
            get { return m_listSerialPorts; }
            set
            {
                m_listSerialPorts = value;
                OnPropertyChanged("SerialPorts");
            }
        }

        public string IpAddress
        {
            get { return m_IpAddress; }
            set
            {
                m_IpAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        public int SelectIndex
        {
            get { return m_nSelectIndex; }
            set
            {
                m_nSelectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }

        public bool IsSearch
        {
            get { return m_isSearch; }
            set
            {
                m_isSearch = value;
                OnPropertyChanged("IsSearch");
            }
        }

        public bool IsEdit
        {
            get { return m_isEdit; }
            set
            {
                m_isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }

        [XmlIgnore]
        public RelayCommand SearchMainDevice { get; private set; }

        public void ExecuteSearchMainDevice()
        {
            // A second request while a probe is running is ignored.
            if (m_bwSearch.IsBusy)
            {
                return;
            }
            IsSearch = true;
            m_bwSearch.RunWorkerAsync();
        }

        #region Command

        public ICommand LoadCmd
        {
            get
            {
                return new DelegateCommand<object>(delegate(object param)
                {
                    
                });
            }
        }

        #endregion

        private void bwSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // Index 0 is the "Empty" entry, so a selected port is only tried first when it is a
            // real one, and it is tried even if a known controller already uses it.
            if (SelectIndex > 0 && SelectIndex < m_listSerialPorts.Count)
            {
                CGaldefenSystem yd = new CGaldefenSystem();
                if (yd.InitDeviceSerial(m_listSerialPorts[SelectIndex]))
                {
                    m_nSearchIndex = SelectIndex;
                    e.Result = true;
                    return;
                }
            }

            // For example, with ports Empty, COM1 and COM3, where COM1 is in use and nothing is
            // selected, only COM3 is probed. A selected port that failed above can be probed again
            // here.
            for (int i = 1; i < m_listSerialPorts.Count; i++)
            {
                bool exist = false;
                for (int j = 0; j < m_vmMain.ListMainInfo.Count; j++)
                {
                    if (m_listSerialPorts[i] == m_vmMain.ListMainInfo[j].SerialPortName)
                    {
                        exist = true;
                        break;
                    }
                }

                if (exist)
                {
                    continue;
                }

                CGaldefenSystem yd = new CGaldefenSystem();
                if (yd.InitDeviceSerial(m_listSerialPorts[i]))
                {
                    m_nSearchIndex = i;
                    e.Result = true;
                    return;
                }
            }
            // False when no port answered; the completion handler casts e.Result to bool.
            e.Result = false;
        }

        private void bwSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsSearch = false;
            if ((bool)e.Result)
            {
                // Raises the change notification, so bound views move their selection to the port
                // that answered.
                SelectIndex = m_nSearchIndex;
                Messenger.Default.Send<object>(CommonViewModel.Current.LanguageDefn.GetTextValue("SearchSuccess"), "AddSuccess");
            }
            else
            {
                Messenger.Default.Send<object>(CommonViewModel.Current.LanguageDefn.GetTextValue("SearchFail"), "AddFailure");
            }
        }
    }
}

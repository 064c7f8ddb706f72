/*
 * Reads the auto-light settings of each connected main unit over its serial port into a bound
 * list. It polls live light readings every six seconds, starting one thread per entry. It can also
 * write edited settings back, or set each unit's clock from network time. One BackgroundWorker
 * serves both the first read and the send command, and the IsReading flag picks which of the two
 * it does; its completion starts the poll timer. m_nThreadCount counts the poll threads still
 * running, and both sending and time sync stop the timer and wait for that count to reach zero
 * before they open ports.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SoldeTia.Light;
using ObnoVan.Commands;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace ObnoVan.Light
{
    /// <summary>
    /// View model for the auto-light page. The main view model passed to the constructor supplies,
    /// through ListMainInfo, the serial ports and device types to talk to.
    /// </summary>
    public class AutoLightViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds one entry per main unit that answered ReadAutoData, in ListMainInfo order. A
        /// completed read replaces the whole collection through the setter, so bindings receive a
        /// change notice.
        /// </summary>
        ObservableCollection<CAutoLightModel> m_listAutoLightModel;
        public ObservableCollection<CAutoLightModel> ListAutoLightModel
        {
            get
            {
                return m_listAutoLightModel;
            }
            set
            {
                m_listAutoLightModel = value;
                OnPropertyChanged("ListAutoLightModel");
            }
        }

        int m_nSelectIndex;
        /// <summary>
        /// -1 means nothing is selected. Setting it also rebuilds the one-based label, so 0 gives
        /// "Led 1". It does not change SelectAutoLightModel; only ChangeLedIndex does that.
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return m_nSelectIndex;
            }
            set
            {
                m_nSelectIndex = value;
                LedIndex = "Led " + (m_nSelectIndex + 1).ToString();
                OnPropertyChanged("SelectIndex");
            }
        }

        string m_strLedIndex;
        public string LedIndex
        {
            get
            {
                return m_strLedIndex;
            }
            set
            {
                m_strLedIndex = value;
                OnPropertyChanged("LedIndex");
            }
        }

        /// <summary>
        /// The entry that the mode toggle commands and the child view models work on. It starts as
        /// an empty model, so the toggles have an object to write to before anything is selected.
        /// </summary>
        CAutoLightModel m_cSelectAutoLightModel;
        public CAutoLightModel SelectAutoLightModel
        {
            get
            {
                return m_cSelectAutoLightModel;
            }
            set
            {
                m_cSelectAutoLightModel = value;
                OnPropertyChanged("SelectAutoLightModel");
            }
        }

        /// <summary>
        /// Detached copy filled by the copy command and used as the template for paste; it starts
        /// as an empty model.
        /// </summary>
        CAutoLightModel m_cAutoLightModelCopy;

        TimingViewModel m_vmTiming;
        public TimingViewModel SelectTiming
        {
            get
            {
                return m_vmTiming;
            }
            set
            {
                m_vmTiming = value;
                OnPropertyChanged("SelectTiming");
            }
        }

        SensorViewModel m_vmSensor;
        public SensorViewModel SelectSensor
        {
            get
            {
                return m_vmSensor;
            }
            set
            {
                m_vmSensor = value;
                OnPropertyChanged("SelectSensor");
            }
        }

        /// <summary>
        /// Passed unchanged to both send calls in SendAutoLightData.
        /// </summary>
        int m_nSelectType;
        public int SelectType
        {
            get
            {
                return m_nSelectType;
            }
            set
            {
                m_nSelectType = value;
                OnPropertyChanged("SelectType");
            }
        }

        /// <summary>
        /// Becomes true after the first successful copy; nothing here sets it back to false.
        /// </summary>
        bool m_bCanPaste;
        public bool CanPaste
        {
            get
            {
                return m_bCanPaste;
            }
            set
            {
                m_bCanPaste = value;
                OnPropertyChanged("CanPaste");
            }
        }

        /// <summary>
        /// Picks what the shared worker does: true reads from the devices, false sends to them.
        /// Completion clears it, so any later run of that worker sends.
        /// </summary>
        bool m_isReading;
        public bool IsReading
        {
            get
            {
                return m_isReading;
            }
            set
            {
                m_isReading = value;
                OnPropertyChanged("IsReading");
            }
        }

        MainViewModel m_vmMain;
        /// <summary>
        /// Six-second poll timer. It is stopped before sending and before time sync, and restarted
        /// when their workers complete.
        /// </summary>
        DispatcherTimer m_tmReadData { get; set; }

        /// <summary>
        /// Number of poll threads still running. Each thread lowers it through UpdateLux, and
        /// sending and time sync wait for it to reach zero.
        /// </summary>
        int m_nThreadCount = 0;
        /// <summary>
        /// Gate that stays false while timeCycle is starting threads, so no thread begins serial
        /// work until all of them have been started and counted.
        /// </summary>
        bool m_bStartSearch = false;

        BackgroundWorker m_bwReadAutoLight;
        /// <summary>
        /// Runs off the UI thread. The result type follows IsReading: a collection from
        /// ReadAutoData, or a bool from SendAutoLightData.
        /// </summary>
        private void bwReadAutoLight_DoWork(object sender, DoWorkEventArgs e)
        {
            if (IsReading)
            {
                e.Result = ReadAutoData();
            }
            else
            {
                e.Result = SendAutoLightData();
            }
        }

        private void bwReadAutoLight_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (IsReading)
                {
                    ObservableCollection<CAutoLightModel> list = e.Result as ObservableCollection<CAutoLightModel>;
                    // After a read, the thread counter is reset before polling starts, and the
                    // first entry is selected when any unit answered.
                    m_nThreadCount = 0;
                    ListAutoLightModel = list;
                    if (ListAutoLightModel.Count > 0)
                    {
                        // Selecting index 0 only updates the label; the detail view follows only
                        // when ChangeLedIndex runs.
                        SelectIndex = 0;
                    }
                }
                // Polling begins only after the first read or a send has finished.
                m_tmReadData.Start();
            }
            catch
            {
            }
            finally
            {
                // Runs even when the block above throws, so the next run of this worker sends
                // instead of reading.
                IsReading = false;
            }
        }

        BackgroundWorker m_bwTimesynchronization;
        private void bwTimesynchronization_DoWork(object sender, DoWorkEventArgs e)
        {
            // Polling is stopped first, and the result is false at once when no entries are
            // loaded.
            m_tmReadData.Stop();
            while (ListAutoLightModel.Count == 0)
            {
                e.Result = false;
                return;
            }

            // Waits for poll threads still running so that they do not hold the same ports.
            while (m_nThreadCount > 0)
            {
                Thread.Sleep(100);
            }

            bool bRe = true;

            CLightMethod method = new CLightMethod();
            // Opens each connected unit with a valid port name in turn and sets its clock to
            // network time. The result starts null. A skipped or failed unit sets false, a failed
            // time fetch sets a localized error text, and a success sets true only while the
            // result is still null. The final result is therefore the last non-success outcome, or
            // true if every unit succeeded. For example, false from unit one followed by success
            // on unit two leaves false.
            for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
            {
                if (!CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) || !m_vmMain.ListMainInfo[i].ConnectedNormal)
                {
                    e.Result = false;
                    continue;
                }

                CGaldefenSystem system = new CGaldefenSystem();
                if (!system.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                {
                    e.Result = false;
                    continue;
                }

                // Network time is fetched again for each unit. m_dtFail marks a failed fetch, and
                // the port is closed in every branch.
                DateTime time = CTimeMethod.GetNetDateTime();
                if (time == CTimeMethod.m_dtFail)
                {
                    e.Result = MainViewModel.GetTextValue("NetError");
                }
                else if (method.TimeAdjust(system, time))
                {
                    if (e.Result == null) e.Result = bRe;
                }
                else
                {
                    e.Result = bRe ? false : false;
                }

                system.CloseSerial();
            }
        }

        private void bwTimesynchronization_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restarts polling whatever the sync outcome was.
            m_tmReadData.Start();
        }

        /// <summary>
        /// Builds the child sensor and timing view models with a back reference, and wires the
        /// commands, the timer and both workers. No device is contacted until LoadedCommand runs.
        /// </summary>
        public AutoLightViewModel(MainViewModel vmMain)
        {
            m_listAutoLightModel = new ObservableCollection<CAutoLightModel>();
            SelectSensor = new SensorViewModel(this);
            SelectTiming = new TimingViewModel(this);
            m_cSelectAutoLightModel = new CAutoLightModel();
            // Assigned through the field rather than the setter, so the label stays empty until a
            // real selection is made.
            m_nSelectIndex = -1;

            m_vmMain = vmMain;
            m_strLedIndex = "";

            m_cAutoLightModelCopy = new CAutoLightModel();

            ChangeLedIndex = new RelayCommand(ExecuteChangeLedIndex);

            MouseUpStartTiming = new RelayCommand(ExecuteStartTiming);
            MouseUpStartSensor = new RelayCommand(ExecuteStartSensor);
            MouseUpSensorPrior = new RelayCommand(ExecuteSensorPrior);

            CopyAutoLightCmd = new RelayCommand(ExecuteCopyAutoLight);
            PasteAutoLightCmd = new RelayCommand(ExecutePasteAutoLight);

            Timesynchronization = new RelayCommand(ExecuteTimesynchronization);

            SendAutoLightCmd = new RelayCommand(ExecuteSendAutoLight);

            m_tmReadData = new DispatcherTimer();
            // The TimeSpan arguments are days, hours, minutes and seconds, giving a six-second
            // interval.
            m_tmReadData.Interval = new TimeSpan(0, 0, 0, 6);
            m_tmReadData.Tick += new EventHandler(timeCycle);

            m_bwReadAutoLight = new BackgroundWorker();
            m_bwReadAutoLight.DoWork += new DoWorkEventHandler(bwReadAutoLight_DoWork);
            m_bwReadAutoLight.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwReadAutoLight_RunWorkerCompleted);

            m_bwTimesynchronization = new BackgroundWorker();
            m_bwTimesynchronization.DoWork += new DoWorkEventHandler(bwTimesynchronization_DoWork);
            m_bwTimesynchronization.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwTimesynchronization_RunWorkerCompleted);
        }

        /// <summary>
        /// Each tick starts one thread per entry, unless threads from the previous tick are still
        /// counted. For example, with three entries the counter rises to 3, and ticks return early
        /// until all three threads have called UpdateLux.
        /// </summary>
        public void timeCycle(object sender, EventArgs e)
        {
            try
            {
                if (m_nThreadCount > 0)
                {
                    return;
                }

                // Gate closed while threads are created, then opened after the loop.
                m_bStartSearch = false;
                for (int i = 0; i < ListAutoLightModel.Count; i++)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(SearchLuxThread));
                    thread.Start(i);
                    m_nThreadCount++;
                }
                m_bStartSearch = true;
            }
            catch
            {
                Console.WriteLine("timeCycle-->exception!");
            }
        }

        /// <summary>
        /// Spins until the gate opens, then opens the entry's own port, runs a fast search into a
        /// fresh model and closes the port. Success, a failed search, a failed open and an
        /// exception each end in a call to UpdateLux, which keeps the counter balanced.
        /// </summary>
        public void SearchLuxThread(object obj)
        {
            int i = (int)obj;
            try
            {
                while (!m_bStartSearch)
                { };
                CLightMethod method = new CLightMethod();
                CAutoLightModel modelCopy = new CAutoLightModel();
                CGaldefenSystem system = new CGaldefenSystem();
                if (system.OpenSerial(ListAutoLightModel[i].SerialName, ListAutoLightModel[i].MainDeviceType))
                {
                    bool bRe = method.FastSearch(ref modelCopy, system);
                    system.CloseSerial();
                    if (!bRe)
                    {
                        UpdateLux(null, i);
                        return;
                    }
                    UpdateLux(modelCopy, i);
                }
                else
                {
                    UpdateLux(null, i);
                }
            }
            catch
            {
                Console.WriteLine("SearchLuxThread-->exception");
                UpdateLux(null, i);
            }
        }

        //更新数据
        private void UpdateLux(CAutoLightModel data, int i)
        {
            // Copies the five live readings onto the entry at index i. On failure it shows the
            // localized NoSensor text in the lux field instead.
            if (data != null)
            {
                ListAutoLightModel[i].CurLux = data.CurLux;
                ListAutoLightModel[i].CurLight = data.CurLight;
                ListAutoLightModel[i].CurRed = data.CurRed;
                ListAutoLightModel[i].CurGreen = data.CurGreen;
                ListAutoLightModel[i].CurBlue = data.CurBlue;
            }
            else
            {
                ListAutoLightModel[i].CurLux = MainViewModel.GetTextValue("NoSensor");
            }

            // Decremented atomically because the poll threads finish concurrently.
            Interlocked.Decrement(ref m_nThreadCount);
        }

        public ICommand LoadedCommand
        {
            get
            {
                // Each get builds a new command. Running it marks the worker as reading and starts
                // the first device read, after which polling begins.
                return new DelegateCommand<object>((param) =>
                {
                    Console.WriteLine("LoadedCommand");
                    IsReading = true;
                    m_bwReadAutoLight.RunWorkerAsync();
                });
            }
        }

        public ICommand ClosingCommand
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    Console.WriteLine("ClosingCommand");
                    //stop timer
                    m_tmReadData.Stop();
                });
            }
        }

        [XmlIgnore]
        public RelayCommand ChangeLedIndex { get; private set; }
        /// <summary>
        /// Makes the entry at SelectIndex the working model and points the sensor and timing view
        /// models at that entry's own lists, so edits there change the entry directly. An index of
        /// -1 or one past the end leaves everything as it was.
        /// </summary>
        private void ExecuteChangeLedIndex()
        {
            if (m_nSelectIndex == -1)
            {
                return;
            }

            if (m_nSelectIndex >= m_listAutoLightModel.Count)
            {
                return;
            }

            SelectAutoLightModel = m_listAutoLightModel[m_nSelectIndex];
            SelectSensor.ListSensorModel = m_listAutoLightModel[m_nSelectIndex].ListSensorModel;
            SelectTiming.ListTimingModel = m_listAutoLightModel[m_nSelectIndex].ListTimingModel;
        }

        public RelayCommand MouseUpStartTiming { get; private set; }
        /// <summary>
        /// Keeps the three modes consistent after a click on timing: turning timing on clears
        /// sensor priority, and turning it off clears sensor mode.
        /// </summary>
        private void ExecuteStartTiming()
        {
            if (SelectAutoLightModel.StartTiming)
            {
                SelectAutoLightModel.SensorPrior = false;
            }
            else
            {
                SelectAutoLightModel.StartSensor = false;
            }
        }

        [XmlIgnore]
        public RelayCommand MouseUpStartSensor { get; private set; }
        /// <summary>
        /// Mirror of the timing toggle: turning sensor mode on clears sensor priority, and turning
        /// it off clears timing.
        /// </summary>
        private void ExecuteStartSensor()
        {
            if (SelectAutoLightModel.StartSensor)
            {
                SelectAutoLightModel.SensorPrior = false;
            }
            else
            {
                SelectAutoLightModel.StartTiming = false;
            }
        }

        [XmlIgnore]
        public RelayCommand MouseUpSensorPrior { get; private set; }
        /// <summary>
        /// Sensor priority excludes both other modes; turning it off switches timing and sensor
        /// both back on.
        /// </summary>
        private void ExecuteSensorPrior()
        {
            if (SelectAutoLightModel.SensorPrior)
            {
                SelectAutoLightModel.StartTiming = false;
                SelectAutoLightModel.StartSensor = false;
            }
            else
            {
                SelectAutoLightModel.StartTiming = true;
                SelectAutoLightModel.StartSensor = true;
            }
        }

        [XmlIgnore]
        public RelayCommand CopyAutoLightCmd { get; private set; }
        private void ExecuteCopyAutoLight()
        {
            if (SelectIndex == -1 || SelectIndex >= ListAutoLightModel.Count)
            {
                return;
            }

            // The stored copy is built through the copy constructor, and paste never hands it out
            // directly.
            m_cAutoLightModelCopy = new CAutoLightModel(ListAutoLightModel[SelectIndex]);
            CanPaste = true;
        }

        [XmlIgnore]
        public RelayCommand PasteAutoLightCmd { get; private set; }
        private void ExecutePasteAutoLight()
        {
            if (SelectIndex == -1 || SelectIndex >= ListAutoLightModel.Count)
            {
                return;
            }

            // Builds a new model from the stored copy, so repeated pastes never share an instance.
            // The target keeps its own port, device type and LED number, so it still addresses its
            // own unit.
            CAutoLightModel model = new CAutoLightModel(m_cAutoLightModelCopy);
            model.SerialName = ListAutoLightModel[SelectIndex].SerialName;
            model.MainDeviceType = ListAutoLightModel[SelectIndex].MainDeviceType;
            model.LedIndex = ListAutoLightModel[SelectIndex].LedIndex;
            // Replacing the item raises a collection change, but SelectAutoLightModel and the
            // child lists keep the old instance until ChangeLedIndex runs again.
            ListAutoLightModel[SelectIndex] = model;
        }

        [XmlIgnore]
        public RelayCommand Timesynchronization { get; private set; }
        private void ExecuteTimesynchronization()
        {
            // Ignored while a sync is already running.
            if (m_bwTimesynchronization.IsBusy)
            {
                return;
            }

            // The worker is started before the waiting box is built. The three localized texts are
            // the progress, success and failure messages passed with the worker, and the box is
            // sent through the messenger under the SendData token.
            m_bwTimesynchronization.RunWorkerAsync();
            List<string> list = new List<string>();
            list.Add(MainViewModel.GetTextValue("Timesynchronization"));
            list.Add(MainViewModel.GetTextValue("SendSuccess"));
            list.Add(MainViewModel.GetTextValue("SendFail"));
            //绑定等待框
            CircularWaitingBoxViewModel cVM = new CircularWaitingBoxViewModel(m_bwTimesynchronization, list, false);
            //tab菜单等待框
            Messenger.Default.Send<object>(cVM, "SendData");
        }

        [XmlIgnore]
        public RelayCommand SendAutoLightCmd { get; private set; }
        private void ExecuteSendAutoLight()
        {
            // Stops polling first so that no new poll threads start. IsReading is false here, so
            // the shared worker runs SendAutoLightData.
            m_tmReadData.Stop();

            if (ListAutoLightModel.Count == 0)
            {
                return;
            }

            if (m_bwReadAutoLight.IsBusy)
            {
                return;
            }

            m_bwReadAutoLight.RunWorkerAsync();
            List<string> list = new List<string>();
            list.Add(MainViewModel.GetTextValue("SendingData"));
            list.Add(MainViewModel.GetTextValue("SendSuccess"));
            list.Add(MainViewModel.GetTextValue("SendFail"));
            CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwReadAutoLight, list, false);
            Messenger.Default.Send<object>(vm, "SendData");
        }

        /// <summary>
        /// Waits for poll threads to finish. Then, for each entry whose port name is valid and
        /// opens, it sends the light settings, pauses two seconds and sends the colour settings. A
        /// failure of either send stops the loop and returns false. Otherwise the result is true
        /// only if at least one light send succeeded, so when every port is skipped the result is
        /// false.
        /// </summary>
        private bool SendAutoLightData()
        {
            while (m_nThreadCount > 0)
            {
                Thread.Sleep(100);
            }

            CLightMethod method = new CLightMethod();
            bool bSenddata = false;
            for (int i = 0; i < ListAutoLightModel.Count; i++)
            {
                CGaldefenSystem system = new CGaldefenSystem();
                if (!CGlobalFunction.StringIsSerialName(ListAutoLightModel[i].SerialName))
                {
                    continue;
                }

                if (!system.OpenSerial(ListAutoLightModel[i].SerialName, ListAutoLightModel[i].MainDeviceType))
                {
                    continue;
                }

                bool bRe = method.SendAutoLight(ListAutoLightModel[i], system, SelectType);			
                if (bRe)
                {
                    Thread.Sleep(2000);
                    bRe = method.SendAutoColor(ListAutoLightModel[i], system, SelectType);
                    bSenddata = true;
                }
                system.CloseSerial();

                if (!bRe)
                {
                    return false;
                }
            }
            return bSenddata;
        }

        /// <summary>
        /// Builds a fresh list from each main unit that is connected, has a valid port name and
        /// opens; units whose read fails are left out. LED numbers start at 1 and count only the
        /// units added, so with three units where the second fails, the others get 1 and 2. An
        /// exception returns whatever was gathered so far.
        /// </summary>
        public ObservableCollection<CAutoLightModel> ReadAutoData()
        {
            ObservableCollection<CAutoLightModel> listModel = new ObservableCollection<CAutoLightModel>();
            try
            {
                CLightMethod method = new CLightMethod();
                int nIndex = 1;
                for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                {
                    if (!CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) || !m_vmMain.ListMainInfo[i].ConnectedNormal)
                    {
                        continue;
                    }

                    CGaldefenSystem system = new CGaldefenSystem();
                    if (!system.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                    {
                        continue;
                    }

                    CAutoLightModel modelCopy = new CAutoLightModel();

                    if (method.ReadAutoLight(ref modelCopy, system))
                    {
                        modelCopy.SerialName = m_vmMain.ListMainInfo[i].SerialPortName;
                        modelCopy.MainDeviceType = m_vmMain.ListMainInfo[i].MainType;
                        modelCopy.LedIndex = nIndex++;
                        listModel.Add(modelCopy);
                    }

                    system.CloseSerial();
                }

                return listModel;
            }
            catch
            {
                return listModel;
            }
        }
    }
}

/*
 * Runs the interactive-screen page: it holds the interaction and sensor setting view models, keeps
 * a 256-byte binary settings file in step with them, and talks to controllers over serial ports on
 * background workers. Loading rebuilds the device list from disk, applies the saved settings file
 * and then overlays values read back from the current controller. While interaction or a box test
 * runs, a keyboard hook and a UDP listener are active. Each touch packet is decoded into sensor
 * hits, mapped to screen points through the sensor layout, and then clicked with the mouse, sent
 * on over the network, or reported as box indices. Two flags, m_isBoxTesting and m_isInteracting,
 * decide what starting, stopping and closing do.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using System.Threading;

using log4net;
using Microsoft.Win32;

using SoldeTia;
using SoldeTia.Interaction;
using ObnoVan.Commands;
using ObnoVan.Win32;
using ObnoVan.Utilities;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using SoldeTia.LedConnect;

namespace ObnoVan.Interaction
{
    /// <summary>
    /// Binds the settings page to controllers: other parts of the program reach it through
    /// commands, the static refresh_event and MvvmLight messages such as ShowPlayerWindow,
    /// StartInteraction, BoxTestState and SendLedData.
    /// </summary>
    public class InteractionViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor, which hooks its BoxTestArrived and WorkModeArrived events to
        /// BoxTest and SendWorkMode; its InteractionSettingModel also holds the sensor layout that
        /// AnalyticalInteractive reads.
        /// </summary>
        private InteractionSettingViewModel m_vmInteractionSetting;
        public InteractionSettingViewModel InteractionSettingViewModel
        {
            get { return m_vmInteractionSetting; }
            set
            {
                m_vmInteractionSetting = value;
                OnPropertyChanged("InteractionSettingViewModel");
            }
        }

        /// <summary>
        /// Built on the same InteractionSettingModel instance as the interaction settings, so both
        /// view models see one set of values.
        /// </summary>
        private SensorSettingViewModel m_vmSensorSetting;
        public SensorSettingViewModel SensorSettingViewModel
        {
            get { return m_vmSensorSetting; }
            set
            {
                m_vmSensorSetting = value;
                OnPropertyChanged("SensorSettingViewModel");
            }
        }

        /// <summary>
        /// True from a successful box-test start until the test is stopped; while it is set,
        /// decoded touches are reported as box indices and never turn into clicks, and the system
        /// cursor is left alone.
        /// </summary>
        private bool m_isBoxTesting;
        public bool BoxTesting
        {
            get { return m_isBoxTesting; }
            set 
            { 
                m_isBoxTesting = value;
                OnPropertyChanged("BoxTesting");
            }
        }
        /// <summary>
        /// Set only by InitInteractive and cleared only by StopInteractive, in both cases only
        /// outside box tests; ClosingCmd checks it to know whether the hook and listener still need
        /// releasing.
        /// </summary>
        private bool m_isInteracting;
        /// <summary>
        /// The constructor's area is kept here unchanged, so StartInterctive can derive the
        /// interactive area from it each time without LedStartX/Y offsets adding up over repeated
        /// starts.
        /// </summary>
        private System.Drawing.Rectangle m_rtBaseArea;
        private KeyboardHook m_keyBoardHook; 
        /// <summary>
        /// Its MessageArrived event feeds AnalyticalInteractive; listening is started in
        /// InitInteractive and stopped in StopInteractive.
        /// </summary>
        private InteractionUdpSever m_cInteractionSever { get; set; }        
        private MainViewModel m_vmMain;
        public MainViewModel MainViewModel
        {
            get { return m_vmMain; }
            set
            {
                m_vmMain = value;
                OnPropertyChanged("MainViewModel");
            }
        }
        /// <summary>
        /// Clicks are only made inside this rectangle, and it is handed to GenLocationUdp and to
        /// the player window; StartInterctive replaces it with one shifted by the LED start
        /// offsets.
        /// </summary>
        private System.Drawing.Rectangle m_rtInteractiveArea { get; set; }
        /// <summary>
        /// A new instance is made on every InitInteractive and closed by StopInteractive;
        /// SendPosition sends through it when RespondMode is not 0.
        /// </summary>
        private CInteractionRespondNet m_cInteractionRespondNet;
        
        /// <summary>
        /// Reads the controller's stored configuration after LoadedCmd; its completed handler
        /// writes the result into the setting models.
        /// </summary>
        private BackgroundWorker m_bwReadConfig { get; set; }
        /// <summary>
        /// Runs SensorSettingViewModel.SendWorkMode off the UI thread; no completed handler is
        /// attached, so the result is not looked at.
        /// </summary>
        private BackgroundWorker m_bwSendConfig { get; set; }

        /// <summary>
        /// Shared by device search and device loading, so only one of them can run at a time; the
        /// argument picks which one.
        /// </summary>
        private BackgroundWorker deviceOperationWorker;

        /// <summary>
        /// Holds what DisplayModel.ReadFile returned for the device-info file; LoadedCmd copies its
        /// DisplayList into Display.
        /// </summary>
        private DisplayModel ReadDisplayModel;

        private ObservableCollection<CLedConnectData> ledPoint;

        public DisplayModel Display { get; set; }
        /// <summary>
        /// Static, so listeners need no instance; raised with the DisplayList as sender after
        /// LoadedCmd and after every device search.
        /// </summary>
        public static event EventHandler refresh_event;
        /// <summary>
        /// Device list file; written on closing and before the player window opens, read back in
        /// LoadedCmd and SearchDevice.
        /// </summary>
        private string devInfoSavePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\Config\Interactive\device_info.config";

        /// <summary>
        /// Sets no fields; the commands and handlers below depend on the collaborators that only
        /// the three-argument constructor creates.
        /// </summary>
        public InteractionViewModel() { }

        /// <summary>
        /// Wires every collaborator before anything can run: setting events, Escape key handling,
        /// incoming UDP packets and the three background workers. The base area and the interactive
        /// area start out equal.
        /// </summary>
        public InteractionViewModel(MainViewModel main, System.Drawing.Rectangle rtArea, ObservableCollection<CLedConnectData> ledPoint)
        {
            m_vmMain = main;
            //父窗体传过来的特殊数据值
            m_vmInteractionSetting = new InteractionSettingViewModel(main);
            m_vmInteractionSetting.BoxTestArrived += new InteractionSettingViewModel.BoxTestHandler(BoxTest);
            m_vmInteractionSetting.WorkModeArrived += new InteractionSettingViewModel.WorkModeHandler(SendWorkMode);

            m_vmSensorSetting = new SensorSettingViewModel(main, m_vmInteractionSetting.InteractionSettingModel);

            this.ledPoint = ledPoint;
            m_rtInteractiveArea = rtArea;
            m_rtBaseArea = rtArea;

            m_keyBoardHook = new KeyboardHook();
            m_keyBoardHook.KeyDownArrived += new KeyboardHook.KeyDownHandler(hook_MainKeyDown);

            m_cInteractionSever = new InteractionUdpSever();
            m_cInteractionSever.MessageArrived += new InteractionUdpSever.MessageHandler(AnalyticalInteractive);

            m_bwReadConfig = new BackgroundWorker();
            m_bwReadConfig.DoWork += new DoWorkEventHandler(bwReadConfig_DoWork);
            m_bwReadConfig.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwReadConfig_RunWorkerCompleted);

            m_bwSendConfig = new BackgroundWorker();
            m_bwSendConfig.DoWork += new DoWorkEventHandler(bwSendConfig_DoWork);

            deviceOperationWorker = new BackgroundWorker();
            deviceOperationWorker.DoWork += new DoWorkEventHandler(DeviceOperationWorker_DoWork);
            deviceOperationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DeviceOperationWorker_RunWorkerCompleted);

            WaitingVisible = Visibility.Hidden;
        }

        /// <summary>
        /// Only a load operation sets e.Result, so a search ends here with a null result and sends
        /// nothing; a load that wrote the controller successfully (true) sends SendLedData, while
        /// false or an exception sends nothing.
        /// </summary>
        private void DeviceOperationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && e.Result != null && (bool)e.Result)
                Messenger.Default.Send<object>((bool)e.Result, "SendLedData");
            return;
        }
        private string deviceOperationResult;
        public string DeviceOperationResult
        {
            get => deviceOperationResult;
            set
            {
                deviceOperationResult = value;
                OnPropertyChanged("DeviceOperationResult");
                return;
            }
        }

        private Visibility waitingVisible;
        public Visibility WaitingVisible
        {
            get => waitingVisible;
            set
            {
                waitingVisible = value;
                OnPropertyChanged("WaitingVisible");
                return;
            }
        }

        /// <summary>
        /// Shows the waiting indicator and a status text around the operation and clears both
        /// afterwards. The string "query" selects a search; any other argument is cast with as, so
        /// an object that is not a DisplayModel reaches LoadDevice as null.
        /// </summary>
        private void DeviceOperationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument.ToString() == "query")
            {
                WaitingVisible = Visibility.Visible;
                DeviceOperationResult = "搜索中...";
                SearchDevice();
                WaitingVisible = Visibility.Hidden;
                DeviceOperationResult = "";
            }
            else
            {
                WaitingVisible = Visibility.Visible;
                DeviceOperationResult = "下发中...";
                DisplayModel model = e.Argument as DisplayModel;
                e.Result = LoadDevice(model);
                WaitingVisible = Visibility.Hidden;
                DeviceOperationResult = "";
            }
        }

        /// <summary>
        /// Each read of this property returns a new command object that calls StartInterctive.
        /// </summary>
        public ICommand StartInterctionCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    StartInterctive();
                });
            }
        }

        /// <summary>
        /// Runs in a fixed order: rebuild the device list from file, notify refresh_event
        /// listeners, apply the default settings file, then start the controller read. That read
        /// finishes later and overwrites GroupIndex, IsTimingMode, AutoFan and FanTemperature, so
        /// controller values win over the file.
        /// </summary>
        public ICommand LoadedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    Display = new DisplayModel();
                    Display.DisplayList = new List<DisplayModel>();
                    // ReadFile can return null, for example when there is no saved device list, in
                    // which case Display keeps its empty list.
                    ReadDisplayModel = Display.ReadFile(devInfoSavePath);
                    if (ReadDisplayModel != null)
                    {
                        foreach (DisplayModel model in ReadDisplayModel.DisplayList)
                        {
                            Display.DisplayList.Add(model);
                        }
                    }

                    if (refresh_event != null)
                    {
                        refresh_event(Display.DisplayList, EventArgs.Empty);
                    }

                    // 读取默认的文件
                    String configFile = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Config\Interactive\config.yids";
                    // Sensor parameters are set up only when the file exists, has the right
                    // extension and signature, and parses without an exception.
                    if (LoadConfigFile(configFile))
                    {
                        InteractionSettingViewModel.InitSensorParameter();
                    }

                    // 后台读取MCU中保存的信息
                    if (!m_bwReadConfig.IsBusy)
                    {
                        m_bwReadConfig.RunWorkerAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Stops interaction or box test first so the keyboard hook, UDP listener and custom cursor
        /// are released, then saves the device list and the settings file.
        /// </summary>
        public ICommand ClosingCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (m_isBoxTesting || m_isInteracting)
                    {
                        StopInteractive();
                    }
                    Display.SaveFile(devInfoSavePath);
                    SaveDefaultFile();
                });
            }
        }

        /// <summary>
        /// A click while a search or load is running is dropped, not queued.
        /// </summary>
        public ICommand SearchDeviceCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (!deviceOperationWorker.IsBusy)
                    {
                        deviceOperationWorker.RunWorkerAsync("query");
                    }
                });
            }
        }

        /// <summary>
        /// 加载到设备
        /// </summary>
        public RelayCommand<DisplayModel> LoadAddressCmd
        {
            // Sends the chosen controller entry to the worker as its argument; a null selection or
            // a busy worker does nothing.
            get
            {
                return new RelayCommand<DisplayModel>((param) =>
                {
                    if (param == null)
                    {
                        return;
                    }
                    else
                    {
                        if (!deviceOperationWorker.IsBusy)
                        {
                            deviceOperationWorker.RunWorkerAsync(param);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Saves the device list first, then sends four items in a fixed order: setting view model,
        /// interactive area, LED points and device list. A recipient of ShowPlayerWindow reads them
        /// by that order.
        /// </summary>
        public ICommand ShowPlayerWindowCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    Display.SaveFile(devInfoSavePath);
                    List<object> objList = new List<object>();
                    objList.Add(this.InteractionSettingViewModel);
                    objList.Add(m_rtInteractiveArea);
                    objList.Add(ledPoint);
                    objList.Add(Display);

                    Messenger.Default.Send<List<object>>(objList, "ShowPlayerWindow");
                 });
            }
        }

        /// <summary>
        /// Does the same as ShowPlayerWindowCmd, but only when InteractionBootStart is set; the ?.
        /// skips the save while Display is still null, for example before LoadedCmd has run.
        /// </summary>
        public void StartInteraction()
        {
            if (m_vmMain.InteractionBootStart)
            {
                Display?.SaveFile(devInfoSavePath);
                List<object> objList = new List<object>();
                objList.Add(this.InteractionSettingViewModel);
                objList.Add(m_rtInteractiveArea);
                objList.Add(ledPoint);
                objList.Add(Display);
                Messenger.Default.Send<List<object>>(objList, "ShowPlayerWindow");
            }
        }

        /// <summary>
        /// Exits without a result when no controller is listed, the current port name is not a
        /// serial name, or the connection is not normal. If OpenSerial fails, e.Result stays null
        /// as well; otherwise the port is closed before the 256-byte buffer is returned, or null if
        /// the read failed.
        /// </summary>
        private void bwReadConfig_DoWork(object sender, DoWorkEventArgs e)
        {
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return;
            }
            CGaldefenSystem cGaldefenSystem = new CGaldefenSystem();
            if (cGaldefenSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                byte[] byConfig = new byte[256];
                CInteractionMethod cInteractionMethod = new CInteractionMethod();
                bool isOK = cInteractionMethod.ReadSensorConfiguration(cGaldefenSystem, byConfig);
                cGaldefenSystem.CloseSerial();
                if (isOK)
                {
                    e.Result = byConfig;
                }
                else
                {
                    e.Result = null;
                }
            }
        }

        /// <summary>
        /// 读取控制器的配置后，就显示到界面中 所有的参数值也根据MCU中的配置 更新到滤波模型中去
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bwReadConfig_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Maps controller bytes onto the models: byte 10 is the timing flag, byte 11 the
            // group, byte 3 the fan mode and byte 2 the fan temperature.
            if (e.Error != null || e.Result == null)
            {
                return;
            }
            byte[] readConfig = (byte[])e.Result;
            // Only a 0 turns timing mode on; any other value leaves the current setting as it is.
            if (readConfig[10] == 0)
            {
                this.SensorSettingViewModel.SensorSettingModel.IsTimingMode = true;
            }
            // Byte 11 maps to GroupIndex as 0→1 and 3→0, with every other value giving 2; for
            // example a byte of 5 selects group 2.
            if (readConfig[11] == 0)
            {
                this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex = 1;
            }
            else if (readConfig[11] == 3)
            {
                this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex = 0;
            }
            else
            {
                this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex = 2;
            }

            // A 0 means automatic fan, any other value manual.
            if (readConfig[3] == 0)
            {
                this.SensorSettingViewModel.SensorSettingModel.AutoFan = true;
            }
            else
            {
                this.SensorSettingViewModel.SensorSettingModel.AutoFan = false;
            }

            // Capped at 100, so a stored 120 shows as 100 while 85 shows as 85.
            if (readConfig[2] > 100)
            {
                this.SensorSettingViewModel.SensorSettingModel.FanTemperature = 100;
            }
            else
            {
                this.SensorSettingViewModel.SensorSettingModel.FanTemperature = readConfig[2];
            }
        }

        private void bwSendConfig_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = m_vmSensorSetting.SendWorkMode();
        }

        /// <summary>
        /// Called by the keyboard hook with a virtual-key code, which is turned into a WPF Key;
        /// Escape ends interaction or box test through StopInteractive.
        /// </summary>
        private void hook_MainKeyDown(int nKeyCode)
        {
            if (KeyInterop.KeyFromVirtualKey(nKeyCode) == Key.Escape)
            {
                StopInteractive();
            }
        }

        /// <summary>
        /// 加载一个配置文件
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public bool LoadConfigFile(string strFileName)
        {
            // Fills the models from fixed offsets in a file written by SaveConfigFile. Returns
            // false for a missing file, a wrong extension, a wrong four-byte signature or any
            // exception. Since the whole file is read, a file shorter than 90 bytes throws on
            // indexing and also returns false.
            try
            {
                if (!File.Exists(strFileName))
                {
                    return false;
                }
                // The extension is lower-cased, so ".YIDS" is accepted too.
                string strExtension = Path.GetExtension(strFileName).ToLower();
                byte[] btHead = new byte[256];
                btHead = File.ReadAllBytes(strFileName);
                if (strExtension != ".yids")
                {
                    return false;
                }
                // The first four bytes must equal the signature that SaveConfigFile writes.
                if (Convert.ToInt32(btHead[0]) != 0x59 || Convert.ToInt32(btHead[1]) != 0x44 || Convert.ToInt32(btHead[2]) != 0x45 || Convert.ToInt32(btHead[3]) != 0x41)
                {
                    return false;
                }
                // Sizes are stored high byte first: bytes 0x01 and 0x40 give 1*256+64 = 320.
                this.InteractionSettingViewModel.InteractionSettingModel.BoxWidth = Convert.ToInt32(btHead[18]) * 256 + Convert.ToInt32(btHead[19]);
                this.InteractionSettingViewModel.InteractionSettingModel.BoxHeight = Convert.ToInt32(btHead[20]) * 256 + Convert.ToInt32(btHead[21]);
                this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex = Convert.ToInt32(btHead[26]);
                for (int i = 0; i < 16; i++)
                {
                    // Sixteen sensor indices sit on even offsets 32, 34 … 62; the odd bytes
                    // between them are not read.
                    this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[i].nIndex = Convert.ToInt32(btHead[32 + i * 2]);
                }
                for (int i = 0; i < 4; i++)
                {
                    // Four area codes sit at offsets 64 to 67.
                    this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[i].nArea = Convert.ToInt32(btHead[64 + i]);
                }
                byte[] byData = new byte[4];
                Array.Copy(btHead, 80, byData, 0, 4);
                // BitConverter reads in machine byte order, the same order SaveConfigFile writes
                // in, so the two stay symmetric on one machine.
                this.InteractionSettingViewModel.InteractionSettingModel.LedStartX = BitConverter.ToInt32(byData, 0);
                Array.Copy(btHead, 84, byData, 0, 4);
                this.InteractionSettingViewModel.InteractionSettingModel.LedStartY = BitConverter.ToInt32(byData, 0);
                this.InteractionSettingViewModel.InteractionSettingModel.RespondMode = Convert.ToInt32(btHead[88]);
                // Runs after GroupIndex is set, with the raw group byte from the file.
                this.InteractionSettingViewModel.SetSensorGroup(btHead[26]);
                // Only a 1 turns timing mode on; a 0 does not clear a timing mode that is already
                // set.
                if (btHead[89] == 1)
                {
                    this.SensorSettingViewModel.SensorSettingModel.IsTimingMode = true;
                }
                return true;
            }
            catch (System.Exception excep)
            {
                Console.WriteLine("InteractionViewModel.LoadConfigFile-->Exception:" + excep.ToString());
                return false;
            }
        }
        /// <summary>
        /// 保存一个配置文件
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public bool SaveConfigFile(string strFileName)
        {
            // Writes the layout that LoadConfigFile reads, with every unused byte left at 0.
            // Nothing is written if Control2SensorData fails. Any exception, including a
            // Convert.ToByte overflow, returns false and leaves the old file as it was.
            try
            {
                if (!this.InteractionSettingViewModel.Control2SensorData())
                {
                    return false;
                }
                byte[] btHead = new byte[256];
                btHead[0] = Convert.ToByte(0x59);
                btHead[1] = Convert.ToByte(0x44);
                btHead[2] = Convert.ToByte(0x45);
                btHead[3] = Convert.ToByte(0x41);
                
                // Splits into high and low bytes: 320 gives 1 and 64. A width of 70000 gives 273
                // for the high byte, which makes Convert.ToByte throw, so the save fails.
                btHead[18] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.BoxWidth / 256);
                btHead[19] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.BoxWidth % 256);
                btHead[20] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.BoxHeight / 256);
                btHead[21] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.BoxHeight % 256);
                btHead[26] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex);
                for (int i = 0; i < 16; i++)
                {
                    // Only even offsets are filled, matching the reader.
                    btHead[32 + i * 2] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[i].nIndex);
                }
                for (int i = 0; i < 4; i++)
                {
                    btHead[64 + i] = Convert.ToByte(this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[i].nArea);
                }
                byte[] byData = BitConverter.GetBytes(this.InteractionSettingViewModel.InteractionSettingModel.LedStartX);
                btHead[80] = byData[0]; btHead[81] = byData[1]; btHead[82] = byData[2]; btHead[83] = byData[3];
                byData = BitConverter.GetBytes(this.InteractionSettingViewModel.InteractionSettingModel.LedStartY);
                btHead[84] = byData[0]; btHead[85] = byData[1]; btHead[86] = byData[2]; btHead[87] = byData[3];
                // A plain cast keeps only the low eight bits, so unlike the Convert.ToByte fields
                // this one never overflows.
                btHead[88] = (byte)this.InteractionSettingViewModel.InteractionSettingModel.RespondMode;
                if (this.SensorSettingViewModel.SensorSettingModel.IsTimingMode)
                {
                    btHead[89] = Convert.ToByte(1);
                }
                else
                {
                    btHead[89] = Convert.ToByte(0);
                }

                // The whole file is replaced by the 256-byte block.
                File.WriteAllBytes(strFileName, btHead);
                return true;
            }
            catch (Exception excep)
            {
                Console.WriteLine("InteractionViewModel.SaveFile-->Exception:" + excep.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same path that LoadedCmd reads, so settings saved here come back on the next load;
        /// StartInterctive and BoxTest call it before starting.
        /// </summary>
        public bool SaveDefaultFile()
        {
            string strFileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Config\Interactive\config.yids";
            return SaveConfigFile(strFileName);
        }

        #region -------------------------- communication --------------------------
        /// <summary>
        /// Decodes one UDP packet into sensor hits and then acts on them. The 14-byte header gives
        /// the port and its position plus sign size; 8-byte records follow. Each hit is mapped
        /// through the sensor layout of the current group mode to a screen point and a box index.
        /// </summary>
        private void AnalyticalInteractive(byte[] byData, string ipAddr)
        {
            // Packets shorter than ten bytes are ignored.
            if (byData == null || byData.Length < 10)
            {
                return;
            }

            // Five 0x55 bytes followed by five 0xAA bytes are treated as an error notice and
            // reported as SocketError, with no touch decoding.
            if (byData[0] == 0x55 && byData[1] == 0x55 && byData[2] == 0x55 && byData[3] == 0x55 && byData[4] == 0x55 && byData[5] == 0xAA && byData[6] == 0xAA && byData[7] == 0xAA && byData[8] == 0xAA && byData[9] == 0xAA)
            {
                Messenger.Default.Send<object>(null, "SocketError");
                return;
            }

            // Touch packets need at least the 14-byte header and must start with 55 55 FB AF.
            if (byData.Length < 14 || byData[0] != 0x55 || byData[1] != 0x55 || byData[2] != 0xFB || byData[3] != 0xAF)
            {
                return;
            }
            List<CInteractionTouch> detailArea = new List<CInteractionTouch>();
            CInteractionTouch ctouch = new CInteractionTouch();
            ctouch.nPort = byData[4];
            // The high nibble of byte 5 gives nDistPhy and its low two bits give nDistPort.
            ctouch.nDistPhy = (byData[5] >> 4) & 0x0F;
            ctouch.nDistPort = (byData[5]) & 0x03;
            // Positions and sizes are big-endian 16-bit values: bytes 0x01 and 0x2C give 300.
            ctouch.nPortPosX = (byData[6] << 8) | byData[7];
            ctouch.nPortPosY = (byData[8] << 8) | byData[9];
            ctouch.nSignWidth = (byData[10] << 8) | byData[11];
            ctouch.nSignHeight = (byData[12] << 8) | byData[13];
            // Records start at offset 14 and are 8 bytes each, up to 128 of them; the loop stops
            // early when a record would run past the end of the packet.
            for (int i = 0; i < 1024; i += 8)
            {
                if (14 + i + 8 > byData.Length)
                {
                    break;
                }
                // Record bytes 0 and 1 are bit masks of triggered sensors, with byte 0 bits giving
                // sensors 8–15 and byte 1 bits giving 0–7. A record with both zero adds nothing.
                // The shared ctouch is changed for each bit and copied into a new object, so
                // earlier entries are not altered.
                if (byData[14 + i] != 0x00 || byData[14 + i + 1] != 0x00)
                {
                    ctouch.nBoxPosX = (byData[14 + i + 4] << 8) | byData[14 + i + 5];
                    ctouch.nBoxPosY = (byData[14 + i + 6] << 8) | byData[14 + i + 7];
                    // The low two bits of record byte 2 pick the area; the box position in bytes
                    // 4–7 applies to every hit in this record.
                    ctouch.nSensorArea = byData[14 + i + 2] & 0x03;
                    if ((byData[14 + i] & 0x01) == 0x01)
                    {
                        ctouch.nSensorIndex = 8;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x02) == 0x02)
                    {
                        ctouch.nSensorIndex = 9;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x04) == 0x04)
                    {
                        ctouch.nSensorIndex = 10;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x08) == 0x08)
                    {
                        ctouch.nSensorIndex = 11;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x10) == 0x10)
                    {
                        ctouch.nSensorIndex = 12;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x20) == 0x20)
                    {
                        ctouch.nSensorIndex = 13;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x40) == 0x40)
                    {
                        ctouch.nSensorIndex = 14;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i] & 0x80) == 0x80)
                    {
                        ctouch.nSensorIndex = 15;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }

                    // With byte 0 = 0x05 and byte 1 = 0x80 the hits come out in the order 8, 10,
                    // 7, because byte 0 is checked first.
                    if ((byData[14 + i + 1] & 0x01) == 0x01)
                    {
                        ctouch.nSensorIndex = 0;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x02) == 0x02)
                    {
                        ctouch.nSensorIndex = 1;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x04) == 0x04)
                    {
                        ctouch.nSensorIndex = 2;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x08) == 0x08)
                    {
                        ctouch.nSensorIndex = 3;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x10) == 0x10)
                    {
                        ctouch.nSensorIndex = 4;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x20) == 0x20)
                    {
                        ctouch.nSensorIndex = 5;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x40) == 0x40)
                    {
                        ctouch.nSensorIndex = 6;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                    if ((byData[14 + i + 1] & 0x80) == 0x80)
                    {
                        ctouch.nSensorIndex = 7;
                        CInteractionTouch temptouch = new CInteractionTouch(ctouch);
                        detailArea.Add(temptouch);
                    }
                }
                // A record whose byte 3 is 0xFF ends the list, even when it had no hits and more
                // bytes follow.
                if (byData[14 + i + 3] == 0xFF)
                {
                    break;
                }
            }
            if (detailArea.Count == 0)
            {
                return;
            }

            // Every mapped hit adds one point and one box index, so the two lists stay the same
            // length.
            List<System.Drawing.Point> points = new List<System.Drawing.Point>();
            List<int> boxIndexList = new List<int>();
            for (int j = 0; j < detailArea.Count; j++)
            {
                // Looks for the first layout slot whose nIndex equals the sensor index; the point
                // is LED start + slot centre + port position + box position. With slot start
                // (10,20), size (40,40), box position (64,128) and everything else 0, that gives
                // (94,168). The box index is the slot number.
                if (this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex == 0)//4:4:4:4模式
                {
                    int nAreaBoxX = detailArea[j].nPortPosX + detailArea[j].nBoxPosX;
                    int nAreaBoxY = detailArea[j].nPortPosY + detailArea[j].nBoxPosY;
                    int tempindex = 0;
                    for (tempindex = 0; tempindex < 16; tempindex++)
                    {
                        if (detailArea[j].nSensorIndex == this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].nIndex)
                        {
                            break;
                        }
                    }
                    // A sensor index that matches no slot is dropped.
                    if (tempindex < 16)
                    {
                        int inArea = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.X + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Width / 2;
                        int inArea2 = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.Y + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Height / 2;
                        System.Drawing.Point onesensorpoint = new System.Drawing.Point(this.InteractionSettingViewModel.InteractionSettingModel.LedStartX + inArea + nAreaBoxX, this.InteractionSettingViewModel.InteractionSettingModel.LedStartY + inArea2 + nAreaBoxY);
                        points.Add(onesensorpoint);
                        boxIndexList.Add(tempindex);
                    }
                }
                else if (this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex == 2)//2:4:6:2
                {
                    // Same point as group 0, but slots from 2 onward shift their box index down by
                    // two: slot 5 gives 3, while slots 0 and 1 keep their own number.
                    int nAreaBoxX = detailArea[j].nPortPosX + detailArea[j].nBoxPosX;
                    int nAreaBoxY = detailArea[j].nPortPosY + detailArea[j].nBoxPosY;
                    int tempindex = 0;
                    for (tempindex = 0; tempindex < 16; tempindex++)
                    {
                        if (detailArea[j].nSensorIndex == this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].nIndex)
                        {
                            break;
                        }
                    }
                    if (tempindex < 16)
                    {
                        int inArea = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.X + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Width / 2;
                        int inArea2 = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.Y + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Height / 2;
                        System.Drawing.Point onesensorpoint = new System.Drawing.Point(this.InteractionSettingViewModel.InteractionSettingModel.LedStartX + inArea + nAreaBoxX, this.InteractionSettingViewModel.InteractionSettingModel.LedStartY + inArea2 + nAreaBoxY);
                        points.Add(onesensorpoint);
                        if (tempindex == 0 || tempindex == 1)
                        {
                            boxIndexList.Add(tempindex);
                        }
                        else
                        {
                            boxIndexList.Add(tempindex - 2);
                        }
                    }
                  
                }
                else
                {
                    // Any group index other than 0 and 2 also looks up the hit's area code and
                    // adds that area's start offset to the point.
                    int nAreaBoxX = detailArea[j].nPortPosX + detailArea[j].nBoxPosX;
                    int nAreaBoxY = detailArea[j].nPortPosY + detailArea[j].nBoxPosY;
                    int tempindex = 0;
                    for (tempindex = 0; tempindex < 16; tempindex++)
                    {
                        if (detailArea[j].nSensorIndex == this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].nIndex)
                        {
                            break;
                        }
                    }
                    if (tempindex < 16)
                    {
                        // 8:8,4:8,4:8,8:8间屏模式区域偏移
                        int iArea = 0;
                        for (iArea = 0; iArea < 4; iArea++)
                        {
                            if (detailArea[j].nSensorArea == this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[iArea].nArea)
                            {
                                break;
                            }
                        }
                        // A hit whose area code matches none of the four areas is dropped.
                        if (iArea != 4)
                        {
                            int inArea = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[iArea].m_ptStart.X + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.X + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Width / 2;
                            int inArea2 = this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[iArea].m_ptStart.Y + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_ptStart.Y + this.InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[tempindex].m_szSize.Height / 2;
                            System.Drawing.Point onesensorpoint = new System.Drawing.Point(this.InteractionSettingViewModel.InteractionSettingModel.LedStartX + inArea  + nAreaBoxX, this.InteractionSettingViewModel.InteractionSettingModel.LedStartY + inArea2 + nAreaBoxY);
                            points.Add(onesensorpoint);

                            // Places the slot in a 4-wide block (row = slot/4, column = slot%4)
                            // inside an 8-wide grid whose areas begin at 0, 4, 32 and 36. Slot 6
                            // in area 2 gives 1*8 + 2 + 32 = 42.
                            int iTempIndex1 = tempindex/4;
                            int iTempIndex2 = tempindex%4;
                            if (iArea == 0) { boxIndexList.Add(iTempIndex1 * 8 + iTempIndex2); }
                            else if (iArea == 1) { boxIndexList.Add(4 + iTempIndex1 * 8 + iTempIndex2); }
                            else if (iArea == 2) { boxIndexList.Add(32 + iTempIndex1 * 8 + iTempIndex2); }
                            else if (iArea == 3) { boxIndexList.Add(36 + iTempIndex1 * 8 + iTempIndex2); }
                        }
                    }
                }
            }

            
            // During a box test only the indices are sent, and no click or network send happens.
            if (m_isBoxTesting)
            {
                Messenger.Default.Send<object>(boxIndexList, "BoxTestRespond");
                return;
            }
            // RespondMode 0 clicks locally; any other value forwards the points over the network.
            if (this.InteractionSettingViewModel.InteractionSettingModel.RespondMode == 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (m_rtInteractiveArea.Contains(points[i]))
                    {
                        // Moves the real cursor to the point, then sends a press and release
                        // together at that position; points outside the interactive area are
                        // skipped.
                        SetCursorPos(points[i].X, points[i].Y);
                        mouse_event(MouseEventFlag.LeftDown | MouseEventFlag.LeftUp, 0, 0, 0, UIntPtr.Zero);
                    }
                }
            }
            else
            {
                SendPosition(points);
            }
        }

        /// <summary>
        /// Encodes the points together with the interactive area and sends them through the
        /// connection made by InitInteractive; any exception is written to the console and then
        /// dropped.
        /// </summary>
        private void SendPosition(List<System.Drawing.Point> list)
        {
            try
            {
                CInteractionProtocol cInteractionProtocol = new CInteractionProtocol();
                m_cInteractionRespondNet.SendData((cInteractionProtocol.GenLocationUdp(list, m_rtInteractiveArea)));
            }
            catch
            {
                Console.WriteLine("SendPosition!");
            }
        }
        /// <summary>
        /// Saves settings first and aborts if that fails. A running box test is stopped and its UI
        /// reset before interaction starts, and the area is rebuilt before InitInteractive.
        /// </summary>
        private void StartInterctive()
        {
            if (!SaveDefaultFile())  // 互动之前，保存设置信息到配置文件中
            {
                return;
            }
            if (BoxTesting)
            {
                StopInteractive();
                BoxTesting = false;
                this.InteractionSettingViewModel.TestButtonContent = MainViewModel.GetTextValue("BoxTest");
                Messenger.Default.Send<object>(false, "BoxTestState");
            }

            // Origin = base origin + LED start, with the size unchanged: base (100,50) and start
            // (10,20) give (110,70).
            System.Drawing.Point pt = new System.Drawing.Point(this.m_rtBaseArea.X + this.InteractionSettingViewModel.InteractionSettingModel.LedStartX, this.m_rtBaseArea.Y + this.InteractionSettingViewModel.InteractionSettingModel.LedStartY);
            System.Drawing.Size sz = new System.Drawing.Size(this.m_rtInteractiveArea.Width, this.m_rtInteractiveArea.Height);
            m_rtInteractiveArea = new System.Drawing.Rectangle(pt, sz);
            InitInteractive();
        }

        /// <summary>
        /// Order matters: the hook is set first, and if that fails the localized HookError text is
        /// sent and nothing else starts. Then the sender is created and UDP listening begins. Only
        /// outside a box test is the system cursor replaced from a file and the interaction flag
        /// set. Any exception returns false.
        /// </summary>
        private bool InitInteractive()
        {
            try
            {
                if (!m_keyBoardHook.SetHook())
                {
                    string strException = MainViewModel.GetTextValue("HookError");
                    Messenger.Default.Send<object>(strException, "InitInterctive");
                    return false;
                }
                m_cInteractionRespondNet = new CInteractionRespondNet();
                m_cInteractionSever.StartListen();
                if (!m_isBoxTesting)
                {
                    SetSystemCursor(LoadCursorFromFile(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Config\Interactive\hyaline.cur"), 32512);
                    m_isInteracting = true;
                    Messenger.Default.Send<object>(true, "StartInteraction");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Waits 100 ms, then closes the sender, stops listening and removes the hook. Cursor and
        /// interaction flag are restored only outside a box test, and m_isBoxTesting is left for
        /// the caller to clear. It always returns true.
        /// </summary>
        private bool StopInteractive()
        {
            Thread.Sleep(100);
            if (m_cInteractionRespondNet != null)
            {
                m_cInteractionRespondNet.Close();
            }
            this.m_cInteractionSever.StopLisen();
            this.m_keyBoardHook.UnHook();
            if (!m_isBoxTesting)
            {
                SetSystemCursor(LoadCursorFromFile(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Config\Interactive\aero_arrow_l.cur"), 32512);
                m_isInteracting = false;
                Messenger.Default.Send<object>(false, "StartInteraction");
            }
            return true;
        }

        /// <summary>
        /// 加载设备的配置信息
        /// </summary>
        /// <param name="model">传入的控制器信息</param>
        /// <returns></returns>
        private bool LoadDevice(DisplayModel model)
        {
            // Returns false when the model has no IP address, the device list is missing or empty,
            // or the current controller is unusable or its port won't open. Otherwise it sends the
            // model's address, writes the current settings and timing mode, closes the port and
            // returns the write result.
            if (string.IsNullOrEmpty(model.IpAddress))
            {
                return false;
            }
            if (this.Display == null)
            {
                return false;
            }
            if (this.Display.DisplayList == null)
            {
                return false;
            }
            if (this.Display.DisplayList.Count == 0)
            {
                return false;
            }
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
            CGaldefenSystem cGaldefenSystem = new CGaldefenSystem();
            string strPort = m_vmMain.GetCurMain().SerialPortName;
            if (!cGaldefenSystem.OpenSerial(strPort, m_vmMain.GetCurMain().MainType))
            {
                return false;
            }
            CInteractionMethod cInteractionMethod = new CInteractionMethod();
            cInteractionMethod.SendRealAddr(cGaldefenSystem, model.IpAddress);
            bool bOK = cInteractionMethod.WriteConfigurationToMCU(cGaldefenSystem, this.InteractionSettingViewModel, model, this.SensorSettingViewModel.SensorSettingModel.IsTimingMode);
            cGaldefenSystem.CloseSerial();
            return bOK;
        }

        /// <summary>
        /// 搜索所有设备
        /// </summary>
        private void SearchDevice()
        {

            // Rebuilds Display.DisplayList from scratch by querying every listed controller in
            // turn over its own serial port, then notifies refresh_event listeners.
            if (this.Display == null)
            {
                this.Display = new DisplayModel();
                this.Display.DisplayList = new List<DisplayModel>();
                this.ReadDisplayModel = this.Display.ReadFile(this.devInfoSavePath);
            }
            this.Display.DisplayList.Clear(); //每次刷新保存数据框前清空之前获取的数据

            CGaldefenSystem cGaldefenSystem = new CGaldefenSystem();
            string[] ssArray = System.IO.Ports.SerialPort.GetPortNames();

            // Ports that fail to open are skipped, and Index counts only added entries, so with
            // three controllers and the second failing the indices are 1 and 2.
            for (int i = 0; i < this.m_vmMain.ListMainInfo.Count; i++)
            {
                string strPort = this.m_vmMain.ListMainInfo[i].SerialPortName;
                if (cGaldefenSystem.OpenSerial(strPort, this.m_vmMain.ListMainInfo[i].MainType))
                {
                    DisplayModel model = new DisplayModel();
                    CInteractionMethod cInteractionMethod = new CInteractionMethod();
                    cInteractionMethod.ReadConfigurationFromMCU(cGaldefenSystem, model);
                    cGaldefenSystem.CloseSerial();
                    model.SerialPort = strPort;
                    model.Index = Display.DisplayList.Count + 1;
                    this.Display.DisplayList.Add(model);
                }
            }
            //判断刷新按钮CLick是否有具体的绑定事件，以及事件的存在
            if (refresh_event != null)
            {
                //对所在绑定事件中单独发出通知，刷新数据, 通知传过去了负载的DipslayModel实体类
                refresh_event(Display.DisplayList, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 箱体测试
        /// </summary>
        private void BoxTest()
        {
            // Toggles a box test. Starting saves settings and sets the flag before
            // InitInteractive, so the cursor stays normal and the flag is cleared again if start
            // fails. Stopping tears everything down and resets the button text. Exceptions are
            // swallowed.
            try
            {
                if(!m_isBoxTesting)
                {
                    if (!SaveDefaultFile())  // 互动之前，保存设置信息到配置文件中
                    {
                        return;
                    }
                    m_isBoxTesting = true;
                    if (!InitInteractive())
                    {
                        m_isBoxTesting = false;
                        return;
                    }
                    this.InteractionSettingViewModel.TestButtonContent = MainViewModel.GetTextValue("StopTest");
                    Messenger.Default.Send<object>(true, "BoxTestState");
                }
                else
                {
                    StopInteractive();
                    m_isBoxTesting = false;
                    this.InteractionSettingViewModel.TestButtonContent = MainViewModel.GetTextValue("BoxTest");
                    Messenger.Default.Send<object>(false, "BoxTestState");
                }
            }
            catch
            {
                
            }
        }
        #endregion

        /// <summary>
        /// A request while the previous send is still running is dropped.
        /// </summary>
        private void SendWorkMode()
        {
            if (!m_bwSendConfig.IsBusy)
            {
                m_bwSendConfig.RunWorkerAsync();
            }
        }

        #region -------------------------- import windows action --------------------------
        /// <summary>
        /// Native cursor positioning and mouse input, used by AnalyticalInteractive to click at
        /// touch points.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int X, int Y);
        [DllImport("user32.dll")]
        private static extern void mouse_event(MouseEventFlag flags, int dx, int dy, uint data, UIntPtr extraInfo);

        /// <summary>
        /// Returns the loaded cursor handle as an int, which is passed straight to SetSystemCursor.
        /// </summary>
        [DllImport("user32", EntryPoint = "LoadCursorFromFile")]
        public static extern int LoadCursorFromFile(string lpFileName);

        /// <summary>
        /// Both call sites pass the same cursor id, so StopInteractive puts back the cursor that
        /// InitInteractive replaced.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetSystemCursor")]
        public static extern void SetSystemCursor(int hcur, int i);
        #endregion

    }
}

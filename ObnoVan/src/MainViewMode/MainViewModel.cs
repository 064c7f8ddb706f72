/*
 * Main window view model: it owns the CConfigFile that holds the controller list, the layout data,
 * the selection and the settings models, and it keeps the static CConstant version and
 * communication flags in step with that config. It loads and saves the config as XML, adds main
 * controllers and reads their type from the device, writes distributor parameters, and starts
 * screen interaction. Most menu actions are commands that pass a view model or value to the window
 * through Messenger tokens; the window's handlers call back into methods such as AddMainDevice or
 * ChangeSoftVersion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia;
using SoldeTia.Gamma;
using SoldeTia.LedConnect;
using SoldeTia.LedMonitor;
using SoldeTia.Light;
using SoldeTia.MainDevice;
using ObnoVan.MainDevice;
using ObnoVan.MainViewMode;
using ObnoVan.Utilities;

namespace ObnoVan
{
    /// <summary>
    /// 主窗口的视图模型：配置文件、主控列表、软件版本、通信方式、各对话框
    /// 布局（LED连接）相关的成员在 MainViewModel.LedConnect.cs
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        #region 变量定义
        /// <summary>
        /// 默认配置文件（启动时加载）
        /// </summary>
        public static string m_strDefaultConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Default.CON");
        private CConfigFile m_cConfigFile;
        private InteractionMonitor m_cInteractionMonitor;
        /// <summary>
        /// 添加主控对话框的视图模型（串口：AddDeviceViewModel，网口：AddDeviceNetViewModel）
        /// </summary>
        private ViewModelBase m_vmAddDevice;
        #endregion

        #region 构造函数
        public MainViewModel()
        {
            // Every collection and model starts empty but non-null, so bindings and the other
            // partial files can use them before any config is loaded. -1 means no controller is
            // selected.
            m_cConfigFile = new CConfigFile();
            m_cConfigFile.m_listDisPortModelAll = new ObservableCollection<CDistributorPortModel>();
            m_cConfigFile.m_listDisPortSelected = new ObservableCollection<CDistributorPortModel>();
            m_cConfigFile.m_listProductModelAll = new ObservableCollection<CProductModel>();
            m_cConfigFile.m_listProductSelected = new ObservableCollection<CProductModel>();
            m_cConfigFile.m_listMainInfo = new ObservableCollection<MainInfomationModel>();
            m_cConfigFile.m_cLedConnectData = new ObservableCollection<CLedConnectData>();
            m_cConfigFile.m_nSelectMainIndex = -1;
            m_cConfigFile.m_cMonitorSet = new CMonitorSetModel();
            m_cConfigFile.m_cLightModel = new CLightModel();
            m_cConfigFile.m_cGammaModel = new CGammaModel();
            m_cConfigFile.m_detectSetModel = new DetectSetModel();
            // The static copies start from the new config's values. ImportConfig,
            // ChangeSoftVersion and ChangeCommunication keep them in step afterwards.
            CConstant.m_softVersion = m_cConfigFile.SoftVersion;
            CConstant.m_isNetwork = m_cConfigFile.m_isNetwork;
        }
        #endregion

        #region 属性定义
        public ObservableCollection<MainInfomationModel> ListMainInfo
        {
            get { return m_cConfigFile.m_listMainInfo; }
        }

        public int SelectMainIndex
        {
            // The selection lives in the config object, so replacing the config also replaces the
            // selection.
            get { return m_cConfigFile.m_nSelectMainIndex; }
            set
            {
                m_cConfigFile.m_nSelectMainIndex = value;
                OnPropertyChanged("SelectMainIndex");
            }
        }

        /// <summary>
        /// 每个主控一项，顺序与ListMainInfo相同
        /// </summary>
        public ObservableCollection<CLedConnectData> LedConnectData
        {
            get { return m_cConfigFile.m_cLedConnectData; }
        }

        public SoftVersion SoftVersion
        {
            get { return m_cConfigFile.SoftVersion; }
        }

        public bool InteractionBootStart
        {
            get { return m_cConfigFile.m_InteractionBootStart; }
        }

        /// <summary>
        /// 开机启动
        /// </summary>
        public bool IsBootUp
        {
            get { return m_cConfigFile.m_isBootUp; }
            set
            {
                m_cConfigFile.m_isBootUp = value;
                // Besides storing the flag, this registers or removes the executable's autorun
                // entry at once.
                CAutoStart.SetAutoRun(System.Windows.Forms.Application.ExecutablePath, value);
                OnPropertyChanged("IsBootUp");
            }
        }
        #endregion

        #region 语言
        public static string GetTextValue(string key)
        {
            return CommonViewModel.Current.LanguageDefn.GetTextValue(key);
        }

        /// <summary>
        /// 语言菜单：参数为语言代码（"ch"、"en"）
        /// </summary>
        public ICommand ChangeLanguageCmd
        {
            // The parameter's string form is used as the language code.
            get { return new RelayCommand<object>((param) => { CommonViewModel.Current.ChangeLanguage(param.ToString()); }); }
        }
        #endregion

        #region 配置文件
        public bool ImportDefaultConfig()
        {
            return ImportConfig(m_strDefaultConfig, true);
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="bInitial">是否把软件版本、通信方式通知主窗口</param>
        public bool ImportConfig(string path, bool bInitial)
        {
            // Returns null when loading or the cast fails. The current config is then kept
            // unchanged.
            CConfigFile config = CUtilities.LoadFromXml(path, typeof(CConfigFile)) as CConfigFile;
            if (config != null)
            {
                m_cConfigFile = config;
                CConstant.m_softVersion = config.SoftVersion;
                CConstant.m_isNetwork = config.m_isNetwork;
                // An empty property name tells WPF that every property changed, so all bindings
                // refresh from the new config.
                OnPropertyChanged("");
            }
            // The window is notified even when loading failed; it then receives the values of the
            // config still in use.
            if (bInitial)
            {
                Messenger.Default.Send<object>(m_cConfigFile.SoftVersion, "InitialSoftVersion");
                Messenger.Default.Send<object>(m_cConfigFile.m_isNetwork, "InitialCommunicationType");
            }
            return config != null;
        }

        public bool SaveConfig(string path)
        {
            return CUtilities.SaveToXml(path, m_cConfigFile);
        }
        #endregion

        #region 屏幕互动
        public void StartInteraction()
        {
            // The monitor is created once and reused by later starts.
            if (m_cInteractionMonitor == null)
            {
                m_cInteractionMonitor = new InteractionMonitor(this);
            }
            m_cInteractionMonitor.Start(null);
            //开机启动播放器：打开互动窗口，窗口注册"ShowPlayerWindow"后由InteractionViewModel.StartInteraction发出，不会丢失
            if (InteractionBootStart)
            {
                // Runs the interaction dialog command directly, as if the menu item were clicked.
                InteractionDlgCmd.Execute(null);
            }
        }
        #endregion

        #region 主控
        public MainInfomationModel GetCurMain()
        {
            if (SelectMainIndex < 0 || SelectMainIndex >= ListMainInfo.Count)
            {
                return null;
            }
            return ListMainInfo[SelectMainIndex];
        }

        /// <summary>
        /// 添加对话框确认后：把选中的串口或网口设备加入主控列表
        /// </summary>
        public void AddMainDevice()
        {
            List<MainInfomationModel> listAdd = new List<MainInfomationModel>();
            AddDeviceViewModel vmSerial = m_vmAddDevice as AddDeviceViewModel;
            AddDeviceNetViewModel vmNet = m_vmAddDevice as AddDeviceNetViewModel;
            // A serial port is taken only when the selected index is above 0 and inside the port
            // list. Serial devices start as Main_C6 until the info page is read.
            if (vmSerial != null && vmSerial.SelectIndex > 0 && vmSerial.SelectIndex < vmSerial.SerialPorts.Count)
            {
                MainInfomationModel main = new MainInfomationModel();
                main.SerialPortName = vmSerial.SerialPorts[vmSerial.SelectIndex];
                main.MainType = MainType.Main_C6;
                listAdd.Add(main);
            }
            else if (vmNet != null)
            {
                // Every selected network device becomes one candidate, with its IP used as the
                // port name and its reported type as the main type.
                foreach (CAddDeviceNetModel device in vmNet.GetSelectNetDevice())
                {
                    MainInfomationModel main = new MainInfomationModel();
                    main.SerialPortName = device.DeviceIp;
                    main.MainType = device.DeviceType;
                    listAdd.Add(main);
                }
            }

            if (listAdd.Count == 0)
            {
                Messenger.Default.Send<object>(GetTextValue("SearchFail"), "AddMainDeviceError");
                return;
            }

            foreach (MainInfomationModel main in listAdd)
            {
                // An address already in the list is reported and skipped; the other candidates are
                // still added.
                if (ListMainInfo.Any(p => p.SerialPortName == main.SerialPortName))
                {
                    Messenger.Default.Send<object>(GetTextValue("NameRepeat") + " " + main.SerialPortName, "AddMainDeviceError");
                    continue;
                }

                //读主控信息页：第1字节为主控类型（顺序同MainType）
                CGaldefenSystem galdefen = new CGaldefenSystem();
                byte[] byInfo = new byte[256];
                // If the port does not open, the device is still added with ConnectedNormal left
                // at its default.
                if (galdefen.OpenSerial(main.SerialPortName, main.MainType))
                {
                    main.ConnectedNormal = galdefen.ReadMainPage(0x10000000, byInfo, 256);
                    // The position of byte 1 in this table becomes the MainType value; a byte not
                    // in the table gives -1 and keeps the earlier type. Because of the
                    // ConnectedNormal test, an unread buffer cannot set the type.
                    int nType = Array.IndexOf(new byte[] { 0x00, 0x01, 0x02, 0x10, 0x11, 0x12, 0x20 }, byInfo[1]);
                    if (main.ConnectedNormal && nType >= 0)
                    {
                        main.MainType = (MainType)nType;
                    }
                    galdefen.CloseSerial();
                }
                // DeviceIndex is the device's position in the list.
                main.DeviceIndex = ListMainInfo.Count;
                main.SelectPort = 0;
                ListMainInfo.Add(main);
                // One layout entry is added for each controller, which keeps LedConnectData
                // aligned with ListMainInfo.
                LedConnectData.Add(new CLedConnectData());
                // The newly added controller becomes the selected one.
                SelectMainIndex = ListMainInfo.Count - 1;
            }
        }

        /// <summary>
        /// 主控详情对话框确认后：把选的分配器类型用到当前主控并写到主控
        /// </summary>
        public bool SendMcuParameterState(object obj)
        {
            MainDeviceDetailViewModel detail = obj as MainDeviceDetailViewModel;
            MainInfomationModel main = GetCurMain();
            if (detail == null || main == null)
            {
                return false;
            }
            // The dialog's choice is stored on the current controller before the parameter page is
            // written.
            main.DisTypeIndex = detail.DisplayCombinationType;
            return detail.SendDisplayType(main);
        }
        #endregion

        #region 软件版本、通信方式
        public void ChangeSoftVersion(SoftVersion ver)
        {
            // The config and the static CConstant copy change together, so code reading either
            // sees the same version.
            m_cConfigFile.SoftVersion = ver;
            CConstant.m_softVersion = ver;
            OnPropertyChanged("SoftVersion");
        }

        public void ChangeCommunication(bool bNetwork)
        {
            // No property change is raised; the window changes its own display from the
            // "ChangeCommunicationType" message.
            m_cConfigFile.m_isNetwork = bNetwork;
            CConstant.m_isNetwork = bNetwork;
        }
        #endregion

        #region 命令
        public ICommand AddMainDeviceDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The serial or network add dialog follows the current communication mode. It
                    // is kept in m_vmAddDevice for AddMainDevice to read.
                    if (CConstant.m_isNetwork)
                    {
                        m_vmAddDevice = new AddDeviceNetViewModel(this);
                    }
                    else
                    {
                        m_vmAddDevice = new AddDeviceViewModel(this);
                    }
                    Messenger.Default.Send<object>(m_vmAddDevice, "AddMainDeviceDlg");
                });
            }
        }

        public ICommand MainDeviceDetailDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Opens only when a controller is selected, and passes that controller's
                    // layout for the port list.
                    if (GetCurMain() != null)
                    {
                        Messenger.Default.Send<object>(new MainDeviceDetailViewModel(GetCurMain(), GetCurLedConnect()), "MainDeviceDetailDlg");
                    }
                });
            }
        }

        public ICommand ChangeSoftVersionCmd
        {
            get
            {
                return new RelayCommand<object>((param) =>
                {
                    // The parameter must be a SoftVersion name, or Enum.Parse throws. The parsed
                    // value goes to the window, not straight into the config.
                    Messenger.Default.Send<object>((SoftVersion)Enum.Parse(typeof(SoftVersion), param.ToString()), "ChangeSoftVersion");
                });
            }
        }

        public ICommand ChangeCommunicationTypeCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Sends the opposite of the current mode as the target. The config changes
                    // only when ChangeCommunication is called.
                    Messenger.Default.Send<object>(!m_cConfigFile.m_isNetwork, "ChangeCommunicationType");
                });
            }
        }

        public ICommand ChangeConnectOrderCmd
        {
            get
            {
                return new RelayCommand<object>((param) =>
                {
                    // The wiring order parameter is converted to an int before it is sent.
                    Messenger.Default.Send<object>(Convert.ToInt32(param), "ChangeConnectOrder");
                });
            }
        }

        public ICommand AboutDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(null, "AboutDlg"); }); }
        }
        #endregion
    }
}

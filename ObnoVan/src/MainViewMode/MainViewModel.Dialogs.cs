/*
 * Holds the main window's dialog commands. Each one builds a view model, fills it from
 * m_cConfigFile or the current main controller, and sends it through Messenger.Default under a
 * string token that the window listens for to open the matching dialog. Each getter returns a
 * fresh RelayCommand. A few dialogs write back: the EDID dialog updates the config while it is
 * open, and the batch-add view model is kept for SetBatchAdd.
 */
using System.Drawing;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Edid;
using ObnoVan.Encrypt;
using ObnoVan.Gamma;
using ObnoVan.Interaction;
using ObnoVan.LedConnect;
using ObnoVan.LedMonitor;
using ObnoVan.Light;
using ObnoVan.MicroAdvanced;
using ObnoVan.SystemDebug;
using ObnoVan.UpgradeFile;
using SoldeTia.LedConnect;

namespace ObnoVan
{
    /// <summary>
    /// 打开各功能对话框的命令：建好对话框的视图模型，用主窗口注册的令牌发出
    /// </summary>
    public partial class MainViewModel
    {
        #region 变量定义
        /// <summary>
        /// 批量添加对话框的视图模型（SetBatchAdd读取）
        /// </summary>
        private BatchAddViewModel m_vmBatchAdd;
        #endregion

        #region 命令
        public ICommand SystemMonitorCmd
        {
            // The monitor dialog gets the config's monitor settings object together with this main
            // view model.
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new LedMonitorViewModel(this, m_cConfigFile.m_cMonitorSet), "SystemMonitor"); }); }
        }

        public ICommand PackageDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new FilePackageViewModel(), "PackageDlg"); }); }
        }

        public ICommand SystemDebugDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new SystemDebugViewModel(this), "SystemDebugDlg"); }); }
        }

        public ICommand DevicePasswordDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new DevicePasswordViewModel(this), "DevicePasswordDlg"); }); }
        }

        public ICommand DetectSetDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new DetectSetViewModel(m_cConfigFile.m_detectSetModel), "DetectSetDlg"); }); }
        }

        public ICommand ProductDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A temporary view model carries the full product list (checked and unchecked)
                    // into the constructor overload of the view model the dialog actually
                    // receives. SetSelectedProducts later reads the list back from that dialog
                    // view model.
                    ProductViewModel vm = new ProductViewModel();
                    vm.ListProductModel = m_cConfigFile.m_listProductModelAll;
                    Messenger.Default.Send<object>(new ProductViewModel(vm), "ProductDlg");
                });
            }
        }

        public ICommand DisPortModeDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    DisPortModeViewMode vm = new DisPortModeViewMode();
                    vm.ListDisPortMode = m_cConfigFile.m_listDisPortModelAll;
                    vm.DisPortNum = m_cConfigFile.m_nDisMaxPortNum;
                    // The distributor type is filled in only when a main controller is selected;
                    // otherwise the dialog keeps its default.
                    if (GetCurMain() != null) vm.DisType = GetCurMain().DistributorType;
                    Messenger.Default.Send<object>(new DisPortModeViewMode(vm), "DisPortModeDlg");
                });
            }
        }

        public ICommand BatchDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The instance is kept in m_vmBatchAdd so SetBatchAdd can read NumX/NumY after
                    // the dialog closes. Opening the dialog again replaces it, so only the latest
                    // dialog's values are used.
                    m_vmBatchAdd = new BatchAddViewModel();
                    Messenger.Default.Send<object>(m_vmBatchAdd, "BatchDlg");
                });
            }
        }

        public ICommand GammaSetDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    GammaSetViewModel vm = new GammaSetViewModel(this);
                    vm.GammaModel = m_cConfigFile.m_cGammaModel;
                    // Gamma values are computed before sending, so the dialog opens with a filled
                    // table.
                    vm.CalculateGamma();
                    Messenger.Default.Send<object>(vm, "GammaSetDlg");
                });
            }
        }

        public ICommand EdidDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    EdidViewModel vm = new EdidViewModel(this);
                    vm.SelectEdid = m_cConfigFile.m_EDID;
                    // Any property change on the dialog copies its selected EDID into the config,
                    // so the config follows the dialog's selection while it is open.
                    vm.PropertyChanged += (s, e) => { m_cConfigFile.m_EDID = vm.SelectEdid; };
                    Messenger.Default.Send<object>(vm, "EdidDlg");
                });
            }
        }

        public ICommand ErrorMonitorDlgCmd
        {
            // The dialog receives the live error list and the current fault-count text.
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new ErrorMonitorViewModel(ListErrorNodes, CurErrorNum), "ErrorMonitorDlg"); }); }
        }

        public ICommand OnlineUpgradeCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new OnlineUpgrade.OnlineUpgradeViewModel(this), "OnlineUpgrade"); }); }
        }

        public ICommand MultiFunctionDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new MultiFunction.MultiFunctionCardViewModel(this), "MultiFunctionDlg"); }); }
        }

        public ICommand CorrectionDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new GigabitAdvanced.GigabitAdvancedViewModel(this), "CorrectionDlg"); }); }
        }
        #endregion

        #region 亮度、自动亮度
        /// <summary>
        /// 亮度设置（灯光参数即配置文件中的参数）
        /// </summary>
        public LightViewModel m_vmLight
        {
            get
            {
                // A new LightViewModel is built on every read. It carries the config's light
                // model, so the dialog edits the configuration's parameters.
                LightViewModel vm = new LightViewModel(this);
                vm.LightModel = m_cConfigFile.m_cLightModel;
                return vm;
            }
        }

        public ICommand LightSetDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(m_vmLight, "LightSetDlg"); }); }
        }

        public ICommand AutoLightDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new AutoLightViewModel(this), "AutoLightDlg"); }); }
        }
        #endregion

        #region 微板高级设置
        public ICommand MicroAdvancedDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new MicroAdvancedViewModel(this), "MicroAdvancedDlg"); }); }
        }
        #endregion

        #region 屏幕互动
        public ICommand InteractionDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    //互动区域：所有箱体所占的范围
                    Rectangle rtArea = Rectangle.Empty;
                    // Boxes of every main controller and every output port count, not only the
                    // current controller.
                    foreach (CLedConnectData data in LedConnectData)
                    {
                        foreach (CMainPortData port in data.MainPortData)
                        {
                            foreach (ShapeBase shape in port.ListShapes)
                            {
                                Rectangle rt = new Rectangle(shape.Location, shape.Size);
                                rtArea = rtArea.IsEmpty ? rt : Rectangle.Union(rtArea, rt);
                            }
                        }
                    }
                    // The dialog gets the area and the full layout data.
                    Messenger.Default.Send<object>(new InteractionViewModel(this, rtArea, LedConnectData), "InteractionDlg");
                });
            }
        }
        #endregion
    }
}

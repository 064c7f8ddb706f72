using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Edid;
using ObnoVan.Encrypt;
using ObnoVan.Gamma;
using ObnoVan.LedConnect;
using ObnoVan.LedMonitor;
using ObnoVan.SystemDebug;
using ObnoVan.UpgradeFile;

namespace ObnoVan
{
    /// <summary>
    /// 打开各功能对话框的命令：建好对话框的视图模型，用主窗口注册的令牌发出
    /// （视图模型还不能编译的对话框在 MainViewModel.DialogsPending.cs）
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
                    vm.PropertyChanged += (s, e) => { m_cConfigFile.m_EDID = vm.SelectEdid; };
                    Messenger.Default.Send<object>(vm, "EdidDlg");
                });
            }
        }

        public ICommand ErrorMonitorDlgCmd
        {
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
        #endregion
    }
}

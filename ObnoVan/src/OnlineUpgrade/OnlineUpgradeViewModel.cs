using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Commands;
using ObnoVan.Utilities;
using SoldeTia;
using SoldeTia.MainDevice;
using SoldeTia.OnlineUpgrade;

namespace ObnoVan.OnlineUpgrade
{
    /// <summary>
    /// 在线升级：导入升级文件（*.Sbin，由FilePackageViewModel打包：256字节文件头 + 固件数据 + 1字节和校验），
    /// 按固件名称确定升级类型，再通过CUpgradeMethod升级当前主控
    /// </summary>
    public class OnlineUpgradeViewModel : ViewModelBase
    {
        #region 变量定义
        private MainViewModel m_vmMain;
        private COnlineUpgradeModel m_cOnlineUpgradeModel;
        private BackgroundWorker m_bwUpgrade;
        private byte[] m_byHead;                    //文件头
        private byte[] m_byUpgradeData;             //固件数据
        private ControllerType m_controllerType;
        private UpgradeType m_upgradeType;
        #endregion

        #region 属性
        public COnlineUpgradeModel OnlineUpgradeModel
        {
            get { return m_cOnlineUpgradeModel; }
        }
        #endregion

        public OnlineUpgradeViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_cOnlineUpgradeModel = new COnlineUpgradeModel();

            m_bwUpgrade = new BackgroundWorker();
            m_bwUpgrade.WorkerReportsProgress = true;
            m_bwUpgrade.WorkerSupportsCancellation = true;
            m_bwUpgrade.DoWork += bwUpgrade_DoWork;
            m_bwUpgrade.ProgressChanged += bwUpgrade_ProgressChanged;
            m_bwUpgrade.RunWorkerCompleted += bwUpgrade_RunWorkerCompleted;
        }

        #region 导入升级文件
        /// <summary>
        /// 导入升级文件：文件头[0..6 固件名称, 7..23 生成时间, 长度+硬件信息, 长度+软件信息, 8字节数据长度, 长度+作者]
        /// </summary>
        public bool ImportUpgradeFile(string strFileName)
        {
            OnlineUpgradeModel.ListState.Clear();
            OnlineUpgradeModel.ImportTrue = false;
            string strName, strHard, strSoft;
            try
            {
                byte[] byFile = File.ReadAllBytes(strFileName);
                int nIndex = 24;
                strHard = ReadString(byFile, ref nIndex);
                strSoft = ReadString(byFile, ref nIndex);
                long lLength = BitConverter.ToInt64(byFile, nIndex);
                if (lLength <= 0 || byFile.Length != 256 + lLength + 1)
                {
                    OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("ParseError"));
                    return false;
                }
                byte[] byData = new byte[lLength];
                Array.Copy(byFile, 256, byData, 0, lLength);
                if (new UpgradeFile.FilePackageViewModel().SumCheckData(byData) != byFile[byFile.Length - 1])
                {
                    OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("ParseError"));
                    return false;
                }
                strName = Encoding.ASCII.GetString(byFile, 0, 7).TrimEnd('\0').Trim();
                if (!GetUpgradeType(strName))
                {
                    OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("NoSupport") + strName);
                    return false;
                }
                m_byHead = new byte[256];
                Array.Copy(byFile, m_byHead, 256);
                m_byUpgradeData = byData;
            }
            catch
            {
                OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("ImportFileFail"));
                return false;
            }
            OnlineUpgradeModel.UpgradeType = strName;
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("ImportFileSuccess"));
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("ProductType") + strName);
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("HardInfo") + strHard);
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("SoftInfo") + strSoft);
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("Length") + m_byUpgradeData.Length + "Byte");
            OnlineUpgradeModel.ImportTrue = true;
            return true;
        }

        private string ReadString(byte[] byFile, ref int nIndex)
        {
            int nLen = byFile[nIndex];
            string str = Encoding.ASCII.GetString(byFile, nIndex + 1, nLen);
            nIndex += nLen + 1;
            return str;
        }

        /// <summary>
        /// 固件名称即产品名称（UpgradeType中的Main_C6M、Distributor_D4A等，或其"_"后的部分C6M、D4A），
        /// 对应升级方法的主控类型和烧写方式
        /// </summary>
        private bool GetUpgradeType(string strName)
        {
            foreach (UpgradeType product in Enum.GetValues(typeof(UpgradeType)))
            {
                string str = product.ToString();
                if (!str.Equals(strName, StringComparison.OrdinalIgnoreCase)
                    && !str.EndsWith("_" + strName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                switch (product)
                {
                    case UpgradeType.Main_C5M:
                    case UpgradeType.Main_C6M:
                        return SetUpgradeType(ControllerType.eController_MainCtrl, UpgradeType.eUpgradeType_ImpMcu);
                    case UpgradeType.Main_C5F:
                    case UpgradeType.Main_C6F:
                        return SetUpgradeType(ControllerType.eController_MainCtrl, UpgradeType.eUpgradeType_ImpFpga);
                    case UpgradeType.Mdea_M:
                        return SetUpgradeType(ControllerType.eController_Mdea, UpgradeType.eUpgradeType_MdeaMcu);
                    case UpgradeType.Mdea_F:
                        return SetUpgradeType(ControllerType.eController_Mdea, UpgradeType.eUpgradeType_MdeaFpga);
                    case UpgradeType.Distributor_D4A:
                        return SetUpgradeType(ControllerType.eController_Distributor, UpgradeType.eUpgradeType_DistributorA);
                    case UpgradeType.Distributor_D4B:
                        return SetUpgradeType(ControllerType.eController_Distributor, UpgradeType.eUpgradeType_DistributorB);
                    case UpgradeType.Distributor_G3D:
                        return SetUpgradeType(ControllerType.eController_Distributor, UpgradeType.eUpgradeType_DistributorC);
                    // 扫描卡：扩展1 DMX，扩展3 VCS，S35为类型0（SendScanUpgrade的缺省），其余按扫描类型
                    case UpgradeType.Scan_DMX:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_IGI);
                    case UpgradeType.Scan_Vcs:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_Id);
                    case UpgradeType.Scan_S35:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.Scan_S35);
                    case UpgradeType.Scan_S51:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_IgeGrid);
                    case UpgradeType.Scan_S55:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_IGWGrid);
                    case UpgradeType.Scan_S53:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanIdGrid);
                    case UpgradeType.Scan_S38:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanImpGrid);
                    case UpgradeType.Scan_S58:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanImpMcu);
                    case UpgradeType.Scan_S58A:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanRelayMcu);
                    case UpgradeType.Scan_S58B:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanImpFpga);
                    case UpgradeType.Scan_S60:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ScanRelayFpga);
                    case UpgradeType.Scan_S65:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_ImpDpeMcu);
                    case UpgradeType.Scan_S30:
                        return SetUpgradeType(ControllerType.eController_Scan, UpgradeType.eUpgradeType_RelayDpeMcu);
                    // 微刷：按微刷类型（1.6与1.9同为类型2）
                    case UpgradeType.Micro_1Dot5:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_ImpGrid);
                    case UpgradeType.Micro_1Dot6:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_IdGrid);
                    case UpgradeType.Micro_1Dot7:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_ImpGridFPGA);
                    case UpgradeType.Micro_1Dot8:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_RelayGridFPGA);
                    case UpgradeType.Micro_1Dot9:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_IdcGrid);
                    case UpgradeType.Micro_2Dot2:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_IdcGridFPGA);
                    case UpgradeType.Micro_2Dot3:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_highVoltageGrid);
                    case UpgradeType.Micro_2Dot4:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_softBrakeGrid);
                    case UpgradeType.Micro_3A:
                        return SetUpgradeType(ControllerType.eController_Micro, UpgradeType.eUpgradeType_autorotationGrid);
                }
            }
            return false;
        }

        private bool SetUpgradeType(ControllerType c, UpgradeType u)
        {
            m_controllerType = c;
            m_upgradeType = u;
            return true;
        }
        #endregion

        #region 升级
        public ICommand UpgradeCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (!OnlineUpgradeModel.ImportTrue || m_bwUpgrade.IsBusy)
                        return;
                    MainInfomationModel main = m_vmMain.GetCurMain();
                    if (main == null || !CGlobalFunction.StringIsSerialName(main.SerialPortName) || !main.ConnectedNormal)
                    {
                        Messenger.Default.Send<object>(false, "Upgrade");
                        return;
                    }
                    OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue("Upgrading"));
                    m_bwUpgrade.RunWorkerAsync(main);
                });
            }
        }

        private void bwUpgrade_DoWork(object sender, DoWorkEventArgs e)
        {
            MainInfomationModel main = (MainInfomationModel)e.Argument;
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (!galdefen.OpenSerial(main.SerialPortName, main.MainType))
            {
                e.Result = false;
                return;
            }
            try
            {
                e.Result = new CUpgradeMethod().SendUpgradeData(galdefen, main.DistributorType, m_byHead, m_byUpgradeData,
                    m_controllerType, m_upgradeType, m_bwUpgrade);
            }
            finally
            {
                galdefen.CloseSerial();
            }
        }

        /// <summary>
        /// 进度：开始时带总步数，进行中带当前步数，结束时进度满
        /// </summary>
        private void bwUpgrade_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            WorkState state = (WorkState)e.UserState;
            if (state == WorkState.eWorkState_Begin)
            {
                OnlineUpgradeModel.MaxPro = e.ProgressPercentage;
                OnlineUpgradeModel.ProValue = 0;
                Messenger.Default.Send<object>(WorkState.StartWork, "Progress_Upgrade");
            }
            else if (state == WorkState.eWorkState_Running)
            {
                OnlineUpgradeModel.ProValue = e.ProgressPercentage;
            }
            else
            {
                OnlineUpgradeModel.ProValue = OnlineUpgradeModel.MaxPro;
                Messenger.Default.Send<object>(WorkState.EndWork, "Progress_Upgrade");
            }
        }

        private void bwUpgrade_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bRet = e.Error == null && (bool)e.Result;
            OnlineUpgradeModel.ListState.Add(MainViewModel.GetTextValue(bRet ? "UpgradeSuccess" : "UpgradeFail"));
            Messenger.Default.Send<object>(bRet, "Upgrade");
        }
        #endregion
    }
}

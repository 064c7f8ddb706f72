/*
 * Builds one CMicroAdvancedData object and hands it to both the setting and correction child view
 * models, so they read and change the same micro data. When the window loads, the config file is
 * loaded, or a default gamma is generated if loading fails, and the setting parameters are then
 * initialised from it. When the window closes, the settings are saved back to that same path.
 * Micro placements for the correction view are built by flattening the main view model's LED
 * connection data into CMicroPosition entries.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SoldeTia.LedConnect;
using SoldeTia.MicroAdvanced;
using ObnoVan.Commands;
using ObnoVan.MicroAdvanced.Table;

namespace ObnoVan.MicroAdvanced
{
    public class MicroAdvancedViewModel : ViewModelBase
    {
        private MicroSettingViewModel m_vmMicroSetting;

        public MicroSettingViewModel MicroSettingViewModel
        {
            get { return m_vmMicroSetting; }
            set
            {
                m_vmMicroSetting = value;
                OnPropertyChanged("MicroSettingViewModel");
            }
        }

        private MicroCorrectionViewModel m_vmMicroCorrection;

        public MicroCorrectionViewModel MicroCorrectionViewModel
        {
            get { return m_vmMicroCorrection; }
            set
            {
                m_vmMicroCorrection = value;
                OnPropertyChanged("MicroCorrectionViewModel");
            }
        }

        /// <summary>
        /// Micro数据
        /// </summary>
        private CMicroAdvancedData m_cAdvancedData;

        /// <summary>
        /// 主界面视图模型
        /// </summary>
        private MainViewModel m_vmMain;

        /// <summary>
        /// m_vmMain must be assigned before GetMicroPostion runs, because that method reads
        /// m_vmMain.ListMainInfo to fill in device indexes.
        /// </summary>
        public MicroAdvancedViewModel(MainViewModel vmMain)
        {
            this.m_vmMain = vmMain;
            this.m_cAdvancedData = new CMicroAdvancedData();
            this.m_vmMicroSetting = new MicroSettingViewModel(m_cAdvancedData, vmMain);
            this.m_vmMicroCorrection = new MicroCorrectionViewModel(m_cAdvancedData, vmMain, GetMicroPostion(vmMain.LedConnectData.ToArray()));
        }

        public bool LoadDefaultFile()
        {
            try
            {
                // This is the same path that ClosingCmd saves to, so settings saved when the
                // window closes are the ones loaded here next time.
                string defaultPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config" + "\\" + "config.ycfg";

                //载入默认设置
                if (m_cAdvancedData.LoadFile(defaultPath) == CMicroAdvancedData.LOADFILE.OK)
                {
                    //设置参数(文件载入成功)               
                    this.MicroSettingViewModel.FileName = "Config.ycfg";
                }
                else
                {
                    //缺省模式
                    m_cAdvancedData.GenDefaultGamma();
                }

                // This runs after either the file load or the default gamma, so the settings view
                // always initialises from data that has been filled one way or the other.
                this.MicroSettingViewModel.InitParameter();
                //载入对应的默认设置
                m_cAdvancedData.LoadFile(defaultPath);
                // Returns true even when the file could not be loaded, since the default gamma has
                // been used instead.
                return true;
            }
            catch
            {
                // Any exception during loading or initialisation ends up here as false, and
                // WindowLoadedCmd ignores that result.
                Console.WriteLine("LoadDefaultFile-->Exception!");
                return false;
            }
        }

        public ICommand WindowLoadedCmd
        {
            get
            {
                // Each read of this property creates a new command instance.
                return new DelegateCommand<object>((param) =>
                {
                    LoadDefaultFile();
                });
            }
        }

        public ICommand ClosingCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    string defaultPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config" + "\\" + "config.ycfg";

                    // Saving goes through the setting view model rather than through
                    // m_cAdvancedData directly.
                    m_vmMicroSetting.SaveFile(defaultPath);
                });
            }
        }

        /// <summary>
        /// 显示数据调试对话框
        /// </summary>
        public void MicroDebug()
        {
            //打开调试对话框
            Messenger.Default.Send<object>(new MicroDataTableViewModel(m_vmMain, this.m_cAdvancedData), "MicroAdvancedDebug");
        }


        /// <summary>
        /// Walks device, then main port, then distributor shape, then physical address, and adds
        /// one CMicroPosition per address. The start point is the shape location plus the address's
        /// view offset; for example, a shape at (100,50) with a view address of (16,8) gives a
        /// start of (116,58). An empty array gives an empty list.
        /// </summary>
        public List<CMicroPosition> GetMicroPostion(CLedConnectData[] LedConnectData)
        {
            List<CMicroPosition> listMicroPosition = new List<CMicroPosition>();
            // Device i is paired with m_vmMain.ListMainInfo[i], so that list must hold at least as
            // many entries as LedConnectData, in the same order.
            for (int i = 0; i < LedConnectData.Length; i++) //设备个数
            {
                //遍历主端口
                for (int j = 0; j < LedConnectData[i].MainPortData.Length; j++)
                {
                    //遍历分配板
                    for (int k = 0; k < LedConnectData[i].MainPortData[j].ListShapes.Count; k++)
                    {
                        // The loop is bounded by ListShapes.Count, so ListDisPortModel needs an
                        // entry for each shape at the same index.
                        CDistributorPortModel disPortModel = LedConnectData[i].MainPortData[j].ListDisPortModel[k];
                        for (int m = 0; m < disPortModel.DisPortOrder.PhyAddress.Length; m++)
                        {
                            CMicroPosition microPosition = new CMicroPosition();

                            //设备索引
                            microPosition.m_nDeviceIndex = m_vmMain.ListMainInfo[i].DeviceIndex;
                            //主端口索引
                            microPosition.m_nMainPort = j;
                            //分配板索引
                            microPosition.m_nDisIndex = disPortModel.DistributorIndex;
                            //分配板端口
                            microPosition.m_nDisPort = disPortModel.DistributorPort;
                            //物理地址
                            microPosition.m_nMicroIndex = disPortModel.DisPortOrder.PhyAddress[m];
                            //计算起始点位置
                            int x = LedConnectData[i].MainPortData[j].ListShapes[k].Location.X + disPortModel.DisPortOrder.ViewAddress[m].X;
                            // ViewAddress is indexed by the same m as PhyAddress, so the two
                            // arrays are treated as parallel.
                            int y = LedConnectData[i].MainPortData[j].ListShapes[k].Location.Y + disPortModel.DisPortOrder.ViewAddress[m].Y;
                            microPosition.m_ptStart = new System.Drawing.Point(x, y);
                            //载入尺寸
                            int nSizeX = disPortModel.SizeX;
                            int nSizeY = disPortModel.SizeY;
                            // Every micro on the same distributor port gets that port's SizeX and
                            // SizeY as its load size.
                            microPosition.m_szLoad = new System.Drawing.Size(nSizeX, nSizeY);
                            listMicroPosition.Add(microPosition);
                        }
                    }
                }
            }
            return listMicroPosition;
        }
    }
}

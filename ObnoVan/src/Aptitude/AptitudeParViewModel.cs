/*
 * Edits the single-group display parameters that the wizard keeps in a shared CMicroAdvancedData
 * object. The constructor copies the stored values into bindable properties through InitParamete.
 * During that copy InitEnd stays false, so the change commands ignore the UI events the copy
 * raises. Three combo lists depend on other settings: data groups on the data line type, scan
 * counts on the coding, and clock skew on the data group. Each time one of those settings changes,
 * the dependent list is rebuilt and the stored index is pulled back into range. CanNext writes the
 * properties back, checks sizes and counts, fills fixed defaults and derived tables, and, unless
 * offline, blocks until a background send to the device finishes, returning its result.
 */
namespace ObnoVan.Aptitude
{
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using SoldeTia.MicroAdvanced;
    using ObnoVan.Commands;
    using ObnoVan.MicroAdvanced;
    using ObnoVan.Utilities;
    using ObnoVan.WorkProgress;

    /// <summary>
    /// 微型单组参数设置ViewModel类
    /// </summary>
    public class AptitudeParViewModel : ViewModelBase
    {
        //设备选址参数
        private CMicroAdvancedData m_cMicroAdvanceData;
        //主界面VM
        private MainViewModel m_vmMain;
        //IC类型
        private int m_nChipTypeIndex;
        //IC通道
        private int m_nChannelValue;
        //带载宽
        private int m_nDotX;
        //带载高
        private int m_nDotY;
        //总数据组数
        private int m_nICNum;
        //Coding类型
        private int m_nCodingIndex;
        //数据输出类型
        private int m_nDataLineTypeIndex;
        //MIX集合对象
        private ObservableCollection<int> m_DataGroupItems;
        //MIX索引
        private int m_nDataGroupValue;
        //Scan集合对象
        private ObservableCollection<string> m_ScanNumItems;
        //Scan索引
        private int m_nScanNumIndex;
        //移位时钟经数
        private int m_nClockExtend;
        //移位时钟偏移集合群对象
        private ObservableCollection<int> m_ClockSkewItems;
        //移位时钟偏移索引
        private int m_nClockSkewIndex;
        //扫描方式索引
        private int m_nScanModeIndex;
        //扫描方向索引
        private int m_nScanDirectionIndex;
        //是否显示扫描方向
        private bool m_bShowScanDirection;
        //是否极性翻转
        private bool m_isReverse;
        //是否初始化完成
        private bool m_bInitEnd;
        //是否离线调试
        private bool m_isOffline;
        //发送数据线程
        private BackgroundWorker m_bwSendDefault;
        //发送结束信号
        private System.Threading.ManualResetEvent m_evSendEnd = new System.Threading.ManualResetEvent(true);

        /// <summary>
        /// IC类型
        /// </summary>
        public int ChipTypeIndex
        {
            get
            {
                return m_nChipTypeIndex;
            }
            set
            {
                m_nChipTypeIndex = value;
                this.OnPropertyChanged("ChipTypeIndex");
            }
        }

        /// <summary>
        /// IC通道
        /// </summary>
        public int ChannelValue
        {
            get
            {
                return m_nChannelValue;
            }
            set
            {
                m_nChannelValue = value;
                this.OnPropertyChanged("ChannelValue");
            }
        }

        /// <summary>
        /// 带载宽
        /// </summary>
        public int DotX
        {
            get
            {
                return m_nDotX;
            }
            set
            {
                m_nDotX = value;
                this.OnPropertyChanged("DotX");
            }
        }

        /// <summary>
        /// 带载高
        /// </summary>
        public int DotY
        {
            get
            {
                return m_nDotY;
            }
            set
            {
                m_nDotY = value;
                this.OnPropertyChanged("DotY");
            }
        }

        /// <summary>
        /// 总数据组数
        /// </summary>
        public int ICNum
        {
            get
            {
                return m_nICNum;
            }
            set
            {
                m_nICNum = value;
                this.OnPropertyChanged("ICNum");
            }
        }

        /// <summary>
        /// Coding类型
        /// </summary>
        public int CodingIndex
        {
            get
            {
                return m_nCodingIndex;
            }
            set
            {
                m_nCodingIndex = value;
                this.OnPropertyChanged("CodingIndex");
            }
        }

        /// <summary>
        /// 数据输出类型
        /// </summary>
        public int DataLineTypeIndex
        {
            get
            {
                return m_nDataLineTypeIndex;
            }
            set
            {
                m_nDataLineTypeIndex = value;
                this.OnPropertyChanged("DataLineTypeIndex");
            }
        }

        /// <summary>
        /// MIX集合对象
        /// </summary>
        public ObservableCollection<int> DataGroupItems
        {
            get
            {
                return m_DataGroupItems;
            }
            set
            {
                m_DataGroupItems = value;
                this.OnPropertyChanged("DataGroupItems");
            }
        }

        /// <summary>
        /// MIX索引
        /// </summary>
        public int DataGroupValue
        {
            get
            {
                return m_nDataGroupValue;
            }
            set
            {
                m_nDataGroupValue = value;
                this.OnPropertyChanged("DataGroupValue");
            }
        }

        /// <summary>
        /// Scan集合对象
        /// </summary>
        public ObservableCollection<string> ScanNumItems
        {
            get
            {
                return m_ScanNumItems;
            }
            set
            {
                m_ScanNumItems = value;
                this.OnPropertyChanged("ScanNumItems");
            }
        }

        /// <summary>
        /// Scan索引
        /// </summary>
        public int ScanNumIndex
        {
            get
            {
                return m_nScanNumIndex;
            }
            set
            {
                m_nScanNumIndex = value;
                this.OnPropertyChanged("ScanNumIndex");
            }
        }

        /// <summary>
        /// 移位时钟经数
        /// </summary>
        public int ClockExtend
        {
            get
            {
                return m_nClockExtend;
            }
            set
            {
                m_nClockExtend = value;
                this.OnPropertyChanged("ClockExtend");
            }
        }

        /// <summary>
        /// 移位时钟偏移集合群对象
        /// </summary>
        public ObservableCollection<int> ClockSkewItems
        {
            get
            {
                return m_ClockSkewItems;
            }
            set
            {
                m_ClockSkewItems = value;
                this.OnPropertyChanged("ClockSkewItems");
            }
        }

        /// <summary>
        /// 移位时钟偏移索引
        /// </summary>
        public int ClockSkewIndex
        {
            get
            {
                return m_nClockSkewIndex;
            }
            set
            {
                m_nClockSkewIndex = value;
                this.OnPropertyChanged("ClockSkewIndex");
            }
        }

        /// <summary>
        /// 扫描方式索引
        /// </summary>
        public int ScanModeIndex
        {
            get
            {
                return m_nScanModeIndex;
            }
            set
            {
                m_nScanModeIndex = value;
                this.OnPropertyChanged("ScanModeIndex");
            }
        }

        /// <summary>
        /// 扫描方向索引
        /// </summary>
        public int ScanDirectionIndex
        {
            get
            {
                return m_nScanDirectionIndex;
            }
            set
            {
                m_nScanDirectionIndex = value;
                this.OnPropertyChanged("ScanDirectionIndex");
            }
        }

        /// <summary>
        /// 是否显示扫描方向
        /// </summary>
        public bool ShowScanDirection
        {
            get
            {
                return m_bShowScanDirection;
            }
            set
            {
                m_bShowScanDirection = value;
                this.OnPropertyChanged("ShowScanDirection");
            }
        }

        /// <summary>
        /// 是否极性翻转
        /// </summary>
        public bool IsReverse
        {
            get
            {
                return m_isReverse;
            }
            set
            {
                m_isReverse = value;
                this.OnPropertyChanged("IsReverse");
            }
        }

        /// <summary>
        /// 是否初始化完成
        /// </summary>
        public bool InitEnd
        {
            get
            {
                return m_bInitEnd;
            }
            set
            {
                // The command handlers below read this flag and do nothing while it is false.
                m_bInitEnd = value;
                this.OnPropertyChanged("InitEnd");
            }
        }

        /// <summary>
        /// 是否离线调试
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return m_isOffline;
            }
            set
            {
                m_isOffline = value;
                this.OnPropertyChanged("IsOffline");
            }
        }

        /// <summary>
        /// 是否发送成功
        /// </summary>
        private bool m_bSendResult { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">设备选址参数</param>
        /// <param name="main">主界面VM</param>
        public AptitudeParViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvanceData = data;
            m_vmMain = main;
            // Loads the properties before the worker exists. The bool it returns is not checked
            // here.
            InitParamete(data);
            m_bwSendDefault = new BackgroundWorker();
            // The event is set in a finally block, so CanNext's WaitOne is released even if the
            // send throws.
            m_bwSendDefault.DoWork += (s, e) => { try { bwSendDefault_DoWork(s, e); } finally { m_evSendEnd.Set(); } };
        }

        /// <summary>
        /// 从数据区初始化参数
        /// </summary>
        /// <param name="data">设备选址参数</param>
        private bool InitParamete(CMicroAdvancedData data)
        {
            // Cleared first so that bound combos firing change commands during the load are
            // ignored.
            this.InitEnd = false;
            try
            {
                IsReverse = data.m_nIsReverse;
                ChipTypeIndex = data.m_nChipType;
                ChannelValue = data.m_nChipChannel;
                DotX = data.m_nDotX;
                DotY = data.m_nDotY;
                CodingIndex = data.m_nScanNumExtend;
                ScanModeIndex = data.m_nScanDotType;
                ScanDirectionIndex = data.m_nScanDirection;
                ICNum = data.m_nICNum;
                DataLineTypeIndex = data.m_nDataLineType;
                //设置好了数据线输出形式要先刷新数据线参数
                RefreshDataGroupCombo();
                // Data line type 3 limits the group count to 1..8, and every other type allows
                // 1..24. Out-of-range values become 1, and the shared data is changed too, not
                // just the property.
                if (data.m_nDataLineType != 3)//MIX24和MIX8赋值不同
                {
                    if (data.m_nDataGroup < 1 || data.m_nDataGroup > 24)
                    {
                        data.m_nDataGroup = 1;
                    }
                }
                if (data.m_nDataLineType == 3)//MIX24和MIX8赋值不同
                {
                    if (data.m_nDataGroup < 1 || data.m_nDataGroup > 8)
                    {
                        data.m_nDataGroup = 1;
                    }
                }
                // Set after RefreshDataGroupCombo, so the value is among the list items just
                // built.
                this.DataGroupValue = data.m_nDataGroup;
                //设置好了CODING后要刷新描点数参数
                RefreshScanNumCombo();
                // Guards against an index past the rebuilt list. For example, coding 0 gives four
                // items, so a stored 5 becomes 0 (static).
                if (data.m_nScanNumMultiplier >= ScanNumItems.Count)
                {
                    data.m_nScanNumMultiplier = 0;
                }
                ScanNumIndex = data.m_nScanNumMultiplier;
                //设置好了数据组后要刷新移位时钟偏移参数(第三次修改2次延伸不做移位时钟经数选择)
                if (data.m_nClockExtend < 4)
                {
                    // Values below 4 are kept, and anything 4 or above is loaded as 0.
                    ClockExtend = data.m_nClockExtend;
                }
                else
                {
                    ClockExtend = 0;
                }
                // The skew choices include the current group count, so the list is rebuilt only
                // after m_nDataGroup has been clamped.
                RefreshClockOffestCombo();
                // The list always has two items, so an index of 2 or more is reset to 0.
                if (data.m_nClockSkew >= this.ClockSkewItems.Count)
                {
                    data.m_nClockSkew = 0;
                }
                ClockSkewIndex = data.m_nClockSkew;
                // The direction control is shown only for a nonzero scan mode. ScanModeChangeCmd
                // later also hides it when ScanNumIndex is 0.
                if (ScanModeIndex == 0)
                {
                    this.ShowScanDirection = false;
                }
                else
                {
                    this.ShowScanDirection = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Properties set before the exception keep their values, and the rest keep their
                // defaults.
                Console.WriteLine("InitParamete-->Exception:" + ex.Message);
                return false;
            }
            finally
            {
                // Runs even after an exception, so the change commands start working either way.
                this.InitEnd = true;
            }
        }

        /// <summary>
        /// 刷新数据组数下拉列表
        /// </summary>
        public void RefreshDataGroupCombo()
        {
            List<int> listGroup = new List<int>();
            // The list holds the group counts themselves, not indexes, so DataGroupValue is bound
            // to the chosen count.
            if (m_cMicroAdvanceData.m_nDataLineType == 3)//MIX8
            {
                for (int i = 1; i <= 8; i++)
                {
                    listGroup.Add(i);
                }
            }
            else
            {
                for (int i = 1; i <= 24; i++)
                {
                    listGroup.Add(i);
                }
            }
            this.DataGroupItems = new ObservableCollection<int>(listGroup);
        }

        /// <summary>
        /// 刷新描点数下拉列表
        /// </summary>
        public void RefreshScanNumCombo()
        {
            string strScan = "扫";
            // The localized text replaces the Chinese defaults on the previous lines.
            strScan = MainViewModel.GetTextValue("Scan");
            string strStatic = "静态";
            strStatic = MainViewModel.GetTextValue("Static");
            List<string> listScanNum = new List<string>();
            // Index 0 is always the static entry, and index k above 0 means k+1 scans. Coding 0
            // gives four entries (static, 2, 3, 4), and any other coding gives eight (static, 2 to
            // 8).
            listScanNum.Add(strStatic);
            if (m_cMicroAdvanceData.m_nScanNumExtend == 0)
            {
                for (int i = 2; i <= 4; i++)
                {
                    listScanNum.Add(i.ToString() + strScan);
                }
            }
            else
            {
                for (int i = 2; i <= 8; i++)
                {
                    listScanNum.Add(i.ToString() + strScan);
                }
            }
            this.ScanNumItems = new ObservableCollection<string>(listScanNum);
        }

        /// <summary>
        /// 刷新移位时钟偏移下拉列表
        /// </summary>
        private void RefreshClockOffestCombo()
        {
            List<int> listItem = new List<int>();
            // Two choices: 1 or the current group count. For example, 6 groups gives [1, 6], and
            // m_nClockSkew stores the chosen index, 0 or 1.
            listItem.Add(1);
            listItem.Add(m_cMicroAdvanceData.m_nDataGroup);
            this.ClockSkewItems = new ObservableCollection<int>(listItem);
        }

        /// <summary>
        /// 从界面上获取IC类型
        /// </summary>
        /// <param name="type">IC类型索引</param>
        /// <returns>IC类型</returns>
        private byte getICType(int type)
        {
            byte result = 0;
            // Index 0 maps to 0, 1 and 2 both map to 1, 3 maps to 2, and any other index falls
            // through to 0.
            switch (type)
            {
                case 0:
                    result = 0;
                    break;
                case 1:
                case 2:
                    result = 1;
                    break;
                case 3:
                    result = 2;
                    break;
            }
            return result;
        }

        /// <summary>
        /// 设备选址下一步检查
        /// </summary>
        /// <returns>检查结果</returns>
        public bool CanNext()
        {
            // The values are written into the shared data before any check, so they stay stored
            // even when a check below fails.
            m_cMicroAdvanceData.m_nIsReverse = IsReverse;
            m_cMicroAdvanceData.m_nChipType = ChipTypeIndex;
            m_cMicroAdvanceData.m_nICStyle = getICType(m_cMicroAdvanceData.m_nChipType);
            // Only chip type 3 turns on both the Aen and Ben config flags.
            if (m_cMicroAdvanceData.m_nChipType == 3)
            {
                m_cMicroAdvanceData.m_bConfigAen = true;
                m_cMicroAdvanceData.m_bConfigBen = true;
            }
            else
            {
                m_cMicroAdvanceData.m_bConfigAen = false;
                m_cMicroAdvanceData.m_bConfigBen = false;
            }

            m_cMicroAdvanceData.m_nChipChannel = this.ChannelValue;
            m_cMicroAdvanceData.m_nDotX = this.DotX;
            m_cMicroAdvanceData.m_nDotY = this.DotY;
            // The group size may not exceed m_nLoadX by m_nLoadY. The Chinese literal is replaced
            // by the localized SizeError text before it is sent as ErrorTip.
            if (m_cMicroAdvanceData.m_nDotX > m_cMicroAdvanceData.m_nLoadX ||
                m_cMicroAdvanceData.m_nDotY > m_cMicroAdvanceData.m_nLoadY)
            {
                string strContent = "单组带载宽高不得大于截取模式的宽高!";
                strContent = MainViewModel.GetTextValue("SizeError");
                Messenger.Default.Send<object>(strContent, "ErrorTip");
                return false;
            }
            m_cMicroAdvanceData.m_nScanNumExtend = CodingIndex;
            m_cMicroAdvanceData.m_nScanNumMultiplier = this.ScanNumIndex;
            m_cMicroAdvanceData.m_nScanDotType = this.ScanModeIndex;
            m_cMicroAdvanceData.m_nScanDirection = this.ScanDirectionIndex;
            m_cMicroAdvanceData.m_nICNum = this.ICNum;
            m_cMicroAdvanceData.m_nClockExtend = ClockExtend;
            m_cMicroAdvanceData.m_nClockSkew = ClockSkewIndex;
            // The enable flag simply follows whether ClockExtend is nonzero.
            if (m_cMicroAdvanceData.m_nClockExtend == 0)
            {
                m_cMicroAdvanceData.m_bClockExtendEn = false;
            }
            else
            {
                m_cMicroAdvanceData.m_bClockExtendEn = true;
            }
            // Dot budget: groups × width × height × scan factor, where the factor is ScanNumIndex
            // + 1. For example, 4 × 16 × 8 × 4 (index 3, four scans) = 2048, which must not exceed
            // m_TotalDot.
            if (m_cMicroAdvanceData.m_nDataGroup * m_cMicroAdvanceData.m_nDotX * m_cMicroAdvanceData.m_nDotY *
                (m_cMicroAdvanceData.m_nScanNumMultiplier + 1) > m_cMicroAdvanceData.m_TotalDot)
            {
                string strContent = "总点数不能超过12288!";
                strContent = MainViewModel.GetTextValue("DotCountError");
                Messenger.Default.Send<object>(strContent, "ErrorTip");
                return false;
            }
            // The chip product may not exceed 2048. For example, 32 ICs × 16 channels ×
            // (ClockExtend 1 + 1) = 1024 passes.
            if (m_cMicroAdvanceData.m_nICNum * m_cMicroAdvanceData.m_nChipChannel *
                (m_cMicroAdvanceData.m_nClockExtend + 1) > 2048)
            {
                string strContent = "总芯片数超过带载!";
                strContent = MainViewModel.GetTextValue("ICOver");
                Messenger.Default.Send<object>(strContent, "ErrorTip");
                return false;
            }
            // A scan-number index above 0 (a scanning screen) is rejected while scan dot type is
            // 0.
            if (m_cMicroAdvanceData.m_nScanNumMultiplier > 0 && m_cMicroAdvanceData.m_nScanDotType == 0)
            {
                string strContent = "扫描屏不支持全局描点!";
                strContent = MainViewModel.GetTextValue("NoSupportGlobal");
                Messenger.Default.Send<object>(strContent, "ErrorTip");
                return false;
            }
            // These fields are overwritten with fixed values on every successful pass, whatever
            // they held before.
            m_cMicroAdvanceData.m_nGrayLevel = 16384;
            m_cMicroAdvanceData.m_nImageDisplay = 0;
            m_cMicroAdvanceData.m_nClock = 10;
            m_cMicroAdvanceData.m_bMaualTable = false;
            m_cMicroAdvanceData.m_nRgbOrder = 0;
            m_cMicroAdvanceData.m_nInlinePeriod = 5;
            // A new buffer of two bytes per dot of m_TotalDot replaces any earlier scan-dot data.
            m_cMicroAdvanceData.m_byScanDotData = new byte[m_cMicroAdvanceData.m_TotalDot * 2];
            if (m_cMicroAdvanceData.m_nScanDotType == 1)//扫描屏
            {
                if (m_cMicroAdvanceData.m_nDataLineType == 1 || m_cMicroAdvanceData.m_nDataLineType == 2)//输出占位点
                {
                    // Integer division: ICNum 8 × 16 channels = 128, 128 / 3 = 42, minus DotX 40
                    // gives 2 empty dots.
                    m_cMicroAdvanceData.m_nEmptyDotX = (m_cMicroAdvanceData.m_nICNum * m_cMicroAdvanceData.m_nChipChannel / 3) - m_cMicroAdvanceData.m_nDotX;
                }
                else
                {
                    m_cMicroAdvanceData.m_nEmptyDotX = 0;
                }
            }
            else//单双色静态屏
            {
                m_cMicroAdvanceData.m_nEmptyDotX = 0;
            }
            m_cMicroAdvanceData.InitPinNc();
            // Chip type 1 reads its coefficients from a file under the application base's Config
            // folder, and every other type computes them.
            if (m_cMicroAdvanceData.m_nChipType == 1)
            {
                string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config\\MY9868\\MY9868_16_14bit.coe";
                m_cMicroAdvanceData.InitMy9868ConfigCoefficient(strPath);
            }
            else
            {
                m_cMicroAdvanceData.CalConfigCoefficient();
            }
            // The gamma table is generated after the pin and coefficient setup, as the last step
            // before the optional send.
            m_cMicroAdvanceData.GenDefaultGamma();

            // Offline debugging stops here with true: the data is fully prepared, but nothing is
            // sent.
            if (m_isOffline)//离线调试
            {
                return true;
            }

            //显示waitingbox
            if (m_bwSendDefault.IsBusy)
            {
                // A send still in progress makes this attempt fail rather than start a second one.
                return false;
            }
            this.m_bSendResult = false;
            // The result is cleared and the event reset before the worker starts, so WaitOne waits
            // for this run and a failed run can't report an older success.
            m_evSendEnd.Reset();
            this.m_bwSendDefault.RunWorkerAsync();
            List<string> listProgressBoxContent = new List<string>();
            listProgressBoxContent.Add(MainViewModel.GetTextValue("SendingData"));
            listProgressBoxContent.Add(MainViewModel.GetTextValue("SendSuccess"));
            listProgressBoxContent.Add(MainViewModel.GetTextValue("SendFail"));
            // The waiting box receives the worker and three texts for sending, success and
            // failure, and is handed to the view under the SendParProgress token.
            CircularWaitingBoxViewModel vmCircle = new CircularWaitingBoxViewModel(m_bwSendDefault, listProgressBoxContent, false);
            Messenger.Default.Send<object>(vmCircle, "SendParProgress");
            // Blocks the calling thread until the DoWork wrapper sets the event. The result is
            // then read from m_bSendResult, which the worker writes before the event is set.
            m_evSendEnd.WaitOne();//等待发送结束再取结果
            return this.m_bSendResult;
        }

        /// <summary>
        /// 发送默认数据线程函数
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">参数</param>
        private void bwSendDefault_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no main device, a non-serial port name or a device not marked as connected, the
            // worker returns false without touching any port, and m_bSendResult stays false.
            if (m_vmMain.ListMainInfo.Count == 0 ||
                !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) ||
                !m_vmMain.GetCurMain().ConnectedNormal)
            {
                e.Result = false;
                return;
            }

            CMethodMicroAdvanced cMethod = new CMethodMicroAdvanced();
            bool bRes = true;
            //生成数据
            byte[] byRegData = m_cMicroAdvanceData.GenRegDataForSend(false);
            CGaldefenSystem objSystem = new CGaldefenSystem();
            if (!objSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                e.Result = false;
                return;
            }

            // The && chain short-circuits, so after the first failure the later sends are skipped.
            // The order is registers, gamma, gray, PWM, start scan dot, then the NC pin table.
            bRes = bRes && cMethod.SendDebugReg(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, byRegData);
            bRes = bRes && cMethod.SendDebugGamma(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.GetGammaTableForSend(), false);
            bRes = bRes && cMethod.SendDebugGray(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.GetGrayTableForSend());
            bRes = bRes && cMethod.SendDebugPwm(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.GetPwmTableForSend());
            bRes = bRes && cMethod.SendStartScanDot(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData);
            bRes = bRes && cMethod.SendNCPinTable(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.GetNcTableFortSend());
            // The port is closed whether or not the sends succeeded.
            objSystem.CloseSerial();
            // Written inside DoWork, before the wrapper's finally sets the event, so CanNext sees
            // this value after WaitOne returns.
            this.m_bSendResult = bRes;
            e.Result = bRes;
        }

        /// <summary>
        /// DataGroupChangeCmd命令
        /// </summary>
        public ICommand DataGroupChangeCmd
        {
            get {
                return new DelegateCommand<object>((param) =>
                {
                    // Ignored during the load. Afterwards the chosen count goes straight into the
                    // shared data, and the skew choices are rebuilt to [1, new count].
                    if (this.InitEnd)//初始化或者初始化异常成功之前修改为0
                    {
                        this.m_cMicroAdvanceData.m_nDataGroup = this.DataGroupValue;
                        RefreshClockOffestCombo();
                    }
                });
            }
        }

        /// <summary>
        /// DataLineTypeChangeCmd命令
        /// </summary>
        public ICommand DataLineTypeChangeCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (this.InitEnd)//防止界面初始化时赋值导致崩溃
                    {
                        // Switching types rebuilds the group list and clamps the stored count. For
                        // example, moving to type 3 with 12 groups resets the count to 1, because
                        // 12 is outside 1..8.
                        m_cMicroAdvanceData.m_nDataLineType = DataLineTypeIndex;
                        RefreshDataGroupCombo();
                        if (m_cMicroAdvanceData.m_nDataLineType != 3)//MIX24和MIX8赋值不同
                        {
                            if (m_cMicroAdvanceData.m_nDataGroup < 1 || m_cMicroAdvanceData.m_nDataGroup > 24)
                            {
                                m_cMicroAdvanceData.m_nDataGroup = 1;
                            }
                        }
                        if (m_cMicroAdvanceData.m_nDataLineType == 3)//MIX24和MIX8赋值不同
                        {
                            if (m_cMicroAdvanceData.m_nDataGroup < 1 || m_cMicroAdvanceData.m_nDataGroup > 8)
                            {
                                m_cMicroAdvanceData.m_nDataGroup = 1;
                            }
                        }
                        this.DataGroupValue = m_cMicroAdvanceData.m_nDataGroup;//赋值才能重写刷新数据组界面
                    }
                });
            }
        }

        /// <summary>
        /// CodingChangeCmd命令
        /// </summary>
        public ICommand CodingChangeCmd
        {
            get { return new DelegateCommand<object>((param) =>
            {
                if (this.InitEnd)//防止界面初始化时赋值导致崩溃
                {
                    // A new coding rebuilds the scan list. For example, switching to coding 0
                    // while index 6 (seven scans) is stored leaves four items, so the index drops
                    // to 0.
                    m_cMicroAdvanceData.m_nScanNumExtend = CodingIndex;
                    RefreshScanNumCombo();
                    //赋值防止描点数的秒务越界
                    if (m_cMicroAdvanceData.m_nScanNumMultiplier >= this.ScanNumItems.Count)
                    {
                        m_cMicroAdvanceData.m_nScanNumMultiplier = 0;
                    }
                    ScanNumIndex = m_cMicroAdvanceData.m_nScanNumMultiplier;
                }
            });}
        }

        /// <summary>
        /// ScanModeChangeCmd命令
        /// </summary>
        public ICommand ScanModeChangeCmd
        {
            get { return new DelegateCommand<object>((param) =>
            {
                if (this.InitEnd)//防止界面初始化时赋值导致崩溃
                {
                    // The direction control is hidden when the scan mode is 0 or the scan count is
                    // static (index 0).
                    if (this.ScanModeIndex == 0
                        || this.ScanNumIndex == 0)//静态屏时扫描方向无效
                    {
                        this.ShowScanDirection = false;
                    }
                    else
                    {
                        this.ShowScanDirection = true;
                    }
                }
            });}
        }

        /// <summary>
        /// ScanDirectionChangeCmd命令
        /// </summary>
        public ICommand ScanDirectionChangeCmd
        {
            get { return new DelegateCommand<object>((param) =>
            {
                if (this.InitEnd)//防止界面初始化时赋值导致崩溃

                {
                    // Directions 2 and 3 are refused with the localized NoSupport text, and the
                    // selection is set back to 0.
                    if (this.ScanDirectionIndex == 2 ||
                        this.ScanDirectionIndex == 3)//底部扫描暂不支持
                    {
                        string strContent = "暂不支持!";
                        strContent = MainViewModel.GetTextValue("NoSupport");
                        Messenger.Default.Send<object>(strContent, "ErrorTip");
                        this.ScanDirectionIndex = 0;
                    }
                }
            });}
        }
    }
}

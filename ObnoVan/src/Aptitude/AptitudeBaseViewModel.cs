/*
 * Drives the setup wizard. It owns one working copy of CMicroAdvancedData and gives that same
 * instance to a child view model for each step, so every step edits shared state. The Last, Next
 * and Finish commands move CurStep through the steps, skipping some according to the scan type and
 * the clock-extension flag. Each move first validates the current step with its view model's
 * CanNext. StepChanged then starts or stops the preview animations and re-initialises the step
 * entered, and finally the new step number is broadcast through the MVVM Light messenger. Leaving
 * step 5 computes ScanDotArray from the collected points.
 */
using SoldeTia;
using ObnoVan;
using SoldeTia.MicroAdvanced;
using System.Windows.Input;
using ObnoVan.Commands;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.Aptitude
{
    public class AptitudeBaseViewModel : ViewModelBase
    {
        #region 成员

        CMicroAdvancedData m_cMicroAdvanceData = null;
        AptitudeParViewModel m_vmAptitudePar = null; // 基础参数
        AptitudeOeViewModel m_vmAptitudeOe = null; // OE状态
        AptitudeScanSingleViewModel m_vmAptitudeScanSingle = null; // 单点扫描
        AptitudeScanGlobalViewModel m_vmAptitudeScanGlobal = null; // 全局扫描
        AptitudeGroupViewModel m_vmAptitudeGroup = null; // 分组
        AptitudeClockViewModel m_vmAptitudeClock = null; // 时钟
        AptitudeRGBViewModel m_vmAptitudeRGB = null; // RGB状态
        AptitudeAssistViewModel m_vmAptitudeAssist = null; // 辅助
        bool m_isFinish = false;
        /// <summary>
        /// Values run from 0 to 6: 4 is clock extension, 5 is RGB order and 6 means the scan data
        /// has been computed.
        /// </summary>
        int m_nCurStep = 0; // 0:基础参数 1:OE状态 2:单点/全局 3：分组
        /// <summary>
        /// Stays null until NextStep leaves step 5.
        /// </summary>
        int[] m_nScanDotArray = null; // 计算完后的随机数组

        #endregion

        #region 属性

        /// <summary>
        /// 功能参数
        /// </summary>
        public CMicroAdvancedData MicroAdvancedData
        {
            set
            {
                m_cMicroAdvanceData = value;
                OnPropertyChanged("MicroAdvancedData");
            }
            get
            {
                return m_cMicroAdvanceData;
            }
        }

        /// <summary>
        /// 基础参数设置ViewMode
        /// </summary>
        public AptitudeParViewModel AptitudeParViewModel
        {
            set
            {
                m_vmAptitudePar = value;
                OnPropertyChanged("AptitudeParViewModel");
            }
            get
            {
                return m_vmAptitudePar;
            }
        }

        /// <summary>
        /// OE状态设置ViewMode
        /// </summary>
        public AptitudeOeViewModel AptitudeOeViewModel
        {
            set
            {
                m_vmAptitudeOe = value;
                OnPropertyChanged("AptitudeOeViewModel");
            }
            get
            {
                return m_vmAptitudeOe;
            }
        }

        /// <summary>
        /// 单点点亮设置ViewModel
        /// </summary>
        public AptitudeScanSingleViewModel AptitudeScanSingleViewModel
        {
            set
            {
                m_vmAptitudeScanSingle = value;
                OnPropertyChanged("AptitudeScanSingleViewModel");
            }
            get
            {
                return m_vmAptitudeScanSingle;
            }
        }

        /// <summary>
        /// 全局扫描设置ViewModel
        /// </summary>
        public AptitudeScanGlobalViewModel AptitudeScanGlobalViewModel
        {
            set
            {
                m_vmAptitudeScanGlobal = value;
                OnPropertyChanged("AptitudeScanGlobalViewModel");
            }
            get
            {
                return m_vmAptitudeScanGlobal;
            }
        }

        /// <summary>
        /// 分组设置ViewModel
        /// </summary>
        public AptitudeGroupViewModel AptitudeGroupViewModel
        {
            set
            {
                m_vmAptitudeGroup = value;
                OnPropertyChanged("AptitudeGroupViewModel");
            }
            get
            {
                return m_vmAptitudeGroup;
            }
        }

        /// <summary>
        /// 时钟设置ViewModel
        /// </summary>
        public AptitudeClockViewModel AptitudeClockViewModel
        {
            set
            {
                m_vmAptitudeClock = value;
                OnPropertyChanged("AptitudeClockViewModel");
            }
            get
            {
                return m_vmAptitudeClock;
            }
        }

        /// <summary>
        /// RGB状态切换ViewModel
        /// </summary>
        public AptitudeRGBViewModel AptitudeRGBViewModel
        {
            set
            {
                m_vmAptitudeRGB = value;
                OnPropertyChanged("AptitudeRGBViewModel");
            }
            get
            {
                return m_vmAptitudeRGB;
            }
        }

        /// <summary>
        /// 辅助界面ViewModel
        /// </summary>
        public AptitudeAssistViewModel AptitudeAssistViewModel
        {
            set
            {
                m_vmAptitudeAssist = value;
                OnPropertyChanged("AptitudeAssistViewModel");
            }
            get
            {
                return m_vmAptitudeAssist;
            }
        }

        /// <summary>
        /// 设置完成
        /// </summary>
        public bool IsFinish
        {
            set
            {
                m_isFinish = value;
                OnPropertyChanged("IsFinish");
            }
            get
            {
                return m_isFinish;
            }
        }

        /// <summary>
        /// 当前设置流程的步骤
        /// </summary>
        public int CurStep
        {
            set
            {
                m_nCurStep = value;
                OnPropertyChanged("CurStep");
            }
            get
            {
                return m_nCurStep;
            }
        }

        /// <summary>
        /// //计算后的扫描数据
        /// </summary>
        public int[] ScanDotArray
        {
            set
            {
                m_nScanDotArray = value;
                OnPropertyChanged("ScanDotArray");
            }
            get
            {
                return m_nScanDotArray;
            }
        }

        #endregion

        #region 构造函数

        public AptitudeBaseViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            // The wizard works on a fresh object filled by CopyAptitude from the caller's data.
            // Every child view model below receives this same instance, so edits made on one step
            // are visible to the others, and the caller's object is not the one they edit.
            m_cMicroAdvanceData = new CMicroAdvancedData();
            m_cMicroAdvanceData.CopyAptitude(data);
            m_vmAptitudePar = new AptitudeParViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeOe = new AptitudeOeViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeScanSingle = new AptitudeScanSingleViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeScanGlobal = new AptitudeScanGlobalViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeGroup = new AptitudeGroupViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeClock = new AptitudeClockViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeRGB = new AptitudeRGBViewModel(m_cMicroAdvanceData, main);
            m_vmAptitudeAssist = new AptitudeAssistViewModel(m_cMicroAdvanceData);

            m_nCurStep = 0;
        }

        #endregion

        #region 通信

        /// <summary>
        /// Each read of this property builds a new command object, and that command always reports
        /// that it can execute.
        /// </summary>
        public ICommand LastStepCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (LastStep() == false)
                        return;

                    // The side effects for the step just entered run before the step number is
                    // broadcast, so the entered step's data is already reset when listeners switch
                    // pages.
                    StepChanged(m_nCurStep);

                    // 发送切换流程命令
                    Messenger.Default.Send<object>(m_nCurStep, "AptitudeStep");
                });
            }
        }

        public ICommand NextStepCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // When CanNext rejects, CurStep is unchanged and no message is sent.
                    if (NextStep() == false)
                        return;

                    StepChanged(m_nCurStep);

                    // 发送切换流程命令
                    Messenger.Default.Send<object>(m_nCurStep, "AptitudeStep");
                });
            }
        }

        public ICommand FinishCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // From step 5 this performs the final move to 6 and computes the scan data. At
                    // step 6 NextStep changes nothing and still returns true, so pressing Finish
                    // again resends the finished message.
                    if (NextStep() == false) // 最后一个步骤
                        return;

                    StepChanged(m_nCurStep);

                    // 发送流程设置完成的命令
                    Messenger.Default.Send<object>(null, "AptitudeFinished");
                    // This is set after the synchronous Send, so receivers of "AptitudeFinished"
                    // still read IsFinish as false.
                    IsFinish = true;

                });
            }
        }

        public ICommand LoadedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Publishes the assist view model and this wizard so that listeners can attach
                    // to them once the view has loaded.
                    Messenger.Default.Send<object>(m_vmAptitudeAssist, "AptitudeAssist");
                    Messenger.Default.Send<object>(this, "InterfaceLoaded");
                });
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Validates the current step and writes the backing field directly, so no CurStep change
        /// notification is raised; the commands broadcast the new step instead. Returns false only
        /// when the current step's CanNext rejects, and true otherwise, including at step 6 where
        /// nothing changes.
        /// </summary>
        private bool NextStep()
        {
            // 处理点自动跳过选项
            if (m_nCurStep == 0)
            {
                if (!m_vmAptitudePar.CanNext())
                    return false;
                else
                    m_nCurStep = 1;
            }
            else if (m_nCurStep == 1)
            {
                if (!m_vmAptitudeOe.CanNext())
                    return false;
                else
                    m_nCurStep = 2;
            }
            else if (m_nCurStep == 2)
            {
                // Type 1 means single-point scanning, which continues to grouping; any other value
                // uses global points and skips grouping.
                if (m_cMicroAdvanceData.m_nScanDotType == 1)
                {
                    if (!m_vmAptitudeScanSingle.CanNext())
                        return false;
                    else
                        m_nCurStep = 3;
                }
                else
                {
                    if(!m_vmAptitudeScanGlobal.CanNext())
                        return false;
                    else
                    {
                        // Example: global scanning with clock extension off goes straight from 2
                        // to 5, skipping both grouping and clock.
                        if (m_cMicroAdvanceData.m_bClockExtendEn)
                            m_nCurStep = 4;
                        else
                            m_nCurStep = 5;
                    }
                }
            }
            else if (m_nCurStep == 3) 
            {
                if (!m_vmAptitudeGroup.CanNext())
                    return false;
                else
                {
                    if (m_cMicroAdvanceData.m_bClockExtendEn)
                        m_nCurStep = 4;
                    else
                        m_nCurStep = 5;
                }
            }
            else if (m_nCurStep == 4)
            {
                if (!m_vmAptitudeClock.CanNext())
                    return false;
                else
                    m_nCurStep = 5;
            }
            else if(m_nCurStep == 5)
            {
                if (!m_vmAptitudeRGB.CanNext())
                    return false;
                else
                {
                    m_nCurStep = 6;

                    // Type 0 selects the global-point algorithm. Every other value takes the
                    // single-point path, which uses the group and clock point lists collected on
                    // steps 3 and 4.
                    if (m_cMicroAdvanceData.m_nScanDotType == 0)            // 全局点算法
                        m_nScanDotArray = CCalScanDotData.CalScanDota(MicroAdvancedData, m_vmAptitudeScanGlobal.GetScanDot());
                    else                                                    // 局部点算法
                    {
                        // A multiplier of 0 means no multi-way scanning. Any other value takes the
                        // multi-way branch, which also passes the vertical address list from the
                        // single-point step.
                        if(m_cMicroAdvanceData.m_nScanNumMultiplier == 0)   // 非多路扫描
                            m_nScanDotArray = CCalScanDotData.CalScanDota_Static(MicroAdvancedData, 
                                m_vmAptitudeScanSingle.m_listCellPoint, m_vmAptitudeGroup.m_listCellGroup, 
                                m_vmAptitudeClock.m_listCellClock);
                        else                                                // 多路扫描
                            m_nScanDotArray = CCalScanDotData.CalScanDota_Scan(MicroAdvancedData,
                                m_vmAptitudeScanSingle.m_listCellPoint, m_vmAptitudeGroup.m_listCellGroup,
                                m_vmAptitudeScanSingle.m_listVertcalAddr,
                                m_vmAptitudeClock.m_listCellClock);
                    }

                }
            }
            

            return true;
        }

        /// <summary>
        /// Mirrors NextStep's skip rules in reverse without any validation. Steps 0 and 6 are left
        /// unchanged, and the method always returns true.
        /// </summary>
        private bool LastStep()
        {
            // 处理点自动跳过选项
            if (m_nCurStep == 5)
            {
                // Example: single-point scanning with clock extension off steps back from 5 to 3,
                // while global scanning without it steps back from 5 to 2.
                if (m_cMicroAdvanceData.m_bClockExtendEn)
                    m_nCurStep = 4;
                else
                {
                    if (m_cMicroAdvanceData.m_nScanDotType == 1)
                        m_nCurStep = 3;
                    else
                        m_nCurStep = 2;
                }
            }
            else if (m_nCurStep == 4)
            {
                if (m_cMicroAdvanceData.m_nScanDotType == 1)
                    m_nCurStep = 3;
                else
                    m_nCurStep = 2;
            }
            else if (m_nCurStep == 3)
            {
                m_nCurStep = 2;
            }
            else if (m_nCurStep == 2)
            {
                m_nCurStep = 1;
            }
            else if (m_nCurStep == 1)
            {
                m_nCurStep = 0;
            }

            return true;
        }

        /// <summary>
        /// Applies the side effects of entering a step, whichever direction it was reached from;
        /// the return value is always true.
        /// </summary>
        private bool StepChanged(int nCurStep)
        {
            switch (nCurStep)
            {
                case 0: // 起始参数，停止参数切换
                    // Backing out of the OE step stops its automatic preview.
                    this.AptitudeOeViewModel.StopAutoChange();
                    break;
                case 1: // OE状态，停止RGB切换，启动OE切换
                    this.AptitudeRGBViewModel.StopAutoChange();
                    this.AptitudeOeViewModel.StartAutoChange();
                    break;
                case 2: // 单点扫描，开始下一步
                    this.AptitudeOeViewModel.StopAutoChange();
                    this.AptitudeRGBViewModel.StopAutoChange();
                    // Every entry to step 2, forward or back, calls InitScanDot again for the
                    // active scan type.
                    if (m_cMicroAdvanceData.m_nScanDotType == 1)
                        this.AptitudeScanSingleViewModel.InitScanDot();
                    else
                        this.AptitudeScanGlobalViewModel.InitScanDot();
                    break;
                case 3: // 分组模式，停止RGB切换，初始化分组数据
                    // Runs on every entry to step 3. Backing into it from later steps also stops
                    // the RGB preview started on step 5.
                    this.AptitudeGroupViewModel.InitGroupData();
                    this.AptitudeRGBViewModel.StopAutoChange();
                    break;
                case 4: // 时钟设置，停止RGB切换，初始化时钟数据
                    // InitClockData clears the clock table and the picked points, so stepping back
                    // from RGB to the clock step discards the earlier clock picks.
                    this.AptitudeClockViewModel.InitClockData();
                    this.AptitudeRGBViewModel.StopAutoChange();
                    break;
                case 5: // RGB设置，启动RGB切换 
                    this.AptitudeRGBViewModel.StartAutoChange();
                    break;
                case 6: // 最后一个阶段，停止RGB切换，
                    this.AptitudeRGBViewModel.StopAutoChange();
                    break;
                default:
                    break;
            }

            return true;
        }
        #endregion
    }
}

/*
 * Runs the OE check step: a DispatcherTimer flips OeState between 0 and 1 every four seconds and
 * broadcasts each value under the "OeState" token, and ChangeStateCmd lets the user set the state
 * directly. Oe1Index and Oe2Index record which OE the user picked as first and second, and they
 * must form the pair 1 and 2 in either order. CanNext stops the toggling, resets the view to state
 * 0, stores the chosen order as a polarity in the shared data, and sends it to the current main
 * device over its serial port on a BackgroundWorker.
 */
namespace ObnoVan.Aptitude
{
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Threading;
    using SoldeTia.MicroAdvanced;
    using ObnoVan.Commands;
    using ObnoVan.MicroAdvanced;
    using ObnoVan.Utilities;

    /// <summary>
    /// 微型设备选址ViewModel类
    /// </summary>
    public class AptitudeOeViewModel : ViewModelBase
    {
        //设备选址参数
        private CMicroAdvancedData m_cMicroAdvanceData;
        //主界面VM
        private MainViewModel m_vmMain;
        //定时切换OE计时器
        private DispatcherTimer m_tmChangeState;
        //点击OE1或者OE2线程
        private BackgroundWorker m_bwSendOe;
        //OE状态
        private int m_nOeState;
        //是否自动切换OE状态
        private bool m_bStartAuto;
        //OE1序号
        private int m_nOe1Index;
        //OE2序号
        private int m_nOe2Index;

        /// <summary>
        /// OE状态
        /// </summary>
        public int OeState
        {
            get
            {
                return m_nOeState;
            }
            set
            {
                m_nOeState = value;
                this.OnPropertyChanged("OeState");
            }
        }

        /// <summary>
        /// 是否自动切换OE状态
        /// </summary>
        public bool StartAuto
        {
            get
            {
                return m_bStartAuto;
            }
            set
            {
                m_bStartAuto = value;
                this.OnPropertyChanged("StartAuto");
            }
        }

        /// <summary>
        /// OE1序号
        /// </summary>
        public int Oe1Index
        {
            get
            {
                return m_nOe1Index;
            }
            set
            {
                m_nOe1Index = value;
                this.OnPropertyChanged("Oe1Index");
            }
        }

        /// <summary>
        /// OE2序号
        /// </summary>
        public int Oe2Index
        {
            get
            {
                return m_nOe2Index;
            }
            set
            {
                m_nOe2Index = value;
                this.OnPropertyChanged("Oe2Index");
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">设备选址参数</param>
        /// <param name="main">主界面VM</param>
        public AptitudeOeViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            this.m_cMicroAdvanceData = data;
            this.m_vmMain = main;
            // Auto toggling is on by default, so StartAutoChange starts the timer unless StartAuto
            // has been cleared.
            m_bStartAuto = true;
            m_tmChangeState = new DispatcherTimer();
            // 0 days, 0 hours, 0 minutes and 4 seconds, so the state flips every four seconds.
            m_tmChangeState.Interval = new TimeSpan(0, 0, 0, 4);
            // A DispatcherTimer raises Tick on the dispatcher thread that created it, so OeState
            // changes and their messages come from the UI thread.
            m_tmChangeState.Tick += new System.EventHandler(timeCycle);
            m_bwSendOe = new BackgroundWorker();
            m_bwSendOe.DoWork += new DoWorkEventHandler(bwSendOe_DoWork);
            // These defaults are a valid pair, and they give polarity 0 in CanNext.
            Oe1Index = 1;
            Oe2Index = 2;
        }
 
        /// <summary>
        /// OE设置下一步检查
        /// </summary>
        /// <returns>OE检查结果</returns>
        public bool CanNext()
        {
            // Only (1,2) or (2,1) passes. For example, (1,1) sends the localized ScanFault text
            // under the OeError token, and the step stays put.
            if (!(Oe1Index == 1 && Oe2Index == 2) && !(Oe1Index == 2 && Oe2Index == 1))
            {
                string strContent = MainViewModel.GetTextValue("ScanFault");
                Messenger.Default.Send<object>(strContent, "OeError");
                return false;
            }
            // The toggling is stopped and the view is sent state 0 before the send, so the view
            // does not keep changing during the send.
            m_tmChangeState.Stop();
            Messenger.Default.Send<object>(0, "OeState");
            // First OE = 1 gives polarity 0, and first OE = 2 gives polarity 1. The background
            // send reads this value from the shared data object.
            m_cMicroAdvanceData.m_nOEPolarity = Oe1Index == 1 ? 0 : 1;  //OE顺序存入数据并发送极性
            // If an earlier send is still running, no second send starts, and CanNext returns true
            // without waiting for any send result.
            if (!m_bwSendOe.IsBusy)
            {
                m_bwSendOe.RunWorkerAsync();
            }
            return true;
        }

        /// <summary>
        /// 定时切换处理函数
        /// 0:全亮，1:闪烁
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">参数</param>
        public void timeCycle(object sender, EventArgs e)
        {
            // Any value other than 0 becomes 0. For example, a 2 set through ChangeStateCmd is
            // followed by 0, not 1.
            if (OeState == 0)
            {
                OeState = 1;
            }
            else
            {
                OeState = 0;
            }
            Messenger.Default.Send<object>(OeState, "OeState");
        }

        /// <summary>
        /// 发送OE线程函数
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">参数</param>
        private void bwSendOe_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives up with a false result, without opening a port, when there is no main device,
            // the port name is not a serial name, or the current device is not marked as
            // connected.
            if (m_vmMain.ListMainInfo.Count == 0 ||
                !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) ||
                !m_vmMain.GetCurMain().ConnectedNormal)
            {
                e.Result = false;
                return;
            }

            CMethodMicroAdvanced cMethod = new CMethodMicroAdvanced();
            CGaldefenSystem objSystem = new CGaldefenSystem();
            // If the port fails to open, the result is false and nothing is sent.
            if (!objSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                e.Result = false;
                return;
            }
            bool bRes = cMethod.SendOePolarity(objSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData);
            // The port is closed before the result is stored, whatever the send returned.
            objSystem.CloseSerial();
            e.Result = bRes;
        }

        /// <summary>
        /// 开始自动切换OE线程
        /// </summary>
        public void StartAutoChange()
        {
            // StartAuto decides whether the timer starts or stops.
            if (m_bStartAuto)
            {
                m_tmChangeState.Start();
            }
            else
            {
                m_tmChangeState.Stop();
            }
        }

        /// <summary>
        /// 停止自动切换OE线程
        /// </summary>
        public void StopAutoChange()
        {
            m_tmChangeState.Stop();
            // After stopping, the view is sent state 0, as in CanNext.
            Messenger.Default.Send<object>(0, "OeState");
        }

        /// <summary>
        /// 开始自动命令
        /// </summary> 
        public ICommand StartAutoChangeCmd
        {
            get { return new DelegateCommand<object>((param) => { this.StartAutoChange(); }); }
        }

        /// <summary>
        /// 切换OE状态命令
        /// </summary> 
        public ICommand ChangeStateCmd
        {
            get {
                return new DelegateCommand<object>((param) =>
                {
                    try
                    {
                        // Convert.ToInt32 turns a null parameter into 0. A non-numeric string
                        // throws, and the catch leaves OeState unchanged.
                        int nIndex = Convert.ToInt32(param);
                        OeState = nIndex;
                        Messenger.Default.Send<object>(OeState, "OeState");
                    }
                    catch
                    {
                        Console.WriteLine("ChangeStateCmd-->Exception!");
                    }
                });
            }
        }
    }
}

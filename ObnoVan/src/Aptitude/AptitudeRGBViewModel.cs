/*
 * Runs an RGB colour-order check. A four-second DispatcherTimer steps ShowState through 1, 2, 3
 * and broadcasts each stage under the "RGBState" messenger token, while three position indices
 * record where each colour sits. StartAutoChange and StopAutoChange begin and end the cycle.
 * CanNext turns the chosen arrangement into a 0–5 order code on the shared CMicroAdvancedData,
 * then stops the timer and broadcasts 0.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.MicroAdvanced;
using System.Windows.Threading;
namespace ObnoVan.Aptitude
{
    public class AptitudeRGBViewModel:ViewModelBase
    {
        /// <summary>
        /// Shared device settings; CanNext is the only member here that writes to it, setting
        /// m_nRgbOrder.
        /// </summary>
        private CMicroAdvancedData m_cMicroAdvanceData;
        private MainViewModel m_vmMain;
        private bool m_isAuto;

        /// <summary>
        /// 是否自动切换
        /// </summary>
        public bool IsAuto
        {
            get { return m_isAuto; }
            set
            {   
                m_isAuto = value;
                OnPropertyChanged("IsAuto");
            }
        }

        /// <summary>
        /// Current stage, 1 to 3 while cycling; the stop paths broadcast 0 without storing it, so
        /// this keeps the last stage.
        /// </summary>
        private int m_nShowState;
        public int ShowState
        {
            get { return m_nShowState; }
            set
            {
                m_nShowState = value;
                OnPropertyChanged("ShowState");
            }
        }

        #region 颜色位置互换
        /// <summary>
        /// The three indices are expected to form a permutation of 0, 1 and 2; the constructor sets
        /// 0, 1, 2 and CanNext decodes the combination.
        /// </summary>
        private int m_nState1Index;
        /// <summary>
        /// 第1个颜色位置
        /// </summary>
        public int State1Index {
            get { return m_nState1Index; }
            set
            {
                m_nState1Index = value;
                OnPropertyChanged("State1Index");
            }
        }

        private int m_nState2Index;
        /// <summary>
        /// 第2个颜色位置
        /// </summary>
        public int State2Index {
            get { return m_nState2Index; }
            set
            {
                m_nState2Index = value;
                OnPropertyChanged("State2Index");
            }
        }
        
        private int m_nState3Index;

        /// <summary>
        /// 第3个颜色位置
        /// </summary>
        public int State3Index
        {
            get { return m_nState3Index; }
            set
            {
                m_nState3Index = value;
                OnPropertyChanged("State3Index");
            }
        }

        #endregion

        public AptitudeRGBViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvanceData = data;
            m_vmMain = main;
            m_nState1Index = 0;
            m_nState2Index = 1;
            m_nState3Index = 2;
            m_isAuto = true;
            m_nShowState = 1;
            m_tmChangeState = new DispatcherTimer();
            // TimeSpan(days, hours, minutes, seconds), so ticks come every 4 seconds; the timer
            // stays stopped until StartAutoChange or AutoChangeCmd starts it.
            m_tmChangeState.Interval = new TimeSpan(0,0,0,4);
            m_tmChangeState.Tick += new EventHandler(timeCycle);
        }
        

        public ICommand AutoChangeCmd
        {
            get
            {
                // IsAuto is read when the command runs, so the bound toggle must already have
                // updated IsAuto to start or stop the cycle.
                return new DelegateCommand<object>((param) =>
                {
                    if(IsAuto)
                        m_tmChangeState.Start();
                    else
                        m_tmChangeState.Stop();
                });
            }
        }

        public ICommand ChangeShowStateCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Re-broadcasts the current stage unchanged, so listeners redraw after
                    // ShowState is set by hand.
                    Messenger.Default.Send<object>(ShowState, "RGBState");
                });
            }
        }

        public bool CanNext()
        {
            // Each of the six permutations maps to one code; for example indices 1, 2, 0 give code
            // 2 and 2, 1, 0 give code 5.
            if (m_nState1Index == 0 && m_nState2Index == 1 && m_nState3Index == 2)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 0;
            }
            else if (m_nState1Index == 0 && m_nState2Index == 2 && m_nState3Index == 1)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 1;
            }
            else if (m_nState1Index == 1 && m_nState2Index == 2 && m_nState3Index == 0)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 2;
            }
            else if (m_nState1Index == 1 && m_nState2Index == 0 && m_nState3Index == 2)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 3;
            }
            else if (m_nState1Index == 2 && m_nState2Index == 0 && m_nState3Index == 1)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 4;
            }
            else  if (m_nState1Index == 2 && m_nState2Index == 1 && m_nState3Index == 0)
            {
                m_cMicroAdvanceData.m_nRgbOrder = 5;
            }
            else
            {
                // A non-permutation such as 0, 0, 1 falls back to code 0, the same as the default
                // order.
                m_cMicroAdvanceData.m_nRgbOrder = 0;
            }

            // Ends the cycle and sends 0 so listeners leave the colour display; the method always
            // returns true.
            m_tmChangeState.Stop();
            Messenger.Default.Send<object>(0, "RGBState");
            return true;
        }

        private DispatcherTimer m_tmChangeState;

        public void timeCycle(object sender, EventArgs e)
        {   
            // The setter raises a change notification for 4 before the wrap resets it, so stages
            // run 1, 2, 3, 1.
            ShowState++;
            if (ShowState == 4)
            {
                ShowState = 1;
            }
            Console.WriteLine("AptitudeRGBViewModel:timeCycle");
            // Sent after the wrap, so subscribers only ever receive 1, 2 or 3 from the timer.
            Messenger.Default.Send<object>(ShowState, "RGBState");
        }

        /// <summary>
        /// The current stage is broadcast even when IsAuto is false, so listeners show one fixed
        /// stage instead of cycling.
        /// </summary>
        public void StartAutoChange()
        {
            if (m_isAuto)
            {
                m_tmChangeState.Start();
            }
            else
            {
                m_tmChangeState.Stop();
            }

            Messenger.Default.Send<object>(ShowState, "RGBState");
        }

        public void StopAutoChange()
        {
            m_tmChangeState.Stop();

            Messenger.Default.Send<object>(0, "RGBState");
        }
    }
}

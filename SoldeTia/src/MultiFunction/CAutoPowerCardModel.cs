/*
 * Describes one power on/off entry for binding: an index, a start date, a start time text, the
 * text to display, the on/off state with a matching "ON"/"OFF" label, and whether the entry is
 * executed. The setters of StartTime and PowerState also update a second, display property. A copy
 * constructor duplicates an entry field by field.
 */
using System;

namespace SoldeTia.MultiFunction
{
    public class CAutoPowerCardModel : ModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int m_nIndex;
        public int Index
        {
            get { return m_nIndex; }
            set { 
                m_nIndex = value;
                OnPropertyChanged("Index");
            }
        }


        /// <summary>
        /// 开始时间(时分)
        /// </summary>
        private DateTime m_dtStart;
        public DateTime StartDate
        {
            get { return m_dtStart; }
            set { 
                m_dtStart = value;
                ShowTime = m_strStartTime;
                OnPropertyChanged("StartDate");
            }
        }

        private string m_strStartTime;

        public string StartTime
        {
            get { return m_strStartTime; }
            set { 
                // Setting StartTime also copies the same text into ShowTime, so two notifications
                // follow: ShowTime first, then StartTime.
                m_strStartTime = value;
                ShowTime = m_strStartTime;
                OnPropertyChanged("StartTime");
            }
        }

        private string m_strShowTime;

        public string ShowTime
        {
            get { return m_strShowTime; }
            set { 
                m_strShowTime = value;
                OnPropertyChanged("ShowTime");
            }
        }

        private bool m_bPowerState;
        /// <summary>
        /// 开关机状态
        /// </summary>
        public bool PowerState
        {
            get { return m_bPowerState; }
            set {
                m_bPowerState = value;
                // The label is derived here, with true giving "ON" and false giving "OFF", and
                // strPowerState notifies before PowerState does. Setting strPowerState directly
                // does not change PowerState, so the two can disagree.
                if (m_bPowerState)
                {
                    strPowerState = "ON";
                }
                else
                { strPowerState = "OFF"; }
                OnPropertyChanged("PowerState");
                
            }
        }

        /// <summary>
        /// 是否执行状态
        /// </summary>
        private bool m_bExecuteState;

        public bool ExecuteState
        {
            get { return m_bExecuteState; }
            set { 
                m_bExecuteState = value;
                OnPropertyChanged("ExecuteState");
            }
        }

        private string m_strPowerState;
        public string strPowerState
        {
            get { return m_strPowerState; }
            set { 
                m_strPowerState = value;
                OnPropertyChanged("strPowerState");
            }
        }


        /// <summary>
        /// Leaves every field at its default: strings null, StartDate at DateTime.MinValue, and
        /// PowerState false with strPowerState still null until PowerState is set.
        /// </summary>
        public CAutoPowerCardModel()
        {
        }

        /// <summary>
        /// Copies the backing fields directly, so no notifications are raised and the label is
        /// copied as stored rather than rederived from the power state; model must not be null.
        /// </summary>
        public CAutoPowerCardModel(CAutoPowerCardModel model)
        {
            m_nIndex = model.m_nIndex;
            m_dtStart = model.m_dtStart;
            m_strStartTime = model.m_strStartTime;
            m_strShowTime = model.m_strShowTime;
            m_bPowerState = model.m_bPowerState;
            m_strPowerState = model.m_strPowerState;
            m_bExecuteState = model.m_bExecuteState;
        }
    }
}

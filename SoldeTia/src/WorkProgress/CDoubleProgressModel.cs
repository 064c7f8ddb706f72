/*
 * Holds two progress bars for a file operation: a first bar with value, maximum and tip text, and
 * a second bar with value, maximum and percentage text, plus a result message. Each setter stores
 * the value and notifies under its property name. Nothing relates values to maximums or computes
 * the percentage.
 */
using System;

namespace SoldeTia.WorkProgress
{
    /// <summary>
    /// 文件操作进度条的Model
    /// </summary>
    public class CDoubleProgressModel : ModelBase
    {
        /// <summary>
        /// 进度提示
        /// </summary>
        private string m_strTip1;
        public string Tip1
        {
            get { return m_strTip1; }
            set { m_strTip1 = value;
            OnPropertyChanged("Tip1");
            }
        }

        /// <summary>
        /// 进度条的值1
        /// </summary>
        private int m_nProgressValue1;
        /// <summary>
        /// No check keeps ProgressValue1 between 0 and ProgressMax1, and both start at 0 since
        /// there is no constructor.
        /// </summary>
        public int ProgressValue1
        {
            get { return m_nProgressValue1; }
            set { m_nProgressValue1 = value;
            OnPropertyChanged("ProgressValue1");
            }
        }

        /// <summary>
        /// 进度条的最大值1
        /// </summary>
        private int m_nProgressMax1;
        public int ProgressMax1
        {
            get { return m_nProgressMax1; }
            set {
                m_nProgressMax1 = value;
                OnPropertyChanged("ProgressMax1");
            }
        }

        /// <summary>
        /// 进度条的值2
        /// </summary>
        private int m_nProgressValue2;
        public int ProgressValue2
        {
            get { return m_nProgressValue2; }
            set { 
                m_nProgressValue2 = value;
                OnPropertyChanged("ProgressValue2");
            }
        }

        /// <summary>
        /// 进度百分比 0.000%
        /// </summary>
        private string m_strProgressPercentage2;
        /// <summary>
        /// This is not derived from ProgressValue2 and ProgressMax2, so a caller updating the bar
        /// must set this text too. For example, value 50 of max 200 would be written as "25.000%"
        /// in the format the comment shows.
        /// </summary>
        public string ProgressPercentage2
        {
            get { return m_strProgressPercentage2; }
            set { 
                m_strProgressPercentage2 = value;
                OnPropertyChanged("ProgressPercentage2");
            }
        }
        /// <summary>
        /// 进度条的最大值2
        /// </summary>
        private int m_nProgressMax2;
        public int ProgressMax2
        {
            get { return m_nProgressMax2; }
            set {
                m_nProgressMax2 = value;
                OnPropertyChanged("ProgressMax2");
            }
        }

        /// <summary>
        /// 工作结果提示
        /// </summary>
        private String m_strWorkResult;

        /// <summary>
        /// Starts null and is not cleared by any setter here.
        /// </summary>
        public String WorkResult
        {
            get { return m_strWorkResult; }
            set { 
                m_strWorkResult = value;
                OnPropertyChanged("WorkResult");
            }
        }
    }
}

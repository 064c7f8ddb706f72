/*
 * Holds one device's delay period as a start date and hour, an end date and hour, and a check
 * code. Each setter stores the value and then calls the inherited OnPropertyChanged with the
 * property's name, so bound views refresh. Nothing here links the fields: hour ranges, whether the
 * end comes after the start, and the code's format are not checked.
 */
using System;

namespace SoldeTia.Encrypt
{
    /// <summary>
    /// 设备延期数据
    /// </summary>
    public class CDelayedModel : ModelBase
    {
        /// <summary>
        /// Both dates start as today's date at midnight when the object is built; the hours start
        /// at 0 and the check code at null.
        /// </summary>
        private DateTime m_dtStartDate = DateTime.Today;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDate
        {
            get { return m_dtStartDate; }
            set
            {
                // The notification is raised on every assignment, even when the new value equals
                // the old one.
                m_dtStartDate = value;
                this.OnPropertyChanged("StartDate");
            }
        }

        private int m_nStartHour;
        /// <summary>
        /// 开始时
        /// </summary>
        public int StartHour
        {
            get { return m_nStartHour; }
            set
            {
                m_nStartHour = value;
                this.OnPropertyChanged("StartHour");
            }
        }

        private DateTime m_dtEndDate = DateTime.Today;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate
        {
            get { return m_dtEndDate; }
            set
            {
                m_dtEndDate = value;
                this.OnPropertyChanged("EndDate");
            }
        }

        private int m_nEndHour;
        /// <summary>
        /// 结束时
        /// </summary>
        public int EndHour
        {
            get { return m_nEndHour; }
            set
            {
                m_nEndHour = value;
                this.OnPropertyChanged("EndHour");
            }
        }

        private string m_strCheckCode;
        /// <summary>
        /// 校验码
        /// </summary>
        public string CheckCode
        {
            get { return m_strCheckCode; }
            set
            {
                m_strCheckCode = value;
                this.OnPropertyChanged("CheckCode");
            }
        }
    }
}

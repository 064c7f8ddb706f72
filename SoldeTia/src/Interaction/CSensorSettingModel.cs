/*
 * Three sensor-box settings, a timing-mode flag, the automatic fan switch and the fan reference
 * temperature, each stored with a change notification; with no constructor, they start as false,
 * false and 0.
 */
namespace SoldeTia.Interaction
{
    public class CSensorSettingModel : ModelBase
    {
        private bool m_isTimingMode;
        private bool m_bAutoFan;

        private int m_nFanTemperature;
        public bool IsTimingMode
        {
            get { return m_isTimingMode; }
            set 
            { 
                m_isTimingMode = value;
                OnPropertyChanged("IsTimingMode");
            }
        }
        /// <summary>
        /// 自动风扇调速开关
        /// </summary>
        public bool AutoFan
        {
            get { return m_bAutoFan; }
            set 
            { 
                m_bAutoFan = value;
                OnPropertyChanged("AutoFan");
            }
        }
        /// <summary>
        /// 风扇基准温度
        /// </summary>
        public int FanTemperature
        {
            get { return m_nFanTemperature; }
            set 
            { 
                m_nFanTemperature = value;
                OnPropertyChanged("FanTemperature");
            }
        }
    }
}

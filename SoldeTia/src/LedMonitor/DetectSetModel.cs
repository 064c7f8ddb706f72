/*
 * Holds the self-check settings: a special brightness value and temperature and humidity
 * thresholds. Each setter raises the inherited OnPropertyChanged with its property name, and the
 * constructor starts all three values at 100.
 */
namespace SoldeTia.LedMonitor
{
    /// <summary>
    /// 自检设置模型
    /// </summary>
    public class DetectSetModel : ModelBase
    {
        // 特值亮度
        private int specialLight;

        public int SpecialLight
        {
            get { return specialLight; }
            set { specialLight = value; OnPropertyChanged("SpecialLight"); }
        }

        // 阈值温度
        private int thresholdTemperature;

        public int ThresholdTemperature
        {
            get { return thresholdTemperature; }
            set { thresholdTemperature = value; OnPropertyChanged("ThresholdTemperature"); }
        }

        // 阈值湿度
        private int thresholdHumidity;

        public int ThresholdHumidity
        {
            get { return thresholdHumidity; }
            set { thresholdHumidity = value; OnPropertyChanged("ThresholdHumidity"); }
        }

        /// <summary>
        /// Writes the fields directly, so no change notification is raised for these defaults.
        /// </summary>
        public DetectSetModel()
        {
            specialLight = 100;
            thresholdTemperature = 100;
            thresholdHumidity = 100;
        }
    }
}

/*
 * Holds the settings of one automatic-light entry for data binding: serial port, device type,
 * current lux, light and RGB values, flags for the timing, sensor and colour modes, and two
 * observable lists of timing and sensor entries. Each property setter stores its backing field
 * first and then calls OnPropertyChanged with the property's name. The copy constructor builds a
 * separate copy. It writes the backing fields directly and copies every list entry into a new
 * CTimingModel or CSensorModel through CopyData.
 */
using System.Collections.ObjectModel;
using SoldeTia.MainDevice;

namespace SoldeTia.Light
{
    public class CAutoLightModel : ModelBase 
    {
        private int m_nLedIndex;
        /// <summary>
        /// 索引
        /// </summary>
        public int LedIndex
        {
            get { return m_nLedIndex; }
            set
            {
                m_nLedIndex = value;
                this.OnPropertyChanged("LedIndex");
            }
        }

        private string m_strSerial;
        /// <summary>
        /// 串口名
        /// </summary>
        public string SerialName
        {
            get { return m_strSerial; }
            set
            {
                m_strSerial = value;
                this.OnPropertyChanged("SerialName");
            }
        }

        private MainType m_mainType;
        /// <summary>
        /// 设备类型
        /// </summary>
        public MainType MainDeviceType
        {
            get { return m_mainType; }
            set
            {
                m_mainType = value;
                this.OnPropertyChanged("MainDeviceType");
            }
        }

        private string m_strCurLux;

        public string CurLux
        {
            get { return m_strCurLux; }
            set
            {
                m_strCurLux = value;
                this.OnPropertyChanged("CurLux");
            }
        }

        private int m_nCurLight;

        public int CurLight
        {
            get { return m_nCurLight; }
            set
            {
                m_nCurLight = value;
                this.OnPropertyChanged("CurLight");
            }
        }

        private int m_nCurRed;

        public int CurRed
        {
            get { return m_nCurRed; }
            set
            {
                m_nCurRed = value;
                this.OnPropertyChanged("CurRed");
            }
        }

        private int m_nCurGreen;

        public int CurGreen
        {
            get { return m_nCurGreen; }
            set
            {
                m_nCurGreen = value;
                this.OnPropertyChanged("CurGreen");
            }
        }

        private int m_nCurBlue;

        public int CurBlue
        {
            get { return m_nCurBlue; }
            set
            {
                m_nCurBlue = value;
                this.OnPropertyChanged("CurBlue");
            }
        }

        private bool m_bStartTiming;

        public bool StartTiming
        {
            get { return m_bStartTiming; }
            set
            {
                m_bStartTiming = value;
                this.OnPropertyChanged("StartTiming");
            }
        }

        private bool m_bStartSensor;

        public bool StartSensor
        {
            get { return m_bStartSensor; }
            set
            {
                m_bStartSensor = value;
                this.OnPropertyChanged("StartSensor");
            }
        }

        private bool m_bSensorPrior;

        public bool SensorPrior
        {
            get { return m_bSensorPrior; }
            set
            {
                m_bSensorPrior = value;
                this.OnPropertyChanged("SensorPrior");
            }
        }

        private bool m_bStartColor;

        public bool StartColor
        {
            get { return m_bStartColor; }
            set
            {
                m_bStartColor = value;
                this.OnPropertyChanged("StartColor");
            }
        }

        private bool m_bEnableColor;

        public bool EnableColor
        {
            get { return m_bEnableColor; }
            set
            {
                m_bEnableColor = value;
                this.OnPropertyChanged("EnableColor");
            }
        }
        
        /// <summary>
        /// Assigning a whole new collection raises ListTimingModel. Adding or removing items in the
        /// existing collection is reported by the ObservableCollection itself, not by this setter.
        /// </summary>
        private ObservableCollection<CTimingModel> m_listTimingModel;

        public ObservableCollection<CTimingModel> ListTimingModel
        {
            get { return m_listTimingModel; }
            set
            {
                m_listTimingModel = value;
                this.OnPropertyChanged("ListTimingModel");
            }
        }

        private ObservableCollection<CSensorModel> m_listSensorModel;

        public ObservableCollection<CSensorModel> ListSensorModel
        {
            get { return m_listSensorModel; }
            set
            {
                m_listSensorModel = value;
                this.OnPropertyChanged("ListSensorModel");
            }
        }

        /// <summary>
        /// Both lists start empty and non-null, which the copy constructor relies on when it reads
        /// Count from a source built this way.
        /// </summary>
        public CAutoLightModel()
        {
            m_listSensorModel = new ObservableCollection<CSensorModel>();
            m_listTimingModel = new ObservableCollection<CTimingModel>();
        }

        /// <summary>
        /// Copies by writing backing fields, so no property-change notifications fire while the
        /// copy is built. The source's two lists must not be null, because their Count is read.
        /// Each entry of the copy is a new instance filled by CopyData, not the source's instance.
        /// Adding, removing or replacing entries in one model therefore leaves the other model's
        /// lists unchanged.
        /// </summary>
        public CAutoLightModel(CAutoLightModel model)
        {
            this.m_mainType = model.m_mainType;
            this.m_strSerial = model.m_strSerial;
            this.m_strCurLux = model.m_strCurLux;
            this.m_nCurLight = model.m_nCurLight;
            this.m_nCurRed = model.m_nCurRed;
            this.m_nCurGreen = model.m_nCurGreen;
            this.m_nCurBlue = model.m_nCurBlue;
            this.m_bSensorPrior = model.m_bSensorPrior;
            this.m_bStartColor = model.m_bStartColor;
            this.m_bStartSensor = model.m_bStartSensor;
            this.m_bStartTiming = model.m_bStartTiming;
            this.m_bEnableColor = model.m_bEnableColor;
            this.m_nLedIndex = model.m_nLedIndex;
            m_listTimingModel = new ObservableCollection<CTimingModel>();
            // Order is preserved: entry i of the copy is built from entry i of the source, for
            // timing entries here and for sensor entries below.
            for (int i = 0; i < model.m_listTimingModel.Count; i++)
            {
                CTimingModel timeModel = new CTimingModel();
                timeModel.CopyData(model.m_listTimingModel[i]);
                this.m_listTimingModel.Add(timeModel);
            }
            m_listSensorModel = new ObservableCollection<CSensorModel>();
            for(int i = 0 ; i < model.m_listSensorModel.Count ; i++)
            {
                CSensorModel sensorModel = new CSensorModel();
                sensorModel.CopyData(model.m_listSensorModel[i]);
                this.m_listSensorModel.Add(sensorModel);
            }
        }
    }
}

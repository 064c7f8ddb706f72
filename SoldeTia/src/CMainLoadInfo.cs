/*
 * Holds the load state of a main node and of the distributor attached to it as bindable data.
 * CMainLoadInfo carries a load-mode text, four per-interface load values, four output-region
 * strings and four port error flags, and it owns one CDistrobutorLoadInfo that repeats the region
 * and error fields without the load values. Every public setter in both classes stores the value
 * and then calls the inherited OnPropertyChanged with the property's own name. None of them checks
 * for equality, so assigning an unchanged value still notifies. Nothing here validates or parses
 * the strings; they are kept as plain text.
 */
namespace SoldeTia
{
    /// <summary>
    /// A new instance has MainLoadMode "2048 * 300" and a fresh distributor object, so DisLoadInfo
    /// is non-null until a caller assigns null.
    /// </summary>
    public class CMainLoadInfo : ModelBase
    {
        /// <summary>
        /// 主节点负载模式
        /// </summary>
        private string m_strMainLoadMode = "";
        public string MainLoadMode
        {
            get { return m_strMainLoadMode; }
            // The setter accepts any text, including null or empty; no format check is made here.
            set { 
                m_strMainLoadMode = value;
                OnPropertyChanged("MainLoadMode");
            }
        }

        /// <summary>
        /// Load value for interface 1. No range is enforced on it or on the other three load
        /// values, so any double, including a negative value or NaN, is stored as given.
        /// </summary>
        private double m_dbLoadPercentP1 = 0;
        /// <summary>
        ///  接口1负荷
        /// </summary>
        public double LoadPercentP1
        {
            get { return m_dbLoadPercentP1; }
            set {
                m_dbLoadPercentP1 = value;
                OnPropertyChanged("LoadPercentP1");
            }
        }
        private double m_dbLoadPercentP2 = 0;
        /// <summary>
        ///  接口2负荷
        /// </summary>
        public double LoadPercentP2
        {
            get { return m_dbLoadPercentP2; }
            set { 
                m_dbLoadPercentP2 = value;
                OnPropertyChanged("LoadPercentP2");
            }
        }
        private double m_dbLoadPercentP3 = 0;
        /// <summary>
        /// 接口3负荷
        /// </summary>
        public double LoadPercentP3
        {
            get { return m_dbLoadPercentP3; }
            set { 
                m_dbLoadPercentP3 = value;
                OnPropertyChanged("LoadPercentP3");
            }
        }
        private double m_dbLoadPercentP4 = 0;
        /// <summary>
        ///  接口4负荷
        /// </summary>
        public double LoadPercentP4
        {
            get { return m_dbLoadPercentP4; }
            set { 
                m_dbLoadPercentP4 = value;
                OnPropertyChanged("LoadPercentP4");
            }
        }

        /// <summary>
        /// 接口1输出区域
        /// </summary>
        private string m_strLoadSizeP1 = "1:0*0";
        /// <summary>
        /// The default text begins with the interface number and a colon followed by 0*0, for
        /// example "1:0*0" for interface 1. The setter does not keep that shape, so callers must
        /// supply the whole string.
        /// </summary>
        public string LoadSizeP1
        {
            get { return m_strLoadSizeP1; }
            set { m_strLoadSizeP1 = value;
                OnPropertyChanged("LoadSizeP1");
            }
        }

        /// <summary>
        /// 接口2输出区域
        /// </summary>
        private string m_strLoadSizeP2 = "2:0*0";
        public string LoadSizeP2
        {
            get { return m_strLoadSizeP2; }
            set { 
                m_strLoadSizeP2 = value;
                OnPropertyChanged("LoadSizeP2");
            }
        }

        /// <summary>
        /// 接口3输出区域
        /// </summary>
        private string m_strLoadSizeP3 = "3:0*0";
        public string LoadSizeP3
        {
            get { return m_strLoadSizeP3; }
            set { 
                m_strLoadSizeP3 = value;
                OnPropertyChanged("LoadSizeP3");
            }
        }

        /// <summary>
        /// 接口4输出区域
        /// </summary>
        private string m_strLoadSizeP4 = "4:0*0";
        public string LoadSizeP4
        {
            get { return m_strLoadSizeP4; }
            set {
                m_strLoadSizeP4 = value;
                OnPropertyChanged("LoadSizeP4");
            }
        }

        /// <summary>
        /// Error flags start false and are independent of the load and region values; setting one
        /// changes no other property.
        /// </summary>
        private bool m_bPort1Error = false;

        public bool Port1Error
        {
            get { return m_bPort1Error; }
            set
            {
                m_bPort1Error = value;
                OnPropertyChanged("Port1Error");
            }
        }
        private bool m_bPort2Error = false;

        public bool Port2Error
        {
            get { return m_bPort2Error; }
            set
            {
                m_bPort2Error = value;
                OnPropertyChanged("Port2Error");
            }
        }

        private bool m_bPort3Error = false;

        public bool Port3Error
        {
            get { return m_bPort3Error; }
            set {
                m_bPort3Error = value;
                OnPropertyChanged("Port3Error");
            }
        }
        private bool m_bPort4Error = false;

        public bool Port4Error
        {
            get { return m_bPort4Error; }
            set {
                m_bPort4Error = value;
                OnPropertyChanged("Port4Error");
            }
        }

        /// <summary>
        /// Nested distributor data; this class only holds the reference and does not forward the
        /// nested object's notifications.
        /// </summary>
        private CDistrobutorLoadInfo m_cDisLoadInfo;

        /// <summary>
        /// Replacing the instance notifies DisLoadInfo. Changes to properties inside the current
        /// instance are reported only by that instance, so a listener on this object alone won't
        /// see them.
        /// </summary>
        public CDistrobutorLoadInfo DisLoadInfo
        {
            get { return m_cDisLoadInfo; }
            set { 
                m_cDisLoadInfo = value;
                OnPropertyChanged("DisLoadInfo");
            }
        }


        /// <summary>
        /// 初始化主节点负载信息参数
        /// </summary>
        public CMainLoadInfo()
        {
            // The constructor writes the backing fields directly rather than through the setters,
            // so none of these assignments calls OnPropertyChanged. Most repeat the field
            // initializers, while the mode changes from empty to "2048 * 300".
            m_strMainLoadMode = "2048 * 300";
            m_dbLoadPercentP1 = 0;
            m_dbLoadPercentP2 = 0;
            m_dbLoadPercentP3 = 0;
            m_dbLoadPercentP4 = 0;
            m_strLoadSizeP1 = "1:0*0";
            m_strLoadSizeP2 = "2:0*0";
            m_strLoadSizeP3 = "3:0*0";
            m_strLoadSizeP4 = "4:0*0";
            // Creating the distributor here is what gives a new CMainLoadInfo a usable
            // DisLoadInfo; it starts with the distributor constructor's defaults.
            m_cDisLoadInfo = new CDistrobutorLoadInfo();
        }
    }

    /// <summary>
    /// Same per-port region and error layout as the main node, minus the load values. Its string
    /// fields have no initializers, so they get their values only from the constructor below.
    /// </summary>
    public class CDistrobutorLoadInfo : ModelBase
    {

        /// <summary>
        /// 分配器负载模式
        /// </summary>
        private string m_strLoadMode;
        public string LoadMode
        {
            get { return m_strLoadMode; }
            set {
                m_strLoadMode = value;
                OnPropertyChanged("LoadMode");
            }
        }

        /// <summary>
        /// 接口1输出区域
        /// </summary>
        private string m_strLoadSizeP1;
        public string LoadSizeP1
        {
            get { return m_strLoadSizeP1; }
            set {
                m_strLoadSizeP1 = value;
                OnPropertyChanged("LoadSizeP1");
            }
        }

        /// <summary>
        /// 接口2输出区域
        /// </summary>
        private string m_strLoadSizeP2;
        public string LoadSizeP2
        {
            get { return m_strLoadSizeP2; }
            set {
                m_strLoadSizeP2 = value;
                OnPropertyChanged("LoadSizeP2");
            }
        }

        /// <summary>
        /// 接口3输出区域
        /// </summary>
        private string m_strLoadSizeP3;
        public string LoadSizeP3
        {
            get { return m_strLoadSizeP3; }
            set { 
                m_strLoadSizeP3 = value;
                OnPropertyChanged("LoadSizeP3");
            }
        }

        /// <summary>
        /// 接口4输出区域
        /// </summary>
        private string m_strLoadSizeP4;
        public string LoadSizeP4
        {
            get { return m_strLoadSizeP4; }
            set { 
                m_strLoadSizeP4 = value;
                OnPropertyChanged("LoadSizeP4");
            }
        }
        private bool m_bPort1Error = false;

        public bool Port1Error
        {
            get { return m_bPort1Error; }
            set { 
                m_bPort1Error = value;
                OnPropertyChanged("Port1Error");
            }
        }
        private bool m_bPort2Error = false;

        public bool Port2Error
        {
            get { return m_bPort2Error; }
            set { 
                m_bPort2Error = value;
                OnPropertyChanged("Port2Error");
            }
        }

        private bool m_bPort3Error = false;

        public bool Port3Error
        {
            get { return m_bPort3Error; }
            set { 
                m_bPort3Error = value;
                OnPropertyChanged("Port3Error");
            }
        }
        private bool m_bPort4Error = false;

        public bool Port4Error
        {
            get { return m_bPort4Error; }
            set { 
                m_bPort4Error = value;
                OnPropertyChanged("Port4Error");
            }
        }
        /// <summary>
        /// 初始化分配器负载信息参数
        /// </summary>
        public CDistrobutorLoadInfo()
        {
            // LoadMode is assigned through its property, so unlike the region fields below it
            // calls OnPropertyChanged during construction.
            LoadMode = "1920*32"; 
            // Distributor regions default to ":0*0" with nothing before the colon, unlike the main
            // node's "1:0*0" to "4:0*0".
            m_strLoadSizeP1 =  ":0*0";
            m_strLoadSizeP2 = ":0*0";
            m_strLoadSizeP3 = ":0*0";
            m_strLoadSizeP4 = ":0*0";
            
        }


    }

}

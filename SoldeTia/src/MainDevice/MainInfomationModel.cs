/*
 * Bindable description of one main controller: type, name, connection flag, serial port, device
 * number and index, selected port, version strings, extension type and a distributor type. Each
 * setter stores its field and raises a notification for its own name. DistributorType and
 * DisTypeIndex are kept in step, with the index one below the type after either setter runs. Only
 * DistributorType takes part in XML serialization, so the index is rebuilt from it when a
 * serializer assigns that property.
 */
using SoldeTia.Language;

namespace SoldeTia.MainDevice
{
    public class MainInfomationModel : ModelBase 
    {
        private MainType main_type;
        /// <summary>
        /// 主控类型
        /// </summary>
        public MainType MainType 
        {
            get { return main_type; }
            set
            {
                main_type = value;
                this.OnPropertyChanged("MainType");
            }
        }

        private string m_strMainName;
        /// <summary>
        /// 主控名字
        /// </summary>
        public string MainName
        {
            get { return m_strMainName; }
            set
            {
                m_strMainName = value;
                this.OnPropertyChanged("MainName");
            }
        }

        private bool m_bConnectedNormal;
        /// <summary>
        /// 连接状态
        /// </summary>
        public bool ConnectedNormal
        {
            get { return m_bConnectedNormal; }
            set
            {
                m_bConnectedNormal = value;
                this.OnPropertyChanged("ConnectedNormal");
            }
        }

        private string m_strSerialPort;
        /// <summary>
        /// 串口号
        /// </summary>
        public string SerialPortName
        {
            get { return m_strSerialPort; }
            set
            {
                m_strSerialPort = value;
                this.OnPropertyChanged("SerialPortName");
            }
        }

        private string m_strDeviceNo;
        /// <summary>
        /// 设备号
        /// </summary>
        public string DeviceNo
        {
            get { return m_strDeviceNo; }
            set
            {
                m_strDeviceNo = value;
                this.OnPropertyChanged("DeviceNo");
            }
        }

        private int m_nSelectPort;
        /// <summary>
        /// 选择端口
        /// </summary>
        public int SelectPort
        {
            get { return m_nSelectPort; }
            set
            {
                m_nSelectPort = value;
                this.OnPropertyChanged("SelectPort");
            }
        }

         private string m_strHardwareVersion;
        /// <summary>
        /// 主控版本
        /// </summary>
        public string HardwareVersion
        {
            get { return m_strHardwareVersion; }
            set
            {
                m_strHardwareVersion = value;
                this.OnPropertyChanged("HardwareVersion");
            }
        }

        private int m_nDeviceIndex;
        /// <summary>
        /// 设备编号
        /// </summary>
        public int DeviceIndex
        {
            get { return m_nDeviceIndex; }
            set
            {
                m_nDeviceIndex = value;
                this.OnPropertyChanged("DeviceIndex");
            }
        }

        private string m_strFirmwareVersion;
        /// <summary>
        /// 固件版本
        /// </summary>
        public string FirmwareVersion
        {
            get { return m_strFirmwareVersion; }
            set
            {
                m_strFirmwareVersion = value;
                this.OnPropertyChanged("FirmwareVersion");
            }
        }

        private string m_strFirmwareTime;
        /// <summary>
        /// 固件编译时间
        /// </summary>
        public string FirmwareTime
        {
            get { return m_strFirmwareTime; }
            set
            {
                m_strFirmwareTime = value;
                this.OnPropertyChanged("FirmwareTime");
            }
        }
        private int m_nExtendType;
        /// <summary>
        /// 扩展卡类型
        /// </summary>
        public int  ExtendDeviceType
        {
            get { return m_nExtendType; }
            set
            {
                m_nExtendType = value;
                this.OnPropertyChanged("ExtendDeviceType");
            }
        }

        /// <summary>
        /// Stored as a byte, while the paired index is an int, so index = type - 1 cannot wrap when
        /// computed from this side.
        /// </summary>
        private byte m_nDistributorType;

        public byte DistributorType
        {
            get { return m_nDistributorType; }
            set
            {
                // Example: assigning 3 gives DisTypeIndex 2, and assigning 0 gives -1 because the
                // subtraction is done in int. Both names are raised, so a binding on either
                // property refreshes.
                m_nDistributorType = value;
                m_nDisTypeIndex = m_nDistributorType - 1;
                this.OnPropertyChanged("DistributorType");
                this.OnPropertyChanged("DisTypeIndex");
            }
        }

        private int m_nDisTypeIndex;

        /// <summary>
        /// Left out of XML so only DistributorType is persisted. When XmlSerializer restores
        /// DistributorType through its setter, this index is recomputed from it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int DisTypeIndex
        {
            get { return m_nDisTypeIndex; }
            set
            {
                m_nDisTypeIndex = value;
                // Reverse of the DistributorType setter: index 2 stores type 3. The byte cast
                // keeps only the low 8 bits, so in an unchecked context both index 255 and index
                // -1 store 0. Only DisTypeIndex's change is raised here; bindings on
                // DistributorType are not notified.
                m_nDistributorType = (byte)(m_nDisTypeIndex + 1);
                this.OnPropertyChanged("DisTypeIndex");
            }
        }

        /// <summary>
        /// Defaults: name "C6", device number "0", empty serial port, port 0, not connected,
        /// distributor type 240 and index 0. The fields are written directly, so the
        /// DistributorType setter's index update does not run here.
        /// </summary>
        public MainInfomationModel()
        {
            UILanguageDefn main = new UILanguageDefn();
            m_strMainName = "C6";
            m_strDeviceNo = "0";
            m_strSerialPort = "";
            m_nSelectPort = 0;
            m_nDistributorType = 240;
            m_bConnectedNormal = false;
            m_nDisTypeIndex = 0;
        }

        /// <summary>
        /// Copies every backing field, including both distributor fields exactly as stored, without
        /// going through the setters. As a result no notifications fire and the type/index pair is
        /// not recomputed.
        /// </summary>
        public MainInfomationModel(MainInfomationModel main)
        {
            this.m_strMainName = main.m_strMainName;
            this.m_strDeviceNo = main.m_strDeviceNo;
            this.m_strSerialPort = main.m_strSerialPort;
            this.m_nSelectPort = main.m_nSelectPort;
            this.m_nDeviceIndex = main.m_nDeviceIndex;
            this.m_strFirmwareTime = main.m_strFirmwareTime;
            this.m_strFirmwareVersion = main.m_strFirmwareVersion;
            this.m_strHardwareVersion = main.m_strHardwareVersion;
            this.m_nExtendType = main.m_nExtendType;
            this.m_nDistributorType = main.m_nDistributorType;
            this.m_bConnectedNormal = main.m_bConnectedNormal;
            this.m_nDisTypeIndex = main.m_nDisTypeIndex;
            this.main_type = main.main_type;
        }
    }
}

/*
 * Describes one monitored device for display: name, firmware and MCU versions, maker, port, packet
 * totals, distributor position, product and chip type, cabinet size, identifier and serial number.
 * Every setter stores the value and then passes the property's own name to the inherited
 * OnPropertyChanged. Nodes form a tree through ListMonitorNodes, which holds children of the same
 * type. The copy constructor rebuilds that tree node by node, so the copy and the source share no
 * child collection.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.LedMonitor
{
    /// <summary>
    /// 监测节点模型
    /// </summary>
    public class CMonitorNodeModel : ModelBase
    {
        // 设备名称
        private string m_strDeviceName = null;
        public string DeviceName
        {
            get
            {
                return m_strDeviceName;
            }
            set
            {
                m_strDeviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        // 固件
        private string m_strFirmware = null;
        /// <summary>
        /// Firmware and its time are stored as text exactly as given, and no format is checked
        /// here.
        /// </summary>
        public string Firmware
        {
            get { return m_strFirmware; }
            set { m_strFirmware = value; OnPropertyChanged("Firmware"); }
        }

        // 固件时间
        private string m_strFirmTime = null;
        public string FirmTime
        {
            get { return m_strFirmTime; }
            set { m_strFirmTime = value; OnPropertyChanged("FirmTime"); }
        }

        // 制造商
        private string m_strFactor = null;
        public string Factor
        {
            get { return m_strFactor; }
            set { m_strFactor = value; OnPropertyChanged("Factor"); }
        }

        // 端口
        private int m_nPort = 0;
        public int Port
        {
            get { return m_nPort; }
            set { m_nPort = value; OnPropertyChanged("Port"); }
        }

        // 总包数
        private int m_nAllPacket = 0;
        /// <summary>
        /// AllPacket is set independently of ErrorPacket, and nothing in this class ties the two
        /// counts together.
        /// </summary>
        public int AllPacket
        {
            get { return m_nAllPacket; }
            set { m_nAllPacket = value; OnPropertyChanged("AllPacket"); }
        }

        // 错误包数
        private int m_nErrorPacket = 0;
        public int ErrorPacket
        {
            get { return m_nErrorPacket; }
            set { m_nErrorPacket = value; OnPropertyChanged("ErrorPacket"); }
        }

        // 分配器索引
        private int m_nDistributorIndex = 0;
        public int DistributorIndex
        {
            get { return m_nDistributorIndex; }
            set { m_nDistributorIndex = value; OnPropertyChanged("DistributorIndex"); }
        }

        // 分配器端口
        private int m_nDistributorPort = 0;
        public int DistributorPort
        {
            get { return m_nDistributorPort; }
            set { m_nDistributorPort = value; OnPropertyChanged("DistributorPort"); }
        }

        // 产品类型
        private string m_strProductType = null;
        public string ProductType
        {
            get { return m_strProductType; }
            set { m_strProductType = value; OnPropertyChanged("ProductType"); }
        }

        // 箱体高度
        private string m_strHeight = null;
        /// <summary>
        /// Cabinet height and width are kept as strings, so any numeric use must parse them first.
        /// </summary>
        public string Height
        {
            get { return m_strHeight; }
            set { m_strHeight = value; OnPropertyChanged("Height"); }
        }

        // 箱体宽度
        private string m_strWidth = null;
        public string Width
        {
            get { return m_strWidth; }
            set { m_strWidth = value; OnPropertyChanged("Width"); }
        }

        // 芯片类型
        private string m_strChipType = null;
        public string ChipType
        {
            get { return m_strChipType; }
            set { m_strChipType = value; OnPropertyChanged("ChipType"); }
        }
        // 监测类型
        private MonitorNodeType m_MonitorNode;
        public MonitorNodeType MonitorNodeType
        {
            get { return m_MonitorNode; }
            set { m_MonitorNode = value; OnPropertyChanged("MonitorNodeType"); }
        }

        // MCU硬件
        private string m_strMcuHardWare = null;
        public string McuHardWare
        {
            get { return m_strMcuHardWare; }
            set { m_strMcuHardWare = value; OnPropertyChanged("McuHardWare"); }
        }

        // MCU固件
        private string m_strMcuFirmWare = null;
        public string McuFirmWare
        {
            get { return m_strMcuFirmWare; }
            set { m_strMcuFirmWare = value; OnPropertyChanged("McuFirmWare"); }
        }

        private string m_strDeviceIdentifier = null;
        public string DeviceIdentifier
        {
            get { return m_strDeviceIdentifier; }
            set { m_strDeviceIdentifier = value; OnPropertyChanged("DeviceIdentifier"); }
        }

        /// <summary>
        /// The parameterless constructor leaves this null, so readers must check for null before
        /// enumerating children.
        /// </summary>
        private ObservableCollection<CMonitorNodeModel> m_listMonitorNodes = null;
        public ObservableCollection<CMonitorNodeModel> ListMonitorNodes
        {
            get { return m_listMonitorNodes; }
            set { m_listMonitorNodes = value; OnPropertyChanged("ListMonitorNodes"); }
        }

        // 设备SN
        private string m_strDeviceSN = null;
        public string DeviceSN
        {
            get { return m_strDeviceSN; }
            set { m_strDeviceSN = value; OnPropertyChanged("DeviceSN"); }
        }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public CMonitorNodeModel()
        {

        }

        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="model"></param>
        public CMonitorNodeModel(CMonitorNodeModel model)
        {
            // Copies each backing field straight from the source, bypassing the setters, so no
            // change notification is raised while the copy is built. A null source throws
            // NullReferenceException on this first access.
            m_strDeviceName = model.m_strDeviceName;
            m_strFirmware = model.m_strFirmware;
            m_strFirmTime = model.m_strFirmTime;
            m_strFactor = model.m_strFactor;
            m_nPort = model.m_nPort;
            m_nAllPacket = model.m_nAllPacket;
            m_nErrorPacket = model.m_nErrorPacket;
            m_nDistributorPort = model.m_nDistributorPort;
            m_nDistributorIndex = model.m_nDistributorIndex;
            m_strProductType = model.m_strProductType;
            m_strHeight = model.m_strHeight;
            m_strWidth = model.m_strWidth;
            m_strChipType = model.m_strChipType;
            m_MonitorNode = model.m_MonitorNode;
            m_strMcuHardWare = model.m_strMcuHardWare;
            m_strMcuFirmWare = model.m_strMcuFirmWare;
            m_strDeviceIdentifier = model.m_strDeviceIdentifier;
            m_strDeviceSN = model.m_strDeviceSN;
            // When the source has no child list, the copy's list stays null. An empty source list
            // gives an empty, non-null copy.
            if (model.ListMonitorNodes != null)
            {
                // A fresh collection is made so that adding or removing children on the copy never
                // changes the source tree.
                m_listMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
                for (int i = 0; i < model.m_listMonitorNodes.Count; i++)
                {
                    // Each child goes through this same constructor, so the whole subtree is
                    // copied depth first. For example, a node with two children that each have one
                    // child produces four new nodes below the copy. The tree must contain no
                    // cycle, since a node that lists an ancestor would recurse without end.
                    m_listMonitorNodes.Add(new CMonitorNodeModel(model.m_listMonitorNodes[i]));
                }
                
            }
            
        }
    }
}

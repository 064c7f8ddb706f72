/*
 * Holds one fault entry for display: a device name, a sequence number, the monitor node type and
 * four integer fault fields for temperature, humidity, power and receiving card. Each setter
 * passes its property's own name to the inherited OnPropertyChanged. Entries nest through
 * ListErrorNodes, which is a collection of the same type, so faults can be arranged as a tree. The
 * constructor creates that collection empty, so callers can add children right away.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.LedMonitor
{
    /// <summary>
    /// 故障节点模型
    /// </summary>
    public class CErrorNodeModel : ModelBase
    {
        #region 故障节点属性

        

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

        // 序号
        private int m_index;
        public int m_Index
        {
            get
            {
                return m_index;
            }
            set
            {
                m_index = value;
                // The notified name is the property's own name m_Index, not the field name, so it
                // must change with the property if the property is renamed.
                OnPropertyChanged("m_Index");
            }
        }

        // 监测类型
        private MonitorNodeType m_MonitorNode;
        public MonitorNodeType MonitorNodeType
        {
            get { return m_MonitorNode; }
            set { m_MonitorNode = value; OnPropertyChanged("MonitorNodeType"); }
        }


        // 温度异常
        private int temperature;

        public int Temperature
        {
            get { return temperature; }
            set { temperature = value; OnPropertyChanged("Temperature"); }
        }

        // 湿度异常
        private int humidity;

        public int Humidity
        {
            get { return humidity; }
            set { humidity = value; OnPropertyChanged("Humidity"); }
        }

        // 电源故障
        private int power;

        public int Power
        {
            get { return power; }
            set { power = value; OnPropertyChanged("Power"); }
        }

        // 接受卡异常
        private int cardException;

        public int CardException
        {
            get { return cardException; }
            set { cardException = value; OnPropertyChanged("CardException"); }
        }




        private ObservableCollection<CErrorNodeModel> m_listErrorNodes = null;
        public ObservableCollection<CErrorNodeModel> ListErrorNodes
        {
            get { return m_listErrorNodes; }
            set { m_listErrorNodes = value; OnPropertyChanged("ListErrorNodes"); }
        }
        #endregion

        
        /// <summary>
        /// Always starts with an empty child collection, so ListErrorNodes is non-null unless a
        /// caller sets it to null.
        /// </summary>
        public CErrorNodeModel()
        {
            m_listErrorNodes = new ObservableCollection<CErrorNodeModel>();
        }
    }
}

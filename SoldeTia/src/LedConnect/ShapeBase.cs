/*
 * Models one cabinet on the connection diagram: its connection index, rotation, position and size,
 * plus the humidity, temperature, power, card state and time of last report taken from detection.
 * Each setter stores the value and notifies under the property's name. The nested enums each name
 * a single value; Power and CardException are plain ints, not these enum types.
 */
using System.Drawing;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// 连线图上的一个显示块（箱体）：位置、大小、连插序号、旋转，以及侦测到的状态
    /// </summary>
    public class ShapeBase : ModelBase
    {
        /// <summary>
        /// 电源状态（2：正常）
        /// </summary>
        public enum PowerControll
        {
            CLOSE = 2,
        }

        /// <summary>
        /// 副卡状态（1：异常）
        /// </summary>
        public enum CardState
        {
            ERROR = 1,
        }

        #region 变量
        private int m_nIndex;
        private byte m_byRotation;
        private Point m_ptLocation;
        private Size m_szSize;
        private int m_nHumidity;
        private int m_nTemperature;
        private int m_nPower;
        private int m_nCardException;
        private long m_lLastTime;
        #endregion

        #region 属性
        /// <summary>
        /// 连插序号，-1表示未编号
        /// </summary>
        public int Index
        {
            get { return m_nIndex; }
            set { m_nIndex = value; OnPropertyChanged("Index"); }
        }

        public byte Rotation
        {
            get { return m_byRotation; }
            set { m_byRotation = value; OnPropertyChanged("Rotation"); }
        }

        public Point Location
        {
            get { return m_ptLocation; }
            set { m_ptLocation = value; OnPropertyChanged("Location"); }
        }

        public Size Size
        {
            get { return m_szSize; }
            set { m_szSize = value; OnPropertyChanged("Size"); }
        }

        public int Humidity
        {
            get { return m_nHumidity; }
            set { m_nHumidity = value; OnPropertyChanged("Humidity"); }
        }

        public int Temperature
        {
            get { return m_nTemperature; }
            set { m_nTemperature = value; OnPropertyChanged("Temperature"); }
        }

        public int Power
        {
            get { return m_nPower; }
            set { m_nPower = value; OnPropertyChanged("Power"); }
        }

        public int CardException
        {
            get { return m_nCardException; }
            set { m_nCardException = value; OnPropertyChanged("CardException"); }
        }

        /// <summary>
        /// 最后一次收到状态的时间（毫秒）
        /// </summary>
        public long LastTime
        {
            get { return m_lLastTime; }
            set { m_lLastTime = value; OnPropertyChanged("LastTime"); }
        }
        #endregion

        public ShapeBase()
        {
            // Only Index has a non-zero default, so a new shape counts as unnumbered until an
            // index is assigned; all other fields start at zero or empty.
            m_nIndex = -1;
        }
    }
}

/*
 * XML-persisted description of a display area: serial port, capture IP, offsets, work mode, sensor
 * count and fan settings, plus a list of further DisplayModel entries, so one file can hold a tree
 * of displays. Each public property stores its value and calls OnPropertyChanged, and its
 * [XmlElement] name sets the element written to the file. SaveFile and ReadFile go through
 * XmlHelper and turn failures into false or null instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SoldeTia.Interaction
{
    /// <summary>
    /// 显示区域模型
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "DisplayInfo")]
    public class DisplayModel : ModelBase
    {
        private int index;
        /// <summary>
        /// 小盒子通信的串口
        /// </summary>
        private string serialPort;
        /// <summary>
        /// 捕获信息的IP
        /// </summary>
        private string ipAddress;
        /// <summary>
        /// x方向偏移量
        /// </summary>
        private int offsetX;
        /// <summary>
        /// y方向偏移量
        /// </summary>
        private int offsetY;
        /// <summary>
        /// 工作模式  0: 截屏；1: 循环播放
        /// </summary>
        private int workMode;
        /// <summary>
        /// 传感器个数
        /// </summary>
        private int sensorNum;
        /// <summary>
        /// 风扇工作模式  是否手动
        /// </summary>
        private bool autoFan;
        /// <summary>
        /// 风扇手动调节的转速
        /// </summary>
        private int fanTem;

        /// <summary>
        /// Null until assigned or read from a file; because it holds children of the same type, the
        /// XML can nest to any depth.
        /// </summary>
        private List<DisplayModel> displayList;

        [XmlElement(ElementName = "Index")]
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        [XmlElement(ElementName = "SerialPort")]
        public string SerialPort
        {
            get { return serialPort; }
            set
            {
                serialPort = value;
                OnPropertyChanged("SerialPort");
            }
        }

        [XmlElement(ElementName = "IpAddress")]
        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        [XmlElement(ElementName = "OffsetX")]
        public int OffsetX
        {
            get { return offsetX; }
            set
            {
                offsetX = value;
                OnPropertyChanged("OffsetX");
            }
        }

        [XmlElement(ElementName = "OffsetY")]
        public int OffsetY
        {
            get { return offsetY; }
            set
            {
                offsetY = value;
                OnPropertyChanged("OffsetY");
            }
        }

        /// <summary>
        /// The setter accepts any int, including codes outside the two documented modes.
        /// </summary>
        [XmlElement(ElementName = "WorkMode")]
        public int WorkMode
        {
            get { return workMode; }
            set
            {
                workMode = value;
                OnPropertyChanged("WorkMode");
            }
        }

        [XmlElement(ElementName = "SensorNum")]
        public int SensorNum
        {
            get { return sensorNum; }
            set
            {
                sensorNum = value;
                OnPropertyChanged("SensorNum");
            }
        }

        [XmlElement(ElementName = "AutoFan")]
        public bool AutoFan
        {
            get { return autoFan; }
            set
            {
                autoFan = value;
                OnPropertyChanged("AutoFan");
            }
        }

        [XmlElement(ElementName = "FanTem")]
        public int FanTem
        {
            get { return fanTem; }
            set
            {
                fanTem = value;
                OnPropertyChanged("FanTem");
            }
        }

        /// <summary>
        /// On a List property, [XmlElement] makes XmlSerializer write each child as a repeated
        /// DisplayList element directly inside the parent, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "DisplayList")]
        public List<DisplayModel> DisplayList
        {
            get { return displayList; }
            set
            {
                displayList = value;
                OnPropertyChanged("DisplayList");
            }
        }

        /// <summary>
        /// 将当前对象保存的文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SaveFile(string filePath)
        {
            // Any exception from opening, writing or serializing is caught and reported only as
            // false.
            try
            {
                // The empty root name makes SerializeToXml use the plain serializer, so the root
                // element comes from the [XmlRoot] DisplayInfo attribute; this.GetType()
                // serializes by the runtime type.
                XmlHelper.SerializeToXml(this, this.GetType(), filePath, string.Empty);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 从文件中读取
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DisplayModel ReadFile(string filePath)
        {
            try
            {
                // A missing file returns null before any serializer is built.
                if (!File.Exists(filePath))
                {
                    return null;
                }

                // Returns a new instance and leaves this object's values unread and unchanged, so
                // callers must take the return value.
                DisplayModel obj = (DisplayModel)XmlHelper.DeserializeFromXml(filePath, typeof(DisplayModel));
                return obj;
            }
            catch (Exception ex)
            {
                // Malformed XML or read errors also end here, so null means either no file or an
                // unreadable one.
                return null;
            }
        }
    }
}

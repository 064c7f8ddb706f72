/*
 * Player window layout and two groups of readings, written under the element name its container
 * gives it, PlayerInfo inside PlayerListModel. LocationX, LocationY, PlayerWidth and PlayerHeight
 * place the play area, and UseDefaultLocation is a separate flag that nothing in this class acts
 * on. Temperature, Humidity and Power plus their second-group versions hold plain ints. Every
 * property stores its value and then calls OnPropertyChanged, and with no constructor all of them
 * start at zero or false.
 */
using System;
using System.Xml.Serialization;

namespace SoldeTia.Interaction
{
    [Serializable]
    public class PlayerModel : ModelBase
    {
        /// <summary>
        /// 播放器所在x方向偏移量
        /// </summary>
        private int locationX;
        /// <summary>
        /// 播放器所在Y方向的偏移量
        /// </summary>
        private int locationY;
        /// <summary>
        /// 播放区域的宽
        /// </summary>
        private int playerWidth;
        /// <summary>
        /// 播放区域的高
        /// </summary>
        private int playerHeight;

        /// <summary>
        /// 是否使用playerlist中的布局信息
        /// </summary>
        private bool useDefaultLocation;

        /// <summary>
        /// 温度
        /// </summary>
        private int temperature;
        /// <summary>
        /// 湿度
        /// </summary>
        private int humidity;
        /// <summary>
        /// 功率
        /// </summary>
        private int power;

        /// <summary>
        /// 第二组温度
        /// </summary>
        private int temperature2;
        /// <summary>
        /// 第二组湿度
        /// </summary>
        private int humidity2;
        /// <summary>
        /// 第二组功率
        /// </summary>
        private int power2;

        /// <summary>
        /// 是否使用playerlist中的布局信息
        /// </summary>
        [XmlElement(ElementName = "UseDefaultLocation")]
        public bool UseDefaultLocation
        {
            // A flag only; nothing in this class reads it to change the location or size values.
            get { return useDefaultLocation; }
            set 
            {
                useDefaultLocation = value;
                OnPropertyChanged("UseDefaultLocation");
            }
        }

        /// <summary>
        /// 播放区域的高
        /// </summary>
        [XmlElement(ElementName = "PlayerHeight")]
        public int PlayerHeight 
        {
            // Height and width are stored independently, with no check that they are positive or
            // fit any screen.
            get { return playerHeight; }
            set 
            {
                playerHeight = value;
                OnPropertyChanged("PlayerHeight");
            }
        }

        /// <summary>
        /// 播放区域的宽
        /// </summary>
        [XmlElement(ElementName="PlayerWidth")]
        public int PlayerWidth 
        {
            get { return playerWidth; }
            set 
            {
                playerWidth = value;
                OnPropertyChanged("PlayerWidth");
            }
        }

        /// <summary>
        /// 播放器所在Y方向的偏移量
        /// </summary>
        [XmlElement(ElementName="LocationY")]
        public int LocationY 
        {
            // Offsets accept any int, negative included, and are written as LocationY and
            // LocationX elements.
            get { return locationY; }
            set 
            {
                locationY = value;
                OnPropertyChanged("LocationY");
            }
        }

        /// <summary>
        /// 播放器所在x方向偏移量
        /// </summary>
        [XmlElement(ElementName="LocationX")]
        public int LocationX 
        {
            get { return locationX; }
            set 
            {
                locationX = value;
                OnPropertyChanged("LocationX");
            }
        }

        /// <summary>
        /// 温度
        /// </summary>
        [XmlElement(ElementName = "Temperature")]
        public int Temperature 
        {
            // Readings are whole numbers, so fractional values must be converted before they are
            // stored.
            get { return temperature; }
            set 
            {
                temperature = value;
                OnPropertyChanged("Temperature");
            }
        }

        [XmlElement(ElementName= "Humidity")]
        public int Humidity 
        {
            // Humidity and Power have no summary comment but follow the same store-then-notify
            // pattern and are written as Humidity and Power elements.
            get { return humidity; }
            set 
            {
                humidity = value;
                OnPropertyChanged("Humidity");
            }
        }

        [XmlElement(ElementName = "Power")]
        public int Power
        {
            get { return power; }
            set 
            {
                power = value;
                OnPropertyChanged("Power");
            }
        }

        /// <summary>
        /// 第二组温度
        /// </summary>
        [XmlElement(ElementName = "Temperature2")]
        public int Temperature2 
        {
            // The second group mirrors the first with separate fields, separate notifications and
            // element names ending in 2; updating one group never changes the other.
            get { return temperature2; }
            set 
            {
                temperature2 = value;
                OnPropertyChanged("Temperature2");
            }
        }
        /// <summary>
        /// 第二组湿度
        /// </summary>
        [XmlElement(ElementName = "Humidity2")]
        public int Humidity2 
        {
            get { return humidity2; }
            set 
            {
                humidity2 = value;
                OnPropertyChanged("Humidity2");
            }
        }
        /// <summary>
        /// 第二组功率
        /// </summary>
        [XmlElement(ElementName = "Power2")]
        public int Power2 
        {
            get { return power2; }
            set 
            {
                power2 = value;
                OnPropertyChanged("Power2");
            }
        }
    }
}

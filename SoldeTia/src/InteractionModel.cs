/*
 * Bindable record of temperature, humidity, power and raw sensor bytes. Each setter raises a
 * change notification, and the XmlElement attributes set the element names XmlSerializer uses.
 */
using System.Xml.Serialization;

namespace SoldeTia
{
    namespace LedConnect
    {
        public class InteractionModel : ModelBase
        {
            private int temperature;
            private int humidity;

            private int power;
            private byte[] sensorData;

            [XmlElement(ElementName = "Temperature")]
            public int Temperature
            {
                get { return temperature; }
                set { temperature = value; OnPropertyChanged("Temperature"); }
            }
            [XmlElement(ElementName = "Humidity")]
            public int Humidity
            {
                get { return humidity; }
                set { humidity = value; OnPropertyChanged("Humidity"); }
            }

            [XmlElement(ElementName = "Power")]
            public int Power
            {
                get { return power; }
                set { power = value; OnPropertyChanged("Power"); }
            }

            /// <summary>
            /// XmlSerializer writes a byte array as base64 text. The setter keeps the array
            /// reference, so changing the array's contents raises no notification.
            /// </summary>
            [XmlElement(ElementName = "SensorData")]
            public byte[] SensorData
            {
                get { return sensorData; }
                set { sensorData = value; OnPropertyChanged("SensorData"); }
            }

            public InteractionModel()
            {
 
            }

        }
    }
}

/*
 * Describes one timed lighting step: a number, a start time as text, a brightness, and a colour
 * temperature that sets the red, green and blue levels. Setting ColorTem calls SelectColorTem,
 * whose Red, Green and Blue setters write a fixed RGB triple and notify before ColorTem's own
 * notification. The copy constructor and CopyData transfer start time, brightness, RGB and both
 * colour-temperature fields straight into the backing fields, without the lookup or any
 * notification.
 */
using System;

namespace SoldeTia.Light
{
    public class CTimingModel : ModelBase
    {
        // 编号
        private int m_nNo = 0;
        public int No
        {
            get { return m_nNo; }
            set { m_nNo = value; OnPropertyChanged("No"); }
        }


        // 设置的开始时间
        private string m_strStartTime = null;
        public string StartTime
        {
            get { return m_strStartTime; }
            set { m_strStartTime = value; OnPropertyChanged("StartTime"); }
        }

        // 设置的亮度
        private int m_nLight = 0;
        public int Light
        {
            get { return m_nLight; }
            set { m_nLight = value; OnPropertyChanged("Light"); }
        }

        // 色温
        private int m_nColorTem = 0;
        public int ColorTem
        {
            get
            {
                return m_nColorTem;
            }
            set
            {
                m_nColorTem = value;
                // The integer overload runs here: indexes 1 to 8 set a colour, and any other index
                // keeps the current RGB values. For ColorTem = 5 the triple is 255, 240, 225.
                SelectColorTem(m_nColorTem);
                OnPropertyChanged("ColorTem");
            }
        }

        // 选择的色温
        private string m_strColorTem = null;
        public string StrColorTem
        {
            get
            {
                return m_strColorTem;
            }
            set
            {
                m_strColorTem = value;
                OnPropertyChanged("StrColorTem");
            }
        }

        // 红
        private int m_nRed = 255;
        public int Red
        {
            get { return m_nRed; }
            set { m_nRed = value; OnPropertyChanged("Red"); }
        }

        // 绿
        private int m_nGreen = 255;
        public int Green
        {
            get { return m_nGreen; }
            set { m_nGreen = value; OnPropertyChanged("Green"); }
        }

        // 蓝
        private int m_nBlue = 255;
        public int Blue
        {
            get { return m_nBlue; }
            set { m_nBlue = value; OnPropertyChanged("Blue"); }
        }

        // 无参构造
        public CTimingModel()
        {
            // Reads the local clock once, so the hour and minute come from the same moment.
            DateTime currentTime = DateTime.Now;
            // Formats the start time as a two-digit hour and minute on a 24-hour clock, so 9:05
            // becomes 09:05 and 21:30 stays 21:30.
            m_strStartTime = string.Format("{0:d2}:{1:d2}", currentTime.Hour, currentTime.Minute);
            m_nColorTem = 0;
            m_nRed = 255;
            m_nGreen = 255;
            m_nBlue = 255;
        }

        // 带参数构造
        public CTimingModel(CTimingModel data)
        {
            // Takes the start time from the source rather than the clock, since the parameterless
            // constructor is not chained. No is not copied and stays 0.
            m_strStartTime = data.m_strStartTime;
            m_nLight = data.m_nLight;
            m_nRed = data.m_nRed;
            m_nGreen = data.m_nGreen;
            m_nBlue = data.m_nBlue;
            m_nColorTem = data.m_nColorTem;
            m_strColorTem = data.m_strColorTem;
        }

        // 复制对象
        public void CopyData(CTimingModel data)
        {
            // Overwrites this instance in place with the same fields as the copy constructor,
            // leaving No unchanged and raising no notification for the new values.
            m_strStartTime = data.m_strStartTime;
            m_nLight = data.m_nLight;
            m_nRed = data.m_nRed;
            m_nGreen = data.m_nGreen;
            m_nBlue = data.m_nBlue;
            m_nColorTem = data.m_nColorTem;
            m_strColorTem = data.m_strColorTem;
        }

        // 根据选择色温设置红绿蓝三基色
        private void SelectColorTem(string strSelect)
        {
            // Maps the labels 2800K to 9300K onto the same triples as indexes 1 to 8. A string
            // that matches no case, including null, leaves the colours unchanged.
            switch (strSelect)
            {
                case "2800K":
                {
                    Red = 255; Green = 200; Blue = 195; break;
                }
                case "3200K":
                {
                    Red = 255; Green = 205; Blue = 195; break;
                }
                case "4400K":
                {
                    Red = 255; Green = 220; Blue = 215; break;
                }
                case "5000K":
                {
                    Red = 255; Green = 255; Blue = 204; break;
                }
                case "5600K":
                {
                    Red = 255; Green = 240; Blue = 225; break;
                }
                case "6000K":
                {
                    Red = 255; Green = 255; Blue = 222; break;
                }
                case "6500K":
                {
                    Red = 255; Green = 255; Blue = 230; break;
                }
                case "9300K":
                {
                    Red = 230; Green = 255; Blue = 255; break;
                }
            }
        }

        private void SelectColorTem(int nSelect)
        {
            // For example, index 1 gives 255, 200, 195, while index 0, the default, matches
            // nothing.
            switch (nSelect)
            {
                case 1:{ Red = 255; Green = 200; Blue = 195; break; }
                case 2:{ Red = 255; Green = 205; Blue = 195; break; }
                case 3:{ Red = 255; Green = 220; Blue = 215; break; }
                case 4:{ Red = 255; Green = 255; Blue = 204; break; }
                case 5:{ Red = 255; Green = 240; Blue = 225; break; }
                case 6:{ Red = 255; Green = 255; Blue = 222; break; }
                case 7:{ Red = 255; Green = 255; Blue = 230; break; }
                case 8:{ Red = 230; Green = 255; Blue = 255; break; }
            }
        }
    }
}

/*
 * Holds one LED's output settings for data binding: brightness, RGB values, per-channel gains, a
 * colour-temperature preset number, and switch and lock flags. Two kinds of setter do more than
 * store. Each gain setter calls linkGainSet, which copies the new value into the other two gains
 * while IsLink is on. The ColorTem setter calls SelectColorTem, which overwrites Red, Green and
 * Blue with a fixed triple. Both helpers go through the public properties, so every value they
 * change raises its own notification.
 */
namespace SoldeTia.Light
{
    public class CLightModel : ModelBase 
    {
        private byte m_byLight;
        /// <summary>
        /// 亮度
        /// </summary>
        public byte Light
        {
            get { return m_byLight; }
            set
            {
                m_byLight = value;
                this.OnPropertyChanged("Light");
            }
        }

        private byte m_byRedGain;
        /// <summary>
        /// 红色增益
        /// </summary>
        public byte RedGain
        {
            get { return m_byRedGain; }
            set
            {
                m_byRedGain = value;
                linkGainSet(m_byRedGain);
                this.OnPropertyChanged("RedGain");
            }
        }

        private byte m_byGreenGain;
        /// <summary>
        /// 绿色增益
        /// </summary>
        public byte GreenGain
        {
            get { return m_byGreenGain; }
            set
            {
                m_byGreenGain = value;
                linkGainSet(m_byGreenGain);
                this.OnPropertyChanged("GreenGain");
            }
        }

        private byte m_byBlueGain;
        /// <summary>
        /// 蓝色增益
        /// </summary>
        public byte BlueGain
        {
            get { return m_byBlueGain; }
            set
            {
                m_byBlueGain = value;
                linkGainSet(m_byBlueGain);
                this.OnPropertyChanged("BlueGain");
            }
        }

        private bool m_isLink;
        /// <summary>
        /// 是否链接增益
        /// </summary>
        public bool IsLink
        {
            get { return m_isLink; }
            set
            {
                m_isLink = value;
                this.OnPropertyChanged("IsLink");
            }
        }

        private int m_nColorTem;
        /// <summary>
        /// 色温 设置
        /// </summary>
        public int ColorTem
        {
            get { return m_nColorTem; }
            set
            {
                m_nColorTem = value;
                SelectColorTem(m_nColorTem);
                this.OnPropertyChanged("ColorTem");
            }
        }

        private byte m_byRed;
        /// <summary>
        /// 红色设置
        /// </summary>
        public byte Red
        {
            get { return m_byRed; }
            set
            {
                m_byRed = value;
                this.OnPropertyChanged("Red");
            }
        }

        private byte m_byGreen;
        /// <summary>
        /// 绿色设置
        /// </summary>
        public byte Green
        {
            get { return m_byGreen; }
            set
            {
                m_byGreen = value;
                this.OnPropertyChanged("Green");
            }
        }

        private byte m_byBlue;
        /// <summary>
        /// 蓝色设置
        /// </summary>
        public byte Blue
        {
            get { return m_byBlue; }
            set
            {
                m_byBlue = value;
                this.OnPropertyChanged("Blue");
            }
        }

        private bool m_bLedSwitch;
        /// <summary>
        /// Led开关
        /// </summary>
        public bool LedSwitch
        {
            get { return m_bLedSwitch; }
            set
            {
                m_bLedSwitch = value;
                this.OnPropertyChanged("LedSwitch");
            }
        }

        private bool m_bLedLock;
        /// <summary>
        /// Led学习功能锁定
        /// </summary>
        public bool LedLock
        {
            get { return m_bLedLock; }
            set
            {
                m_bLedLock = value;
                this.OnPropertyChanged("LedLock");
            }
        }

        /// <summary>
        /// Starts with brightness and all three colours at 255, each gain at 0x80 (128), the switch
        /// on, IsLink off and ColorTem 0. Fields are written directly, so no notifications fire and
        /// linkGainSet does not run.
        /// </summary>
        public CLightModel()
        {
            m_byLight = 0xff;
            m_byRed = 0xff;
            m_byGreen = 0xff;
            m_byBlue = 0xff;
            m_byRedGain = 0x80;
            m_byGreenGain = 0x80;
            m_byBlueGain = 0x80;
            m_bLedSwitch = true;
        }

        /// <summary>
        /// Acts only while IsLink is true. Each gain that differs from byValue is set through its
        /// property, and that setter calls back here; the nested calls stop once all three gains
        /// match. Example with IsLink on and all gains at 128: setting RedGain to 50 sets
        /// GreenGain, whose call sets BlueGain. Notifications then arrive as BlueGain, GreenGain
        /// and finally RedGain. Turning IsLink on does not equalise the gains by itself; only the
        /// next gain change does.
        /// </summary>
        void linkGainSet(byte byValue)
        {
            if(this.IsLink)
            {
                if(this.RedGain != byValue)
                {
                    this.RedGain = byValue;
                }
                if (this.GreenGain != byValue)
                {
                    this.GreenGain = byValue;
                }
                if(this.BlueGain != byValue)
                {
                    this.BlueGain = byValue;
                }
            }
        }

        /// <summary>
        /// Maps a preset number to a fixed RGB triple written through Red, Green and Blue; 0 and
        /// any number without a case leave the colours unchanged. Example: ColorTem = 4 sets Red
        /// 255, Green 255 and Blue 0xCC (204). ColorTem's setter stores the number before calling
        /// here, so its own notification comes after the three colour notifications.
        /// </summary>
        void SelectColorTem(int nSelect)
        {
            switch(nSelect)
            {
                case 0:
                    break;
                case 1:
                    Red = 255;
                    Green = 200;
                    Blue = 195;
                    break;
                case 2:
                    Red = 255;
                    Green = 205;
                    Blue = 195;
                    break;
                case 3:
                    Red = 255;
                    Green = 220;
                    Blue = 215;
                    break;
                case 4:
                    Red = 255;
                    Green = 255;
                    Blue = 0xcc;
                    break;
                case 5:
                    Red = 255;
                    Green = 240;
                    Blue = 225;
                    break;
                case 6:
                    Red = 255;
                    Green = 255;
                    Blue = 0xde;
                    break;
                case 7:
                    Red = 255;
                    Green = 255;
                    Blue = 230;
                    break;
                case 8:
                    Red = 0xe6;
                    Green = 255;
                    Blue = 255;
                    break;
            }
        }
    }
}

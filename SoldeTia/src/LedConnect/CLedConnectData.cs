/*
 * Bundles the settings for one screen connection as bindable properties: main-port entries, two
 * sizes, packet length, count and interval, and a flag count. Each setter stores the value and
 * then calls OnPropertyChanged with the property's name. The constructor supplies the starting
 * port entries and sizes.
 */
using System.Drawing;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// led屏管理器接收卡数据项
    /// </summary>
    public class CLedConnectData : ModelBase
    {
        private CMainPortData[] m_cMainPortData;
        /// <summary>
        /// 单视图传输大小
        /// </summary>
        private Size m_loadmode;
        /// <summary>
        /// 单视图显示大小
        /// </summary>
        private Size m_disLoadMode;
        /// <summary>
        /// 数据包的大小
        /// </summary>
        private int m_packeLen;
        /// <summary>
        /// 数据包的个数
        /// </summary>
        private int m_packeNum;
        /// <summary>
        /// 数据包间隔
        /// </summary>
        private int m_packeInterva;
        private int m_hflagNum;
        public CMainPortData[] MainPortData
        {
            get { return m_cMainPortData; }
            set
            {
                m_cMainPortData = value;
                OnPropertyChanged("MainPortData");
            }
        }
        public Size LoadMode
        {
            get { return m_loadmode; }
            set
            {
                m_loadmode = value;
                OnPropertyChanged("LoadMode");
            }
        }
        public Size DisLoadMode
        {
            get { return m_disLoadMode; }
            set
            {
                m_disLoadMode = value;
                OnPropertyChanged("DisLoadMode");
            }
        }
        public int PackeLen
        {
            get { return m_packeLen; }
            set
            {
                m_packeLen = value;
                OnPropertyChanged("PackeLen");
            }
        }
        public int PackeNum
        {
            get { return m_packeNum; }
            set
            {
                m_packeNum = value;
                OnPropertyChanged("PackeNum");
            }
        }
        public int PackeInterva
        {
            get { return m_packeInterva; }
            set
            {
                m_packeInterva = value;
                OnPropertyChanged("PackeInterva");
            }
        }
        public int HFlagNum
        {
            get { return m_hflagNum; }
            set
            {
                m_hflagNum = value;
                OnPropertyChanged("HFlagNum");
            }
        }

        public CLedConnectData()
        {
            // Starts with exactly four CMainPortData entries, each created so that none is null.
            // The MainPortData setter can later replace the array with one of any length, or with
            // null.
            this.m_cMainPortData = new CMainPortData[4];
            for (int i = 0; i < 4; i++)
            {
                this.m_cMainPortData[i] = new CMainPortData();
            }
            // The default sizes are written to the fields rather than through LoadMode and
            // DisLoadMode, so construction raises no notification for them. The packet and flag
            // counters stay at 0.
            m_loadmode = new Size(512, 1200);
            m_disLoadMode = new Size(1920, 32);
        }
    }
}

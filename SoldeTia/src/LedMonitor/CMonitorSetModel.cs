/*
 * Holds the user's monitoring settings as boolean switches: screen types S30 to S65, processor
 * types Vcs and Dmx, two display switches, and receiving card types Micro1Dot5 to Micro3b. It also
 * holds a terminal count, a report switch and a report path. Each setter stores the value and
 * passes the property's own name to the inherited OnPropertyChanged. The parameterless constructor
 * fills in defaults, the copy constructor clones another instance, and CopySettingParameter
 * overwrites an existing instance in place. All three write the backing fields directly.
 */
namespace SoldeTia.LedMonitor
{
    /// <summary>
    /// 监测设置模型类
    /// </summary>
    public class CMonitorSetModel : ModelBase
    {

        // 屏体类型
        private bool m_bS35 = false;
        /// <summary>
        /// The screen-type switches are independent flags rather than a single choice. Any number
        /// of them can be true at once, and the parameterless constructor turns all nine on.
        /// </summary>
        public bool S35
        {
            get { return m_bS35; }
            set { m_bS35 = value; OnPropertyChanged("S35"); }
        }

        private bool m_bS38 = false;
        public bool S38
        {
            get { return m_bS38; }
            set { m_bS38 = value; OnPropertyChanged("S38"); }
        }

        private bool m_bS51 = false;
        public bool S51
        {
            get { return m_bS51; }
            set { m_bS51 = value; OnPropertyChanged("S51"); }
        }

        private bool m_bS53 = false;
        public bool S53
        {
            get { return m_bS53; }
            set { m_bS53 = value; OnPropertyChanged("S53"); }
        }

        private bool m_bS55 = false;
        public bool S55
        {
            get { return m_bS55; }
            set { m_bS55 = value; OnPropertyChanged("S55"); }
        }

        private bool m_bS58 = false;
        public bool S58
        {
            get { return m_bS58; }
            set { m_bS58 = value; OnPropertyChanged("S58"); }
        }

        private bool m_bS60 = false;
        public bool S60
        {
            get { return m_bS60; }
            set { m_bS60 = value; OnPropertyChanged("S60"); }
        }

        private bool m_bS65 = false;
        public bool S65
        {
            get { return m_bS65; }
            set { m_bS65 = value; OnPropertyChanged("S65"); }
        }

        private bool m_bS30 = false;
        public bool S30
        {
            get { return m_bS30; }
            set { m_bS30 = value; OnPropertyChanged("S30"); }
        }


        // 处理器类型
        private bool m_bVcs = false;
        /// <summary>
        /// Vcs and Dmx are independent flags as well, and both default to true.
        /// </summary>
        public bool Vcs
        {
            get { return m_bVcs; }
            set { m_bVcs = value; OnPropertyChanged("Vcs"); }
        }

        private bool m_bDmx = false;
        public bool Dmx
        {
            get { return m_bDmx; }
            set { m_bDmx = value; OnPropertyChanged("Dmx"); }
        }

        // 显示
        private bool m_bGigabitShow = false;
        /// <summary>
        /// GigabitShow and MicroShow are separate flags. The default constructor sets the first to
        /// true and the second to false.
        /// </summary>
        public bool GigabitShow
        {
            get { return m_bGigabitShow; }
            set { m_bGigabitShow = value; OnPropertyChanged("GigabitShow"); }
        }

        private bool m_bMicroShow = false;
        public bool MicroShow
        {
            get { return m_bMicroShow; }
            set { m_bMicroShow = value; OnPropertyChanged("MicroShow"); }
        }

        // 接收卡类型
        private bool m_bMicro1Dot5 = false;
        /// <summary>
        /// Of the ten card-type flags, the default constructor turns on only Micro1Dot8, Micro1Dot9
        /// and Micro2Dot4. The rest keep their false initializers.
        /// </summary>
        public bool Micro1Dot5
        {
            get { return m_bMicro1Dot5; }
            set { m_bMicro1Dot5 = value; OnPropertyChanged("Micro1Dot5"); }
        }

        private bool m_bMicro1Dot6 = false;
        public bool Micro1Dot6
        {
            get { return m_bMicro1Dot6; }
            set { m_bMicro1Dot6 = value; OnPropertyChanged("Micro1Dot6"); }
        }

        private bool m_bMicro1Dot7 = false;
        public bool Micro1Dot7
        {
            get { return m_bMicro1Dot7; }
            set { m_bMicro1Dot7 = value; OnPropertyChanged("Micro1Dot7"); }
        }

        private bool m_bMicro1Dot8 = false;
        public bool Micro1Dot8
        {
            get { return m_bMicro1Dot8; }
            set { m_bMicro1Dot8 = value; OnPropertyChanged("Micro1Dot8"); }
        }

        private bool m_bMicro1Dot9 = false;
        public bool Micro1Dot9
        {
            get { return m_bMicro1Dot9; }
            set { m_bMicro1Dot9 = value; OnPropertyChanged("Micro1Dot9"); }
        }

        private bool m_bMicro2Dot2 = false;
        public bool Micro2Dot2
        {
            get { return m_bMicro2Dot2; }
            set { m_bMicro2Dot2 = value; OnPropertyChanged("Micro2Dot2"); }
        }

        private bool m_bMicro2Dot3 = false;
        public bool Micro2Dot3
        {
            get { return m_bMicro2Dot3; }
            set { m_bMicro2Dot3 = value; OnPropertyChanged("Micro2Dot3"); }
        }

        private bool m_bMicro2Dot4 = false;
        public bool Micro2Dot4
        {
            get { return m_bMicro2Dot4; }
            set { m_bMicro2Dot4 = value; OnPropertyChanged("Micro2Dot4"); }
        }

        private bool m_bMicro3a = false;
        public bool Micro3a
        {
            get { return m_bMicro3a; }
            set { m_bMicro3a = value; OnPropertyChanged("Micro3a"); }
        }

        private bool m_bMicro3b = false;
        public bool Micro3b
        {
            get { return m_bMicro3b; }
            set { m_bMicro3b = value; OnPropertyChanged("Micro3b"); }
        }

        // 终端数量
        private int m_nMonitorCount = 0;
        /// <summary>
        /// Defaults to zero, and nothing in this class checks it against a range.
        /// </summary>
        public int MonitorCount
        {
            get { return m_nMonitorCount; }
            set { m_nMonitorCount = value; OnPropertyChanged("MonitorCount"); }
        }

        private bool m_bReport = false;
        public bool Report
        {
            get { return m_bReport; }
            set { m_bReport = value; OnPropertyChanged("Report"); }
        }

        // 报告路径
        private string m_strReportPath = null;
        /// <summary>
        /// The default constructor sets an empty string, not null. A copy takes whatever the source
        /// holds, including null.
        /// </summary>
        public string ReportPath
        {
            get { return m_strReportPath; }
            set { m_strReportPath = value; OnPropertyChanged("ReportPath"); }
        }

        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="model"></param>
        public CMonitorSetModel(CMonitorSetModel model)
        {
            // Copies all twenty-six setting fields from the source into the new instance,
            // bypassing the setters. A null source throws NullReferenceException.
            m_bS35 = model.m_bS35;
            m_bS38 = model.m_bS38;
            m_bS51 = model.m_bS51;
            m_bS53 = model.m_bS53;
            m_bS55 = model.m_bS55;
            m_bS58 = model.m_bS58;
            m_bS60 = model.m_bS60;
            m_bS65 = model.m_bS65;
            m_bS30 = model.m_bS30;
            m_bVcs = model.m_bVcs;
            m_bDmx = model.m_bDmx;
            m_bMicro1Dot5 = model.m_bMicro1Dot5;
            m_bMicro1Dot6 = model.m_bMicro1Dot6;
            m_bMicro1Dot7 = model.m_bMicro1Dot7;
            m_bMicro1Dot8 = model.m_bMicro1Dot8;
            m_bMicro1Dot9 = model.m_bMicro1Dot9;
            m_bMicro2Dot2 = model.m_bMicro2Dot2;
            m_bMicro2Dot3 = model.m_bMicro2Dot3;
            m_bMicro2Dot4 = model.m_bMicro2Dot4;
            m_bMicro3a = model.m_bMicro3a;
            m_bMicro3b = model.m_bMicro3b;
            m_bGigabitShow = model.m_bGigabitShow;
            m_bMicroShow = model.m_bMicroShow;
            m_nMonitorCount = model.m_nMonitorCount;
            m_bReport = model.m_bReport;
            // Only the string reference is copied. Strings are immutable, so the two instances
            // cannot affect each other through it.
            m_strReportPath = model.m_strReportPath;
        }

        /// <summary>
        /// 无参构造
        /// </summary>
        public CMonitorSetModel()
        {
            // Defaults are every screen type, both processors, three card types and gigabit
            // display on; micro display and report off; and a count of zero. Any field not listed
            // here keeps its declared initializer.
            m_bS35 = true;
            m_bS38 = true;
            m_bS51 = true;
            m_bS53 = true;
            m_bS55 = true;
            m_bS58 = true;
            m_bS60 = true;
            m_bS65 = true;
            m_bS30 = true;
            m_bVcs = true;
            m_bDmx = true;
            m_bMicro1Dot8 = true;
            m_bMicro1Dot9 = true;
            m_bMicro2Dot4 = true;
            m_bGigabitShow = true;
            m_bMicroShow = false;
            m_nMonitorCount = 0;
            m_bReport = false;
            // Uses an empty string rather than null, so the path can be read or bound without a
            // null check on a fresh instance.
            m_strReportPath = "";
        }


        #region 方法
        /// <summary>
        /// 设置参数赋值
        /// </summary>
        public bool CopySettingParameter(CMonitorSetModel model)
        {
            // Overwrites this instance with the source's values field by field, using the same
            // twenty-six assignments as the copy constructor, so both must be updated together
            // when a setting is added. Because the setters are bypassed, no OnPropertyChanged call
            // is made, and this method does not notify a bound view of the new values.
            m_bS35 = model.m_bS35;
            m_bS38 = model.m_bS38;
            m_bS51 = model.m_bS51;
            m_bS53 = model.m_bS53;
            m_bS55 = model.m_bS55;
            m_bS58 = model.m_bS58;
            m_bS60 = model.m_bS60;
            m_bS65 = model.m_bS65;
            m_bS30 = model.m_bS30;
            m_bVcs = model.m_bVcs;
            m_bDmx = model.m_bDmx;
            m_bMicro1Dot5 = model.m_bMicro1Dot5;
            m_bMicro1Dot6 = model.m_bMicro1Dot6;
            m_bMicro1Dot7 = model.m_bMicro1Dot7;
            m_bMicro1Dot8 = model.m_bMicro1Dot8;
            m_bMicro1Dot9 = model.m_bMicro1Dot9;
            m_bMicro2Dot2 = model.m_bMicro2Dot2;
            m_bMicro2Dot3 = model.m_bMicro2Dot3;
            m_bMicro2Dot4 = model.m_bMicro2Dot4;
            m_bMicro3a = model.m_bMicro3a;
            m_bMicro3b = model.m_bMicro3b;
            m_bGigabitShow = model.m_bGigabitShow;
            m_bMicroShow = model.m_bMicroShow;
            m_nMonitorCount = model.m_nMonitorCount;
            m_bReport = model.m_bReport;
            m_strReportPath = model.m_strReportPath;
            // Always returns true, so the result carries no success or failure information.
            return true;
        }
        #endregion
    }
}

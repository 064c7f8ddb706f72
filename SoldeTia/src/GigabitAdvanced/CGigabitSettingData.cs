/*
 * Holds the gigabit card settings as a general region of timing, layout, dot-order and pin-order
 * values plus a gamma region. Most general values are private fields behind properties whose
 * setters store the value and then call OnPropertyChanged with the property's own name. A few
 * properties share storage: Clock and DclkDiv both read and write m_nClock, and FrameNum and
 * FrameRate both work through m_strFrameRate. The constructor writes defaults straight into the
 * fields. The raw file bytes and file name travel alongside the settings.
 */
namespace SoldeTia.GigabitAdvanced
{
    public class CGigabitSettingData : ModelBase
    {
        #region 常规设置
        /// <summary>
        /// Backing field of BulidTime; stays null until assigned, because the constructor leaves it
        /// unset.
        /// </summary>
        private string     m_strBulidTime;
        private int  m_nGigabitCardType;          // 类型
        private int  m_nChipType;     // 驱动芯片
        private int  m_nLoadX ;          // 负载宽度
        private int  m_nLoadY ;          // 负载高度
        /// <summary>
        /// Shared by Clock and DclkDiv, which show the same stored value with an offset of 6
        /// between them.
        /// </summary>
        private int  m_nClock;           // 输出时钟
        private int  m_nDutyRate ;       // 扫描比
        private int  m_nGrayLevel;       // 灰度级数
        private int  m_nInlinePeriod;    // 连线周期
        private int  m_nRgbOrder ;       // RGB顺序
        private int  m_nBreakUpMuti;     // 分割复用
        /// <summary>
        /// Public, unlike its neighbours, so code can write it directly without going through
        /// NoSign and without a change notification.
        /// </summary>
        public int  m_nNoSign;            // 无标志位
        private int  m_nOECompensate;    // OE补偿
        private int  m_nFrameNum;        // 刷新频率
        private int  m_nChangeGrayTime;   // 灰度变换
        private int  m_nChangeLineTime;   // 换行周期
        private int  m_nChangeScanMoment; // 转换时刻
        /// <summary>
        /// An int that backs FrameRate and is also the value the FrameNum getter computes from;
        /// FrameNum's setter overwrites it.
        /// </summary>
        private int  m_strFrameRate;     // 刷新倍频
        /// <summary>
        /// An int that backs Refnum; the constructor sets it to 1.
        /// </summary>
        private int  m_strRefnum ;       // 换组复用
        /// <summary>
        /// Kept as text, as is the luminance value below; both are null until assigned.
        /// </summary>
        private string m_strRefreshRate ;   // 实际刷新率
        private string m_strLuminanceEfficiency ; // 亮度系数
        private int m_nMinOE ;           // 最低允许OE
        private int  m_nDotX ;           // 显示宽度
        private int  m_nDotY ;           // 显示高度
        private int  m_nLineDecoding ;   // 线路译码
        private int  m_nChipChannel ;     // 芯片输出通道数
        private int  m_nDataGroup ;       // 传输数据组数
        private int  m_nScanNumIndex;    // 扫描序列号
        private bool m_isOffline;         // 是否使用离线模式
        private int m_nLatNumA;          // Lat Num A
        private int m_nLatNumB;          // Lat Num B
        private int  m_nOeDelayNum;       // OE Delay Num
        private int  m_nOeNum;           // OE Num
        private int m_nOeMin;             // OE Min
        private int  m_nWeightBasisA;     // Weight Basic A
        private int  m_nWeightBasisB;     // Weight Basic B
        private int m_nAftergLowEndTime; // 关输出时间 
        private int m_nGclkPhase ;       // GCLK相位
        private int m_nDclkPhase ;       // DCLK相位
        /// <summary>
        /// Null until assigned, because the constructor does not allocate it.
        /// </summary>
        public byte[] m_byFileData { get; set; }        // 原始数据文件
        public string m_strFileName { get; set; }   // 原始文件名 
        
        // 字节6 (3.2显特异功能)
        private int m_nExtendSet;            // 扩展功能设置       // 预留给扫描插值
        /// <summary>
        /// Byte-typed like the other dot and scan order fields in this group, so their properties
        /// hold only 0 to 255.
        /// </summary>
        private byte m_nF8DotOrder;            // F8点序编码         // 预留给面板电流编程
        private byte m_nB8DotOrder;            // B8点序编码
        private byte m_nF8B8DotSwap;           // F8与F8点交换设置
        private byte m_nF8B8DotLine;           // F8B8点这行
        private byte m_nF16B16DotLine;         // F16B16点这行
        private byte m_nScanOrder;             // 扫描序号编码
        private byte m_nUnidirection;          // 设置单向扫描

        // 字节7
        private int m_nJ1Order;          // J1管脚序列
        /// <summary>
        /// J1 through J12 are set to 1 through 12 in the constructor, so each pin starts out in its
        /// own position.
        /// </summary>
        private int m_nJ2Order;          // J2管脚序列
        private int m_nJ3Order;          // J3管脚序列
        private int m_nJ4Order;          // J4管脚序列
        private int m_nJ5Order;          // J5管脚序列
        private int m_nJ6Order;          // J6管脚序列
        private int m_nJ7Order;          // J7管脚序列
        private int m_nJ8Order;          // J8管脚序列
        private int m_nJ9Order;          // J9管脚序列
        private int m_nJ10Order;        // J10管脚序列
        private int m_nJ11Order;        // J11管脚序列
        private int m_nJ12Order;        // J12管脚序列
        /// <summary>
        /// 生成日期
        /// </summary>
        public string BulidTime
        {
            get { return m_strBulidTime; }
            set
            {
                m_strBulidTime = value;
                // The field is written before the notification, so a listener that reads BulidTime
                // back sees the new value; every notifying setter below keeps this
                // store-then-notify order.
                OnPropertyChanged("BulidTime");
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public int GigabitCardType
        {
            get { return m_nGigabitCardType; }
            set
            {
                // Neither this setter nor the others check ranges; any int is stored as given.
                m_nGigabitCardType = value;
                OnPropertyChanged("GigabitCardType");
            }
        }
        /// <summary>
        /// 驱动芯片
        /// </summary>
        public int ChipType
        {
            get { return m_nChipType; }
            set 
            {
                m_nChipType = value;
                OnPropertyChanged("ChipType");
            }
        }
        /// <summary>
        /// 负载宽度
        /// </summary>
        public int LoadX
        {
            // Starts at 4, as does LoadY, set by the constructor.
            get { return m_nLoadX; }
            set 
            {
                m_nLoadX = value;
                OnPropertyChanged("LoadX");
            }
        }
        /// <summary>
        /// 负载高度
        /// </summary>
        public int LoadY
        {
            get { return m_nLoadY; }
            set 
            { 
                m_nLoadY = value;
                OnPropertyChanged("LoadY");
            }
        }
        /// <summary>
        /// 输出时钟
        /// </summary>
        public int Clock
        {
            get { return m_nClock; }
            set
            {
                m_nClock = value;
                OnPropertyChanged("Clock");
            }
        }
        /// <summary>
        /// 输出时钟
        /// </summary>
        public int DclkDiv
        {
            // Reads as m_nClock plus 6; for example, a stored Clock of 2 reads back here as 8.
            get { return m_nClock + 6; }
            set
            {
                // Subtracts 6 before storing, so setting 8 gives Clock 2, and a value below 6
                // leaves m_nClock negative.
                m_nClock = value - 6;
                OnPropertyChanged("DclkDiv");
            }
        }
        /// <summary>
        /// 扫描比
        /// </summary>
        public int DutyRate
        {
            get { return m_nDutyRate; }
            set 
            {
                m_nDutyRate = value;
                OnPropertyChanged("DutyRate");
            }
        }
        /// <summary>
        /// 灰度级数
        /// </summary>
        public int GrayLevel
        {
            // Starts at 2, set by the constructor.
            get { return m_nGrayLevel; }
            set
            {
                m_nGrayLevel = value;
                OnPropertyChanged("GrayLevel");
            }
        }
        /// <summary>
        /// 连线周期
        /// </summary>
        public int InlinePeriod
        {
            get { return m_nInlinePeriod; }
            set 
            {
                m_nInlinePeriod = value;
                OnPropertyChanged("InlinePeriod");
            }
        }
        /// <summary>
        /// RGB顺序
        /// </summary>
        public int RgbOrder
        {
            get { return m_nRgbOrder; }
            set 
            {
                m_nRgbOrder = value;
                OnPropertyChanged("RgbOrder");
            }
        }
        /// <summary>
        /// 分割复用
        /// </summary>
        public int BreakUpMuti
        {
            // Starts at 1, set by the constructor.
            get { return m_nBreakUpMuti; }
            set
            {
                m_nBreakUpMuti = value;
                OnPropertyChanged("BreakUpMuti");
            }
        }
        /// <summary>
        /// 无标志位
        /// </summary>
        public int NoSign
        {
            get { return m_nNoSign; }
            set 
            {
                m_nNoSign = value;
                OnPropertyChanged("NoSign");
            }
        }
        /// <summary>
        /// OE补偿
        /// </summary>
        public int OECompensate
        {
            get { return m_nOECompensate; }
            set 
            {
                m_nOECompensate = value; OnPropertyChanged("OECompensate");
            }
        }
        /// <summary>
        /// 刷新频率
        /// </summary>
        public int FrameNum
        {
            // Computed rather than read from m_nFrameNum: 60 minus 30 times FrameRate, so
            // FrameRate 0 gives 60 and FrameRate 1 gives 30.
            get { return 60 - m_strFrameRate * 30; }
            set 
            {
                m_nFrameNum = value; 
                // Keeps the remainder after whole multiples of 60 and then integer-divides by 30:
                // setting 60 gives 0 and reads back 60, setting 30 gives 1 and reads back 30, and
                // setting 45 also gives 1 and reads back 30.
                m_strFrameRate = (m_nFrameNum % 60) / 30 ;
                OnPropertyChanged("FrameNum");
            }
        }
        /// <summary>
        /// 灰度变换
        /// </summary>
        public int ChangeGrayTime
        {
            // Starts at 3, set by the constructor.
            get { return m_nChangeGrayTime; }
            set 
            { 
                m_nChangeGrayTime = value;
                OnPropertyChanged("ChangeGrayTime");

            }
        }
        /// <summary>
        /// 换行周期
        /// </summary>
        public int ChangeLineTime
        {
            // Starts at 1000, set by the constructor.
            get { return m_nChangeLineTime; }
            set 
            { 
                m_nChangeLineTime = value;
                OnPropertyChanged("ChangeLineTime");
            }
        }
        /// <summary>
        /// 转换时刻
        /// </summary>
        public int ChangeScanMoment
        {
            get { return m_nChangeScanMoment; }
            set 
            { 
                m_nChangeScanMoment = value;
                OnPropertyChanged("ChangeScanMoment");
            }
        }
        /// <summary>
        /// 刷新倍频
        /// </summary>
        public int FrameRate
        {
            // Shares m_strFrameRate with FrameNum, so a value set here changes what FrameNum reads
            // back.
            get { return m_strFrameRate; }
            set 
            { 
                m_strFrameRate = value;
                OnPropertyChanged("FrameRate");
            }
        }
        /// <summary>
        /// 换组复用
        /// </summary>
        public int Refnum
        {
            get { return m_strRefnum; }
            set 
            { 
                m_strRefnum = value;
                OnPropertyChanged("Refnum");
            }
        }
        /// <summary>
        /// 实际刷新率
        /// </summary>
        public string RefreshRate
        {
            get { return m_strRefreshRate; }
            set 
            { 
                m_strRefreshRate = value;
                OnPropertyChanged("RefreshRate");
            }
        }
        /// <summary>
        /// 亮度系数
        /// </summary>
        public string LuminanceEfficiency
        {
            get { return m_strLuminanceEfficiency; }
            set 
            { 
                m_strLuminanceEfficiency = value;
                OnPropertyChanged("LuminanceEfficiency");
            }
        }
        /// <summary>
        /// 最低允许OE
        /// </summary>
        public int MinOE
        {
            get { return m_nMinOE; }
            set 
            {
                m_nMinOE = value;
                OnPropertyChanged("MinOE");
            }
        }
        /// <summary>
        /// 显示宽度
        /// </summary>
        public int DotX
        {
            // Display area starts at 32 by 32, with DotY, while the load area starts at 4 by 4.
            get { return m_nDotX; }
            set 
            {
                m_nDotX = value;
                OnPropertyChanged("DotX");
            }
        }
        /// <summary>
        /// 显示高度
        /// </summary>
        public int DotY
        {
            get { return m_nDotY; }
            set 
            {
                m_nDotY = value;
                OnPropertyChanged("DotY");
            }
        }
        /// <summary>
        /// 线路译码
        /// </summary>
        public int LineDecoding
        {
            get { return m_nLineDecoding; }
            set 
            {
                m_nLineDecoding = value;
                OnPropertyChanged("LineDecoding");
            }
        }
        /// <summary>
        /// 芯片输出通道数
        /// </summary>
        public int ChipChannel { 
            // Starts at 16 channels, and DataGroup below starts at 2, both from the constructor.
            get { return m_nChipChannel; }
            set 
            { 
                m_nChipChannel = value;
                OnPropertyChanged("ChipChannel");
            }
        }
        /// <summary>
        /// 传输数据组数
        /// </summary>
        public int DataGroup
        {
            get { return m_nDataGroup; }
            set 
            { 
                m_nDataGroup = value;
                OnPropertyChanged("DataGroup");
            }
        }

        /// <summary>
        /// Public auto-property that backs ScanDirection; assigning it directly raises no
        /// ScanDirection notification.
        /// </summary>
        public int m_nScanDirection { get;set; }
        public int ScanDirection
        {
            get { return m_nScanDirection; }
            set 
            {
                m_nScanDirection = value;
                OnPropertyChanged("ScanDirection");
            }
        }
        /// <summary>
        /// 扫描序列号
        /// </summary>
        public int ScanNumIndex
        {
            get { return m_nScanNumIndex; }
            set 
            {
                m_nScanNumIndex = value;
                OnPropertyChanged("ScanNumIndex");
            }
        }
        /// <summary>
        /// 是否使用离线模式
        /// </summary>
        public bool IsOffline
        {
            // Starts false, because the constructor does not set it.
            get { return m_isOffline; }
            set 
            {
                m_isOffline = value;
                OnPropertyChanged("IsOffline");
            }
        }

        public int LatNumA { 
            // LatNumA, LatNumB, OeDelayNum, OeNum, OeMin and both weight bases have no constructor
            // default, so they start at zero.
            get { return m_nLatNumA; }
            set 
            { 
                m_nLatNumA = value;
                OnPropertyChanged("LatNumA");
            }
        }

        public int LatNumB { 
            get { return m_nLatNumB; }
            set 
            {
                m_nLatNumB = value;
                OnPropertyChanged("LatNumB");
            }
        }

        public int OeDelayNum { 
            get { return m_nOeDelayNum; }
            set 
            {
                m_nOeDelayNum = value;
                OnPropertyChanged("OeDelayNum");
            }
        }

        public int OeNum
        {
            get { return m_nOeNum; }
            set 
            {
                m_nOeNum = value;
                OnPropertyChanged("OeNum");
            }
        }

        public int OeMin { 
            get { return m_nOeMin; }
            set 
            {
                m_nOeMin = value;
                OnPropertyChanged("OeMin");
            }
        }

        public int WeightBasisA { 
            get { return m_nWeightBasisA; }
            set 
            {
                m_nWeightBasisA = value;
                OnPropertyChanged("WeightBasisA");
            }
        }

        public int WeightBasisB { 
            get { return m_nWeightBasisB; }
            set 
            {
                m_nWeightBasisB = value;
                OnPropertyChanged("WeightBasisB");
            }
        }
        /// <summary>
        /// 关输出时间 
        /// </summary>
        public int AftergLowEndTime
        {
            get { return m_nAftergLowEndTime; }
            set 
            { 
                m_nAftergLowEndTime = value;
                OnPropertyChanged("AftergLowEndTime");
            }
        }
        /// <summary>
        /// GCLK相位
        /// </summary>
        public int GclkPhase { 
            get { return m_nGclkPhase; }
            set
            {
                m_nGclkPhase = value;
                OnPropertyChanged("GclkPhase");
            }
        }
        /// <summary>
        /// DCLK相位
        /// </summary>
        public int DclkPhase {
            get { return m_nDclkPhase; }
            set
            {
                m_nDclkPhase = value;
                OnPropertyChanged("DclkPhase");
            }
        }
        /// <summary>
        /// 扩展功能设置       // 预留给扫描插值
        /// </summary>
        public int ExtendSet
        {
            // An int, unlike the byte-typed dot and scan order properties that follow.
            get { return m_nExtendSet; }
            set 
            { 
                m_nExtendSet = value;
                OnPropertyChanged("ExtendSet");
            }
        }
        /// <summary>
        /// F8点序编码         // 预留给面板电流编程
        /// </summary>
        public byte F8DotOrder
        {
            // Takes a byte, so callers holding an int must cast it, and values above 255 do not
            // fit.
            get { return m_nF8DotOrder; }
            set 
            {
                m_nF8DotOrder = value;
                OnPropertyChanged("F8DotOrder");
            }
        }
        /// <summary>
        /// B8点序编码
        /// </summary>
        public byte B8DotOrder
        {
            get { return m_nB8DotOrder; }
            set 
            {
                m_nB8DotOrder = value;
                OnPropertyChanged("B8DotOrder");
            }
        }
        /// <summary>
        /// F8与F8点交换设置
        /// </summary>
        public byte F8B8DotSwap
        {
            get { return m_nF8B8DotSwap; }
            set 
            {
                m_nF8B8DotSwap = value;
                OnPropertyChanged("F8B8DotSwap");
            }
        }
        /// <summary>
        /// F8B8点这行
        /// </summary>
        public byte F8B8DotLine
        {
            get { return m_nF8B8DotLine; }
            set 
            { 
                m_nF8B8DotLine = value;
                OnPropertyChanged("F8B8DotLine");
            }
        }
        /// <summary>
        /// F16B16点这行
        /// </summary>
        public byte F16B16DotLine
        {
            get { return m_nF16B16DotLine; }
            set 
            { 
                m_nF16B16DotLine = value;
                OnPropertyChanged("F16B16DotLine");
            }
        }
        /// <summary>
        /// 扫描序号编码
        /// </summary>
        public byte ScanOrder
        {
            get { return m_nScanOrder; }
            set 
            { 
                m_nScanOrder = value;
                OnPropertyChanged("ScanOrder");
            }
        }
        /// <summary>
        /// 设置单向扫描
        /// </summary>
        public byte Unidirection
        {
            get { return m_nUnidirection; }
            set 
            {
                m_nUnidirection = value;
                OnPropertyChanged("Unidirection");
            }
        }
        /// <summary>
        /// J1管脚序列
        /// </summary>
        public int J1Order
        {
            // Starts at 1; each Jn order starts at n.
            get { return m_nJ1Order; }
            set 
            {
                m_nJ1Order = value;
                OnPropertyChanged("J1Order");
            }
        }
        /// <summary>
        /// J2管脚序列
        /// </summary>
        public int J2Order
        {
            get { return m_nJ2Order; }
            set 
            { 
                m_nJ2Order = value;
                OnPropertyChanged("J2Order");
            }
        }
        /// <summary>
        /// J3管脚序列
        /// </summary>
        public int J3Order
        {
            get { return m_nJ3Order; }
            set 
            {
                m_nJ3Order = value;
                OnPropertyChanged("J3Order");
            }
        }
        /// <summary>
        /// J4管脚序列
        /// </summary>
        public int J4Order
        {
            get { return m_nJ4Order; }
            set 
            {
                m_nJ4Order = value;
                OnPropertyChanged("J4Order");
            }
        }
        /// <summary>
        /// J5管脚序列
        /// </summary>
        public int J5Order
        {
            get { return m_nJ5Order; }
            set
            { 
                m_nJ5Order = value;
                OnPropertyChanged("J5Order");
            }
        }
        /// <summary>
        /// J6管脚序列
        /// </summary>
        public int J6Order
        {
            get { return m_nJ6Order; }
            set 
            {
                m_nJ6Order = value;
                OnPropertyChanged("J6Order");
            }
        }
        /// <summary>
        /// J7管脚序列
        /// </summary>
        public int J7Order
        {
            get { return m_nJ7Order; }
            set 
            {
                m_nJ7Order = value;
                OnPropertyChanged("J7Order");
            }
        }
        /// <summary>
        /// J8管脚序列
        /// </summary>
        public int J8Order
        {
            get { return m_nJ8Order; }
            set 
            {
                m_nJ8Order = value;
                OnPropertyChanged("J8Order");
            }
        }
        /// <summary>
        /// J9管脚序列
        /// </summary>
        public int J9Order
        {
            get { return m_nJ9Order; }
            set 
            {
                m_nJ9Order = value;
                OnPropertyChanged("J9Order");
            }
        }
        /// <summary>
        /// J10管脚序列
        /// </summary>
        public int J10Order
        {
            get { return m_nJ10Order; }
            set 
            { 
                m_nJ10Order = value;
                OnPropertyChanged("J10Order");
            }
        }
        /// <summary>
        /// J11管脚序列
        /// </summary>
        public int J11Order
        {
            get { return m_nJ11Order; }
            set 
            {
                m_nJ11Order = value;
                OnPropertyChanged("J11Order");
            }
        }
        /// <summary>
        /// J12管脚序列
        /// </summary>
        public int J12Order
        {
            get { return m_nJ12Order; }
            set 
            {
                m_nJ12Order = value;
                OnPropertyChanged("J12Order");
            }
        }

        #endregion

        #region 伽马设置
        /// <summary>
        /// The gamma settings are plain auto-properties, so unlike the general region they raise no
        /// change notification when set.
        /// </summary>
        public int m_nGammaValue { get; set; }    // 伽马
        public int m_nGammaLevel { get; set; }    // 等级
        public int m_nGammaLiner { get; set; }    // 非线性度
        public int m_nGammaStart { get; set; }    // 灰度起始
        public int m_nGammaEnd { get; set; }    // 灰度终止
        /// <summary>
        /// The constructor allocates this as 0x200 (512) zeroed bytes.
        /// </summary>
        public byte[] m_byGamaTable { get;set; }  // 伽马曲线

        #endregion

        /// <summary>
        /// Writes defaults into the backing fields without using the setters, so no notifications
        /// fire during construction; fields not listed keep zero, false or null.
        /// </summary>
        public CGigabitSettingData()
        {
            m_strRefnum = 1;
            m_nChangeGrayTime = 3;
            m_nBreakUpMuti = 1;
            m_nChangeLineTime = 1000;
            m_nChipChannel = 16;
            m_nDataGroup = 2;
            m_nLoadX = 4;
            m_nLoadY = 4;
            m_nDotX = 32;
            m_nDotY = 32;
            m_strRefnum = 1;
            m_nJ1Order = 1;
            m_nJ2Order = 2;
            m_nJ3Order = 3;
            m_nJ4Order = 4;
            m_nJ5Order = 5;
            m_nJ6Order = 6;
            m_nJ7Order = 7;
            m_nJ8Order = 8;
            m_nJ9Order = 9;
            m_nJ10Order = 10;
            m_nJ11Order = 11;
            m_nJ12Order = 12;
            m_nGrayLevel = 2;

            m_nGammaLevel = 0;
            // Gamma defaults are value 28, level 0, nonlinearity 1, and a gray range from 1 to
            // 0x4000 (16384).
            m_nGammaValue = 28;
            m_nGammaLiner = 1;
            m_nGammaStart = 1;
            m_nGammaEnd = 0x4000;
            m_byGamaTable = new byte[0x200];
            // Default file name used until a caller assigns another.
            m_strFileName = "Gigabit.ycfg"; 
        }
    }
}

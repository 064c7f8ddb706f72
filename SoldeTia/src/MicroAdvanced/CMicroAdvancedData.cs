/*
 * Keeps every parameter of a module board and turns it into device and file formats. GenRegFile
 * lays the register fields into a 256-byte map; GenRegDataForSend packs that map into 45
 * (register, value) pairs, optionally inside a 4096-byte Flash image that also holds the soft
 * block written by SoftData. SoftData reads and writes the same ordered list of 4-byte fields,
 * which also opens the .ycfg file that ToFileBytes and FromFileBytes build, with five data tables
 * after it. CalConfigCoefficient, GenTables and GenDefaultGamma rebuild the derived counts and
 * tables, so they should run again after the inputs they read change.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace SoldeTia.MicroAdvanced
{
    /// <summary>
    /// 灯板(Micro)高级参数: 寄存器、软件参数与各数据表
    /// </summary>
    public class CMicroAdvancedData
    {
        #region 常量
        /// <summary>
        /// LoadFile's result: OK after a full load, NOTEXIST before reading anything, and ERROR
        /// when the bytes do not parse, in which case the object is left unchanged.
        /// </summary>
        public enum LOADFILE
        {
            OK,
            NOTEXIST,       // 文件不存在
            ERROR           // 文件格式错误
        }

        /// <summary>
        /// Written as the first 4-byte item of every soft block; on read, a block whose first int
        /// differs is rejected before any field changes.
        /// </summary>
        const int SOFT_FLAG = 0x47464359;   // 软件参数标记 "YCFG"
        const int SOFT_LEN = 1024;          // 软件参数长度
        /// <summary>
        /// A Flash image holds the register pairs from offset 0, the soft block at FLASH_SOFT_ADDR
        /// (2048..3071) and zeros elsewhere.
        /// </summary>
        const int FLASH_LEN = 4096;         // Flash参数区: 0-255寄存器, 2048-3071软件参数
        const int FLASH_SOFT_ADDR = 2048;
        #endregion

        #region 灯板类型
        /// <summary>
        /// 灯板类型 Micro 1.5/1.6/1.7/1.8/1.9/2.2/2.4
        /// </summary>
        public readonly byte[] m_byMicroType = { 1, 2, 7, 8, 2, 4, 6 };
        /// <summary>
        /// Index into m_byMicroType; GetScanDotForSend reads it, so it must stay within 0..6.
        /// </summary>
        public int m_nMicroTypeIndex { get; set; }
        /// <summary>
        /// 时钟分频数(DCLK_DivNum), 由m_nClock索引
        /// </summary>
        public readonly byte[] m_byCountCycleArray = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 };
        /// <summary>
        /// 扫描点表最大点数
        /// </summary>
        public readonly int m_TotalDot = 12288;
        #endregion

        #region 常规设置
        public int m_nChipType { get; set; }          // 驱动芯片
        public int m_nChipChannel { get; set; }       // 芯片通道数
        public int m_nICNum { get; set; }             // 芯片个数
        public int m_nICStyle { get; set; }           // 驱动IC类型
        public int m_nDotX { get; set; }              // 单组带载宽
        public int m_nDotY { get; set; }              // 单组带载高
        public int m_nLoadX { get; set; }             // 截取宽度
        public int m_nLoadY { get; set; }             // 截取高度
        public int m_nEmptyDotX { get; set; }         // 占位点数
        public int m_nImageDisplay { get; set; }
        public int m_nDataGroup { get; set; }         // 数据组数
        public int m_nDataLineType { get; set; }      // 数据输出类型
        public int m_nScanNumMultiplier { get; set; } // 扫描数
        public int m_nScanNumExtend { get; set; }     // Coding
        public int m_nScanDotType { get; set; }       // 0:全局描点 1:扫描屏
        public int m_nScanDirection { get; set; }     // 扫描方向
        public int m_nClockExtend { get; set; }       // 移位时钟经数
        public int m_nExtend_Style { get; set; }
        public int m_nClockSkew { get; set; }         // 移位时钟偏移
        public bool m_bClockExtendEn { get; set; }
        public bool m_nIsReverse { get; set; }        // 极性翻转
        /// <summary>
        /// Used as an index into m_byCountCycleArray when registers are built, so it must be 0..15;
        /// the default 10 selects a divider of 12.
        /// </summary>
        public int m_nClock { get; set; }             // 输出时钟(m_byCountCycleArray索引)
        public int m_nSystemClock { get; set; }       // 系统频率Hz
        public int m_nFrameNum { get; set; }          // 帧频率
        public int m_nGrayLevel { get; set; }         // 灰度等级
        public int m_nLowAsh { get; set; }            // 低灰
        public bool m_bMaualTable { get; set; }       // 手动灰度表
        #endregion

        #region 寄存器
        public int m_nRgbOrder { get; set; }
        public int m_nBrightnessCoefficient { get; set; }
        public int m_nRedCoefficient { get; set; }
        public int m_nGreenCoefficient { get; set; }
        public int m_nBlueCoefficient { get; set; }
        public int m_nNopAnum { get; set; }
        public int m_nNopBnum { get; set; }
        public int m_nCofigAnum { get; set; }
        public int m_nConfigBnum { get; set; }
        public bool m_bConfigAen { get; set; }
        public bool m_bConfigBen { get; set; }
        public int m_nGrayPulseNum { get; set; }
        public int m_nOeFrequencyDivision { get; set; }
        public int m_nRefreshMuti { get; set; }
        public int m_nOEPolarity { get; set; }
        public int m_nRDAddrNum { get; set; }
        public int m_nT10Mode { get; set; }
        public bool m_bCurrentGain { get; set; }
        public int m_nCurrentGain { get; set; }
        public int m_nPIN_Nc_en { get; set; }
        public int m_nPicFold { get; set; }
        public int m_nFramesRefreshNum { get; set; }
        public int m_nHDeadZone { get; set; }
        public int m_nInlinePeriod { get; set; }      // 连线周期
        public int m_nBreakUpMuti { get; set; }       // 分割复用
        public int m_nExtraSDCK_Num { get; set; }
        public bool m_bFreeFill { get; set; }
        public int m_nOECompensate { get; set; }
        public bool m_bCorrection { get; set; }       // 校正使能
        public int m_nCorectionMode { get; set; }     // 校正模式
        public int m_nCorectionPrecise { get; set; }  // 校正精度 0:8位 1:16位
        public int m_nMY9868_PWM_Num { get; set; }
        #endregion

        #region 伽马设置与数据表
        public int m_nGammaValue { get; set; }    // 伽马
        public int m_nGammaLevel { get; set; }    // 等级
        public int m_nGammaLiner { get; set; }    // 非线性度
        public int m_nGammaStart { get; set; }    // 灰度起始
        public int m_nGammaEnd { get; set; }      // 灰度终止

        public byte[] m_byGamaTable { get; set; }     // 伽马表 256*2字节
        public byte[] m_byGrayTable { get; set; }     // 灰度表 1024字节
        public byte[] m_byPWMTable { get; set; }      // PWM表 256*2字节
        /// <summary>
        /// m_TotalDot entries of two little-endian bytes each; 0xFFFF marks an unused entry.
        /// </summary>
        public byte[] m_byScanDotData { get; set; }   // 扫描点表 m_TotalDot*2字节
        /// <summary>
        /// Each byte holds four 2-bit pin codes, first pin in the top two bits; 512 bytes cover
        /// 2048 pins.
        /// </summary>
        public byte[] m_byPinNCArray { get; set; }    // NC引脚表 512字节, 每字节4个引脚
        #endregion

        #region 构造函数
        /// <summary>
        /// The order matters: the size fields must be set before GetDefaultScanDot, the pin array
        /// allocated before InitPinNc fills it, the IC and gray fields set before
        /// CalConfigCoefficient builds the gray and PWM tables, and the gamma fields set before
        /// GenDefaultGamma overwrites the 512-byte gamma array allocated above.
        /// </summary>
        public CMicroAdvancedData()
        {
            m_nChipChannel = 16;
            m_nICNum = 8;
            m_nDotX = 16;
            m_nDotY = 16;
            m_nLoadX = 64;
            m_nLoadY = 32;
            m_nDataGroup = 1;
            m_nClock = 10;
            m_nSystemClock = 100000000;
            m_nFrameNum = 60;
            m_nGrayLevel = 16384;
            m_nInlinePeriod = 5;
            m_nBreakUpMuti = 1;
            m_nRefreshMuti = 1;
            m_nBrightnessCoefficient = 0x10;
            m_nRedCoefficient = 0x10;
            m_nGreenCoefficient = 0x10;
            m_nBlueCoefficient = 0x10;

            m_nGammaValue = 28;
            m_nGammaLevel = 0;
            m_nGammaLiner = 1;
            m_nGammaStart = 1;
            m_nGammaEnd = 0x4000;

            m_byGamaTable = new byte[512];
            m_byPinNCArray = new byte[512];
            m_byScanDotData = GetDefaultScanDot();
            InitPinNc();
            CalConfigCoefficient();
            GenDefaultGamma();
        }
        #endregion

        #region 寄存器数据
        /// <summary>
        /// Clamps to the byte range instead of wrapping: 300 becomes 255 and -1 becomes 0.
        /// </summary>
        static byte B(int n)
        {
            return (byte)Math.Min(Math.Max(n, 0), 255);
        }

        /// <summary>
        /// Stores a 16-bit value big-endian across two registers: 0x1234 puts 0x12 at nReg and 0x34
        /// at nReg + 1. Bits above 16 are dropped.
        /// </summary>
        static void SetWord(byte[] byReg, int nReg, int nValue)
        {
            byReg[nReg] = (byte)((nValue >> 8) & 0xFF);
            byReg[nReg + 1] = (byte)(nValue & 0xFF);
        }

        /// <summary>
        /// CONFIG_en寄存器(0x34)
        /// </summary>
        byte GetConfigEn()
        {
            // Bits 0-4 hold the data line type, bit 7 ConfigA, bit 6 ConfigB, bit 5 OE polarity 1.
            // Example: type 3 with ConfigA on and polarity 1 gives 0x80 | 0x20 | 0x03 = 0xA3.
            byte by = (byte)(m_nDataLineType & 0x1F);
            if (m_bConfigAen)
                by |= 0x80;
            if (m_bConfigBen)
                by |= 0x40;
            if (m_nOEPolarity == 1)
                by |= 0x20;
            return by;
        }

        /// <summary>
        /// 按寄存器号排列的寄存器值
        /// </summary>
        byte[] GenRegFile()
        {
            // Indexed by register number, so unlisted registers stay 0; RegbyteToVariable reads
            // the same positions back.
            byte[] r = new byte[256];
            r[0x07] = B(m_nRgbOrder);
            r[0x08] = B(m_nBrightnessCoefficient);
            r[0x10] = B(m_nRedCoefficient);
            r[0x11] = B(m_nGreenCoefficient);
            r[0x12] = B(m_nBlueCoefficient);
            r[0x23] = 0x40;
            r[0x26] = B(m_nNopAnum);
            r[0x27] = B(m_nNopBnum);
            SetWord(r, 0x28, m_nCofigAnum);
            SetWord(r, 0x2A, m_nConfigBnum);
            SetWord(r, 0x2C, m_nGrayPulseNum);
            r[0x2E] = B(m_nOeFrequencyDivision);
            // Register 0x2F holds half the OE division (integer division, so 5 gives 2); it is
            // derived, and RegbyteToVariable does not read it back.
            r[0x2F] = B(m_nOeFrequencyDivision / 2);
            // The clock register stores the divider itself, not the index; with the default index
            // 10 that is 12, and 0x31 gets 6.
            r[0x30] = m_byCountCycleArray[m_nClock];
            r[0x31] = (byte)(m_byCountCycleArray[m_nClock] / 2);
            SetWord(r, 0x32, m_nRefreshMuti);
            r[0x34] = GetConfigEn();
            SetWord(r, 0x35, m_nRDAddrNum);
            r[0x37] = B(m_nT10Mode);
            r[0x38] = (byte)((m_bCurrentGain ? 0x80 : 0x00) | (m_nCurrentGain & 0x3F));
            // The extend value goes into bits 5-7 and the multiplier into bits 0-4; extend values
            // above 7 lose their high bits when cast to byte.
            r[0x39] = (byte)((m_nScanNumExtend << 5) | (m_nScanNumMultiplier & 0x1F));
            r[0x3A] = B(m_nPIN_Nc_en);
            r[0x3B] = B(m_nPicFold);
            r[0x3C] = B(m_nFramesRefreshNum);
            SetWord(r, 0x3D, m_nHDeadZone);
            r[0x3F] = B(m_nInlinePeriod);
            r[0x40] = B(m_nBreakUpMuti);
            r[0x41] = (byte)((m_nClockExtend & 0x07) | ((m_nExtend_Style & 0x03) << 3));
            SetWord(r, 0x42, m_nExtraSDCK_Num);
            // LoadX and LoadY are 9-bit: the low 8 bits go to 0x44/0x45 and bit 8 goes to bit
            // 0/bit 1 of 0x46. Example: LoadX 300 writes 44 to 0x44 and sets bit 0 of 0x46.
            r[0x44] = (byte)(m_nLoadX & 0xFF);
            r[0x45] = (byte)(m_nLoadY & 0xFF);
            r[0x46] = (byte)(((m_nLoadX >> 8) & 0x01) | (((m_nLoadY >> 8) & 0x01) << 1) | (m_bFreeFill ? 0x80 : 0x00));
            r[0x47] = B(m_nICStyle);
            r[0x48] = B(m_nOECompensate);
            // Bit 0 enables correction; precision 0 sets bit 1 and precision 1 sets bit 2, any
            // other value sets neither; mode 1 sets bit 3.
            byte byCorrection = (byte)(m_bCorrection ? 0x01 : 0x00);
            if (m_nCorectionPrecise == 0)
                byCorrection |= 0x02;
            else if (m_nCorectionPrecise == 1)
                byCorrection |= 0x04;
            if (m_nCorectionMode == 1)
                byCorrection |= 0x08;
            r[0x49] = byCorrection;
            // Stored as count minus one, so the default single data group writes 0 and
            // RegbyteToVariable adds the 1 back.
            r[0x4A] = B(m_nDataGroup - 1);
            SetWord(r, 0x4B, m_nMY9868_PWM_Num);
            return r;
        }

        /// <summary>
        /// 生成寄存器数据: (寄存器,值)对, 与基础寄存器表的45行相同
        /// </summary>
        /// <param name="isSave">true: Flash参数区(4096字节, 0-255寄存器, 2048起为软件参数)</param>
        public byte[] GenRegDataForSend(bool isSave = false)
        {
            byte[] byReg = GenRegFile();
            byte[] byPage = new byte[256];
            int nIndex = 0;
            // Selects 0x07, 0x08, 0x10-0x12, 0x23 and 0x26-0x4C: 1 + 1 + 3 + 1 + 39 = 45 pairs, 90
            // bytes. The rest of the 256-byte page stays zero, and because register 0 is never
            // emitted, a zero register byte marks the end for RegbyteToVariable.
            for (int nReg = 0; nReg <= 0x4C; nReg++)
            {
                if (nReg == 0x07 || nReg == 0x08 || (nReg >= 0x10 && nReg <= 0x12) || nReg == 0x23 || nReg >= 0x26)
                {
                    byPage[nIndex++] = (byte)nReg;
                    byPage[nIndex++] = byReg[nReg];
                }
            }
            // For sending, only the pair page is returned; for saving, the page is placed at the
            // start of a Flash image and followed by the soft block.
            if (!isSave)
            {
                return byPage;
            }
            byte[] byFlash = new byte[FLASH_LEN];
            Array.Copy(byPage, byFlash, byPage.Length);
            byte[] bySoft = new byte[SOFT_LEN];
            // Writes the current fields into the soft buffer; in write mode the flag always
            // matches, so the return value is not needed.
            SoftData(bySoft, true);
            Array.Copy(bySoft, 0, byFlash, FLASH_SOFT_ADDR, SOFT_LEN);
            return byFlash;
        }

        /// <summary>
        /// 寄存器数据((寄存器,值)对)转为参数
        /// </summary>
        public void RegbyteToVariable(byte[] byRegData)
        {
            byte[] r = new byte[256];
            // Reads pairs until a register byte of 0 or the end of the buffer, so the zero tail of
            // a GenRegDataForSend page ends the loop. An odd trailing byte is ignored, and a
            // register repeated later overwrites the earlier one.
            for (int i = 0; i + 1 < byRegData.Length && byRegData[i] != 0; i += 2)
            {
                r[byRegData[i]] = byRegData[i + 1];
            }
            m_nRgbOrder = r[0x07];
            m_nBrightnessCoefficient = r[0x08];
            m_nRedCoefficient = r[0x10];
            m_nGreenCoefficient = r[0x11];
            m_nBlueCoefficient = r[0x12];
            m_nNopAnum = r[0x26];
            m_nNopBnum = r[0x27];
            m_nCofigAnum = r[0x28] * 256 + r[0x29];
            m_nConfigBnum = r[0x2A] * 256 + r[0x2B];
            m_nGrayPulseNum = r[0x2C] * 256 + r[0x2D];
            m_nOeFrequencyDivision = r[0x2E];
            // The clock register holds a divider, which is mapped back to its array index; a
            // divider not in the table leaves m_nClock unchanged.
            int nClock = Array.IndexOf(m_byCountCycleArray, r[0x30]);
            if (nClock >= 0)
                m_nClock = nClock;
            m_nRefreshMuti = r[0x32] * 256 + r[0x33];
            m_bConfigAen = (r[0x34] & 0x80) == 0x80;
            m_bConfigBen = (r[0x34] & 0x40) == 0x40;
            m_nOEPolarity = (r[0x34] & 0x20) == 0x20 ? 1 : 0;
            m_nDataLineType = r[0x34] & 0x1F;
            m_nRDAddrNum = r[0x35] * 256 + r[0x36];
            m_nT10Mode = r[0x37];
            m_bCurrentGain = (r[0x38] & 0x80) == 0x80;
            m_nCurrentGain = r[0x38] & 0x3F;
            m_nScanNumMultiplier = r[0x39] & 0x1F;
            m_nScanNumExtend = r[0x39] >> 5;
            m_nPIN_Nc_en = r[0x3A];
            m_nPicFold = r[0x3B];
            m_nFramesRefreshNum = r[0x3C];
            m_nHDeadZone = r[0x3D] * 256 + r[0x3E];
            m_nInlinePeriod = r[0x3F];
            m_nBreakUpMuti = r[0x40];
            m_nClockExtend = r[0x41] & 0x07;
            m_nExtend_Style = (r[0x41] >> 3) & 0x03;
            m_nExtraSDCK_Num = r[0x42] * 256 + r[0x43];
            // Rebuilds the 9-bit sizes: 0x44 = 44 with bit 0 of 0x46 set gives 44 + 256 = 300.
            m_nLoadX = r[0x44] + (r[0x46] & 0x01) * 256;
            m_nLoadY = r[0x45] + ((r[0x46] >> 1) & 0x01) * 256;
            m_bFreeFill = (r[0x46] & 0x80) == 0x80;
            m_nICStyle = r[0x47];
            m_nOECompensate = r[0x48];
            m_bCorrection = (r[0x49] & 0x01) == 0x01;
            // Only the exact patterns 0x02 and 0x04 in bits 1-2 set the precision; anything else
            // keeps the current value.
            if ((r[0x49] & 0x06) == 0x02)
                m_nCorectionPrecise = 0;
            else if ((r[0x49] & 0x06) == 0x04)
                m_nCorectionPrecise = 1;
            m_nCorectionMode = (r[0x49] & 0x08) == 0x08 ? 1 : 0;
            m_nDataGroup = r[0x4A] + 1;
            m_nMY9868_PWM_Num = r[0x4B] * 256 + r[0x4C];
        }

        /// <summary>
        /// OE极性寄存器页
        /// </summary>
        public byte[] GenOePolarity()
        {
            // A one-pair page: register 0x34 and its value, with zeros after it to end the list,
            // so only the CONFIG_en byte is changed.
            byte[] byPage = new byte[256];
            byPage[0] = 0x34;
            byPage[1] = GetConfigEn();
            return byPage;
        }
        #endregion

        #region 软件参数
        /// <summary>
        /// 软件参数(全部参数, 每项4字节), bWrite为false时读出, 标记不对返回false
        /// </summary>
        bool SoftData(byte[] bySoft, bool bWrite)
        {
            // The read or write position into bySoft, shared by every io call through the closure;
            // each call moves it forward by 4.
            int nPos = 0;
            // In write mode io stores n and returns it unchanged, so each field is assigned its
            // own value; in read mode it ignores n and returns the stored int. One list of
            // assignments therefore serves both directions. BitConverter uses the machine's byte
            // order.
            Func<int, int> io = (n) =>
            {
                if (bWrite)
                    Array.Copy(BitConverter.GetBytes(n), 0, bySoft, nPos, 4);
                else
                    n = BitConverter.ToInt32(bySoft, nPos);
                nPos += 4;
                return n;
            };
            // On read this compares the stored first int with the flag and stops before any field
            // is changed; on write it writes the flag and always passes.
            if (io(SOFT_FLAG) != SOFT_FLAG)
            {
                return false;
            }
            // The order of these calls is the storage layout: the flag plus 65 fields make 264
            // bytes at the start of the 1024-byte block. Reordering, inserting or removing a line
            // changes the offsets and breaks blocks and files that already exist.
            m_nMicroTypeIndex = io(m_nMicroTypeIndex);
            m_nChipType = io(m_nChipType);
            m_nChipChannel = io(m_nChipChannel);
            m_nICNum = io(m_nICNum);
            m_nICStyle = io(m_nICStyle);
            m_nDotX = io(m_nDotX);
            m_nDotY = io(m_nDotY);
            m_nLoadX = io(m_nLoadX);
            m_nLoadY = io(m_nLoadY);
            m_nEmptyDotX = io(m_nEmptyDotX);
            m_nImageDisplay = io(m_nImageDisplay);
            m_nDataGroup = io(m_nDataGroup);
            m_nDataLineType = io(m_nDataLineType);
            m_nScanNumMultiplier = io(m_nScanNumMultiplier);
            m_nScanNumExtend = io(m_nScanNumExtend);
            m_nScanDotType = io(m_nScanDotType);
            m_nScanDirection = io(m_nScanDirection);
            m_nClockExtend = io(m_nClockExtend);
            m_nExtend_Style = io(m_nExtend_Style);
            m_nClockSkew = io(m_nClockSkew);
            m_bClockExtendEn = io(m_bClockExtendEn ? 1 : 0) != 0;
            m_nIsReverse = io(m_nIsReverse ? 1 : 0) != 0;
            m_nClock = io(m_nClock);
            m_nSystemClock = io(m_nSystemClock);
            m_nFrameNum = io(m_nFrameNum);
            m_nGrayLevel = io(m_nGrayLevel);
            m_nLowAsh = io(m_nLowAsh);
            m_bMaualTable = io(m_bMaualTable ? 1 : 0) != 0;
            m_nRgbOrder = io(m_nRgbOrder);
            m_nBrightnessCoefficient = io(m_nBrightnessCoefficient);
            m_nRedCoefficient = io(m_nRedCoefficient);
            m_nGreenCoefficient = io(m_nGreenCoefficient);
            m_nBlueCoefficient = io(m_nBlueCoefficient);
            m_nNopAnum = io(m_nNopAnum);
            m_nNopBnum = io(m_nNopBnum);
            m_nCofigAnum = io(m_nCofigAnum);
            m_nConfigBnum = io(m_nConfigBnum);
            m_bConfigAen = io(m_bConfigAen ? 1 : 0) != 0;
            m_bConfigBen = io(m_bConfigBen ? 1 : 0) != 0;
            m_nGrayPulseNum = io(m_nGrayPulseNum);
            m_nOeFrequencyDivision = io(m_nOeFrequencyDivision);
            m_nRefreshMuti = io(m_nRefreshMuti);
            m_nOEPolarity = io(m_nOEPolarity);
            m_nRDAddrNum = io(m_nRDAddrNum);
            m_nT10Mode = io(m_nT10Mode);
            m_bCurrentGain = io(m_bCurrentGain ? 1 : 0) != 0;
            m_nCurrentGain = io(m_nCurrentGain);
            m_nPIN_Nc_en = io(m_nPIN_Nc_en);
            m_nPicFold = io(m_nPicFold);
            m_nFramesRefreshNum = io(m_nFramesRefreshNum);
            m_nHDeadZone = io(m_nHDeadZone);
            m_nInlinePeriod = io(m_nInlinePeriod);
            m_nBreakUpMuti = io(m_nBreakUpMuti);
            m_nExtraSDCK_Num = io(m_nExtraSDCK_Num);
            m_bFreeFill = io(m_bFreeFill ? 1 : 0) != 0;
            m_nOECompensate = io(m_nOECompensate);
            m_bCorrection = io(m_bCorrection ? 1 : 0) != 0;
            m_nCorectionMode = io(m_nCorectionMode);
            m_nCorectionPrecise = io(m_nCorectionPrecise);
            m_nMY9868_PWM_Num = io(m_nMY9868_PWM_Num);
            m_nGammaValue = io(m_nGammaValue);
            m_nGammaLevel = io(m_nGammaLevel);
            m_nGammaLiner = io(m_nGammaLiner);
            m_nGammaStart = io(m_nGammaStart);
            m_nGammaEnd = io(m_nGammaEnd);
            return true;
        }

        /// <summary>
        /// Flash中的软件参数(1024字节)转为参数
        /// </summary>
        public bool RegbyteToSoftData(byte[] bySoftData)
        {
            // Unlike FromFileBytes, this does not check the length, so a buffer shorter than the
            // fields being read throws from BitConverter.
            return SoftData(bySoftData, false);
        }
        #endregion

        #region 文件
        /// <summary>
        /// .ycfg文件: 软件参数(1024字节), 然后伽马/灰度/PWM/扫描点/NC引脚表, 每表为4字节长度+数据
        /// </summary>
        byte[] ToFileBytes()
        {
            // File layout: the 1024-byte soft block, then for each table a 4-byte length
            // (BinaryWriter, little-endian) followed by the table's bytes. FromFileBytes reads the
            // tables back in the same order.
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                byte[] bySoft = new byte[SOFT_LEN];
                SoftData(bySoft, true);
                bw.Write(bySoft);
                // The constructor fills all five tables, so none is null here unless a caller set
                // one to null through its property.
                foreach (byte[] byTable in new byte[][] { m_byGamaTable, m_byGrayTable, m_byPWMTable, m_byScanDotData, m_byPinNCArray })
                {
                    bw.Write(byTable.Length);
                    bw.Write(byTable);
                }
                bw.Flush();
                return ms.ToArray();
            }
        }

        bool FromFileBytes(byte[] byFile)
        {
            try
            {
                // Fields are changed as they are read: the soft fields first, then each table in
                // turn. A failure partway leaves the object partly updated, which is why LoadFile
                // checks the bytes on a throwaway instance first.
                using (BinaryReader br = new BinaryReader(new MemoryStream(byFile)))
                {
                    byte[] bySoft = br.ReadBytes(SOFT_LEN);
                    // A file shorter than 1024 bytes or with a wrong flag is rejected before
                    // anything is changed.
                    if (bySoft.Length != SOFT_LEN || !SoftData(bySoft, false))
                    {
                        return false;
                    }
                    // Reads one length-prefixed table. A short read throws EndOfStreamException,
                    // and a negative length makes ReadBytes throw; both end in the catch below and
                    // return false.
                    Func<byte[]> read = () =>
                    {
                        int nLen = br.ReadInt32();
                        byte[] by = br.ReadBytes(nLen);
                        if (by.Length != nLen)
                            throw new EndOfStreamException();
                        return by;
                    };
                    m_byGamaTable = read();
                    m_byGrayTable = read();
                    m_byPWMTable = read();
                    m_byScanDotData = read();
                    m_byPinNCArray = read();
                    return true;
                }
            }
            catch
            {
                // Every exception in parsing, including a truncated table, ends up as false.
                return false;
            }
        }

        /// <summary>
        /// 载入.ycfg参数文件, 失败时参数不变
        /// </summary>
        public LOADFILE LoadFile(string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                return LOADFILE.NOTEXIST;
            }
            byte[] byFile = File.ReadAllBytes(strFileName);
            // Parses into a fresh instance first, so a broken file returns ERROR without touching
            // this object; only after that succeeds are the same bytes parsed into this object.
            if (!new CMicroAdvancedData().FromFileBytes(byFile))
            {
                return LOADFILE.ERROR;
            }
            FromFileBytes(byFile);
            return LOADFILE.OK;
        }

        /// <summary>
        /// 保存.ycfg参数文件
        /// </summary>
        public bool SaveFile(string strFileName)
        {
            try
            {
                // A bare file name has no directory part, so nothing is created and the file goes
                // to the current directory.
                string strDir = Path.GetDirectoryName(strFileName);
                if (!string.IsNullOrEmpty(strDir))
                {
                    Directory.CreateDirectory(strDir);
                }
                File.WriteAllBytes(strFileName, ToFileBytes());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 复制全部参数与数据表
        /// </summary>
        public void CopyAptitude(CMicroAdvancedData data)
        {
            // A round trip through the file format, so this object gets new table arrays and does
            // not share them with data.
            FromFileBytes(data.ToFileBytes());
        }

        /// <summary>
        /// 读.coe文件(memory_initialization_radix / memory_initialization_vector), 失败返回null
        /// </summary>
        static int[] ReadCoe(string strFileName)
        {
            try
            {
                // Lowercasing lets the keywords and hex digits match in any case.
                string str = File.ReadAllText(strFileName).ToLower();
                // Radix 16 applies when the file has no radix line. Convert.ToInt32 accepts only
                // 2, 8, 10 and 16; any other radix throws and the method returns null.
                int nRadix = 16;
                Match m = Regex.Match(str, @"memory_initialization_radix\s*=\s*(\d+)");
                if (m.Success)
                    nRadix = int.Parse(m.Groups[1].Value);
                // Takes everything up to the first ';' after the vector keyword. Example:
                // "memory_initialization_radix=10; memory_initialization_vector=1, 2, 3;" gives
                // [1, 2, 3].
                m = Regex.Match(str, @"memory_initialization_vector\s*=([^;]*)");
                if (!m.Success)
                    return null;
                string[] arr = m.Groups[1].Value.Split(", \t\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                int[] nValues = new int[arr.Length];
                for (int i = 0; i < arr.Length; i++)
                {
                    nValues[i] = Convert.ToInt32(arr[i], nRadix);
                }
                return nValues;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 载入手动灰度表(.coe)
        /// </summary>
        public bool LoadManualGrayTable(string strFileName)
        {
            int[] nValues = ReadCoe(strFileName);
            if (nValues == null)
            {
                return false;
            }
            // At least 1024 entries; a longer file makes the table longer, and a shorter one
            // leaves zeros at the end.
            byte[] byGray = new byte[Math.Max(1024, nValues.Length)];
            for (int i = 0; i < nValues.Length; i++)
            {
                // Only the low byte of each value is kept: 300 becomes 44.
                byGray[i] = (byte)nValues[i];
            }
            m_byGrayTable = byGray;
            // Marking the table manual makes GenTables keep it instead of rebuilding the default
            // ramp.
            m_bMaualTable = true;
            return true;
        }

        /// <summary>
        /// 载入MY9868配置系数(.coe, 16位PWM值)
        /// </summary>
        public bool InitMy9868ConfigCoefficient(string strFileName)
        {
            int[] nValues = ReadCoe(strFileName);
            if (nValues == null)
            {
                return false;
            }
            // This must come first: CalConfigCoefficient rebuilds the PWM table through GenTables,
            // and the table loaded below then replaces it. Calling CalConfigCoefficient again
            // later would throw the loaded table away.
            CalConfigCoefficient();
            // At least 512 bytes; each value takes two bytes, low byte first, so 0x1234 is stored
            // as 0x34, 0x12.
            byte[] byPwm = new byte[Math.Max(512, nValues.Length * 2)];
            for (int i = 0; i < nValues.Length; i++)
            {
                byPwm[i * 2] = (byte)(nValues[i] & 0xFF);
                byPwm[i * 2 + 1] = (byte)((nValues[i] >> 8) & 0xFF);
            }
            m_byPWMTable = byPwm;
            m_nMY9868_PWM_Num = nValues.Length;
            return true;
        }

        /// <summary>
        /// 载入伽马表: .ycfg取其伽马设置, 其他为逗号/换行分隔的伽马值
        /// </summary>
        public bool LoadGammaFile(string strFileName)
        {
            if (Path.GetExtension(strFileName).ToLower() == ".ycfg")
            {
                // A complete load into a temporary instance; only the gray level and the gamma
                // settings and table are taken from it, and a failed load returns false with
                // nothing changed.
                CMicroAdvancedData data = new CMicroAdvancedData();
                if (data.LoadFile(strFileName) != LOADFILE.OK)
                {
                    return false;
                }
                m_nGrayLevel = data.m_nGrayLevel;
                m_nGammaValue = data.m_nGammaValue;
                m_nGammaLevel = data.m_nGammaLevel;
                m_nGammaLiner = data.m_nGammaLiner;
                m_nGammaStart = data.m_nGammaStart;
                m_nGammaEnd = data.m_nGammaEnd;
                m_byGamaTable = data.m_byGamaTable;
                return true;
            }
            // Text files are split on commas, spaces, tabs and newlines. File.ReadAllText and
            // Convert.ToUInt16 are not wrapped, so a missing file, a non-numeric entry or a value
            // above 65535 throws out of this method.
            string[] arr = File.ReadAllText(strFileName).Split(", \t\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            byte[] byGamma = new byte[512];
            // Only the first 256 values are used; fewer leave the remaining entries at 0. Each is
            // stored low byte first.
            for (int i = 0; i < arr.Length && i < 256; i++)
            {
                ushort nValue = Convert.ToUInt16(arr[i]);
                byGamma[i * 2] = (byte)(nValue & 0xFF);
                byGamma[i * 2 + 1] = (byte)(nValue >> 8);
            }
            m_byGamaTable = byGamma;
            return true;
        }
        #endregion

        #region 数据表
        /// <summary>
        /// 计算配置系数: 配置移位时钟数(整条链的位数)、每行灰度时钟数, 然后生成灰度/PWM表
        /// </summary>
        public void CalConfigCoefficient()
        {
            // The config count is the number of channels on the whole chain: the defaults of 8 ICs
            // with 16 channels give 128, and B uses the same count.
            m_nCofigAnum = m_nICNum * m_nChipChannel;
            m_nConfigBnum = m_nCofigAnum;
            // Each low-gray step halves the pulse count: 16384 >> 2 = 4096. The result is capped
            // at 0xFFFF so it fits the 16-bit register pair.
            m_nGrayPulseNum = Math.Min(0xFFFF, m_nGrayLevel >> m_nLowAsh);
            GenTables();
        }

        /// <summary>
        /// 生成灰度表(手动表时保留)与PWM表
        /// </summary>
        public void GenTables()
        {
            // The default gray table is rebuilt unless a manual table is loaded; a manual flag
            // with no table still gets the default.
            if (!m_bMaualTable || m_byGrayTable == null)
            {
                m_byGrayTable = new byte[1024];
                for (int i = 0; i < m_byGrayTable.Length; i++)
                {
                    // Maps 1024 inputs onto 0..255 with each value repeated four times: 1023 >> 2
                    // = 255.
                    m_byGrayTable[i] = (byte)(i >> 2);
                }
            }
            m_byPWMTable = new byte[512];
            for (int i = 0; i < 256; i++)
            {
                // A linear ramp from 0 to GrayLevel - 1, stored low byte first. With 16384: entry
                // 1 is 16383 / 255 = 64 and entry 255 is 16383. The long cast keeps i * (GrayLevel
                // - 1) from overflowing int.
                int nValue = (int)((long)i * (m_nGrayLevel - 1) / 255);
                m_byPWMTable[i * 2] = (byte)(nValue & 0xFF);
                m_byPWMTable[i * 2 + 1] = (byte)((nValue >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// 按伽马设置生成伽马表(与伽马表格的计算相同)
        /// </summary>
        public void GenDefaultGamma()
        {
            // Level 0 keeps full scale, level 1 scales to 0.75 and level 2 to 0.25; any other
            // level also keeps full scale.
            double power = 1;
            if (m_nGammaLevel == 2)
                power = 0.25;
            else if (m_nGammaLevel == 1)
                power = 0.75;
            int[] d = new int[256];
            for (int num = 0; num < 256; num++)
            {
                // The exponent is GammaValue / 10, so 28 gives a curve of power 2.8 from 0 up to
                // GammaEnd. With the defaults, entry 255 is exactly 16384.
                double value = m_nGammaEnd * Math.Pow(num / 255.0, m_nGammaValue / 10.0) * power;
                d[num] = (int)value;
                // Fractional results round up, except at entries 1 and 255, which are truncated;
                // exact values such as 0 are left as they are.
                if (value % 1 != 0 && num != 255 && num != 1)
                {
                    d[num] += 1;
                }
            }
            // In linear mode entry 1 is set to GammaStart, and entries from 2 on are raised to one
            // more than the entry before wherever the curve is flat or falling. The first rising
            // step after index 10 ends the fix-up. Example: d[1] = 1 and d[2] = 1 make d[2] = 2.
            if (m_nGammaLiner == 1)
            {
                d[1] = m_nGammaStart;
                for (int i = 2; i < d.Length; i++)
                {
                    if (d[i - 1] >= d[i])
                        d[i] = d[i - 1] + 1;
                    else if (i > 10)
                        break;
                }
            }
            m_byGamaTable = new byte[512];
            for (int i = 0; i < 256; i++)
            {
                // Each entry is stored low byte first, so 16384 (0x4000) becomes 0x00, 0x40. Bits
                // above 16 are dropped.
                m_byGamaTable[i * 2] = (byte)(d[i] & 0xFF);
                m_byGamaTable[i * 2 + 1] = (byte)((d[i] >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// 默认扫描点表: 所用点依次对应图像点, 其余0xFFFF
        /// </summary>
        public byte[] GetDefaultScanDot()
        {
            // Counts the dots in use, capped at the table size. With the defaults (1 group, 16 by
            // 16, multiplier 0) that is 256, so entries 0..255 hold their own index.
            int nUsed = Math.Min(m_TotalDot, m_nDataGroup * m_nDotX * m_nDotY * (m_nScanNumMultiplier + 1));
            byte[] byDot = new byte[m_TotalDot * 2];
            for (int i = 0; i < m_TotalDot; i++)
            {
                // Unused entries get 0xFFFF, which is written as two 0xFF bytes.
                int nValue = i < nUsed ? i : 0xFFFF;
                byDot[i * 2] = (byte)(nValue & 0xFF);
                byDot[i * 2 + 1] = (byte)((nValue >> 8) & 0xFF);
            }
            return byDot;
        }

        /// <summary>
        /// 从灯板读出的扫描点表
        /// </summary>
        public void GetScanDotFormCardData(byte[] byData)
        {
            byte[] byDot = new byte[m_TotalDot * 2];
            for (int i = 0; i < byDot.Length; i++)
            {
                // The table is pre-filled with 0xFF, so entries the card did not return read as
                // 0xFFFF, the unused marker.
                byDot[i] = 0xFF;
            }
            // Data longer than the full table is cut off at m_TotalDot * 2 bytes.
            Array.Copy(byData, byDot, Math.Min(byData.Length, byDot.Length));
            m_byScanDotData = byDot;
        }

        /// <summary>
        /// NC引脚全部复位为有效点(每引脚2位, 1:有效点 0:空点)
        /// </summary>
        public void InitPinNc()
        {
            for (int i = 0; i < m_byPinNCArray.Length; i++)
            {
                // 0x55 is binary 01010101: four pins in each byte, all marked as valid dots.
                m_byPinNCArray[i] = 0x55;
            }
        }

        /// <summary>
        /// 在第nIndex个有效点前插入nValue个空点, 其后引脚顺移
        /// </summary>
        public void SetNcDot(int nIndex, int nValue)
        {
            // Unpacks all 2048 pin codes into a list, first pin from bits 7-6 of each byte, so
            // that the insertion can shift every later pin.
            int nCount = m_byPinNCArray.Length * 4;
            System.Collections.Generic.List<int> listPin = new System.Collections.Generic.List<int>();
            for (int i = 0; i < nCount; i++)
            {
                listPin.Add((m_byPinNCArray[i / 4] >> (6 - (i % 4) * 2)) & 0x03);
            }
            int nPos = 0;
            // Counts nonzero codes from 1 to find the list position of the nIndex-th valid dot. If
            // there is no such dot, including nIndex of 0 or less, nPos ends at nCount and the
            // inserted empty pins fall outside what is packed back, so the table stays the same.
            for (int nDot = 1; nPos < nCount; nPos++)
            {
                if (listPin[nPos] != 0)
                {
                    if (nDot == nIndex)
                        break;
                    nDot++;
                }
            }
            // Inserting shifts the later pins toward the end. Only the first nCount entries are
            // packed back, so the last nValue pins are dropped. Example on a reset table:
            // SetNcDot(3, 2) turns byte 0 into 01 01 00 00 = 0x50, and the shifted pins continue
            // in byte 1.
            for (int i = 0; i < nValue; i++)
            {
                listPin.Insert(nPos, 0);
            }
            for (int i = 0; i < m_byPinNCArray.Length; i++)
            {
                m_byPinNCArray[i] = (byte)((listPin[i * 4] << 6) | (listPin[i * 4 + 1] << 4) | (listPin[i * 4 + 2] << 2) | listPin[i * 4 + 3]);
            }
        }
        #endregion

        #region 发送数据
        public byte[] GetGammaTableForSend()
        {
            // Each getter returns a copy, so a caller that changes the sent buffer does not change
            // the stored table.
            return (byte[])m_byGamaTable.Clone();
        }

        public byte[] GetGrayTableForSend()
        {
            return (byte[])m_byGrayTable.Clone();
        }

        public byte[] GetPwmTableForSend()
        {
            return (byte[])m_byPWMTable.Clone();
        }

        public byte[] GetNcTableFortSend()
        {
            return (byte[])m_byPinNCArray.Clone();
        }

        /// <summary>
        /// 扫描点表: 灯板类型2/6/8在Flash 0x808C8000有全表的空间, 其他类型在0x808C3000只有8192字节
        /// </summary>
        public byte[] GetScanDotForSend()
        {
            // Maps the type index to a type code; an index outside 0..6 throws here.
            byte micro = m_byMicroType[m_nMicroTypeIndex];
            int nLen = m_byScanDotData.Length;
            // For types other than 2, 6 and 8 the table is cut to 8192 bytes, which is 4096 dots,
            // so dots beyond that are not sent.
            if (micro != 2 && micro != 6 && micro != 8)
            {
                nLen = Math.Min(nLen, 8192);
            }
            byte[] byDot = new byte[nLen];
            Array.Copy(m_byScanDotData, byDot, nLen);
            return byDot;
        }
        #endregion
    }
}

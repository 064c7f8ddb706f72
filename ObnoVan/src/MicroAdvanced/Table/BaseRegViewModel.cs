/*
 * Builds the rows of a register table for display from one shared CMicroAdvancedData instance.
 * InitParameter reads the data fields and packs them into byte-sized register values. Wider values
 * are split into high and low bytes, and flags are combined into bit fields. It then replaces
 * ListBaseRegModel with a new collection. It is public so another view model can rebuild the rows
 * after the data changes. Each row starts with IsSelected equal to AllSelect, and AllSelectCmd
 * copies AllSelect onto the existing rows.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using SoldeTia.MicroAdvanced;
using SoldeTia.MicroAdvanced.Table;
using ObnoVan;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced.Table
{
    /// <summary>
    /// 基础寄存器表格绑定
    /// </summary>
    public class BaseRegViewModel : ViewModelBase
    {
        ObservableCollection<CBaseRegModel> m_listBaseRegModel;
        public ObservableCollection<CBaseRegModel> ListBaseRegModel
        {
            get { return m_listBaseRegModel; }
            set
            {
                m_listBaseRegModel = value;
                OnPropertyChanged("ListBaseRegModel");
            }
        }

        /// <summary>
        /// Shown in units of one million, because InitParameter divides the stored clock by
        /// 1,000,000.
        /// </summary>
        int m_nSystemClock;
        /// <summary>
        /// 系统频率
        /// </summary>
        public int SystemClock
        {
            get { return m_nSystemClock; }
            set
            {
                m_nSystemClock = value;
                OnPropertyChanged("SystemClock");
            }
        }

        int m_nFrameNum;
        /// <summary>
        /// 帧频率
        /// </summary>
        public int FrameNum
        {
            get { return m_nFrameNum; }
            set
            {
                m_nFrameNum = value;
                OnPropertyChanged("FrameNum");
            }
        }

        bool m_bAllSelect;
        /// <summary>
        /// 全选
        /// </summary>
        public bool AllSelect
        {
            get { return m_bAllSelect; }
            set
            {
                m_bAllSelect = value;
                OnPropertyChanged("AllSelect");
            }
        }

        /// <summary>
        /// Shared data object. This class only reads from it, and the same instance can also be
        /// passed to other table view models.
        /// </summary>
        CMicroAdvancedData m_cMicroAdvancedData;
        /// <summary>
        /// 基础寄存器
        /// </summary>
        public BaseRegViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvancedData = data;

            InitParameter();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        public void InitParameter()
        {
            // Integer division drops the remainder, so 25,500,000 shows as 25.
            SystemClock = m_cMicroAdvancedData.m_nSystemClock / 1000000;

            FrameNum = m_cMicroAdvancedData.m_nFrameNum;

            // 基础寄存器显示
            ObservableCollection<CBaseRegModel> base_reg = new ObservableCollection<CBaseRegModel>();

            base_reg.Add(RegData2Mode(0x07, "RGBSEL", m_cMicroAdvancedData.m_nRgbOrder));
            base_reg.Add(RegData2Mode(0x08, "Lighteness", m_cMicroAdvancedData.m_nBrightnessCoefficient));
            base_reg.Add(RegData2Mode(0x10, "RatioRed", m_cMicroAdvancedData.m_nRedCoefficient));
            base_reg.Add(RegData2Mode(0x11, "RatioGreen", m_cMicroAdvancedData.m_nGreenCoefficient));
            base_reg.Add(RegData2Mode(0x12, "RatioBlue", m_cMicroAdvancedData.m_nBlueCoefficient));
            // This register gets a fixed value instead of a value from the data object.
            base_reg.Add(RegData2Mode(0x23, "Swith_reg", 0x40));
            base_reg.Add(RegData2Mode(0x26, "NOP_A_Num", m_cMicroAdvancedData.m_nNopAnum));
            base_reg.Add(RegData2Mode(0x27, "NOP_B_Num", m_cMicroAdvancedData.m_nNopBnum));
            // BitConverter.GetBytes returns bytes in machine order, which is little-endian on
            // usual Windows hardware. Index 1 is therefore the high byte and index 0 the low byte,
            // so 0x0123 puts 01 in the H row and 23 in the L row. Bytes above the second are not
            // shown.
            byte[] temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nCofigAnum);
            base_reg.Add(RegData2Mode(0x28, "SEND_CONFIG_A_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x29, "SEND_CONFIG_A_Num(L)", temp[0]));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nConfigBnum);
            base_reg.Add(RegData2Mode(0x2A, "SEND_CONFIG_B_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x2B, "SEND_CONFIG_B_Num(L)", temp[0]));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nGrayPulseNum);
            base_reg.Add(RegData2Mode(0x2C, "SEND_GRAY_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x2D, "SEND_GRAY_Num(L)", temp[0]));
            base_reg.Add(RegData2Mode(0x2E, "OE_DivNum(H)", m_cMicroAdvancedData.m_nOeFrequencyDivision));
            // The low row holds half of the high row's value by integer division, so 9 shows as 09
            // and 04.
            base_reg.Add(RegData2Mode(0x2F, "OE_DivNum(L)", m_cMicroAdvancedData.m_nOeFrequencyDivision / 2));
            // The divider is read from m_byCountCycleArray at position m_nClock, so m_nClock must
            // be a valid index into that array.
            base_reg.Add(RegData2Mode(0x30, "DCLK_DivNum(H)", m_cMicroAdvancedData.m_byCountCycleArray[m_cMicroAdvancedData.m_nClock]));
            base_reg.Add(RegData2Mode(0x31, "DCLK_DivNum(L)", m_cMicroAdvancedData.m_byCountCycleArray[m_cMicroAdvancedData.m_nClock] / 2));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nRefreshMuti);
            base_reg.Add(RegData2Mode(0x32, "GRAY_Cnt_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x33, "GRAY_Cnt_Num(L)", temp[0]));
            // Packs flags into one byte. Bit 7 is m_bConfigAen, bit 6 is m_bConfigBen, bit 5 is
            // set when m_nOEPolarity is 1, and the low five bits come from m_nDataLineType. With A
            // on, B off, polarity 1 and type 3, the byte is 0xA3.
            byte temp2 = 0x00;
            if (m_cMicroAdvancedData.m_bConfigAen)
                temp2 |= 0x80;
            if (m_cMicroAdvancedData.m_bConfigBen)
                temp2 |= 0x40;
            if (m_cMicroAdvancedData.m_nOEPolarity == 1)
                temp2 |= 0x20;
            temp2 |= (byte)(m_cMicroAdvancedData.m_nDataLineType & 0x1f);
            base_reg.Add(RegData2Mode(0x34, "CONFIG_en", temp2));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nRDAddrNum);
            base_reg.Add(RegData2Mode(0x35, "RD_Addr_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x36, "RD_Addr_Num(L)", temp[0]));
            base_reg.Add(RegData2Mode(0x37, "T10mode", m_cMicroAdvancedData.m_nT10Mode));
            // Restarts temp2 from scratch. Bit 7 is the gain flag and bits 0 to 5 hold the gain,
            // so the flag on with gain 10 gives 0x8A.
            if (m_cMicroAdvancedData.m_bCurrentGain)
                temp2 = 0x80;
            else
                temp2 = 0x00;
            temp2 |= (byte)(m_cMicroAdvancedData.m_nCurrentGain & 0x3f);
            base_reg.Add(RegData2Mode(0x38, "CurrentGain", temp2));
            // Bits 5 and up come from m_nScanNumExtend, and bits 0 to 4 from the multiplier. The
            // byte cast keeps only the low eight bits, so extend 1 with multiplier 4 gives 0x24.
            temp2 = (byte)((m_cMicroAdvancedData.m_nScanNumExtend << 5) | (m_cMicroAdvancedData.m_nScanNumMultiplier & 0x1f));
            base_reg.Add(RegData2Mode(0x39, "SCAN_Num", temp2));
            base_reg.Add(RegData2Mode(0x3A, "PIN_Nc_en", m_cMicroAdvancedData.m_nPIN_Nc_en));
            base_reg.Add(RegData2Mode(0x3B, "PIC_Fold", m_cMicroAdvancedData.m_nPicFold));
            base_reg.Add(RegData2Mode(0x3C, "Rate_Frame", m_cMicroAdvancedData.m_nFramesRefreshNum));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nHDeadZone);
            base_reg.Add(RegData2Mode(0x3D, "NOP_C_Num[14:8]", temp[1]));
            base_reg.Add(RegData2Mode(0x3E, "NOP_C_Num[7:0]", temp[0]));
            base_reg.Add(RegData2Mode(0x3F, "S_Gray_Num", m_cMicroAdvancedData.m_nInlinePeriod));
            base_reg.Add(RegData2Mode(0x40, "Scan_SPWM_Num", m_cMicroAdvancedData.m_nBreakUpMuti));
            // Bits 0 to 2 hold m_nClockExtend, and bits 3 and 4 hold m_nExtend_Style. Extend 2
            // with style 1 gives 0x0A.
            temp2 = (byte)((m_cMicroAdvancedData.m_nClockExtend & 0x07) | ((m_cMicroAdvancedData.m_nExtend_Style & 0x03) << 3));
            base_reg.Add(RegData2Mode(0x41, "DclkExtraRatio", temp2));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nExtraSDCK_Num);
            base_reg.Add(RegData2Mode(0x42, "ExtraSDCK_Num[14:8]", temp[1]));
            base_reg.Add(RegData2Mode(0x43, "ExtraSDCK_Num[7:0]", temp[0]));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nLoadX);
            base_reg.Add(RegData2Mode(0x44, "Pic_SizeX [7:0]", temp[0]));
            // Bit 8 of m_nLoadX becomes bit 0 of register 0x46, bit 8 of m_nLoadY becomes bit 1,
            // and free fill sets bit 7. For LoadX 300 (0x12C), register 0x44 shows 2C and bit 0 of
            // 0x46 is set.
            temp2 = (byte)(temp[1] & 0x01);
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nLoadY);
            base_reg.Add(RegData2Mode(0x45, "Pic_SizeY [7:0]", temp[0]));
            temp2 |= (byte)((temp[1] & 0x01) << 1);
            if (m_cMicroAdvancedData.m_bFreeFill)
                temp2 |= 0x80;
            base_reg.Add(RegData2Mode(0x46, "Freefill_mode", temp2));
            base_reg.Add(RegData2Mode(0x47, "Drire_IC_Style", m_cMicroAdvancedData.m_nICStyle));
            base_reg.Add(RegData2Mode(0x48, "OE_compensate", m_cMicroAdvancedData.m_nOECompensate));
            // Bit 0 is the correction flag. Bit 1 is set for precision 0 and bit 2 for precision
            // 1; other precisions set neither. Bit 3 is set for mode 1. Enabled with precision 1
            // and mode 1 gives 0x0D.
            byte temp3 = 0x00;
            if (m_cMicroAdvancedData.m_bCorrection)
                temp3 = 0x01;
            else
                temp3 = 0x00;
            if (m_cMicroAdvancedData.m_nCorectionPrecise == 0)
                temp3 |= 0x02;
            else if (m_cMicroAdvancedData.m_nCorectionPrecise == 1)
                temp3 |= 0x04;
            if (m_cMicroAdvancedData.m_nCorectionMode == 1)
                temp3 |= 0x08;
            base_reg.Add(RegData2Mode(0x49, "Correction", temp3));
            // The register holds one less than m_nDataGroup, so 4 groups display as 03.
            base_reg.Add(RegData2Mode(0x4A, "Data_Groups", m_cMicroAdvancedData.m_nDataGroup - 1));
            temp = BitConverter.GetBytes(m_cMicroAdvancedData.m_nMY9868_PWM_Num);
            base_reg.Add(RegData2Mode(0x4B, "MY9868_PWM_Num(H)", temp[1]));
            base_reg.Add(RegData2Mode(0x4C, "MY9868_PWM_Num(L)", temp[0]));

            // Assigning a new collection raises one change notification for the whole table, not
            // one per added row.
            ListBaseRegModel = new ObservableCollection<CBaseRegModel>(base_reg);
        }

        /// <summary>
        /// 数据转换为界面显示模式
        /// </summary>
        private CBaseRegModel RegData2Mode(int nNo, string strRegName, int nRegValue)
        {
            // IsSelected copies AllSelect when the row is created, so rebuilt rows keep the
            // current all-select state.
            CBaseRegModel model = new CBaseRegModel();
            model.IsSelected = AllSelect;
            model.RegNo = string.Format("0x{0:X2}", nNo);
            model.RegName = strRegName;
            // X2 sets a minimum width of two hex digits, so values above 0xFF print with more
            // digits.
            model.RegValue = string.Format("{0:X2}", nRegValue);
            return model;
        }

        /// <summary>
        /// 全选一键切换
        /// </summary>
        private void ChangeAllSelect()
        {
            // Before the first build there are no rows to update.
            if (ListBaseRegModel == null)
                return;
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                // Uses whatever AllSelect holds when the command runs. Rows are changed in place;
                // the collection itself is not replaced.
                ListBaseRegModel[i].IsSelected = AllSelect;
            }
        }

        #region Command

        /// <summary>
        /// 全选
        /// </summary>
        public System.Windows.Input.ICommand AllSelectCmd
        {
            get
            {
                // Each read of AllSelectCmd returns a new command instance.
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        ChangeAllSelect();
                    });
            }
        }
        #endregion
    }
}

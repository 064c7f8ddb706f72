/*
 * Edits the shared CMicroAdvancedData through six table view models, then either writes the edits
 * back into it or sends one table over a serial port to a card. The constructor builds every child
 * view model on the same data object. SendToCardCmd packs and sends the table chosen by
 * TableIndex; OKCmd runs all GetNew* conversions in a fixed order and then publishes "On_OK". Each
 * send method builds its payload first and sends only when the current main entry's port name
 * passes StringIsSerialName and ConnectedNormal is set; it then opens the port, calls one
 * CMethodMicroAdvanced routine, publishes the bool outcome as "SendResult" and closes the port in
 * a finally block. The gray, PWM, dot and pin sends also write their bytes into the shared data
 * object, so they change it even without OK.
 */
using System;
using System.Text;
using SoldeTia;
using GalaSoft.MvvmLight;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Command;
using SoldeTia.MicroAdvanced.Table;
using ObnoVan.Utilities;
using SoldeTia.MicroAdvanced;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.MicroAdvanced.Table
{
    public class MicroDataTableViewModel : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// Selected table: 0 registers, 1 gamma, 2 gray, 3 PWM, 4 dot, 5 pin, as dispatched by
        /// SendToCardCmd.
        /// </summary>
        int m_nTableIndex;

        BaseRegViewModel m_vmBaseReg;

        GammaTableViewModel m_vmGammaTable;

        GrayTableViewModel m_vmGrayTable;

        PwmTableViewModel m_vmPwmTable;

        DotTableViewModel m_vmDotTable;

        PinTableViewModel m_vmPinTable;

        /// <summary>
        /// Supplies ListMainInfo and GetCurMain(). The current main entry's port name, MainType,
        /// DistributorType and ConnectedNormal decide whether and how each send opens the port.
        /// </summary>
        MainViewModel m_vmMain;

        /// <summary>
        /// The same instance is handed to every child view model, so their initial rows live in
        /// this one object, as do the values written back by OK or by a send.
        /// </summary>
        CMicroAdvancedData m_cMicroAdvancedData;
        #endregion

        #region 属性
        /// <summary>
        /// Any value outside 0–5 makes SendToCardCmd do nothing.
        /// </summary>
        public int TableIndex
        {
            get
            {
                return m_nTableIndex;
            }

            set
            {
                m_nTableIndex = value;
                OnPropertyChanged("TableIndex");
            }
        }

        public BaseRegViewModel BaseRegViewModel
        {
            get
            {
                return m_vmBaseReg;
            }

            set
            {
                m_vmBaseReg = value;
                OnPropertyChanged("BaseRegViewModel");
            }
        }

        public GammaTableViewModel GammaTableViewModel
        {
            get
            {
                return m_vmGammaTable;
            }

            set
            {
                m_vmGammaTable = value;
                OnPropertyChanged("GammaTableViewModel");
            }
        }

        public GrayTableViewModel GrayTableViewModel
        {
            get
            {
                return m_vmGrayTable;
            }

            set
            {
                m_vmGrayTable = value;
                OnPropertyChanged("GrayTableViewModel");
            }
        }

        public PwmTableViewModel PwmTableViewModel
        {
            get
            {
                return m_vmPwmTable;
            }

            set
            {
                m_vmPwmTable = value;
                OnPropertyChanged("PwmTableViewModel");
            }
        }

        public DotTableViewModel DotTableViewModel
        {
            get
            {
                return m_vmDotTable;
            }

            set
            {
                m_vmDotTable = value;
                OnPropertyChanged("DotTableViewModel");
            }
        }

        public PinTableViewModel PinTableViewModel
        {
            get
            {
                return m_vmPinTable;
            }

            set
            {
                m_vmPinTable = value;
                OnPropertyChanged("PinTableViewModel");
            }
        }
        #endregion

        #region 构造函数
        public MicroDataTableViewModel(MainViewModel main, CMicroAdvancedData data)
        {
            m_vmMain = main;
            m_cMicroAdvancedData = data;
            BaseRegViewModel = new BaseRegViewModel(m_cMicroAdvancedData);
            GammaTableViewModel = new GammaTableViewModel(m_cMicroAdvancedData);
            PwmTableViewModel = new PwmTableViewModel(m_cMicroAdvancedData);
            DotTableViewModel = new DotTableViewModel(m_cMicroAdvancedData);
            PinTableViewModel = new PinTableViewModel(m_cMicroAdvancedData);
            // Built last because it takes the BaseRegViewModel and PwmTableViewModel created
            // above; building it earlier would pass it null references.
            GrayTableViewModel = new GrayTableViewModel(m_cMicroAdvancedData,BaseRegViewModel,PwmTableViewModel);
        }
        #endregion

        #region 命令
        /// <summary>
        /// Each read of the property builds a new command. Running it converts every table into the
        /// shared data and then publishes On_OK.
        /// </summary>
        public System.Windows.Input.ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    RegDataOK();
                });
            }
        }

        /// <summary>
        /// Sends only the table selected by TableIndex. The outcome reaches listeners through the
        /// SendResult message rather than a return value.
        /// </summary>
        public System.Windows.Input.ICommand SendToCardCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                   {
                       if (TableIndex == 0)
                       {
                           SendRegToCard();
                       }
                       else if (TableIndex == 1)
                       {
                           SendGammaToCard();
                       }
                       else if (TableIndex == 2)
                       {
                           SendGrayToCard();
                       }
                       else if (TableIndex == 3)
                       {
                           SendPwmToCard();
                       }
                       else if(TableIndex == 4)
                       {
                           SendDotToCard();
                       }
                       else if(TableIndex == 5)
                       {
                           SendPinToCard();
                       }

                   });
            }
        }
        #endregion

        #region 方法
        void SendRegToCard()
        {
            try
            {
                // Holds up to 128 register/value pairs. Bytes after the last selected pair stay
                // zero.
                byte[] regData = new byte[256];
                int index = 0;
                // Only selected rows contribute, in list order. Example: selected rows 0F/1C and
                // 2A/10 make regData start 0F 1C 2A 10.
                for (int i = 0; i < BaseRegViewModel.ListBaseRegModel.Count; i++)
                {
                    if (BaseRegViewModel.ListBaseRegModel[i].IsSelected)
                    {
                        // RegNo is hex text parsed as a byte, so anything above FF throws
                        // OverflowException and the outer catch publishes false.
                        int tmp = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[i].RegNo, 16);
                        regData[index++] = (byte)tmp;
                        // RegValue is parsed as a hex 16-bit value and capped to one byte: "1C0"
                        // is 448 and is stored as 255.
                        tmp = Convert.ToInt16(BaseRegViewModel.ListBaseRegModel[i].RegValue, 16);
                        if (tmp > 255)
                        {
                            tmp = 255;
                        }
                        regData[index++] = (byte)tmp;

                        // index grows by two per selected row, so the loop stops after the 128th
                        // pair, before regData would overflow.
                        if (index >= 256)
                        {
                            break;
                        }
                    }
                }

                // When there is no main entry, the port name fails the check or the connection is
                // not normal, nothing is sent and no SendResult message is published.
                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    // If the port fails to open, no SendResult is published either. Once it is
                    // open, the finally below closes it whether the send returns or throws.
                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName,m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            if (method.SendDebugReg(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, regData))
                            {
                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }   
            }
            catch(Exception ex)
            {
                Console.WriteLine("SendRegToCard-->Exception:" + ex.Message);
                Messenger.Default.Send<object>(false, "SendResult");
            }

        }

        void SendGammaToCard()
        {
            try
            {
                // Two bytes per gamma entry, so 512 bytes hold 256 entries. A longer list indexes
                // past the end, and the catch publishes false.
                byte[] gammaData = new byte[512];
                for(int i = 0; i < GammaTableViewModel.GammaTableModel.ListGammaData.Count; i++)
                {
                    // Only the first two bytes of each RED value are kept. BitConverter uses
                    // machine byte order, so on a little-endian machine 0x0123 becomes 23 01.
                    byte[] tmp = BitConverter.GetBytes(GammaTableViewModel.GammaTableModel.ListGammaData[i].RED);
                    gammaData[i * 2] = tmp[0];
                    gammaData[i * 2 + 1] = tmp[1];
                }
                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            // gammaData is local, so this send leaves m_byGamaTable unchanged;
                            // only OK writes it.
                            if (method.SendDebugGamma(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, gammaData,false))
                            {
                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }
            }
            catch{
                Messenger.Default.Send<object>(false, "SendResult");
            }
        }

        void SendGrayToCard()
        {
            try
            {
                // Writes the shared gray table before sending, as GetNewGrayValue does, keeping
                // only the first byte of each GrayValue (the low byte on little-endian).
                for (int i = 0; i < GrayTableViewModel.ListGrayTableModel.Count; i++)
                {
                    byte[] tmp = BitConverter.GetBytes(GrayTableViewModel.ListGrayTableModel[i].GrayValue);
                    m_cMicroAdvancedData.m_byGrayTable[i] = tmp[0];
                }
                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            // The payload comes from GetGrayTableForSend() on the data object, so
                            // the loop above must run first for the edited values to be included.
                            if (method.SendDebugGray(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.GetGrayTableForSend()))
                            {
                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else
                            {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }
            }
            catch
            {
                Messenger.Default.Send<object>(false, "SendResult");
            }
        }

        void SendPwmToCard()
        {
            try
            {
                // Writes two bytes per row into the shared PWM table, as GetNewPwmValue does. That
                // same array is then passed to SendDebugPwm.
                for (int i = 0; i < PwmTableViewModel.ListPwmTableModel.Count; i++)
                {
                    byte[] tmp = BitConverter.GetBytes(PwmTableViewModel.ListPwmTableModel[i].PwmValue);
                    m_cMicroAdvancedData.m_byPWMTable[i * 2] = tmp[0];
                    m_cMicroAdvancedData.m_byPWMTable[i * 2 + 1] = tmp[1];
                }
                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            if (method.SendDebugPwm(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.m_byPWMTable))
                            {
                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else
                            {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }
            }
            catch
            {
                Messenger.Default.Send<object>(false, "SendResult");
            }
        }

        void SendDotToCard()
        {
            try
            {
                // Writes two bytes per row into the shared scan-dot array. The bytes sent come
                // from GetScanDotForSend() on that data object.
                for (int i = 0; i < DotTableViewModel.ListDotTableModel.Count; i++)
                {
                    byte[] tmp = BitConverter.GetBytes(DotTableViewModel.ListDotTableModel[i].DotValue);
                    m_cMicroAdvancedData.m_byScanDotData[i * 2] = tmp[0];
                    m_cMicroAdvancedData.m_byScanDotData[i * 2 + 1] = tmp[1];

                }
                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            if (method.SendDebugScanDot(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.GetScanDotForSend()))
                            {
                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }
            }
            catch
            {
                Messenger.Default.Send<object>(false, "SendResult");
            }
        }

        void SendPinToCard()
        {
            try
            {
                // Each row holds its pin value as binary text parsed in base 2, so "10" becomes 2.
                // Text with other characters, or worth more than 255, throws, and the catch
                // publishes false.
                byte[] newPinStatus = new byte[PinTableViewModel.ListPinTableModel.Count];
                for (int i = 0; i < PinTableViewModel.ListPinTableModel.Count; i++)
                {
                    newPinStatus[i] = Convert.ToByte(PinTableViewModel.ListPinTableModel[i].PinValue, 2);
                }
                // Packs four 2-bit values into each byte, with the first row in the top bits.
                // Filling exactly 512 bytes needs at least 2048 rows; fewer rows throw
                // IndexOutOfRangeException. Example: rows 2, 0, 1, 3 give 128 + 0 + 4 + 3 = 135
                // (0x87).
                for (int i = 0; i < 512; i++)
                {
                    int nValue4 = newPinStatus[i * 4] << 6;
                    int nValue3 = newPinStatus[i * 4 + 1] << 4;
                    int nValue2 = newPinStatus[i * 4 + 2] << 2;
                    int nValue1 = newPinStatus[i * 4 + 3];
                    // The fields are added, not masked, so each row must be 0–3 for its two bits
                    // to stay separate.
                    int nSum = nValue4 + nValue3 + nValue2 + nValue1;
                    m_cMicroAdvancedData.m_byPinNCArray[i] = (byte)nSum;

                }


                if (m_vmMain.ListMainInfo.Count > 0 && CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) && m_vmMain.GetCurMain().ConnectedNormal)
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    CGaldefenSystem apiClass = new CGaldefenSystem();

                    if (apiClass.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        try
                        {
                            if (method.SendNCPinTable(apiClass, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.m_byPinNCArray))
                            {

                                Messenger.Default.Send<object>(true, "SendResult");
                            }
                            else
                            {
                                Messenger.Default.Send<object>(false, "SendResult");
                            }
                        }
                        finally
                        {
                            apiClass.CloseSerial();
                        }
                    }
                }
            }
            catch
            {
                Messenger.Default.Send<object>(false, "SendResult");
            }
        }

        /// <summary>
        /// No exception handling here. A parse failure in any GetNew step stops the later steps,
        /// earlier tables stay written, and On_OK is not sent.
        /// </summary>
        void RegDataOK()
        {
            GetNewRegValue();
            GetNewGammaValue();
            GetNewGrayValue();
            GetNewPwmValue();
            GetNewDotValue();
            GetNewPinValue();        
            Messenger.Default.Send<object>(true, "On_OK");
        }

        /// <summary>
        /// Reads registers by fixed position in ListBaseRegModel, so the rows must appear in
        /// exactly the order consumed below; skipped positions only advance nRegIndex. Values are
        /// hex text, and a list that is too short throws ArgumentOutOfRangeException.
        /// </summary>
        void GetNewRegValue()
        {
            int nRegIndex = 0;
            //0F(默认值0x1C)
            m_cMicroAdvancedData.m_nRgbOrder = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
        
            //2A（默认值0x10）
            m_cMicroAdvancedData.m_nBrightnessCoefficient = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //0A
            m_cMicroAdvancedData.m_nRedCoefficient = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //0B
            m_cMicroAdvancedData.m_nGreenCoefficient = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //0C BLUECOEFFICIENT
            m_cMicroAdvancedData.m_nBlueCoefficient = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //1E
            nRegIndex++;

            //0E
            m_cMicroAdvancedData.m_nNopAnum = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //26
            m_cMicroAdvancedData.m_nNopBnum = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //4B4C
            byte[] btAry = new byte[4];
            // Two rows form one 16-bit value: the first row goes into btAry[1] and the second into
            // btAry[0], which ToInt32 reads as high and low byte on a little-endian machine.
            // Example: 01 then F4 gives 0x01F4 = 500.
            btAry[1] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            btAry[0] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            m_cMicroAdvancedData.m_nCofigAnum = BitConverter.ToInt32(btAry, 0);

            //4D4E
            btAry[1] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            btAry[0] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            m_cMicroAdvancedData.m_nConfigBnum = BitConverter.ToInt32(btAry, 0);

            //4F50
            btAry[1] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            btAry[0] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            m_cMicroAdvancedData.m_nGrayPulseNum = BitConverter.ToInt32(btAry, 0);

            //51
            m_cMicroAdvancedData.m_nOeFrequencyDivision = Convert.ToInt32(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //20
            nRegIndex++;

            //SD时钟周期5F
            int num = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            // Stores the position of the parsed value in m_byCountCycleArray, not the value
            // itself. If no entry matches, m_nClock keeps its previous value.
            for (int j = 0; j < m_cMicroAdvancedData.m_byCountCycleArray.Length; j++)
            {
                if (num == m_cMicroAdvancedData.m_byCountCycleArray[j])
                {
                    m_cMicroAdvancedData.m_nClock = j;
                    break;
                }
            }

            //60
            nRegIndex++;

            //63
            btAry[1] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            btAry[0] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            m_cMicroAdvancedData.m_nRefreshMuti = BitConverter.ToInt32(btAry, 0);

            //5E<7:5>A
            if ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x80) == 0x80)
            {
                m_cMicroAdvancedData.m_bConfigAen = true;
            }
            else
            {
                m_cMicroAdvancedData.m_bConfigAen = false;
            }
            //5EB
            if ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x40) == 0x40)
            {
                m_cMicroAdvancedData.m_bConfigBen = true;
            }
            else
            {
                m_cMicroAdvancedData.m_bConfigBen = false;
            }
            //5E<5>OE
            if ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x20) == 0x20)
            {
                m_cMicroAdvancedData.m_nOEPolarity = 1;
            }
            else
            {
                m_cMicroAdvancedData.m_nOEPolarity = 0;
            }
            // The 5E row packs four settings: bit 7 ConfigAen, bit 6 ConfigBen, bit 5 OE polarity,
            // bits 0–4 data line type. Example: 0xA3 gives true, false, 1 and 3. The same row is
            // read four times, and nRegIndex advances only after the last read.
            m_cMicroAdvancedData.m_nDataLineType = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x1F;
            nRegIndex++;

            //66 67
            btAry[1] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            btAry[0] = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            m_cMicroAdvancedData.m_nRDAddrNum = BitConverter.ToInt32(btAry, 0);

            //123K
            m_cMicroAdvancedData.m_nT10Mode = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //7C_7D
            if ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x80) == 0x80)
            {
                m_cMicroAdvancedData.m_bCurrentGain = true;
            }
            else
            {
                m_cMicroAdvancedData.m_bCurrentGain = false;
            }
            // Bit 7 of this row is the gain flag and bits 0–5 are the gain, so 0x9F gives true and
            // 31. Bit 6 is not read.
            m_cMicroAdvancedData.m_nCurrentGain = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x3F;

            nRegIndex++;

            //124M
            m_cMicroAdvancedData.m_nScanNumMultiplier = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) & 0x1F;
            // The low five bits are the multiplier and the top three the extend value: 0xE4 gives
            // 4 and 7.
            m_cMicroAdvancedData.m_nScanNumExtend = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) >> 5;
            nRegIndex++;
            
            m_cMicroAdvancedData.m_nPIN_Nc_en = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //121
            m_cMicroAdvancedData.m_nPicFold = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //120
            m_cMicroAdvancedData.m_nFramesRefreshNum = Convert.ToInt16(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //141 142
            m_cMicroAdvancedData.m_nHDeadZone = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) * 256 + Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 1].RegValue, 16);
            // The dead zone is the first row × 256 plus the second row, and both rows are consumed
            // here.
            nRegIndex += 2;

            //139
            m_cMicroAdvancedData.m_nInlinePeriod = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //140
            m_cMicroAdvancedData.m_nBreakUpMuti = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //125P
            byte btTmp = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            // Bits 0–2 are the clock extend and bits 3–4 the extend style: 0x1D gives 5 and 3.
            m_cMicroAdvancedData.m_nClockExtend = (btTmp & 7);
            m_cMicroAdvancedData.m_nExtend_Style = (btTmp >> 3) & 3;

            //123P 124P
            m_cMicroAdvancedData.m_nExtraSDCK_Num = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) * 256 + Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 1].RegValue, 16);
            nRegIndex += 2;

            //125T 124T
            m_cMicroAdvancedData.m_nLoadX = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex].RegValue, 16) + (Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 2].RegValue, 16) & 0x01) * 256;
            // Three rows feed the load position. Rows n and n+1 are the low bytes of LoadX and
            // LoadY. Row n+2 gives bit 8 of LoadX in its bit 0, bit 8 of LoadY in its bit 1, and
            // FreeFill in its bit 7. Example: LoadX row 20 with flag row 83 gives LoadX 288, LoadY
            // bit 8 set and FreeFill true.
            m_cMicroAdvancedData.m_nLoadY = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 1].RegValue, 16) + ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 2].RegValue, 16) >> 1) & 0x01) * 256;
            if ((Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex + 2].RegValue, 16) & 0x80) == 0x80)
            {
                m_cMicroAdvancedData.m_bFreeFill = true;
            }
            else
            {
                m_cMicroAdvancedData.m_bFreeFill = false;
            }
            nRegIndex += 3;

            //110
            m_cMicroAdvancedData.m_nICStyle = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

            //136
            m_cMicroAdvancedData.m_nOECompensate = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);

           //137
            btTmp = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            if ((btTmp & 0x01) == 0x01)
            {
                m_cMicroAdvancedData.m_bCorrection = true;
            }
            else
            {
                m_cMicroAdvancedData.m_bCorrection = false;
            }

            // Bits 1–2 choose the precision: 01 gives 0 and 10 gives 1, while 00 or 11 leaves
            // m_nCorectionPrecise unchanged. Bit 0 is the correction flag and bit 3 the mode.
            if ((btTmp & 0x06) == 0x02)
            {
                m_cMicroAdvancedData.m_nCorectionPrecise = 0;
            }
            else if ((btTmp & 0x06) == 0x04)
            {
                m_cMicroAdvancedData.m_nCorectionPrecise = 1;
            }

            if ((btTmp & 0x08) == 0x08)
            {
                m_cMicroAdvancedData.m_nCorectionMode = 1;
            }
            else
            {
                m_cMicroAdvancedData.m_nCorectionMode = 0;
            }

            //119 120分组模式
            m_cMicroAdvancedData.m_nDataGroup = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16) + 1;

            //122 121
            byte btHighValue = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            byte btLowValue = Convert.ToByte(BaseRegViewModel.ListBaseRegModel[nRegIndex++].RegValue, 16);
            // High row first, so 01 then 00 gives 256. The DataGroup above stores its row value
            // plus one, so a row of 00 is stored as 1.
            m_cMicroAdvancedData.m_nMY9868_PWM_Num = btHighValue * 256 + btLowValue;

            // SystemClock and FrameNum come from BaseRegViewModel properties, not list rows.
            // SystemClock is multiplied by 1,000,000 before it is stored.
            m_cMicroAdvancedData.m_nSystemClock = BaseRegViewModel.SystemClock * 1000000;
            m_cMicroAdvancedData.m_nFrameNum = BaseRegViewModel.FrameNum;
        }

        /// <summary>
        /// Writes two bytes per gamma entry into m_byGamaTable, in the same layout as the gamma
        /// send payload.
        /// </summary>
        void GetNewGammaValue()
        {
            for (int i = 0; i < GammaTableViewModel.GammaTableModel.ListGammaData.Count; i++)
            {
                byte[] tmp = BitConverter.GetBytes(GammaTableViewModel.GammaTableModel.ListGammaData[i].RED);
                m_cMicroAdvancedData.m_byGamaTable[i * 2] = tmp[0];
                m_cMicroAdvancedData.m_byGamaTable[i * 2 + 1] = tmp[1];
            }
        }

        /// <summary>
        /// Keeps only the first byte of each GrayValue, one byte per row.
        /// </summary>
        void GetNewGrayValue()
        {
            for (int i = 0; i < GrayTableViewModel.ListGrayTableModel.Count; i++)
            {
                byte[] tmp = BitConverter.GetBytes(GrayTableViewModel.ListGrayTableModel[i].GrayValue);
                m_cMicroAdvancedData.m_byGrayTable[i] = tmp[0];
            }
        }

        void GetNewPwmValue()
        {
            for (int i = 0; i < PwmTableViewModel.ListPwmTableModel.Count; i++)
            {
                byte[] tmp = BitConverter.GetBytes(PwmTableViewModel.ListPwmTableModel[i].PwmValue);
                m_cMicroAdvancedData.m_byPWMTable[i * 2] = tmp[0];
                m_cMicroAdvancedData.m_byPWMTable[i * 2 + 1] = tmp[1];
            }
        }

        void GetNewDotValue()
        {
            for (int i = 0; i < DotTableViewModel.ListDotTableModel.Count; i++)
            {
                byte[] tmp = BitConverter.GetBytes(DotTableViewModel.ListDotTableModel[i].DotValue);
                m_cMicroAdvancedData.m_byScanDotData[i * 2] = tmp[0];
                m_cMicroAdvancedData.m_byScanDotData[i * 2 + 1] = tmp[1];

            }
        }

        /// <summary>
        /// Uses the same 2-bit packing as SendPinToCard and likewise needs at least 2048 rows. Here
        /// an error is not caught and propagates to RegDataOK.
        /// </summary>
        void GetNewPinValue()
        {
            byte[] newPinStatus = new byte[PinTableViewModel.ListPinTableModel.Count];
            for (int i = 0; i < PinTableViewModel.ListPinTableModel.Count; i++)
            {
                newPinStatus[i] = Convert.ToByte(PinTableViewModel.ListPinTableModel[i].PinValue, 2);
            }
            for (int i = 0; i < 512; i++)
            {
                int nValue4 = newPinStatus[i * 4] << 6;
                int nValue3 = newPinStatus[i * 4 + 1] << 4;
                int nValue2 = newPinStatus[i * 4 + 2] << 2;
                int nValue1 = newPinStatus[i * 4 + 3];
                int nSum = nValue4 + nValue3 + nValue2 + nValue1;
                m_cMicroAdvancedData.m_byPinNCArray[i] = (byte)nSum;

            }

        }
        #endregion
    }
}

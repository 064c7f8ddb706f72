/*
 * Backs the scan-board debug screen. It holds the operator's transfer settings and a 256-entry
 * register table, and runs memory reads and writes against a scan board, or a board reached
 * through a distributor, using CGaldefenSystem on a BackgroundWorker. The constructor restores
 * every field from a shared CAllUIModel and builds a fresh table only when none was stored.
 * WriteScanData and ReadScanData check the current main controller, parse OprAddr into m_unOprAddr
 * and start the worker. The worker reads IsRead to pick the direction and reports page progress
 * into PageCount and CurPage; the completion handler then broadcasts the boolean result.
 * InitScanData and RestartScanData skip the worker and send a single 256-byte buffer
 * synchronously.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;
using SoldeTia;
using SoldeTia.SystemDebug;
using ObnoVan.Commands;
using ObnoVan.Utilities;

namespace ObnoVan.SystemDebug
{
    public class ScanDebugViewModel : ViewModelBase
    {

        /// <summary>
        /// Each RegModel row carries four register columns (i, i+64, i+128, i+192), so the 64 rows
        /// together cover register numbers 0x00 to 0xFF. GetCellValue and ChangeAllSelect walk all
        /// four columns.
        /// </summary>
        public ObservableCollection<RegModel> ListBaseRegModel
        {
            get
            {
                return m_listBaseRegModel;
            }
            set
            {
                m_listBaseRegModel = value;
                OnPropertyChanged("ListBaseRegModel");
            }
        }
        /// <summary>
        /// Read by bwScanDebug_DoWork on the worker thread to choose between reading memory into a
        /// file (true) and writing file or table data (false).
        /// </summary>
        public bool IsRead
        {
            get
            {
                return m_isRead;
            }
            set
            {
                m_isRead = value;
                OnPropertyChanged("IsRead");
            }
        }
        public int MainPortIndex
        {
            get
            {
                return m_nMainPortIndex;
            }
            set
            {
                m_nMainPortIndex = value;
                OnPropertyChanged("MainPortIndex");
            }
        }
        /// <summary>
        /// Parsed with base 16 only when a transfer starts, so "1000" becomes 4096 and a leading 0x
        /// is accepted; a non-hex value throws at that point, not here.
        /// </summary>
        public string OprAddr
        {
            get
            {
                return m_strOprAddr;
            }
            set
            {
                m_strOprAddr = value;
                OnPropertyChanged("OprAddr");
            }
        }
        public string FileName
        {
            get
            {
                return m_strFileName;
            }
            set
            {
                m_strFileName = value;
                OnPropertyChanged("FileName");
            }
        }
        /// <summary>
        /// Byte count of the transfer. SetWriteFile sets it to the file's length, and the worker
        /// rounds it up to whole 256-byte pages.
        /// </summary>
        public int OprLength
        {
            get
            {
                return m_nOprLength;
            }
            set
            {
                m_nOprLength = value;
                OnPropertyChanged("OprLength");
            }
        }
        /// <summary>
        /// Filled from the worker's WS_Prepare report; CurPage is filled from WS_Working reports
        /// and is set equal to it on completion.
        /// </summary>
        public int PageCount
        {
            get
            {
                return m_nPageCount;
            }
            set
            {
                m_nPageCount = value;
                OnPropertyChanged("PageCount");
            }
        }
        public int CurPage
        {
            get
            {
                return m_nCurPage;
            }
            set
            {
                m_nCurPage = value;
                OnPropertyChanged("CurPage");
            }
        }
        /// <summary>
        /// Setting it rebuilds ScanTypeItems and resets ScanTypeIndex to 0 through UpdateScanType.
        /// Values 0, 1 and 3 use the scan-memory calls; any other value uses the micro-memory calls
        /// with the distributor fields.
        /// </summary>
        public byte ScanExtendIndex
        {
            get
            {
                return m_byScanExtendIndex;
            }
            set
            {
                m_byScanExtendIndex = value;
                UpdateScanType();
                OnPropertyChanged("ScanExtendIndex");
            }
        }
        /// <summary>
        /// Sent to the board as DistributorTypeIndex + 1, so index 0 goes out as type 1.
        /// </summary>
        public int DistributorTypeIndex
        {
            get
            {
                return m_nDistributorTypeIndex;
            }
            set
            {
                m_nDistributorTypeIndex = value;
                OnPropertyChanged("DistributorTypeIndex");
            }
        }
        /// <summary>
        /// Hex text held in m_nDistributorIndex and parsed with base 16 on every micro-memory call.
        /// </summary>
        public string DistributorIndex
        {
            get
            {
                return m_nDistributorIndex;
            }
            set
            {
                m_nDistributorIndex = value;
                OnPropertyChanged("DistributorIndex");
            }
        }
        public int DistributorPortIndex
        {
            get
            {
                return m_nDistributorPortIndex;
            }
            set
            {
                m_nDistributorPortIndex = value;
                OnPropertyChanged("DistributorPortIndex");
            }
        }
        /// <summary>
        /// UpdateScanType sets this true only for ScanExtendIndex 2, the only case that uses the
        /// distributor fields.
        /// </summary>
        public bool ShowDistributorType
        {
            get
            {
                return m_isShowDistributorType;
            }
            set
            {
                m_isShowDistributorType = value;
                OnPropertyChanged("ShowDistributorType");
            }
        }
        public ObservableCollection<string> ScanTypeItems
        {
            get
            {
                return m_ScanTypeItems;
            }
            set
            {
                m_ScanTypeItems = value;
                OnPropertyChanged("ScanTypeItems");
            }
        }
        /// <summary>
        /// Position in ScanTypeItems. For micro boards it also indexes m_byMicroType, so it must
        /// stay below 3 there.
        /// </summary>
        public byte ScanTypeIndex
        {
            get
            {
                return m_byScanTypeIndex;
            }
            set
            {
                m_byScanTypeIndex = value;
                OnPropertyChanged("ScanTypeIndex");
            }
        }
        /// <summary>
        /// Hex text parsed with base 16 into the board address each transfer uses.
        /// </summary>
        public string ScanIndex
        {
            get
            {
                return m_strScanIndex;
            }
            set
            {
                m_strScanIndex = value;
                OnPropertyChanged("ScanIndex");
            }
        }
        /// <summary>
        /// Passed unchanged to reads and writes; InitScanData and RestartScanData always pass false
        /// instead.
        /// </summary>
        public bool IsFlash
        {
            get
            {
                return m_isFlash;
            }
            set
            {
                m_isFlash = value;
                OnPropertyChanged("IsFlash");
            }
        }
        /// <summary>
        /// Used only by the write calls, as their first argument; reads ignore it.
        /// </summary>
        public int EraseIndex
        {
            get
            {
                return m_nEraseIndex;
            }
            set
            {
                m_nEraseIndex = value;
                OnPropertyChanged("EraseIndex");
            }
        }
        /// <summary>
        /// The setter alone changes no rows; AllSelectCmd copies this value onto every selection
        /// flag.
        /// </summary>
        public bool AllSelect
        {
            get
            {
                return m_bAllSelect;
            }
            set
            {
                m_bAllSelect = value;
                OnPropertyChanged("AllSelect");
            }
        }
        /// <summary>
        /// When true the worker writes the bytes of FileName; when false it writes the selected
        /// table cells.
        /// </summary>
        public bool FileSelect
        {
            get
            {
                return m_bFileSelect;
            }
            set
            {
                m_bFileSelect = value;
                OnPropertyChanged("FileSelect");
            }
        }

        /// <summary>
        /// One entry per item that UpdateScanType lists for ScanExtendIndex 2, in the same order,
        /// so "Micro 1.9" (index 1) sends 2. Adding an item there needs an entry here.
        /// </summary>
        byte[] m_byMicroType = { 8, 2, 6 };

        /// <summary>
        /// Restores this tab from the model's "3" fields and the unsuffixed scan fields, which
        /// SystemDebugViewModel.SaveFile writes back. Fields are assigned directly, so no change
        /// notifications fire except those UpdateScanType raises.
        /// </summary>
        public ScanDebugViewModel(MainViewModel main, CAllUIModel model)
        {
            m_vmMain = main;

            m_strOprAddr = model.OprAddr3;

            m_byScanExtendIndex = model.ScanExtendIndex;
            // Must run before ScanTypeIndex is restored, because UpdateScanType resets the index
            // to 0.
            UpdateScanType();
            m_strScanIndex = model.ScanIndex;

            m_nDistributorIndex = model.DistributorIndex3;
            m_nDistributorPortIndex = model.DistributorPortIndex;

            m_byScanTypeIndex = model.ScanTypeIndex;
            m_nOprLength = model.OprLength3;
            m_strFileName = model.FileName3;
            m_bAllSelect = model.AllSelect3;
            m_bFileSelect = model.FileSelect3;
            m_nMainPortIndex = model.MainPortIndex3;
            m_isFlash = model.IsFlash3;
            m_nEraseIndex = model.EraseIndex3;

            // Without a saved table, row i gets registers i, i+64, i+128 and i+192, each with
            // value "00". For example, row 5 shows 0x05, 0x45, 0x85 and 0xC5.
            if (model.ListBaseRegModel3 == null)
            {
                List<RegModel> list = new List<RegModel>();

                for (int i = 0; i < 64; i++)
                {
                    RegModel baseModel = new RegModel();
                    baseModel.RegNo = string.Format("0x{0:X2}", i);
                    baseModel.RegNo2 = string.Format("0x{0:X2}", i + 64);

                    baseModel.RegValue = string.Format("{0:X2}", 0);
                    baseModel.RegValue2 = string.Format("{0:X2}", 0);

                    baseModel.RegNo3 = string.Format("0x{0:X2}", i + 128);
                    baseModel.RegNo4 = string.Format("0x{0:X2}", i + 192);

                    baseModel.RegValue3 = string.Format("{0:X2}", 0);
                    baseModel.RegValue4 = string.Format("{0:X2}", 0);

                    list.Add(baseModel);
                }
                ListBaseRegModel = new ObservableCollection<RegModel>(list);
            }
            else
            {
                // The saved collection is used by reference, so edits land in the same object the
                // model holds.
                ListBaseRegModel = model.ListBaseRegModel3;
            }


            // One worker serves both reads and writes, and it is handed to the CGaldefenSystem
            // calls. ReportProgress throws unless WorkerReportsProgress is true.
            m_bwScanDebug = new BackgroundWorker();
            m_bwScanDebug.WorkerReportsProgress = true;
            m_bwScanDebug.DoWork += new DoWorkEventHandler(bwScanDebug_DoWork);
            m_bwScanDebug.ProgressChanged += new ProgressChangedEventHandler(bwScanDebug_ProgressChanged);
            m_bwScanDebug.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwScanDebug_RunWorkerCompleted);
        }

        /// <summary>
        /// Rebuilds the type list for the current ScanExtendIndex and always returns true. For a
        /// value outside 0 to 3 the list is empty and ShowDistributorType keeps its old value.
        /// Resetting ScanTypeIndex keeps it inside the new list: switching from S65 (index 10) to
        /// DMX leaves index 0.
        /// </summary>
        bool UpdateScanType()
        {
            List<String> listScanType = new List<string>();
            if (ScanExtendIndex == 0)
            {
                listScanType.Add("S35");
                listScanType.Add("S51");
                listScanType.Add("S58");
                listScanType.Add("S53");

                listScanType.Add("S38");
                listScanType.Add("S55");
                listScanType.Add("S39");
                listScanType.Add("S30");
                listScanType.Add("S58B");
                listScanType.Add("S60");
                listScanType.Add("S65");
                ShowDistributorType = false;
            }
            else if (ScanExtendIndex == 1)
            {
                listScanType.Add("DMX");
                ShowDistributorType = false;
            }
            else if (ScanExtendIndex == 2)
            {
                listScanType.Add("Micro 1.8");
                listScanType.Add("Micro 1.9");
                listScanType.Add("Micro 2.4");
                ShowDistributorType = true;
            }
            else if (ScanExtendIndex == 3)
            {
                listScanType.Add("VCS 200");
                ShowDistributorType = false;
            }
            ScanTypeItems = new ObservableCollection<string>(listScanType);
            ScanTypeIndex = 0;

            return true;
        }

        /// <summary>
        /// Each getter builds a new DelegateCommand that ignores its parameter and runs on the UI
        /// thread.
        /// </summary>
        public ICommand AllSelectCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    ChangeAllSelect();
                });
            }
        }
        /// <summary>
        /// Only this command goes through the worker; the restart and init commands below block the
        /// UI thread while the serial exchange runs.
        /// </summary>
        public ICommand StartWriteCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    WriteScanData();
                });
            }
        }
        public ICommand RestartScanCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    RestartScanData();
                });
            }
        }
        public ICommand InitScanCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    InitScanData();
                });
            }
        }

        /// <summary>
        /// Sends a new RegSetViewModel under the "RegSetDlg" token to whichever recipient
        /// registered for it.
        /// </summary>
        public ICommand RegSetCmd
        {
            get
            {
                return new DelegateCommand<object>((dummy) =>
                {
                    RegSetViewModel mview = new RegSetViewModel(this);
                    Messenger.Default.Send<object>(mview, "RegSetDlg");
                });
            }
        }

        /// <summary>
        /// Copies AllSelect onto all four selection flags of every row. A null table is skipped.
        /// </summary>
        void ChangeAllSelect()
        {
            if (ListBaseRegModel != null)
            {
                for (int i = 0; i < ListBaseRegModel.Count; i++)
                {
                    ListBaseRegModel[i].IsSelected = AllSelect;
                    ListBaseRegModel[i].IsSelected2 = AllSelect;
                    ListBaseRegModel[i].IsSelected3 = AllSelect;
                    ListBaseRegModel[i].IsSelected4 = AllSelect;
                }
            }
        }

        /// <summary>
        /// Reads the whole file only to learn its length. Any failure clears FileName and OprLength
        /// and returns false. FileName is set before the read, so bindings see the new name even if
        /// it is cleared next.
        /// </summary>
        public bool SetWriteFile(string strFileName)
        {
            try
            {
                FileName = strFileName;

                byte[] byData = File.ReadAllBytes(strFileName);
                OprLength = byData.Length;

                return true;
            }
            catch
            {
                FileName = "";
                OprLength = 0;

                return false;
            }
        }

        /// <summary>
        /// Returns false without starting when there is no main controller, the current port name
        /// fails StringIsSerialName, or file mode is on without an existing file. The connection
        /// state is checked later, inside the worker.
        /// </summary>
        bool WriteScanData()
        {
            if (m_vmMain.ListMainInfo.Count == 0)
                return false;
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
                return false;

            if (m_bFileSelect)
            {
                if (String.IsNullOrEmpty(FileName) || !File.Exists(FileName))
                    return false;
            }

            // Parsed here on the UI thread so the worker can read m_unOprAddr. A call while the
            // worker is busy starts nothing and still returns true.
            try
            {
                m_unOprAddr = Convert.ToUInt32(OprAddr, 16);
            }
            catch
            {
                return false;
            }
            if (!m_bwScanDebug.IsBusy)
                m_bwScanDebug.RunWorkerAsync();

            return true;
        }

        /// <summary>
        /// strFileName travels as the worker argument. The worker writes the data read into it only
        /// when IsRead is true.
        /// </summary>
        public bool ReadScanData(String strFileName)
        {
            if (m_vmMain.ListMainInfo.Count == 0)
                return false;
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
                return false;

            m_unOprAddr = Convert.ToUInt32(OprAddr, 16);

            if (m_vmMain.ListMainInfo.Count == 0)
                return false;
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
                return false;

            if (!m_bwScanDebug.IsBusy)
                m_bwScanDebug.RunWorkerAsync(strFileName);

            return true;
        }

        /// <summary>
        /// Builds register/value byte pairs from the selected cells column by column: all selected
        /// first-column cells, then second, third and fourth, so the pairs follow register order.
        /// Selecting 0x05 = "1F" and 0x45 = "A0" yields 05 1F 45 A0, and no selection yields an
        /// empty array. Values parse as Int16 and keep only the low byte, so "1FF" sends FF.
        /// </summary>
        byte[] GetCellValue()
        {
            List<Byte> listByte = new List<Byte>();

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected == true)
                {
                    int nVal = Convert.ToByte(ListBaseRegModel[i].RegNo, 16);
                    listByte.Add((byte)nVal);

                    nVal = Convert.ToInt16(ListBaseRegModel[i].RegValue, 16);
                    listByte.Add((byte)nVal);
                }
            }
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected2 == true)
                {
                    int nVal = Convert.ToByte(ListBaseRegModel[i].RegNo2, 16);
                    listByte.Add((byte)nVal);

                    nVal = Convert.ToInt16(ListBaseRegModel[i].RegValue2, 16);
                    listByte.Add((byte)nVal);
                }
            }
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected3 == true)
                {
                    int nVal = Convert.ToByte(ListBaseRegModel[i].RegNo3, 16);
                    listByte.Add((byte)nVal);

                    nVal = Convert.ToInt16(ListBaseRegModel[i].RegValue3, 16);
                    listByte.Add((byte)nVal);
                }
            }
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected4 == true)
                {
                    int nVal = Convert.ToByte(ListBaseRegModel[i].RegNo4, 16);
                    listByte.Add((byte)nVal);

                    nVal = Convert.ToInt16(ListBaseRegModel[i].RegValue4, 16);
                    listByte.Add((byte)nVal);
                }
            }

            return listByte.ToArray();
        }
        /// <summary>
        /// Runs on a pool thread and reads the bound properties directly. Every failure path,
        /// including a caught exception, sets e.Result to false, so the completion handler's cast
        /// always finds a bool.
        /// </summary>
        void bwScanDebug_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (m_vmMain.ListMainInfo.Count == 0 ||
                       !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) ||
                       !m_vmMain.GetCurMain().ConnectedNormal)
                {
                    e.Result = false;
                    return;
                }

                // Rounds up to whole 256-byte pages: 300 gives Ceiling(1.17) = 2, so 512; 256
                // stays 256 and 0 stays 0.
                int nScanPageCount = (int)(Math.Ceiling(OprLength / 256.0)) * 256;
                int nSidAddr = Convert.ToInt32(ScanIndex, 16);
                if (e.Argument != null)//读写方向由按下的按钮决定(读取时带文件名)
                {
                    //读闪存中数据
                    byte[] byDebugData = new byte[nScanPageCount];
                    // The file is written only when the read succeeds, and it gets the first
                    // OprLength bytes of the rounded buffer, so OprLength 300 produces a 300-byte file.
                    string strSaveFile = e.Argument as string;
                    CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                    if (!galdefenSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                        m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }

                    bool bRet = false;
                    try
                    {
                        // Extend types 0, 1 and 3 address the scan board directly. Other types route
                        // through a distributor, sending its type + 1, hex index and port, plus the
                        // micro type byte.
                        if (ScanExtendIndex == 0 || ScanExtendIndex == 1 || ScanExtendIndex == 3)
                        {
                            bRet = galdefenSystem.ReadScanMemoryEx(MainPortIndex, nSidAddr,
                            ScanExtendIndex, ScanTypeIndex, m_unOprAddr, IsFlash, byDebugData, nScanPageCount, m_bwScanDebug);
                        }
                        else
                        {
                            bRet = galdefenSystem.ReadMicroMemoryEx(MainPortIndex,
                                  (byte)(DistributorTypeIndex + 1), Convert.ToInt32(DistributorIndex, 16), DistributorPortIndex,
                                  nSidAddr, m_byMicroType[ScanTypeIndex],
                                  m_unOprAddr, IsFlash, byDebugData, nScanPageCount, m_bwScanDebug);
                        }
                    }
                    finally
                    {
                        // The port is closed before the file is written, whether or not the read
                        // succeeded.
                        galdefenSystem.CloseSerial();
                    }
                    if (bRet)
                    {
                        Array.Resize(ref byDebugData, OprLength);
                        File.WriteAllBytes(strSaveFile, byDebugData);
                    }

                    e.Result = bRet;

                }
                else
                {
                    //写闪存数据
                    byte[] byWriteData = new byte[1];
                    if (m_bFileSelect)
                    {
                        byWriteData = File.ReadAllBytes(FileName);
                    }
                    else
                    {
                        byWriteData = this.GetCellValue();
                    }
                    // The write length is the rounded page size capped at the data length.
                    // OprLength 300 with 20 table bytes writes 20; a 1000-byte file with OprLength
                    // 300 writes only the first 512.
                    nScanPageCount = nScanPageCount > byWriteData.Length ? byWriteData.Length : nScanPageCount;

                    CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                    if (!galdefenSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                     m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }

                    bool bRet = false;
                    try
                    {
                        if (ScanExtendIndex == 0 || ScanExtendIndex == 1 || ScanExtendIndex == 3)
                        {
                            // EraseIndex applies only to writes and leads the argument list.
                            bRet = galdefenSystem.WriteScanMemoryEx(EraseIndex, MainPortIndex,
                                nSidAddr,
                                ScanExtendIndex, ScanTypeIndex, m_unOprAddr, IsFlash,
                                byWriteData, nScanPageCount, m_bwScanDebug);
                        }
                        else
                        {
                            bRet = galdefenSystem.WriteMicroMemoryEx(EraseIndex, MainPortIndex,
                                (byte)(DistributorTypeIndex + 1), Convert.ToInt32(DistributorIndex, 16), DistributorPortIndex,
                                nSidAddr,
                                m_byMicroType[ScanTypeIndex],
                                m_unOprAddr, IsFlash,
                                byWriteData, nScanPageCount, m_bwScanDebug);
                        }
                    }
                    finally
                    {
                        galdefenSystem.CloseSerial();
                    }
                    e.Result = bRet;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, file access or the board calls end here as a false
                // result.
                Console.WriteLine("bwScanDebug_DoWork-->Exception:" + ex.Message);
                e.Result = false;
            }
        }

        /// <summary>
        /// Each report carries a WorkState in UserState. WS_Prepare resets CurPage and delivers the
        /// page total in ProgressPercentage; WS_Working delivers the current page, clamped to
        /// PageCount. Other states are ignored, and a UserState that is not a WorkState throws and
        /// is caught.
        /// </summary>
        void bwScanDebug_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                var curState = (WorkState)e.UserState;

                if (curState == WorkState.WS_Prepare)
                {
                    this.CurPage = 0;
                    this.PageCount = e.ProgressPercentage;
                }
                else if (curState == WorkState.WS_Working)
                {
                    this.CurPage = e.ProgressPercentage > this.PageCount ? this.PageCount : e.ProgressPercentage;
                }
            }
            catch
            {
                Console.WriteLine("bwScanDebug_ProgressChanged-->Exception!");
            }
        }

        /// <summary>
        /// Fills the progress to PageCount even after a failure, then sends the bool on the
        /// "SystemDebugResult" token.
        /// </summary>
        void bwScanDebug_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.CurPage = this.PageCount;
            bool bRet = (bool)e.Result;

            //发送回应事件
            Messenger.Default.Send<object>(bRet, "SystemDebugResult");
        }

        /// <summary>
        /// Sends a fixed 256-byte buffer, with '#' then 1 and zeros after, to address 0 with
        /// IsFlash false. It runs on the calling thread with no progress worker. The write's result
        /// is not checked, so true means only that the checks passed, the port opened and nothing threw.
        /// </summary>
        bool InitScanData()
        {
            byte[] byBuf = new byte[256];

            byBuf[0] = (byte)'#';
            byBuf[1] = 1;

            return WriteScanPage(byBuf);
        }

        /// <summary>
        /// 写一页(256字节)到所选扫描卡/灯板的地址0(RAM), 如初始化命令或(寄存器,值)对
        /// </summary>
        internal bool WriteScanPage(byte[] byBuf)
        {
            if (m_vmMain.ListMainInfo.Count == 0 ||
                 !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) ||
                 !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }

            CGaldefenSystem galdefenSystem = new CGaldefenSystem();
            if (!galdefenSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                m_vmMain.GetCurMain().MainType))
            {
                return false;
            }

            try
            {
                // Parsed after the port is opened; a bad hex ScanIndex throws here and ends
                // the command with false.
                int nSidAddr = Convert.ToInt32(ScanIndex, 16);
                if (ScanExtendIndex == 0 || ScanExtendIndex == 1 || ScanExtendIndex == 3)
                {
                    galdefenSystem.WriteScanMemoryEx(EraseIndex, MainPortIndex,
                        nSidAddr,
                        ScanExtendIndex, ScanTypeIndex, 0, false,
                        byBuf, 256, null);
                }
                else
                {
                    galdefenSystem.WriteMicroMemoryEx(EraseIndex, MainPortIndex,
                         (byte)(DistributorTypeIndex + 1), Convert.ToInt32(DistributorIndex, 16), DistributorPortIndex,
                         nSidAddr,
                   m_byMicroType[ScanTypeIndex],
                    0, false,
                    byBuf, 256, null);
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                galdefenSystem.CloseSerial();
            }
            return true;
        }

        /// <summary>
        /// Same exchange as InitScanData except that the second byte is 32.
        /// </summary>
        bool RestartScanData()
        {
            byte[] byBuf = new byte[256];

            byBuf[0] = (byte)'#';
            byBuf[1] = 32;

            if (m_vmMain.ListMainInfo.Count == 0 ||
                     !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) ||
                     !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }

            CGaldefenSystem galdefenSystem = new CGaldefenSystem();
            if (!galdefenSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                m_vmMain.GetCurMain().MainType))
            {
                return false;
            }

            try
            {
                int nSidAddr = Convert.ToInt32(ScanIndex, 16);
                if (ScanExtendIndex == 0 || ScanExtendIndex == 1 || ScanExtendIndex == 3)
                {
                    galdefenSystem.WriteScanMemoryEx(EraseIndex, MainPortIndex,
                        nSidAddr,
                        ScanExtendIndex, ScanTypeIndex, 0, false,
                        byBuf, 256, null);
                }
                else
                {
                    galdefenSystem.WriteMicroMemoryEx(EraseIndex, MainPortIndex,
                         (byte)(DistributorTypeIndex + 1), Convert.ToInt32(DistributorIndex, 16), DistributorPortIndex,
                         nSidAddr,
                   m_byMicroType[ScanTypeIndex],
                    0, false,
                    byBuf, 256, null);
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                galdefenSystem.CloseSerial();
            }
            return true;
        }

        private ObservableCollection<RegModel> m_listBaseRegModel;
        private bool m_isRead;
        private int m_nMainPortIndex;
        private string m_strOprAddr;
        private string m_strFileName;
        private int m_nOprLength;

        private int m_nPageCount;
        private int m_nCurPage;

        private byte m_byScanExtendIndex;

        private int m_nDistributorTypeIndex;
        private string m_nDistributorIndex;
        private int m_nDistributorPortIndex;
        private bool m_isShowDistributorType;

        private ObservableCollection<string> m_ScanTypeItems;
        private byte m_byScanTypeIndex;
        private string m_strScanIndex;

        private bool m_isFlash;
        private int m_nEraseIndex;
        private bool m_bAllSelect;
        private bool m_bFileSelect;

        private BackgroundWorker m_bwScanDebug;
        private MainViewModel m_vmMain;

        /// <summary>
        /// Written on the UI thread before RunWorkerAsync and read by the worker. It stays 0 until
        /// the first transfer.
        /// </summary>
        private uint m_unOprAddr = 0;

    }
}

/*
 * Lets the user read and write the memory of a distributor attached to the currently selected main
 * unit, either from a grid of 256 register cells or from a whole file. Both directions run on one
 * shared BackgroundWorker. ReadDistributorData passes a file name as the worker argument, and
 * WriteDistributorData passes none, which is how DoWork tells the two apart. Before the worker
 * starts, the caller parses the hex address into m_unOprAddr, which the worker then reads.
 * Progress comes back through PageCount and CurPage, and the final bool result is broadcast
 * through the messenger under the "SystemDebugResult" token. InitDistributor and
 * RestartDistributor skip the worker and write a fixed 256-byte block synchronously.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using SoldeTia;
using SoldeTia.SystemDebug;
using SolsaVo;
using ObnoVan.Commands;
using ObnoVan.Utilities;

namespace ObnoVan.SystemDebug
{
    public class DistributorDebugViewModel : ViewModelBase
    {
        /// <summary>
        /// Grid of 64 rows, each with four register/value/selection columns, so it covers registers
        /// 0x00 to 0xFF in total.
        /// </summary>
        private ObservableCollection<RegModel> m_listBaseRegModel;
        public ObservableCollection<RegModel> ListBaseRegModel
        {
            get { return m_listBaseRegModel; }
            set
            {
                m_listBaseRegModel = value;
                OnPropertyChanged("ListBaseRegModel");
            }
        }

        private bool m_isRead;
        public bool IsRead
        {
            get { return m_isRead; }
            set
            {
                m_isRead = value;
                OnPropertyChanged("IsRead");
            }
        }

        private int m_nMainPortIndex;
        public int MainPortIndex
        {
            get { return m_nMainPortIndex; }
            set
            {
                m_nMainPortIndex = value;
                OnPropertyChanged("MainPortIndex");
            }
        }
        /// <summary>
        /// Zero-based index. Every call to the device sends it plus one, as a byte.
        /// </summary>
        private int m_nDistributorTypeIndex;
        public int DistributorTypeIndex
        {
            get { return m_nDistributorTypeIndex; }
            set
            {
                m_nDistributorTypeIndex = value;
                OnPropertyChanged("DistributorTypeIndex");
            }
        }
        /// <summary>
        /// Hex text such as "1000" or "0x1000". It is parsed into m_unOprAddr only when a read or
        /// write is started.
        /// </summary>
        private string m_strOprAddr;
        public string OprAddr
        {
            get { return m_strOprAddr; }
            set
            {
                m_strOprAddr = value;
                OnPropertyChanged("OprAddr");
            }
        }
        private string m_strFileName;
        public string FileName
        {
            get { return m_strFileName; }
            set
            {
                m_strFileName = value;
                OnPropertyChanged("FileName");
            }
        }
        /// <summary>
        /// Number of bytes to transfer. Reads round it up to whole 256-byte pages, and writes clamp
        /// it to the data actually available.
        /// </summary>
        private int m_nOprLength;
        public int OprLength
        {
            get { return m_nOprLength; }
            set
            {
                m_nOprLength = value;
                OnPropertyChanged("OprLength");
            }
        }

        /// <summary>
        /// Both progress fields are set only by bwDistributorDebug_ProgressChanged, which runs on
        /// the thread that started the worker.
        /// </summary>
        private int m_nPageCount;
        public int PageCount
        {
            get { return m_nPageCount; }
            set
            {
                m_nPageCount = value;
                OnPropertyChanged("PageCount");
            }
        }
        private int m_nCurPage;
        public int CurPage
        {
            get { return m_nCurPage; }
            set
            {
                m_nCurPage = value;
                OnPropertyChanged("CurPage");
            }
        }

        /// <summary>
        /// Hex text that DoWork parses with Convert.ToInt32(…, 16). Invalid text makes the
        /// operation fail with a false result.
        /// </summary>
        private string m_strDistributorIndex;
        public string DistributorIndex
        {
            get { return m_strDistributorIndex; }
            set
            {
                m_strDistributorIndex = value;
                OnPropertyChanged("DistributorIndex");
            }
        }

        private bool m_isFlash;
        public bool IsFlash
        {
            get { return m_isFlash; }
            set
            {
                m_isFlash = value;
                OnPropertyChanged("IsFlash");
            }
        }

        /// <summary>
        /// Passed only to the write call, never to the read.
        /// </summary>
        private int m_nEraseIndex;
        public int EraseIndex
        {
            get { return m_nEraseIndex; }
            set
            {
                m_nEraseIndex = value;
                OnPropertyChanged("EraseIndex");
            }
        }
        private bool m_bAllSelect;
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
        /// When true, a write sends the bytes of FileName. When false, it sends the selected grid
        /// cells from GetCellValue.
        /// </summary>
        private bool m_bFileSelect;
        public bool FileSelect
        {
            get { return m_bFileSelect; }
            set
            {
                m_bFileSelect = value;
                OnPropertyChanged("FileSelect");
            }
        }

        private BackgroundWorker m_bwDistributorDebug;
        private MainViewModel m_vmMain;
        /// <summary>
        /// Written on the calling thread just before RunWorkerAsync and read inside DoWork, so it
        /// must be set before the worker starts.
        /// </summary>
        private uint m_unOprAddr;
        /// <summary>
        /// Restores the saved UI state from the model's "2"-suffixed properties by writing the
        /// backing fields directly, so no change notifications are raised for those fields.
        /// </summary>
        public DistributorDebugViewModel(MainViewModel main, CAllUIModel model)
        {
            m_vmMain = main;
            m_strOprAddr = model.OprAddr2;
            m_nOprLength = model.OprLength2;
            m_strFileName = model.FileName2;
            m_bAllSelect = model.AllSelect2;
            m_bFileSelect = model.FileSelect2;
            m_nMainPortIndex = model.MainPortIndex;
            m_strDistributorIndex = model.DistributorIndex;
            m_isFlash = model.IsFlash;
            m_nEraseIndex = model.EraseIndex;
            // With no saved grid, builds 64 rows where row i shows registers i, i+64, i+128 and
            // i+192. For example, row 5 shows 0x05, 0x45, 0x85 and 0xC5.
            if (model.ListBaseRegModel2 == null)
            {
                List<RegModel> list = new List<RegModel>();
                for (int i = 0; i < 64; i++)
                {
                    RegModel reg = new RegModel();
                    reg.RegNo = String.Format("0x{0:X2}", i);
                    reg.RegNo2 = String.Format("0x{0:X2}", i + 64);
                    // The interpolated string formats the literal 0 as X2, so every value starts
                    // as "00".
                    reg.RegValue = $"{0:X2}";
                    reg.RegValue2 = $"{0:X2}";
                    reg.RegNo3 = String.Format("0x{0:X2}", i + 128);
                    reg.RegNo4 = String.Format("0x{0:X2}", i + 192);
                    reg.RegValue3 = $"{0:X2}";
                    reg.RegValue4 = $"{0:X2}";

                    list.Add(reg);
                }
                this.ListBaseRegModel = new ObservableCollection<RegModel>(list);
            }
            else
            {
                // Reuses the saved collection instance, so edits made here are visible through the
                // model as well.
                ListBaseRegModel = model.ListBaseRegModel2;
            }
            // Progress reporting must stay enabled, because DoWork hands this worker to the device
            // calls and ProgressChanged relies on their reports.
            m_bwDistributorDebug = new BackgroundWorker();
            m_bwDistributorDebug.WorkerReportsProgress = true;
            m_bwDistributorDebug.DoWork += new DoWorkEventHandler(bwDistributorDebug_DoWork);
            m_bwDistributorDebug.ProgressChanged += new ProgressChangedEventHandler(bwDistributorDebug_ProgressChanged);
            m_bwDistributorDebug.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwDistributorDebug_RunWorkerCompleted);
        }


        /// <summary>
        /// Each read of a command property creates a new DelegateCommand. Any bool returned by the
        /// wrapped method is discarded.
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

        public ICommand StartWriteCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    WriteDistributorData();
                });
            }
        }
        public ICommand RestartScanCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    RestartDistributor();
                });
            }
        }
        public ICommand InitScanCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    InitDistributor();
                });
            }
        }
        /// <summary>
        /// Copies the current AllSelect value into all four selection flags of every row.
        /// </summary>
        private void ChangeAllSelect()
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
        /// Sets FileName first, then reads the whole file only to learn its length. Any read
        /// failure resets FileName to "" and OprLength to 0 and returns false.
        /// </summary>
        public bool SetWriteFile(String strFileName)
        {
            try
            {
                FileName = strFileName;
                byte[] fileData = File.ReadAllBytes(strFileName);
                OprLength = fileData.Length;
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
        /// Checks the preconditions on the calling thread: there must be a main unit, its port name
        /// must pass StringIsSerialName, a selected file must exist, and the address must be valid
        /// hex. Only then does it start the worker without an argument, which means a write.
        /// </summary>
        private bool WriteDistributorData()
        {

            if (m_vmMain.ListMainInfo.Count == 0)
            {
                return false;
            }
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
            {
                return false;
            }
            // This check applies only in file mode. In grid mode the cell values are parsed later,
            // inside the worker.
            if (m_bFileSelect && (String.IsNullOrEmpty(FileName) || !File.Exists(FileName)))
            {
                return false;
            }
            try
            {
                // For example, "1000" and "0x1000" both give 4096. Text that isn't hex makes this
                // method return false without starting anything.
                m_unOprAddr = Convert.ToUInt32(OprAddr, 16);
            }
            catch
            {
                return false;
            }
            // If a transfer is already running, nothing new starts, but the method still returns
            // true.
            if (!m_bwDistributorDebug.IsBusy)
            {
                m_bwDistributorDebug.RunWorkerAsync();
            }
            return true;
        }

        /// <summary>
        /// Starts a read whose bytes are saved to strFileName by the worker. The file name as
        /// worker argument is what selects the read branch in DoWork.
        /// </summary>
        public bool ReadDistributorData(String strFileName)
        {
            if (m_vmMain.ListMainInfo.Count == 0)
            {
                return false;
            }
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
            {
                return false;
            }
            // There is no try here, so OprAddr text that isn't hex throws to the caller.
            m_unOprAddr = Convert.ToUInt32(OprAddr, 16);
            if (m_vmMain.ListMainInfo.Count == 0)
            {
                return false;
            }

            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
            {
                return false;
            }
            if (!m_bwDistributorDebug.IsBusy)
            {
                m_bwDistributorDebug.RunWorkerAsync(strFileName);
            }
            return true;
        }

        /// <summary>
        /// Packs the selected cells into pairs of register number and value bytes, going column by
        /// column: every selected cell of column 1 in row order, then column 2, then 3, then 4. For
        /// example, selecting 0x05 (value "AB") and 0x45 (value "01") gives 05 AB 45 01.
        /// </summary>
        private byte[] GetCellValue()
        {
            List<byte> list = new List<byte>();
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected)
                {
                    // A register text above 0xFF makes Convert.ToByte throw. The exception ends in
                    // DoWork's catch, so the result becomes false.
                    int nValue = Convert.ToByte(ListBaseRegModel[i].RegNo, 16);
                    list.Add((byte)nValue);
                    // The value is parsed as Int16 and then cast, so only the low byte is kept.
                    // For example, "1FF" sends 0xFF.
                    nValue = Convert.ToInt16(ListBaseRegModel[i].RegValue, 16);
                    list.Add((byte)nValue);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected2)
                {
                    int nValue = Convert.ToByte(ListBaseRegModel[i].RegNo2, 16);
                    list.Add((byte)nValue);
                    nValue = Convert.ToInt16(ListBaseRegModel[i].RegValue2, 16);
                    list.Add((byte)nValue);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected3)
                {
                    int nValue = Convert.ToByte(ListBaseRegModel[i].RegNo3, 16);
                    list.Add((byte)nValue);
                    nValue = Convert.ToInt16(ListBaseRegModel[i].RegValue3, 16);
                    list.Add((byte)nValue);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected4)
                {
                    int nValue = Convert.ToByte(ListBaseRegModel[i].RegNo4, 16);
                    list.Add((byte)nValue);
                    nValue = Convert.ToInt16(ListBaseRegModel[i].RegValue4, 16);
                    list.Add((byte)nValue);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Runs on a pool thread and sets e.Result to a bool on every path, which
        /// RunWorkerCompleted then unboxes. Any exception is logged and turned into false.
        /// </summary>
        private void bwDistributorDebug_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The connection is checked again at this point, because its state may have
                // changed since the command was issued.
                if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
                {
                    e.Result = false;
                    return;
                }
                // Rounds OprLength up to whole 256-byte pages. For example, 300 becomes ceil(1.17)
                // × 256 = 512, and 0 stays 0.
                int nPageCount = (int)Math.Ceiling((double)OprLength / 256) * 256;
                int nDistributorIndex = Convert.ToInt32(DistributorIndex, 16);
                if (e.Argument != null)//读写方向由按下的按钮决定(读取时带文件名)
                {
                    byte[] data = new byte[nPageCount];
                    String strFileName = e.Argument as String;
                    CGaldefenSystem galdefenSys = new CGaldefenSystem();
                    if (!galdefenSys.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }
                    bool bResult = false;
                    try
                    {
                        // Reads into a page-rounded buffer. The worker is passed in so the read
                        // can report Start and Busying progress.
                        bResult = galdefenSys.ReadDisMemorryEx(MainPortIndex, (byte)(DistributorTypeIndex + 1), nDistributorIndex, m_unOprAddr, IsFlash, data, nPageCount, m_bwDistributorDebug);
                    }
                    finally
                    {
                        // Closes the port even if the read throws. The exception then reaches the
                        // outer catch.
                        galdefenSys.CloseSerial();
                    }
                    if (bResult)
                    {
                        // Only the requested length is saved. For example, with OprLength 300, a
                        // 512-byte read keeps its first 300 bytes.
                        File.WriteAllBytes(strFileName, data.Take(OprLength).ToArray());
                    }
                    e.Result = bResult;
                }
                else
                {
                    // The one-byte array is always replaced by the file bytes or the grid bytes
                    // before it is used.
                    byte[] data = new byte[1];
                    if (m_bFileSelect)
                    {
                        data = File.ReadAllBytes(FileName);
                    }
                    else
                    {
                        data = GetCellValue();
                    }
                    // The write length is the smaller of the rounded page size and the data
                    // available. For example, 3 selected cells give 6 bytes, so at most 6 are
                    // written; with OprLength 0 nothing is written.
                    nPageCount = nPageCount > data.Length ? data.Length : nPageCount;
                    CGaldefenSystem galdefenSys = new CGaldefenSystem();
                    if (!galdefenSys.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }
                    bool bResult;
                    try
                    {
                        bResult = galdefenSys.WriteDisMemorryEx(EraseIndex, MainPortIndex, (byte)(DistributorTypeIndex + 1), nDistributorIndex, m_unOprAddr, IsFlash, data, nPageCount, m_bwDistributorDebug);
                    }
                    finally
                    {
                        galdefenSys.CloseSerial();
                    }
                    e.Result = bResult;
                }
            }
            catch (Exception ex)
            {
                // Reached by any failure, including bad hex in the cells or in DistributorIndex,
                // and also a failing file read or write.
                Console.WriteLine("bwScanDebug_DoWork-->Exception:" + ex.Message);
                e.Result = false;
            }
        }
        /// <summary>
        /// Reads WorkState from UserState. A Start report sets the page total from
        /// ProgressPercentage, and Busying reports move CurPage, clamped to that total.
        /// </summary>
        private void bwDistributorDebug_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // A UserState that isn't a WorkState makes the cast throw. The catch only logs, so
                // the progress fields stay as they were.
                WorkState eState = (WorkState)e.UserState;
                if (eState == WorkState.Start)
                {
                    this.CurPage = 0;
                    this.PageCount = e.ProgressPercentage;
                }
                else if (eState == WorkState.Busying)
                {
                    // For example, with PageCount 4, a Busying report of 6 shows CurPage 4.
                    this.CurPage = (e.ProgressPercentage > this.PageCount ?this.PageCount:e.ProgressPercentage);
                }
            }
            catch
            {
                Console.WriteLine("bwScanDebug_ProgressChanged-->Exception!");
            }
        }

        private void bwDistributorDebug_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bResult = (bool)e.Result;
            // Broadcasts the outcome boxed as object. Listeners must register for this exact
            // token.
            Messenger.Default.Send<object>(bResult, "SystemDebugResult");
        }


        /// <summary>
        /// 初始化采集分配器
        /// </summary>
        private bool InitDistributor()
        {
            // Fixed command block: only bytes 0 and 1 are set and the other 254 stay zero.
            byte[] data = new byte[256];
            data[0] = 0x23;
            data[1] = 0x01;
            // Runs synchronously on the caller's thread and does not use the worker, so no
            // progress is reported.
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
            CGaldefenSystem galdefenSys = new CGaldefenSystem();
            if (!galdefenSys.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                return false;
            }
            try
            {
                // The port index, distributor index, address and length are fixed here, and the
                // null worker disables progress. The bool returned by the write call is ignored.
                galdefenSys.WriteDisMemorryEx(0, 255, (byte)(m_nDistributorTypeIndex + 1), 31, 0u, false, data, 256, null);
            }
            catch
            {
                return false;
            }
            finally
            {
                galdefenSys.CloseSerial();
            }
            // True means only that opening the port and the write call did not throw.
            return true;
        }

        /// <summary>
        /// 重启采集分配器
        /// </summary>
        private bool RestartDistributor()
        {
            // Same procedure as InitDistributor. Only byte 1 of the command block differs.
            byte[] data = new byte[256];
            data[0] = 0x23;
            data[1] = 0x20;
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
            CGaldefenSystem galdefenSys = new CGaldefenSystem();
            if (!galdefenSys.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                return false;
            }
            try
            {
                // The fixed arguments match InitDistributor, and the write call's return value is
                // ignored here too.
                galdefenSys.WriteDisMemorryEx(0, 255, (byte)(m_nDistributorTypeIndex + 1), 31, 0u, false, data, 256, null);
            }
            catch
            {
                return false;
            }
            finally
            {
                galdefenSys.CloseSerial();
            }
            return true;
        }
    }
}

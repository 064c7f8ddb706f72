/*
 * Reads and writes a main unit's memory over its serial port, 256 bytes per page. The constructor
 * restores saved UI state. If no grid was saved, it builds a 64-row grid whose four columns
 * together cover registers 0x00–0xFF. WriteMainData and ReadMainData check the current unit, parse
 * the hex start address into m_unOprAddr, set PageCount from OprLength and then start the single
 * BackgroundWorker. Passing a file name to the worker selects reading, and passing none selects
 * writing. The worker reports each finished page into CurPage, and the completion handler
 * broadcasts the bool outcome through the MvvmLight messenger under the token "SystemDebugResult".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using SoldeTia.SystemDebug;
using ObnoVan.Commands;
using System.IO;
using ObnoVan.Utilities;
using System.ComponentModel;
using log4net;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.SystemDebug
{
    public class MainDebugViewModel : ViewModelBase
    {
        /// <summary>
        /// Grid rows: row i holds registers i, i+64, i+128 and i+192, each with its own value and
        /// selection flag.
        /// </summary>
        private ObservableCollection<RegModel> m_listBaseRegModel;
        private bool m_isRead;
        private string m_strOprAddr;
        private string m_strFileName;
        /// <summary>
        /// Byte count to transfer. It alone decides PageCount, and when reading it is also the size
        /// of the saved file.
        /// </summary>
        private int m_nOprLength;
        private int m_nPageCount;
        private int m_nCurPage;

        private bool m_bAllSelect;
        private bool m_bFileSelect;
        private BackgroundWorker m_bwMainDebug;

        private MainViewModel m_vmMain;
        /// <summary>
        /// Start address, parsed from OprAddr as hex by WriteMainData or ReadMainData. The worker
        /// reads it, so it must be set before RunWorkerAsync.
        /// </summary>
        private uint m_unOprAddr;

        public ObservableCollection<RegModel> ListBaseRegModel
        {
            get { return m_listBaseRegModel; }
            set { m_listBaseRegModel = value; OnPropertyChanged("ListBaseRegModel"); }
        }

        /// <summary>
        /// 读、写
        /// </summary>
        public bool IsRead
        {
            get { return m_isRead; }
            set { m_isRead = value; OnPropertyChanged("IsRead"); }
        }

        /// <summary>
        /// 读、写的首地址
        /// </summary>
        public string OprAddr
        {
            get { return m_strOprAddr; }
            set { m_strOprAddr = value; OnPropertyChanged("OprAddr"); }
        }

        /// <summary>
        /// 被写的文件名
        /// </summary>
        public string FileName
        {
            get { return m_strFileName; }
            set { m_strFileName = value; OnPropertyChanged("FileName"); }
        }

        /// <summary>
        /// 读、写的长度
        /// </summary>
        public int OprLength
        {
            get { return m_nOprLength; }
            set { m_nOprLength = value; OnPropertyChanged("OprLength"); }
        }

        /// <summary>
        /// 需要读、写的总页数
        /// </summary>
        public int PageCount
        {
            get { return m_nPageCount; }
            set { m_nPageCount = value; OnPropertyChanged("PageCount"); }
        }

        /// <summary>
        /// 当前读、写的页数
        /// </summary>
        public int CurPage
        {
            get { return m_nCurPage; }
            set { m_nCurPage = value; OnPropertyChanged("CurPage"); }
        }

        public bool AllSelect
        {
            get { return m_bAllSelect; }
            set { m_bAllSelect = value; OnPropertyChanged("AllSelect"); }
        }
        public bool FileSelect
        {
            get { return m_bFileSelect; }
            set { m_bFileSelect = value; OnPropertyChanged("FileSelect"); }
        }

        /// <summary>
        /// Saved values are assigned to the fields directly, so no change notifications fire for
        /// them. Only ListBaseRegModel goes through its setter.
        /// </summary>
        public MainDebugViewModel(MainViewModel main,CAllUIModel model)
        {
            m_vmMain = main;
            m_strOprAddr = model.OprAddr;
            m_nOprLength = model.OprLength;
            m_strFileName = model.FileName;
            m_bAllSelect = model.AllSelect;
            m_bFileSelect = model.FileSelect;

            if (model.ListBaseRegModel == null)
            {
                List<RegModel> listTemp = new List<RegModel>();

                // 64 rows of 4 columns give one cell per register from 0x00 to 0xFF. For example,
                // row 5 holds 0x05, 0x45, 0x85 and 0xC5, and every cell starts at value 00.
                for (byte i = 0; i < 64; i++)
                {
                    RegModel model1 = new RegModel();
                    model1.RegNo = String.Format("0x{0:X2}", i);
                    model1.RegNo2 = String.Format("0x{0:X2}", i+64);
                    model1.RegValue = String.Format("{0:X2}", 0);
                    model1.RegValue2 = String.Format("{0:X2}", 0);
                    model1.RegNo3 = String.Format("0x{0:X2}", i+128);
                    model1.RegNo4 = String.Format("0x{0:X2}", i + 192);
                    model1.RegValue3 = String.Format("{0:X2}", 0);
                    model1.RegValue4 = String.Format("{0:X2}", 0);
                    listTemp.Add(model1);
                }

                ListBaseRegModel = new ObservableCollection<RegModel>(listTemp);
            }
            else
            {
                ListBaseRegModel = model.ListBaseRegModel;
            }

            m_bwMainDebug = new System.ComponentModel.BackgroundWorker();
            // This must be true, or the ReportProgress calls in the worker throw
            // InvalidOperationException.
            m_bwMainDebug.WorkerReportsProgress = true;
            m_bwMainDebug.DoWork += new DoWorkEventHandler(bwMainDebug_DoWork);
            m_bwMainDebug.ProgressChanged += new ProgressChangedEventHandler(bwMainDebug_ProgressChanged);
            m_bwMainDebug.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwMainDebug_RunWorkerCompleted);
        }

        public System.Windows.Input.ICommand StartWriteCmd
        {
            get
            {
                return new DelegateCommand<object>(param => {
                    WriteMainData();
                });
            }
        }

        public System.Windows.Input.ICommand AllSelectCmd
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    ChangeAllSelect();
                });
            }
        }

        /// <summary>
        /// Copies the current AllSelect value into all four selection flags of every row. It reads
        /// AllSelect but does not toggle it.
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
        /// Returns false without starting work in any of these cases: no unit is listed, the
        /// current unit's port name fails the serial-name check, file mode is on and the file is
        /// missing, or OprAddr is not valid hex.
        /// </summary>
        private bool WriteMainData()
        {
            if (m_vmMain.ListMainInfo.Count == 0)
            {
                return false;
            }
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
            {
                return false;
            }
            if(m_bFileSelect)
            {
                if (String.IsNullOrEmpty(FileName) || !File.Exists(FileName))
                {
                    return false;   
                }
            }

            //写主机
            try
            {
                m_unOprAddr = Convert.ToUInt32(OprAddr,16);
            }
            catch (Exception)
            {
                return false;
            }

            // Pages are 256 bytes and the count is rounded up. OprLength 600 gives ceil(2.34) = 3
            // pages, and OprLength 0 gives 0 pages.
            int nPageCount = (int)Math.Ceiling(OprLength/(double)256);
            PageCount = nPageCount;
            CurPage = 0;

            // Only one transfer runs at a time. A request made while the worker is busy starts
            // nothing, but the method still returns true.
            if (!m_bwMainDebug.IsBusy)
            {
                m_bwMainDebug.RunWorkerAsync();
            }
            return true;
        }

        /// <summary>
        /// Makes the same unit checks as WriteMainData but has no file check. OprAddr is parsed
        /// outside any try block, so malformed or oversized hex throws to the caller.
        /// </summary>
        public bool ReadMainData(string strFileName)
        {
            if (m_vmMain.ListMainInfo.Count == 0)
            {
                return false;
            }
            if (!CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName))
            {
                return false;
            }
            //读主机
            m_unOprAddr = Convert.ToUInt32(OprAddr, 16);

            int nPageCount = (int)Math.Ceiling(OprLength / (double)256);
            PageCount = nPageCount;
            CurPage = 0;

            if (!m_bwMainDebug.IsBusy)
            {
                // Passing the file name as the argument is what sends the worker down the read
                // branch.
                m_bwMainDebug.RunWorkerAsync(strFileName);
            }
            return true;
        }

        /// <summary>
        /// Reads the whole file only to measure it, so OprLength becomes the file size. On any
        /// failure, FileName and OprLength are cleared and false is returned.
        /// </summary>
        public bool SetWriteFile(string strFileName)
        {
            try
            {
                FileName = strFileName;
                byte[] arrData = File.ReadAllBytes(strFileName);
                OprLength = arrData.Length;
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
        /// Builds (register, value) byte pairs from the selected cells, one column at a time, so
        /// the pairs come out in ascending register order. For example, selecting 0x03 with value
        /// 1A and 0x41 with value FF yields 03 1A 41 FF.
        /// </summary>
        private byte[] GetCellValue()
        {
            List<byte> listByte = new List<byte>();
            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected)
                {
                    int nReg = Convert.ToByte(ListBaseRegModel[i].RegNo,16);
                    listByte.Add((byte)nReg);

                    // The value is parsed as a 16-bit number and only its low byte is kept, so
                    // "1FF" is sent as FF. The register number must fit in a byte, or ToByte
                    // throws.
                    nReg = Convert.ToInt16(ListBaseRegModel[i].RegValue, 16);
                    listByte.Add((byte)nReg);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected2)
                {
                    int nReg = Convert.ToByte(ListBaseRegModel[i].RegNo2, 16);
                    listByte.Add((byte)nReg);

                    nReg = Convert.ToInt16(ListBaseRegModel[i].RegValue2, 16);
                    listByte.Add((byte)nReg);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected3)
                {
                    int nReg = Convert.ToByte(ListBaseRegModel[i].RegNo3, 16);
                    listByte.Add((byte)nReg);

                    nReg = Convert.ToInt16(ListBaseRegModel[i].RegValue3, 16);
                    listByte.Add((byte)nReg);
                }
            }

            for (int i = 0; i < ListBaseRegModel.Count; i++)
            {
                if (ListBaseRegModel[i].IsSelected4)
                {
                    int nReg = Convert.ToByte(ListBaseRegModel[i].RegNo4, 16);
                    listByte.Add((byte)nReg);

                    nReg = Convert.ToInt16(ListBaseRegModel[i].RegValue4, 16);
                    listByte.Add((byte)nReg);
                }
            }

            return listByte.ToArray();
        }

        /// <summary>
        /// Runs on a pool thread. Any exception, including file I/O errors, is caught and becomes a
        /// false result, so e.Result holds a bool on every path.
        /// </summary>
        private void bwMainDebug_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //主机连接异常或串口不正确
                if (m_vmMain.ListMainInfo.Count == 0
                    || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName)
                    || !m_vmMain.GetCurMain().ConnectedNormal)
                {
                    e.Result = false;
                    return;
                }

                if (e.Argument != null)//读写方向由按下的按钮决定(读取时带文件名)
                {
                    string strFileName = e.Argument as string;

                    //读主机
                    List<byte> listRecv = new List<byte>();

                    CGaldefenSystem cydeaSystem = new CGaldefenSystem();
                    if (!cydeaSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }

                    bool bResult = true;
                    // Page i is read from m_unOprAddr + i*256. A failed page stops the loop, skips
                    // the file write and leaves the result false.
                    for (int i = 0; i < PageCount; i++)
                    {
                        byte[] arrRecv = new byte[256];
                        UInt32 nOprAddr = m_unOprAddr + (UInt32)(i * 256);
                        if (!cydeaSystem.ReadMainPage(nOprAddr, arrRecv, 256))
                        {
                            bResult = false;
                            break;
                        }

                        // The reported number is the zero-based index of the page just finished,
                        // not a percentage, so the last report is PageCount - 1.
                        m_bwMainDebug.ReportProgress(i);

                        listRecv.AddRange(arrRecv);
                    }

                    cydeaSystem.CloseSerial();

                    if (bResult)
                    {
                        // Only whole pages are read, so the buffer is cut back to OprLength. A
                        // 600-byte request reads 768 bytes and saves 600.
                        File.WriteAllBytes(strFileName, listRecv.Take(OprLength).ToArray());
                    }
                    e.Result = bResult;
                }
                else
                {
                    //写主机
                    byte[] arrData = new byte[1];
                    
                    // In file mode the file's bytes are sent. Otherwise the byte pairs from the
                    // selected grid cells are sent.
                    if(m_bFileSelect)
                    {
                        arrData = File.ReadAllBytes(FileName);
                    }
                    else
                    {
                        arrData = GetCellValue();
                    }

                    List<byte[]> listWriteMain = CGlobalFunction.SplitArray<byte>(arrData, 256, true);

                    CGaldefenSystem cydeaSystem = new CGaldefenSystem();
                    if (!cydeaSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
                    {
                        e.Result = false;
                        return;
                    }

                    bool bResult = true;
                    // At most PageCount chunks are written, so grid data is sent only if OprLength
                    // is nonzero. For example, 3 selected cells make 6 bytes and one chunk, but
                    // OprLength 0 gives PageCount 0 and nothing is written.
                    int nMinCount = m_nPageCount > listWriteMain.Count ? listWriteMain.Count : m_nPageCount;
                    for (int i = 0; i < nMinCount; i++)
                    {
                        // Chunk i goes to address m_unOprAddr + i*256, matching the layout used
                        // when reading.
                        UInt32 nOprAddr = m_unOprAddr + (UInt32)(i * 256);
                        if (!cydeaSystem.WriteMainPage(nOprAddr, listWriteMain[i], 256))
                        {
                            bResult = false;
                            break;
                        }
                        m_bwMainDebug.ReportProgress(i);
                    }

                    cydeaSystem.CloseSerial();
                    e.Result = bResult;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("bwMainDebug-->Exception:" + ex.Message);
                e.Result = false;
            }
        }

        private void bwMainDebug_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Raised through the worker's captured synchronization context, so CurPage changes
            // there rather than on the pool thread.
            CurPage = e.ProgressPercentage;
        }

        private void bwMainDebug_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bResult = (bool)e.Result;

            // Listeners registered for this token receive the outcome as a boxed bool.
            Messenger.Default.Send<object>(bResult, "SystemDebugResult");
        }
    }
}

/*
 * Records the wiring order of dots on a grid and pushes the resulting pin table to the connected
 * device. InitScanDot must run first to build the point lists and the table, whose size depends on
 * m_nScanDirection and m_nScanNumMultiplier. Each click goes through SetSelectIndex to one of
 * three placement routines that number cells and append to m_listCellPoint; in the Hn modes,
 * clicks after the last dot add lettered line markers to m_listVertcalAddr. UndoScanDot reverses
 * markers first, then dots. CanNext, ResetScanDot and InsertNc send the pin table over the serial
 * port.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.MicroAdvanced;
using ObnoVan.LedConnect;
using ObnoVan.MicroAdvanced;
using System.Drawing;
using System.Data;

namespace ObnoVan.Aptitude
{
    public class AptitudeScanSingleViewModel:ViewModelBase
    {
        private CMicroAdvancedData m_cMicroAdvanceData;
        private MainViewModel m_vmMain;

        #region 统计空点及文字变化
        private int m_nBlankDotCount;
        /// <summary>
        /// 统计空点个数
        /// </summary>
        public int BlankDotCount
        {
            get
            {
                return m_nBlankDotCount;
            }
            set{
                m_nBlankDotCount = value;
                OnPropertyChanged("BlankDotCount");
            }
        }

        /// <summary>
        /// Label text built as the localized "EmptyPoint" word followed by the count in brackets,
        /// e.g. "(3)" after three blanks; each change to BlankDotCount here rebuilds it.
        /// </summary>
        private string m_nBlankText;

        public string BlankText
        {
            get { return m_nBlankText; }
            set
            {
                m_nBlankText = value;
                OnPropertyChanged("BlankText");
            }
        }
        #endregion

        /// <summary>
        /// Cell of each entry in click order; blank rows appear as (65535, 65535) and, unlike
        /// placed dots, do not advance m_nIndex.
        /// </summary>
        public List<Point> m_listCellPoint
        {
            get;
            set;
        }

        #region 矩阵显示内容

        private DataTable m_dtScanDot;
        public DataTable ScanDot
        {
            get
            {
                return m_dtScanDot;
            }
            set
            {
                m_dtScanDot = value;
                OnPropertyChanged("ScanDot");
            }
        }
        #endregion

        public AptitudeScanSingleViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvanceData = data;
            m_vmMain = main;
            List<string> strList = new List<string>();
            // Letters "A" to "Z" mark scan lines in the Hn modes: "A" for the first dot, then "B"
            // onward for each extra line, so a multiplier above 25 would index past the array.
            for (char i = 'A'; i <= 'Z'; i++)
            {
                strList.Add(i.ToString());
            }
            m_strLineArray = strList.ToArray();
            //初始化描点后台排线任务
            m_bwSendNc = new System.ComponentModel.BackgroundWorker();
            // Only DoWork is attached, so the send's outcome is not reported back to this class.
            m_bwSendNc.DoWork += new System.ComponentModel.DoWorkEventHandler(bwSendNc_DoWork);

            // BlankDotCount is still 0 here, so the label starts with "(0)".
            BlankText = CommonViewModel.Current.LanguageDefn.GetTextValue("EmptyPoint") + "(" + BlankDotCount + ")";
        }

        public ICommand BlankDotCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    AddBlankDot();
                });
            }
        }

        public ICommand UndoCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    UndoScanDot();
                });
            }
        }

        public ICommand ResetCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    ResetScanDot();
                });
            }
        }

        public ICommand InsertNcCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    InsertNc(param);
                });
            }
        }

        public ICommand QuickScanDotCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    QuickScanDot(param); 
                });
            }
        }

        /// <summary>
        /// 添加空行
        /// </summary>
        private void AddBlankDot()
        {
            BlankDotCount++;
            BlankText = CommonViewModel.Current.LanguageDefn.GetTextValue("EmptyPoint") + "(" + BlankDotCount + ")";
            // The blank row is stored as a sentinel point without touching the table or m_nIndex.
            m_listCellPoint.Add(new System.Drawing.Point(65535, 65535));
            //制作一个变量，让页面传递出描点信息
            Messenger.Default.Send<object>(null, "DrawPoint");
        }

        /// <summary>
        /// 判断描点是否满足排线模式的描点
        /// </summary>
        /// <returns></returns>
        public bool CanNext()
        {
            if (m_listCellPoint == null || m_listCellPoint.Count == 0)
            {
                string strErrTips = "描点数据不能为空!";
                // The literal default is replaced by the localized "ScanDotError" text before it
                // is sent.
                strErrTips = MainViewModel.GetTextValue("ScanDotError");
                Messenger.Default.Send<object>(strErrTips, "ScanDotError");
                return false;
            }

            //计算要发送的时钟排线大小
            int nCount = m_cMicroAdvanceData.m_nICNum * m_cMicroAdvanceData.m_nChipChannel / 4;
            // Size of one clock block: e.g. m_nICNum 16 and m_nChipChannel 16 give 64 bytes.
            byte[] byPipan = new byte[nCount];
            Array.Copy(m_cMicroAdvanceData.m_byPinNCArray, byPipan, nCount);

            // The first block is copied into blocks 1 to m_nClockExtend, so with extension 2 bytes
            // 64–191 repeat bytes 0–63; m_byPinNCArray must hold (m_nClockExtend + 1) × nCount
            // bytes or Array.Copy throws.
            for (int i = 1; i <= m_cMicroAdvanceData.m_nClockExtend; i++)
            {
                Array.Copy(byPipan, 0, m_cMicroAdvanceData.m_byPinNCArray, i * nCount, nCount);
            }

            //开启线程执行串口发送操作，发送时钟排线
            if (!m_bwSendNc.IsBusy)
            {
                // The send runs on the worker and CanNext returns true without waiting; while a
                // send is still running no new one starts.
                m_bwSendNc.RunWorkerAsync();
            }

            return true;
        }

        /// <summary>
        /// 从界面初始化描点需要用的DataTable数据
        /// </summary>
        public void InitScanDot()
        {
            m_nIndex = 1;
            // m_nVerticalIndex starts at 1 because letter 0 is taken by the first dot in the Hn
            // modes.
            m_nVerticalIndex = 1;
            m_bStart = false;
            
            BlankDotCount = 0;
            BlankText = CommonViewModel.Current.LanguageDefn.GetTextValue("EmptyPoint") + "(" + BlankDotCount + ")";
            
            m_listCellPoint = new List<System.Drawing.Point>();
            m_listVertcalAddr = new List<Point>();
            ScanDot = InitDataTable();
        }

        /// <summary>
        /// 根据实际Led屏的行列大小创建显示数据的Datatable
        /// </summary>
        /// <returns></returns>
        private DataTable InitDataTable()
        {
            m_bInitEnd = false;

            DataTable dt = new DataTable();
            int nRowCount = m_cMicroAdvanceData.m_nLoadY;
            int nColumnCount = m_cMicroAdvanceData.m_nLoadX;

            // Direction 0 stacks m_nScanNumMultiplier + 1 copies of the dot rows, direction 1
            // widens the columns the same way, and other values keep m_nLoadX by m_nLoadY.
            // Example: m_nDotX 8, m_nDotY 4, multiplier 1, direction 0 gives 8 rows by 8 columns.
            if (m_cMicroAdvanceData.m_nScanDirection == 0)
            {//横向n
                nRowCount = m_cMicroAdvanceData.m_nDotY * (m_cMicroAdvanceData.m_nScanNumMultiplier + 1);
                nColumnCount = m_cMicroAdvanceData.m_nDotX;
            }
            else if (m_cMicroAdvanceData.m_nScanDirection == 1)
            {//纵向n
                nRowCount = m_cMicroAdvanceData.m_nDotY;
                nColumnCount = m_cMicroAdvanceData.m_nDotX * (m_cMicroAdvanceData.m_nScanNumMultiplier + 1);
            }

            for (int i = 0; i < nColumnCount; i++)
            {
                string columnName = string.Format("{0}",(i+1).ToString());
                dt.Columns.Add(new DataColumn(columnName));
            }
            for (int i = 0; i < nRowCount; i++)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
            }

            // All cells start as empty strings, which the placement routines test and append to.
            for (int i = 0; i < nRowCount; i++)
            {
                for (int j = 0; j < nColumnCount; j++)
                {
                    dt.Rows[i][j] = "";
                }
            }

            m_bInitEnd = true;

            return dt;
        }

        /// <summary>
        /// 根据选择的坐标设置书写顺序
        /// </summary>
        /// <param name="pt"></param>
        public void SetSelectIndex(Point pt)
        {
            if (!m_bInitEnd) return;

            // A non-zero multiplier picks an Hn routine by direction, and directions other than 0
            // and 1 ignore the click; multiplier 0 uses the plain numbering routine.
            if (m_cMicroAdvanceData.m_nScanNumMultiplier != 0)
            {
                switch (m_cMicroAdvanceData.m_nScanDirection)
                {
                    case 0:
                        //横向Hn
                        SetSingleAddress_HH(pt);
                        break;
                    case 1:
                        //纵向Hn
                        SetSingleAddress_HL(pt);
                        break;
                }
            }
            else
            {
                //静态或动态
                SetSingleAddress_static(pt);
            }
        }

        /// <summary>
        /// 横向HN点阵设置
        /// </summary>
        /// <param name="pt"></param>
        private void SetSingleAddress_HH(Point pt)
        {
            // After the last of m_nDotX × m_nDotY dots, clicks only place line markers: letters
            // from "B" up to index m_nScanNumMultiplier, into empty cells only. Example:
            // multiplier 2 allows "B" and "C", then further clicks are ignored.
            if (m_nIndex > m_cMicroAdvanceData.m_nDotX * m_cMicroAdvanceData.m_nDotY)
            {//已经描点完成,进行竖线描述
                if (m_nVerticalIndex >= m_cMicroAdvanceData.m_nScanNumMultiplier + 1) return;
                if (string.IsNullOrWhiteSpace(ScanDot.Rows[pt.Y][pt.X].ToString()))
                {
                    ScanDot.Rows[pt.Y][pt.X] = m_strLineArray[m_nVerticalIndex];
                    m_listVertcalAddr.Add(pt);
                    Messenger.Default.Send<object>(null, "DrawPointV");
                    m_nVerticalIndex++;
                }
            }
            else
            {//正常描点
                // Dot 1 is written as "A" rather than "1", and its cell is recorded both as a dot
                // and as the first line marker.
                if (m_nIndex == 1)    //只需要在第一行上方添加一条线
                {
                    m_listVertcalAddr.Add(pt);
                    ScanDot.Rows[pt.Y][pt.X] = m_strLineArray[0];
                    m_listCellPoint.Add(pt);
                    Messenger.Default.Send<object>(null, "DrawPoint");
                    m_nIndex++;
                }
                else
                {
                    // Later dots get their number, appended after a comma if the cell already
                    // holds one, e.g. "3,9".
                    if (ScanDot.Rows[pt.Y][pt.X].ToString() == "")
                    {
                        ScanDot.Rows[pt.Y][pt.X] = m_nIndex.ToString();
                        m_listCellPoint.Add(pt);
                        Messenger.Default.Send<object>(null, "DrawPoint");
                        m_nIndex++;
                    }
                    else
                    {
                        ScanDot.Rows[pt.Y][pt.X] = ScanDot.Rows[pt.Y][pt.X].ToString() + "," + m_nIndex.ToString();
                        m_listCellPoint.Add(pt);
                        Messenger.Default.Send<object>(null, "DrawPoint");
                        m_nIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// 纵向HN点阵设置
        /// </summary>
        /// <param name="pt"></param>
        private void SetSingleAddress_HL(Point pt)
        {
            // Same flow as the horizontal routine; here the occupied-cell test for later dots also
            // treats whitespace-only cells as empty.
            if (m_nIndex > m_cMicroAdvanceData.m_nDotX * m_cMicroAdvanceData.m_nDotY)
            {//已经描点完成,进行竖线描述
                if (m_nVerticalIndex >= m_cMicroAdvanceData.m_nScanNumMultiplier + 1) return;
                if (string.IsNullOrWhiteSpace(ScanDot.Rows[pt.Y][pt.X].ToString()))
                {
                    ScanDot.Rows[pt.Y][pt.X] = m_strLineArray[m_nVerticalIndex];
                    m_listVertcalAddr.Add(pt);
                    Messenger.Default.Send<object>(null, "DrawPointV");
                    m_nVerticalIndex++;
                }
            }
            else
            {//正常描点
                if (m_nIndex == 1)    //只需要在第一行上方添加一条线
                {
                    m_listVertcalAddr.Add(pt);
                    ScanDot.Rows[pt.Y][pt.X] = m_strLineArray[0];
                    m_listCellPoint.Add(pt);
                    Messenger.Default.Send<object>(null, "DrawPoint");
                    m_nIndex++;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(ScanDot.Rows[pt.Y][pt.X].ToString()))
                    {
                        ScanDot.Rows[pt.Y][pt.X] = m_nIndex.ToString();
                        m_listCellPoint.Add(pt);
                        Messenger.Default.Send<object>(null, "DrawPoint");
                        m_nIndex++;
                    }
                    else
                    {
                        ScanDot.Rows[pt.Y][pt.X] = ScanDot.Rows[pt.Y][pt.X].ToString() + "," + m_nIndex.ToString();
                        m_listCellPoint.Add(pt);
                        Messenger.Default.Send<object>(null, "DrawPoint");
                        m_nIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// 静态动态排线描述设置
        /// </summary>
        /// <param name="pt"></param>
        private void SetSingleAddress_static(Point pt)
        {
            // Plain numbering stops after m_nDotX × m_nDotY dots, e.g. 32 for an 8 × 4 panel;
            // further clicks are ignored.
            if (m_nIndex > m_cMicroAdvanceData.m_nDotX * m_cMicroAdvanceData.m_nDotY) return;

            if (ScanDot.Rows[pt.Y][pt.X].ToString() == "")
            {
                ScanDot.Rows[pt.Y][pt.X] = m_nIndex.ToString();
                m_listCellPoint.Add(pt);
                Messenger.Default.Send<object>(null, "DrawPoint");
                m_nIndex++;
            }
            else
            {
                ScanDot.Rows[pt.Y][pt.X] = ScanDot.Rows[pt.Y][pt.X].ToString() + "," + m_nIndex.ToString();
                m_listCellPoint.Add(pt);
                Messenger.Default.Send<object>(null, "DrawPoint");
                m_nIndex++;
            }
        }

        /// <summary>
        /// 撤销当前描点
        /// </summary>
        private void UndoScanDot()
        {
            // With m_nIndex at 1 no dot has been numbered, so nothing is undone, including blank
            // rows added before the first dot.
            if (m_nIndex == 1) return;
            // Blocks SetSelectIndex until the undo has rewritten the table.
            m_bInitEnd = false;

            int x = 0;
            int y = 0;
            // Markers are undone before any dot: the last marker's address is popped, and its
            // letter, m_strLineArray[m_nVerticalIndex] after the decrement, is filtered out of
            // that cell's comma list.
            if (m_nVerticalIndex>1)
            {//撤销最后多出来的竖线
                int ncount = m_listVertcalAddr.Count-1;
                x = m_listVertcalAddr[ncount].X;
                y = m_listVertcalAddr[ncount].Y;
                m_listVertcalAddr.RemoveAt(ncount);
                m_nVerticalIndex--;
                m_bInitEnd = true;

                string[] m_strArray = ScanDot.Rows[y][x].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string strValue = "";
                for (int j = 0; j < m_strArray.Length; j++)
                {
                    if (m_strArray[j] != m_strLineArray[m_nVerticalIndex])
                    {//一个数字,一个字母
                        if (strValue != "")
                        {
                            strValue += ",";
                        }
                        strValue += m_strArray[j];
                    }
                }
                if (strValue != "")
                {
                    ScanDot.Rows[y][x] = strValue;
                }
                else
                {
                    ScanDot.Rows[y][x] = "";
                }
                Messenger.Default.Send<object>(null,"RollbackScanLine");
                return;
            }

            int nCount = m_listCellPoint.Count-1;
            x = m_listCellPoint[nCount].X;
            y = m_listCellPoint[nCount].Y;
            m_listCellPoint.RemoveAt(nCount);

            // A blank row only lowers the blank count; the table and m_nIndex are unchanged.
            if (x == 65535 && y == 65535)
            {//撤销的是空行
                BlankDotCount--;
                BlankText = CommonViewModel.Current.LanguageDefn.GetTextValue("EmptyPoint") + "(" + BlankDotCount + ")";
            }
            else
            {
                // Undoing dot 1 clears its cell and the marker list, whose first entry in the Hn
                // modes is that same cell.
                if (m_nIndex == 2)
                {
                    m_nIndex --;
                    m_listVertcalAddr.Clear();
                    ScanDot.Rows[y][x] = "";
                }
                else
                {
                    // After the decrement m_nIndex is the number being removed; e.g. cell "3,9"
                    // with m_nIndex 10 becomes "3".
                    m_nIndex--;

                    string[] m_strArray = ScanDot.Rows[y][x].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string strValue = "";
                    for (int i = 0; i < m_strArray.Length; i++)
                    {
                        if (m_strArray[i] != m_nIndex.ToString())
                        {
                            if (strValue != "")
                            {
                                strValue += ",";
                            }
                            strValue += m_strArray[i];
                        }
                    }
                    if (strValue != "")
                    {
                        ScanDot.Rows[y][x] = strValue;
                    }
                    else
                    {
                        ScanDot.Rows[y][x] = "";
                    }
                }
            }            

            Messenger.Default.Send<object>(null, "RollbackPoint");
            m_bInitEnd = true;
        }

        /// <summary>
        /// 重置描点
        /// </summary>
        private void ResetScanDot()
        {
            Messenger.Default.Send<object>(null, "ResetDraw");
            InitScanDot();

            // This runs before the device checks, so local data is reset even when nothing is
            // sent; the send needs a main unit whose port name is a serial name and which reports
            // a normal connection, and is skipped silently otherwise.
            m_cMicroAdvanceData.InitPinNc(); //重置PIN脚结构
            if (m_vmMain.ListMainInfo.Count == 0) return;
            if (!ObnoVan.Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName)) return;
            if (!m_vmMain.GetCurMain().ConnectedNormal) return;

            CMethodMicroAdvanced cMethodMicro = new CMethodMicroAdvanced();
            CGaldefenSystem cSystem = new CGaldefenSystem();

            // Opens the port, sends the table from GetNcTableFortSend and closes it, all on the
            // calling thread.
            if (!cSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType)) return;
            cMethodMicro.SendNCPinTable(cSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.GetNcTableFortSend()); //发送空点表
            cSystem.CloseSerial();
        }

        /// <summary>
        /// 实时刷新Nc
        /// </summary>
        /// <param name="obj"></param>
        private void InsertNc(object obj)
        {
            try
            {
                // The device checks come before SetNcDot, so with no usable device the value is
                // not recorded either.
                if (m_vmMain.ListMainInfo.Count == 0) return;
                if (!ObnoVan.Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName)) return;
                if (!m_vmMain.GetCurMain().ConnectedNormal) return;
                // Convert.ToInt32 accepts a boxed number or numeric string; the value is attached
                // to the current dot number m_nIndex.
                int nValue = Convert.ToInt32(obj);
                m_cMicroAdvanceData.SetNcDot(m_nIndex, nValue);
                CMethodMicroAdvanced cMethodMicro = new CMethodMicroAdvanced();
                CGaldefenSystem cSystem = new CGaldefenSystem();

                if (!cSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType)) return;
                // Unlike ResetScanDot, this sends the whole working m_byPinNCArray.
                cMethodMicro.SendNCPinTable(cSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.m_byPinNCArray); //发送空点表
                cSystem.CloseSerial();
            }
            catch (Exception ex)
            {
                // Failures from the conversion or the send are only written to the console.
                Console.WriteLine("InsertNc-->Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// 快速描点
        /// </summary>
        /// <param name="obj"></param>
        private void QuickScanDot(object obj)
        {
            try
            {
                // The parameter must be a boxed int; anything else throws, and the catch below
                // only logs it.
                int nIndex = (int)obj;
                // The generated order replaces the click history and numbering restarts, so
                // m_nIndex ends one past the last generated point.
                m_nIndex = 1;
                m_listCellPoint.Clear();                
                CCalculate cCalculate = new CCalculate();
                m_listCellPoint.AddRange(cCalculate.ConnectMode2AddressArray(m_cMicroAdvanceData.m_nDotX, m_cMicroAdvanceData.m_nDotY, nIndex));

                // Cells are overwritten rather than appended, cells outside the generated list
                // keep their text, and no DrawPoint messages are sent.
                for (int i = 0; i < m_listCellPoint.Count; i++)
                {
                    ScanDot.Rows[m_listCellPoint[i].Y][m_listCellPoint[i].X] = m_nIndex.ToString();
                    m_nIndex++;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("QuickScanDot-->Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// 发送排线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bwSendNc_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread, so the UI stays responsive during the serial transfer;
            // the device checks match ResetScanDot.
            if (m_vmMain.ListMainInfo.Count == 0) return;
            if (!ObnoVan.Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName)) return;
            if (!m_vmMain.GetCurMain().ConnectedNormal) return;

            CMethodMicroAdvanced cMethodMicro = new CMethodMicroAdvanced();
            CGaldefenSystem cSystem = new CGaldefenSystem();

            if (!cSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType)) return;
            cMethodMicro.SendNCPinTable(cSystem, m_vmMain.GetCurMain().DistributorType, m_cMicroAdvanceData, m_cMicroAdvanceData.m_byPinNCArray); //发送空点表
            cSystem.CloseSerial();
        }

        //定义字母数组方便HN描点使用
        private readonly string[] m_strLineArray;
        /// <summary>
        /// Next dot number, starting at 1; the placement routines stop numbering once it passes
        /// m_nDotX × m_nDotY.
        /// </summary>
        private int m_nIndex;
        /// <summary>
        /// Index into m_strLineArray for the next line marker; values above 1 mean extra markers
        /// have been placed.
        /// </summary>
        private int m_nVerticalIndex;  //当选择第几条线时
        /// <summary>
        /// Line-marker addresses in placement order; in the Hn modes the first entry is dot 1's "A"
        /// cell.
        /// </summary>
        public List<Point> m_listVertcalAddr;
        /// <summary>
        /// False while the table is built or an undo runs; SetSelectIndex drops clicks until it is
        /// true.
        /// </summary>
        private bool m_bInitEnd;
        System.ComponentModel.BackgroundWorker m_bwSendNc;
        private bool m_bStart;  //是否开始了滚动描点
    }
}

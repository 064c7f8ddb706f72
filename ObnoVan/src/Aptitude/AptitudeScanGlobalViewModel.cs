/*
 * Records the order in which the user clicks cells of an m_nLoadX by m_nLoadY grid, tagging each
 * dot with the selected group. InitScanDot must run first to build the history list, the group
 * choices and the table. Every placed or blank dot appends a DotState and advances m_nIndex, undo
 * pops the last one and rebuilds the affected cell text, and GetScanDot splits the history into
 * per-group point lists. DrawPointGlobal, RollbackPointGlobal and ResetDrawGlobal messages keep
 * the drawing view in step.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.MicroAdvanced;
using ObnoVan.LedConnect;
using System.Drawing;
using System.Data;
using System.Collections.ObjectModel;
using ObnoVan.Utilities;

namespace ObnoVan.Aptitude
{
    public class AptitudeScanGlobalViewModel:ViewModelBase
    {
        private CMicroAdvancedData m_cMicroAdvanceData;
        private MainViewModel m_vmMain;

        #region 创建分组
        /// <summary>
        /// Group numbers shown to the user, 1 to m_nDataGroup; GroupIndex is the matching
        /// zero-based value, shown plus one in cell text and used by GetScanDot as an array index.
        /// </summary>
        private ObservableCollection<int> m_GroupItems;
        public ObservableCollection<int> cboGroupItems
        {
            get
            {
                return m_GroupItems;
            }
            set
            {
                m_GroupItems = value;
                OnPropertyChanged("cboGroupItems");
            }
        }

        private int m_nGroupIndex;
        public int GroupIndex
        {
            get
            {
                return m_nGroupIndex;
            }
            set
            {
                m_nGroupIndex = value;
                OnPropertyChanged("GroupIndex");
            }
        }
        #endregion

        /// <summary>
        /// One string cell per grid position; a cell holds comma-separated "group-number" entries,
        /// e.g. "1-3,2-7" when two dots share it.
        /// </summary>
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

        /// <summary>
        /// Number of blank entries currently in the history; AddBlankDot raises it and undoing a
        /// blank lowers it.
        /// </summary>
        private int m_nBlankDotCount;
        public int BlankDotCount
        {
            get
            {
                return m_nBlankDotCount;
            }
            set
            {
                m_nBlankDotCount = value;
                OnPropertyChanged("BlankDotCount");
            }
        }

        /// <summary>
        /// Full click history in order; blank dots carry the location (65535, 65535) and have no
        /// table cell.
        /// </summary>
        public List<DotState> m_listDotState
        {
            get;
            set;
        }

        public AptitudeScanGlobalViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvanceData = data;
            m_vmMain = main;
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

        private bool m_bStart;
        /// <summary>
        /// Next dot number, starting at 1; every append and undo moves it with the list, so it
        /// stays one above m_listDotState.Count.
        /// </summary>
        private int m_nIndex;
        private int m_nBlankCount;
        /// <summary>
        /// Gate for SetSelectIndex: false while the table is built or an undo runs, so clicks in
        /// that window are dropped.
        /// </summary>
        private bool m_bInitEnd = false;  

        private void UndoScanDot()        {
            // m_nIndex of 1 means the history is empty, so there is nothing to remove.
            if (m_nIndex == 1) return;
            m_bInitEnd = false;
            int nCount = m_listDotState.Count;
            int nx = m_listDotState[nCount - 1].m_ptLocation.X;
            int ny = m_listDotState[nCount - 1].m_ptLocation.Y;
            m_listDotState.RemoveAt(nCount - 1);
            m_nIndex--;
            if (nx != 65535 && ny != 65535)
            {
                m_bInitEnd = true;
                // The cell is cleared and rebuilt from the remaining entries at the same
                // coordinates, each keeping its own group. Example: cell "1-3,1-7", undoing dot 7
                // rebuilds it as "1-3".
                ScanDot.Rows[ny][nx] = "";
                string strValue = "";
                int j = 0;
                for (int i = 0; i < m_listDotState.Count; i++)
                {
                    if (nx == m_listDotState[i].m_ptLocation.X)
                    {
                        if (ny == m_listDotState[i].m_ptLocation.Y)
                        {
                            if (j == 0)
                            {
                                strValue += string.Format("{0}-{1}", m_listDotState[i].m_nGroupIndex + 1, m_listDotState[i].m_nDotIndex);
                                j++;
                            }
                            else
                            {
                                strValue += string.Format(",{0}-{1}", m_listDotState[i].m_nGroupIndex + 1, m_listDotState[i].m_nDotIndex);
                                j++;
                            }
                        }
                    }
                }
                // When no other dot shares the cell it stays empty.
                if (strValue != "")
                {
                    ScanDot.Rows[ny][nx] = strValue;
                }
            }
            else 
            {
                // The popped entry was a blank dot, which changed no cell.
                BlankDotCount--;
            }
            Messenger.Default.Send<object>(null, "RollbackPointGlobal");
            m_bInitEnd = true;
        }

        private void ResetScanDot()
        {
            // The view clears its drawing before the data is reset; InitScanDot also sets the
            // group back to the first one.
            Messenger.Default.Send<object>(null, "ResetDrawGlobal");
            InitScanDot();
        }

        private void AddBlankDot()
        {
            // A blank dot consumes a dot number like a placed one, so later dots keep the gap in
            // their numbering.
            BlankDotCount++;
            Messenger.Default.Send<object>(null, "DrawPointGlobal");
            DotState ds = new DotState(GroupIndex, m_nIndex, 65535, 65535);
            m_listDotState.Add(ds);
            m_nIndex++;
        }

        /// <summary>
        /// 判断规划分组全局描点是否满足下一步要求
        /// </summary>
        /// <returns></returns>
        public bool CanNext()
        {
            // Null means InitScanDot has not run; an empty history also blocks the next step and
            // sends an error text under "ScanDotErrorGlobal".
            if (m_listDotState == null || m_listDotState.Count == 0)
            {
                Messenger.Default.Send<object>("描点数据不能为空!", "ScanDotErrorGlobal");
                return false;
            }

            return true;
        }

        public List<Point>[] GetScanDot()
        {
            // Each entry's group index must be below m_nDataGroup or the array access throws.
            // Entries keep history order within a group and blanks stay in; e.g. group 0 with dot
            // 1 at (2,0), blank dot 2, dot 3 at (4,1) gives [(2,0), (65535,65535), (4,1)].
            List<Point>[] arrayPoint = new List<Point>[m_cMicroAdvanceData.m_nDataGroup];
            for (int i = 0; i < m_cMicroAdvanceData.m_nDataGroup; i++)
            {
                arrayPoint[i] = new List<Point>();
            }
            for(int i = 0;i < m_listDotState.Count;i++)
            {
                arrayPoint[m_listDotState[i].m_nGroupIndex].Add(m_listDotState[i].m_ptLocation);
            }
            return arrayPoint;
        }

        public void InitScanDot()
        {
            m_nIndex = 1;
            m_nGroupIndex = 0;
            BlankDotCount = 0;
            m_bStart = false;  

            m_listDotState = new List<DotState>();

            List<int> listA = new List<int>();
            for (int i = 0; i < m_cMicroAdvanceData.m_nDataGroup; i++)
            {
                listA.Add(i+1);
            }
            cboGroupItems = new System.Collections.ObjectModel.ObservableCollection<int>(listA);

            ScanDot = InitDataTable();
        }

        /// <summary>
        /// 初始化当前页面描点DataTable数值
        /// </summary>
        private DataTable InitDataTable()
        {
            m_bInitEnd = false;

            DataTable dt = new DataTable();
            int nRowCount = m_cMicroAdvanceData.m_nLoadY;
            int nColumnCount = m_cMicroAdvanceData.m_nLoadX;

            // Columns are named "1" to m_nLoadX and rows are unnamed, so cells are addressed as
            // Rows[y][x].
            for (int i = 0; i < nColumnCount; i++)
            {
                string columnName = string.Format("{0}", (i + 1).ToString());
                dt.Columns.Add(new DataColumn(columnName));
            }
            for (int i = 0; i < nRowCount; i++)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
            }

            // Every cell starts as an empty string rather than the DBNull a new row holds.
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

            // Type 0 caps numbering at m_TotalDot, any other type at m_nDotX × m_nDotY; e.g. 4 × 2
            // allows dots 1 to 8 and a ninth click is ignored. Blank dots count toward the cap.
            if (m_cMicroAdvanceData.m_nScanDotType == 0)
            {
                if (m_nIndex > m_cMicroAdvanceData.m_TotalDot) return;
            }
            else
            {
                if (m_nIndex > m_cMicroAdvanceData.m_nDotX * m_cMicroAdvanceData.m_nDotY) return;
            }
            SetSingleAddress(pt);
        }

        /// <summary>
        /// 设置一个地址值
        /// </summary>
        /// <param name="pt"></param>
        private void SetSingleAddress(Point pt)
        {
            // pt.X is the column and pt.Y the row. An empty cell gets "group-number", e.g.
            // GroupIndex 1 and m_nIndex 5 give "2-5"; an occupied cell gets ",2-5" appended, so
            // one cell can hold several dots.
            if (ScanDot.Rows[pt.Y][pt.X].ToString() == "")
            {
                ScanDot.Rows[pt.Y][pt.X] = string.Format("{0}-{1}", m_nGroupIndex+1, m_nIndex);
                DotState ds = new DotState(m_nGroupIndex, m_nIndex, pt.X, pt.Y);
                m_listDotState.Add(ds);
                Messenger.Default.Send<object>(null, "DrawPointGlobal");
                m_nIndex++;
                return;
            }
            ScanDot.Rows[pt.Y][pt.X] = ScanDot.Rows[pt.Y][pt.X] + "," + string.Format("{0}-{1}", m_nGroupIndex+1, m_nIndex);
            DotState ds2 = new DotState(m_nGroupIndex, m_nIndex, pt.X, pt.Y);
            m_listDotState.Add(ds2);
            Messenger.Default.Send<object>(null, "DrawPointGlobal");
            m_nIndex++;
        }
    }
}

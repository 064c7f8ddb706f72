/*
 * Keeps a square table of empty cells, N rows by N columns where N is
 * m_cMicroAdvanceData.m_nDataGroup, in which the user numbers cells in click order. InitGroupData
 * must run first: it builds the table and the point list and restarts numbering at 1. Each
 * SetSelectIndex call writes the next number into the clicked cell and appends the point to
 * m_listCellGroup, and UndoScanDot pops the last point and strips its number again. Each change is
 * announced to the view with a Messenger token: ResetDrawGroup, DrawGroup or BackDrawGroup.
 * CanNext lets the wizard move on only after at least one cell has been numbered.
 */
namespace ObnoVan.Aptitude
{
    using GalaSoft.MvvmLight.Messaging;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Input;
    using SoldeTia.MicroAdvanced;
    using ObnoVan.Commands;

    /// <summary>
    /// 微型设备选址ViewModel类
    /// </summary>
    public class AptitudeGroupViewModel : ViewModelBase
    {
        //设备选址参数
        private CMicroAdvancedData m_cMicroAdvanceData;
        //主界面VM
        private MainViewModel m_vmMain;
        //初始化是否完成，防止大括号内自动消去
        private bool m_bInitEnd;
        //序号
        private int m_nIndex;
        //是否描点开始
        private bool m_bStart;
        //分组表数据
        private DataTable m_dtGroupTable;

        /// <summary>
        /// Cells numbered so far, in click order, so the last entry is the one UndoScanDot removes.
        /// It stays null until InitGroupData runs.
        /// </summary>
        public List<System.Drawing.Point> m_listCellGroup { get; set; }

        /// <summary>
        ///  分组表数据
        /// </summary>
        public DataTable GroupTable
        {
            get
            {
                return m_dtGroupTable;
            }
            set
            {
                m_dtGroupTable = value;
                // Raising the change for the whole table makes the bound grid rebind after a
                // reset.
                this.OnPropertyChanged("GroupTable");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">设备选址参数</param>
        /// <param name="main">主界面VM</param>
        public AptitudeGroupViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            this.m_cMicroAdvanceData = data;
            this.m_vmMain = main;
        }

        /// <summary>
        /// 撤销命令
        /// </summary>
        public ICommand UndoCmd
        {
            // Each read builds a new command object that just calls UndoScanDot.
            get { return new DelegateCommand<object>((param) => { this.UndoScanDot(); }); }
        }

        /// <summary>
        /// 重置命令
        /// </summary>
        public ICommand ResetCmd
        {
            get { return new DelegateCommand<object>((param) => { this.ResetScanDot(); }); }
        }


        /// <summary>
        /// 初始化分组表数据
        /// </summary>
        public void InitGroupData()
        {
            // Starts over: a fresh empty table, an empty point list and numbering back at 1.
            this.GroupTable = InitDataTable();
            this.m_listCellGroup = new List<System.Drawing.Point>();
            m_nIndex = 1;
            m_bStart = false;
            // Tells the view to clear every drawn group mark.
            Messenger.Default.Send<object>(0, "ResetDrawGroup");
        }

        /// <summary>
        /// 初始化分组表
        /// </summary>
        /// <returns>分组表</returns>
        private DataTable InitDataTable()
        {
            // While this flag is false, SetSelectIndex ignores clicks, so no cell can be written
            // during the build.
            m_bInitEnd = false;
            DataTable tableGroup = new DataTable();
            // Rows and columns both come from the group count, so the grid is square. For example,
            // m_nDataGroup 3 gives columns "1", "2", "3" and three rows, and 0 gives an empty
            // table.
            int nRow = m_cMicroAdvanceData.m_nDataGroup;
            int nColumn = m_cMicroAdvanceData.m_nDataGroup;
            for (int i = 0; i < nColumn; i++)
            {
                string strHeader = string.Format("{0}", i + 1);
                tableGroup.Columns.Add(new DataColumn(strHeader));
            }

            //先增加行
            for (int i = 0; i < nRow; i++)
            {
                // All rows are added before any cell is written, because the assignment below
                // indexes rows that must already exist.
                DataRow newRow = tableGroup.NewRow();
                tableGroup.Rows.Add(newRow);
            }

            //再对每个值进行赋值
            for (int i = 0; i < nRow; i++)
            {
                for (int j = 0; j < nColumn; j++)
                {
                    // Each cell starts as an empty string, which SetSelectIndex treats as a
                    // not-yet-numbered cell.
                    tableGroup.Rows[i][j] = "";
                }
            }
            m_bInitEnd = true;

            return tableGroup;
        }

        /// <summary>
        /// 设置分组序号
        /// </summary>
        /// <param name="pt">坐标点</param>
        public void SetSelectIndex(Point pt)
        {
            if (!m_bInitEnd)//表格初始化没有完成就返回
            {
                return;
            }
            // At most m_nDataGroup numbers are handed out. With 3 groups, after three clicks
            // m_nIndex is 4 and any further clicks are ignored.
            if (m_nIndex > m_cMicroAdvanceData.m_nDataGroup)//超过了组数就返回
            {
                return;
            }
            // pt.X selects the column and pt.Y the row. An empty cell receives the current number
            // on its own.
            if (this.GroupTable.Rows[pt.Y][pt.X] == "")
            {
                this.GroupTable.Rows[pt.Y][pt.X] = m_nIndex.ToString();
                m_listCellGroup.Add(pt);
                m_nIndex++;
            }
            else
            {
                // A cell that already holds numbers collects more of them, separated by commas.
                // For example, "1" becomes "1,3".
                this.GroupTable.Rows[pt.Y][pt.X] = this.GroupTable.Rows[pt.Y][pt.X].ToString() + "," + m_nIndex;
                m_listCellGroup.Add(pt);
                m_nIndex++;
            }
            Messenger.Default.Send<object>(0, "DrawGroup");
        }

        /// <summary>
        /// 撤销上一次操作
        /// </summary>
        private void UndoScanDot()
        {
            // m_nIndex of 1 means nothing has been numbered yet, so there is nothing to undo.
            if (m_nIndex == 1)
            {
                return;
            }
            m_bInitEnd = false;
            int nX = m_listCellGroup[m_listCellGroup.Count - 1].X;
            int nY = m_listCellGroup[m_listCellGroup.Count - 1].Y;
            m_listCellGroup.RemoveAt(m_listCellGroup.Count - 1);
            m_nIndex--;
            m_bInitEnd = true;
            string strCellValue = this.GroupTable.Rows[nY][nX].ToString();
            // Removes the last comma-separated number: "1,3" becomes "1", and a lone "2" has no
            // comma and becomes "".
            int nPos = strCellValue.LastIndexOf(',');
            this.GroupTable.Rows[nY][nX] = nPos < 0 ? "" : strCellValue.Substring(0, nPos);
            // Tells the view to remove the last drawn mark.
            Messenger.Default.Send<object>(0, "BackDrawGroup");
        }

        /// <summary>
        /// 重置描点数据
        /// </summary>
        private void ResetScanDot()
        {
            InitGroupData();
        }

        /// <summary>
        /// 设备选址下一步检查
        /// </summary>
        /// <returns>检查结果</returns>
        public bool CanNext()
        {
            // A null list means InitGroupData never ran, and this is treated the same as no marks.
            if (m_listCellGroup == null || m_listCellGroup.Count == 0)
            {
                string strContent = MainViewModel.GetTextValue("GroupEmpty");
                Messenger.Default.Send<object>(strContent, "GroupErrorTip");
                return false;
            }
            return true;
        }
    }
}

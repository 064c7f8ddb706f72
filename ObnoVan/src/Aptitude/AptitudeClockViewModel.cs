/*
 * Records the clock-extension order. The operator clicks cells in a one-column table that has one
 * row per clock-extension slot, and each click stores its point and the running pick number.
 * InitClockData must run first, as the base wizard does on entering the step; it rebuilds the
 * table, clears the picks and resets the counter. Picks, undo and reset notify the drawing view
 * through messenger tokens, and CanNext blocks moving on until at least one cell has been picked.
 */
using SoldeTia;
using ObnoVan;
using SoldeTia.MicroAdvanced;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ObnoVan.Commands;
using System.Drawing;
using System.Data;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.Aptitude
{
    public class AptitudeClockViewModel : ViewModelBase
    {
        #region 成员

        CMicroAdvancedData m_cMicroAdvanceData = null;
        DataTable m_dtClockTable = null;
        /// <summary>
        /// Null until InitClockData runs. Holds every pick in click order, so a cell clicked twice
        /// appears twice.
        /// </summary>
        public List<Point> m_listCellClock { get; set; } // 记录坐标的链表
        private MainViewModel m_vmMain;

        /// <summary>
        /// Guards SetSelectIndex; it is false while the table is being rebuilt or a pick is being
        /// undone.
        /// </summary>
        private bool m_bInitEnd = false;

        /// <summary>
        /// The next pick number, starting at 1, so 1 means nothing has been picked yet.
        /// </summary>
        private int m_nIndex;
        private bool m_bStart = false;
        #endregion

        #region 属性

        public DataTable ClockTable
        {
            get { return m_dtClockTable; }
            set
            {
                m_dtClockTable = value;
                OnPropertyChanged("ClockTable");
            }
        }

        #endregion

        #region 构造函数

        public AptitudeClockViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvanceData = data;
            m_vmMain = main;
        }

        #endregion

        #region 通信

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

        #endregion

        #region 方法

        // 初始化时钟数据
        public void InitClockData()
        {
            ClockTable = InitDataTable();
            m_listCellClock = new List<Point>();
            m_nIndex = 1;
            m_bStart = false;

            Messenger.Default.Send<object>(0, "ResetDrawClock");
        }

        private DataTable InitDataTable()
        {
            m_bInitEnd = false;

            DataTable dtTable = new DataTable();
            int nScanNum = 0; // 全局扫描数量
            int nCycleNum = 0; // 循环点数量

            // Example: an m_nClockExtend of 3 gives 4 rows under a single column named "1".
            nScanNum = m_cMicroAdvanceData.m_nClockExtend + 1; // 全局点+1
            nCycleNum = 1;

            for (int i = 0; i < nCycleNum; i++)
            {
                string strColumnName = string.Format("{0}", i + 1);
                dtTable.Columns.Add(new DataColumn(strColumnName));
            }

            DataRow dr;
            for (int i = 0; i < nScanNum; i++)
            {
                dr = dtTable.NewRow();
                dtTable.Rows.Add(dr);
            }

            // 初始化数据
            for (int i = 0; i < nScanNum; i++)
            {
                for (int j = 0; j < nCycleNum; j++)
                {
                    // Cells start as empty strings, which SetSelectIndex treats as unpicked.
                    dtTable.Rows[i][j] = "";
                }
            }

            m_bInitEnd = true;
            return dtTable;
        }

        // 取值
        public void SetSelectIndex(Point pt)
        {
            if (m_bInitEnd == false)
                return;

            // Caps the picks at m_nClockExtend + 1; with an extension of 3, the fifth click is
            // ignored.
            if ((m_nIndex) > m_cMicroAdvanceData.m_nClockExtend + 1)
                return;

            // pt.X selects the column and pt.Y the row.
            if (ClockTable.Rows[pt.Y][pt.X] == "")
            {
                ClockTable.Rows[pt.Y][pt.X] = (m_nIndex).ToString();
                m_listCellClock.Add(pt);
                m_nIndex++;
            }
            else
            {
                // A repeated cell keeps its earlier numbers: a cell picked first and second shows
                // "1,2".
                ClockTable.Rows[pt.Y][pt.X] = ClockTable.Rows[pt.Y][pt.X].ToString() + "," + m_nIndex;
                m_listCellClock.Add(pt);
                m_nIndex++;
            }

            Messenger.Default.Send<object>(0, "DrawClock");
        }

        private void UndoScanDot()
        {
            // Nothing has been picked yet, so there is nothing to undo.
            if (m_nIndex == 1)
                return;

            m_bInitEnd = false;

            int nX = m_listCellClock[m_listCellClock.Count - 1].X;
            int nY = m_listCellClock[m_listCellClock.Count - 1].Y;
            m_listCellClock.RemoveAt(m_listCellClock.Count - 1);
            m_nIndex--;

            m_bInitEnd = true;

            string strCellValue = ClockTable.Rows[nY][nX].ToString();
            int nPos = strCellValue.LastIndexOf(',');
            // Removes only the last number: "1,2" becomes "1", and "1" becomes empty.
            ClockTable.Rows[nY][nX] = nPos < 0 ? "" : strCellValue.Substring(0, nPos);
            Messenger.Default.Send<object>(0, "BackDrawClock");
        }

        private void ResetScanDot()
        {
            // Rebuilds the table and clears every pick, and also resets the drawing through
            // "ResetDrawClock".
            InitClockData();
        }

        public bool CanNext()
        {
            // The null check covers a step whose data was never initialised.
            if (m_listCellClock == null || m_listCellClock.Count == 0)
            {
                string str = MainViewModel.GetTextValue("ClockEmpty");

                Messenger.Default.Send<object>(str, "ClockErrorTip");
                return false;
            }

            return true;
        }
        #endregion
    }
}

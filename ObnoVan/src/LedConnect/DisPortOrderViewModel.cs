/*
 * Edits the unit order of one distributor mode on a private copy. It shows that order as a
 * DataTable grid of NumX columns by NumY rows, each cell holding its unit's 1-based physical
 * address or a blank. The view reports clicked cells to SetSelectIndex as grid points, and
 * GetDataIndex maps each point to an array index through CellPoint. The Rotation, PhyAddr, StartX
 * and StartY setters then write into DisPortOrder for every selected cell, unless SetSelectIndex
 * has briefly turned IsUpdateGrid or IsUpdateUiCellIndex off while it loads them. Clear and Undo
 * edit the addresses and redraw; Confirm checks for duplicate addresses, copies the mode into the
 * parent's selected slot and sends true or false under "ConfirmCmd".
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.LedConnect;
using log4net;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.LedConnect
{
    public class DisPortOrderViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Working copy made in the constructor; edits reach the parent list only through
        /// ConfirmCmd.
        /// </summary>
        private CDistributorPortModel m_cDisPortMode;
        public CDistributorPortModel DisPortMode
        {
            get { return m_cDisPortMode; }
            set { m_cDisPortMode = value; OnPropertyChanged("DisPortMode"); }
        }
        private int m_nRotation;
        public int Rotation
        {
            get { return m_nRotation; }
            // Writes the new rotation, cast to byte, into every selected cell only when a
            // selection exists and IsUpdateGrid is true; otherwise only the shown value changes.
            set
            {
                m_nRotation = value;
                if (m_listSelectIndex!=null && IsUpdateGrid)
                {                    
                    for (int i = 0; i < m_listSelectIndex.Count; i++)
                    {
                        m_cDisPortMode.DisPortOrder.Rotation[GetDataIndex(m_listSelectIndex[i])] = (byte)value;
                    }
                }
                OnPropertyChanged("Rotation");
            }
        }
        private int m_nPhyAddr;
        public int PhyAddr
        {
            get { return m_nPhyAddr; }
            set
            {
                // PhyAddr is shown 1-based and stored 0-based: entering 5 stores 4 for each
                // selected cell. The grid is rebuilt only when IsUpdateUiCellIndex is also true.
                m_nPhyAddr = value;
                if (m_listSelectIndex != null && IsUpdateGrid)
                {
                    for (int i = 0; i < m_listSelectIndex.Count; i++)
                    {
                        m_cDisPortMode.DisPortOrder.PhyAddress[GetDataIndex(m_listSelectIndex[i])] = value - 1;
                    }

                    if (m_listSelectIndex.Count > 0 && m_isUpdateUiCellIndex)
                    {
                        DistributorOrder = Data2Control();
                    }
                }
                OnPropertyChanged("PhyAddr");
            }
        }

        private int m_nStartX;
        public int StartX
        {
            get { return m_nStartX; }
            set
            {
                // Replaces only the X of each selected cell's view address and keeps its Y; StartY
                // does the same for Y.
                m_nStartX = value;
                if (m_listSelectIndex != null && IsUpdateGrid)
                {
                    for (int i = 0; i < m_listSelectIndex.Count; i++)
                    {
                        m_cDisPortMode.DisPortOrder.ViewAddress[GetDataIndex(m_listSelectIndex[i])] = new Point(value, m_cDisPortMode.DisPortOrder.ViewAddress[GetDataIndex(m_listSelectIndex[i])].Y);
                    }
                }
                OnPropertyChanged("StartX");
            }
        }

        private int m_nStartY;
        public int StartY
        {
            get { return m_nStartY; }
            set
            {
                m_nStartY = value;
                if (m_listSelectIndex != null && IsUpdateGrid)
                {
                    for (int i = 0; i < m_listSelectIndex.Count; i++)
                    {
                        m_cDisPortMode.DisPortOrder.ViewAddress[GetDataIndex(m_listSelectIndex[i])] = new Point(m_cDisPortMode.DisPortOrder.ViewAddress[GetDataIndex(m_listSelectIndex[i])].X, value);
                    }
                }
                OnPropertyChanged("StartY");
            }
        }

        /// <summary>
        /// Grid coordinates of the selected cells in CellPoint form, X the column and Y the row.
        /// SetSelectIndex assigns the field directly, so that change raises no notification.
        /// </summary>
        private List<Point> m_listSelectIndex;
        public List<Point> ListSelectIndex
        {
            get { return m_listSelectIndex; }
            set
            {
                m_listSelectIndex = value;
                OnPropertyChanged("ListSelectIndex");
            }
        }

        /// <summary>
        /// When false, the four editing setters only update their shown value. It starts false, so
        /// nothing is written through before the first SetSelectIndex call.
        /// </summary>
        private bool m_isUpdateGrid;
        public bool IsUpdateGrid
        {
            get { return m_isUpdateGrid; }
            set { m_isUpdateGrid = value; OnPropertyChanged("IsUpdateGrid"); }
        }

        /// <summary>
        /// Gates only the grid rebuild in the PhyAddr setter; it also starts false.
        /// </summary>
        private bool m_isUpdateUiCellIndex;
        public bool IsUpdateUiCellIndex
        {
            get { return m_isUpdateUiCellIndex; }
            set { m_isUpdateUiCellIndex = value; OnPropertyChanged("IsUpdateUiCellIndex"); }
        }

        private DataTable m_dtDistributorOrder;
        public DataTable DistributorOrder
        {
            get { return m_dtDistributorOrder; }
            set { m_dtDistributorOrder = value; OnPropertyChanged("DistributorOrder"); }
        }

        /// <summary>
        /// Owner of the mode list, whose selected entry ConfirmCmd replaces.
        /// </summary>
        private DisPortModeViewMode m_vmDisPortMode;
        #endregion

        #region 构造函数
        /// <summary>
        /// Loads the shown values from data index 0 through the fields, so nothing is written back;
        /// the order arrays must not be empty. An unassigned first unit (-1) shows PhyAddr as 0.
        /// </summary>
        public DisPortOrderViewModel(CDistributorPortModel data, DisPortModeViewMode vm)
        {
            m_vmDisPortMode = vm;
            m_cDisPortMode = new CDistributorPortModel(data);
            m_dtDistributorOrder = Data2Control();

            m_nRotation = m_cDisPortMode.DisPortOrder.Rotation[0];
            m_nPhyAddr = m_cDisPortMode.DisPortOrder.PhyAddress[0] + 1;
            m_nStartX = m_cDisPortMode.DisPortOrder.ViewAddress[0].X;
            m_nStartY = m_cDisPortMode.DisPortOrder.ViewAddress[0].Y;
        }
        #endregion

        #region 方法

        /// <summary>
        /// Marks every unit unassigned (-1) and resets IndexOrder to 0, so the next clicked blank
        /// cell gets address 0, shown as 1. Each read of the property returns a new command object.
        /// </summary>
        public ICommand ClearCmd 
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    System.Console.WriteLine("ClearCmd");                    
                    for (int i=0;i< m_cDisPortMode.DisPortOrder.PhyAddress.Length;i++)
                    {
                        m_cDisPortMode.DisPortOrder.PhyAddress[i] = -1;
                    }
                    m_cDisPortMode.DisPortOrder.IndexOrder = 0;
                    DistributorOrder = Data2Control();
                });
            }
        }

        /// <summary>
        /// Finds the unit with the highest address, taking the later one on ties because the test
        /// is &gt;=. It clears that unit to -1 and decrements IndexOrder: addresses [0, 2, -1, 1]
        /// become [0, -1, -1, 1]. When every unit is -1, nPos stays -1 and nothing changes.
        /// </summary>
        public ICommand UndoCmd 
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    System.Console.WriteLine("UndoCmd");
                    int nIndex = 0;
                    int nPos = -1;
                    for(int i=0;i< m_cDisPortMode.DisPortOrder.PhyAddress.Length;i++)
                    {
                        if(m_cDisPortMode.DisPortOrder.PhyAddress[i] >= nIndex)
                        {
                            nIndex = m_cDisPortMode.DisPortOrder.PhyAddress[i];
                            nPos = i;
                        }
                    }
                    if(nPos != -1)
                    {
                        m_cDisPortMode.DisPortOrder.PhyAddress[nPos] = -1;
                        m_cDisPortMode.DisPortOrder.IndexOrder--;
                    }
                    DistributorOrder = Data2Control();
                });
            }
        }

        /// <summary>
        /// On a failed duplicate check only false is sent. An exception, such as a parent index of
        /// -1, is printed and no message is sent at all.
        /// </summary>
        public ICommand ConfirmCmd 
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    try
                    {
                        System.Console.WriteLine("UndoCmd");
                        if (DataValidation())
                        {
                            int index = m_vmDisPortMode.SelectModeIndex;
                            m_vmDisPortMode.ListDisPortMode[m_vmDisPortMode.SelectModeIndex] = new CDistributorPortModel(m_cDisPortMode);
                            // Setting the same index again raises the SelectModeIndex change
                            // notification after the list entry was replaced.
                            m_vmDisPortMode.SelectModeIndex = index;

                            Messenger.Default.Send<object>(true, "ConfirmCmd");
                        }
                        else
                        {
                            Messenger.Default.Send<object>(false, "ConfirmCmd");
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// 选中连线控件
        /// </summary>
        public void SetSelectIndex(List<Point> list)
        {
            // For several cells, IsUpdateGrid is turned off, so the first cell's rotation, address
            // and view position only load into the properties; a cell with no address leaves
            // PhyAddr showing its previous value. For one cell, IsUpdateGrid stays as it was, so
            // the same values are written back. A single cell with no address is numbered: with
            // IndexOrder 3 it gets 3, the grid shows 4 and IndexOrder becomes 4. An empty list
            // skips both branches, and both flags end true.
            m_listSelectIndex = list;
            if (m_listSelectIndex.Count > 1)
            {
                m_isUpdateGrid = false;
                // list[0] must match a CellPoint entry; otherwise GetDataIndex returns -1 and the
                // array access throws.
                int index = GetDataIndex(list[0]);
                Rotation = m_cDisPortMode.DisPortOrder.Rotation[index];
                if (m_cDisPortMode.DisPortOrder.PhyAddress[index] != -1)
                {
                    PhyAddr = m_cDisPortMode.DisPortOrder.PhyAddress[index] + 1;
                }
                StartX = m_cDisPortMode.DisPortOrder.ViewAddress[index].X;
                StartY = m_cDisPortMode.DisPortOrder.ViewAddress[index].Y;
            }
            else if (m_listSelectIndex.Count == 1)
            {
                m_isUpdateUiCellIndex = false;
                int index = GetDataIndex(list[0]);
                Rotation = m_cDisPortMode.DisPortOrder.Rotation[index];
                if (m_cDisPortMode.DisPortOrder.PhyAddress[index] != -1)
                {
                    PhyAddr = m_cDisPortMode.DisPortOrder.PhyAddress[index] + 1;
                }
                else
                {
                    m_cDisPortMode.DisPortOrder.PhyAddress[index] = m_cDisPortMode.DisPortOrder.IndexOrder;
                    m_cDisPortMode.DisPortOrder.IndexOrder++;
                    DistributorOrder = Data2Control();
                    PhyAddr = m_cDisPortMode.DisPortOrder.PhyAddress[index] + 1;
                }
                StartX = m_cDisPortMode.DisPortOrder.ViewAddress[index].X;
                StartY = m_cDisPortMode.DisPortOrder.ViewAddress[index].Y;
            }
            m_isUpdateGrid = true;
            m_isUpdateUiCellIndex = true;
        }

        /// <summary>
        /// 根据坐标获取数据位置索引
        /// </summary>
        private int GetDataIndex(Point pt)
        {
            // Returns the first data index whose CellPoint equals pt, or -1 when none does;
            // callers use the result directly as an array index.
            int index = -1;
            for(int i=0;i< m_cDisPortMode.DisPortOrder.CellPoint.Length; i++)
            {
                if(m_cDisPortMode.DisPortOrder.CellPoint[i].X == pt.X && m_cDisPortMode.DisPortOrder.CellPoint[i].Y == pt.Y)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 将SDK数据转换成Control识别的数据
        /// </summary>
        private DataTable Data2Control()
        {
            // Builds a fresh table: columns named "1" to NumX and NumY empty rows. Each unit's
            // cell at row CellPoint.Y, column CellPoint.X then gets its address plus one, or an
            // empty string when unassigned. For example, CellPoint (1, 0) with address 5 shows 6
            // in row 0, column "2". CellPoint values must lie inside NumX by NumY.
            DataTable dt = new DataTable();

            for (int maxCount = 0; maxCount < m_cDisPortMode.NumX; maxCount++)
            {
                string m_name = string.Format("{0}", (maxCount + 1));
                dt.Columns.Add(new DataColumn(m_name));
            }
            for (int maxCount = 0; maxCount < m_cDisPortMode.NumY; maxCount++)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
            }

            for (int maxCount = 0; maxCount < m_cDisPortMode.DisPortOrder.PhyAddress.Length; maxCount++)
            {
                if (m_cDisPortMode.DisPortOrder.PhyAddress[maxCount] >= 0)
                {
                    dt.Rows[m_cDisPortMode.DisPortOrder.CellPoint[maxCount].Y][m_cDisPortMode.DisPortOrder.CellPoint[maxCount].X] = m_cDisPortMode.DisPortOrder.PhyAddress[maxCount] + 1;
                }
                else
                {
                    dt.Rows[m_cDisPortMode.DisPortOrder.CellPoint[maxCount].Y][m_cDisPortMode.DisPortOrder.CellPoint[maxCount].X] = "";
                }
            }
            return dt;
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        private bool DataValidation()
        {
            // Counts how often each address occurs among assigned units and fails on any count
            // above one: [0, 1, 1, -1] gives a count of 2 for address 1 and returns false.
            // Unassigned units and unused addresses pass. Each address must lie in 0 to Length - 1
            // because it is used as an index.
            int[] iArray = new int[m_cDisPortMode.DisPortOrder.PhyAddress.Length];
            for (int i = 0; i < m_cDisPortMode.DisPortOrder.PhyAddress.Length; i++)
            {
                if (m_cDisPortMode.DisPortOrder.PhyAddress[i] != -1)
                {
                    iArray[m_cDisPortMode.DisPortOrder.PhyAddress[i]]++;
                }
            }
            for (int i = 0; i < iArray.Length; i++)
            {
                if (iArray[i] > 1)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

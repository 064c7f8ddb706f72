/*
 * Holds the colour-correction coefficients of LED receiving cards so they can be shown, edited and
 * sent to the cards. Both imports build a list of CBoxAdjustData: one box per layout position cut
 * from a whole-screen file, or a single card-sized box. ShowBoxData keeps that list and fills
 * AdjustTable from its first box. Cell edits use the selection set by SetSelectIndex and change
 * the first box and the table together, so the two stay in step. Sending runs SendAdjust inside
 * StartDeviceWork for each main controller. Reading needs ReadGigabitCmd to have chosen the card
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.GigabitAdvanced;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using ObnoVan.Commands;
using ObnoVan.GigabitAdvanced.Method;
using ObnoVan.MicroAdvanced;

namespace ObnoVan.GigabitAdvanced
{
    /// <summary>
    /// 千兆网卡校正：读出卡内校正数据(.yAdj)、导入整屏/箱体校正、修改、发送与使能
    /// </summary>
    public class GigabitCorrectionViewModel : ViewModelBase
    {
        #region 成员变量
        /// <summary>
        /// These are the column names of the nine coefficients per point. Column j maps to offset j
        /// within each group of nine values in ShowBoxData and ChangeCellValue.
        /// </summary>
        private static readonly string[] m_strColumns = { "RR", "RG", "RB", "GR", "GG", "GB", "BR", "BG", "BB" };
        private CGigabitAdvancedData m_cAdvancedData;
        private CGigabitSettingData m_cSettingData;
        private MainViewModel m_vmMain;
        private CMethodGigabitAdvanced m_cMethod;
        private List<CMicroPosition> m_listPosition;                            // 布局中各卡的位置
        /// <summary>
        /// ShowBoxData replaces this list as a whole. Only element 0 is shown and edited, but every
        /// element is sent by SendAdjust.
        /// </summary>
        private List<CBoxAdjustData> m_listBoxData = new List<CBoxAdjustData>(); // 导入的校正数据，表格显示第一个
        private List<Point> m_listSelect = new List<Point>();                   // 表格中选中的单元（x:列 y:行）
        /// <summary>
        /// This is assigned only by ReadGigabitCmd. ReadCorrectFromCard takes its selection from
        /// here, so it has nothing to use before that command has run.
        /// </summary>
        private SelectGigabitViewModel m_vmSelectRead;
        private DataTable m_dtAdjust;
        #endregion

        #region 属性
        public CGigabitAdvancedData GigabitAdvancedData
        {
            get { return m_cAdvancedData; }
        }

        /// <summary>
        /// 一行一个点，9列为8bit校正系数
        /// </summary>
        public DataTable AdjustTable
        {
            get { return m_dtAdjust; }
            set
            {
                m_dtAdjust = value;
                OnPropertyChanged("AdjustTable");
            }
        }
        #endregion

        #region 构造函数
        public GigabitCorrectionViewModel(CGigabitAdvancedData data, CGigabitSettingData settingData, MainViewModel vmMain, List<CMicroPosition> listPosition)
        {
            m_cAdvancedData = data;
            m_cSettingData = settingData;
            m_vmMain = vmMain;
            m_listPosition = listPosition;
            m_cMethod = new CMethodGigabitAdvanced();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 一张卡的带载：模组大小 x 模组个数
        /// </summary>
        private Size CardSize()
        {
            // Width is dots per module times modules across. For example, 64 dots × 4 modules
            // gives 256. Height is worked out the same way from DotY and LoadY.
            return new Size(m_cSettingData.DotX * m_cSettingData.LoadX, m_cSettingData.DotY * m_cSettingData.LoadY);
        }

        public void SetSelectIndex(List<Point> listSelect)
        {
            // The caller's list is kept by reference, not copied. Later changes the caller makes
            // to that same list are seen by ChangeCellValue and ModifyAdjustValueCmd.
            m_listSelect = listSelect;
        }

        /// <summary>
        /// 读出所选卡的校正数据存为.yAdj（先由"ReadGigabit"选卡）
        /// </summary>
        public void ReadCorrectFromCard(string strFileName)
        {
            SelectGigabitData select = m_vmSelectRead.SelectGigabitData;
            // The fresh position carries only the card-sized load. Port and card come from the
            // selection, and only the first selected card index is used.
            CMicroPosition position = new CMicroPosition();
            position.m_szLoad = CardSize();
            GigabitAdvancedViewModel.StartDeviceWork(m_vmMain, select, (galdefen, main) => m_cMethod.ReadAdjustFromScan(galdefen, m_cAdvancedData, strFileName, select.m_nMainPort, select.m_listGigabitIndex[0], position), true);
        }

        /// <summary>
        /// 整屏校正：按布局切成各卡的数据，发到各自的卡
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            CAdjustFileData fileData = new CAdjustFileData();
            // If the file fails to load, the method returns false and the earlier boxes and table
            // are left as they were.
            if (!fileData.LoadAdjustFile(strFileName))
            {
                return false;
            }
            List<CBoxAdjustData> listBox = new List<CBoxAdjustData>();
            foreach (CMicroPosition position in m_listPosition)
            {
                CBoxAdjustData box = new CBoxAdjustData(position);
                box.m_dbAdjustDataArray = fileData.GetBoxStandardAdjustData(box);
                // Boxes whose isValid is false are dropped. If none remain, ShowBoxData returns
                // false and the previous data stays.
                if (box.isValid)
                {
                    listBox.Add(box);
                }
            }
            return ShowBoxData(listBox);
        }

        /// <summary>
        /// 箱体校正：一张卡大小的数据，发到所选的卡
        /// </summary>
        public bool ImportBoxFile(string strFileName)
        {
            CMicroPosition position = new CMicroPosition();
            // An index of -1 ties the box to no layout position. SendAdjust then sends it to the
            // selected cards instead of to one place in the layout.
            position.m_nMicroIndex = -1;
            position.m_szLoad = CardSize();
            CBoxAdjustData box = new CBoxAdjustData(position);
            if (!box.LoadAdjustFile(strFileName))
            {
                return false;
            }
            return ShowBoxData(new List<CBoxAdjustData> { box });
        }

        private bool ShowBoxData(List<CBoxAdjustData> listBox)
        {
            // An empty list leaves the current boxes and table unchanged.
            if (listBox.Count == 0)
            {
                return false;
            }
            m_listBoxData = listBox;
            DataTable dt = new DataTable();
            foreach (string strColumn in m_strColumns)
            {
                dt.Columns.Add(strColumn, typeof(int));
            }
            // The first box is converted to 8-bit integers, and each run of nine values becomes
            // one row. For example, 18 values make two rows.
            int[] values = listBox[0].StandardToparticular(8);
            for (int i = 0; i < values.Length; i += 9)
            {
                DataRow row = dt.NewRow();
                for (int j = 0; j < 9; j++)
                {
                    row[j] = values[i + j];
                }
                dt.Rows.Add(row);
            }
            AdjustTable = dt;
            return true;
        }

        /// <summary>
        /// 选中的单元改为nValue
        /// </summary>
        public void ChangeCellValue(int nValue)
        {
            // With nothing imported there is nothing to edit, so the selection is ignored.
            if (m_listBoxData.Count == 0)
            {
                return;
            }
            foreach (Point pt in m_listSelect)
            {
                // The flat index is row × 9 + column, so row 2, column 4 gives 22. The box is
                // changed first, then the same cell in the table.
                m_listBoxData[0].particularToStandard(pt.Y * 9 + pt.X, nValue, 8);
                AdjustTable.Rows[pt.Y][pt.X] = nValue;
            }
        }

        /// <summary>
        /// 整屏校正时每个箱体只发到它所在的主控
        /// </summary>
        private bool SendAdjust(CGaldefenSystem galdefen, MainInfomationModel main, List<CBoxAdjustData> listBox, SelectGigabitData select, bool isSave)
        {
            foreach (CBoxAdjustData box in listBox)
            {
                CMicroPosition position = box.m_cMicroPostion;
                // Data is packed as 8-bit values for every box before the routing checks run.
                byte[] data = box.GetDataForSend(m_cAdvancedData, 8);
                if (position.m_nMicroIndex >= 0)
                {
                    // A box from the layout is sent only to its own device, port and card. When
                    // the device handled by this callback or the selection doesn't match, the box
                    // is skipped rather than treated as a failure.
                    if (position.m_nDeviceIndex == main.DeviceIndex && (select.m_isAllGigabit || (position.m_nMainPort == select.m_nMainPort && select.m_listGigabitIndex.Contains(position.m_nMicroIndex)))
                        && !m_cMethod.SendAdjustToScan(galdefen, m_cAdvancedData, data, position.m_nMainPort, position.m_nMicroIndex, isSave))
                    {
                        // The first failed send returns false, so later boxes and cards are not
                        // sent.
                        return false;
                    }
                }
                else if (select.m_isAllGigabit)
                {
                    // A card-sized box with all cards selected is sent once, using the port and
                    // card pair 0xFF/0x1FF instead of a loop.
                    if (!m_cMethod.SendAdjustToScan(galdefen, m_cAdvancedData, data, 0xFF, 0x1FF, isSave))
                    {
                        return false;
                    }
                }
                else
                {
                    // Otherwise the same data goes to each selected card on the selected port,
                    // stopping at the first failure.
                    foreach (int nIndex in select.m_listGigabitIndex)
                    {
                        if (!m_cMethod.SendAdjustToScan(galdefen, m_cAdvancedData, data, select.m_nMainPort, nIndex, isSave))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void SendCorrect(bool isSave)
        {
            // With nothing imported, the method returns before the device selection is shown.
            if (m_listBoxData.Count == 0)
            {
                return;
            }
            SelectGigabitData select = GigabitAdvancedViewModel.SelectGigabit(m_vmMain);
            if (select == null)
            {
                return;
            }
            // The reference is copied to a local. A later import that replaces m_listBoxData does
            // not change what this run sends.
            List<CBoxAdjustData> listBox = m_listBoxData;
            GigabitAdvancedViewModel.StartDeviceWork(m_vmMain, select, (galdefen, main) => SendAdjust(galdefen, main, listBox, select, isSave), isSave);
        }
        #endregion

        #region 命令
        public ICommand ReadGigabitCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Each use creates a new selection view model, and its SelectGigabitData is
                    // what ReadCorrectFromCard later reads.
                    m_vmSelectRead = new SelectGigabitViewModel(true, GigabitAdvancedViewModel.GetMainPortList(m_vmMain));
                    Messenger.Default.Send<object>(m_vmSelectRead, "ReadGigabit");
                });
            }
        }

        public ICommand ModifyAdjustValueCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // The command needs both imported data and at least one selected cell.
                    if (m_listBoxData.Count == 0 || m_listSelect.Count == 0)
                    {
                        return;
                    }
                    // The dialog starts from the first selected cell's value, with an upper limit
                    // of 255 to match the 8-bit coefficients. The result is applied to every
                    // selected cell.
                    ModifyAdjustAreaViewModel vm = new ModifyAdjustAreaViewModel(Convert.ToInt32(AdjustTable.Rows[m_listSelect[0].Y][m_listSelect[0].X]), 255);
                    Messenger.Default.Send<object>(vm, "ModifyAdjustValue");
                    // Result is read right after Send returns, so it holds whatever the
                    // "ModifyAdjustValue" handler left in it.
                    if (vm.Result)
                    {
                        ChangeCellValue(vm.ColorValue);
                    }
                });
            }
        }

        public ICommand SendCorrectCmd
        {
            get { return new DelegateCommand<object>((param) => { SendCorrect(false); }); }
        }

        public ICommand SaveCorrectCmd
        {
            get { return new DelegateCommand<object>((param) => { SendCorrect(true); }); }
        }

        /// <summary>
        /// 发送校正使能（精度、方式），并存入卡内保存的寄存器映像
        /// </summary>
        public ICommand CorrectionEnCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // The register image is built from the current settings before the device work
                    // starts, and null is passed as the card selection.
                    byte[] byRegImage = new GigabitMethodProtocol().GenRegDataForSend(m_vmMain, true, m_cSettingData);
                    GigabitAdvancedViewModel.StartDeviceWork(m_vmMain, null, (galdefen, main) => m_cMethod.SendAdjustEn(galdefen, m_cAdvancedData, byRegImage), true);
                });
            }
        }
        #endregion
    }
}

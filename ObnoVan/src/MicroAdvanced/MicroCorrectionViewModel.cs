/*
 * Splits correction coefficients out per light board, shows them in a 9-column grid for editing,
 * and sends them to the hardware. The constructor creates one CBoxAdjustData per board position.
 * ImportFile or ImportBoxFile fills their coefficient arrays, and FillTable then rebuilds the grid
 * together with m_listRow, which maps each grid row back to its board and its first coefficient.
 * SetSelectIndex uses m_listRow to write each edit into both the board data and the grid.
 * SendCorrectionCmd runs SendCorrection on a background worker, which groups boards by main device
 * index and sends each group over that device's serial port.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using ObnoVan.Commands;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.MicroAdvanced
{
    /// <summary>
    /// 灯板校正: 导入整屏/箱体校正文件, 按灯板分出校正系数并在表格中修改, 发送到各灯板
    /// </summary>
    public class MicroCorrectionViewModel : ViewModelBase
    {
        #region 字段
        private CMicroAdvancedData m_cMicroAdvancedData;
        private MainViewModel m_vmMain;

        /// <summary>
        /// 每个灯板的校正数据, 顺序同灯板位置
        /// </summary>
        private List<CBoxAdjustData> m_listBoxAdjust;

        /// <summary>
        /// 表格每行对应的灯板校正数据与其系数起始序号(每点9个系数)
        /// </summary>
        private List<KeyValuePair<CBoxAdjustData, int>> m_listRow = new List<KeyValuePair<CBoxAdjustData, int>>();

        /// <summary>
        /// FillTable replaces this table rather than clearing it, so the view only sees new data
        /// through the CorrectionTable change notification.
        /// </summary>
        private DataTable m_dtCorrection = new DataTable();
        #endregion

        /// <summary>
        /// 校正系数表格: 每个灯板的每个点一行, 9列系数(按校正精度的整数值)
        /// </summary>
        public DataView CorrectionTable
        {
            get { return m_dtCorrection.DefaultView; }
        }

        /// <summary>
        /// 校正精度位数
        /// </summary>
        private int AdjustBit
        {
            // A precision flag of 1 gives 16-bit values (max 65535), and any other value gives
            // 8-bit values (max 255). The same width is used for display, for the edit limit and
            // for sending.
            get { return m_cMicroAdvancedData.m_nCorectionPrecise == 1 ? 16 : 8; }
        }

        public MicroCorrectionViewModel(CMicroAdvancedData data, MainViewModel main, List<CMicroPosition> listMicroPosition)
        {
            m_cMicroAdvancedData = data;
            m_vmMain = main;
            // The order follows listMicroPosition and is never changed afterwards; every later
            // step iterates this list.
            m_listBoxAdjust = listMicroPosition.Select(p => new CBoxAdjustData(p)).ToList();
        }

        #region 命令
        /// <summary>
        /// 发送校正数据到各灯板(参数"True": 保存到Flash)并使能校正
        /// </summary>
        public ICommand SendCorrectionCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // param is turned into text and parsed, so "True" or "False" in any case is
                    // accepted; other text makes Convert.ToBoolean throw FormatException.
                    SendCorrection(Convert.ToBoolean(param.ToString()));
                });
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 导入整屏校正文件(.txt/.vu3), 按灯板位置分出各灯板的系数
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            CAdjustFileData cAdjustFile = new CAdjustFileData();
            // If the load fails, no board is touched and the grid keeps its old content.
            if (!cAdjustFile.LoadAdjustFile(strFileName))
            {
                return false;
            }
            foreach (CBoxAdjustData box in m_listBoxAdjust)
            {
                // isValid is not set here, so a board appears in the grid and is sent only if its
                // isValid is already true.
                box.m_dbAdjustDataArray = cAdjustFile.GetBoxStandardAdjustData(box);
            }
            FillTable();
            return true;
        }

        /// <summary>
        /// 导入箱体校正文件(.txt/.vu3/.yadj), 用于每个灯板
        /// </summary>
        public bool ImportBoxFile(string strFileName)
        {
            foreach (CBoxAdjustData box in m_listBoxAdjust)
            {
                // The same file is loaded into every board. The loop stops at the first failure,
                // earlier boards keep the new data, and the grid is not refreshed.
                if (!box.LoadAdjustFile(strFileName))
                {
                    return false;
                }
                box.isValid = true;
            }
            FillTable();
            return true;
        }

        /// <summary>
        /// 选中表格区域(列,行)后修改其校正值
        /// </summary>
        public void SetSelectIndex(List<Point> listSelect)
        {
            // Drops points outside the 9 columns or past the last row, such as (9,0) or (0,-1), so
            // the indexing below stays in range.
            listSelect = listSelect.Where(pt => pt.X >= 0 && pt.X < 9 && pt.Y >= 0 && pt.Y < m_listRow.Count).ToList();
            if (listSelect.Count == 0)
            {
                return;
            }
            // The first selected cell's value seeds the dialog, and the upper limit is 2^AdjustBit
            // - 1, e.g. 255 for 8-bit precision.
            ModifyAdjustAreaViewModel vmModify = new ModifyAdjustAreaViewModel((int)m_dtCorrection.Rows[listSelect[0].Y][listSelect[0].X],
                (int)Math.Pow(2, AdjustBit) - 1);
            Messenger.Default.Send<object>(vmModify, "ModifyAdjustValue");
            // Result is read as soon as Send returns, so the receiver of "ModifyAdjustValue" must
            // finish the edit before returning.
            if (!vmModify.Result)
            {
                return;
            }
            foreach (Point pt in listSelect)
            {
                // The row's start index plus the column gives the coefficient index. A row
                // starting at 18, column 4, updates coefficient 22, converted back from the
                // integer at AdjustBit precision.
                m_listRow[pt.Y].Key.particularToStandard(m_listRow[pt.Y].Value + pt.X, vmModify.ColorValue, AdjustBit);
                m_dtCorrection.Rows[pt.Y][pt.X] = vmModify.ColorValue;
            }
        }

        private void FillTable()
        {
            // A new table is built each time, so its columns and rows always match the current
            // precision.
            m_dtCorrection = new DataTable();
            for (int i = 0; i < 9; i++)
            {
                m_dtCorrection.Columns.Add(i.ToString(), typeof(int));
            }
            m_listRow.Clear();
            foreach (CBoxAdjustData box in m_listBoxAdjust.Where(b => b.isValid && b.m_dbAdjustDataArray != null))
            {
                // Values left over that do not fill a whole row are not shown: 20 values give rows
                // starting at 0 and 9, and the last 2 are dropped.
                int[] nValues = box.StandardToparticular(AdjustBit);
                for (int i = 0; i + 9 <= nValues.Length; i += 9)
                {
                    m_dtCorrection.Rows.Add(nValues.Skip(i).Take(9).Cast<object>().ToArray());
                    // Added in step with Rows.Add, so grid row N is entry N here.
                    m_listRow.Add(new KeyValuePair<CBoxAdjustData, int>(box, i));
                }
            }
            OnPropertyChanged("CorrectionTable");
        }

        /// <summary>
        /// 在后台把各灯板的校正数据发送到其所在的主控/分配器/灯板, 然后使能校正
        /// </summary>
        private void SendCorrection(bool isSave)
        {
            BackgroundWorker bwSend = new BackgroundWorker();
            bwSend.DoWork += (sender, e) =>
            {
                bool bResult = false;
                try
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    // Loops over a copy made with ToArray, so changes to ListMainInfo during the
                    // send do not disturb the enumeration.
                    foreach (MainInfomationModel main in m_vmMain.ListMainInfo.ToArray())
                    {
                        List<CBoxAdjustData> listBox = m_listBoxAdjust.Where(b => b.isValid && b.m_dbAdjustDataArray != null
                            && b.m_cMicroPostion.m_nDeviceIndex == main.DeviceIndex).ToList();
                        // Devices with no matching board, no serial port name or an abnormal
                        // connection are skipped without touching bResult. If every device is
                        // skipped, the result stays false.
                        if (listBox.Count == 0 || !main.SerialPortName.StringIsSerialName() || !main.ConnectedNormal)
                        {
                            continue;
                        }
                        CGaldefenSystem galdefen = new CGaldefenSystem();
                        if (!galdefen.OpenSerial(main.SerialPortName, main.MainType))
                        {
                            bResult = false;
                            // A port that fails to open ends the whole send with failure, and the
                            // remaining devices are not tried.
                            break;
                        }
                        bResult = true;
                        foreach (CBoxAdjustData box in listBox)
                        {
                            byte[] byAdjust = box.GetDataForSend(m_cMicroAdvancedData, AdjustBit);
                            CMicroPosition pos = box.m_cMicroPostion;
                            // A null data block from GetDataForSend counts as a failure and stops
                            // sending to this device.
                            bResult = byAdjust != null && method.SendAdjustToScan(galdefen, main.DistributorType, m_cMicroAdvancedData, byAdjust,
                                pos.m_nMainPort, pos.m_nDisIndex, pos.m_nDisPort, pos.m_nMicroIndex, isSave);
                            if (!bResult)
                            {
                                break;
                            }
                        }
                        // Correction is enabled only after every board on this device was sent.
                        // The port is closed whether or not this succeeds.
                        bResult = bResult && method.SendAdjustEn(galdefen, main.DistributorType, m_cMicroAdvancedData);
                        galdefen.CloseSerial();
                        if (!bResult)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("SendCorrection-->Exception:" + ex.Message);
                    bResult = false;
                }
                e.Result = bResult;
            };
            // Three localized texts for the progress box: in progress, success and failure.
            string[] strTips = isSave ? new string[] { "SavingData", "SaveSuccess", "SaveFail" } : new string[] { "SendingData", "SendSuccess", "SendFail" };
            // Built with the worker before the worker starts, and shown through "SendProgress"
            // afterwards.
            CircularWaitingBoxViewModel vmCircularWaitingBox = new CircularWaitingBoxViewModel(bwSend,
                strTips.Select(s => MainViewModel.GetTextValue(s)).ToList(), false);
            bwSend.RunWorkerAsync();
            Messenger.Default.Send<object>(vmCircularWaitingBox, "SendProgress");
        }
        #endregion
    }
}

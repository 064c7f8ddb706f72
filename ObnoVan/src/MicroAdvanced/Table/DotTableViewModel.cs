/*
 * Shows a table of 16-bit values built from byte pairs. The bytes come from the shared data
 * object, from an imported text file, or from the data object's default generator. Each pair is
 * read low byte first into one row, and ListDotTableModel is replaced by a new collection.
 * Importing only changes the displayed rows; nothing in this class writes back into
 * CMicroAdvancedData.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SoldeTia.MicroAdvanced;
using SoldeTia.MicroAdvanced.Table;
using ObnoVan;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced.Table
{
    /// <summary>
    /// 补点表
    /// </summary>
    public class DotTableViewModel : ViewModelBase
    {
        ObservableCollection<CDotTableModel> m_listDotTableModel;
        public ObservableCollection<CDotTableModel> ListDotTableModel
        {
            get { return m_listDotTableModel; }
            set
            {
                m_listDotTableModel = value;
                OnPropertyChanged("ListDotTableModel");
            }
        }

        CMicroAdvancedData m_cMicroAdvancedData;

        /// <summary>
        /// 补点表
        /// </summary>
        public DotTableViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvancedData = data;
            InitParameter();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParameter()
        {
            List<CDotTableModel> listDotTable = new List<CDotTableModel>();
            // Steps two bytes at a time, so 2n bytes give n rows numbered 0 to n-1. The byte count
            // is expected to be even.
            for (int i = 0; i < m_cMicroAdvancedData.m_byScanDotData.Length; i += 2)
            {
                CDotTableModel model = new CDotTableModel();
                model.NO = i / 2;
                // Low byte first: 0x34 followed by 0x12 gives 0x1234, which is 4660.
                int iData = m_cMicroAdvancedData.m_byScanDotData[i] + m_cMicroAdvancedData.m_byScanDotData[i + 1] * 256;
                model.DotValue = iData;
                listDotTable.Add(model);
            }

            ListDotTableModel = new ObservableCollection<CDotTableModel>(listDotTable);
        }

        /// <summary>
        /// Nothing is caught here. A missing file, or a value that is not an integer from 0 to
        /// 65535, propagates to the caller and leaves the table unchanged.
        /// </summary>
        public void ImportFile(string strFileName)
        {
            string[] array = Read(strFileName);

            byte[] byArray = ChangeToInt(array);

            List<CDotTableModel> listDotTable = new List<CDotTableModel>();
            for (int i = 0; i < byArray.Length; i += 2)
            {
                CDotTableModel model = new CDotTableModel();
                model.NO = i / 2;
                int iData = byArray[i] + byArray[i + 1] * 256;
                model.DotValue = iData;
                listDotTable.Add(model);
            }

            ListDotTableModel = new ObservableCollection<CDotTableModel>(listDotTable);
        }

        public string[] Read(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            try
            {
                string str = sr.ReadToEnd();
                // Splits on commas, carriage returns and line feeds and drops empty pieces, so
                // "1,2\r\n3" gives three strings.
                return str.Split(",\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            }
            finally
            {
                // Closing the reader also closes the underlying FileStream, even after a failed
                // read.
                sr.Close();
            }
        }

        private byte[] ChangeToInt(string[] str)
        {
            // The result always holds m_TotalDot two-byte entries, pre-filled with 0xFF. Entries
            // missing from the file therefore read back as 65535.
            byte[] byReturn = new byte[m_cMicroAdvancedData.m_TotalDot * 2];
            for (int i = 0; i < byReturn.Length; i++)
            {
                byReturn[i] = 0xff;
            }

            // Values beyond m_TotalDot entries are ignored. Each value is stored low byte first,
            // matching how rows are decoded.
            for (int i = 0; i < str.Length && i * 2 + 1 < byReturn.Length; i++)
            {
                byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(str[i]));
                byReturn[i * 2] = bytes[0];
                byReturn[i * 2 + 1] = bytes[1];
            }
            return byReturn;
        }

        #region Command

        /// <summary>
        /// 恢复默认配置
        /// </summary>
        public System.Windows.Input.ICommand DefaultDotCmd
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Failures are only written to the console, and the current rows stay as
                        // they were.
                        try
                        {
                            // 生成补点表数据
                            byte[] byArray = m_cMicroAdvancedData.GetDefaultScanDot();
                            // 赋值给表格
                            List<CDotTableModel> listDotTable = new List<CDotTableModel>();
                            for (int i = 0; i < byArray.Length; i += 2)
                            {
                                CDotTableModel model = new CDotTableModel();
                                model.NO = i / 2;
                                int iData = byArray[i] + byArray[i + 1] * 256;
                                model.DotValue = iData;
                                listDotTable.Add(model);
                            }
                            ListDotTableModel = new ObservableCollection<CDotTableModel>(listDotTable);

                        }
                        catch
                        {
                            Console.WriteLine("DefaultDotCmd-->Exception!");
                        }
                    });
            }
        }

        #endregion
    }
}

/*
 * Shows a gray table read from the shared CMicroAdvancedData and keeps two other table view models
 * in step when the table is replaced. The constructor receives the base-register and PWM view
 * models, so ImportFile can refresh them after the data object changes. RecalculateCmd regenerates
 * the tables in the data object and rebuilds only this view's rows. BaseWeight is computed once at
 * construction and is not updated by import or recalculation.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Forms;
using SoldeTia.Gamma;
using SoldeTia.MicroAdvanced;
using SoldeTia.MicroAdvanced.Table;
using ObnoVan;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced.Table
{
    /// <summary>
    /// 灰度表绑定
    /// </summary>
    public class GrayTableViewModel : ViewModelBase
    {

        int m_nBaseWeight;
        public int BaseWeight
        {
            get { return m_nBaseWeight; }
            set
            {
                m_nBaseWeight = value;
                OnPropertyChanged("BaseWeight");
            }
        }

        ObservableCollection<CGrayTableModel> m_listGrayTableModel;
        /// <summary>
        /// 灰度表
        /// </summary>
        public ObservableCollection<CGrayTableModel> ListGrayTableModel
        {
            get { return m_listGrayTableModel; }
            set
            {
                m_listGrayTableModel = value;
                OnPropertyChanged("ListGrayTableModel");
            }
        }

        CMicroAdvancedData m_cMicroAdvancedData;

        /// <summary>
        /// Kept only so ImportFile can rebuild these views after the shared data changes.
        /// </summary>
        BaseRegViewModel m_vmBaseReg;
        PwmTableViewModel m_vmPwmTable;

        /// <summary>
        /// 灰度表初始化
        /// </summary>
        public GrayTableViewModel(CMicroAdvancedData data, BaseRegViewModel baseReg, PwmTableViewModel pwm)
        {
            m_cMicroAdvancedData = data;
            m_vmBaseReg = baseReg;
            m_vmPwmTable = pwm;
            InitParameter();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParameter()
        {
            // Base-2 logarithm rounded to the nearest integer, so a gray level of 65536 gives 16.
            int iGrayLevel = Convert.ToInt32(Math.Log(m_cMicroAdvancedData.m_nGrayLevel, 2));
            // 固定权重
            BaseWeight = Convert.ToInt32(Math.Pow(2, (iGrayLevel - m_cMicroAdvancedData.m_nLowAsh - 5)));

            // 赋值给表格
            ObservableCollection<CGrayTableModel> listGrayTable = new ObservableCollection<CGrayTableModel>();
            // One row per table entry, numbered from 0.
            for (int i = 0; i < m_cMicroAdvancedData.m_byGrayTable.Length; i++)
            {
                CGrayTableModel dataModel = new CGrayTableModel();
                dataModel.NO = i;
                dataModel.GrayValue = m_cMicroAdvancedData.m_byGrayTable[i];
                listGrayTable.Add(dataModel);
            }
            ListGrayTableModel = listGrayTable;
        }

        /// <summary>
        /// 更新表格
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            // The order matters. The data object loads the file and recomputes coefficients first,
            // so the base-register rows are rebuilt from the data after both calls. The PWM view
            // is refreshed last. Exceptions are not caught here; otherwise the method returns
            // true.
            m_cMicroAdvancedData.LoadManualGrayTable(strFileName);
            m_cMicroAdvancedData.CalConfigCoefficient();
            m_vmBaseReg.InitParameter();

            ObservableCollection<CGrayTableModel> listGrayTable = new ObservableCollection<CGrayTableModel>();
            for (int i = 0; i < m_cMicroAdvancedData.m_byGrayTable.Length; i++)
            {
                CGrayTableModel dataModel = new CGrayTableModel();
                dataModel.NO = i;
                dataModel.GrayValue = m_cMicroAdvancedData.m_byGrayTable[i];
                listGrayTable.Add(dataModel);
            }
            ListGrayTableModel = listGrayTable;

            m_vmPwmTable.InitParameter();

            return true;
        }

        #region Command

        /// <summary>
        /// 重新计算命令
        /// </summary>
        public System.Windows.Input.ICommand RecalculateCmd
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        try
                        {
                            // 赋值给表格
                            m_cMicroAdvancedData.GenTables();
                            // GenTables runs before the rows are read. Only this view is rebuilt;
                            // the base-register and PWM views are not refreshed by this command.
                            ObservableCollection<CGrayTableModel> listGrayTable = new ObservableCollection<CGrayTableModel>();
                            for (int i = 0; i < m_cMicroAdvancedData.m_byGrayTable.Length; i++)
                            {
                                CGrayTableModel dataModel = new CGrayTableModel();
                                dataModel.NO = i;
                                dataModel.GrayValue = m_cMicroAdvancedData.m_byGrayTable[i];
                                listGrayTable.Add(dataModel);
                            }
                            ListGrayTableModel = listGrayTable;
                        }
                        catch
                        {
                            // On failure the error is only written to the console, and the
                            // previous rows stay bound.
                            Console.WriteLine("RecalculateCmd-->Exception!");
                        }
                    });
            }
        }

        #endregion
    }
}

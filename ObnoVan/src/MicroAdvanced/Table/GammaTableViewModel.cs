/*
 * Builds the 256-entry gamma table for the gamma editor, either computed from the settings in
 * CGammaTableModel or decoded from the gamma bytes in CMicroAdvancedData. InitParameter copies the
 * stored settings and table into the model. CalculateGamma computes a new curve from the model's
 * current settings and applies Liner when linear start is on. The constructor runs CalculateGamma
 * on a new model's defaults and then InitParameter, whose list replaces the computed one.
 * m_bInitEnd blocks GrayChangedCmd while InitParameter is assigning values.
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
    /// Gamma表格绑定
    /// </summary>
    public class GammaTableViewModel : ViewModelBase
    {

        CGammaTableModel m_cGammaTableModel;
        /// <summary>
        /// Gamma设置参数
        /// </summary>
        public CGammaTableModel GammaTableModel
        {
            get { return m_cGammaTableModel; }
            set
            {
                m_cGammaTableModel = value;
                OnPropertyChanged("GammaTableModel");
            }
        }

        CMicroAdvancedData m_cMicroAdvancedData;

        /// <summary>
        /// False while InitParameter sets model values, so gray-level change commands fired in the
        /// meantime are ignored.
        /// </summary>
        bool m_bInitEnd;
        /// <summary>
        /// 初始化gamma表绑定
        /// </summary>
        public GammaTableViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvancedData = data;
            GammaTableModel = new CGammaTableModel();

            // 计算Gamma
            CalculateGamma();

            // Its ListGammaData replaces the list that CalculateGamma just built.
            InitParameter();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParameter()
        {
            m_bInitEnd = false;
            // The stored gray level is a count, but the model keeps its base-2 exponent: 4096
            // gives 12. Convert.ToInt32 rounds to the nearest integer.
            GammaTableModel.GrayLevel = Convert.ToInt32(Math.Log((double)m_cMicroAdvancedData.m_nGrayLevel, 2));
            GammaTableModel.GammaValue = m_cMicroAdvancedData.m_nGammaValue;
            GammaTableModel.GammaLevel = m_cMicroAdvancedData.m_nGammaLevel;
            GammaTableModel.StartValue = m_cMicroAdvancedData.m_nGammaStart;
            GammaTableModel.EndValue = m_cMicroAdvancedData.m_nGammaEnd;
            if (m_cMicroAdvancedData.m_nGammaLiner == 1)
                GammaTableModel.IsLine = true;
            else
                GammaTableModel.IsLine = false;

            // 赋值给表格
            ObservableCollection<CGammaData> listGammaTable = new ObservableCollection<CGammaData>();
            for (int i = 0; i < m_cMicroAdvancedData.m_byGamaTable.Length; i += 2)
            {
                CGammaData dataModel = new CGammaData();
                // Two bytes per entry, low byte first: 0x10, 0x02 gives 528. The same value goes
                // to all three colors, and the number of entries is half the byte length.
                int iData = m_cMicroAdvancedData.m_byGamaTable[i] + m_cMicroAdvancedData.m_byGamaTable[i + 1] * 256;
                dataModel.NO = i / 2;
                dataModel.RED = iData;
                dataModel.GREEN = iData;
                dataModel.BLUE = iData;
                listGammaTable.Add(dataModel);
            }
            GammaTableModel.ListGammaData = listGammaTable;
            m_bInitEnd = true;
        }

        /// <summary>
        /// 计算Gamma
        /// </summary>
        public void CalculateGamma()
        {
            double[] d = new double[256];
            // 计算灰度等级Gamma值
            double power = 1;
            // GammaLevel 2 scales the curve to a quarter and 1 to three quarters; 0 or any other
            // value keeps full scale.
            switch (m_cGammaTableModel.GammaLevel)
            {
                case 2:
                    power = 0.25;
                    break;
                case 1:
                    power = 0.75;
                    break;
                case 0:
                    power = 1;
                    break;
                default:
                    break;
            }
            for (int num = 0; num < 256; num++)
            {
                // Example: EndValue 255, GammaValue 22 (exponent 2.2), scale 1 and num 128 give
                // about 55.98.
                double value = m_cGammaTableModel.EndValue * Math.Pow((double)num / 255.0, (double)m_cGammaTableModel.GammaValue / 10.0) * power;
                int value_10 = (int)value;
                // A fractional value is rounded up, so 55.98 becomes 56. Entries 1 and 255 are
                // truncated instead, so 255 × 0.75 = 191.25 stays 191.
                if (value % 1 != 0 && num != 255 && num != 1)
                {
                    value_10 += 1;
                }
                d[num] = value_10;
            }

            if (m_cGammaTableModel.IsLine)
            {
                // Liner changes the array in place and returns it.
                d = Liner(d);
            }

            ObservableCollection<CGammaData> listResult = new ObservableCollection<CGammaData>();
            for (int z = 0; z < 256; z++)
            {
                CGammaData dataModel = new CGammaData();
                dataModel.NO = z;
                dataModel.RED = (int)d[z];
                dataModel.GREEN = (int)d[z];
                dataModel.BLUE = (int)d[z];
                listResult.Add(dataModel);
            }

            m_cGammaTableModel.ListGammaData = listResult;
        }

        /// <summary>
        /// 线性化处理
        /// </summary>
        private double[] Liner(double[] data)
        {
            // 起始值处理
            data[1] = GammaTableModel.StartValue;
            // Entry 1 is set to StartValue first. From entry 2 on, each value not above the one
            // before it is raised to that value plus 1, and the first natural rise after entry 10
            // stops the pass. With StartValue 5 and entries 2 and 3 both 1, they become 6 and 7.
            for (int i = 2; i < data.Length; i++)
            {
                if (data[i - 1] >= data[i])
                {
                    data[i] = data[i - 1] + 1;
                }
                else if (i > 10)
                {
                    break;
                }
            }
            return data;
        }

        /// <summary>
        /// 更新表格
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            try
            {
                // A failed load or any exception returns false without refreshing the model.
                if (!m_cMicroAdvancedData.LoadGammaFile(strFileName))
                    return false;
                InitParameter();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Called when the gray level changes. The limit is 2^GrayLevel - 1, so 12 gives 4095. A
        /// StartValue above the limit resets to 0, and EndValue and GammaMaxValue become the limit.
        /// Always returns true.
        /// </summary>
        private bool GraySelectChanged()
        {
            // 计算灰度最大值
            int iGrayMax = (int)(Math.Pow(2, GammaTableModel.GrayLevel)) - 1;

            // 起始值
            if (GammaTableModel.StartValue > iGrayMax)
                GammaTableModel.StartValue = 0;
            // 结束值
            GammaTableModel.EndValue = iGrayMax;
            // 结束值最大
            GammaTableModel.GammaMaxValue = iGrayMax;

            return true;
        }

        #region Command
        
        /// <summary>
        /// 刷新Gamma表
        /// </summary>
        public System.Windows.Input.ICommand UpdateGammaCmd
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Recomputes from whatever settings the model holds now.
                        CalculateGamma();
                    });
            }
        }

        /// <summary>
        /// 灰度等级更改
        /// </summary>
        public System.Windows.Input.ICommand GrayChangedCmd
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Skipped during InitParameter so that loading stored values does not
                        // reset StartValue or EndValue.
                        if (m_bInitEnd)
                        {
                            GraySelectChanged();
                        }
                    });
            }
        }

        #endregion

    }
}

/*
 * Edits the gamma settings of a gigabit card. The constructor copies the gray level, gamma value,
 * gamma level, start value, linear flag and stored curve from a CGigabitSettingData into a
 * CGammaTableModel, then recalculates through CMethodGigabitAdvanced. The commands recalculate on
 * demand, adjust the value range when the gray level changes, and on OK write the model back into
 * the same settings object and send "On_OK". ImportFile replaces the curve parameters from a
 * settings file but keeps the current gray level and range.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObnoVan.Commands;
using GalaSoft.MvvmLight;
using SoldeTia.MicroAdvanced.Table;
using SoldeTia.Gamma;
using SoldeTia.GigabitAdvanced;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Utilities;


namespace ObnoVan.GigabitAdvanced
{
    public class GammaTableViewModel : ViewModelBase
    {
        #region 变量
        private CGammaTableModel m_cGammaTableModel;
        public CGammaTableModel GammaTableModel
        {
            get
            {
                return m_cGammaTableModel;
            }
            set
            {
                m_cGammaTableModel = value;
                OnPropertyChanged("GammaTableModel");
            }
        }
        private CGigabitSettingData m_cgigabitSettingData;
        private CMethodGigabitAdvanced method;
        /// <summary>
        /// GrayChangedCmd does nothing while this is false, so a gray-level change raised while
        /// InitParameter fills the model leaves StartValue alone.
        /// </summary>
        private bool m_bInitEnd;//确保数据初始化完毕
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public GammaTableViewModel( CGigabitSettingData data)
        {
            m_cgigabitSettingData = data;
            GammaTableModel = new CGammaTableModel();
            method = new CMethodGigabitAdvanced();
            InitParameter();
            method.CalculateGamma(GammaTableModel);
        }
        #endregion

        #region 逻辑操作
        private void InitParameter()
        {
            m_bInitEnd = false;
            GammaTableModel.GrayLevel = m_cgigabitSettingData.GrayLevel;
            GammaTableModel.GammaValue = m_cgigabitSettingData.m_nGammaValue;
            GammaTableModel.GammaLevel = m_cgigabitSettingData.m_nGammaLevel;
            GammaTableModel.StartValue = (int )m_cgigabitSettingData.m_nGammaStart;
            // The range top is 2^(GrayLevel+12) - 1: GrayLevel 0 gives 4095, and GrayLevel 4 gives
            // 65535.
            GammaTableModel.EndValue = (int)Math.Pow(2, GammaTableModel.GrayLevel + 12) - 1;
            GammaTableModel.GammaMaxValue = (int)Math.Pow(2, GammaTableModel.GrayLevel + 12) - 1;

            if (m_cgigabitSettingData.m_nGammaLiner == 1)
            {
                GammaTableModel.IsLine = true;
            }
            else
            {
                GammaTableModel.IsLine = false;
            }

            List<CGammaData> listResult = new List<CGammaData>();
            for (int i = 0; i < m_cgigabitSettingData.m_byGamaTable.Length; i += 2)
            {
                CGammaData data = new CGammaData();

                // The stored table holds little-endian 16-bit pairs; bytes 0x34, 0x12 give 0x1234
                // (4660), and that value fills all three colours.
                int value = m_cgigabitSettingData.m_byGamaTable[i] + m_cgigabitSettingData.m_byGamaTable[i + 1] * 256;

                // NO is the pair index, so bytes 4 and 5 become entry 2.
                data.NO = i / 2;
                data.RED = value;
                data.GREEN = value;
                data.BLUE = value;
                listResult.Add(data);
            }

            GammaTableModel.ListGammaData = new ObservableCollection<CGammaData>(listResult);
            m_bInitEnd = true;
        }


        public bool ImportFile(string strFileName)
        {
            try
            {
                //伽马参数取自配置文件(.ycfg)
                CGigabitSettingData data = CUtilities.LoadFromXml(strFileName, typeof(CGigabitSettingData)) as CGigabitSettingData;
                // A loaded object of another type becomes null through the as-cast, and the import
                // reports failure.
                if (data == null)
                {
                    return false;
                }
                // The gray level, EndValue and GammaMaxValue stay as they are. The settings object
                // itself is untouched until OK runs SaveToSetting.
                GammaTableModel.GammaValue = data.m_nGammaValue;
                GammaTableModel.GammaLevel = data.m_nGammaLevel;
                GammaTableModel.StartValue = data.m_nGammaStart;
                GammaTableModel.IsLine = data.m_nGammaLiner == 1;
                method.CalculateGamma(GammaTableModel);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool GraySelectChanged()
        {
            // Uses the same range formula as InitParameter. A StartValue above the new top drops
            // to 0, so lowering GrayLevel from 4 to 0 turns a start of 5000 into 0.
            int value = (int)Math.Pow(2, GammaTableModel.GrayLevel + 12) - 1;
            if (GammaTableModel.StartValue > value)
            {
                GammaTableModel.StartValue = 0;
            }
            GammaTableModel.EndValue = value;
            GammaTableModel.GammaMaxValue = value;
            return true;
        }

        /// <summary>
        /// 把伽马设置与曲线写回千兆网卡设置
        /// </summary>
        private void SaveToSetting()
        {
            // Recalculated before copying, so the saved bytes match the current parameters even if
            // UpdateGammaCmd never ran.
            method.CalculateGamma(GammaTableModel);
            m_cgigabitSettingData.GrayLevel = GammaTableModel.GrayLevel;
            m_cgigabitSettingData.m_nGammaValue = GammaTableModel.GammaValue;
            m_cgigabitSettingData.m_nGammaLevel = GammaTableModel.GammaLevel;
            m_cgigabitSettingData.m_nGammaStart = GammaTableModel.StartValue;
            m_cgigabitSettingData.m_nGammaLiner = GammaTableModel.IsLine ? 1 : 0;
            // Only the RED channel is saved, low byte first; a value of 70000 keeps only its low
            // 16 bits and is stored as 4464.
            for (int i = 0; i < GammaTableModel.ListGammaData.Count; i++)
            {
                m_cgigabitSettingData.m_byGamaTable[i * 2] = (byte)GammaTableModel.ListGammaData[i].RED;
                m_cgigabitSettingData.m_byGamaTable[i * 2 + 1] = (byte)(GammaTableModel.ListGammaData[i].RED >> 8);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Each read of these command properties creates a new command object.
        /// </summary>
        public System.Windows.Input.ICommand UpdateGammaCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    method.CalculateGamma(GammaTableModel);
                });
            }
        }
        public System.Windows.Input.ICommand GrayChangedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (m_bInitEnd)
                    {
                        GraySelectChanged();
                    }
                });
            }
        }
        public System.Windows.Input.ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    SaveToSetting();
                    // Sent only after SaveToSetting finishes, so any "On_OK" handler reads the
                    // updated settings.
                    Messenger.Default.Send<object>(null, "On_OK");
                });
            }
        }
        #endregion
    }
}

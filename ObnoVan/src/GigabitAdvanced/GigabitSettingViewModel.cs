/*
 * Edits the receiving-card settings object and sends it to cards or saves it. After a change,
 * RefreshDisplayEffect recomputes derived timing values and MaxChangeMonment updates the bound
 * upper limit. ImportFile and SaveFile round-trip settings as XML, and both also keep the file's
 * bytes and name on the settings. Sending first asks for a card selection, then runs
 * SendDataToScan for each main controller through StartDeviceWork.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.GigabitAdvanced;
using ObnoVan.Commands;
using ObnoVan.Utilities;

namespace ObnoVan.GigabitAdvanced
{
    /// <summary>
    /// 千兆网卡参数设置：发送/保存参数、刷新率与时序计算、配置文件(.ycfg)、参数向导、伽马
    /// </summary>
    public class GigabitSettingViewModel : ViewModelBase
    {
        #region 成员变量
        private CGigabitSettingData m_cGigabitSettingData;
        private MainViewModel m_vmMain;
        private CMethodGigabitAdvanced m_cMethod;
        private int m_nMaxChangeScanMoment;
        #endregion

        #region 属性
        public CGigabitSettingData GigabitSettingData
        {
            get { return m_cGigabitSettingData; }
        }

        /// <summary>
        /// 转换时刻的上限（随换行周期变化）
        /// </summary>
        public int MaxChangeScanMoment
        {
            get { return m_nMaxChangeScanMoment; }
            set
            {
                m_nMaxChangeScanMoment = value;
                OnPropertyChanged("MaxChangeScanMoment");
            }
        }
        #endregion

        #region 构造函数
        public GigabitSettingViewModel(CGigabitSettingData data, MainViewModel vmMain)
        {
            m_cGigabitSettingData = data;
            m_vmMain = vmMain;
            m_cMethod = new CMethodGigabitAdvanced();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 参数变化后重新计算换组复用、灰度变换及各时序参数
        /// </summary>
        public void RefreshDisplayEffect()
        {
            // ParameterCalculate runs only when RefreshEffectCalculate returns true. A false
            // result leaves the timing parameters as they were.
            if (m_cMethod.RefreshEffectCalculate(m_cGigabitSettingData))
            {
                m_cMethod.ParameterCalculate(m_cGigabitSettingData);
            }
        }

        public void MaxChangeMonment()
        {
            // The value goes through the property setter so the change notification fires and the
            // bound limit follows.
            MaxChangeScanMoment = m_cMethod.CalculateMaxMonmentTime(m_cGigabitSettingData);
        }

        /// <summary>
        /// 导入配置文件(.ycfg，SaveFile写的XML)
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            CGigabitSettingData data = CUtilities.LoadFromXml(strFileName, typeof(CGigabitSettingData)) as CGigabitSettingData;
            // An unreadable file, or one of another type, returns false and leaves the current
            // settings untouched.
            if (data == null)
            {
                return false;
            }
            // Writable properties are copied onto the existing object instead of replacing it, so
            // every holder of this instance sees the imported values. Read-only properties keep
            // their current values.
            foreach (PropertyInfo property in typeof(CGigabitSettingData).GetProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(m_cGigabitSettingData, property.GetValue(data, null), null);
                }
            }
            m_cGigabitSettingData.m_byFileData = File.ReadAllBytes(strFileName);
            m_cGigabitSettingData.m_strFileName = Path.GetFileName(strFileName);
            return true;
        }

        public bool SaveFile(string strFileName)
        {
            // The field is cleared before serializing and refilled afterwards from the file just
            // written. A failed save returns with it still null.
            m_cGigabitSettingData.m_byFileData = null;
            m_cGigabitSettingData.BulidTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!CUtilities.SaveToXml(strFileName, m_cGigabitSettingData))
            {
                return false;
            }
            m_cGigabitSettingData.m_byFileData = File.ReadAllBytes(strFileName);
            m_cGigabitSettingData.m_strFileName = Path.GetFileName(strFileName);
            return true;
        }

        private void SendData(bool isSave)
        {
            SelectGigabitData select = GigabitAdvancedViewModel.SelectGigabit(m_vmMain);
            if (select == null)
            {
                return;
            }
            // isSave is passed both to SendDataToScan and to StartDeviceWork.
            GigabitAdvancedViewModel.StartDeviceWork(m_vmMain, select, (galdefen, main) => m_cMethod.SendDataToScan(m_vmMain, galdefen, m_cGigabitSettingData, select, isSave), isSave);
        }
        #endregion

        #region 命令
        public ICommand SendCmd
        {
            get { return new DelegateCommand<object>((param) => { SendData(false); }); }
        }

        public ICommand SaveCmd
        {
            get { return new DelegateCommand<object>((param) => { SendData(true); }); }
        }

        public ICommand AptitudeSetCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    Messenger.Default.Send<object>(new GigabitAptitude.AptitudeBaseViewModel(m_vmMain, m_cGigabitSettingData), "AptitudeSet");
                    // Derived values are recomputed right after Send returns, picking up whatever
                    // the wizard changed on the shared settings object.
                    RefreshDisplayEffect();
                });
            }
        }

        public ICommand GammaSetCmd
        {
            get { return new DelegateCommand<object>((param) => { Messenger.Default.Send<object>(new GammaTableViewModel(m_cGigabitSettingData), "GammaSet"); }); }
        }
        #endregion
    }
}

/*
 * Edits the seven dot-order and scan flags of a CGigabitSettingData through a separate
 * DotOrderModel. The constructor copies the current settings into the model so that the UI edits a
 * copy. Enter writes the model back into the settings and then sends "Close". Cancel only sends
 * "Close", so the settings object is left as it was before the dialog opened.
 */
using System.Windows.Input;
using SoldeTia.GigabitAdvanced;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.GigabitAdvanced.GigabitAptitude
{
    public class DotOrderViewModel : ViewModelBase
    {
        #region 成员变量
        private CGigabitSettingData m_cgigabitSettingData;
        private DotOrderModel m_cDotOrderModel;
        #endregion 成员变量

        #region 属性
        public DotOrderModel CDotOrderModel { get => m_cDotOrderModel; set { m_cDotOrderModel = value; OnPropertyChanged("CDotOrderModel"); } }
        #endregion 属性
        #region 构造函数
        public DotOrderViewModel(CGigabitSettingData CGigabitSettingData)
        {
            // The model must exist before the copy below, because the values are assigned through
            // CDotOrderModel.
            m_cDotOrderModel = new DotOrderModel();

            m_cgigabitSettingData = CGigabitSettingData;
            int f8DotOrder = m_cgigabitSettingData.F8DotOrder;
            int b8DotOrder = m_cgigabitSettingData.B8DotOrder;
            int f8b8DotSwap = m_cgigabitSettingData.F8B8DotSwap;
            int f8b8DotLine = m_cgigabitSettingData.F8B8DotLine;
            int f16b16DotLine = m_cgigabitSettingData.F16B16DotLine;
            int scanOrder = m_cgigabitSettingData.ScanOrder;
            int unidirection = m_cgigabitSettingData.Unidirection;
            
            CDotOrderModel.F8DotOrder = f8DotOrder;
            CDotOrderModel.B8DotOrder = b8DotOrder;
            CDotOrderModel.F8B8DotSwap = f8b8DotSwap;
            CDotOrderModel.F8B8DotLine = f8b8DotLine;
            CDotOrderModel.F16B16DotLine = f16b16DotLine;
            CDotOrderModel.ScanOrder = scanOrder;
            CDotOrderModel.Unidirection = unidirection;

        }
        #endregion 构造函数


        #region 命令
        /// <summary>
        /// The values are written back before "Close" is sent, so a listener that reacts to closing
        /// already sees the updated settings.
        /// </summary>
        public ICommand EnterCmd => new DelegateCommand<object>(param =>
        {
            this.GetUIdata();
            Messenger.Default.Send<object>(null, "Close");
        });

        public ICommand CancelCmd => new DelegateCommand<object>(param =>
        {
            Messenger.Default.Send<object>(null, "Close");
        });
        #endregion 命令


        #region 方法

        /// <summary>
        /// Each value is cast to byte, so only its low eight bits reach the settings. These flags
        /// are later packed one bit each by ParameterCalculation.CRouteMode.
        /// </summary>
        private void GetUIdata()
        {
            m_cgigabitSettingData.F8DotOrder = (byte)this.m_cDotOrderModel.F8DotOrder ;
            m_cgigabitSettingData.B8DotOrder = (byte)this.m_cDotOrderModel.B8DotOrder;
            m_cgigabitSettingData.F8B8DotSwap = (byte)this.m_cDotOrderModel.F8B8DotSwap;
            m_cgigabitSettingData.F8B8DotLine = (byte)this.m_cDotOrderModel.F8B8DotLine;
            m_cgigabitSettingData.F16B16DotLine = (byte)this.m_cDotOrderModel.F16B16DotLine;
            m_cgigabitSettingData.ScanOrder = (byte)this.m_cDotOrderModel.ScanOrder;
            m_cgigabitSettingData.Unidirection = (byte)this.m_cDotOrderModel.Unidirection;
        }

        #endregion 方法
    }
}

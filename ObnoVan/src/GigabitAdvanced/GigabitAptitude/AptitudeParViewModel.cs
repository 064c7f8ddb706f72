/*
 * Exposes the shared CGigabitSettingData and a list of scan counts for binding. Its two commands
 * open sub-dialogs through the messenger. Each dialog view model is given this same settings
 * instance, so anything a dialog confirms lands straight in the object this view model shows.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.GigabitAdvanced;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.GigabitAdvanced.GigabitAptitude
{
    public class AptitudeParViewModel : ViewModelBase
    {
        #region 成员变量
        private CGigabitSettingData m_cgigabitSettingData;
        private ObservableCollection<int> m_nScanNumItems;
        #endregion 成员变量
        #region 属性
        
        public ObservableCollection<int> ScanNumItems { get => m_nScanNumItems; set { m_nScanNumItems = value; OnPropertyChanged("ScanNumItems"); } }

        public CGigabitSettingData CGigabitSettingData { get => m_cgigabitSettingData; set { m_cgigabitSettingData = value; OnPropertyChanged("CGigabitSettingData"); } }
        #endregion 属性
        #region 构造函数
        public AptitudeParViewModel(CGigabitSettingData CGigabitSettingData)
        {
            this.CGigabitSettingData = CGigabitSettingData;

            m_nScanNumItems = new ObservableCollection<int>();
            // Scan count choices run from 1 to 32. The list index is one less than the value
            // shown.
            for (int i = 0; i < 32; i++)
            {
                m_nScanNumItems.Add(i + 1);
            }
        }
        #endregion 构造函数

        #region 命令
        public ICommand InterfaceOrderCmd => new DelegateCommand<object>(param =>
        {
            // The new dialog view model is sent as the payload under the "InterfaceOrder" token.
            // The receiver is expected to show it.
            Messenger.Default.Send<object>(new InterfaceOrderViewModel(this.m_cgigabitSettingData), "InterfaceOrder");
        });

        public ICommand DotOrderCmd => new DelegateCommand<object>(param =>
        {
            Messenger.Default.Send<object>(new DotOrderViewModel(this.m_cgigabitSettingData), "DotOrder");
        });
        #endregion 命令
    }
}

/*
 * Backs the base page of the aptitude settings. It keeps the main view model and builds a
 * parameter view model that edits the same CGigabitSettingData instance. The finish command only
 * broadcasts an "AptitudeFinished" message with a null payload, and whoever is listening reacts to
 * it.
 */
using System.Windows.Input;
using ObnoVan.Commands;
using SoldeTia.GigabitAdvanced;
using GalaSoft.MvvmLight.Messaging;


namespace ObnoVan.GigabitAdvanced.GigabitAptitude
{
    public class AptitudeBaseViewModel:ViewModelBase
    {
        #region 成员变量
        private AptitudeParViewModel m_vmAptitudePar;
        private MainViewModel m_vmMain;
        #endregion 成员变量
        #region 属性
        public AptitudeParViewModel AptitudeParViewModel { get => m_vmAptitudePar; set { m_vmAptitudePar = value; OnPropertyChanged("AptitudeParViewModel"); } }
        #endregion 属性
        #region 构造函数
        public AptitudeBaseViewModel(MainViewModel vm, CGigabitSettingData CGigabitSettingData)
        {
            m_vmMain = vm;
            m_vmAptitudePar = new AptitudeParViewModel(CGigabitSettingData);
        }
        #endregion 构造函数
        #region 命令
        /// <summary>
        /// Each read of this property creates a new command object.
        /// </summary>
        public ICommand AptitudeFinishCmd => new DelegateCommand<object>(param =>
        {
            Messenger.Default.Send<object>(null, "AptitudeFinished");
        });
        #endregion 命令
    }
}

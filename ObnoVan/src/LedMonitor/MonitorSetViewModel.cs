/*
 * Edits monitor settings for a dialog. The constructor builds its own CMonitorSetModel from the
 * parent LedMonitorViewModel's settings. OkCommand hands that model to CopySettingParameter on the
 * parent's model, then sends true on the default Messenger under the token OkButton.
 */
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.LedMonitor;


namespace ObnoVan.LedMonitor
{
    public class MonitorSetViewModel : ViewModelBase
    {
        private CMonitorSetModel m_cMonitorSetModel;

        public CMonitorSetModel MonitorSetModel
        {
            get
            {
                return m_cMonitorSetModel;
            }
            set
            {
                m_cMonitorSetModel = value;
                this.OnPropertyChanged("MonitorSetModel");
            }
        }

        private LedMonitorViewModel m_vmLedMonotor;

        public MonitorSetViewModel(LedMonitorViewModel vmMonitor)
        {
            m_vmLedMonotor = vmMonitor;
            m_cMonitorSetModel = new CMonitorSetModel(vmMonitor.MonitorSetModel);
            OkCommand = new RelayCommand(ExecuteOkCommand);
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing or reading the command.
        /// </summary>
        [XmlIgnore]
        public RelayCommand OkCommand { get; private set; }

        private void ExecuteOkCommand()
        {
            m_vmLedMonotor.MonitorSetModel.CopySettingParameter(m_cMonitorSetModel);
            Messenger.Default.Send<object>(true, "OkButton");
        }
    }
}

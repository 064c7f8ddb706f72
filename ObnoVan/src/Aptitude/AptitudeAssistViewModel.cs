/*
 * Exposes the wizard's shared CMicroAdvancedData read-only for the auxiliary view; the base wizard
 * hands this object out through the "AptitudeAssist" message.
 */
using SoldeTia;
using ObnoVan;
using SoldeTia.MicroAdvanced;
using ObnoVan.Commands;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.Aptitude
{
    public class AptitudeAssistViewModel : ViewModelBase
    {
        CMicroAdvancedData m_cMicroAdvanceData = null;

        public CMicroAdvancedData MicroAdvancedData
        {
            get { return m_cMicroAdvanceData; }
        }

        public AptitudeAssistViewModel(CMicroAdvancedData data)
        {
            m_cMicroAdvanceData = data;
        }
    }
}

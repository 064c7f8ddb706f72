/*
 * Exposes an observable list of port numbers whose property notifies only when the whole
 * collection is replaced, not when items change.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.LedConnect
{
    public class CDistributorUseInfo : ModelBase
    {
        private ObservableCollection<int> m_listPort;
        public ObservableCollection<int> ListPort
        {
            get { return m_listPort; }
            set { 
                m_listPort = value;
                OnPropertyChanged("ListPort");
            }
        }
    }
}

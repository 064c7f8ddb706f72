/*
 * Holds a BatchAddModel for binding. The constructor creates an empty one so Data starts non-null,
 * and assigning Data replaces the model and raises a change notification named Data.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeTia.LedConnect;
using SoldeTia.LedMonitor;
using ObnoVan.LedConnect;
using ObnoVan.Utilities;

namespace ObnoVan.LedConnect
{
    public class BatchAddViewModel : ViewModelBase
    {
        private BatchAddModel data;

        public BatchAddViewModel()
        {
            data = new BatchAddModel();
        }

        public BatchAddModel Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                OnPropertyChanged("Data");
            }
        }
    }
}

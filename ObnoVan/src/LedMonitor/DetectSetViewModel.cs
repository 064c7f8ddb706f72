/*
 * Gives the detection-settings view a single DetectSetModel through the detectSetModel property
 * and raises a change notification whenever it is replaced.
 */
using GalaSoft.MvvmLight;

using SoldeTia.LedMonitor;
using SoldeTia;
// 检测设置

namespace ObnoVan.LedMonitor
{
    public class DetectSetViewModel : ModelBase
    {
        private DetectSetModel detectmodel;//检测设置model
        //构造函数
        public DetectSetViewModel(DetectSetModel model)
        {
            // A null model is swapped for a new default DetectSetModel, so detectSetModel is
            // non-null right after construction.
            if (model == null)
            {
                detectmodel = new DetectSetModel();
            }
            else
            {
                detectmodel = model;
            }
        }
        
        //detectSetModel属性
        public DetectSetModel detectSetModel
        {
            get { return detectmodel; }
            set
            {
               detectmodel = value;
               OnPropertyChanged("detectSetModel");
            }
        }

 
    }
}

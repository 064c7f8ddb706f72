/*
 * Holds the tree of per-board error nodes shown by the monitor and a one-line error summary, both
 * set up in the constructor. The constructor builds localized labels from CommonViewModel's
 * language table and reorders the third level of the node tree by m_Index. It then formats the
 * summary from a '/'-separated info string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using SoldeTia;
using SoldeTia.LedMonitor;

namespace ObnoVan.LedMonitor
{
    #region 监控错误节点

    public class ErrorMonitorViewModel : ViewModelBase
    {
        private ObservableCollection<CErrorNodeModel> m_listErrorNodes;
        public ObservableCollection<CErrorNodeModel> ListErrorNodes
        {
            get { return m_listErrorNodes; }
            set
            {
                m_listErrorNodes = value;
                this.OnPropertyChanged("ListErrorNodes");
            }
        }

        private string m_strCurErrorInfo;
        public string CurErrorInfo
        {
            get { return m_strCurErrorInfo; }
            set
            {
                m_strCurErrorInfo = value;
                this.OnPropertyChanged("CurErrorInfo");
            }
        }

        string mainCardError;// "主控卡错误"; 
        string viceCardError;//  "副卡错误"; 
        string powerError;//  "电源错误"; 
        string temperatureHumidityError;// "温湿度计错误"; 

        public ErrorMonitorViewModel(ObservableCollection<CErrorNodeModel> listNodes, string info)
        {
            mainCardError = CommonViewModel.Current.LanguageDefn.GetTextValue("MainCardError") +":";
            viceCardError = CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingViceCard") + " " + CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingError") + ":";
            powerError = CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingPowr") + " " + CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingError") + ":";
            temperatureHumidityError = CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingHumiture") + " " + CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingError") + ":";
            this.m_listErrorNodes = new ObservableCollection<CErrorNodeModel>();
            this.m_listErrorNodes = listNodes;
            
            // Works on the caller's collection itself, so the reordering changes the caller's
            // nodes. Each third-level list is replaced by a new collection sorted by ascending
            // m_Index, so indexes 3, 1, 2 become 1, 2, 3. The first two levels keep their order.
            for (int i = 0; i < listNodes.Count; i++)
            {
                for (int j = 0; j < listNodes[i].ListErrorNodes.Count; j++)
                {
                    ObservableCollection<CErrorNodeModel> temp = new ObservableCollection<CErrorNodeModel>(listNodes[i].ListErrorNodes[j].ListErrorNodes.OrderBy(cu => cu.m_Index).ToList<CErrorNodeModel>());

                    m_listErrorNodes[i].ListErrorNodes[j].ListErrorNodes = temp ;
                } 
            }

            // A null or empty info leaves CurErrorInfo null. Otherwise info needs at least four
            // '/'-separated fields, read in order as main card, vice card, power and
            // temperature-humidity, and any extra fields are ignored. For example, "0/1/0/2" gives
            // the main card label and "0", two spaces, then the vice card label and "1", and so
            // on.
            if (info != null && !info.Equals(""))
            {
                string[] listInfo = info.Split('/');
                m_strCurErrorInfo = mainCardError + listInfo[0] + "  " + viceCardError + listInfo[1]
                             + "  " + powerError + listInfo[2] + "  " + temperatureHumidityError + listInfo[3];
            }
   
        }
        
    }
    #endregion
}

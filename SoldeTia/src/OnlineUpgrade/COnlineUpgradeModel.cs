/*
 * Holds bindable progress data for an upgrade run: a type text, a progress value and maximum with
 * tip texts, a list of state messages, and a flag telling whether importing the program file
 * succeeded. Each setter stores the value and notifies under the property's name.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.OnlineUpgrade
{
    public class COnlineUpgradeModel : ModelBase
    {
        private string m_strUpgradeType;
        public string UpgradeType
        {
            get { return m_strUpgradeType; }
            set { 
                m_strUpgradeType = value;
                OnPropertyChanged("UpgradeType");
            }
        }
        private string m_strProValueTip;
        public string ProValueTip
        {
            get { return m_strProValueTip; }
            set { 
                m_strProValueTip = value;
                OnPropertyChanged("ProValueTip");
            }
        }

        private string m_strTimeTip;
        public string TimeTip
        {
            get { return m_strTimeTip; }
            set { 
                m_strTimeTip = value;
                OnPropertyChanged("TimeTip");
            }
        }

        private int m_nProValue;
        /// <summary>
        /// No clamping against MaxPro is done here, so callers must keep ProValue between 0 and
        /// MaxPro themselves.
        /// </summary>
        public int ProValue
        {
            get { return m_nProValue; }
            set { 
                m_nProValue = value;
                OnPropertyChanged("ProValue");
            }
        }

        private int m_nMaxPro;

        public int MaxPro
        {
            get { return m_nMaxPro; }
            set { 
                m_nMaxPro = value;
                OnPropertyChanged("MaxPro");
            }
        }

        ObservableCollection<string> m_listState;
        /// <summary>
        /// Adding to the collection is reported by ObservableCollection itself; the setter notifies
        /// only when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<string> ListState
        {
            get { return m_listState; }
            set {
                m_listState = value;
                OnPropertyChanged("ListState");
            }
        }

        /// <summary>
        /// 导入程序文件是否成功(用于Ui判断是否开始进行需要导入文件的操作,防止用户的错误点击)
        /// </summary>
        private bool m_bImportTrue;
        public bool ImportTrue
        {
            get { return m_bImportTrue; }
            set { 
                m_bImportTrue = value;
                OnPropertyChanged("ImportTrue");
            }
        }
        /// <summary>
        /// Creating the list here means ListState is non-null on a new instance, so callers can add
        /// messages without assigning a collection first.
        /// </summary>
        public COnlineUpgradeModel()
        {
            m_listState = new ObservableCollection<string>();
        }

    }
}

using ObnoVan.Commands;

namespace ObnoVan.SystemDebug
{
    public class RegSetViewModel:ViewModelBase
    {
        private string m_strReg2Red;
        private string m_strReg2Green;
        private string m_strReg2Blue;
        private string m_strGrayCompensate1;
        private string m_strGraycompensate2;
        private int m_nPowerReduction;

        public string Reg2Red
        {
            get { return m_strReg2Red; }
            set { m_strReg2Red = value; OnPropertyChanged("Reg2Red"); }
        }

        public string Reg2Green
        {
            get { return m_strReg2Green; }
            set { m_strReg2Green = value; OnPropertyChanged("Reg2Green"); }
        }

        public string Reg2Blue
        {
            get { return m_strReg2Blue; }
            set { m_strReg2Blue = value; OnPropertyChanged("Reg2Blue"); }
        }

        public string GrayCompensate1
        {
            get { return m_strGrayCompensate1; }
            set {
                m_strGrayCompensate1 = value;
                OnPropertyChanged("GrayCompensate1"); 
            }
        }

        public string GrayCompensate2
        {
            get { return m_strGraycompensate2; }
            set { m_strGraycompensate2 = value; OnPropertyChanged("GrayCompensate2"); }
        }

        public int PowerReduction
        {
            get { return m_nPowerReduction; }
            set { m_nPowerReduction = value; OnPropertyChanged("PowerReduction");}
        }

        public RegSetViewModel()
        {
            m_strReg2Red = "00";
            m_strReg2Green = "00";
            m_strReg2Blue = "00";
            m_strGrayCompensate1 = "00";
            m_strGraycompensate2 = "00";
        }

        public System.Windows.Input.ICommand OKCmd
        {
            get
            {
                return new DelegateCommand<object>(param => {
                    SendRegSetData();
                });
            }
        }

        private bool SendRegSetData()
        {
            return true;
        }
    }
}

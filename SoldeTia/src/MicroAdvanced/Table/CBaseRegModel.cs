/*
 * Bindable table row for one register: a selection flag plus a number, name and value, all three
 * kept as strings. Each setter stores the new value and then calls OnPropertyChanged with the
 * property name. No parsing or range check is done, so the assigned text is exactly what the
 * getter returns.
 */
using SoldeTia.Language;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CBaseRegModel : ModelBase 
    {
        private bool m_isSelected;

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }
        private string m_strRegNo;

        public string RegNo
        {
            get { return m_strRegNo; }
            set
            {
                m_strRegNo = value;
                this.OnPropertyChanged("RegNo");
            }
        }

        private string m_strRegName;

        public string RegName
        {
            get { return m_strRegName; }
            set
            {
                m_strRegName = value;
                this.OnPropertyChanged("RegName");
            }
        }

        private string m_strRegValue;

        public string RegValue
        {
            get { return m_strRegValue; }
            set
            {
                m_strRegValue = value;
                this.OnPropertyChanged("RegValue");
            }
        }
    }
}

/*
 * Bindable row pairing a number NO with a string PinValue; each setter stores the value, then
 * raises that property's change, with no parsing.
 */
using SoldeTia.Language;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CPinTableModel : ModelBase 
    {
        private int m_nNo;

        public int NO
        {
            get { return m_nNo; }
            set
            {
                m_nNo = value;
                this.OnPropertyChanged("NO");
            }
        }
        private string m_strPinValue;

        public string PinValue
        {
            get { return m_strPinValue; }
            set
            {
                m_strPinValue = value;
                this.OnPropertyChanged("PinValue");
            }
        }
        
    }
}

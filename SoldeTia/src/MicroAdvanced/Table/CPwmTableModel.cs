/*
 * Bindable row pairing a number NO with an integer PwmValue; each setter stores the value, then
 * raises that property's change, with no range check.
 */
using SoldeTia.Language;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CPwmTableModel : ModelBase 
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
        private int m_nPwmValue;

        public int PwmValue
        {
            get { return m_nPwmValue; }
            set
            {
                m_nPwmValue = value;
                this.OnPropertyChanged("PwmValue");
            }
        }
        
    }
}

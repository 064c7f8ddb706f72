/*
 * Bindable row pairing a number NO with an integer DotValue; each setter stores the value, then
 * raises that property's change, with no range check.
 */
using SoldeTia.Language;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CDotTableModel : ModelBase 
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
        private int m_nDotValue;

        public int DotValue
        {
            get { return m_nDotValue; }
            set
            {
                m_nDotValue = value;
                this.OnPropertyChanged("DotValue");
            }
        }
        
    }
}

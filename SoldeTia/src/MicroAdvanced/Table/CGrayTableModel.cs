/*
 * Bindable row pairing a number NO with an integer GrayValue; each setter stores the value, then
 * raises that property's change, with no range check.
 */
using SoldeTia.Language;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CGrayTableModel: ModelBase 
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
        private int m_nGrayValue;

        public int GrayValue
        {
            get { return m_nGrayValue; }
            set
            {
                m_nGrayValue = value;
                this.OnPropertyChanged("GrayValue");
            }
        }
        
    }
}

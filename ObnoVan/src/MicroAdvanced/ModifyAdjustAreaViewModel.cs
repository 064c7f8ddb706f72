/*
 * Holds an integer color value and its upper bound for a small edit dialog, and records in Result
 * whether the user confirmed. The constructor writes the backing fields directly, so no change
 * notifications fire during construction. OKCmd is the only code here that sets Result to true; it
 * then sends a null payload with the token "OK" on the MvvmLight default Messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using ObnoVan.Commands;

namespace ObnoVan.MicroAdvanced
{
    public class ModifyAdjustAreaViewModel : ViewModelBase
    {
        int m_nColorValue;
        public int ColorValue
        {
            get { return m_nColorValue; }
            set
            {
                m_nColorValue = value;
                OnPropertyChanged("ColorValue");
            }
        }

        int m_nMaxValue;
        public int ColorMaxValue
        {
            get { return m_nMaxValue; }
            set
            {
                m_nMaxValue = value;
                OnPropertyChanged("ColorMaxValue");
            }
        }

        bool m_bResult;
        public bool Result
        {
            get { return m_bResult; }
            set
            {
                m_bResult = value;
                OnPropertyChanged("Result");
            }
        }

        public ModifyAdjustAreaViewModel(int nValue, int nMaxValue)
        {
            m_bResult = false;
            m_nColorValue = nValue;
            m_nMaxValue = nMaxValue;
        }

        public System.Windows.Input.ICommand OKCmd
        {
            get
            {
                // Each read of OKCmd builds a new command object. Result is set before the send,
                // so any listener that reacts to "OK" already sees true.
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        Result = true;
                        Messenger.Default.Send<object>(null, "OK");
                    });
            }
        }
    }
}

/*
 * Bindable gamma-table settings: gray level, gamma value in tenths, gamma level, start, end and
 * maximum values, a line flag and an observable list of CGammaData rows. The gamma value is also
 * exposed as text with two decimals, derived again on every read. The copy constructor goes
 * through the property setters, so it raises notifications, and it rebuilds the list from new
 * CGammaData objects.
 */
using System.Collections.ObjectModel;
using SoldeTia.Language;
using SoldeTia.Gamma;

namespace SoldeTia.MicroAdvanced.Table
{
    public class CGammaTableModel: ModelBase 
    {
        private int m_nGrayLevel;

        public int GrayLevel
        {
            get { return m_nGrayLevel; }
            set
            {
                m_nGrayLevel = value;
                this.OnPropertyChanged("GrayLevel");
            }
        }
        private int m_nGammaValue;

        public int GammaValue
        {
            get { return m_nGammaValue; }
            set 
            { 
                // Storing first matters: the GammaValueStr assignment only raises that property's
                // change, and its getter then formats the newly stored value. Example: 28 reads as
                // "2.80" and 25 as "2.50", with the current culture's decimal separator.
                m_nGammaValue = value;
                GammaValueStr = string.Format("{0:f2}", m_nGammaValue / 10.0);
                this.OnPropertyChanged("GammaValue");
            }
        }
        public string GammaValueStr
        {
            get
            {
                return string.Format("{0:f2}", m_nGammaValue / 10.0);
            }
            // The assigned value is ignored. The setter only raises GammaValueStr's change so that
            // bindings re-read the getter.
            set
            {
                this.OnPropertyChanged("GammaValueStr");
            }
        }

        private int m_nGammaLevel;

        public int GammaLevel
        {
            get { return m_nGammaLevel; }
            set 
            { 
                m_nGammaLevel = value;
                this.OnPropertyChanged("GammaLevel");
            }
        }

        private ObservableCollection<CGammaData> m_listGammaData;

        public ObservableCollection<CGammaData> ListGammaData
        {
            get { return m_listGammaData; }
            set
            {
                m_listGammaData = value;
                this.OnPropertyChanged("ListGammaData");
            }
        }

        private int m_nStartValue;

        public int StartValue
        {
            get { return m_nStartValue; }
            set
            {
                m_nStartValue = value;
                this.OnPropertyChanged("StartValue");
            }
        }

        private int m_nEndValue;

        public int EndValue
        {
            get { return m_nEndValue; }
            set
            {
                m_nEndValue = value;
                this.OnPropertyChanged("EndValue");
            }
        }

        private bool m_isLine;

        public bool IsLine
        {
            get { return m_isLine; }
            set
            {
                m_isLine = value;
                this.OnPropertyChanged("IsLine");
            }
        }

        private int m_nMaxValue;

        public int GammaMaxValue
        {
            get { return m_nMaxValue; }
            set
            {
                m_nMaxValue = value;
                this.OnPropertyChanged("GammaMaxValue");
            }
        }

        /// <summary>
        /// Defaults: gray level 14, gamma 2.80, level 0, range 1 to 16383 with maximum 16383, and
        /// IsLine on. ListGammaData is not created here and stays null until assigned.
        /// </summary>
        public CGammaTableModel()
        {
            GrayLevel = 14;
            GammaValue = 28;
            GammaLevel = 0;
            GammaMaxValue = 16383;
            StartValue = 1;
            EndValue = 16383;
            IsLine = true;
        }

        /// <summary>
        /// The source's ListGammaData must be non-null, because its Count is read. Each row becomes
        /// a new CGammaData with NO, RED, GREEN and BLUE copied, so the two models share no row
        /// objects.
        /// </summary>
        public CGammaTableModel(CGammaTableModel data)
        {
            GrayLevel = data.GrayLevel;
            GammaValue = data.GammaValue;
            GammaLevel = data.GammaLevel;
            GammaMaxValue = data.GammaMaxValue;
            StartValue = data.StartValue;
            EndValue = data.EndValue;
            IsLine = data.IsLine;
            this.ListGammaData = new ObservableCollection<CGammaData>();
            for (int i = 0; i < data.ListGammaData.Count; i++)
            {
                CGammaData model = new CGammaData();
                model.NO = data.ListGammaData[i].NO;
                model.RED = data.ListGammaData[i].RED;
                model.GREEN = data.ListGammaData[i].GREEN;
                model.BLUE = data.ListGammaData[i].BLUE;
                ListGammaData.Add(model);
            }
        }
    }
}

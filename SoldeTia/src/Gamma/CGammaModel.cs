/*
 * Gathers the gamma settings (gray level, gamma value, gamma level), one advanced-settings object
 * and an observable list of table rows. Replacing AdvanceModel or ListGammaData notifies under
 * that property's name; adding or removing rows notifies only through the collection's own events,
 * and edits inside a row notify only from that row.
 */
using System.Collections.ObjectModel;

namespace SoldeTia.Gamma
{
    /// <summary>
    /// 主控Gamma参数和Gamma表
    /// </summary>
    public class CGammaModel : ModelBase
    {
        private int m_nGrayLevel;
        private int m_nGammaValue;
        private int m_nGammaLevel;
        private CGammaAdvanceModel m_cAdvanceModel;
        private ObservableCollection<CGammaData> m_listGammaData;

        public int GrayLevel { get { return m_nGrayLevel; } set { m_nGrayLevel = value; OnPropertyChanged("GrayLevel"); } }
        /// <summary>
        /// Gamma值的10倍（28即2.8）
        /// </summary>
        public int GammaValue { get { return m_nGammaValue; } set { m_nGammaValue = value; OnPropertyChanged("GammaValue"); } }
        public int GammaLevel { get { return m_nGammaLevel; } set { m_nGammaLevel = value; OnPropertyChanged("GammaLevel"); } }

        public CGammaAdvanceModel AdvanceModel
        {
            get { return m_cAdvanceModel; }
            set { m_cAdvanceModel = value; OnPropertyChanged("AdvanceModel"); }
        }

        public ObservableCollection<CGammaData> ListGammaData
        {
            get { return m_listGammaData; }
            set { m_listGammaData = value; OnPropertyChanged("ListGammaData"); }
        }

        /// <summary>
        /// Defaults: gray level 14, gamma value 28 (2.8 by the tenfold rule), level 0, a fresh
        /// advanced model with its own defaults and an empty table. With these defaults neither
        /// reference is null.
        /// </summary>
        public CGammaModel()
        {
            m_nGrayLevel = 14;
            m_nGammaValue = 28;
            m_nGammaLevel = 0;
            m_cAdvanceModel = new CGammaAdvanceModel();
            m_listGammaData = new ObservableCollection<CGammaData>();
        }
    }
}

/*
 * Advanced gamma settings: start value, end value and a linear low-gray flag, each with change
 * notification. The parameterless constructor sets defaults of 1, 16383 and true; the copy
 * constructor takes the values of another instance.
 */
namespace SoldeTia.Gamma
{
    /// <summary>
    /// Gamma高级参数：起始值、结束值、是否线性化低灰
    /// </summary>
    public class CGammaAdvanceModel : ModelBase
    {
        private int m_nStartValue;
        private int m_nEndValue;
        private bool m_isLine;

        public int StartValue { get { return m_nStartValue; } set { m_nStartValue = value; OnPropertyChanged("StartValue"); } }
        public int EndValue { get { return m_nEndValue; } set { m_nEndValue = value; OnPropertyChanged("EndValue"); } }
        public bool IsLine { get { return m_isLine; } set { m_isLine = value; OnPropertyChanged("IsLine"); } }

        public CGammaAdvanceModel()
        {
            m_nStartValue = 1;
            m_nEndValue = 16383;
            m_isLine = true;
        }

        /// <summary>
        /// Writes the fields directly, so building a copy raises no property notifications; a null
        /// model throws.
        /// </summary>
        public CGammaAdvanceModel(CGammaAdvanceModel model)
        {
            m_nStartValue = model.StartValue;
            m_nEndValue = model.EndValue;
            m_isLine = model.IsLine;
        }
    }
}

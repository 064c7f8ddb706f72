/*
 * One row of a gamma table: a gray index and red, green and blue correction values. Each setter
 * stores the value and calls OnPropertyChanged with the property's name.
 */
namespace SoldeTia.Gamma
{
    /// <summary>
    /// Gamma表的一行：灰度序号和红绿蓝的校正值
    /// </summary>
    public class CGammaData : ModelBase
    {
        private int m_nNO;
        private int m_nRed;
        private int m_nGreen;
        private int m_nBlue;

        public int NO { get { return m_nNO; } set { m_nNO = value; OnPropertyChanged("NO"); } }
        public int RED { get { return m_nRed; } set { m_nRed = value; OnPropertyChanged("RED"); } }
        public int GREEN { get { return m_nGreen; } set { m_nGreen = value; OnPropertyChanged("GREEN"); } }
        public int BLUE { get { return m_nBlue; } set { m_nBlue = value; OnPropertyChanged("BLUE"); } }
    }
}

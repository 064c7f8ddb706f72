/*
 * Holds seven integer settings for dot order, each with a setter that stores the value and calls
 * OnPropertyChanged with its name. The values are not range-checked and are not packed into a
 * register byte here. All start at 0.
 */
namespace SoldeTia.GigabitAdvanced
{
    /// <summary>
    /// 点序设置（扫描卡寄存器字节6的各位）
    /// </summary>
    public class DotOrderModel : ModelBase
    {
        private int m_nF8DotOrder;
        private int m_nB8DotOrder;
        private int m_nF8B8DotSwap;
        private int m_nF8B8DotLine;
        private int m_nF16B16DotLine;
        private int m_nScanOrder;
        private int m_nUnidirection;

        public int F8DotOrder { get { return m_nF8DotOrder; } set { m_nF8DotOrder = value; OnPropertyChanged("F8DotOrder"); } }
        public int B8DotOrder { get { return m_nB8DotOrder; } set { m_nB8DotOrder = value; OnPropertyChanged("B8DotOrder"); } }
        public int F8B8DotSwap { get { return m_nF8B8DotSwap; } set { m_nF8B8DotSwap = value; OnPropertyChanged("F8B8DotSwap"); } }
        public int F8B8DotLine { get { return m_nF8B8DotLine; } set { m_nF8B8DotLine = value; OnPropertyChanged("F8B8DotLine"); } }
        public int F16B16DotLine { get { return m_nF16B16DotLine; } set { m_nF16B16DotLine = value; OnPropertyChanged("F16B16DotLine"); } }
        public int ScanOrder { get { return m_nScanOrder; } set { m_nScanOrder = value; OnPropertyChanged("ScanOrder"); } }
        public int Unidirection { get { return m_nUnidirection; } set { m_nUnidirection = value; OnPropertyChanged("Unidirection"); } }
    }
}

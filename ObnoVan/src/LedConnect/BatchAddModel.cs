/*
 * Holds the number of box columns and rows placed in one batch-add step, and notifies bindings on
 * each change.
 */
using SoldeTia;

namespace ObnoVan.LedConnect
{
    /// <summary>
    /// 批量添加：一次放置的箱体列数、行数（MainViewModel.SetBatchAdd 用作 MultiX、MultiY）
    /// </summary>
    public class BatchAddModel : ModelBase
    {
        private int m_nNumX;
        public int NumX
        {
            get { return m_nNumX; }
            set { m_nNumX = value; OnPropertyChanged("NumX"); }
        }

        private int m_nNumY;
        public int NumY
        {
            get { return m_nNumY; }
            set { m_nNumY = value; OnPropertyChanged("NumY"); }
        }

        public BatchAddModel()
        {
            // The default is a 1 × 1 batch, meaning a single box.
            m_nNumX = 1;
            m_nNumY = 1;
        }
    }
}

/*
 * Plain holder for advanced gigabit options: correction mode starts at 1 and the other settable
 * values at zero or false, beside a fixed two-byte table.
 */
namespace SoldeTia.GigabitAdvanced
{
    public class CGigabitAdvancedData
    {
        public int m_nScanTypeIndex { get; set; }  //  扫描方式
        public int m_nCorectionMode { get; set; }    // 采样方式
        public int m_nCorectionPrecise { get; set; }   // 采样精度
        public bool m_bCorrection{ get; set; }
        public readonly byte[] m_byGigabitType = { 3, 5 };
        public CGigabitAdvancedData()
        {
            m_nCorectionMode = 1;
        }
    }
}

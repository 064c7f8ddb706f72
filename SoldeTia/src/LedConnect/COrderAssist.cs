using System.Drawing;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// 连插值的辅助器，保存cell在x，y方向上的序号和gridPoint位置
    /// </summary>
    public class COrderAssist
    {
        /// <summary>
        /// yStart上的序号
        /// </summary>
        public int m_nRow { get; set; }
        /// <summary>
        /// xStart上的序号
        /// </summary>
        public int m_nCol { get; set; }
        /// <summary>
        /// gridPoint的坐标
        /// </summary>
        public Point m_ptLocation { get; set; }


        public COrderAssist()
        {
            this.m_nCol = -1;
            this.m_nRow = -1;
        }
    }
}

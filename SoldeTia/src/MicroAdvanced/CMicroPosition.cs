/*
 * Plain address of one adjustment area: device, main port, distributor and its port, an area
 * number, and the start point and size that GetBoxStandardAdjustData reads as its rectangle.
 */
using System.Drawing;

namespace SoldeTia.MicroAdvanced
{
    public class CMicroPosition
    {
        public int m_nDeviceIndex { get; set; }          // 设备编号
        public int m_nMainPort { get; set; }             // 接口编号
        public int m_nDisIndex { get; set; }             // 分配器设备编号
        public int m_nDisPort { get; set; }              // 分配器端口
        public int m_nMicroIndex { get; set; }           // 调整点编号
        public Point m_ptStart { get; set; }             // 调整点起始位置
        public Size m_szLoad { get; set; }               // 载入的大小（宽度和高度）

        public CMicroPosition()
        {

        }
    }
}

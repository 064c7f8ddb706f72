/*
 * Plain data holder for one scan-address entry: port, physical address, view column and row, and
 * rotation, all as public fields.
 */
namespace SoldeTia
{
    namespace LedConnect
    {
        public class CScanAddressB1_Data
        {
            public byte port;
            public int PhyAddress;//物理地址
            public int ViewAddressCol;//视图列
            public int ViewAddressRow; //视图行
            public byte Rotation; //旋转方向
            public CScanAddressB1_Data()
            {
            }
        }
    }
}

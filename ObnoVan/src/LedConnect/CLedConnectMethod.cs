/*
 * Packs an LED screen's connection layout into 256-byte pages and writes them to a main
 * controller. When saving, the same addresses are shifted by the flash offset. For each output
 * port, SendLedConnect first writes each box's distributor-port block, then that port's scan-card
 * address table. The main parameter page, holding per-port values plus load and packet settings,
 * is written last. SendPowerStateParameter writes its own page, and every multi-byte value goes
 * through SetWord.
 */
using System;
using System.Drawing;
using SoldeTia.LedConnect;

namespace ObnoVan.LedConnect
{
    /// <summary>
    /// 把连接关系（箱体布局）和电源保护参数写到主控。原代码中没有这些页地址，这里按布局数据定为：
    ///   0x7800 主控参数页：输出口p在p*16处 起点X、起点Y、带载宽、带载高、已编号箱体数；
    ///          64处 带载模式宽、高，分配器带载宽、高，PackeLen、PackeNum、PackeInterva、HFlagNum
    ///   0x8000 + 0x800*p 输出口p的扫描卡地址表：第n项8字节，是连接序号n的箱体
    ///          （口、旋转、物理地址、视图列、视图行，视图位置相对该口起点），空项为0xFF
    ///   0x7B00 电源保护：状态（1正常 0异常）、特值亮度
    ///   0x01000000 + 0x100000*p + 0x1000*n 输出口p上连接序号n的箱体的分配器端口模式块（C6M）：
    ///          分配器序号、分配器端口、单元宽SizeX、高SizeY、单元数NumX、NumY、单元个数；
    ///          16处起每个单元8字节（连插顺序DisPortOrder：物理地址PhyAddress（未连为0xFFFF）、
    ///          视图X、视图Y（ViewAddress）、旋转Rotation），最多510个单元
    ///   保存（固化）时写到同一地址 + 0x80000000。数值均为16位，低字节在前
    /// </summary>
    public class CLedConnectMethod
    {
        public const uint m_uMainParamAddr = 0x7800;
        public const uint m_uScanAddrBase = 0x8000;
        public const uint m_uPowerStateAddr = 0x7B00;
        public const uint m_uFlashOffset = 0x80000000;
        public const uint m_uDisPortBase = 0x01000000;
        private const int m_nMaxScanNum = 256;
        private const int m_nMaxDisCellNum = 510;

        /// <summary>
        /// 发送（isSave=false）或保存（isSave=true）一个主控的连接关系
        /// </summary>
        public bool SendLedConnect(CGaldefenSystem galdefen, CLedConnectData data, bool isSave)
        {
            // The save flag only adds this offset to every address; the data written is the same.
            uint uOffset = isSave ? m_uFlashOffset : 0;
            CCalLedConnect cal = new CCalLedConnect();
            // This page is filled during the port loop and sent only after every port's blocks and
            // table have been written.
            byte[] byParam = new byte[256];
            for (int p = 0; p < data.MainPortData.Length; p++)
            {
                CMainPortData port = data.MainPortData[p];
                Point ptStart = cal.GetMainPortStart(port);
                Size szLoad = cal.GetMainPortLoadSize(port);

                //扫描卡地址表，按连接序号排列
                int nCount = 0, nPages = 0;
                byte[] byTable = new byte[m_nMaxScanNum * 8];
                // Slots with no box stay 0xFF.
                for (int i = 0; i < byTable.Length; i++) byTable[i] = 0xFF;
                foreach (ShapeBase shape in port.ListShapes)
                {
                    // Boxes whose index falls outside 0–255 get no table entry, no distributor
                    // block and no count.
                    if (shape.Index < 0 || shape.Index >= m_nMaxScanNum) continue;
                    int n = shape.Index * 8;
                    byTable[n] = (byte)p;
                    byTable[n + 1] = shape.Rotation;
                    SetWord(byTable, n + 2, shape.Index, shape.Location.X - ptStart.X, shape.Location.Y - ptStart.Y);
                    nCount++;
                    // Pages are written only up to the highest used entry. Index 40 puts its entry
                    // at byte 320, which makes two pages.
                    nPages = Math.Max(nPages, n / 256 + 1);
                    // The distributor block is matched by list position. Boxes past the end of
                    // ListDisPortModel get no block.
                    int k = port.ListShapes.IndexOf(shape);
                    if (k < port.ListDisPortModel.Count && !SendDisPortMode(galdefen,
                        uOffset + m_uDisPortBase + (uint)(0x100000 * p + 0x1000 * shape.Index), port.ListDisPortModel[k])) return false;
                }
                // The 0x800 stride equals the 2048-byte table, so port tables do not overlap. A
                // port with no boxes writes no table pages.
                if (!WritePages(galdefen, uOffset + m_uScanAddrBase + (uint)(0x800 * p), byTable, nPages)) return false;
                // Five words fill 10 bytes of each port's 16-byte slot.
                SetWord(byParam, p * 16, ptStart.X, ptStart.Y, szLoad.Width, szLoad.Height, nCount);
            }
            SetWord(byParam, 64, data.LoadMode.Width, data.LoadMode.Height, data.DisLoadMode.Width, data.DisLoadMode.Height,
                data.PackeLen, data.PackeNum, data.PackeInterva, data.HFlagNum);
            return galdefen.WriteMainPage(uOffset + m_uMainParamAddr, byParam, 256);
        }

        /// <summary>
        /// 一个箱体的分配器端口模式块（布局见类说明）
        /// </summary>
        private static bool SendDisPortMode(CGaldefenSystem galdefen, uint uAddr, CDistributorPortModel mode)
        {
            CDistributorPortOrderModel order = mode.DisPortOrder;
            // Cells are capped at 510, because 16 + 510 × 8 = 4096 bytes, which is the 0x1000
            // spacing between boxes.
            int nCells = Math.Min(order.PhyAddress.Length, m_nMaxDisCellNum);
            // The extra 255 bytes make Length/256 round up to whole pages. 30 cells give 16 + 240
            // + 255 = 511, one page; 31 cells give 519, two pages with a zero tail.
            byte[] byBlock = new byte[16 + nCells * 8 + 255];
            SetWord(byBlock, 0, mode.DistributorIndex, mode.DistributorPort, mode.SizeX, mode.SizeY, mode.NumX, mode.NumY, nCells);
            for (int i = 0; i < nCells; i++)
            {
                SetWord(byBlock, 16 + i * 8, order.PhyAddress[i], order.ViewAddress[i].X, order.ViewAddress[i].Y, order.Rotation[i]);
            }
            return WritePages(galdefen, uAddr, byBlock, byBlock.Length / 256);
        }

        private static bool WritePages(CGaldefenSystem galdefen, uint uAddr, byte[] byData, int nPages)
        {
            for (int i = 0; i < nPages; i++)
            {
                byte[] byPage = new byte[256];
                // Each page is copied into its own 256-byte buffer before it is written.
                Array.Copy(byData, i * 256, byPage, 0, 256);
                if (!galdefen.WriteMainPage(uAddr + (uint)(256 * i), byPage, 256)) return false;
            }
            return true;
        }

        /// <summary>
        /// 电源保护：电源异常时（power=false）主控降到特值亮度，恢复后（power=true）还原
        /// </summary>
        public bool SendPowerStateParameter(CGaldefenSystem galdefen, bool power, int specialLight)
        {
            byte[] byData = new byte[256];
            // This page has no save variant and is always written to the working address.
            byData[0] = (byte)(power ? 1 : 0);
            byData[1] = (byte)specialLight;
            return galdefen.WriteMainPage(m_uPowerStateAddr, byData, 256);
        }

        private static void SetWord(byte[] byData, int nStart, params int[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Each value is cut to 16 bits, low byte first, so 300 is written as 0x2C, 0x01.
                byData[nStart + i * 2] = (byte)values[i];
                byData[nStart + i * 2 + 1] = (byte)(values[i] >> 8);
            }
        }
    }
}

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
    ///   保存（固化）时写到同一地址 + 0x80000000。数值均为16位，低字节在前
    /// </summary>
    public class CLedConnectMethod
    {
        public const uint m_uMainParamAddr = 0x7800;
        public const uint m_uScanAddrBase = 0x8000;
        public const uint m_uPowerStateAddr = 0x7B00;
        public const uint m_uFlashOffset = 0x80000000;
        private const int m_nMaxScanNum = 256;

        /// <summary>
        /// 发送（isSave=false）或保存（isSave=true）一个主控的连接关系
        /// </summary>
        public bool SendLedConnect(CGaldefenSystem galdefen, CLedConnectData data, bool isSave)
        {
            uint uOffset = isSave ? m_uFlashOffset : 0;
            CCalLedConnect cal = new CCalLedConnect();
            byte[] byParam = new byte[256];
            for (int p = 0; p < data.MainPortData.Length; p++)
            {
                CMainPortData port = data.MainPortData[p];
                Point ptStart = cal.GetMainPortStart(port);
                Size szLoad = cal.GetMainPortLoadSize(port);

                //扫描卡地址表，按连接序号排列
                int nCount = 0, nPages = 0;
                byte[] byTable = new byte[m_nMaxScanNum * 8];
                for (int i = 0; i < byTable.Length; i++) byTable[i] = 0xFF;
                foreach (ShapeBase shape in port.ListShapes)
                {
                    if (shape.Index < 0 || shape.Index >= m_nMaxScanNum) continue;
                    int n = shape.Index * 8;
                    byTable[n] = (byte)p;
                    byTable[n + 1] = shape.Rotation;
                    SetWord(byTable, n + 2, shape.Index, shape.Location.X - ptStart.X, shape.Location.Y - ptStart.Y);
                    nCount++;
                    nPages = Math.Max(nPages, n / 256 + 1);
                }
                for (int i = 0; i < nPages; i++)
                {
                    byte[] byPage = new byte[256];
                    Array.Copy(byTable, i * 256, byPage, 0, 256);
                    if (!galdefen.WriteMainPage(uOffset + m_uScanAddrBase + (uint)(0x800 * p + 256 * i), byPage, 256)) return false;
                }
                SetWord(byParam, p * 16, ptStart.X, ptStart.Y, szLoad.Width, szLoad.Height, nCount);
            }
            SetWord(byParam, 64, data.LoadMode.Width, data.LoadMode.Height, data.DisLoadMode.Width, data.DisLoadMode.Height,
                data.PackeLen, data.PackeNum, data.PackeInterva, data.HFlagNum);
            return galdefen.WriteMainPage(uOffset + m_uMainParamAddr, byParam, 256);
        }

        /// <summary>
        /// 电源保护：电源异常时（power=false）主控降到特值亮度，恢复后（power=true）还原
        /// </summary>
        public bool SendPowerStateParameter(CGaldefenSystem galdefen, bool power, int specialLight)
        {
            byte[] byData = new byte[256];
            byData[0] = (byte)(power ? 1 : 0);
            byData[1] = (byte)specialLight;
            return galdefen.WriteMainPage(m_uPowerStateAddr, byData, 256);
        }

        private static void SetWord(byte[] byData, int nStart, params int[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                byData[nStart + i * 2] = (byte)values[i];
                byData[nStart + i * 2 + 1] = (byte)(values[i] >> 8);
            }
        }
    }
}

/*
 * Holds the arithmetic that turns CGigabitSettingData values into register values for
 * GigabitMethodProtocol. The methods are pure functions of their arguments, and all division is
 * integer division unless noted. Several derived values build on each other: CLatNumA, CLatNumB,
 * COeDelayNum and COeMin all start from ChipChannel times CSingleDataIcNum. COeNum, CWeightBasisA
 * and CWeightBasisB are in turn built from CLatNumA and CLatNumB. Results returned as byte keep
 * only their low eight bits.
 */
using System;
using System.Text;
using SoldeTia.GigabitAdvanced;

namespace ObnoVan.GigabitAdvanced.Method
{
    public class ParameterCalculation
    {
        /// <summary>
        /// Index 0–3 maps to 2, 3, 5 and 9. Any other index falls through to the starting value of
        /// 2.
        /// </summary>
        public byte CGray_num(int _index)
        {
            byte _gray_num = 2;
            switch (_index)
            {
                case 0://2bits
                    _gray_num = 2;
                    break;
                case 1://3bits
                    _gray_num = 3;
                    break;
                case 2://5bits
                    _gray_num = 5;
                    break;
                case 3://9bits
                    _gray_num = 9;
                    break;
                default:
                    break;
            }
            return _gray_num;
        }

        public byte CDclk_div(int dutyRate, int clock)
        {
            // The rounding is done in floating point. dutyRate 2 gives multi 0.5, so clock 5 gives
            // ceil(2.5) = 3.
            double multi = Math.Round((30 + dutyRate * 10) / 100.0, 2);
            return (byte)(Math.Ceiling(clock * multi));
        }

        public byte CChangeLineNum(int time, int div)
        {
            // Time 64 with div 2 gives 64/8/2 = 4. A div of 0 throws.
            return (byte)(time / 8 / div);
        }

        /// <summary>
        /// The width (LoadX*DotX) puts its low byte in byte 0 and bits 8–10 in bits 0–2 of byte 2.
        /// The height (DotY*LoadY) puts its low byte in byte 1 and bits 8–10 in bits 3–5 of byte 2.
        /// A width of 1024 (0x400) gives byte 0 = 0 and 4 in byte 2's low bits. Byte 3 stays 0.
        /// </summary>
        public byte[] CLoadCardDot(CGigabitSettingData data)
        {
            byte[] dotByte = new byte[4];
            byte[] temp = new byte[4];
            temp = BitConverter.GetBytes(data.LoadX*data.DotX );//12bit;

            dotByte[0] = temp[0];
            dotByte[2] = (byte)(temp[1] & 0x07);

            temp = BitConverter.GetBytes(data.DotY  * data.LoadY);//13bit;                       
            dotByte[1] = temp[0];
            dotByte[2] |= (byte)((temp[1] & 0x07) << 3);
            return dotByte;
        }

        public byte CRouteMode(CGigabitSettingData data)
        {
            // The seven flags fill bits 0 to 6, from F8DotOrder up to Unidirection. Each flag is
            // expected to be 0 or 1, since larger values overlap the next bits.
            return (byte)((byte)((byte)((byte)((byte)((byte)((byte)(0 | data.F8DotOrder) | (byte)(data.B8DotOrder << 1)) | (byte)(data.F8B8DotSwap << 2)) | (byte)(data.F8B8DotLine << 3)) | (byte)(data.F16B16DotLine << 4)) | (byte)(data.ScanOrder << 5)) | (byte)(data.Unidirection << 6));
        }

        public byte CInterfaceOrder(int order)
        {
            // Order 1 gives 0 and order 12 gives 22. Order 0 gives -2, which the byte cast wraps
            // to 254.
            return (byte)((order-1)*2);
        }

        public byte CSingleDataIcNum(CGigabitSettingData data)
        {
           // The expression is evaluated left to right with integer division. DotX 16, ChipChannel
           // 16, DotY 32, DataGroup 2, ScanNumIndex 7 (8 scans), LoadX 4 and Unidirection 0 give
           // 1*(32/2/8)*4/1 = 8.
           return (byte)(data.DotX / data.ChipChannel * (data.DotY / data.DataGroup / (data.ScanNumIndex + 1)) * data.LoadX / (data.Unidirection + 1));
        }

        public int CLatNumA(CGigabitSettingData data)
        {
            return data.ChipChannel * CSingleDataIcNum(data) + CChangeLineNum(data.ChangeLineTime, data.DclkDiv);
        }

        public int CLatNumB(CGigabitSettingData data)
        {
            return data.ChipChannel * CSingleDataIcNum(data) + data.ChangeGrayTime;
        }

        public int COeDelayNum(CGigabitSettingData data)
        {
            return data.ChipChannel * CSingleDataIcNum(data) * data.DclkDiv;
        }

        public int COeNum(CGigabitSettingData data)
        {
            return (CLatNumA(data) + CLatNumB(data) * (CGray_num(data.GrayLevel) - 1)) * data.DclkDiv ;
        }

        public int COeMin(CGigabitSettingData data)
        {
            // The divisor 256/(BreakUpMuti+1) is itself integer division. BreakUpMuti 3 gives 64,
            // and a BreakUpMuti of 255 or more makes the divisor 0, which throws.
            return data.DclkDiv * data.ChipChannel * CSingleDataIcNum(data) / (256 / (data.BreakUpMuti + 1));
        }

        public int CWeightBasisA(CGigabitSettingData data)
        {
            return data.DclkDiv * CLatNumA(data);
        }

        public int CWeightBasisB(CGigabitSettingData data)
        {
            return data.DclkDiv * CLatNumB(data);
        }
    }
}

/*
 * Turns CGigabitSettingData plus the main view model's light settings into register bytes.
 * VariableToRegbyte fills a 256-byte image in which the index is the register number, and unset
 * registers stay zero. GenRegDataForSend then packs that image in one of two ways. With isSave it
 * puts the image at the start of a 4096-byte block filled with 0xFF. Without it, it emits
 * register/value byte pairs for registers 7–21 and 35–144 only. Several register values come from
 * the ParameterCalculation instance this class holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeTia.GigabitAdvanced;

namespace ObnoVan.GigabitAdvanced.Method
{
    /// <summary>
    /// 设置千兆网卡选项：打包发送、打包保存
    /// </summary>
    public class GigabitMethodProtocol
    {
        /// <summary>
        /// One ParameterCalculation is made per protocol object and reused for every encode.
        /// </summary>
        private ParameterCalculation calculate;
        public GigabitMethodProtocol()
        {
            calculate = new ParameterCalculation();
        }

        /// <summary>
        /// 打包发送;isSave为true，是dll保存；false，是直接发送
        /// </summary>
        /// <param name="m_vmMain"></param>
        /// <param name="isSave"></param>
        /// <param name="m_cgigabitSettingData"></param>
        /// <returns></returns>
        public byte[] GenRegDataForSend(MainViewModel m_vmMain, bool isSave, CGigabitSettingData m_cgigabitSettingData)
        {
            if (isSave)
            {
                // In the saved block, bytes 256 to 4095 keep 0xFF after the 256-byte image is
                // copied to the front.
                byte[] sendData = new byte[4096];
                for (int i = 0; i < 4096; i++)//全部给255再替换
                    sendData[i] = 255;

                byte[] sendTempData = VariableToRegbyte(m_vmMain,m_cgigabitSettingData);
                Array.Copy(sendTempData, sendData, sendTempData.Length);

                return sendData;
            }
            else
            {
                // Send mode gives 15 pairs for registers 7–21 and 110 pairs for registers 35–144.
                // That is 125 pairs, or 250 bytes.
                List<byte> sendData = new List<byte>();
           
                byte[] sendTempData = VariableToRegbyte(m_vmMain,m_cgigabitSettingData);
                // The loop counter is a byte and doubles as the register number, so each pair
                // starts with the register index, for example (7, RgbOrder).
                for (byte i = 7; i < 22; i++)
                {
                    sendData.Add(i);
                    sendData.Add(sendTempData[i]);
                }

                for (byte i = 35; i < 145; i++)
                {
                    sendData.Add(i);
                    sendData.Add(sendTempData[i]);
                }
               
                return sendData.ToArray();
            }
        }

        private byte[] VariableToRegbyte(MainViewModel m_vmMain,CGigabitSettingData Data)
        {
            byte[] sendData = new byte[256];
            byte[] tempData = new byte[4];
            // Red, green, blue and brightness come from the main view model's light model, not
            // from the settings object.
            sendData[7] = (byte)Data.RgbOrder;
            sendData[8] = m_vmMain.m_vmLight.LightModel.Light;
            sendData[9] = (byte)(Data.ChangeScanMoment);
           
            sendData[16] = m_vmMain.m_vmLight.LightModel.Red;
            sendData[17] = m_vmMain.m_vmLight.LightModel.Green;
            sendData[18] = m_vmMain.m_vmLight.LightModel.Blue;
           
            sendData[19] = (byte)(Data.AftergLowEndTime);
            // GclkPhase goes in the high nibble and DclkPhase in the low nibble. Phases 3 and 5
            // give 0x35. DclkPhase is not masked, so a value above 15 spills into the high nibble.
            sendData[20] = (byte)(Data.GclkPhase << 4 | Data.DclkPhase);
            // This is integer division. DotY 32 with DataGroup 2 gives 16, and a DataGroup of 0
            // throws.
            sendData[21] = (byte)(Data.DotY / Data.DataGroup);

            if (Data.NoSign == 1)//显示无符号
                sendData[35] |= (1 << 4);          
            sendData[38] = calculate.CChangeLineNum(Data.ChangeLineTime,Data.DclkDiv);
            sendData[39] = (byte)(Data.ChangeGrayTime);
            /* sendData[40]未定义*/
            sendData[48] = (byte)(Data.DclkDiv);
            sendData[49] = calculate.CDclk_div(Data.DutyRate,Data.DclkDiv);

            // & binds tighter than |, so this is LineDecoding<<5 | (ScanNumIndex & 0x1F).
            // LineDecoding 1 with ScanNumIndex 15 gives 0x2F.
            byte data = (byte)(Data.LineDecoding << 5 | Data.ScanNumIndex & 0x1f);
            sendData[57] = data;
            // BreakUpMuti 0 gives 16 and 3 gives 64. A value of 15 gives 256, which wraps to 0 in
            // the byte cast.
            sendData[60] = (byte)((Data.BreakUpMuti + 1) * 16);
            sendData[63] = (calculate.CGray_num(Data.GrayLevel));
            // CLoadCardDot returns four bytes, and only the first three are stored, in registers
            // 68–70.
            tempData = calculate.CLoadCardDot(Data);
            sendData[68] = tempData[0];
            sendData[69] = tempData[1];
            sendData[70] = tempData[2];
            sendData[71] = (byte)(Data.ChipType);
            sendData[72] = (byte)(Data.OECompensate);
            sendData[78] = m_vmMain.m_vmLight.LightModel.RedGain;
            sendData[80] = m_vmMain.m_vmLight.LightModel.GreenGain;
            sendData[82] = m_vmMain.m_vmLight.LightModel.BlueGain;
            sendData[87] = (byte)Data.FrameRate;

            sendData[96] = (byte)Data.Refnum;
            sendData[97] = calculate.CRouteMode(Data);
            sendData[98] = (byte)(Data.ExtendSet);//扩展寄存器设置
            // Each 16-bit value is stored high byte first by swapping BitConverter's output. On a
            // little-endian machine, LatNumA 0x0123 puts 0x01 in register 99 and 0x23 in register
            // 100.
            tempData = BitConverter.GetBytes(Data.LatNumA);
            sendData[99] = tempData[1];
            sendData[100] = tempData[0];
            tempData = BitConverter.GetBytes(Data.LatNumB);
            sendData[101] = tempData[1];
            sendData[102] = tempData[0];
            tempData = BitConverter.GetBytes(Data.OeDelayNum);
            sendData[103] = tempData[1];
            sendData[104] = tempData[0];
            tempData = BitConverter.GetBytes(Data.OeNum);
            sendData[105] = tempData[1];
            sendData[106] = tempData[0];
            sendData[107] = (byte)Data.OeMin;
            tempData = BitConverter.GetBytes(Data.WeightBasisA);
            sendData[108] = tempData[1];
            sendData[109] = tempData[0];
            tempData = BitConverter.GetBytes(Data.WeightBasisB);
            sendData[110] = tempData[1];
            sendData[111] = tempData[0];
            // Each interface takes two consecutive registers holding (order-1)*2 and that value
            // plus one. J1Order 3 writes 4 and 5.
            sendData[112] = calculate.CInterfaceOrder(Data.J1Order); ;
            sendData[113] =(byte)(calculate.CInterfaceOrder(Data.J1Order)+1);
            sendData[114] =calculate.CInterfaceOrder(Data.J2Order);
            sendData[115] = (byte)(calculate.CInterfaceOrder(Data.J2Order) + 1);
            sendData[116] = calculate.CInterfaceOrder(Data.J3Order);
            sendData[117] = (byte)(calculate.CInterfaceOrder(Data.J3Order) + 1);
            sendData[118] = calculate.CInterfaceOrder(Data.J4Order);
            sendData[119] = (byte)(calculate.CInterfaceOrder(Data.J4Order) + 1);
            sendData[120] = calculate.CInterfaceOrder(Data.J5Order);
            sendData[121] = (byte)(calculate.CInterfaceOrder(Data.J5Order) + 1);
            sendData[122] = calculate.CInterfaceOrder(Data.J6Order);
            sendData[123] = (byte)(calculate.CInterfaceOrder(Data.J6Order) + 1);
            sendData[124] = calculate.CInterfaceOrder(Data.J7Order);
            sendData[125] = (byte)(calculate.CInterfaceOrder(Data.J7Order) + 1);
            sendData[126] = calculate.CInterfaceOrder(Data.J8Order);
            sendData[127] = (byte)(calculate.CInterfaceOrder(Data.J8Order) + 1);
            sendData[128] = calculate.CInterfaceOrder(Data.J9Order);
            sendData[129] = (byte)(calculate.CInterfaceOrder(Data.J9Order) + 1);
            sendData[130] = calculate.CInterfaceOrder(Data.J10Order);
            sendData[131] = (byte)(calculate.CInterfaceOrder(Data.J10Order) + 1);
            sendData[132] = calculate.CInterfaceOrder(Data.J11Order);
            sendData[133] = (byte)(calculate.CInterfaceOrder(Data.J11Order) + 1);
            sendData[134] = calculate.CInterfaceOrder(Data.J12Order);
            sendData[135] = (byte)(calculate.CInterfaceOrder(Data.J12Order) + 1);
            // Register 144 is the last one set. It is also the last register the send-mode loop
            // copies.
            sendData[144] = calculate.CSingleDataIcNum(Data);

            return sendData;
        }

    }
}

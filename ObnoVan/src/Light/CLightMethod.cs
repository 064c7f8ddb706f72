/*
 * Reads and writes the main controller's lighting settings as 256-byte pages. Brightness, colour,
 * gain and the LED switch and lock go through WriteLightReg as address/value pairs, optionally to
 * the flash-offset address. The automatic brightness and colour-temperature schedules share entry
 * indices across two pages: ReadAutoLight decodes both into one CAutoLightModel, while
 * SendAutoLight and SendAutoColor each write one page. FastSearch reads the live sensor page, and
 * TimeAdjust writes the clock.
 */
using System;
using System.Collections.ObjectModel;
using SoldeTia.Light;

namespace ObnoVan.Light
{
    /// <summary>
    /// 亮度、颜色、电流增益、LED开关/锁定，自动亮度表，实时照度，校时。原代码中没有这些页地址，这里按灯光模型定为（同CMultiMethod，MCU页）：
    ///   0x10000700 灯光寄存器页：地址/值成对（0x01亮度 0x02-0x04红绿蓝 0x05-0x07红绿蓝增益 0x08 LED开关 0x09 LED锁定）
    ///   0x10000900 自动亮度页：[0]控制方式(0定时 1传感器) [1]使能(bit0定时 bit1传感器 bit2传感器优先) [2]定时条数 [3]传感器条数
    ///              定时第i条在16+i*4：时、分、亮度；传感器第i条在96+i*8：起始照度、终止照度（16位，低字节在前）、亮度
    ///   0x10000A00 自动色温页：[0]使能(bit0色温 bit1允许色温)；定时第i条在16+i*4、传感器第i条在96+i*4：色温序号、红、绿、蓝
    ///   0x10000B00 实时数据页（只读）：[0]传感器在线(1) [1-2]当前照度 [3]当前亮度 [4-6]当前红绿蓝
    ///   0x10000C00 校时页：年-2000、月、日、时、分、秒、星期
    ///   保存（固化）时写到同一地址 + 0x80000000
    /// </summary>
    public class CLightMethod
    {
        public const uint m_uLightPage = 0x10000700;
        public const uint m_uAutoLightPage = 0x10000900;
        public const uint m_uAutoColorPage = 0x10000A00;
        public const uint m_uLivePage = 0x10000B00;
        public const uint m_uTimePage = 0x10000C00;
        public const uint m_uFlashOffset = 0x80000000;
        /// <summary>
        /// This caps both timing and sensor entries. Twenty 4-byte timing entries end at byte 95,
        /// and twenty 8-byte sensor entries starting at 96 end at byte 255.
        /// </summary>
        private const int m_nMaxCount = 20;

        /// <summary>
        /// 色温（序号0为自定义）
        /// </summary>
        public string[] ColorTemArray = { "Custom", "2800K", "3200K", "4400K", "5000K", "5600K", "6000K", "6500K", "9300K" };

        #region 灯光
        public bool SendLightSet(CGaldefenSystem galdefen, CLightModel light, bool isSave)
        {
            // The three colours and the brightness go in one page, each as an address byte
            // followed by its value.
            return WriteLightReg(galdefen, new byte[] { 0x01, light.Light, 0x02, light.Red, 0x03, light.Green, 0x04, light.Blue }, isSave);
        }

        public bool SendCurrentSet(CGaldefenSystem galdefen, CLightModel light, bool isSave)
        {
            return WriteLightReg(galdefen, new byte[] { 0x05, light.RedGain, 0x06, light.GreenGain, 0x07, light.BlueGain }, isSave);
        }

        public bool SendLedSwitch(CGaldefenSystem galdefen, CLightModel light, bool isSave)
        {
            return WriteLightReg(galdefen, new byte[] { 0x08, (byte)(light.LedSwitch ? 1 : 0) }, isSave);
        }

        public bool SendLedLock(CGaldefenSystem galdefen, CLightModel light, bool isSave)
        {
            return WriteLightReg(galdefen, new byte[] { 0x09, (byte)(light.LedLock ? 1 : 0) }, isSave);
        }

        private bool WriteLightReg(CGaldefenSystem galdefen, byte[] byReg, bool isSave)
        {
            byte[] pageData = new byte[256];
            // The pairs start at byte 0, and the rest of the page stays zero.
            Array.Copy(byReg, pageData, byReg.Length);
            return galdefen.WriteMainPage((isSave ? m_uFlashOffset : 0) + m_uLightPage, pageData, 256);
        }
        #endregion

        #region 自动亮度
        public bool ReadAutoLight(ref CAutoLightModel model, CGaldefenSystem galdefen)
        {
            byte[] pageLight = new byte[256];
            byte[] pageColor = new byte[256];
            // Both pages must read successfully. Either failure returns false before the model is
            // touched.
            if (!galdefen.ReadMainPage(m_uAutoLightPage, pageLight, 256) || !galdefen.ReadMainPage(m_uAutoColorPage, pageColor, 256))
            {
                return false;
            }

            model.StartTiming = (pageLight[1] & 0x01) != 0;
            model.StartSensor = (pageLight[1] & 0x02) != 0;
            model.SensorPrior = (pageLight[1] & 0x04) != 0;
            model.StartColor = (pageColor[0] & 0x01) != 0;
            model.EnableColor = (pageColor[0] & 0x02) != 0;

            // The lists are rebuilt as new collections, so no entries from an earlier read remain.
            model.ListTimingModel = new ObservableCollection<CTimingModel>();
            // The count comes from byte 2, capped at 20. Timing entry i uses offset 16 + i × 4 on
            // both pages, which pairs its brightness half with its colour half.
            for (int i = 0; i < pageLight[2] && i < m_nMaxCount; i++)
            {
                CTimingModel timing = new CTimingModel();
                timing.No = i + 1;
                // Hour and minute are written with two digits, so 7 and 5 become "07:05". This is
                // the form SendAutoLight splits back on ':'.
                timing.StartTime = String.Format("{0:d2}:{1:d2}", pageLight[16 + i * 4], pageLight[17 + i * 4]);
                timing.Light = pageLight[18 + i * 4];
                timing.ColorTem = pageColor[16 + i * 4];
                timing.StrColorTem = ColorTemArray[timing.ColorTem % ColorTemArray.Length];
                timing.Red = pageColor[17 + i * 4];
                timing.Green = pageColor[18 + i * 4];
                timing.Blue = pageColor[19 + i * 4];
                model.ListTimingModel.Add(timing);
            }

            model.ListSensorModel = new ObservableCollection<CSensorModel>();
            for (int i = 0; i < pageLight[3] && i < m_nMaxCount; i++)
            {
                CSensorModel sensor = new CSensorModel();
                sensor.No = i + 1;
                // Lux is 16 bits, low byte first: 0xE8, 0x03 gives 1000.
                sensor.StartLux = pageLight[96 + i * 8] | pageLight[97 + i * 8] << 8;
                sensor.EndLux = pageLight[98 + i * 8] | pageLight[99 + i * 8] << 8;
                sensor.Light = pageLight[100 + i * 8];
                // Sensor entries use an 8-byte stride on the brightness page but a 4-byte stride
                // on the colour page.
                sensor.ColorTem = pageColor[96 + i * 4];
                sensor.StrColorTem = ColorTemArray[sensor.ColorTem % ColorTemArray.Length];
                sensor.Red = pageColor[97 + i * 4];
                sensor.Green = pageColor[98 + i * 4];
                sensor.Blue = pageColor[99 + i * 4];
                model.ListSensorModel.Add(sensor);
            }
            return true;
        }

        public bool SendAutoLight(CAutoLightModel model, CGaldefenSystem galdefen, int selectType)
        {
            byte[] pageData = new byte[256];
            // selectType is written unchanged as the control-mode byte.
            pageData[0] = (byte)selectType;
            pageData[1] = (byte)((model.StartTiming ? 0x01 : 0) | (model.StartSensor ? 0x02 : 0) | (model.SensorPrior ? 0x04 : 0));
            // The counts are capped at 20 so entries stay inside the page. List entries beyond
            // that are not sent.
            pageData[2] = (byte)Math.Min(model.ListTimingModel.Count, m_nMaxCount);
            pageData[3] = (byte)Math.Min(model.ListSensorModel.Count, m_nMaxCount);
            // Any parse failure returns false before the page is written. This covers a time
            // without ':', a non-numeric part or a value over 255.
            try
            {
                for (int i = 0; i < pageData[2]; i++)
                {
                    string[] szTime = model.ListTimingModel[i].StartTime.Split(':');
                    pageData[16 + i * 4] = Convert.ToByte(szTime[0]);
                    pageData[17 + i * 4] = Convert.ToByte(szTime[1]);
                    pageData[18 + i * 4] = (byte)model.ListTimingModel[i].Light;
                }
            }
            catch
            {
                return false;
            }
            for (int i = 0; i < pageData[3]; i++)
            {
                CSensorModel sensor = model.ListSensorModel[i];
                // Lux values are cut to 16 bits, low byte first, and brightness is cut to one
                // byte.
                pageData[96 + i * 8] = (byte)sensor.StartLux;
                pageData[97 + i * 8] = (byte)(sensor.StartLux >> 8);
                pageData[98 + i * 8] = (byte)sensor.EndLux;
                pageData[99 + i * 8] = (byte)(sensor.EndLux >> 8);
                pageData[100 + i * 8] = (byte)sensor.Light;
            }
            // This page is written without the flash offset.
            return galdefen.WriteMainPage(m_uAutoLightPage, pageData, 256);
        }

        public bool SendAutoColor(CAutoLightModel model, CGaldefenSystem galdefen, int selectType)
        {
            byte[] pageData = new byte[256];
            // Only the two enable bits are set in byte 0; bytes 1–15 stay zero.
            pageData[0] = (byte)((model.StartColor ? 0x01 : 0) | (model.EnableColor ? 0x02 : 0));
            // Timing and sensor colour data use their own offset ranges, so the two loops cannot
            // overwrite each other.
            for (int i = 0; i < model.ListTimingModel.Count && i < m_nMaxCount; i++)
            {
                CTimingModel timing = model.ListTimingModel[i];
                SetBytes(pageData, 16 + i * 4, timing.ColorTem, timing.Red, timing.Green, timing.Blue);
            }
            for (int i = 0; i < model.ListSensorModel.Count && i < m_nMaxCount; i++)
            {
                CSensorModel sensor = model.ListSensorModel[i];
                SetBytes(pageData, 96 + i * 4, sensor.ColorTem, sensor.Red, sensor.Green, sensor.Blue);
            }
            return galdefen.WriteMainPage(m_uAutoColorPage, pageData, 256);
        }

        private void SetBytes(byte[] pageData, int n, params int[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Each value is cut to its low byte.
                pageData[n + i] = (byte)values[i];
            }
        }

        /// <summary>
        /// 读实时照度和当前亮度、颜色；无传感器时返回false
        /// </summary>
        public bool FastSearch(ref CAutoLightModel model, CGaldefenSystem galdefen)
        {
            byte[] pageData = new byte[256];
            // The method fails when the read fails or byte 0 is not 1. In both cases the model is
            // left unchanged.
            if (!galdefen.ReadMainPage(m_uLivePage, pageData, 256) || pageData[0] != 1)
            {
                return false;
            }
            // Two bytes, low first, give the lux: 0x2C, 0x01 becomes "300".
            model.CurLux = (pageData[1] | pageData[2] << 8).ToString();
            model.CurLight = pageData[3];
            model.CurRed = pageData[4];
            model.CurGreen = pageData[5];
            model.CurBlue = pageData[6];
            return true;
        }

        public bool TimeAdjust(CGaldefenSystem galdefen, DateTime time)
        {
            byte[] pageData = new byte[256];
            // The year is stored as an offset from 2000, and DayOfWeek stores Sunday as 0.
            SetBytes(pageData, 0, time.Year - 2000, time.Month, time.Day, time.Hour, time.Minute, time.Second, (int)time.DayOfWeek);
            return galdefen.WriteMainPage(m_uTimePage, pageData, 256);
        }
        #endregion
    }
}

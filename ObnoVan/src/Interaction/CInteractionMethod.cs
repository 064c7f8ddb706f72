/*
 * Moves configuration and network identity bytes between the host and a device through
 * CGaldefenSystem page and register calls. Sensor configuration is fetched in two steps: a request
 * from CInteractionProtocol is written to a scan page, then a 256-byte scan page is read back. The
 * MCU settings are read from and written to the main page at CConstant.InteractionDataForMCU.
 * Reads decode that page into DisplayModel, and writes encode it from the setting view model and
 * DisplayModel. SendRealAddr pairs register addresses with the bytes of a given IPv4 address, this
 * host's first IPv4 address and its MAC, which the two private helpers look up.
 */
using log4net;
using System;
using System.Windows.Forms;
using ObnoVan.Interaction;
using ObnoVan.Utilities;
using Newtonsoft.Json;
using SoldeTia.Interaction;
using System.Net;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;

namespace ObnoVan.Interaction
{
    class CInteractionMethod
    {
        /// <summary>
        /// Needs byData to hold at least 256 bytes. The scan-page read is attempted only after the
        /// request write succeeds, and byData is filled only when both succeed, so on a false
        /// result it is left as it was.
        /// </summary>
        public bool ReadSensorConfiguration(CGaldefenSystem galdefen, byte[] byData)
        {
            bool ret = false;
            CInteractionProtocol proto = new CInteractionProtocol();
            byte[] readConfig = proto.GenReadConfiguration();
            byte[] tempByte = new byte[256];
            // Array.Copy needs the request to fit in 256 bytes; the bytes after it stay zero.
            Array.Copy(readConfig, tempByte, readConfig.Length);
            if (!galdefen.WriteScanPage(0, 0, 0, 0x400, false, tempByte)) return false;

            
            byte[] byteData = new byte[256];
            if (!galdefen.ReadScanPage(0, 0, 0, 0, 0x10500100, false, byteData)) return false;
            Array.Copy(byteData, byData, 256);
            ret = true;

            return ret;
        }

        public bool ReadConfigurationFromMCU(CGaldefenSystem galdefen,DisplayModel model)
        {
            byte[] byteData = new byte[256];
            if (!galdefen.ReadMainPage(CConstant.InteractionDataForMCU, byteData, 256)) return false;

            // Only fixed offsets are read: byte 1 for the work mode, byte 7 for the sensor count,
            // bytes 8 to 11 for two offsets and bytes 12 to 15 for the address.
            model.WorkMode = (int)byteData[1];
            model.SensorNum = (int)byteData[7];
            // Each offset is a 16-bit value, high byte first: bytes 0x01 and 0x2C give 1 * 256 +
            // 44 = 300, so results range from 0 to 65535.
            model.OffsetX = System.Convert.ToInt32(byteData[8]) * 256 + System.Convert.ToInt32(byteData[9]);
            model.OffsetY = System.Convert.ToInt32(byteData[10]) * 256 + System.Convert.ToInt32(byteData[11]);
            // Each of bytes 12 to 15 is printed in decimal and joined with dots, giving a dotted
            // IPv4 string.
            model.IpAddress = byteData[12].ToString() + "." + byteData[13].ToString() + "." + byteData[14].ToString() + "." + byteData[15].ToString();
            return true;
        }

        /// <summary>
        /// Runs viewModel.Control2SensorData first and returns false if it fails, before anything
        /// is encoded. Any exception from parsing or byte conversion below is printed to the
        /// console and becomes false, and no page write happens in that case.
        /// </summary>
        public bool WriteConfigurationToMCU(CGaldefenSystem galdefen,InteractionSettingViewModel viewModel, DisplayModel model, bool timeMode)
        {
            try
            {
                if (!viewModel.Control2SensorData()) return false;

                // model.IpAddress needs four dot-separated decimal parts of 0 to 255; fewer parts
                // or a bad value throws inside the try and the method returns false.
                string[] array = model.IpAddress.Split('.');


                // Settings are encoded as tag/value pairs: tag n, counting from 0x01, sits at
                // index 2(n-1) with its value at the next index, so RespondMode is the value of
                // tag 0x01 at index 1.
                byte[] byData = new byte[256];
                byData[0] = 0x01;
                byData[1] = (byte)viewModel.InteractionSettingModel.RespondMode;
                byData[2] = 0x02;
                if (timeMode) byData[3] = System.Convert.ToByte(1);
                else byData[3] = System.Convert.ToByte(0);
                byData[4] = 0x03;
                // Width is split into high byte then low: 300 gives 1 at index 5 and 44 at index
                // 7. A width of 65536 or more, or a negative one, makes Convert.ToByte throw
                // OverflowException, which ends in the catch.
                byData[5] = System.Convert.ToByte(viewModel.InteractionSettingModel.BoxWidth / 256);
                byData[6] = 0x04;
                byData[7] = System.Convert.ToByte(viewModel.InteractionSettingModel.BoxWidth % 256);
                byData[8] = 0x05;
                byData[9] = System.Convert.ToByte(viewModel.InteractionSettingModel.BoxHeight / 256);
                byData[10] = 0x06;
                byData[11] = System.Convert.ToByte(viewModel.InteractionSettingModel.BoxHeight % 256);
                byData[12] = 0x07;
                byData[13] = System.Convert.ToByte(viewModel.InteractionSettingModel.GroupIndex);
                // BitConverter.GetBytes gives the int in machine byte order; on a little-endian
                // machine msb[1] holds bits 8 to 15 and msb[0] bits 0 to 7. The offset is
                // therefore stored high byte first, the order ReadConfigurationFromMCU decodes,
                // and any bits above 16 are dropped.
                byte[] msb = BitConverter.GetBytes(model.OffsetX);
                byData[14] = 0x08;
                byData[15] = msb[1];
                byData[16] = 0x09;
                byData[17] = msb[0];
                msb = BitConverter.GetBytes(model.OffsetY);
                byData[18] = 0x0A;
                byData[19] = msb[1];
                byData[20] = 0x0B;
                byData[21] = msb[0];
                byData[22] = 0x0C;
                byData[23] = byte.Parse(array[0]);
                byData[24] = 0x0D;
                byData[25] = byte.Parse(array[1]);
                byData[26] = 0x0E;
                byData[27] = byte.Parse(array[2]);
                byData[28] = 0x0F;
                byData[29] = byte.Parse(array[3]);
                // Tags 0x10 to 0x1F fill indices 30 to 61, each followed by one sensor location's
                // nIndex; m_cSensorLocation must hold at least 16 entries and each nIndex must fit
                // in 0 to 255.
                for (int i = 0; i < 16; i++)
                {
                    byData[30 + i * 2] = (byte)(0x10 + i);
                    byData[30 + i * 2 + 1] = Convert.ToByte(viewModel.InteractionSettingModel.m_cSensorLocation[i].nIndex);
                }

                CInteractionProtocol proto = new CInteractionProtocol();                                                    
                byte[] temp = new byte[256];
                Array.Copy(byData, temp, byData.Length);
                if (!galdefen.WriteMainPage(CConstant.InteractionDataForMCU, temp, 256)) return false;

                return true;

            }
            catch (Exception ex)
            {
                Console.WriteLine("InteractionViewModel.SaveFile-->Exception:" + ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// bAddr and bData are parallel: entry k asks WriteMainFpgaReg to put bData[k] at register
        /// bAddr[k]. Fourteen entries are filled, registers 0x32 to 0x3F in a row, holding four
        /// bytes of ipAddr, four of this host's address and six of the MAC. The rest of both arrays
        /// stay zero.
        /// </summary>
        public bool SendRealAddr(CGaldefenSystem galdefen, string ipAddr)
        {
            try
            {
                string[] arrayIp = ipAddr.Split('.');
                string[] arrayServer = GetLocalIp().Split('.');
                // The MAC string must have six colon-separated hex pairs. When GetMacAddress
                // returns an empty string or its "unknow" fallback, the hex parse throws and the
                // catch returns false before any register write.
                string[] arrayMac = GetMacAddress().Split(':');
                byte[] bAddr = new byte[128];
                byte[] bData = new byte[128];
                int nIndex = 0;

                // Decimal 50, 51 and 52 equal 0x32, 0x33 and 0x34, so these addresses continue
                // straight into the hex ones that follow.
                bAddr[nIndex] = 50;
                bData[nIndex++] = byte.Parse(arrayIp[0]);
                bAddr[nIndex] = 51;
                bData[nIndex++] = byte.Parse(arrayIp[1]);
                bAddr[nIndex] = 52;
                bData[nIndex++] = byte.Parse(arrayIp[2]);
                bAddr[nIndex] = 0x35;
                bData[nIndex++] = byte.Parse(arrayIp[3]);
                bAddr[nIndex] = 0x36;
                bData[nIndex++] = byte.Parse(arrayServer[0]);
                bAddr[nIndex] = 0x37;
                bData[nIndex++] = byte.Parse(arrayServer[1]);
                bAddr[nIndex] = 0x38;
                bData[nIndex++] = byte.Parse(arrayServer[2]);
                bAddr[nIndex] = 0x39;
                bData[nIndex++] = byte.Parse(arrayServer[3]);

                bAddr[nIndex] = 0x3A;
                bData[nIndex++] = byte.Parse(arrayMac[0], System.Globalization.NumberStyles.AllowHexSpecifier);
                bAddr[nIndex] = 0x3B;
                bData[nIndex++] = byte.Parse(arrayMac[1], System.Globalization.NumberStyles.AllowHexSpecifier);
                bAddr[nIndex] = 0x3C;
                bData[nIndex++] = byte.Parse(arrayMac[2], System.Globalization.NumberStyles.AllowHexSpecifier);
                bAddr[nIndex] = 0x3D;
                bData[nIndex++] = byte.Parse(arrayMac[3], System.Globalization.NumberStyles.AllowHexSpecifier);
                bAddr[nIndex] = 0x3E;
                bData[nIndex++] = byte.Parse(arrayMac[4], System.Globalization.NumberStyles.AllowHexSpecifier);
                bAddr[nIndex] = 0x3F;
                bData[nIndex++] = byte.Parse(arrayMac[5], System.Globalization.NumberStyles.AllowHexSpecifier);

                return galdefen.WriteMainFpgaReg(bAddr, bData);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private string GetLocalIp()
        {
            IPAddress localIp = null;
            try
            {
                localIp = Dns.GetHostAddresses(Dns.GetHostName())
                .Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                .First();
            }
            catch (Exception ex)
            {
            }

            if (localIp == null)
                localIp = IPAddress.Parse("127.0.0.1");
            return localIp.ToString();
        }

        /// <summary>
        /// Queries WMI for network adapter configurations and returns the MacAddress of the first
        /// one with IPEnabled true, disposing each adapter object as it goes. It returns an empty
        /// string when no adapter is enabled and "unknow" when the query throws.
        /// </summary>
        private string GetMacAddress()
        {
            try
            {
                string MacAddress = "";
                using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                using (ManagementObjectCollection moc = mc.GetInstances())
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        MacAddress = mo["MacAddress"].ToString();
                        break;
                    }
                }
                return MacAddress;
            }
            catch
            {
                return "unknow";
            }
        }
    }
    
}

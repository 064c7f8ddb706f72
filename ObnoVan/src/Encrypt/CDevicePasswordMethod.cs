/*
 * Writes a password lock onto a device, and clears it again, through a CGaldefenSystem link that
 * the caller has already opened. Both methods take their 256-byte pages from CEncryptProtocol and
 * write the main-board page first. They then switch ports and rewrite the scan-board region by one
 * of two routes, chosen by CConstant.m_softVersion: the micro-page calls for AC200B and the
 * scan-page calls otherwise. Each step returns false at the first failed call, so no later step
 * runs after a failure.
 */
using System.Threading;
using System.Web.Script.Serialization;
using ObnoVan.Utilities;
using SolsaVo;
using SoldeTia.Encrypt;
using SoldeTia;

namespace ObnoVan.Encrypt
{
    internal class CDevicePasswordMethod
    {
        #region 加密
        /// <summary>
        /// Returns true only when every write, switch and erase succeeded. The model's Password
        /// must encode to at least four ASCII bytes, because both page builders read bytes 0 to 3.
        /// </summary>
        public bool EncryptDevice(CGaldefenSystem galdefen, CEncryptModel model)
        {
            CEncryptProtocol cEncryptProtocol = new CEncryptProtocol();
            byte[] byMainData = cEncryptProtocol.GetMainEncryptData(model);
            if (!galdefen.WriteMainPage(268437504, byMainData, 256))
                return false;
            byte[] bySDData = cEncryptProtocol.GetScanEncryptData(model);
            // An all-zero 256-byte page, written after the erase at the address just below
            // 0x808C0000.
            byte[] byData = new byte[256];
            if (CConstant.m_softVersion == SoftVersion.AC200B)
            {
                // Switches the port and then the display port before any micro-page write can
                // reach the scan board.
                if (!galdefen.SwitchPortEx(255))
                    return false;
                if (!galdefen.SwitchDisPortEx(240, 31, 255))
                    return false;
                if (!galdefen.WriteMicroPage(31, 511, 255, 0, false, bySDData))
                    return false;
                // Erases the region at 0x808C0000 before the flagged writes at and below it. The
                // thread then blocks for two seconds before writing again.
                if (!galdefen.EraseMicroFalsh(31, 511, 255, 0x808C0000, 0))
                    return false;
                Thread.Sleep(2000); 
                if (!galdefen.WriteMicroPage(31, 511, 255, 0x808BFF00, true, byData))
                    return false;
                // On this route the password page bySDData is written at 0x808C0000 after the zero
                // page.
                if (!galdefen.WriteMicroPage(31, 511, 255, 0x808C0000, true, bySDData))
                    return false;
            }
            else
            {
                if (!galdefen.SwitchPortEx(255))
                    return false;
                // On the non-AC200B route there is no display-port switch, and the same sequence
                // uses the scan-page calls.
                if (!galdefen.WriteScanPage(511, 255, 255, 0, false, bySDData))
                    return false;
                if (!galdefen.EraseScanFalsh(511, 255, 255, 0x808C0000, 0))
                    return false;
                Thread.Sleep(2000);
                if (!galdefen.WriteScanPage(511, 255, 255, 0x808BFF00, true, byData))
                    return false;
                if (!galdefen.WriteScanPage(511, 255, 255, 0x808C0000, true, byData))
                    return false;
            }
            return true;
        }

        #endregion

        #region 解密
        public bool DecryptDevice(CGaldefenSystem galdefen)
        {
            CEncryptProtocol cEncryptProtocol = new CEncryptProtocol();
            // Decrypt pages carry the same tag bytes as the encrypt pages, with 0xff in place of
            // each password byte.
            byte[] byMainData = cEncryptProtocol.GetMainDecryptData();
            byte[] bySDData = cEncryptProtocol.GetScanDecryptData();
            byte[] byData = new byte[256];
            // Only this failure, in either method, closes the serial link before returning false.
            if (!galdefen.WriteMainPage(268437504, byMainData, 256))
            {
                galdefen.CloseSerial();
                return false;
            }
            if (CConstant.m_softVersion == SoftVersion.AC200B)
            {
                if (!galdefen.SwitchPortEx(255))
                    return false;
                if (!galdefen.SwitchDisPortEx(240, 31, 255))
                    return false;
                if (!galdefen.WriteMicroPage(31, 511, 255, 0, false, bySDData))
                    return false;
                if (!galdefen.EraseMicroFalsh(31, 511, 255, 0x808C0000, 0))
                    return false;
                Thread.Sleep(2000);
                if (!galdefen.WriteMicroPage(31, 511, 255, 0x808BFF00, true, byData))
                    return false;
                if (!galdefen.WriteMicroPage(31, 511, 255, 0x808C0000, true, byData))
                    return false;
            }
            else
            {
                if (!galdefen.SwitchPortEx(255))
                    return false;
                if (!galdefen.WriteScanPage(511, 255, 255, 0, false, bySDData))
                    return false;
                if (!galdefen.EraseScanFalsh(511, 255, 255, 0x808C0000, 0))
                    return false;
                Thread.Sleep(2000);
                if (!galdefen.WriteScanPage(511, 255, 255, 0x808BFF00, true, byData))
                    return false;
                if (!galdefen.WriteScanPage(511, 255, 255, 0x808C0000, true, byData))
                    return false;
            }
            return true;
        }
        #endregion
    }
}

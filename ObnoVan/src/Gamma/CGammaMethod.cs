/*
 * Builds a gamma table and its control registers from a CGammaModel and writes them to hardware
 * through CGaldefenSystem. SendGammaToMain writes the 256-byte register page first, then writes
 * the 512-byte table as two 256-byte pages at consecutive addresses, and stops at the first write
 * that fails. SendGammaToDistributor writes the whole table in one call for the given distributor
 * type. Both methods pick a different base address when isSave is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SoldeTia.Gamma;
using ObnoVan.Utilities;
using ObnoVan.LedConnect;

namespace ObnoVan.Gamma
{
    public class CGammaMethod
    {
        /// <summary>
        /// 发送Gamma值到母版
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="gamma"></param>
        /// <returns></returns>
        public bool SendGammaToMain(CGaldefenSystem galdefen,CGammaModel gamma,bool isSave)
        {
            // GetGammaDataToSend always returns 512 bytes, so cutting it into 256-byte pieces
            // gives the two pages written below as listGammaRet[0] and listGammaRet[1].
            List<byte[]> listGammaRet = CGlobalFunction.SplitArray(GetGammaDataToSend(gamma),256, false);
            //写配置参数
            bool bRet = galdefen.WriteMainPage(0x10000000, GetGammaReg(gamma), 256);
            if(!bRet)
                return bRet;
            //写Gamma数据（保存时写到Flash：地址 + 0x80000000）
            uint uOffset = isSave ? CLedConnectMethod.m_uFlashOffset : 0;
            // The two table pages sit 0x100 apart (0x7900 and 0x7A00), which matches the 256-byte
            // page size.
            bRet = galdefen.WriteMainPage(uOffset + 0x00007900, listGammaRet[0], 256);
            if (!bRet)
                return bRet;

            bRet = galdefen.WriteMainPage(uOffset + 0x00007A00, listGammaRet[1], 256);
            return bRet;
        }

        /// <summary>
        /// 发送Gamma值到码板
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="gamma"></param>
        /// <returns></returns>
        public bool SendGammaToDistributor(CGaldefenSystem galdefen,byte byDisType,CGammaModel gamma,bool isSave)
        {           
            byte[] sendData = GetGammaDataToSend(gamma);
            uint dwFlashOffsetAddr = 0x1400;
            if (isSave)
            {
                // When saving, one fixed address is used in place of 0x1400, not an offset added
                // to it.
                dwFlashOffsetAddr = 0x808C2000;
            }
            return galdefen.WriteDisMemorryEx(0, 255, byDisType, 0x1F, dwFlashOffsetAddr, isSave, sendData, sendData.Length, null);
        }
        #region Utilities
        private byte[] GetGammaDataToSend(CGammaModel gamma)
        {
            // 256 entries at two bytes each. Missing entries stay zero, and a list longer than 256
            // would index past the array.
            byte[] gammaData = new byte[512];
            for (int i = 0; i < gamma.ListGammaData.Count; i++)
            {
                // Only the first two bytes of RED are kept, in BitConverter's machine byte order.
                // On a little-endian machine 0x0312 is stored as 0x12, 0x03.
                byte[] tmpData = BitConverter.GetBytes(gamma.ListGammaData[i].RED);
                gammaData[i * 2] = tmpData[0];
                gammaData[i * 2 + 1] = tmpData[1];
            }
            return gammaData;
        }

        private byte[] GetGammaReg(CGammaModel gamma)
        {
            // The page is laid out as register/value pairs (0x1A grey level, 0x1B gamma value,
            // 0x1C gamma level). The other 250 bytes stay zero, and each value is cut to its low
            // byte.
            byte[] regData = new byte[256];
            int index = 0;
            regData[index++] = 0x1A;
            regData[index++] = (byte)gamma.GrayLevel;
            regData[index++] = 0x1B;
            regData[index++] = (byte)gamma.GammaValue;
            regData[index++] = 0x1C;
            regData[index++] = (byte)gamma.GammaLevel;
            return regData;
        }
        #endregion
    }
}

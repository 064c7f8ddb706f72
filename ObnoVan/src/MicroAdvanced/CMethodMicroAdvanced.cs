/*
 * Sends settings, short command buffers and lookup tables held in a CMicroAdvancedData object to
 * board controllers through a CGaldefenSystem, and reads a saved set back into a file. Most
 * methods first take the controller type byte from m_byMicroType at m_nMicroTypeIndex. They then
 * call WriteMicroMemoryEx or WriteMicroPage with a target address and return false on the first
 * failed write, leaving earlier writes in place. Two address sets appear: low addresses written
 * with the flag false, and high addresses written with the flag true. The save methods and
 * ReadAdvanceDataFromMicro share the high set, so a table saved at one address is read back from
 * the same one. Short commands are 256-byte buffers written to address 0 whose first byte is a
 * command code.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ObnoVan.MicroAdvanced
{
    /// <summary>
    /// Holds no fields, so calls share no state; each method gets the system object, display type
    /// and data as arguments.
    /// </summary>
    class CMethodMicroAdvanced
    {
        /// <summary>
        /// Sends the buffer from GenOePolarity to address 0 with the flag false, using the fixed
        /// values 255, 31, 255, 511 that SendToScan's all-controller branch also uses, at whatever
        /// length GenOePolarity returns.
        /// </summary>
        public bool SendOePolarity(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData data)
        {
            byte[] byWriteTxt = data.GenOePolarity();
            //先获取所选灯板的类型
            byte micro = data.m_byMicroType[data.m_nMicroTypeIndex];
            //写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 重置RGB顺序
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool ResetRGBOrder(CGaldefenSystem galdefen, byte byDisType,SoldeTia.MicroAdvanced.CMicroAdvancedData data)
        {
            // Command buffer: byte 0 is the code 0x07 and byte 1 is 0. The other 254 bytes stay
            // zero because a new array is zero-filled, and all 256 bytes are written.
            byte[] byWriteTxt = new byte[256];
            byWriteTxt[0]=0x07;
            byWriteTxt[1] = 0;
            //先获取所选灯板的类型
            byte micro = data.m_byMicroType[data.m_nMicroTypeIndex];
            //写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Pads the caller's bytes to one fixed 256-byte page and writes it to address 0 in memory
        /// only, with the flag false.
        /// </summary>
        public bool SendDebugReg(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data)
        {
            ///数据转化
            byte[] byWriteTxt = new byte[256];
            // Throws if data is null or longer than 256 bytes. Shorter data leaves trailing zeros:
            // 10 bytes of input give bytes 10 to 255 as zero.
            Array.Copy(data, byWriteTxt, data.Length);

            ///发数据给Micro,保存在内存中
            //先获取所选灯板的类型
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            //写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds command 73, whose byte 1 is a bit field. Bit 0 means correction is on, bit 1 is
        /// set for precision value 0 and bit 2 for precision value 1, and bit 3 is set for mode 1.
        /// Example: correction on, precision 1 and mode 1 give 0x01 | 0x04 | 0x08 = 0x0D.
        /// </summary>
        public bool SendAdjustEn(CGaldefenSystem galdefen,byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData)
        {
            byte[] byWriteTxt = new byte[256];
            byWriteTxt[0] = 73;//指令
            // Byte 1 is assigned here rather than OR-ed, so this step has to stay ahead of the
            // flag steps below, or it would wipe them.
            if (scanData.m_bCorrection)
            {
                byWriteTxt[1] = 1;///写参数
            }
            else
            {
                byWriteTxt[1] = 0;
            }
            ///写入精度、
            if (scanData.m_nCorectionPrecise == 0)///8位精度
            {
                // A precision value other than 0 or 1 leaves both bit 1 and bit 2 clear.
                byWriteTxt[1] |= 0x02;
            }
            else if (scanData.m_nCorectionPrecise == 1)//16位精度
            {
                byWriteTxt[1] |= 0x04;
            }
            ////写入模式，根据模式的不同，外围读取数据的时候，读取的顺发也不一样
            if (scanData.m_nCorectionMode==1)
            {
                // Only mode 1 sets bit 3; any other mode value goes out the same as 0.
                byWriteTxt[1] |= 0x08;//0、左右1-2再2-3；1、1-3再2
            }
            //先获取所选灯板的类型
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            //写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存Gamma参数
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="scanData"></param>
        /// <returns></returns>
        public bool SendDebugGamma(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data,bool isSave)
        {
            ///先获取所选灯板的类型
            byte anim = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            // The save path writes to 2156662784 with the flag true, and the other path writes to
            // 4096 with the flag false. SendGammaToScan picks between the same two addresses in
            // the same way, and data is sent at its own length with no padding.
            if (isSave)
            {
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    anim, 2156662784, true, data,
                    data.Length, null))
                {
                    return false;
                }
            }
            else
            {
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    anim, 4096, false, data,
                    data.Length, null))
                {
                    return false;
                }
            }          
            return true;
        }
        /// <summary>
        /// 发送灰度表参数
        /// </summary>
        /// <param name="scanData"></param>
        /// <returns></returns>
        public bool SendDebugGray(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data)
        {
            // Splits the table into 256-byte pages and writes them in turn at consecutive
            // addresses starting at 69632, the gray table address SendToScan also uses. Example:
            // 600 bytes give pages of 256, 256 and 88 bytes at 69632, 69888 and 70144.
            List<byte[]> list = SplitArray<byte>(data, 256);
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            // Empty data gives an empty list, so nothing is written and the method returns true.
            for (int i = 0; i < list.Count; i++)
            {
                // Keeping the table within 1024 bytes keeps its pages below 70656, the address
                // where SendDebugPwm starts.
                uint address = Convert.ToUInt32(69632 + i * 256);
                // WriteMicroPage takes only the 31 and 511 selectors and no display type. A failed
                // page ends the loop, and the pages already written stay.
                if(false == galdefen.WriteMicroPage(31,511, micro, address, false, list[i]))
                {
                    return false;
                }
            }
            return true;
        }
        public bool SendDebugPwm(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data)
        {
            // Same paging as SendDebugGray with pages from 70656. Example: the fourth page (i = 3)
            // lands at 70656 + 768 = 71424.
            List<byte[]> list = SplitArray<byte>(data, 256);
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            for (int i = 0; i < list.Count; i++)
            {
                uint address = Convert.ToUInt32(70656 + i*256);
                if (false == galdefen.WriteMicroPage(31, 511, micro, address, false, list[i]))
                {
                    return false;
                }
            }
            return true;
        }
        public bool SendDebugScanDot(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data)
        {
            // Pages start at 8192, the scan dot address in SendToScan. SendStartScanDot reuses
            // this method for the default scan dot table.
            List<byte[]> list = SplitArray<byte>(data, 256);
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            for (int i = 0; i < list.Count; i++)
            {
                uint address = Convert.ToUInt32(8192 + i * 256);
                if (false == galdefen.WriteMicroPage(31, 511, micro, address, false, list[i]))
                {
                    return false;
                }
            }
            return true;
        }
        public bool SendNCPinTable(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanData, byte[] data)
        {
            // Pages start at 71680, the NC pin table address SendToScan also uses.
            List<byte[]> list = SplitArray<byte>(data, 256);
            byte micro = scanData.m_byMicroType[scanData.m_nMicroTypeIndex];
            for (int i = 0; i < list.Count; i++)
            {
                uint address = Convert.ToUInt32(71680 + i * 256);
                if (false == galdefen.WriteMicroPage(31, 511, micro, address, false, list[i]))
                {
                    return false;
                }
            }
            return true;
        }
        #region 分割数组，提供泛型函数，参数无限制
        /// <summary>
        /// 分割数组，提供泛型函数，参数无限制
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <param name="data">传入的T[]数组</param>
        /// <param name="size">分割后每组的大小</param>
        /// <returns>返回分割后的T[]</returns>
        private List<T[]> SplitArray<T>(T[] data, int size)
        {
            // Cuts data into data.Length / size full chunks, then one shorter chunk for any
            // remainder, each a fresh copy. Example: 600 items with size 256 give 2 full chunks
            // from offsets 0 and 256. Then 600 % 256 = 88 items are copied from offset 600 - 88 =
            // 512.
            List<T[]> list = new List<T[]>();
            // A size of 0 throws DivideByZeroException, and null data throws at the Length access.
            for (int i = 0; i < data.Length / size; i++)
            {
                T[] item = new T[size];
                Array.Copy(data, i * size, item, 0, size);
                list.Add(item);
            }
            // Without this step the last 88 items in the example would be dropped. When the length
            // is an exact multiple of size, no short chunk is added.
            if (0 != data.Length % size)//还有多余出来的，不够一块的,单独处理
            {
                T[] item = new T[data.Length % size];
                Array.Copy(data, data.Length - data.Length % size, item, 0, data.Length % size);
                list.Add(item);
            }
            return list;
        }
        #endregion
        /// <summary>
        /// Writes the full set to memory only, with the flag false: register data at 0, then gray
        /// at 69632, PWM at 70656, gamma at 4096, scan dots at 8192 and NC pins at 71680. The
        /// writes run in that order, and the first failure returns false with the earlier tables
        /// already written.
        /// </summary>
        public bool SendToScan(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData ScanData, SoldeTia.MicroAdvanced.SelectMicroData select)
        {
            //先获取所选灯板的类型
            byte micro = ScanData.m_byMicroType[ScanData.m_nMicroTypeIndex];
            //写入内存中
            if (select.m_isAllMicro)//如果是所有，那么不管是几级的，都是相同的
            {
                // All-controller branch: one write per table with the fixed values 255, 31, 255,
                // 511, each buffer built once.
                byte[] byWriteTxt = ScanData.GenRegDataForSend();
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 0, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }

                //发送灰度表
                byWriteTxt = ScanData.GetGrayTableForSend();
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 69632, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }
                //发送PWM表
                byWriteTxt = ScanData.GetPwmTableForSend();
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 70656, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }
                //发送栅极表
                byWriteTxt = ScanData.GetGammaTableForSend();
                if (false == galdefen.WriteMicroMemoryEx(0,255 , byDisType,31, 255, 511,
                    micro,4096, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }
                //发送扫描点表
                byWriteTxt = ScanData.GetScanDotForSend();
                if (false == galdefen.WriteMicroMemoryEx(0, 255,byDisType ,31, 255, 511,
                    micro, 8192, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }
                //发送NC引脚表
                byWriteTxt = ScanData.GetNcTableFortSend();
                if (false == galdefen.WriteMicroMemoryEx(0, 255,byDisType , 31, 255, 511,
                    micro, 71680, false, byWriteTxt,
                    byWriteTxt.Length, null))
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Per-controller branch: main port, display index and display port come from the
                // selection and are the same on each pass; only the controller index changes. An
                // empty m_listMicroIndex writes nothing and returns true.
                for (int i=0;i< select.m_listMicroIndex.Count;i++)
                {
                    int nMainPort = select.m_nMainPort;
                    int nDisIndex =  select.m_nDisIndex;
                    int nDisPort =  select.m_nDisPort;
                    int nMicroIndex = select.m_listMicroIndex[i];
                    // Each buffer is rebuilt for every selected controller, in the same order as
                    // the all branch.
                    byte[] byWriteTxt = ScanData.GenRegDataForSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 0, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }

                    //发送灰度表
                    byWriteTxt = ScanData.GetGrayTableForSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 69632, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }
                    //发送PWM表
                    byWriteTxt = ScanData.GetPwmTableForSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 70656, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }
                    //发送栅极表
                    byWriteTxt = ScanData.GetGammaTableForSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 4096, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }
                    //发送扫描点表
                    byWriteTxt = ScanData.GetScanDotForSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 8192, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }
                    //发送NC引脚表
                    byWriteTxt = ScanData.GetNcTableFortSend();
                    if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 71680, false, byWriteTxt,
                        byWriteTxt.Length, null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Like SendToScan, but after the register write to memory at 0 it writes the saved
        /// register buffer and each table to the high addresses with the flag true.
        /// ReadAdvanceDataFromMicro reads back from that same address set.
        /// </summary>
        public bool SaveToScan(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData ScanData, SoldeTia.MicroAdvanced.SelectMicroData select)
        {
            //先获取所选灯板的类型
            byte micro = ScanData.m_byMicroType[ScanData.m_nMicroTypeIndex];
            //写入内存中
            bool ret;
            if (select.m_isAllMicro)//如果是所有，那么不管是几级的，都是相同的
            {
                byte[] sendData = ScanData.GenRegDataForSend();
                ret = galdefen.WriteMicroMemoryEx(0, 255,byDisType , 31, 255, 511,
                    micro, 0, false, sendData,
                    sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }

                // Register data goes out twice. The plain buffer goes to memory address 0 first,
                // then the buffer built with true goes to 2156658688, which
                // ReadAdvanceDataFromMicro reads 4096 bytes from.
                sendData = ScanData.GenRegDataForSend(true);
                ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 2156658688, true, sendData,
                    sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }
                ///发送灰度表
                sendData = ScanData.GetGrayTableForSend();
                ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 2156679168, true, sendData,
                    sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }
                ///发送PWM表
                sendData = ScanData.GetPwmTableForSend();
                ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 2156683264, true, sendData,
                    sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }
                ///发送栅极表
                sendData = ScanData.GetGammaTableForSend();
                ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, 2156662784, true, sendData,
                    sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }
                ///发送扫描点表
                sendData = ScanData.GetScanDotForSend();
                // Controller types emMicro6, emMicro8 and emMicro2 keep their scan dots at
                // 2156691456, and the other types use 2156670976. ReadAdvanceDataFromMicro makes
                // the same choice, so the two type lists must stay in step.
                if (micro == (byte)SolsaVo.EMicroType.emMicro6
                    || micro == (byte)SolsaVo.EMicroType.emMicro8
                    || micro == (byte)SolsaVo.EMicroType.emMicro2)
                {
                    ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                      micro, 2156691456, true, sendData,
                      sendData.Length, null);
                }
                else
                {
                    int nSendDataLen = sendData.Length;
                    // In this branch the other types send at most 8192 bytes. Example: a
                    // 10000-byte table sends only its first 8192 bytes, the same size as the
                    // buffer ReadAdvanceDataFromMicro reads back.
                    if (nSendDataLen > 8192)
                        nSendDataLen = 8192;

                    ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                      micro, 2156670976, true, sendData,  
                      nSendDataLen, null);
                }       
                if (false == ret)
                {
                    return false;
                }

                // The NC pin table is the last write, so a true result means all seven writes
                // succeeded.
                sendData = ScanData.GetNcTableFortSend();
                ret = galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                      micro, 2156687360, true, sendData,
                      sendData.Length, null);
                if (false == ret)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // The per-controller branch repeats the same seven writes for each selected index.
                // Here the scan dot write sends the full table length for every type.
                for (int i = 0; i < select.m_listMicroIndex.Count; i++)
                {
                    int nMainPort = select.m_nMainPort;
                    int nDisIndex = select.m_nDisIndex;
                    int nDisPort = select.m_nDisPort;
                    int nMicroIndex = select.m_listMicroIndex[i];

                    byte[] sendData = ScanData.GenRegDataForSend();
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 0, false, sendData,
                        sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }

                    sendData = ScanData.GenRegDataForSend(true);
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 2156658688, true, sendData,
                        sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }
                    ///发送灰度表
                    sendData = ScanData.GetGrayTableForSend();
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 2156679168, true, sendData,
                        sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }
                    ///发送PWM表
                    sendData = ScanData.GetPwmTableForSend();
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 2156683264, true, sendData,
                        sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }
                    ///发送栅极表
                    sendData = ScanData.GetGammaTableForSend();
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                        micro, 2156662784, true, sendData,
                        sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }
                    ///发送扫描点表
                    sendData = ScanData.GetScanDotForSend();
                    // Same type test as the all branch, so address choice does not depend on which
                    // branch runs.
                    if (micro == (byte)SolsaVo.EMicroType.emMicro6
                        || micro == (byte)SolsaVo.EMicroType.emMicro8
                        || micro == (byte)SolsaVo.EMicroType.emMicro2)
                    {
                        ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                            micro, 2156691456, true, sendData,
                            sendData.Length, null);
                    }
                    else
                    {
                        ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                          micro, 2156670976, true, sendData,
                          sendData.Length, null);
                    }       
                    if (false == ret)
                    {
                        return false;
                    }
                    sendData = ScanData.GetNcTableFortSend();
                    ret = galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                          micro, 2156687360, true, sendData,
                          sendData.Length, null);
                    if (false == ret)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 发送校正区 数据到灯板中
        /// </summary>
        /// <param name="byAdjustData">校正数据,要发送的数据</param>
        /// <param name="isSave">是否保存在扫描单元中 ,true保存再Flash中</param>
        /// <returns></returns>
        public bool SendAdjustToScan(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData ScanData, byte[] byAdjustData, int nMainPort, int nDisIndex, int nDisPort, int nMicroIndex, bool isSave)
        {
            //先获取所选灯板的类型
            byte micro = ScanData.m_byMicroType[ScanData.m_nMicroTypeIndex];

            ///这里的地址，需要灯板固件的配合 
            uint writeAddress = (uint)128 * 1024;///128K写到上位机

            // Memory writes go to 131072 (128 * 1024) with the flag false. Saving switches to
            // 2156724224 and passes isSave as the flag, so address and flag always change
            // together.
            if (isSave)///写到Flash中
            {
                writeAddress = 2156724224;
            }

            // Targets the one controller named by the port and index parameters, and sends
            // byAdjustData at its own length.
            if (false == galdefen.WriteMicroMemoryEx(0, nMainPort, byDisType, nDisIndex, nDisPort, nMicroIndex,
                micro, writeAddress, isSave, byAdjustData,
                byAdjustData.Length, null))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 保存扫描参数，只发送寄存器参数
        /// </summary>
        /// <param name="ScanData"></param>
        /// <returns></returns>
        public bool SaveScanCardReg(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData ScanData)
        {
            //先获取所选灯板的类型
            byte micro = ScanData.m_byMicroType[ScanData.m_nMicroTypeIndex];
            //写入内存中
            byte[] byWriteTxt = ScanData.GenRegDataForSend();
            // Same first two writes as SaveToScan: the register buffer to memory at 0, then the
            // buffer from GenRegDataForSend(true) to 2156658688. No tables are sent.
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }

            byWriteTxt = ScanData.GenRegDataForSend(true);
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 2156658688, true, byWriteTxt,
                byWriteTxt.Length, null))///保存在Flash中
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 发送显示屏的原点电流，设置为原点
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <returns></returns>
        public bool SendOrigin(CGaldefenSystem galdefen, byte byDisType)
        {
            // Uses WriteDisMemorryEx rather than the controller writes and sends zero-filled
            // buffers to two addresses. Both writes are attempted even when the first fails, and
            // the result is false if either one fails.
            bool ret = true;
            byte[] byWriteTxt = new byte[256];
            if (false == galdefen.WriteDisMemorryEx(0, 0, byDisType, 0, 806912,
                false, byWriteTxt, 256, null))
            {
                ret= false;
            }
            // This buffer holds 8192 zero bytes, but only 256 is passed as the length.
            byWriteTxt = new byte[8192];
            if (false == galdefen.WriteDisMemorryEx(0, 0, byDisType, 0, 794624,
               false, byWriteTxt, 256, null))
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// 扫描点表启动
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="scanPar"></param>
        /// <returns></returns>
        public bool SendStartScanDot(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData scanPar)
        {
            // Builds the default table from scanPar and sends it as 256-byte pages from 8192
            // through SendDebugScanDot.
            byte[] byWriteTxt = scanPar.GetDefaultScanDot();
            return SendDebugScanDot(galdefen, byDisType, scanPar, byWriteTxt);
        }
        /// <summary>
        /// 读取驱动IC参数进行监视
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="nMainIndex"></param>
        /// <param name="nReduDisIndex"></param>
        /// <returns></returns>
        public bool SendDisMdix(CGaldefenSystem galdefen, byte byDisType, int nMainIndex, int nReduDisIndex)
        {
            byte[] byWriteTxt = new byte[256];
            // Command 0x25 with byte 1 set to 1; ResetDisMdix sends the same code with 0.
            byWriteTxt[0] = 0x25;
            byWriteTxt[1] = 1;//进入调试模式
            bool bRet = false;
            // The port has to be switched before the write, since WriteDisPage takes no main port
            // argument. The page then goes to nReduDisIndex at address 0.
            galdefen.SwitchPortEx(nMainIndex);
            if (false == galdefen.WriteDisPage(byDisType, nReduDisIndex, 0, false, byWriteTxt))
            {
                bRet = false;
            }
            else
            {
                bRet = true;
            }
            // Blocks the calling thread for 5000 ms whether or not the write worked, so a caller
            // on a UI thread freezes for that time.
            Thread.Sleep(5 * 1000);
            return bRet;
        }

        /// <summary>
        /// 退出驱动IC参数监视
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        public bool ResetDisMdix(CGaldefenSystem galdefen, byte byDisType)
        {
            byte[] byWriteTxt = new byte[256];
            byWriteTxt[0] = 0x25;
            byWriteTxt[1] = 0;// 退出调试模式
            // Writes to display index 31 without switching port first. The write's result is not
            // checked, so the method returns true in every case.
            galdefen.WriteDisPage(byDisType, 31, 0, false, byWriteTxt);

            return true;
        }
        /// <summary>
        /// 读取内存中的数据到本地
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="strFileName"></param>
        /// <param name="byMicroType"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        public bool ReadAdvanceDataFromMicro(ObnoVan.CGaldefenSystem galdefen,byte byDisType, string strFileName,
            byte byMicroType,
            SoldeTia.MicroAdvanced.SelectMicroData select)
        {
            int nMainPort = select.m_nMainPort;
            int nDisIndex = select.m_nDisIndex;
            int nDisPort = select.m_nDisPort;
            // Reads only the first selected controller; an empty m_listMicroIndex throws
            // ArgumentOutOfRangeException.
            int nMicroIndex = select.m_listMicroIndex[0];
            ///读出寄存器数据
            byte[] byRet = new byte[4096];
            // Uses the byMicroType parameter rather than a lookup in a data object. This reads
            // 4096 bytes from the saved register address, and any failed read returns false before
            // the file is written.
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, 2156658688,
                  true, byRet, 4096, null))
            {
                return false;
            }
            ///读取灰度表2156679168
            byte[] byRetGray = new byte[1024];
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, 2156679168,
                  true, byRetGray, byRetGray.Length, null))
            {
                return false;
            }
            ///读取pwm表2156683264
            byte[] byRetPWM = new byte[1024];
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, 2156683264,
                  true, byRetPWM, byRetPWM.Length, null))
            {
                return false;
            }
            ///读取GAMMA 表2156662784 (256个值, 与写入的长度相同)
            byte[] byRetGamma = new byte[512];
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, 2156662784,
                  true, byRetGamma, byRetGamma.Length, null))
            {
                return false;
            }
            ///读取扫描点 2156670976 (灯板类型2/6/8保存在2156691456)
            byte[] byRetScanDot = new byte[8192];
            // This type test matches SaveToScan's, so a scan dot table saved there is read from
            // the same address.
            bool bDotHigh = byMicroType == (byte)SolsaVo.EMicroType.emMicro6
                || byMicroType == (byte)SolsaVo.EMicroType.emMicro8
                || byMicroType == (byte)SolsaVo.EMicroType.emMicro2;
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, bDotHigh ? 2156691456 : 2156670976,
                  true, byRetScanDot, byRetScanDot.Length, null))
            {
                return false;
            }
            ///读取NC引脚表 2156687360
            byte[] byScanPin = new byte[512];
            if (false == galdefen.ReadMicroMemoryEx(nMainPort, byDisType, nDisIndex,
                nDisPort, nMicroIndex, byMicroType, 2156687360,
                  true, byScanPin, byScanPin.Length, null))
            {
                return false;
            }
            ///转化数据
            SoldeTia.MicroAdvanced.CMicroAdvancedData cScanData = new SoldeTia.MicroAdvanced.CMicroAdvancedData();
            ///设置寄存器
            byte[] byRegData = new byte[256];
            // The first 256 bytes of the register block feed RegbyteToVariable, and bytes 2048 to
            // 3071 feed RegbyteToSoftData; the remaining bytes are not read from.
            Array.Copy(byRet, byRegData, byRegData.Length);
            cScanData.RegbyteToVariable(byRegData);
            ///设置软件参数
            byte[] bySoftData = new byte[1024];
            Array.Copy(byRet, 2048, bySoftData, 0, bySoftData.Length);
            cScanData.RegbyteToSoftData(bySoftData);
            ///设置Gamma表
            cScanData.m_byGamaTable = byRetGamma;
            ///设置灰度表
            cScanData.m_byGrayTable = byRetGray;
            ///设置PWM表
            cScanData.m_byPWMTable = byRetPWM;
            ///设置扫描点
            cScanData.GetScanDotFormCardData(byRetScanDot);
            ///设置引脚表
            cScanData.m_byPinNCArray = byScanPin;
            // The read buffers are assigned directly as the new object's tables before saving, so
            // those tables take the read sizes: 512 bytes for gamma, 1024 for gray and PWM, and
            // 512 for NC pins.
            cScanData.SaveFile(strFileName);
            return true;
        }
        /// <summary>
        /// 灯板重新启动
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool RestartScan(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData data)
        {
            byte[] byWriteTxt = new byte[256];
            // Command 0x23 with byte 1 set to 0x20; InitionScan sends the same code with 0x01.
            byWriteTxt[0] = 0x23;
            byWriteTxt[1] = 0x20;
            ////先获取所选灯板的类型
            byte micro = data.m_byMicroType[data.m_nMicroTypeIndex];
            ///写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 灯板初始化
        /// </summary>
        /// <param name="galdefen"></param>
        /// <param name="byDisType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool InitionScan(CGaldefenSystem galdefen,byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData data)
        {
            byte[] byWriteTxt = new byte[256];
            // Same command 0x23 as RestartScan, here with byte 1 = 0x01, written to address 0 with
            // the flag false.
            byWriteTxt[0] = 0x23;
            byWriteTxt[1] = 0x01;
            ////先获取所选灯板的类型
            byte micro = data.m_byMicroType[data.m_nMicroTypeIndex];
            ///写入内存中
            if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                micro, 0, false, byWriteTxt,
                byWriteTxt.Length, null))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gamma write for either all controllers or a selection. Address and flag follow isSave
        /// the same way as in SendDebugGamma.
        /// </summary>
        public bool SendGammaToScan(CGaldefenSystem galdefen, byte byDisType, SoldeTia.MicroAdvanced.CMicroAdvancedData cMicroData, 
            byte[] data, SoldeTia.MicroAdvanced.SelectMicroData select,bool isSave)
        {
            ///转化数据
            byte micro = cMicroData.m_byMicroType[cMicroData.m_nMicroTypeIndex];
            // The address is 4096 in memory, or 2156662784 when isSave is true. isSave is also
            // passed as the write flag.
            uint nAddr = 4096;
            if (isSave)///如果是保存
            {
                nAddr = 2156662784;
            }
            //写入内存中
            if (select.m_isAllMicro)//如果是所有，那么不管是几级的，都是相同的
            {
                if (false == galdefen.WriteMicroMemoryEx(0, 255, byDisType, 31, 255, 511,
                    micro, nAddr, isSave, data,
                    data.Length, null))
                {
                    return false;
                }
                return true;
            }
            else
            {
                // An empty selection list returns true without writing, and a failure stops before
                // the rest of the list.
                for (int i = 0; i < select.m_listMicroIndex.Count; i++)
                {
                    int nMainPort = select.m_nMainPort;
                    int nDisIndex = select.m_nDisIndex;
                    int nDisPort = select.m_nDisPort;
                    int nMicroIndex = select.m_listMicroIndex[i];
                    if (false == galdefen.WriteMicroMemoryEx(0,nMainPort, byDisType, nDisIndex,nDisPort, nMicroIndex,
                        micro, nAddr, isSave, data,
                        data.Length, null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

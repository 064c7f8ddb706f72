/*
 * Sends a firmware image to one of several controller boards through a CGaldefenSystem and returns
 * whether the transfer and its checks succeeded. SendUpgradeData chooses a private routine from
 * the controller and upgrade type. The main-controller and MDEA routines split the image into
 * 256-byte pages, write them at fixed addresses, and follow with register writes. The distributor,
 * scan-board and micro routines add a 256-byte page holding the current time, pass the whole
 * buffer to one erase-and-write call, and read that page back to confirm the write. After a
 * confirmed match these routines send the same restart page five times, and every routine returns
 * false at the first failed call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Threading;
using System.ComponentModel;

using share;
using SoldeTia;
using SoldeTia.OnlineUpgrade;
using ObnoVan.Utilities;

using log4net;


namespace ObnoVan.OnlineUpgrade
{
    /// <summary>
    /// Holds no instance state, only a constant, so one instance can serve many upgrades; each call
    /// still blocks its thread for whole seconds at a time.
    /// </summary>
    public class CUpgradeMethod
    {
        /// <summary>
        /// Number of one-second waits SendFpgaUpgrade makes while the serial link is closed; it
        /// also shifts that routine's progress numbers, so the total reported at Begin grows by
        /// this value.
        /// </summary>
        private const int m_nSleepTime = 30;

        /// <summary>
        /// Routes one upgrade by controller c and type u. byHead is read only by the MDEA MCU path
        /// (bytes 4 and 5), and byDistributorType only by the distributor and micro paths. Any
        /// combination not listed, such as a main controller with an MDEA type, returns false
        /// without touching the device.
        /// </summary>
        public bool SendUpgradeData(CGaldefenSystem galdefen,
                                    byte byDistributorType,
                                    byte[] byHead,
                                    byte[] byUpgradeData,
                                    ControllerType c,
                                    UpgradeType u,
                                    BackgroundWorker bw
                                    )
        {
            if (c == ControllerType.eController_MainCtrl)
            {
                // Imp and Relay FPGA images go through the same routine and the same addresses;
                // the type only selects the branch.
                if (u == UpgradeType.eUpgradeType_ImpFpga || u == UpgradeType.eUpgradeType_RelayFpga)
                {
                    return SendFpgaUpgrade(galdefen, byHead, byUpgradeData, bw);
                }
                else if (u == UpgradeType.eUpgradeType_ImpMcu || u == UpgradeType.eUpgradeType_RelayMcu)
                {
                    return SendMainMcuUpgrade(galdefen, byHead, byUpgradeData, bw);
                }
            }
            else if (c == ControllerType.eController_Mdea)
            {
                if (u == UpgradeType.eUpgradeType_MdeaMcu)
                {
                    return SendMdeaMcuUpgrade(galdefen, byHead, byUpgradeData, bw); 
                }
                else if (u == UpgradeType.eUpgradeType_MdeaFpga)
                {
                    return SendFpgaUpgrade(galdefen, byHead, byUpgradeData, bw);
                }
            }
            else if (c == ControllerType.eController_Distributor)
            {
                // The distributor, micro and scan paths receive u itself because each maps it to
                // its own board type and flash address.
                return SendDistributorUpgrade(galdefen, byDistributorType, u, byUpgradeData, bw);
            }
            else if (c == ControllerType.eController_Micro)
            {
                return SendMicroUpgrade(galdefen, byDistributorType, u, byUpgradeData, bw);
            }
            else if (c == ControllerType.eController_Scan)
            {
                return SendScanUpgrade(galdefen, u, byUpgradeData, bw);
            }

            return false;
        }
        #region 升级主线程
        /// <summary>
        /// Puts the MCU into burn mode, writes the image page by page, writes the end marker and
        /// waits. It then reads a page at the mode register address and compares its bytes 128 and
        /// 129 with byHead[4] and byHead[5] before sending the reset data.
        /// </summary>
        private bool SendMdeaMcuUpgrade(CGaldefenSystem galdefen,
                                       byte[] byHead,
                                       byte[] byUpgradeData,
                                       BackgroundWorker bw)
        {
            // Dividing by 256.0 rather than 256 keeps the fraction, so a 1000-byte image gives
            // 3.90625 and rounds up to 4 pages; an empty image gives 0 pages and skips the page
            // loop.
            int nPageCount = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整
            // The Begin report puts the total step count (pages plus three) in the progress slot.
            // For 4 pages Begin reports 7, then 1, pages 2 to 5, 6 after the end marker, and End
            // 7.
            if (bw != null) bw.ReportProgress(nPageCount + 3, WorkState.eWorkState_Begin);
            //1.置为烧录模式
            if (galdefen.WriteMainMcuReg(0x10000000, CUpgradePacket.GenMcuImpData()) == false) return false;
            if (bw != null) bw.ReportProgress(1, WorkState.eWorkState_Running);

      
            // Fixed two-second pause between entering burn mode and the first page write; it does
            // not check for cancellation.
            Thread.Sleep(2000);

            //2. 整体回读校验
            byte[] byTotalUpgrade = new byte[nPageCount * 256];
            // Copying into a buffer sized to whole pages zero-fills the rest of the last page, so
            // the buffer length is a multiple of 256 before it is split.
            System.Array.Copy(byUpgradeData, byTotalUpgrade, byUpgradeData.Length);
            List<byte[]> lsReadBack = CGlobalFunction.SplitArray(byTotalUpgrade, 256, false); //回读结果

            for (int i = 0; i < lsReadBack.Count; i++)
            {
                // Cancellation is checked before each page; a cancel returns false at once, and no
                // end marker, check or reset is written.
                if (bw != null) if (bw.CancellationPending) return false;
                // Page i goes to the base plus 256 * i, so pages are contiguous: page 0 at
                // 0x10300000, page 3 at 0x10300300.
                uint nReadBackAddr = (uint)(0x10300000 + 256 * i);
                if (galdefen.WriteMainPage(nReadBackAddr, lsReadBack[i], 256) == false) return false;
                if (bw != null) bw.ReportProgress(i + 2, WorkState.eWorkState_Running);
            }
            //2.置回正常状态
            if (galdefen.WriteMainMcuReg(0x1031FF00, CUpgradePacket.GenMcuEndData()) == false) return false;
            if (bw != null) bw.ReportProgress(nPageCount + 2, WorkState.eWorkState_Running);
            // Six-second pause after the end marker, before the read-back at 0x10000000.
            Thread.Sleep(6000);

            //4. 判断是否发送成功
            byte[] temp = new byte[256];
            if (galdefen.ReadMainPage(0x10000000, temp, 256) == false) return false;
            // Only two bytes are compared. A mismatch returns false and the reset data is never
            // sent, and a byHead shorter than six bytes throws here.
            if (temp[128] != byHead[4] ||
                temp[129] != byHead[5]) return false;
            // Reset data is sent only after the two-byte check passes.
            if (galdefen.WriteMainMcuReg(0x10000000, CUpgradePacket.GenResetData()) == false) return false;
            if (bw != null) bw.ReportProgress(nPageCount + 3, WorkState.eWorkState_End);
            return true;
        }

        /// <summary>
        /// Uses the same page loop, addresses and end marker as the MDEA MCU path. It has no
        /// burn-mode write, no pauses, no read-back check and no reset, and it never reads byHead.
        /// </summary>
        private bool SendMainMcuUpgrade(CGaldefenSystem galdefen, 
                                        byte[] byHead, 
                                        byte[] byUpgradeData, 
                                        BackgroundWorker bw)
        {
            int nPageCount = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整
            if (bw != null) bw.ReportProgress(nPageCount + 3, WorkState.eWorkState_Begin);
            // Progress moves from Begin straight to step 1, since no mode write comes before the
            // pages.
            if (bw != null) bw.ReportProgress(1, WorkState.eWorkState_Running);
            
            //2. 整体回读校验
            byte[] byTotalUpgrade = new byte[nPageCount * 256];
            System.Array.Copy(byUpgradeData, byTotalUpgrade, byUpgradeData.Length);
            List<byte[]> lsReadBack = CGlobalFunction.SplitArray(byTotalUpgrade, 256, false); //回读结果

            for (int i = 0; i < lsReadBack.Count; i++)
            {
                if (bw != null) if (bw.CancellationPending) return false;
                uint nReadBackAddr = (uint)(0x10300000 + 256 * i);
                if (galdefen.WriteMainPage(nReadBackAddr, lsReadBack[i], 256) == false) return false;
                if (bw != null) bw.ReportProgress(i + 2, WorkState.eWorkState_Running);
            }
            //2.置回正常状态
            if (galdefen.WriteMainMcuReg(0x1031FF00, CUpgradePacket.GenMcuEndData()) == false) return false;
            if (bw != null) bw.ReportProgress(nPageCount + 2, WorkState.eWorkState_Running);
            // Step nPageCount + 2 and End are reported back to back, with nothing between them.
            if (bw != null) bw.ReportProgress(nPageCount + 3, WorkState.eWorkState_End);
            return true;
        }

        /// <summary>
        /// Enters FPGA burn mode and closes the serial link for m_nSleepTime one-second waits. It
        /// then reopens the link, writes the image page by page from 0x10100000, and sends the FPGA
        /// reset data.
        /// </summary>
        private bool SendFpgaUpgrade(CGaldefenSystem galdefen, 
                                     byte[] byHead, 
                                     byte[] byUpgradeData, 
                                     BackgroundWorker bw)
        {
            int nPageCount = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整
            // The total includes the waits. For 4 pages Begin reports 4 + 3 + 30 = 37, the waits
            // report 2 to 31, and the pages report 32 to 35.
            if (bw != null) bw.ReportProgress(nPageCount + 3 + m_nSleepTime, WorkState.eWorkState_Begin);

            //1.置为烧录模式

            if (galdefen.WriteMainMcuReg(0x10000000, CUpgradePacket.GenFpgaImpData()) == false) 
                return false;
            if (bw != null) bw.ReportProgress(1, WorkState.eWorkState_Running);

            
            // The serial link stays closed across the waits and is reopened before any page is
            // written.
            galdefen.CloseSerial();

            // Waiting in one-second steps lets a cancel be seen within about a second instead of
            // after the full wait.
            for (int i = 0; i < m_nSleepTime; i++)
            {
                if (bw != null) if (bw.CancellationPending) return false;
                Thread.Sleep(1000);
                if (bw != null) bw.ReportProgress(i + 2, WorkState.eWorkState_Running);
            }

            galdefen.OpenSerial();
            
            //2. 整体回读校验
            byte[] byTotalUpgrade = new byte[nPageCount * 256];
            System.Array.Copy(byUpgradeData, byTotalUpgrade, byUpgradeData.Length);
            List<byte[]> lsReadBack = CGlobalFunction.SplitArray(byTotalUpgrade, 256, false); //回读结果

            for (int i = 0; i < lsReadBack.Count; i++)
            {
                if (bw != null) if (bw.CancellationPending) return false;
                // Same contiguous layout as the MCU paths, but from base 0x10100000: page 2 goes
                // to 0x10100200.
                uint nReadBackAddr = (uint)(0x10100000 + 256 * i);
                if (galdefen.WriteMainPage(nReadBackAddr, lsReadBack[i], 256) == false) return false;
                if (bw != null) bw.ReportProgress(i + 2 + m_nSleepTime, WorkState.eWorkState_Running);
            }

            //3. 重启Main Mcu
            if (galdefen.WriteMainMcuReg(0x10000000, CUpgradePacket.GenResetFpga()) == false) return false;
            if (bw != null) bw.ReportProgress(1, WorkState.eWorkState_End);
            return true;
        }

       

        #endregion

        #region 分布式升级
        /// <summary>
        /// Checks that the chosen distributor answers and, for A and B, that it reports the
        /// matching tag. It then writes the image plus a timestamp page in one erase-and-write
        /// call, reads the timestamp back, and on a match sends restart pages.
        /// </summary>
        private bool SendDistributorUpgrade(CGaldefenSystem galdefen,
                                            byte byDistributorType,
                                            UpgradeType u,
                                            byte[] byUpgradeData,
                                            BackgroundWorker bw)
        {
            // temp keeps the page from the successful probe read; the tag check below reads its
            // bytes 160 to 162.
            byte[] temp = new byte[256];
            bool bSucc = false;
            if (u == UpgradeType.eUpgradeType_DistributorA)
            {
                // DistributorA is refused when byDistributorType is 2, and DistributorC when it is
                // 0; B has no such check.
                if (byDistributorType == 2) return false;
                // Probes up to four times with the first argument 0 to 3 and stops at the first
                // successful read of address 0; if all four fail, the method returns false.
                for (int i = 0; i < 4; i++)
                {
                    if (galdefen.ReadDisMemorryEx(i, 1, 0, 0, false, temp, 256, null))
                    {
                        bSucc = true;
                        break;
                    }
                }
                if (bSucc == false) return false;
            }
            else if (u == UpgradeType.eUpgradeType_DistributorB)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (galdefen.ReadDisMemorryEx(i, 3, 0, 0, false, temp, 256, null))
                    {
                        bSucc = true;
                        break;
                    }
                }
                if (bSucc == false) return false;
            }
            else if (u == UpgradeType.eUpgradeType_DistributorC)
            {
                if (byDistributorType == 0) return false;
                for (int i = 0; i < 4; i++)
                {
                    if (galdefen.ReadDisMemorryEx(i, 2, 0, 0, false, temp, 256, null))
                    {
                        bSucc = true;
                        break;
                    }
                }
                if (bSucc == false) return false;
            }
            else
            {
                // Any upgrade type other than A, B or C is refused before anything is written.
                return false;
            }

            // Defaults: every type that reaches here overwrites dwAddr, and only A keeps byType 1.
            uint dwAddr = 0x80880000;
            byte byType = 1;
            if (u == UpgradeType.eUpgradeType_DistributorA)
            {
                // The tag passes only as a whole: D4A or d4a passes, while a mixed form such as
                // D4a fails both tests and returns false.
                if ((temp[160] != 'D' || temp[161] != '4' || temp[162] != 'A') &&
                    (temp[160] != 'd' || temp[161] != '4' || temp[162] != 'a'))
                {
                    return false;
                }
                dwAddr = 0x807D0000;
            }
            else if (u == UpgradeType.eUpgradeType_DistributorB)
            {
                if ((temp[160] != 'D' || temp[161] != '4' || temp[162] != 'B') &&
                    (temp[160] != 'd' || temp[161] != '4' || temp[162] != 'b'))
                {
                    return false;
                }
                dwAddr = 0x807D0000;
                byType = 3;
            }
            else if (u == UpgradeType.eUpgradeType_DistributorC)
            {
                // DistributorC has no tag check and uses its own address and type 2.
                dwAddr = 0x80710000;
                byType = 2;
            }

            // nLen whole pages hold the image and one more page holds the timestamp. A 1000-byte
            // image gives nLen = 4, a 1280-byte buffer, and the timestamp at offset 1024.
            int nLen = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整
            byte[] byEditData = new byte[(nLen + 1) * 256];
            Array.Copy(byUpgradeData, byEditData, byUpgradeData.Length);
            byte[] byNewTime = new byte[256];
            DateTime time = DateTime.Now;
            // On a little-endian host byYear[1] is the high byte, so the year is stored high byte
            // first. Month, day, hour, minute and second follow, and the other 249 bytes stay
            // zero.
            byte[] byYear = BitConverter.GetBytes(time.Year);
            byNewTime[0] = byYear[1];
            byNewTime[1] = byYear[0];
            byNewTime[2] = (byte)time.Month;
            byNewTime[3] = (byte)time.Day;
            byNewTime[4] = (byte)time.Hour;
            byNewTime[5] = (byte)time.Minute;
            byNewTime[6] = (byte)time.Second;
            Array.Copy(byNewTime, 0, byEditData, nLen * 256, 256);

            // bSucc is already true here because a failed probe returns earlier. bw is passed only
            // to this write call; this routine never checks it for cancellation.
            bSucc = bSucc && galdefen.WriteDisMemorryEx(CConstant.m_ERASE_64K,
                                         255,
                                         byType,
                                         31,
                                         dwAddr,
                                         true,
                                         byEditData,
                                         byEditData.Length,
                                         bw);

            if (bSucc)
            {
                //设置回读条件
                uint dwReadBackAddr = (uint)(dwAddr + nLen * 256);
                // The timestamp page sits right after the image, at dwAddr + nLen * 256, so for 4
                // pages it is read from dwAddr + 1024.
                byte[] byTemp = new byte[256];
                bool bFind = false;
                // Up to four reads with the first argument 0 to 3; the first whose 256 bytes equal
                // byNewTime confirms the write, while a read that succeeds with other bytes keeps
                // the loop going.
                for (int At_nRow = 0; At_nRow < 4; At_nRow++)
                {
                    if (galdefen.ReadDisMemorryEx(At_nRow,
                                              byType,
                                              0,
                                              dwReadBackAddr,
                                              true,
                                              byTemp,
                                              256,
                                              null))
                    {
                        if (byTemp.SequenceEqual(byNewTime))
                        {
                            bFind = true;
                            break;
                        }
                    }
                }
                // Without a match the upgrade counts as failed, even though the write call
                // returned true.
                bSucc &= bFind;
            }
            // This one-second pause runs whether or not the write was confirmed.
            Thread.Sleep(1000);

            if (bSucc)
            {
                // The restart page is sent five times and each result is ignored, so the return
                // value reflects only the write and the read-back.
                for (int i = 0; i < 5; i++)
                {
                    RestartDistributor(galdefen, byType);
                }
            }

            return bSucc;
        }
        /// <summary>
        /// Writes one 256-byte page to the distributor of type byDisType, with first two bytes 0x23
        /// and 0x20 and the rest zero. It returns the write result, which the caller does not read.
        /// </summary>
        private bool RestartDistributor(CGaldefenSystem galdefen, byte byDisType)
        {
            byte[] temp = new byte[256];
            temp[0] = 0x23;
            temp[1] = 0x20;
            if (galdefen.WriteDisPage(byDisType, 31, 0, false, temp))
            {
                return true;
            }
            return false;
        }

        #endregion



        #region 烧写前置板

        /// <summary>
        /// Maps u to an extend byte, a board type and a flash address, then writes the image plus a
        /// timestamp page in one erase-and-write call. It confirms the timestamp by reading it back
        /// and then sends restart pages; the buffer layout matches the distributor path.
        /// </summary>
        private bool SendScanUpgrade(CGaldefenSystem galdefen, UpgradeType u, byte[] byUpgradeData, BackgroundWorker bw)
        {
            // Same page rounding and trailing timestamp page as SendDistributorUpgrade: nLen image
            // pages plus one.
            int nLen = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整

            byte[] byEditData = new byte[(nLen + 1) * 256];
            Array.Copy(byUpgradeData, byEditData, byUpgradeData.Length);
            byte[] byNewTime = new byte[256];
            DateTime time = DateTime.Now;
            byte[] byYear = BitConverter.GetBytes(time.Year);
            byNewTime[0] = byYear[1];
            byNewTime[1] = byYear[0];
            byNewTime[2] = (byte)time.Month;
            byNewTime[3] = (byte)time.Day;
            byNewTime[4] = (byte)time.Hour;
            byNewTime[5] = (byte)time.Minute;
            byNewTime[6] = (byte)time.Second;
            Array.Copy(byNewTime, 0, byEditData, nLen * 256, 256);

            // Defaults used when u matches no branch below: extend 0, type 0, address 0x80860000.
            // The write still runs with these values.
            byte byExtend = 0;
            byte byType = 0;
            uint dwAddr = 0x80860000;
            // Only IGI and Id change byExtend; every other type keeps 0 and varies byType, and
            // sometimes dwAddr. Several types share 0x80800000 and differ only in byType.
            if (u == UpgradeType.eUpgradeType_IGI)
            {
                byExtend = 1;
            }
            else if (u == UpgradeType.eUpgradeType_Id)
            {
                byExtend = 3;
                dwAddr = 0x807D0000;
            }
            else if (u == UpgradeType.eUpgradeType_IgeGrid)
            {
                byType = 1;
            }
            else if (u == UpgradeType.eUpgradeType_IGWGrid)
            {
                byType = 5;
            }
            else if (u == UpgradeType.eUpgradeType_ScanIdGrid)
            {
                byType = 3;
            }
            else if (u == UpgradeType.eUpgradeType_ScanImpGrid)
            {
                byType = 4;
            }
            else if (u == UpgradeType.eUpgradeType_ScanImpMcu)
            {
                byType = 2;
                dwAddr = 0x80780000;
            }
            else if (u == UpgradeType.eUpgradeType_ScanRelayMcu)
            {
                byType = 2;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_ScanImpFpga)
            {
                byType = 8;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_ScanRelayFpga)
            {
                byType = 9;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_ImpDpeMcu)
            {
                byType = 10;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_RelayDpeMcu)
            {
                byType = 7;
            }

            // The write gets bw, but this routine checks no cancellation before or after the call.
            bool bSucc = galdefen.WriteScanMemoryEx(CConstant.m_ERASE_64K,
                                                255,
                                                511,
                                                byExtend,
                                                byType,
                                                dwAddr,
                                                true,
                                                byEditData,
                                                byEditData.Length,
                                                bw);//烧写数据

            if (bSucc)
            {
                //设置回读条件
                uint dwReadBackAddr = (uint)(dwAddr + nLen * 256);
                byte[] byTemp = new byte[256];
                bool bFind = false;
                // Up to four read-back attempts with row index 0 to 3; the second argument is
                // fixed at 0, and the first exact match of byNewTime ends the loop.
                for (int At_nRow = 0; At_nRow < 4; At_nRow++)
                {
                    if (galdefen.ReadScanMemoryEx(At_nRow,
                                                  0,
                                                  byExtend,
                                                  byType,
                                                  dwReadBackAddr,
                                                  true,
                                                  byTemp,
                                                  256,
                                                  null))
                    {
                        if (byTemp.SequenceEqual(byNewTime))
                        {
                            bFind = true;
                            break;
                        }
                    }
                }
                // A write that succeeded but whose timestamp was never found still makes the
                // method return false.
                bSucc &= bFind;
            }

            if (bSucc)
            {
                // Five restart pages are sent only after a confirmed match, and their results are
                // ignored.
                for (int i = 0; i < 5; i++)
                {
                    RestartScan(galdefen, byExtend, byType);
                }
            }

            return bSucc;

        }
        /// <summary>
        /// Sends the same two-byte restart page as RestartDistributor through WriteScanPage, with
        /// 511 and the given extend and type; the caller does not read the result.
        /// </summary>
        private bool RestartScan(CGaldefenSystem galdefen, byte byExtend, byte byScanType)
        {
            byte[] temp = new byte[256];
            temp[0] = 0x23;
            temp[1] = 0x20;
            if (galdefen.WriteScanPage(511, byExtend, byScanType, 0, false, temp))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Micro升级
        /// <summary>
        /// Maps u to a micro type, flash address and erase size, then writes the image plus a
        /// timestamp page. It searches a 4-by-8 grid of read-back targets for the timestamp,
        /// reports up to 32 steps, and restarts on a match.
        /// </summary>
        private bool SendMicroUpgrade(CGaldefenSystem galdefen,
                                      byte byDistributorType,
                                      UpgradeType u,
                                      byte[] byUpgradeData,
                                      BackgroundWorker bw)
        {
            // Defaults used when u matches no branch: type 0, address 0x80780000 and a 64K erase.
            // The write still runs with these values.
            byte byMicroType = 0;
            uint dwAddr = 0x80780000;
            int nEraseLen = CConstant.m_ERASE_64K;
            if (u == UpgradeType.eUpgradeType_ImpGrid)
            {
                byMicroType = 1;
                dwAddr = 0x80780000;
            }
            else if (u == UpgradeType.eUpgradeType_IdGrid)
            {
                byMicroType = 2;
                dwAddr = 0x80860000;
            }
            else if (u == UpgradeType.eUpgradeType_ImpGridFPGA)
            {
                byMicroType = 7;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_RelayGridFPGA)
            {
                byMicroType = 8;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_IdcGrid)
            {
                // IdcGrid is the only type with a 4K erase; it shares type 2 with IdGrid but
                // writes to a different address.
                byMicroType = 2;
                dwAddr = 0x80800000;
                nEraseLen = CConstant.m_ERASE_4K;
            }
            else if (u == UpgradeType.eUpgradeType_IdcGridFPGA)
            {
                byMicroType = 4;
                dwAddr = 0x80860000;
            }
            else if (u == UpgradeType.eUpgradeType_highVoltageGrid)
            {
                byMicroType = 5;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_softBrakeGrid)
            {
                byMicroType = 6;
                dwAddr = 0x80800000;
            }
            else if (u == UpgradeType.eUpgradeType_autorotationGrid)
            {
                byMicroType = 9;
                dwAddr = 0x80710000;
            }
            //对数据进行补充适配烧写数据
            int nLen = Convert.ToInt32(Math.Ceiling(byUpgradeData.Length / 256.0));//向上取整
            // Same layout as the other erase-and-write paths: nLen image pages, then a timestamp
            // page at offset nLen * 256.
            byte[] byEditData = new byte[(nLen + 1) * 256];
            Array.Copy(byUpgradeData, byEditData, byUpgradeData.Length);
            //compute the current time
            byte[] byNewTime = new byte[256];
            DateTime time = DateTime.Now;
            byte[] byYear = BitConverter.GetBytes(time.Year);
            byNewTime[0] = byYear[1];
            byNewTime[1] = byYear[0];
            byNewTime[2] = (byte)time.Month;
            byNewTime[3] = (byte)time.Day;
            byNewTime[4] = (byte)time.Hour;
            byNewTime[5] = (byte)time.Minute;
            byNewTime[6] = (byte)time.Second;
            Array.Copy(byNewTime, 0, byEditData, nLen *256, 256);

            //开始烧录
            bool bSucc = galdefen.WriteMicroMemoryEx(nEraseLen,
                                     255,
                                     byDistributorType,
                                     31,
                                     255,
                                     511,
                                     byMicroType,
                                     dwAddr,
                                     true,
                                     byEditData,
                                     byEditData.Length,
                                     bw);//烧写数据
            // Begin is reported only after the write returns; its 32 is the row count times the
            // column count of the search below.
            if (bw != null) bw.ReportProgress(32, WorkState.eWorkState_Begin);
            if (bSucc)
            {
                //设置回读条件
                uint dwReadBackAddr = (uint)(dwAddr + nLen * 256);
                byte[] byTemp = new byte[256];
                bool bFind = false;
                // Two-second pause before the read-back search, and only when the write succeeded.
                Thread.Sleep(2000);
                for (int At_nRow = 0; At_nRow < 4; At_nRow++)
                {
                    // A cancel ends the search with bFind false, so the upgrade reports failure
                    // and no restart is sent.
                    if (bw != null)
                    {
                        if (bw.CancellationPending)
                        {
                            break;
                        }
                    }
                    for (int At_nCol = 0; At_nCol < 8; At_nCol++)
                    {
                        // This check leaves only the column loop; the row-level check then leaves
                        // the row loop on its next pass.
                        if (bw != null)
                        {
                            if (bw.CancellationPending)
                            {
                                break;
                            }
                        }
                        // Reads the timestamp page for row At_nRow and column At_nCol with
                        // byDistributorType. For row 1, column 3 the progress step is 1 * 8 + 3 +
                        // 1 = 12.
                        if (galdefen.ReadMicroMemoryEx(At_nRow,
                                                   byDistributorType,
                                                   0,
                                                   At_nCol,
                                                   0,//bottom
                                                   byMicroType,
                                                   dwReadBackAddr,
                                                   true,
                                                   byTemp,
                                                   256,
                                                   null))
                        {
                            if (byTemp.SequenceEqual(byNewTime))
                            {
                                bFind = true;
                                break;
                            }
                        }
                        // Progress is reported only for a target that did not match, because a
                        // match breaks out first.
                        if (bw != null)
                            bw.ReportProgress(At_nRow * 8 + At_nCol+1, WorkState.eWorkState_Running); 
                    }
                    // Once any target matches, the row loop ends as well.
                    if (bFind)
                    {
                        break;
                    }
                }
                bSucc &= bFind;
            }

            if (bSucc)
            {
                for (int i = 0; i < 5; i++)
                {
                    RestartMicro(galdefen, byMicroType);
                }
            }
            // End is reported with 32 on every path that reaches here, whether or not the upgrade
            // succeeded.
            if (bw != null) bw.ReportProgress(32, WorkState.eWorkState_End);
            return bSucc;
        }
        /// <summary>
        /// Sends the same two-byte restart page through WriteMicroPage for byMicroType and returns
        /// the write result, which SendMicroUpgrade ignores.
        /// </summary>
        private bool RestartMicro(CGaldefenSystem galdefen, byte byMicroType)
        {
            byte[] temp = new byte[256];
            temp[0] = 0x23;
            temp[1] = 0x20;
            if (galdefen.WriteMicroPage(31,
                                    511,
                                    byMicroType,
                                    0,
                                    false,
                                    temp))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}

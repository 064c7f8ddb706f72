/*
 * Reads and writes the memory of distributor, scan and micro units that sit behind a main device.
 * Each command frame comes from CDistributorProtocol, CScanProtocol or CMicroProtocol and is sent
 * with the inherited WriteMainPage at address 0x2000 with length 269. For reads, the methods then
 * fetch a 269-byte reply with ReadMainPage from an area chosen by the main port, check its header,
 * and copy the 256-byte payload. The memory-level methods split a buffer into 256-byte pages and
 * loop over them. Before writing flash they erase it in 4 KB or 64 KB blocks, and they report
 * progress to, and stop on cancellation from, an optional BackgroundWorker. The public Ex wrappers
 * select the main port, and for micro units a distributor channel, before the transfer and select
 * 255 afterwards.
 */
using System;
using System.Collections.Generic;
using ObnoVan.Utilities;
using SolsaVo;
using SoldeTia;
using System.Threading;
using System.ComponentModel;

namespace ObnoVan
{
    /// <summary>
    /// Declares no fields of its own. All device traffic goes through WriteMainPage, ReadMainPage
    /// and SwitchPortEx from CMainDevice, so each result depends on the port the base device has
    /// selected when the call is made.
    /// </summary>
    public class CGaldefenSystem : CMainDevice
    {
        public CGaldefenSystem()
        {
        }

        /// <summary>
        /// Writes up to 128 register address/value pairs to a distributor in a single frame.
        /// Neither nPort nor any try/catch appears here, so a short byAddr or byData array throws
        /// IndexOutOfRangeException to the caller.
        /// </summary>
        public bool WriteDisReg(byte byDistributorType, int nPort, int nIndex, byte[] byAddr, byte[] byData)
        {
            byte[] byContent = new byte[256];
            // Interleaves the two arrays as address, value, address, value. For example, byAddr
            // {0x10, 0x11} and byData {0xA0, 0xB1} fill byContent[0..3] with 0x10, 0xA0, 0x11,
            // 0xB1. Unused pairs stay zero only if the arrays hold zeros there.
            for (int i = 0; i < 128; i++)
            {
                byContent[i * 2] = byAddr[i];
                byContent[i * 2 + 1] = byData[i];
            }
            // The register frame always goes to address 0 with bFlash false, so register writes
            // take the RAM form of the page-write frame.
            byte[] bySendByte = CDistributorProtocol.WirteDistributorPagePro(byDistributorType, nIndex, 0, false, byContent);
            return WriteMainPage(0x2000, bySendByte, 269);
        }

        /// <summary>
        /// Sends one prebuilt 256-byte page to a distributor at nAddr, in flash or RAM as bFlash
        /// selects. It returns only whether the frame was sent and does not read back any reply.
        /// </summary>
        public bool WriteDisPage(byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[] byData)
        {
            byte[] bySendByte = CDistributorProtocol.WirteDistributorPagePro(byDistributorType, nIndex, nAddr, bFlash, byData);
            return WriteMainPage(0x2000, bySendByte, 269);
        }

        /// <summary>
        /// Requests one 256-byte page from a distributor and waits for its reply. It makes up to
        /// five attempts with a 20 ms pause before each. An attempt succeeds only if the send
        /// works, the read works, the checksum and header bytes match, and the reply's distributor
        /// index equals nIndex. Any failed check logs a message and moves on to the next attempt.
        /// </summary>
        public bool ReadDistributorPage(int nMainPort, byte byDistributorType, int nIndex, uint uAddr, bool bFlash, byte[] byData)
        {
            byte[] bySendByte = CDistributorProtocol.ReadDistributorPagePro(byDistributorType, nIndex, uAddr, bFlash);
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(20);
                if (WriteMainPage(0x2000, bySendByte, 269))
                {
                    uint uPortAddr = 0;
                    // Each main port has its own reply area 0x200 bytes apart: port 0 at 0x100,
                    // port 1 at 0x300, and so on. A port outside 0 to 3 returns false right away,
                    // after the request has already been sent once.
                    if (nMainPort == 0) uPortAddr = 0x100;
                    else if (nMainPort == 1) uPortAddr = 0x300;
                    else if (nMainPort == 2) uPortAddr = 0x500;
                    else if (nMainPort == 3) uPortAddr = 0x700;
                    else return false;

                    // The buffer holds 1024 bytes, but only the first 269 are requested and
                    // examined.
                    byte[] byReadPage = new byte[2 * 512];
                    if (ReadMainPage(uPortAddr, byReadPage, 269))
                    {
                        // Byte 268 is the last of the 269 bytes read. It must equal the checksum
                        // that CMainProtocol.GenCheckSum computes from the frame starting at
                        // offset 3.
                        if (CMainProtocol.GenCheckSum(byReadPage, 3, 268) != byReadPage[268])
                        {
                            Console.WriteLine("ReadDisPage-->Check Sum Error!");
                        }
                        else if (byReadPage[0] != 0x55 || byReadPage[1] != 0x55)
                        {
                            Console.WriteLine("ReadDisPage-->SYN Error!");
                        }
                        else if (byReadPage[2] != 0xfb)
                        {
                            Console.WriteLine("ReadDisPage-->Frame start delimiter Error!");
                        }
                        else
                        {
                            // Builds a 9-bit distributor index from the low bit of byte 8 and all
                            // of byte 9. For example, byte 8 = 0x01 and byte 9 = 0x2C give 0x100 |
                            // 0x2C = 300. Higher bits of byte 8 are ignored.
                            int nReadIndex = ((byReadPage[9] | ((byReadPage[8] & 0x01) << 8)));
                            if (nIndex != nReadIndex)
                            {
                                Console.WriteLine("ReadDisPage-->Distributor Index Error!");
                            }
                            else
                            {
                                // The payload is bytes 12 to 267, which ends just before the
                                // checksum byte. byData must hold at least 256 bytes.
                                Array.Copy(byReadPage, 12, byData, 0, 256);
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached only after five attempts without an accepted reply.
            return false;
        }

        /// <summary>
        /// Same request as ReadDistributorPage, but one send is answered in all four main-port
        /// reply areas at once. The result array tells which of byData[0..3] were filled; each
        /// entry of byData must already hold 256 bytes.
        /// </summary>
        public bool[] ReadDistributorPage4Port(byte byDistributorType, int nIndex, uint uAddr, bool bFlash, byte[][] byData)
        {
            // Keeps its values across the five retries, so a port accepted on an earlier attempt
            // stays accepted and is not read again.
            bool[] bStatus = new bool[4];
            byte[] bySendByte = CDistributorProtocol.ReadDistributorPagePro(byDistributorType, nIndex, uAddr, bFlash);
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(20);
                if (WriteMainPage(0x2000, bySendByte, 269))
                {
                    // Waits 200 ms after each successful send before polling the four reply areas.
                    Thread.Sleep(200);
                    uint uPortAddr = 0;
                    for (int j = 0; j < 4; j++)
                    {
                        if (bStatus[j]) continue;
                        // Uses the same spacing as the single-port read: j = 0 gives 256 (0x100)
                        // and j = 3 gives 256 + 1536 = 1792 (0x700).
                        uPortAddr = (uint)(256 + j * 512);//0x100+512*j;

                        byte[] byReadPage = new byte[2 * 512];
                        if (ReadMainPage(uPortAddr, byReadPage, 269))
                        {
                            if (CMainProtocol.GenCheckSum(byReadPage, 3, 268) != byReadPage[268])
                            {
                                Console.WriteLine("ReadDisPage-->Check Sum Error!");
                            }
                            else if (byReadPage[0] != 0x55 || byReadPage[1] != 0x55)
                            {
                                Console.WriteLine("ReadDisPage-->SYN Error!");
                            }
                            else if (byReadPage[2] != 0xfb)
                            {
                                Console.WriteLine("ReadDisPage-->Frame start delimiter Error!");
                            }
                            else
                            {
                                int nReadIndex = ((byReadPage[9] | ((byReadPage[8] & 0x01) << 8)));
                                if (nIndex != nReadIndex)
                                {
                                    Console.WriteLine("ReadDisPage-->Distributor Index Error!");
                                }
                                else
                                {
                                    // Only an accepted reply fills byData[j]. Arrays for ports
                                    // that never answer are left as the caller passed them.
                                    Array.Copy(byReadPage, 12, byData[j], 0, 256);
                                    bStatus[j] = true;
                                }
                            }
                        }
                    }

                    // Stops retrying once all four ports have answered. If they have not, another
                    // send is made and only the missing ports are polled.
                    if (bStatus[0] && bStatus[1] && bStatus[2] && bStatus[3]) return bStatus;
                }
            }
            // After five attempts, returns whatever subset succeeded. This can be all false.
            return bStatus;
        }

        /// <summary>
        /// Selects main port nMainPort, reads nLength bytes through ReadDisMemorry, then selects
        /// port 255. If the first selection fails, the method returns false and never sends the 255
        /// selection.
        /// </summary>
        public bool ReadDisMemorryEx(int nMainPort, byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if (!SwitchPortEx(nMainPort)) return false;
                bool bStatus = ReadDisMemorry(nMainPort, byDistributorType, nIndex, nAddr, bFlash, pData, nLength, bw);
                SwitchPortEx(255);
                return bStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads nLength bytes as consecutive 256-byte pages starting at nAddr and stops at the
        /// first page that fails. pData receives data only when every page succeeds.
        /// </summary>
        private bool ReadDisMemorry(int nMainPort, byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                // Rounds the page count up. For example, nLength = 600 gives 600 / 256 = 2 with a
                // remainder of 88, so 3 pages (768 bytes) are read.
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;

                List<byte[]> byDataList = new List<byte[]>();
                bool bStatus = false;

                // Progress reports follow a fixed pattern: Start with the total page count,
                // Progress with each finished page index, and Finish with 0.
                if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                for (int i = 0; i < nPageNumber; i++)
                {
                    // Cancellation returns false before Finish is reported, and pData is left
                    // untouched.
                    if (bw != null && bw.CancellationPending) return false;

                    byte[] bByte = new byte[256];
                    // Page i is read from nAddr + 256 * i. For example, nAddr = 0x1000 reads pages
                    // at 0x1000, 0x1100, 0x1200.
                    bStatus = ReadDistributorPage(nMainPort, byDistributorType, nIndex, (uint)(nAddr + i * 256), bFlash, bByte);
                    if (!bStatus) return false;

                    byDataList.Add(bByte);

                    // Waits 100 ms between page requests.
                    Thread.Sleep(100);
                    if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                // bStatus can be false here only when the loop never ran, that is when nLength is
                // 0 or less. In that case the method returns false without copying.
                if (!bStatus) return false;

                // Joins the pages and copies exactly nLength bytes, so the rounding padding from
                // the last page is dropped. For example, 768 bytes are read and 600 are copied.
                Array.Copy(CGlobalFunction.JoinArray(byDataList), 0, pData, 0, nLength);
                return true;
            }
            catch
            {
                Console.WriteLine("ReadDisMemorry-->exception!");
                return false;
            }
        }

        /// <summary>
        /// Selects main port value 255 and then reads from all four reply areas together. This
        /// wrapper does not select a port afterwards. A failed selection or an exception yields
        /// four false results.
        /// </summary>
        public bool[] ReadDisMemorry4PortEx(byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[][] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if(!SwitchPortEx(255)) return new bool[4];
                return ReadDisMemorry4Port(byDistributorType, nIndex, nAddr, bFlash, pData, nLength, bw);
            }
            catch
            {
                return new bool[4];
            }
        }

        /// <summary>
        /// Multi-port version of ReadDisMemorry. It reads the same address range from all four
        /// reply areas and returns, per port, whether every page succeeded.
        /// </summary>
        private bool[] ReadDisMemorry4Port(byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[][] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;

                List<byte[]>[] byDataList = new List<byte[]>[4];
                for (int i = 0; i < 4; i++)
                {
                    byDataList[i] = new List<byte[]>();
                }
                bool[] bStatus = new bool[4];

                if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                for (int i = 0; i < nPageNumber; i++)
                {
                    // Cancellation returns the status collected so far, and pData is not filled.
                    if (bw != null && bw.CancellationPending) return bStatus;

                    byte[][] bByte = new byte[4][];
                    for (int j = 0; j < 4; j++)
                    {
                        bByte[j] = new byte[256];
                    }
                    // Each page gets four fresh zeroed buffers. A port that fails this page
                    // therefore contributes 256 zero bytes to its list.
                    bool[] bPage = ReadDistributorPage4Port(byDistributorType, nIndex, (uint)(nAddr + i * 256), bFlash, bByte);
                    for (int j = 0; j < 4; j++)
                    {
                        // A port stays true only while every page so far has succeeded. For
                        // example, if port 2 fails page 1 and answers page 2, its status remains
                        // false.
                        bStatus[j] = bPage[j] && (i == 0 || bStatus[j]);
                    }
                    // Stops as soon as no port has succeeded on every page.
                    if (!bStatus[0] && !bStatus[1] && !bStatus[2] && !bStatus[3]) return bStatus;

                    for (int j = 0; j < 4; j++)
                    {
                        byDataList[j].Add(bByte[j]);
                    }

                    Thread.Sleep(100);
                    if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                if (!bStatus[0] && !bStatus[1] && !bStatus[2] && !bStatus[3]) return bStatus;

                for (int i = 0; i < 4; i++)
                {
                    // Copies the joined pages into all four pData buffers, including ports marked
                    // false. Check the returned flags before using a buffer. Each pData[i] needs
                    // at least nLength bytes.
                    Array.Copy(CGlobalFunction.JoinArray(byDataList[i]), 0, pData[i], 0, nLength);
                }
                return bStatus;
            }
            catch
            {
                Console.WriteLine("ReadDisMemorry4Port-->exception!");
                return new bool[4];
            }
        }

        /// <summary>
        /// Selects nMainPort, writes through WriteDisMemorry, then selects port 255. Note that the
        /// erase mode comes first here but third in the private method's parameters.
        /// </summary>
        public bool WriteDisMemorryEx(int nEraseMode, int nMainPort, byte byDistributorType, int nIndex, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if (!SwitchPortEx(nMainPort)) return false;
                bool bStatus = WriteDisMemorry(nMainPort, byDistributorType, nEraseMode, nIndex, nAddr, bFlash, pData, nLength, bw);
                SwitchPortEx(255);
                return bStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes nLength bytes to a distributor starting at nAddr. For flash, it erases the
        /// covered blocks, writes a 0xFF page just below nAddr, and then writes the data pages. For
        /// RAM, it writes the pages directly with a 100 ms pause between them. It stops at the
        /// first failed erase or page write.
        /// </summary>
        private bool WriteDisMemorry(int nMainPort, byte byDistributorType, int nEraseMode, int nIndex, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;
                // Pads the data to whole pages. The bytes after nLength are the zeros of the new
                // array. For example, nLength = 600 gives DataLength = 768 with 168 zero bytes at
                // the end.
                int DataLength = nPageNumber * 256;
                byte[] byData = new byte[DataLength];

                Array.Copy(pData, byData, nLength);

                List<byte[]> byDataList = CGlobalFunction.SplitArray(byData, 256, false);

                bool bStatus = false;

                if (bFlash)
                {
                    // Erase mode 1 uses 64 KB blocks and 2000 ms pauses. Any other value uses 4 KB
                    // blocks and 500 ms pauses.
                    int nEraseBase = 4096;
                    int nInterval = 500;
                    if (nEraseMode == 1)
                    {
                        nInterval = 2000;
                        nEraseBase = 65536;
                    }
                    // Block count rounds up the padded length. For example, 5000 bytes pad to
                    // 5120, which in 4 KB blocks gives ceil(5120 / 4096) = 2 blocks, each erased
                    // at nAddr + 4096 * i.
                    int nEraseIndex = (int)Math.Ceiling((double)DataLength / (double)nEraseBase);

                    if (bw != null)
                    {
                        // The total work is erase blocks plus pages. In the 5000-byte example that
                        // is 2 + 20 = 22 units.
                        int nWorkLoad = nPageNumber + nEraseIndex;
                        bw.ReportProgress(nWorkLoad, WorkState.Start);
                    }
                    bStatus = false;
                    for (int i = 0; i < nEraseIndex; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        // Each block is erased twice, and a failure on either erase aborts the
                        // whole write.
                        for (int j = 0; j < 2; j++)
                        {
                            bStatus = EraseDistributorFalsh(byDistributorType, nIndex, (uint)(nAddr + nEraseBase * i), nEraseMode);
                            if (!bStatus) return false;
                            if (bw != null) bw.ReportProgress(i, WorkState.Progress);

                            // The first block waits twice the interval after each erase. Later
                            // blocks wait the plain interval.
                            if (i == 0)
                                Thread.Sleep(nInterval * 2);
                            else
                                Thread.Sleep(nInterval);
                        }
                    }

                    byte[] byUnknow = new byte[256];
                    for (int i = 0; i < 256; i++)
                    {
                        byUnknow[i] = 0xff;
                    }
                    // Writes a page of 0xFF bytes at nAddr - 256 before the data. Its result is
                    // overwritten by the first data-page write.
                    bStatus = WriteDisPage(byDistributorType, nIndex, nAddr - 256, bFlash, byUnknow);

                    for (int i = 0; i < byDataList.Count; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(nAddr + i * 256);
                        bStatus = WriteDisPage(byDistributorType, nIndex, uWriteAddr, bFlash, byDataList[i]);
                        // The first data page is written a second time, and only the result of
                        // that second write is checked.
                        if (i == 0)
                            bStatus = WriteDisPage(byDistributorType, nIndex, uWriteAddr, bFlash, byDataList[i]);
                        if (!bStatus) return false;
                        // Progress keeps counting after the erase units, so page i is reported as
                        // nEraseIndex + i.
                        if (bw != null) bw.ReportProgress(nEraseIndex + i, WorkState.Progress);
                    }
                }
                else
                {
                    // The RAM path reports only the page count as total work.
                    if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                    for (int i = 0; i < nPageNumber; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(nAddr + i * 256);
                        bStatus = WriteDisPage(byDistributorType, nIndex, uWriteAddr, bFlash, byDataList[i]);
                        if (!bStatus) return false;

                        if (bw != null) bw.ReportProgress(i, WorkState.Progress);

                        Thread.Sleep(100);
                    }
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                // bStatus stays false here only when no write ran. For example, in the RAM path
                // with nLength 0, the method logs and returns false.
                if (!bStatus)
                {
                    Console.WriteLine("WriteDisMemorry-->false!");
                    return false;
                }

                return true;
            }
            catch
            {
                Console.WriteLine("WriteDisMemorry-->exception!");
                return false;
            }
        }

        /// <summary>
        /// Sends a single erase frame for the block at uAddr. Unlike the scan and micro versions,
        /// it has no try/catch, so exceptions from frame building or sending reach the caller.
        /// </summary>
        public bool EraseDistributorFalsh(byte byDistributorType, int nIndex, uint uAddr, int nEraseMode)
        {
            byte[] bySendByte = CDistributorProtocol.EraseDistributorPro(byDistributorType, nIndex, uAddr, nEraseMode);
            return WriteMainPage(0x2000, bySendByte, 269);
        }

        /// <summary>
        /// 选择分配器的0-7通道
        /// </summary>
        /// <param name="byDistributorType">分配器类型</param>
        /// <param name="nIndex">分配器序号</param>
        /// <param name="nPortIndex">端口号0～7，其他值时全部端口置位</param>
        /// <returns></returns>
        public bool SwitchDisPortEx(byte byDistributorType, int nIndex, int nPortIndex)
        {

            // Maps channel numbers 0 to 7 to one set flag each. Any other value, such as 255 used
            // by the Ex wrappers, sets all eight flags.
            if (nPortIndex == 0)
            {
                return SwitchDisPort(byDistributorType, nIndex, true, false, false, false, false, false, false, false);
            }
            else if (nPortIndex == 1)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, true, false, false, false, false, false, false);
            }
            else if (nPortIndex == 2)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, true, false, false, false, false, false);
            }
            else if (nPortIndex == 3)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, false, true, false, false, false, false);
            }
            else if (nPortIndex == 4)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, false, false, true, false, false, false);
            }
            else if (nPortIndex == 5)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, false, false, false, true, false, false);
            }
            else if (nPortIndex == 6)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, false, false, false, false, true, false);

            }
            else if (nPortIndex == 7)
            {
                return SwitchDisPort(byDistributorType, nIndex, false, false, false, false, false, false, false, true);

            }
            else
            {
                // Sets all eight flags, which gives a channel mask of 0xFF.
                return SwitchDisPort(byDistributorType, nIndex, true, true, true, true, true, true, true, true);

            }

        }

        /// <summary>
        /// Builds a 256-byte channel-select page and writes it to distributor RAM at address 0.
        /// Byte 0 is fixed at 0x24, byte 1 is the channel mask, and the other 254 bytes stay zero.
        /// </summary>
        private bool SwitchDisPort(byte byDistributorType, int nIndex, bool bA, bool bB, bool bC, bool bD, bool bE, bool bF, bool bG, bool bH)
        {
            byte[] bySendByte = new byte[256];
            bySendByte[0] = 0x24;
            // Flag A sets bit 0 through flag H, which sets bit 7. For example, channel 5 alone
            // gives 0x20, and all flags give 0xFF.
            if (bA) bySendByte[1] |= 0x01;
            if (bB) bySendByte[1] |= 0x02;
            if (bC) bySendByte[1] |= 0x04;
            if (bD) bySendByte[1] |= 0x08;
            if (bE) bySendByte[1] |= 0x10;
            if (bF) bySendByte[1] |= 0x20;
            if (bG) bySendByte[1] |= 0x40;
            if (bH) bySendByte[1] |= 0x80;
            if (!WriteDisPage(byDistributorType, nIndex, 0, false, bySendByte))
            {
                return false;
            }
            return true;
        }

        #region 扫描机构
        /// <summary>
        /// 写扫描机构寄存器
        /// </summary>
        /// <param name="bGlobal">全局</param>
        /// <param name="nPort">通道号 0～3</param>
        /// <param name="nIndex">序号</param>
        /// <param name="byScanExtend">扩展类型</param>
        /// <param name="byScanType">扫描机构类型</param>
        /// <param name="byAddr">地址</param>
        /// <param name="byData">数据</param>
        /// <returns></returns>
        public bool WriteScanReg(bool bGlobal, int nPort, int nIndex, byte byScanExtend, byte byScanType, byte[] byAddr, byte[] byData)
        {
            try
            {
                // Interleaves 128 address/value pairs the same way as WriteDisReg. Here a short
                // input array is caught, logged and turned into false. bGlobal and nPort are not
                // used in building the frame.
                byte[] byContent = new byte[256];
                for (int i = 0; i < 128; i++)
                {
                    byContent[i * 2] = byAddr[i];
                    byContent[i * 2 + 1] = byData[i];
                }
                // Register writes go to address 0 in RAM.
                return WriteScanPage(nIndex, byScanExtend, byScanType, 0, false, byContent);
            }
            catch
            {
                Console.WriteLine("WriteScanReg-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// 写扫描机构的页面
        /// </summary>
        /// <param name="nIndex">序号</param>
        /// <param name="byScanExtend">扩展类型</param>
        /// <param name="byScanType">扫描机构类型</param>
        /// <param name="uAddr">地址</param>
        /// <param name="bFlash">Flash/RAM</param>
        /// <param name="byData">数据</param>
        /// <returns></returns>
        public bool WriteScanPage(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash, byte[] byData)
        {
            try
            {
                // Builds a page-write frame with CScanProtocol and sends it. Any exception is
                // logged and reported as false.
                byte[] bySendByte = CScanProtocol.WriteScanPage(nIndex, byScanExtend, byScanType, uAddr, bFlash, byData);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("WriteScanPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Writes a page of 0xFF bytes to the scan unit at uAddr - 256, the page just below the
        /// given address. WriteScanMemory calls it before writing flash data.
        /// </summary>
        public bool WriteScanPrePage(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash)
        {
            try
            {
                byte[] byContent = new byte[256];
                for (int i = 0; i < 256; i++)
                {
                    byContent[i] = 0xff;
                }
                byte[] bySendByte = CScanProtocol.WriteScanPage(nIndex, byScanExtend, byScanType, uAddr - 256, bFlash,byContent);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("WriteScanPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// 读扫描机构的页面
        /// </summary>
        /// <param name="nPort">通道号 0～3</param>
        /// <param name="nIndex">序号</param>
        /// <param name="byScanExtend">扩展类型</param>
        /// <param name="byScanType">扫描机构类型</param>
        /// <param name="uAddr">地址</param>
        /// <param name="bFlash">Flash/RAM</param>
        /// <param name="byData">数据</param>
        /// <returns></returns>
        public bool ReadScanPage(int nPort, int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash, byte[] byData)
        {
            try
            {
                // Retry loop like ReadDistributorPage: five attempts, 20 ms before each, and the
                // reply area chosen from nPort, with port 0 at 0x100 and 0x200 steps after that.
                byte[] bySendByte = CScanProtocol.ReadScanPage(nPort, nIndex, byScanExtend, byScanType, uAddr, bFlash);
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(20);
                    if (WriteMainPage(0x2000, bySendByte, 269))
                    {
                        uint uPortAddr = 0;
                        if (nPort == 0) uPortAddr = 0x100;
                        else if (nPort == 1) uPortAddr = 0x300;
                        else if (nPort == 2) uPortAddr = 0x500;
                        else if (nPort == 3) uPortAddr = 0x700;
                        else return false;

                        byte[] byReadPage = new byte[2 * 512];
                        if (ReadMainPage(uPortAddr, byReadPage, 269))
                        {
                            // Accepts a reply after checking only bytes 0 to 2. Unlike the
                            // distributor read, no checksum or index comparison is made, and the
                            // payload at offset 12 is copied.
                            if (byReadPage[0] != 0x55 || byReadPage[1] != 0x55)
                            {
                                Console.WriteLine("ReadScanPage-->SYN Error!");
                            }
                            else if (byReadPage[2] != 0xfb)
                            {
                                Console.WriteLine("ReadScanPage-->Delimiter Error!");
                            }
                            else
                            {
                                Array.Copy(byReadPage, 12, byData, 0, 256);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                Console.WriteLine("ReadScanPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Overload that builds the request for port 0. It reads its reply from main-page address 0
        /// and accepts it only when the first two bytes are 0xA5 and 0x80.
        /// </summary>
        public bool ReadScanPage(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, bool bFlash, byte[] byData)
        {
            try
            {
                byte[] bySendByte = CScanProtocol.ReadScanPage(0, nIndex, byScanExtend, byScanType, uAddr, bFlash);
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(20);
                    if (WriteMainPage(0x2000, bySendByte, 269))
                    {
                        uint uPortAddr = 0;

                        byte[] byReadPage = new byte[2 * 512];
                        if (ReadMainPage(uPortAddr, byReadPage, 269))
                        {
                            // No other byte of the reply is examined before the 256 payload bytes
                            // at offset 12 are copied.
                            if (byReadPage[0] == 0xA5 && byReadPage[1] == 0x80)
                            {
                                Array.Copy(byReadPage, 12, byData, 0, 256);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                Console.WriteLine("ReadScanPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Sends one scan-unit erase frame for the block at uAddr in the given erase mode.
        /// Exceptions are logged and reported as false.
        /// </summary>
        public bool EraseScanFalsh(int nIndex, byte byScanExtend, byte byScanType, uint uAddr, int nEraseMode)
        {
            try
            {
                byte[] bySendByte = CScanProtocol.EraseScanFalsh(nIndex, byScanExtend, byScanType, uAddr, nEraseMode);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("EraseScanFalsh-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Selects nMainPort, reads scan memory, then selects port 255. A failed first selection
        /// returns false without the 255 selection.
        /// </summary>
        public bool ReadScanMemoryEx(int nMainPort, int nIndex, byte byScanExtend, byte byScanType, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if(!SwitchPortEx(nMainPort)) return false;
                bool bStatus = ReadScanMemory(nMainPort, nIndex, byScanExtend, byScanType, nAddr, bFlash, pData, nLength, bw);
                SwitchPortEx(255);
                return bStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads nLength bytes from a scan unit page by page, with the same rounding, progress
        /// reporting, 100 ms pacing and stop-on-first-failure as ReadDisMemorry.
        /// </summary>
        private bool ReadScanMemory(int nMainPort, int nIndex, byte byScanExtend, byte byScanType, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;

                bool bStatus = false;

                if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                List<byte[]> byDataList = new List<byte[]>();
                for (int i = 0; i < nPageNumber; i++)
                {
                    if (bw != null && bw.CancellationPending) return false;

                    byte[] byBuf = new byte[256];
                    // Passes nMainPort as the port, so the reply is read from the area belonging
                    // to the port just selected.
                    bStatus = ReadScanPage(nMainPort, nIndex, byScanExtend, byScanType, (uint)(nAddr + i * 256), bFlash, byBuf);
                    if (!bStatus) return false;

                    byDataList.Add(byBuf);

                    Thread.Sleep(100);
                    if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                // As in ReadDisMemorry, this is false only when no page was requested, for example
                // when nLength is 0.
                if (!bStatus) return false;

                // This Array.Copy overload copies nLength bytes from the start of the joined pages
                // into the start of pData.
                Array.Copy(CGlobalFunction.JoinArray(byDataList), pData, nLength);
                return true;
            }
            catch
            {
                Console.WriteLine("ReadScanMemory-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// nMainPort is used only for port selection. WriteScanMemory takes no port parameter.
        /// </summary>
        public bool WriteScanMemoryEx(int nEraseMode, int nMainPort, int nIndex, byte byScanExtend, byte byScanType, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if (!SwitchPortEx(nMainPort)) return false;
                bool bStatus = WriteScanMemory(nEraseMode, nIndex, byScanExtend, byScanType, nAddr, bFlash, pData, nLength, bw);
                SwitchPortEx(255);
                return bStatus;
            }
            catch
            {
                Console.WriteLine("WriteScanMemoryEx-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Writes nLength bytes to a scan unit starting at nAddr. The flash path erases the covered
        /// blocks, writes a 0xFF page below nAddr, then writes the data pages. The RAM path writes
        /// the pages with a 100 ms pause between them.
        /// </summary>
        private bool WriteScanMemory(int nEraseMode, int nIndex, byte byScanExtend, byte byScanType, uint nAddr, bool bFlash, byte[] pData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;
                int DataLength = nPageNumber * 256;
                byte[] byData = new byte[DataLength];

                Array.Copy(pData, 0, byData, 0, nLength);

                bool bStatus = false;
                List<byte[]> dataList = CGlobalFunction.SplitArray(byData, 256, false);
                if (bFlash)
                {
                    // Default mode uses 4 KB blocks and 100 ms pauses. Mode 1 uses 64 KB blocks
                    // and 1000 ms pauses, or 2000 ms when byScanType is 5. For example, 70000
                    // bytes in mode 1 pad to 70144, which gives ceil(70144 / 65536) = 2 blocks.
                    int nEraseBase = 4096;
                    int nInterval = 100;
                    if (nEraseMode == 1)
                    {
                        nInterval = 1000;
                        if (byScanType == 5)
                        {
                            nInterval = 2000;
                        }
                        nEraseBase = 65536;
                    }
                    int nEraseIndex = (int)Math.Ceiling((double)DataLength / (double)nEraseBase);
                    if (bw != null)
                    {
                        int nWorkLoad = nEraseIndex + nPageNumber;
                        bw.ReportProgress(nWorkLoad, WorkState.Start);
                    }
                    for (int i = 0; i < nEraseIndex; i++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            // Cancellation is checked before each of the two erases of every
                            // block, not only once per block.
                            if (bw != null && bw.CancellationPending) return false;
                            bStatus = EraseScanFalsh(nIndex, byScanExtend, byScanType, (uint)(nAddr + nEraseBase * i), nEraseMode);
                            if (!bStatus) return false;
                            if (bw != null) bw.ReportProgress(i, WorkState.Progress);

                            // As in the distributor write, the first block waits twice the
                            // interval after each erase.
                            if (i == 0)
                                Thread.Sleep(nInterval*2);
                            else
                                Thread.Sleep(nInterval);

                        }
                    }

                    // Waits one more interval after the last erase before any page is written.
                    Thread.Sleep(nInterval);

                    // The result of the 0xFF page write is not checked.
                    WriteScanPrePage(nIndex, byScanExtend, byScanType, nAddr, bFlash);

                    for (int i = 0; i < dataList.Count; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(nAddr + i * 256);
                        bStatus = WriteScanPage(nIndex, byScanExtend, byScanType, uWriteAddr, bFlash, dataList[i]);
                        // Scan type 5 pauses 50 ms after each page write. Other types get no pause
                        // between flash pages.
                        if (byScanType == 5)
                        {
                            Thread.Sleep(50);
                        }
                        // The first page is sent three times in total. Only the result of the last
                        // send decides whether the write continues.
                        if (i == 0)
                        {
                            bStatus = WriteScanPage(nIndex, byScanExtend, byScanType, uWriteAddr, bFlash, dataList[i]);
                            bStatus = WriteScanPage(nIndex, byScanExtend, byScanType, uWriteAddr, bFlash, dataList[i]);
                        }
                        if (!bStatus) return false;
                        if (bw != null) bw.ReportProgress(nEraseIndex + i, WorkState.Progress);
                    }
                }
                else
                {
                    // The RAM path skips erasing and reports only the page count as total work.
                    if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                    for (int i = 0; i < nPageNumber; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(nAddr + i * 256);
                        bStatus = WriteScanPage(nIndex, byScanExtend, byScanType, uWriteAddr, bFlash, dataList[i]);
                        if (!bStatus) return false;

                        Thread.Sleep(100);
                        if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                    }
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                // False here means no page write ran at all, for example when nLength is 0 in the
                // RAM path.
                if (!bStatus)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                Console.WriteLine("WriteScanMemory-->Exception!");
                return false;
            }
        }
        #endregion

        #region 微量杯
        /// <summary>
        /// 写微量检测机构的页面
        /// </summary>
        /// <param name="nDisIndex">分配器序号</param>
        /// <param name="nIndex">序号</param>
        /// <param name="byMicroType">微量传感器的类型</param>
        /// <param name="uAddr">地址</param>
        /// <param name="bFlash">Flash/RAM</param>
        /// <param name="byData">数据</param>
        /// <returns></returns>
        public bool WriteMicroPage(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData)
        {
            try
            {
                // Builds a micro-unit page-write frame with CMicroProtocol, addressed through
                // distributor nDisIndex, and sends it. Exceptions are logged and reported as
                // false.
                byte[] bySendByte = CMicroProtocol.WriteMicroPage(nDisIndex, nIndex, byMicroType, uAddr, bFlash, byData);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("WriteMicroPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Writes a page of 0xFF bytes at uAddr - 256 through the same frame builder.
        /// WriteMicroMemory calls it before the flash data pages.
        /// </summary>
        private bool WriteMicroPrePage(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, bool bFlash)
        {
            try
            {
                byte[] byContent = new byte[256];
                for (int i = 0; i < 256; i++)
                {
                    byContent[i] = 0xff;
                }
                byte[] bySendByte = CMicroProtocol.WriteMicroPage(nDisIndex, nIndex, byMicroType, uAddr - 256, bFlash, byContent);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("WriteMicroPrePage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// 读微量检测机构的页面
        /// </summary>
        /// <param name="nPort">通道号 0～3</param>
        /// <param name="nDisIndex">分配器序号</param>
        /// <param name="nIndex">序号</param>
        /// <param name="byMicroType">微量传感器的类型</param>
        /// <param name="uAddr">地址</param>
        /// <param name="bFlash">Flash/RAM</param>
        /// <param name="byData">数据</param>
        /// <returns></returns>
        public bool ReadMicroPage(int nPort, int nDisIndex, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData)
        {
            try
            {
                // Retry loop like the other page reads: five attempts, a 20 ms pause before each,
                // and a reply area chosen from nPort.
                byte[] bySendByte = CMicroProtocol.ReadMicroPage(nDisIndex, nIndex, byMicroType, uAddr, bFlash);
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(20);
                    if (WriteMainPage(0x2000, bySendByte, 269))
                    {
                        // For flash reads, a second frame from CMicroProtocol.MicroEmptyPacket for
                        // the same address is sent after the request and before the reply is read.
                        // Its result is not checked.
                        if (bFlash)
                        {
                            WriteMicroEmpty(nDisIndex, byMicroType, nIndex, uAddr);
                        }
                        uint uPortAddr = 0;
                        if (nPort == 0) uPortAddr = 0x100;
                        else if (nPort == 1) uPortAddr = 0x300;
                        else if (nPort == 2) uPortAddr = 0x500;
                        else if (nPort == 3) uPortAddr = 0x700;
                        else return false;

                        byte[] byReadPage = new byte[2 * 512];
                        if (ReadMainPage(uPortAddr, byReadPage, 269))
                        {
                            // As in the scan read, only bytes 0 to 2 are checked before the
                            // payload at offset 12 is copied.
                            if (byReadPage[0] != 0x55 || byReadPage[1] != 0x55)
                            {
                                Console.WriteLine("ReadMicroPage-->SYN Error!");
                            }
                            else if (byReadPage[2] != 0xfb)
                            {
                                Console.WriteLine("ReadMicroPage-->Delimiter Error!");
                            }
                            else
                            {
                                Array.Copy(byReadPage, 12, byData, 0, 256);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                Console.WriteLine("ReadMicroPage-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Sends the frame that CMicroProtocol.MicroEmptyPacket builds for one micro-unit address.
        /// Note that the order of nIndex and byMicroType differs between this method's parameters
        /// and the builder's.
        /// </summary>
        private bool WriteMicroEmpty(int nDisIndex, byte byMicroType, int nIndex, uint uAddr)
        {
            byte[] bySendByte = CMicroProtocol.MicroEmptyPacket(nDisIndex, nIndex, byMicroType, uAddr);
            return WriteMainPage(0x2000, bySendByte, 269);
        }

        /// <summary>
        /// 写入微量检测机构EX
        /// </summary>
        public bool WriteMicroMemoryEx(int nEraseMode, int nMainPort, byte byDistributorType, int nDisIndex, int nDisPort, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData, int nLength, BackgroundWorker bw)
        {
            try
            {
                // Selects the main port first, then the distributor channel, because micro units
                // are reached through a distributor port.
                if (!SwitchPortEx(nMainPort)) return false;
                // If this selection fails, the method returns false without selecting port 255 on
                // the main device.
                if (!SwitchDisPortEx(byDistributorType, nDisIndex, nDisPort)) return false;
                bool bStatus = WriteMicroMemory(nEraseMode, nMainPort, nDisIndex, nDisPort, nIndex, byMicroType, uAddr,  bFlash, byData, nLength, bw);
                // Selects main port 255 and then all channels on the same distributor, nDisIndex.
                SwitchPortEx(255);
                SwitchDisPortEx(byDistributorType, nDisIndex, 255);
                return bStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes nLength bytes to a micro unit starting at uAddr, using the same erase, 0xFF-page
        /// and page-write sequence as WriteScanMemory. It has no scan-type special cases.
        /// </summary>
        private bool WriteMicroMemory(int nEraseMode, int nMainPort, int nDisIndex, int nDisPort, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;
                int nDataLength = nPageNumber * 256;
                byte[] byDataTemp = new byte[nDataLength];

                Array.Copy(byData, 0, byDataTemp, 0, nLength);

                bool bStatus = false;
                List<byte[]> dataList = CGlobalFunction.SplitArray(byDataTemp, 256, false);
                if (bFlash)
                {
                    // Default mode uses 4 KB blocks and 100 ms pauses. Mode 1 uses 64 KB blocks
                    // and 1000 ms pauses. For example, 300 bytes in mode 0 pad to 512, which gives
                    // one 4 KB block.
                    int nEraseBase = 4096;
                    int nInterval = 100;
                    if (nEraseMode == 1)
                    {
                        nInterval = 1000;
                        nEraseBase = 65536;
                    }
                    int nEraseIndex = (int)Math.Ceiling((double)nDataLength / (double)nEraseBase);

                    if (bw != null)
                    {
                        int nWorkLoad = nPageNumber + nEraseIndex;
                        bw.ReportProgress(nWorkLoad, WorkState.Start);
                    }
                    for (int i = 0; i < nEraseIndex; i++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            if (bw != null && bw.CancellationPending) return false;
                            // Each block starts at uAddr + nEraseBase * i and is erased twice. The
                            // first block waits twice the interval after each erase.
                            bStatus = EraseMicroFalsh(nDisIndex, nIndex, byMicroType, (uint)(uAddr + nEraseBase * i), nEraseMode);
                            if (!bStatus) return false;
                            if (bw != null) bw.ReportProgress(i, WorkState.Progress);

                            if (i == 0)
                                Thread.Sleep(nInterval*2);
                            else
                                Thread.Sleep(nInterval);
                        }
                    }

                    Thread.Sleep(nInterval);

                    // The result of the 0xFF page write is not checked. The data pages follow
                    // after the extra interval wait above.
                    WriteMicroPrePage(nDisIndex, nIndex, byMicroType, uAddr, bFlash);

                    for (int i = 0; i < dataList.Count; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(uAddr + i * 256);
                        bStatus = WriteMicroPage(nDisIndex, nIndex, byMicroType, uWriteAddr, bFlash, dataList[i]);
                        // The first page is sent three times in total, and only the last result is
                        // kept.
                        if (i == 0)
                        {
                            bStatus = WriteMicroPage(nDisIndex, nIndex, byMicroType, uWriteAddr, bFlash, dataList[i]);
                            bStatus = WriteMicroPage(nDisIndex, nIndex, byMicroType, uWriteAddr, bFlash, dataList[i]);
                        }

                        if (!bStatus) return false;
                        if (bw != null) bw.ReportProgress(nEraseIndex + i, WorkState.Progress);
                    }
                }
                else
                {
                    // The RAM path writes each page without erasing and waits 100 ms after every
                    // page.
                    if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                    for (int i = 0; i < nPageNumber; i++)
                    {
                        if (bw != null && bw.CancellationPending) return false;
                        uint uWriteAddr = (uint)(uAddr + i * 256);
                        bStatus = WriteMicroPage(nDisIndex, nIndex, byMicroType, uWriteAddr, bFlash, dataList[i]);
                        if (!bStatus) return false;

                        Thread.Sleep(100);
                        if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                    }
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                if (!bStatus)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                Console.WriteLine("WriteMicroMemory-->Exception!");
                return false;
            }
        }

        /// <summary>
        /// Selects main port nPort and distributor channel nDisPort, then reads micro memory page
        /// by page. Afterwards it selects main port 255 and, on distributor index 31, all channels.
        /// </summary>
        public bool ReadMicroMemoryEx(int nPort, byte byDistributorType, int nDisIndex, int nDisPort, int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData, int nLength, BackgroundWorker bw)
        {
            try
            {
                if (!SwitchPortEx(nPort)) return false;
                if (!SwitchDisPortEx(byDistributorType, nDisIndex, nDisPort)) return false;
                bool bStatus = ReadMicroMemory(nPort, nDisIndex, nDisPort, nIndex, byMicroType, uAddr, bFlash, byData, nLength, bw);
                SwitchPortEx(255);
                // The channel reset is addressed to distributor index 31, not to nDisIndex.
                SwitchDisPortEx(byDistributorType, 31, 255);
                return bStatus;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads nLength bytes from a micro unit page by page. Unlike the scan and distributor
        /// reads, a failed page ends the loop with break, so Finish is still reported before false
        /// is returned.
        /// </summary>
        private bool ReadMicroMemory(int nPort, int nDisIndex, int nDisPort,int nIndex, byte byMicroType, uint uAddr, bool bFlash, byte[] byData, int nLength, BackgroundWorker bw)
        {
            try
            {
                int nPageNumber = nLength / 256;
                if ((nLength % 256) != 0) nPageNumber++;
                bool bStatus = false;

                if (bw != null) bw.ReportProgress(nPageNumber, WorkState.Start);
                List<byte[]> byDataList = new List<byte[]>();
                for (int i = 0; i < nPageNumber; i++)
                {
                    if (bw != null && bw.CancellationPending) return false;

                    byte[] byBuf = new byte[256];
                    bStatus = ReadMicroPage(nPort, nDisIndex, nIndex,  byMicroType, (uint)(uAddr + i * 256),bFlash, byBuf);
                    // Leaves the loop with bStatus false. The check after the loop then returns
                    // false, and byData is not filled.
                    if (!bStatus) break;

                    byDataList.Add(byBuf);

                    Thread.Sleep(100);
                    if (bw != null) bw.ReportProgress(i, WorkState.Progress);
                }
                if (bw != null) bw.ReportProgress(0, WorkState.Finish);
                if (!bStatus) return false;

                // Copies only nLength bytes of the joined pages, which drops the padding of the
                // last page.
                Array.Copy(CGlobalFunction.JoinArray(byDataList), byData, nLength);
                return true;
            }
            catch
            {
                Console.WriteLine("ReadMicroMemory-->Exception!");
                return false;
            }
        }

        public bool EraseMicroFalsh(int nDisIndex, int nIndex, byte byMicroType, uint uAddr, int nEraseMode)
        {
            try
            {
                // Builds a micro-unit erase frame for the block at uAddr in the given mode and
                // sends it. Exceptions are logged under the scan erase name and reported as false.
                byte[] bySendByte = CMicroProtocol.EraseMicroFalsh(nDisIndex, nIndex, byMicroType, uAddr, nEraseMode);
                return WriteMainPage(0x2000, bySendByte, 269);
            }
            catch
            {
                Console.WriteLine("EraseScanFalsh-->Exception!");
                return false;
            }
        }
        #endregion
    }
}

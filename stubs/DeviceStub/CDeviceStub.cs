// Stand-in for the LED controller (the sending card with its distributors, scan cards and micro
// boards); not a real device. It answers on loopback what SolsaVo's frames ask and ObnoVan's
// CMainDevice expects: the handshake (DD C6), main-page writes (DD 80) and reads (DD 80, data, sum),
// keeping the pages in memory. Main page 0 is the FPGA register page (a write holds addr/value pairs;
// register 0x24 selects the main ports; main page 0x10500500, the interaction settings, takes tag/value
// pairs too and keeps the value of tag t at byte t). A card frame written to main page 0x2000 is applied to that
// card's RAM or flash (write, erase), and a card read is answered in 0x100 + 512*port (55 55 FB, index
// at 8-9, data at 12, sum at 268; Cards may limit which cards answer). The validity/lock fields of page 0x10000000 (dates, password, check
// code) and the password page 0x10000800 are never changed: the device stays locked and unpaid.
// It also answers the network search ("AND" 01 50 01 ...) with "AND" 02 50, name length at 10, name at 12.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SolsaVo;
using SolsaVo.Utilities;

namespace DeviceStub
{
    public class CDeviceStub : IDisposable
    {
        public string Address { get; private set; }
        public int DevicePort { get; private set; }        //TCP, frames
        public int SearchPort { get; private set; }        //UDP, search requests
        public int SearchReplyPort { get; private set; }   //UDP, search replies go to the sender's address on this port
        public string Name = "LED-Stub";

        private const uint ValidityPage = 0x10000000, PasswordPage = 0x10000800;
        private readonly Dictionary<uint, byte> m_dictMain = new Dictionary<uint, byte>();
        private readonly Dictionary<string, Dictionary<uint, byte[]>> m_dictCards = new Dictionary<string, Dictionary<uint, byte[]>>();
        private byte[] m_byLastMicroFlashRead;
        /// <summary>
        /// Cards that answer reads, as CardKey(port, frame) keys; null: every card answers.
        /// A read to a card that is not there leaves no answer (the port's answer area is cleared).
        /// </summary>
        public HashSet<string> Cards;
        private TcpListener m_listener;
        private UdpClient m_udpSearch;
        private volatile bool m_bRun;

        public CDeviceStub(string strAddress, int nDevicePort = 5761, int nSearchPort = 5760, int nSearchReplyPort = 5760)
        {
            Address = strAddress;
            DevicePort = nDevicePort;
            SearchPort = nSearchPort;
            SearchReplyPort = nSearchReplyPort;
            m_dictMain[0x24] = 0x0F;
            // locked, valid 2020-01-01 0h .. 2020-06-01 0h
            byte[] byValidity = { 20, 1, 1, 0, 0, 0, 20, 6, 1, 0, 0, 0, 0x12, 0x34, 0x56, 0x78 };
            for (int i = 0; i < byValidity.Length; i++) m_dictMain[ValidityPage + 183 + (uint)i] = byValidity[i];
        }

        #region network

        public void Start()
        {
            m_bRun = true;
            m_listener = new TcpListener(IPAddress.Parse(Address), DevicePort);
            m_listener.Start();
            m_udpSearch = new UdpClient(new IPEndPoint(IPAddress.Parse(Address), SearchPort));
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(SearchLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_bRun = false;
            try { m_listener.Stop(); } catch { }
            try { m_udpSearch.Close(); } catch { }
        }

        private void AcceptLoop()
        {
            while (m_bRun)
            {
                try
                {
                    TcpClient client = m_listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
                catch { }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                List<byte> listBuf = new List<byte>();
                byte[] byRead = new byte[4096];
                try
                {
                    int n;
                    while (m_bRun && (n = stream.Read(byRead, 0, byRead.Length)) > 0)
                    {
                        for (int i = 0; i < n; i++) listBuf.Add(byRead[i]);
                        byte[] byReply;
                        while ((byReply = NextFrame(listBuf)) != null)
                        {
                            if (byReply.Length > 0) stream.Write(byReply, 0, byReply.Length);
                        }
                    }
                }
                catch { }
            }
        }

        private void SearchLoop()
        {
            while (m_bRun)
            {
                try
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = m_udpSearch.Receive(ref remote);
                    if (data.Length < 6 || Encoding.ASCII.GetString(data, 0, 3) != "AND"
                        || data[3] != 0x01 || data[4] != 0x50 || data[5] != 0x01) continue;
                    byte[] byName = Encoding.ASCII.GetBytes(Name);
                    byte[] byReply = new byte[12 + byName.Length];
                    Encoding.ASCII.GetBytes("AND").CopyTo(byReply, 0);
                    byReply[3] = 0x02;
                    byReply[4] = 0x50;
                    byReply[10] = (byte)(byName.Length >> 8);
                    byReply[11] = (byte)byName.Length;
                    byName.CopyTo(byReply, 12);
                    m_udpSearch.Send(byReply, byReply.Length, new IPEndPoint(remote.Address, SearchReplyPort));
                }
                catch { }
            }
        }

        #endregion

        #region frames

        /// <summary>
        /// Takes one whole frame from the buffer and returns its reply (empty: no reply);
        /// null when the buffer holds no whole frame yet.
        /// </summary>
        public byte[] NextFrame(List<byte> listBuf)
        {
            while (listBuf.Count >= 3)
            {
                if (listBuf[0] != Flags.MainFlag)
                {
                    listBuf.RemoveAt(0);
                    continue;
                }
                if (listBuf[1] == Flags.HandFlag1 && listBuf[2] == Flags.HandFlag2)
                {
                    listBuf.RemoveRange(0, 3);
                    return new byte[] { Flags.HandRespondFlag1, Flags.HandRespondFlagC6 };
                }
                if (listBuf[1] != Flags.Write_Opr && listBuf[1] != Flags.Read_Opr)
                {
                    listBuf.RemoveAt(0);
                    continue;
                }
                if (listBuf.Count < 5) return null;
                int nLen = ((listBuf[3] & 0x07) << 8) | listBuf[4];
                if (listBuf.Count < nLen + 11) return null;
                byte[] frame = listBuf.GetRange(0, nLen + 11).ToArray();
                listBuf.RemoveRange(0, nLen + 11);
                if (CMainProtocol.GenCheckSum(frame, 2, nLen + 10) != frame[nLen + 10]) return new byte[0];
                uint uAddr = (uint)(frame[6] << 24 | frame[7] << 16 | frame[8] << 8);
                lock (this)
                {
                    if (frame[1] == Flags.Write_Opr)
                    {
                        WriteMain(uAddr, frame, 10, nLen);
                        return new byte[] { Flags.AckFlag1, Flags.AckFlag2 };
                    }
                    byte[] byReply = new byte[nLen + 3];
                    byReply[0] = Flags.AckFlag1;
                    byReply[1] = Flags.AckFlag2;
                    for (int i = 0; i < nLen; i++) byReply[2 + i] = ReadMainByte(uAddr + (uint)i);
                    byReply[nLen + 2] = CMainProtocol.GenCheckSum(byReply, 2, nLen + 2);
                    return byReply;
                }
            }
            return null;
        }

        public byte ReadMainByte(uint uAddr)
        {
            byte by;
            return m_dictMain.TryGetValue(uAddr, out by) ? by : (byte)0;
        }

        private void WriteMain(uint uAddr, byte[] data, int nStart, int nLen)
        {
            if (uAddr == 0)
            {
                // FPGA register page: addr/value pairs
                for (int i = 0; i + 1 < nLen; i += 2)
                {
                    if (data[nStart + i] != 0) m_dictMain[data[nStart + i]] = data[nStart + i + 1];
                }
                return;
            }
            if (uAddr == 0x10500500 || uAddr == 0x10509000 || uAddr == 0x10509100)
            {
                // interaction MCU settings, and the two EDID memories (index/value; EDID byte 0 is 0 anyway):
                // tag/value pairs, the value of tag t is kept at byte t
                for (int i = 0; i + 1 < nLen; i += 2)
                {
                    if (data[nStart + i] != 0) m_dictMain[uAddr + data[nStart + i]] = data[nStart + i + 1];
                }
                return;
            }
            if (uAddr == 0x2000 && nLen >= 269 && data[nStart] == Flags.MainFlag && data[nStart + 1] == Flags.MainFlag
                && data[nStart + 2] == Flags.FrameDelimiterDown)
            {
                byte[] byCard = new byte[269];
                Array.Copy(data, nStart, byCard, 0, 269);
                ApplyCardFrame(byCard);
                return;
            }
            for (int i = 0; i < nLen; i++)
            {
                uint a = uAddr + (uint)i;
                bool bRefused = (a >= ValidityPage + 183 && a < ValidityPage + 205) || (a >= PasswordPage && a < PasswordPage + 0x100);
                if (!bRefused) m_dictMain[a] = data[nStart + i];
            }
        }

        /// <summary>
        /// A distributor (ctrl bit 0x40), micro board (0x80) or scan card frame, for each selected main port.
        /// </summary>
        private void ApplyCardFrame(byte[] frame)
        {
            if (CMainProtocol.GenCheckSum(frame, 3, 268) != frame[268]) return;
            bool bDistributor = (frame[5] & 0xC0) == 0x40, bMicro = (frame[5] & 0x80) != 0;
            uint uPage = (uint)(frame[8] << 16 | frame[9] << 8 | frame[10]);
            byte byOp = frame[4];

            if (bMicro)
            {
                // an empty packet after a flash read ends it: no new answer
                byte[] last = m_byLastMicroFlashRead;
                m_byLastMicroFlashRead = frame[3] == Flags.Read_Opr && byOp == 0x03 ? frame : null;
                if (frame[3] == Flags.Read_Opr && byOp == 0x00 && last != null && SameTarget(last, frame)) return;
            }

            for (int nPort = 0; nPort < 4; nPort++)
            {
                if ((ReadMainByte(0x24) & (1 << nPort)) == 0) continue;
                string strRam = CardKey(nPort, frame) + "/R", strFlash = CardKey(nPort, frame) + "/F";
                if (frame[3] == Flags.Write_Opr)
                {
                    if (byOp == 0x20 || byOp == 0xD8)
                    {
                        uint uCount = byOp == 0x20 ? 16u : 256u;   //4K / 64K
                        uint uFirst = uPage & ~(uCount - 1);
                        for (uint p = uFirst; p < uFirst + uCount; p++) Pages(strFlash).Remove(p);
                    }
                    else
                    {
                        byte[] byData = new byte[256];
                        Array.Copy(frame, 12, byData, 0, 256);
                        Pages(byOp == 0x02 ? strFlash : strRam)[uPage] = byData;
                    }
                    Uncover(nPort, frame, byOp == 0x00 ? "/R" : "/F", byOp == 0x20 ? 16u : byOp == 0xD8 ? 256u : 1u);
                }
                else
                {
                    if (Cards != null && !Cards.Contains(CardKey(nPort, frame)))
                    {
                        for (uint i = 0; i < 269; i++) m_dictMain.Remove((uint)(0x100 + 512 * nPort) + i);
                        continue;
                    }
                    bool bFlash = byOp == 0x03;
                    byte[] byData;
                    if (!Pages(bFlash ? strFlash : strRam).TryGetValue(uPage, out byData)
                        && !Broadcast(nPort, frame, bFlash ? "/F" : "/R", uPage, out byData))
                    {
                        byData = new byte[256];
                        if (bFlash) for (int i = 0; i < 256; i++) byData[i] = 0xFF;
                    }
                    int nIndex = bDistributor ? (frame[5] >> 1) & 0x1F : ((frame[5] & 0x01) << 8) | frame[6];
                    byte[] byReply = new byte[269];
                    Array.Copy(frame, 0, byReply, 0, 12);
                    byReply[2] = Flags.FrameDelimiterUp;
                    byReply[8] = (byte)(nIndex >> 8);
                    byReply[9] = (byte)nIndex;
                    Array.Copy(byData, 0, byReply, 12, 256);
                    byReply[268] = CMainProtocol.GenCheckSum(byReply, 3, 268);
                    uint uReplyAddr = (uint)(0x100 + 512 * nPort);
                    for (int i = 0; i < 269; i++) m_dictMain[uReplyAddr + (uint)i] = byReply[i];
                }
            }
        }

        public static string CardKey(int nPort, byte[] frame)
        {
            return nPort + "/" + frame[5].ToString("X2") + frame[6].ToString("X2") + frame[7].ToString("X2");
        }

        // Distributor 31 and micro board / scan card 511 address every card of their kind (ctrl bits 0xC0) and type.
        // A card answers from its own page, else from the broadcast that covers it; a broadcast write takes the page
        // from the cards it covers.
        private static string Card(int nKind, int nDis, int nIndex, byte byType)
        {
            return ((byte)(nKind | nDis << 1 | nIndex >> 8)).ToString("X2") + ((byte)nIndex).ToString("X2") + byType.ToString("X2");
        }

        private bool Broadcast(int nPort, byte[] frame, string strMem, uint uPage, out byte[] byData)
        {
            int nKind = frame[5] & 0xC0, nDis = (frame[5] >> 1) & 0x1F, nIndex = ((frame[5] & 0x01) << 8) | frame[6];
            byData = null;
            foreach (string strCard in new[] { Card(nKind, 31, nIndex, frame[7]), Card(nKind, nDis, 511, frame[7]), Card(nKind, 31, 511, frame[7]) })
            {
                if (Pages(nPort + "/" + strCard + strMem).TryGetValue(uPage, out byData)) return true;
            }
            return false;
        }

        private void Uncover(int nPort, byte[] frame, string strMem, uint uCount)
        {
            int nDis = (frame[5] >> 1) & 0x1F, nIndex = ((frame[5] & 0x01) << 8) | frame[6];
            uint uPage = (uint)(frame[8] << 16 | frame[9] << 8 | frame[10]), uFirst = uPage & ~(uCount - 1);
            string strPrefix = nPort + "/", strOwn = CardKey(nPort, frame) + strMem;
            foreach (KeyValuePair<string, Dictionary<uint, byte[]>> card in m_dictCards)
            {
                string k = card.Key;
                if (k == strOwn || !k.StartsWith(strPrefix) || !k.EndsWith(strMem) || k.Length != strPrefix.Length + 8) continue;
                int c5 = Convert.ToInt32(k.Substring(strPrefix.Length, 2), 16), c6 = Convert.ToInt32(k.Substring(strPrefix.Length + 2, 2), 16);
                if ((c5 & 0xC0) != (frame[5] & 0xC0) || Convert.ToInt32(k.Substring(strPrefix.Length + 4, 2), 16) != frame[7]
                    || (nDis != 31 && nDis != ((c5 >> 1) & 0x1F)) || (nIndex != 511 && nIndex != (((c5 & 0x01) << 8) | c6))) continue;
                for (uint p = uFirst; p < uFirst + uCount; p++) card.Value.Remove(p);
            }
        }

        private static bool SameTarget(byte[] a, byte[] b)
        {
            for (int i = 5; i < 12; i++) if (a[i] != b[i]) return false;
            return true;
        }

        private Dictionary<uint, byte[]> Pages(string strKey)
        {
            Dictionary<uint, byte[]> dict;
            if (!m_dictCards.TryGetValue(strKey, out dict)) m_dictCards[strKey] = dict = new Dictionary<uint, byte[]>();
            return dict;
        }

        #endregion
    }
}

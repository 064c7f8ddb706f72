/*
 * Checks the byte layout of two frame builders: the main page write and the scan page write. Each
 * checksum is recomputed by adding bytes and keeping the low byte.
 */
using System.Linq;
using SolsaVo;
using Xunit;

namespace Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void MainPageWriteFrameCarriesAddressLengthDataAndChecksum()
        {
            byte[] data = { 1, 2, 3, 4 };
            byte[] frame = CMainProtocol.WriteMainPage(0x10000800, data, data.Length);

            // The 11 extra bytes are the 10 header bytes shown below plus one checksum byte; 4
            // data bytes give 15.
            Assert.Equal(data.Length + 11, frame.Length);
            Assert.Equal(new byte[] { 0x55, 0xC0, 0, 0, 4, 0, 0x10, 0x00, 0x08, 0xFF, 1, 2, 3, 4 }, frame.Take(14).ToArray());
            // The sum starts at index 2, so it leaves out the first two bytes. Worked:
            // 4+0x10+0x08+0xFF+1+2+3+4 = 293, and 293 & 0xFF = 37.
            int sum = 0;
            for (int i = 2; i < 14; i++) sum += frame[i];
            Assert.Equal((byte)sum, frame[14]);
        }

        [Fact]
        public void ScanCardFrameForAllCardsIsBroadcastWithChecksumOverBody()
        {
            byte[] page = new byte[256];
            page[0] = 0xAB;
            byte[] frame = CScanProtocol.WriteScanPage(511, 0xFF, 0, 0x808C0000, true, page);

            Assert.Equal(new byte[] { 0x55, 0x55, 0xFA, 0xC0, 0x02, 0x01, 0xFF, 0xF1, 0x80, 0x8C, 0x00, 0xFF, 0xAB }, frame.Take(13).ToArray());
            // The checksum at index 268 covers bytes 3 to 267, which leaves out the three leading
            // bytes.
            Assert.Equal(CMainProtocol.GenCheckSum(frame, 3, 268), frame[268]);
            // Only the nonzero body bytes are added, since the zero bytes add nothing. Because +
            // binds tighter than &, the whole sum is masked: 1385 & 0xFF = 105.
            Assert.Equal(0xAB + 0xC0 + 0x02 + 0x01 + 0xFF + 0xF1 + 0x80 + 0x8C + 0xFF & 0xFF, frame[268]);
        }
    }
}

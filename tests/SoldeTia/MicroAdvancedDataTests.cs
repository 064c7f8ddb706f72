/*
 * Round-trips CMicroAdvancedData through a .ycfg file, a 256-byte register page and a 4096-byte
 * flash image, and checks the scan dot table and NC pin packing. Changed gives every public
 * property a non-default value. AssertSame then compares those properties one by one through
 * reflection, so a property dropped from any layout fails by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SoldeTia.MicroAdvanced;
using Xunit;

namespace Tests.SoldeTia
{
    public class MicroAdvancedDataTests
    {
        /// <summary>
        /// Read once and shared, so Changed and AssertSame cover the same set of properties.
        /// </summary>
        static readonly PropertyInfo[] s_props = typeof(CMicroAdvancedData).GetProperties();

        // Every setting gets a value unlike the defaults, so a field left out of a layout shows up.
        static CMicroAdvancedData Changed()
        {
            CMicroAdvancedData data = new CMicroAdvancedData();
            // n rises for ints and arrays alike. The ints cycle through 1..6 then 0, and each
            // array gets a different length above 600, with bytes i*7 truncated.
            int n = 1;
            foreach (PropertyInfo p in s_props)
            {
                if (p.PropertyType == typeof(int)) p.SetValue(data, n++ % 7);
                else if (p.PropertyType == typeof(bool)) p.SetValue(data, true);
                else p.SetValue(data, Enumerable.Range(0, 600 + n++).Select(i => (byte)(i * 7)).ToArray());
            }
            // These overwrite the loop's values with ones the register-page test checks. For
            // example, 300 & 0xFF must appear in register 0x44.
            data.m_nLoadX = 300;
            data.m_nDataGroup = 5;
            data.m_nCorectionPrecise = 1;
            return data;
        }

        static void AssertSame(CMicroAdvancedData expected, CMicroAdvancedData actual, bool withTables)
        {
            // With withTables false, byte[] properties are skipped; the flash soft data is
            // compared that way.
            foreach (PropertyInfo p in s_props.Where(p => withTables || p.PropertyType != typeof(byte[])))
                Assert.True(Equals(p.GetValue(expected), p.GetValue(actual)) || (p.PropertyType == typeof(byte[])
                    && ((byte[])p.GetValue(expected)).SequenceEqual((byte[])p.GetValue(actual))), p.Name);
        }

        [Fact]
        public void YcfgFileReadsBackWhatWasSavedAndBadFilesLeaveDataAlone()
        {
            // A unique temporary directory is used, and its Config folder does not exist yet.
            // SaveFile must therefore succeed on a fresh path.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(dir, "Config", "config.ycfg");
            try
            {
                CMicroAdvancedData saved = Changed();
                Assert.True(saved.SaveFile(path));
                CMicroAdvancedData loaded = new CMicroAdvancedData();
                Assert.Equal(CMicroAdvancedData.LOADFILE.OK, loaded.LoadFile(path));
                AssertSame(saved, loaded, true);

                CMicroAdvancedData untouched = new CMicroAdvancedData();
                CMicroAdvancedData data = new CMicroAdvancedData();
                // For a missing file, the only requirement is that the result is not OK.
                Assert.NotEqual(CMicroAdvancedData.LOADFILE.OK, data.LoadFile(Path.Combine(dir, "missing.ycfg")));
                // The file is cut to 1500 bytes. Loading must then report ERROR and leave data
                // equal to a fresh instance.
                File.WriteAllBytes(path, File.ReadAllBytes(path).Take(1500).ToArray());
                Assert.Equal(CMicroAdvancedData.LOADFILE.ERROR, data.LoadFile(path));
                AssertSame(untouched, data, true);
            }
            finally
            {
                // Cleanup runs whether or not an assertion failed.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RamRegisterPageIsTheBaseRegisterPairsAndFlashImageCarriesItWithTheSoftData()
        {
            CMicroAdvancedData data = Changed();
            // m_nClock 10 is the index whose count-cycle byte must appear in register 0x30.
            data.m_nClock = 10;
            byte[] page = data.GenRegDataForSend();
            // The page holds register/value pairs: register numbers at even offsets, values at odd
            // ones. Six single registers plus 0x26..0x4C make 45 pairs, which is 90 bytes.
            byte[] regs = Enumerable.Range(0, 45).Select(i => page[i * 2]).ToArray();
            byte[] expectedRegs = new byte[] { 0x07, 0x08, 0x10, 0x11, 0x12, 0x23 }
                .Concat(Enumerable.Range(0x26, 0x4C - 0x26 + 1).Select(i => (byte)i)).ToArray();
            Assert.Equal(256, page.Length);
            Assert.Equal(expectedRegs, regs);
            Assert.All(page.Skip(90), b => Assert.Equal(0, b));
            // Finds a register's number among the pairs and returns the byte after it.
            byte Reg(int r) => page[Array.IndexOf(regs, (byte)r) * 2 + 1];
            Assert.Equal(300 & 0xFF, Reg(0x44));
            Assert.Equal(0x01, Reg(0x46) & 0x01);
            Assert.Equal(4, Reg(0x4A));
            Assert.Equal(0x05, Reg(0x49) & 0x07);  // enabled, 16-bit precision
            Assert.Equal(data.m_byCountCycleArray[10], Reg(0x30));

            // The flash image starts with the same 256-byte page. The soft data sits at offset
            // 2048 and is 1024 bytes long.
            byte[] flash = data.GenRegDataForSend(true);
            Assert.Equal(4096, flash.Length);
            Assert.Equal(page, flash.Take(256).ToArray());
            CMicroAdvancedData read = new CMicroAdvancedData();
            read.RegbyteToVariable(flash.Take(256).ToArray());
            Assert.Equal(data.m_nLoadX, read.m_nLoadX);
            Assert.Equal(data.m_nDataGroup, read.m_nDataGroup);
            Assert.True(read.RegbyteToSoftData(flash.Skip(2048).Take(1024).ToArray()));
            AssertSame(data, read, false);

            // A board whose flash was never written reads back 0xFF: the soft data is refused.
            CMicroAdvancedData blank = new CMicroAdvancedData();
            // A blank board gives 1024 bytes of 0xFF. The call returns false, and the data keeps
            // its defaults.
            Assert.False(blank.RegbyteToSoftData(Enumerable.Repeat((byte)0xFF, 1024).ToArray()));
            AssertSame(new CMicroAdvancedData(), blank, false);
        }

        [Fact]
        public void ScanDotTableFitsTheFlashSlotOfTheBoardType()
        {
            CMicroAdvancedData data = new CMicroAdvancedData();
            // The board type is picked by finding type byte 8 in m_byMicroType. Its table holds 2
            // bytes per dot.
            data.m_nMicroTypeIndex = Array.IndexOf(data.m_byMicroType, (byte)8);
            Assert.Equal(data.m_TotalDot * 2, data.GetScanDotForSend().Length);
            data.m_nMicroTypeIndex = Array.IndexOf(data.m_byMicroType, (byte)1);
            // 0x808C5000 - 0x808C3000 = 0x2000, which is 8192 bytes.
            Assert.Equal(8192, data.GetScanDotForSend().Length);   // 0x808C3000..0x808C5000
        }

        [Fact]
        public void InsertingNcPinsShiftsTheFollowingDots()
        {
            CMicroAdvancedData data = new CMicroAdvancedData();
            // Each byte packs four pins of two bits, first pin in the high bits: 01 is a normal
            // pin and 00 is NC. So 0x50 = 01 01 00 00, with dots 1-based.
            data.SetNcDot(3, 2);
            // pins 1,1 then two NC pins, then dot 3 onward
            Assert.Equal(new byte[] { 0x50, 0x55, 0x55 }, data.m_byPinNCArray.Take(3).ToArray());
            // An NC pin goes in at pin 1, and the earlier pins move up one place. 01 01 00 00 | 01
            // 01 01 01 becomes 00 01 01 00 | 00 01 01 01, which is 0x14, 0x15.
            data.SetNcDot(1, 1);
            Assert.Equal(new byte[] { 0x14, 0x15 }, data.m_byPinNCArray.Take(2).ToArray());
            // InitPinNc resets every pin to 01.
            data.InitPinNc();
            Assert.All(data.m_byPinNCArray, b => Assert.Equal(0x55, b));
        }
    }
}

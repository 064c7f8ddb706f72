/*
 * Builds the byte frames sent to the device, and each method returns newly allocated arrays. The
 * first kind is a register frame: a 0x03 byte, a function byte, a big-endian register address and
 * count, the data bytes, and a CGlobalFunction.CRC16_1 checksum stored low byte first. The second
 * kind is an upgrade sequence made of text commands and length-prefixed chunks of the file. The
 * third is a fixed 1041-byte UDP packet of point coordinates. The methods that return lists give
 * frames in the order they must be sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using ObnoVan.Utilities;


namespace ObnoVan.Interaction
{
    class CInteractionProtocol
    {
        /// <summary>
        /// The result holds, in order: the InitIAP frame, the "iap_down" line, one length-prefixed
        /// frame per file chunk, and the "iap_set_flag" line. The caller must send them in that
        /// order.
        /// </summary>
        public List<byte[]> GenUpgradeData(byte[] byFileData)
        {
            try
            {
                List<byte[]> listData = new List<byte[]>();
                listData.Add(this.InitIAP());
                listData.Add(this.Iap_Down());

                // The chunks come from CGlobalFunction.SplitArray with a size argument of 64. A
                // null result from it makes the whole method return null.
                List<byte[]> listFile = CGlobalFunction.SplitArray<byte>(byFileData, 64, false);
                if (listFile == null)
                {
                    return null;
                }
                for (int i = 0; i < listFile.Count; i++)
                {
                    // Each chunk frame is one length byte followed by the chunk bytes. For
                    // example, a 64-byte chunk becomes 65 bytes starting with 0x40.
                    byte[] byBuffer = new byte[listFile[i].Length + 1];
                    // Convert.ToByte throws on a length above 255. The catch below turns that into
                    // a null result.
                    byBuffer[0] = Convert.ToByte(listFile[i].Length);
                    Array.Copy(listFile[i], 0, byBuffer, 1, listFile[i].Length);
                    listData.Add(byBuffer);
                }

                listData.Add(this.Iap_Set_Flag());
                return listData;
            }
            catch
            {
                Console.WriteLine("GenUpgradeData->Exception");
                return null;
            }
        }

        /// <summary>
        /// Returns the same fixed 8 bytes on every call, but as a new array, so callers may change
        /// their copy freely.
        /// </summary>
        private byte[] InitIAP()
        {
            List<byte> listData = new List<byte> { 0x03, 0x06, 0x00, 0x1C, 0x00, 0x01, 0x88, 0x2E };
            
            return listData.ToArray();
        }

        private byte[] Iap_Down()
        {
            // The command is ASCII text ending in CR LF. UTF-8 encodes it one byte per character,
            // giving 10 bytes.
            string strIap_Down = "iap_down\r\n";
            byte[] byIap_Down = Encoding.UTF8.GetBytes(strIap_Down);
            return byIap_Down;
        }

        private byte[] Iap_Set_Flag()
        {
            // As with Iap_Down, this gives one byte per character: 14 bytes including the CR LF.
            string strIap_Set_Flag = "iap_set_flag\r\n";
            byte[] byIap_Set_Flag = Encoding.UTF8.GetBytes(strIap_Set_Flag);
            return byIap_Set_Flag;
        }

        /// <summary>
        /// Packet layout: bytes 0-4 are 0x55, bytes 5-8 are the ASCII letters y, d, e, a, and byte
        /// 9 is the point count. Bytes 10-15 stay zero. From offset 16 come 8 bytes per point, and
        /// byte 1040 holds the checksum. Points outside rtArea are neither counted nor written.
        /// </summary>
        public byte[] GenLocationUdp(List<Point> listP, Rectangle rtArea)
        {
            // 16 header bytes, then 1024 payload bytes, then 1 checksum byte. The payload region
            // holds 128 points of 8 bytes each.
            byte[] byBuffer = new byte[1024 + 17];

            for (int i = 0; i < 5; i++)
                byBuffer[i] = 0x55;
            byBuffer[5] = Convert.ToByte('y');
            byBuffer[6] = Convert.ToByte('d');
            byBuffer[7] = Convert.ToByte('e');
            byBuffer[8] = Convert.ToByte('a');

            // Counts only points inside rtArea, with the same test the loop below uses, so the
            // count always matches the number of points written. The byte cast keeps only the low
            // 8 bits.
            byBuffer[9] = (byte)listP.Count(p => rtArea.Contains(p));

            int nBufPos = 16;
            for (int i = 0; i < listP.Count; i++)
            {
                if (rtArea.Contains(listP[i]))
                {
                    // BitConverter writes X, and then Y, in the host's byte order
                    // (BitConverter.IsLittleEndian).
                    byte[] byData = BitConverter.GetBytes(listP[i].X);
                    byBuffer[nBufPos++] = byData[0];
                    byBuffer[nBufPos++] = byData[1];
                    byBuffer[nBufPos++] = byData[2];
                    byBuffer[nBufPos++] = byData[3];

                    byData = BitConverter.GetBytes(listP[i].Y);
                    byBuffer[nBufPos++] = byData[0];
                    byBuffer[nBufPos++] = byData[1];
                    byBuffer[nBufPos++] = byData[2];
                    byBuffer[nBufPos++] = byData[3];
                }
            }

            // The checksum is the sum of bytes 0 to 1039, wrapping modulo 256. For example, the
            // five 0x55 bytes alone add 425, which wraps to 0xA9.
            for (int i = 0; i < 1024 + 16; i++)
            {
                byBuffer[1024 + 16] += byBuffer[i];
            }

            return byBuffer;
        }

        /// <summary>
        /// Builds a single-register frame with data 0x00 0x02 at address 0x12. Because bSave is
        /// true, byte 1 is 0x09. The result is the 32-byte frame from the five-argument overload.
        /// </summary>
        public byte[] GenReadConfiguration()
        {
            List<byte[]> m_listData = new List<byte[]>();

            byte[] byData = new byte[2];
            byData[0] = 0x0;
            byData[1] = 0x2;
            m_listData.Add(byData);
            return GenConfigurationData(m_listData[0], 0x12, (ushort)(m_listData[0].Length / 2), 1, true);
        }

        /// <summary>
        /// Writes into a fixed 32-byte buffer: 6 header bytes, regNum*2 data bytes, and then 2 CRC
        /// bytes. Any bytes after the CRC stay zero.
        /// </summary>
        public byte[] GenConfigurationData(byte[] bydata, ushort regAddr, ushort regNum, int nMode, bool bSave)
        {
            // 12 registers is the most that fits: 6 + 24 + 2 = 32. For larger counts the method
            // returns null instead of a frame.
            if (regNum > 12)
            {
                return null;
            }

            byte[] byData = new byte[32];

            byData[0] = 0x03;
            // bSave chooses function byte 0x09; otherwise the frame uses 0x10.
            if (bSave)
            {
                byData[1] = 0x09;
            }
            else
            {
                byData[1] = 0x10;
            }
            // The address and register count are stored high byte first. For example, 0x0C becomes
            // 0x00 0x0C.
            byData[2] = (byte)(regAddr >> 8);
            byData[3] = (byte)(regAddr);
            byData[4] = (byte)(regNum >> 8);
            byData[5] = (byte)(regNum);
            // bydata must hold at least regNum*2 bytes. Extra bytes are ignored.
            for (int j = 0; j < regNum * 2; j++)
            {
                byData[j + 6] = bydata[j];
            }
            int hlen = regNum * 2 + 6;
            // The CRC covers the header and data only. For example, with regNum 1, hlen is 8: the
            // CRC goes into bytes 8 and 9, and bytes 10 to 31 stay zero.
            ushort sCRC = CGlobalFunction.CRC16_1(byData, (ushort)hlen);
            byData[hlen] = (byte)(sCRC);
            byData[hlen + 1] = (byte)(sCRC >> 8);
            return byData;
        }

        /// <summary>
        /// Unlike the five-argument overload, this one sizes the buffer exactly (regNum*2 + 8),
        /// always uses function 0x10, and has no 12-register limit.
        /// </summary>
        public byte[] GenConfigurationData(byte[] bydata, ushort regAddr, ushort regNum)
        {
            byte[] byData = new byte[regNum * 2 + 8];

            byData[0] = 0x03;
            byData[1] = 0x10;
            byData[2] = (byte)(regAddr >> 8);
            byData[3] = (byte)(regAddr);
            byData[4] = (byte)(regNum >> 8);
            byData[5] = (byte)(regNum);
            for (int j = 0; j < regNum * 2; j++)
            {
                byData[j + 6] = bydata[j];
            }
            int hlen = regNum * 2 + 6;
            ushort sCRC = CGlobalFunction.CRC16_1(byData, (ushort)(hlen));
            byData[hlen] = (byte)(sCRC);
            byData[hlen + 1] = (byte)(sCRC >> 8);
            return byData;
        }

        /// <summary>
        /// Fixed 10-byte frame with data 0x0010 written to register 0x24. Its last two zero bytes
        /// are overwritten with the CRC of the first 8.
        /// </summary>
        public byte[] SaveConfigurationData()
        {
            byte[] byData = new[]{
                (byte)0x03,
                (byte)0x10,
                (byte)0x00,
                (byte)0x24,
                (byte)0x00,
                (byte)0x01,
                (byte)0x00,
                (byte)0x10,
                (byte)0x00,
                (byte)0x00
            };
            int hlen = 8;
            ushort sCRC = CGlobalFunction.CRC16_1(byData, (ushort)(hlen));
            byData[hlen] = (byte)(sCRC);
            byData[hlen + 1] = (byte)(sCRC >> 8);
            return byData;
        }

        /// <summary>
        /// Same frame as SaveConfigurationData but with data 0x0020, returned as a one-item list.
        /// InitConfig in the view model sends each item in turn.
        /// </summary>
        public List<byte[]> InitConfigurationData()
        {
            List<byte[]> listData = new List<byte[]>();

            byte[] byData = new byte[]
            {
                (byte)0x03,
                (byte)0x10,
                (byte)0x00,
                (byte)0x24,
                (byte)0x00,
                (byte)0x01,
                (byte)0x00,
                (byte)0x20,
                (byte)0x00,
                (byte)0x00
            };
            int hlen = 8;
            ushort sCRC = CGlobalFunction.CRC16_1(byData, (ushort)hlen);
            byData[hlen] = (byte)(sCRC);
            byData[hlen + 1] = (byte)(sCRC >> 8);
            listData.Add(byData);
            return listData;
        }

        /// <summary>
        /// Produces two runs of frames. The first holds the first 128 config bytes, sent at
        /// addresses from 0x20 upward. The second holds one 3-register sensor frame per sensor
        /// position, each written to address 0x0C.
        /// </summary>
        public List<byte[]> GenConfigurationData(byte[] m_byConfigFile, int nGroupIndex)
        {
            byte[] byConfig = new byte[128];
            // Swaps each byte pair, so file bytes 0x12 0x34 are sent as 0x34 0x12. m_byConfigFile
            // must hold at least 128 bytes.
            for (int i = 0; i < 128; i += 2)
            {
                byConfig[i] = m_byConfigFile[i + 1];
                byConfig[i + 1] = m_byConfigFile[i];
            }

            List<byte[]> listData = new List<byte[]>();
            
            // Chunk i goes to address 0x20 + i*24. For example, chunk 2 goes to 0x50. A 24-byte
            // chunk gives regNum 12, the most the five-argument overload accepts.
            List<byte[]> lstSplitData = CGlobalFunction.SplitArray<byte>(byConfig, 24, false);
            for (int i = 0; i < lstSplitData.Count; i++)
            {
                var WriteDataBuffer = this.GenConfigurationData(lstSplitData[i],
                                                               (ushort)(0x20 + i * 24),
                                                               (ushort)(lstSplitData[i].Length / 2),
                                                               1,
                                                               false);
                // A chunk too large for the 32-byte frame comes back as null and is skipped
                // without raising an error.
                if (WriteDataBuffer != null)
                {
                    listData.Add(WriteDataBuffer);
                }
            }
            // The list is cleared before being reused for the sensor payloads, so no config chunk
            // is sent twice.
            lstSplitData.Clear();

            List<int> lstSensorIndex = new List<int>();
            List<int> lstSensorArea = new List<int>();
            // Group 1 gives 32 entries: areas 3 down to 0, each with indices 7 down to 0. Any
            // other group gives 16 entries, with indices 3 down to 0 per area.
            if (nGroupIndex == 1)
            {
                for (int i = 3; i >= 0; i--)
                {
                    for (int j = 7; j >= 0; j--)
                    {
                        lstSensorArea.Add(i);
                        lstSensorIndex.Add(j);
                    }
                }
            }
            else
            {
                for (int i = 3; i >= 0; i--)
                {
                    for (int j = 3; j >= 0; j--)
                    {
                        lstSensorArea.Add(i);
                        lstSensorIndex.Add(j);
                    }
                }
            }
            for (int i = 0; i < lstSensorArea.Count; i++)
            {
                byte[] byArea = new byte[6];
                
                // Maps the sensor index to byte 1 of the payload. Even indices map to the higher
                // value of each pair, for example 0 to 0xE2 and 1 to 0xE0.
                switch (lstSensorIndex[i])
                {
                    case 0:
                        byArea[1] = 0xE2;
                        break;
                    case 1:
                        byArea[1] = 0xE0;
                        break;

                    case 2:
                        byArea[1] = 0xE6;
                        break;

                    case 3:
                        byArea[1] = 0xE4;
                        break;

                    case 4:
                        byArea[1] = 0xEA;
                        break;

                    case 5:
                        byArea[1] = 0xE8;
                        break;

                    case 6:
                        byArea[1] = 0xEE;
                        break;

                    case 7:
                        byArea[1] = 0xEC;
                        break;
                }

                // Maps the area to byte 3. Bytes 0, 2 and 4 stay zero.
                switch (lstSensorArea[i])
                {
                    case 0:
                        byArea[3] = 0x01;
                        break;
                    case 1:
                        byArea[3] = 0x04;
                        break;
                    case 2:
                        byArea[3] = 0x08;
                        break;
                    case 3:
                        byArea[3] = 0x02;
                        break;
                }
                // Example: area 3, index 7 gives the payload 00 EC 00 02 00 01.
                byArea[5] = 0x01;
                lstSplitData.Add(byArea);
            }

            // Each 6-byte payload is 3 registers written to address 0x0C. For group 1 that is 32
            // frames; otherwise 16, appended after the config chunks.
            for (int i = 0; i < lstSplitData.Count; i++)
            {
                var WriteDataBuffer = this.GenConfigurationData(lstSplitData[i],
                                                              (ushort)(0x0C),
                                                              (ushort)(lstSplitData[i].Length / 2),
                                                              1,
                                                              false);
                if (WriteDataBuffer != null)
                {
                    listData.Add(WriteDataBuffer);
                }
            }
            lstSplitData.Clear();
            
            return listData;
        }


        /// <summary>
        /// Wraps the whole array in one exact-size frame at address 0x36. Length/2 drops an odd
        /// trailing byte.
        /// </summary>
        public List<byte[]> GenConfigurationData(byte[] m_byConfigFile)
        {
            List<byte[]> listData = new List<byte[]>();

            var WriteDataBuffer = this.GenConfigurationData(m_byConfigFile,
                                                           0x36,
                                                           (ushort)(m_byConfigFile.Length / 2));
            if (WriteDataBuffer != null)
            {
                listData.Add(WriteDataBuffer);
            }
            return listData;
        }

        /// <summary>
        /// Sends nWorkMode with a group-specific first byte, as one register at address 0x0A. bSave
        /// is true, so the function byte is 0x09.
        /// </summary>
        public byte[] GetWorkModeData(int nGroupIndex, int nWorkMode)
        {
            List<byte[]> m_listData = new List<byte[]>();

            byte[] byData = new byte[2];
            // Group 0 gives 0x03, group 1 gives 0x00, and group 2 gives 0x05. Any other group
            // leaves byte 0 at 0x00, the same as group 1.
            if (nGroupIndex == 0)
            {
                byData[0] = 0x03;
            }
            else if (nGroupIndex == 1)
            {
                byData[0] = 0x00;
            }
            else if (nGroupIndex == 2)
            {
                byData[0] = 0x05;
            }
            // Convert.ToByte throws OverflowException when nWorkMode is outside 0 to 255.
            byData[1] = Convert.ToByte(nWorkMode);
            m_listData.Add(byData);
            
            return GenConfigurationData(m_listData[0], 0x0A, (ushort)(m_listData[0].Length / 2), 1, true);
            
        }

        /// <summary>
        /// Builds an 8-byte frame: six fixed and parameter bytes followed by their CRC. Byte 4 is
        /// 0x00 when bAutoFan is true and 0x01 otherwise.
        /// </summary>
        public byte[] GetAutoFanData(bool bAutoFan, int nFanTem)
        {
            List<byte> listData = new List<byte>();

            listData.Add(0x03);//从机地址
            listData.Add(0x05);//功能码
            listData.Add(0x00);
            listData.Add(0x02);//寄存器地址
            if (bAutoFan)
            {
                listData.Add(0x00);
            }
            else
            {
                listData.Add(0x01);
            }
            // The cast keeps only the low 8 bits, so 300 is sent as 44.
            listData.Add((byte)nFanTem);

            // The CRC is taken over the 6 bytes added so far, before the two CRC bytes are
            // appended.
            ushort shCrc = CGlobalFunction.CRC16_1(listData.ToArray(), (ushort)listData.Count);

            listData.Add((byte)(shCrc));    //  低字节在前
            listData.Add((byte)(shCrc >> 8));

            return listData.ToArray();
        }
    }
}

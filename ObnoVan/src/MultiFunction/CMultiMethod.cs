/*
 * Converts between the device's two 256-byte main pages and the multifunction models over a
 * CGaldefenSystem connection. ReadMultiData reads the schedule page at 0x10000500 and the switch
 * page at 0x10000600. It rebuilds the timed-power list from 8-byte records and copies six switch
 * flags. SendAutoData packs the list back into the same record layout, and SendManualSwitch writes
 * (code, state) byte pairs to the switch page. A read succeeds only if byte 1 of the schedule page
 * is 33, and SendAutoData writes that marker, so ReadMultiData accepts a page that SendAutoData
 * wrote. The caller passes in a connection it has opened and closes it afterwards.
 */
using System;
using System.Collections.ObjectModel;
using SoldeTia.MultiFunction;

namespace ObnoVan.MultiFunction
{
    class CMultiMethod
    {
        /// <summary>
        /// Returns false without touching model if either page read fails or the marker is missing,
        /// because the list is replaced only after both reads and the check. Up to 20 schedule
        /// records start at offset 16, 8 bytes each: year offset from 2000, month, day, hour,
        /// minute, a byte not read here, control type, then a packed state/channel byte. For slot i
        /// = 2 the record spans bytes 32 to 39.
        /// </summary>
        public bool ReadMultiData(ref CMultiFunctionModel model, CGaldefenSystem galdefen) 
        {
            byte[] pageData = new byte[256];
            byte[] pageData2 = new byte[256];
            if (!galdefen.ReadMainPage(0x10000500u, pageData, 256))
            {
                return false;
            }

            if (!galdefen.ReadMainPage(0x10000600u, pageData2, 256))
            {
                return false;
            }

            if (pageData[1] != 33)
            {
                return false;
            }

            model.ListAutoPowerModel = new ObservableCollection<CAutoPowerModel>();
            for (int i = 0; i < 20; i++)
            {
                // A slot is skipped when its year, month or day byte is 255, the hour is 24 or
                // more, or the minute is 60 or more. The DateTime constructor below also rejects
                // impossible dates such as month 0 or day 31 in a 30-day month.
                if (pageData[16 + i * 8] != 255 && pageData[17 + i * 8] != 255
                    && pageData[18 + i * 8] != 255 && pageData[19 + i * 8] < 24
                    && pageData[20 + i * 8] < 60)
                {
                    CAutoPowerModel subModel = new CAutoPowerModel();
                    try
                    {
                        subModel.StartDate = new DateTime(2000 + pageData[16 + i * 8],
                            pageData[17 + i * 8], pageData[18 + i * 8]);
                    }
                    catch
                    {
                        // An invalid calendar date drops only this record, and the loop moves on
                        // to the next slot.
                        continue;
                    }
                    // Index keeps the 1-based slot number, so skipped slots leave gaps: if only
                    // slots i = 0 and i = 2 are valid, the items get Index 1 and 3.
                    subModel.Index = i + 1;
                    // The d2 format pads to two digits, so hour 7 and minute 5 give "07:05", the
                    // form String2Time splits back.
                    subModel.StartTime = String.Format("{0:d2}:{1:d2}", pageData[19 + i * 8], pageData[20 + i * 8]);
                    // Any nonzero control byte maps to type 1.
                    if (pageData[22 + i * 8] == 0)
                    {
                        subModel.ControlType = 0;
                    }
                    else
                    {
                        subModel.ControlType = 1;
                    }

                    if ((pageData[23 + i * 8] & 0x01) == 0x01)
                    {
                        subModel.PowerState = true;
                    }
                    else
                    {
                        subModel.PowerState = false;
                    }

                    // Bit 0 is the on/off state and the upper bits hold the channel minus one, so
                    // byte 5 decodes to on, channel (5 >> 1) + 1 = 3.
                    subModel.PowerIndex = (pageData[23 + i * 8] >> 1) + 1;

                    model.ListAutoPowerModel.Add(subModel);
                }
            }

            // Bytes 44 to 49 of the second page hold the six switch states. Only the value 1
            // counts as on; any other value counts as off.
            if (pageData2[44] == 1)
            {
                model.MultiControlModel.Power1 = true;
            }
            else
            {
                model.MultiControlModel.Power1 = false;
            }
            if (pageData2[45] == 1)
            {
                model.MultiControlModel.Power2 = true;
            }
            else
            {
                model.MultiControlModel.Power2 = false;
            }
            if (pageData2[46] == 1)
            {
                model.MultiControlModel.Power3 = true;
            }
            else
            {
                model.MultiControlModel.Power3 = false;
            }
            if (pageData2[47] == 1)
            {
                model.MultiControlModel.Power4 = true;
            }
            else
            {
                model.MultiControlModel.Power4 = false;
            }
            if (pageData2[48] == 1)
            {
                model.MultiControlModel.Power5 = true;
            }
            else
            {
                model.MultiControlModel.Power5 = false;
            }
            if (pageData2[49] == 1)
            {
                model.MultiControlModel.Power6 = true;
            }
            else
            {
                model.MultiControlModel.Power6 = false;
            }
            return true;
        }

        /// <summary>
        /// Builds a zeroed page and writes it to 0x10000600. In overall-control mode all six
        /// switches are sent as (code, state) pairs at offsets 0 to 11, with codes 52 to 57 for
        /// Power1 to Power6. Otherwise only the pair for nPowerIndex goes at offsets 0 and 1.
        /// Outside overall mode, an nPowerIndex outside 1 to 6 leaves the page all zero, and it is
        /// still written.
        /// </summary>
        public bool SendManualSwitch(CGaldefenSystem galdefen, CMultiControlModel model, int nPowerIndex)
        {
            var pageData = new byte[256]; 
            if (model.OverallControl)
            {
                if (model.Power1)
                {
                    pageData[0] = 52;
                    pageData[1] = 1;
                }
                else
                {
                    pageData[0] = 52;
                    pageData[1] = 0;
                }
                if (model.Power2)
                {
                    pageData[2] = 53;
                    pageData[3] = 1;
                }
                else
                {
                    pageData[2] = 53;
                    pageData[3] = 0;
                }
                if (model.Power3)
                {
                    pageData[4] = 54;
                    pageData[5] = 1;
                }
                else
                {
                    pageData[4] = 54;
                    pageData[5] = 0;
                }
                if (model.Power4)
                {
                    pageData[6] = 55;
                    pageData[7] = 1;
                }
                else
                {
                    pageData[6] = 55;
                    pageData[7] = 0;
                }
                if (model.Power5)
                {
                    pageData[8] = 56;
                    pageData[9] = 1;
                }
                else
                {
                    pageData[8] = 56;
                    pageData[9] = 0;
                }
                if (model.Power6)
                {
                    pageData[10] = 57;
                    pageData[11] = 1;
                }
                else
                {
                    pageData[10] = 57;
                    pageData[11] = 0;
                }
            }
            else
            {
                switch(nPowerIndex)
                { 
                    case 1:
                        pageData[0] = 52;
                        if (model.Power1)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                    case 2:
                        pageData[0] = 53;
                        if (model.Power2)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                    case 3:
                        pageData[0] = 54;
                        if (model.Power3)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                    case 4:
                        pageData[0] = 55;
                        if (model.Power4)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                    case 5:
                        pageData[0] = 56;
                        if (model.Power5)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                    case 6:
                        pageData[0] = 57;
                        if (model.Power6)
                        {
                            pageData[1] = 1;
                        }
                        else
                        {
                            pageData[1] = 0;
                        }
                        break;
                }
            }
            // The full 256 bytes are written, so every byte after the pairs goes out as zero.
            if (!galdefen.WriteMainPage(0x10000600u, pageData, 256))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the whole schedule page from the list. Records are placed by list position, not
        /// by each item's Index, so item i lands at offset 16 + i * 8. Returns false before any
        /// write if a StartTime cannot be parsed, which leaves the device page unchanged.
        /// </summary>
        public bool SendAutoData(CGaldefenSystem galdefen, CMultiFunctionModel model)
        {
            byte[] pageData = new byte[256];
            pageData[1] = 33;   //ReadMultiData按此判断定时表有效
            for (int i = 0; i < model.ListAutoPowerModel.Count; i++)
            {
                // The year is stored in one byte as an offset from 2000, the inverse of the read
                // path.
                pageData[16 + i * 8] = (byte)(model.ListAutoPowerModel[i].StartDate.Year - 2000);
                pageData[17 + i * 8] = (byte)(model.ListAutoPowerModel[i].StartDate.Month);
                pageData[18 + i * 8] = (byte)(model.ListAutoPowerModel[i].StartDate.Day);

                int nHour = 0;
                int nMinute = 0;
                if (!String2Time(model.ListAutoPowerModel[i].StartTime, ref nHour, ref nMinute))
                {
                    return false;
                }
                pageData[19 + i * 8] = (byte)nHour;
                pageData[20 + i * 8] = (byte)nMinute;
                // ControlType is written unchanged; the read path turns any nonzero byte back into
                // 1.
                pageData[22 + i * 8] = (byte)model.ListAutoPowerModel[i].ControlType;

                byte bData = 0;
                if (model.ListAutoPowerModel[i].PowerState)
                {
                    bData = (byte)(bData | 1);
                }
                // This is the inverse of the read decoding: on with PowerIndex 3 gives 1 | (2 <<
                // 1) = 5.
                bData = (byte)(bData | ((model.ListAutoPowerModel[i].PowerIndex - 1) << 1));
                pageData[23 + i * 8] = bData;
            }

            if (!galdefen.WriteMainPage(0x10000500u, pageData, 256))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits an hour:minute string on the colon, so "08:30" gives 8 and 30. A null string, a
        /// missing minute part or non-numeric text throws inside the try and yields false. The
        /// values are not range-checked here, and any extra colon-separated parts are ignored.
        /// </summary>
        private bool String2Time(string strSource, ref int nHour,
            ref int nMinute)
        {
            try
            {
                string[] szTime = strSource.Split(new char[] { ':' });
                nHour = Convert.ToInt32(szTime[0]);
                nMinute = Convert.ToInt32(szTime[1]);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

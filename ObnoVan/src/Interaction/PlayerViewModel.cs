/*
 * Turns UDP touch packets from LED interaction hardware into screen positions, manages a list of
 * flash (.swf/.exe) files to play, and sets screen brightness. The constructor installs a global
 * keyboard hook, unpacks its positional argument list, works out the smallest shape X and Y on the
 * first LED port, loads or builds the XML player config, and creates the UDP server without
 * starting it. Play saves the config and starts listening, Stop stops listening. Each packet goes
 * through AnalyticalInteractive, which decodes sensor bits, places them using
 * InteractionSettingModel, and sends the points over the MvvmLight Messenger as cursor points or
 * as a JSON string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using System.Drawing;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.LedConnect;
using SoldeTia.Interaction;
using SoldeTia.Light;
using ObnoVan.Light;
using ObnoVan.Commands;
using ObnoVan.Win32;

namespace ObnoVan.Interaction
{
    public class PlayerViewModel : ViewModelBase
    {
        private InteractionSettingViewModel m_vmInteractionSetting;
        /// <summary>
        /// UDP receiver whose MessageArrived is routed to AnalyticalInteractive; it only delivers
        /// packets between StartListen in Play and StopLisen in Stop.
        /// </summary>
        private InteractionUdpSever m_cInteractionSever
        {
            get;
            set;
        }
        public InteractionSettingViewModel InteractionSettingViewModel
        {
            get
            {
                return m_vmInteractionSetting;
            }
            set
            {
                m_vmInteractionSetting = value;               
                OnPropertyChanged("InteractionSettingViewModel");
            }
        }
        private Rectangle m_rtInteractiveArea
        {
            get;
            set;
        }
        /// <summary>
        /// Smallest shape X and Y on the first port of the first LED connection; they stay 0 when
        /// no connection data is given, and are subtracted in JSON mode when UseDefaultLocation is
        /// set.
        /// </summary>
        private int defaultMinX;
        private int defaultMinY;

        /// <summary>
        /// Replaced wholesale by the deserialized config when player.config exists; otherwise holds
        /// the defaults and the flash files found by the constructor.
        /// </summary>
        public PlayerListModel PlayerList;
        public bool PlayButtonEnable
        {
            get { return this.playButtonEnable; }
            set
            {
                this.playButtonEnable = value;
                this.OnPropertyChanged("PlayButtonEnable");
            }
        }

        public bool StopButtonEnable
        {
            get { return this.stopButtonEnable; }
            set
            {
                this.stopButtonEnable = value;
                this.OnPropertyChanged("StopButtonEnable");
            }
        }

        private DisplayModel displayInfo;

        private bool playButtonEnable;
        private bool stopButtonEnable;

        /// <summary>
        /// Read once in the constructor and overwritten by SaveConfig; it sits under the
        /// application base directory, not the current working directory.
        /// </summary>
        private string xmlFilePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\Config\\Interactive\\player.config";

        /// <summary>
        /// Installed in the constructor and released only by UnHookKeyBoard, which the owner has to
        /// call.
        /// </summary>
        private KeyboardHook m_keyBoardHook;

        #region method

        /// <summary>
        /// The list is read by position: [0] InteractionSettingViewModel, [1] a boxed Rectangle
        /// (the unboxing cast throws on anything else), [2]
        /// ObservableCollection&lt;CLedConnectData&gt;, [3] DisplayModel. Fewer than four items
        /// throws, and a null or wrong-typed item 2 makes the Count check throw.
        /// </summary>
        public PlayerViewModel(List<object> obj)
        {
            m_keyBoardHook = new KeyboardHook();

            //添加键盘消息委托
            m_keyBoardHook.KeyDownArrived += new KeyboardHook.KeyDownHandler(this_KeyDown);

            //设置键盘钩子
            m_keyBoardHook.SetHook();


            InteractionSettingViewModel vmLEDSetting = obj[0] as InteractionSettingViewModel;
            Rectangle rtInteRecinfo = (Rectangle)obj[1];

            m_vmInteractionSetting = vmLEDSetting;
            m_rtInteractiveArea = rtInteRecinfo;

            ObservableCollection<CLedConnectData> li_cLedConnectData = obj[2] as ObservableCollection<CLedConnectData>;
            displayInfo = obj[3] as DisplayModel;
            // The first shape seeds the minimum and each later smaller coordinate replaces it, so
            // X and Y can come from different shapes: shapes at (10,5) and (3,8) give (3,5). This
            // needs MainPortData to hold at least one port.
            if (li_cLedConnectData.Count > 0)
            {
                ObservableCollection<ShapeBase> listPort0Point = li_cLedConnectData[0].MainPortData[0].ListShapes;
                for (int i = 0; i < listPort0Point.Count; i++)
                {
                    ShapeBase sb = listPort0Point[i];
                    if (i == 0)
                    {
                        this.defaultMinX = sb.Location.X;
                        this.defaultMinY = sb.Location.Y;
                    }

                    if (sb.Location.X < this.defaultMinX)
                    {
                        this.defaultMinX = sb.Location.X;
                    }
                    if (sb.Location.Y < this.defaultMinY)
                    {
                        this.defaultMinY = sb.Location.Y;
                    }
                }
            }

            // Empty defaults are built first so that a config file that deserializes to null still
            // leaves a usable, empty play list.
            PlayerList = new PlayerListModel();
            PlayerList.PlayerInfo = new PlayerModel();
            PlayerList.PlayItem = new FlashModel();
            PlayerList.FlashList = new List<FlashModel>();

            if (File.Exists(xmlFilePath))
            {
                PlayerListModel plm = (PlayerListModel)ModelToXml.DeserializeFromXml(xmlFilePath, typeof(PlayerListModel));
                if (plm != null)
                    PlayerList = plm;
            }
            else
            {
                // With no config file, the player gets a 400x400 area at (0,0), and .swf/.exe
                // files from the "flash" folder under the current working directory are loaded.
                PlayerList.PlayerInfo.LocationX = 0;
                PlayerList.PlayerInfo.LocationY = 0;
                PlayerList.PlayerInfo.PlayerHeight = 400;
                PlayerList.PlayerInfo.PlayerWidth = 400;
                PlayerList.PlayerInfo.UseDefaultLocation = false;
                LoadFlashFile(System.Environment.CurrentDirectory + "\\flash");
            }

            // The server is created here but receives nothing until Play calls StartListen.
            m_cInteractionSever = new InteractionUdpSever();
            m_cInteractionSever.MessageArrived += AnalyticalInteractive;
            
        }

        /************************************************************************/
        /*  解析发送的交互命令，得到交互命令位置点    **/
        /************************************************************************/
        /// <summary>
        /// 解析发送的交互命令，得到交互命令位置点
        /// </summary>
        private void AnalyticalInteractive(byte[] byData, string ipAddr)
        {
            // Packets shorter than 10 bytes are dropped. A 10-byte prefix of five 0x55 bytes
            // followed by five 0xAA bytes is reported as "SocketError" with a null payload and
            // goes no further.
            if (byData == null || byData.Length < 10)
            {
                return;
            }
            if (byData[0] == 0x55 && byData[1] == 0x55 && byData[2] == 0x55 && byData[3] == 0x55 && byData[4] == 0x55 && byData[5] == 0xAA
                && byData[6] == 0xAA && byData[7] == 0xAA && byData[8] == 0xAA && byData[9] == 0xAA)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(null, "SocketError");
                return;
            }
            // The touch header is 14 bytes: magic 0x55 0x55 0xFB 0xAF, then the port, then a byte
            // holding nDistPhy in its high nibble and nDistPort in its low two bits, then
            // big-endian 16-bit port X, port Y, width and height. For example, bytes 6-7 = 0x01
            // 0x2C give nPortPosX 300.
            if (byData.Length < 14)
            {
                return;
            }
            if (byData[0] != 0x55 || byData[1] != 0x55 || byData[2] != 0xFB || byData[3] != 0xAF)
            {
                return;
            }
            // A single template touch carries the header fields; each detected sensor adds a new
            // CInteractionTouch built from it after its sensor index has been set.
            List<CInteractionTouch> li_cInteractionTouch = new List<CInteractionTouch>();
            CInteractionTouch cInterationTouch = new CInteractionTouch();
            cInterationTouch.nPort = byData[4];
            cInterationTouch.nDistPhy = (byData[5] >> 4) & 0x0F;
            cInterationTouch.nDistPort = byData[5] & 0x03;
            cInterationTouch.nPortPosX = (byData[6] << 8) | byData[7];
            cInterationTouch.nPortPosY = (byData[8] << 8) | byData[9];
            cInterationTouch.nSignWidth = ((byData[10] << 8) | byData[11]);
            cInterationTouch.nSignHeight = ((byData[12] << 8) | byData[13]);

            // The header is followed by 8-byte records, at most 128 (i below 1024, stepping 8),
            // and only records that fit inside the packet are read. Record bytes 0-1 are a sensor
            // bitmask, byte 2's low two bits the area, byte 3 an end marker, bytes 4-5 box X and
            // bytes 6-7 box Y, both big-endian.
            for (int i = 0; i < (1024) && 14 + i + 8 <= byData.Length; i += 8)
            {
                // Records with both mask bytes zero add no touch. Byte 0 bits 0-7 map to sensors
                // 8-15 and byte 1 bits 0-7 to sensors 0-7, so one record can yield up to 16
                // touches. Example: byte0 = 0x05, byte1 = 0x01 adds sensors 8, 10 and 0, in that
                // order.
                if (byData[14 + i] != 0 || byData[14 + i + 1] != 0)
                {
                    cInterationTouch.nBoxPosX = (byData[14 + i + 4] << 8) | byData[14 + i + 5];
                    cInterationTouch.nBoxPosY = (byData[14 + i + 6] << 8) | byData[14 + i + 7];
                    cInterationTouch.nSensorArea = byData[14 + i + 2] & 0x03;
                    if ((byData[14 + i] & 0x01) == 0x01)
                    {
                        cInterationTouch.nSensorIndex = 8;
                        CInteractionTouch cInterationTouch8 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch8);
                    }
                    if ((byData[14 + i] & 0x02) == 0x02)
                    {
                        cInterationTouch.nSensorIndex = 9;
                        CInteractionTouch cInterationTouch9 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch9);
                    }
                    if ((byData[14 + i] & 0x04) == 0x04)
                    {
                        cInterationTouch.nSensorIndex = 10;
                        CInteractionTouch cInterationTouch10 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch10);
                    }
                    if ((byData[14 + i] & 0x08) == 0x08)
                    {
                        cInterationTouch.nSensorIndex = 11;
                        CInteractionTouch cInterationTouch11 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch11);
                    }
                    if ((byData[14 + i] & 0x10) == 0x10)
                    {
                        cInterationTouch.nSensorIndex = 12;
                        CInteractionTouch cInterationTouch12 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch12);
                    }
                    if ((byData[14 + i] & 0x20) == 0x20)
                    {
                        cInterationTouch.nSensorIndex = 13;
                        CInteractionTouch cInterationTouch13 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch13);
                    }
                    if ((byData[14 + i] & 0x40) == 0x40)
                    {
                        cInterationTouch.nSensorIndex = 14;
                        CInteractionTouch cInterationTouch14 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch14);
                    }
                    if ((byData[14 + i] & 0x80) == 0x80)
                    {
                        cInterationTouch.nSensorIndex = 15;
                        CInteractionTouch cInterationTouch15 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch15);
                    }
                    if ((byData[14 + i + 1] & 0x01) == 0x01)
                    {
                        cInterationTouch.nSensorIndex = 0;
                        CInteractionTouch cInterationTouch0 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch0);
                    }
                    if ((byData[14 + i + 1] & 0x02) == 0x02)
                    {
                        cInterationTouch.nSensorIndex = 1;
                        CInteractionTouch cInterationTouch1 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch1);
                    }
                    if ((byData[14 + i + 1] & 0x04) == 0x04)
                    {
                        cInterationTouch.nSensorIndex = 2;
                        CInteractionTouch cInterationTouch2 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch2);
                    }
                    if ((byData[14 + i + 1] & 0x08) == 0x08)
                    {
                        cInterationTouch.nSensorIndex = 3;
                        CInteractionTouch cInterationTouch3 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch3);
                    }
                    if ((byData[14 + i + 1] & 0x10) == 0x10)
                    {
                        cInterationTouch.nSensorIndex = 4;
                        CInteractionTouch cInterationTouch4 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch4);
                    }
                    if ((byData[14 + i + 1] & 0x20) == 0x20)
                    {
                        cInterationTouch.nSensorIndex = 5;
                        CInteractionTouch cInterationTouch5 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch5);
                    }
                    if ((byData[14 + i + 1] & 0x40) == 0x40)
                    {
                        cInterationTouch.nSensorIndex = 6;
                        CInteractionTouch cInterationTouch6 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch6);
                    }
                    if ((byData[14 + i + 1] & 0x80) == 0x80)
                    {
                        cInterationTouch.nSensorIndex = 7;
                        CInteractionTouch cInterationTouch7 = new CInteractionTouch(cInterationTouch);
                        li_cInteractionTouch.Add(cInterationTouch7);
                    }
                }
                // The 0xFF marker is checked after its record has been decoded, so the marking
                // record still contributes touches.
                if (byData[14 + i + 3] == 0xFF)
                {
                    break;
                }
            }

            // Nothing is sent when no bits were set in any record.
            if (li_cInteractionTouch.Count == 0)
            {
                return;
            }
            List<Point> li_ptInteraction = new List<Point>();
            List<int> li_nSensorIndex = new List<int>();
            DisplayModel currentDisplay = null;
            // The display is chosen by the sender's IP address; when one matches, its
            // OffsetX/OffsetY are added to every point in this packet.
            if (displayInfo != null && displayInfo.DisplayList.Count > 0)
            {
                currentDisplay = displayInfo.DisplayList.Find(m => m.IpAddress == ipAddr);
            }
            for (int i = 0; i < li_cInteractionTouch.Count; i++)
            {
                // Group 0: the touch's sensor index is looked up among the 16 m_cSensorLocation
                // slots, and touches with no matching slot are dropped. The position is LedStart +
                // slot centre + port position + box position. Example: LedStartX 0, slot start 10,
                // width 20 (centre 20), port X 100, box X 32 gives X 152.
                if (this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex == 0)
                {
                    int nPointX = li_cInteractionTouch[i].nPortPosX + li_cInteractionTouch[i].nBoxPosX;
                    int nPointY = li_cInteractionTouch[i].nPortPosY + li_cInteractionTouch[i].nBoxPosY;
                    int nIndex = 0;
                    for (nIndex = 0; nIndex < 16; nIndex++)
                    {

                        if (li_cInteractionTouch[i].nSensorIndex == InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].nIndex)
                        {
                            break;
                        }
                    }
                    if (nIndex < 16)
                    {
                        int nCenterX = InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.X + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Width / 2;
                        int nCenterY = InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.Y + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Height / 2;
                        Point ptPos = new System.Drawing.Point(InteractionSettingViewModel.InteractionSettingModel.LedStartX + nCenterX + nPointX,
                            InteractionSettingViewModel.InteractionSettingModel.LedStartY + nCenterY + nPointY);
                        if (currentDisplay != null)
                        {
                            ptPos = new System.Drawing.Point(ptPos.X + currentDisplay.OffsetX, ptPos.Y + currentDisplay.OffsetY);
                        }
                        li_ptInteraction.Add(ptPos);
                        li_nSensorIndex.Add(nIndex);
                    }
                }
                else if (this.InteractionSettingViewModel.InteractionSettingModel.GroupIndex == 2)
                {
                    // Group 2 places points exactly as group 0 but records a shifted slot number:
                    // slots 0 and 1 stay as they are and higher slots drop by 2, so slot 5 is
                    // recorded as 4.
                    int nPointX = li_cInteractionTouch[i].nPortPosX + li_cInteractionTouch[i].nBoxPosX;
                    int nPointY = li_cInteractionTouch[i].nPortPosY + li_cInteractionTouch[i].nBoxPosY;
                    int nIndex = 0;
                    for (nIndex = 0; nIndex < 16; nIndex++)
                    {

                        if (li_cInteractionTouch[i].nSensorIndex == InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].nIndex)
                        {
                            break;
                        }
                    }
                    if (nIndex < 16)
                    {
                        int nCenterX = InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.X + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Width / 2;
                        int nCenterY = InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.Y + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Height / 2;
                        Point ptPos = new System.Drawing.Point(InteractionSettingViewModel.InteractionSettingModel.LedStartX + nCenterX + nPointX,
                            InteractionSettingViewModel.InteractionSettingModel.LedStartY + nCenterY + nPointY);
                        if (currentDisplay != null)
                        {
                            ptPos = new System.Drawing.Point(ptPos.X + currentDisplay.OffsetX, ptPos.Y + currentDisplay.OffsetY);
                        }
                        li_ptInteraction.Add(ptPos);
                        if (nIndex == 0 || nIndex == 1)
                        {
                            li_nSensorIndex.Add(nIndex);
                        }
                        else
                        {
                            li_nSensorIndex.Add(nIndex - 2);
                        }
                    }
                }
                else
                {
                    // Every other group also needs the record's area to match one of the four
                    // m_cSensorArea entries; that area's start is added to the slot centre, and
                    // touches with no matching area or slot are dropped.
                    int nPointX = li_cInteractionTouch[i].nPortPosX + li_cInteractionTouch[i].nBoxPosX;
                    int nPointY = li_cInteractionTouch[i].nPortPosY + li_cInteractionTouch[i].nBoxPosY;
                    int nIndex = 0;
                    for (nIndex = 0; nIndex < 16; nIndex++)
                    {

                        if (li_cInteractionTouch[i].nSensorIndex == InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].nIndex)
                        {
                            break;
                        }
                    }
                    if (nIndex < 16)
                    {
                        int nSensorArea = 0;
                        for (nSensorArea = 0; nSensorArea < 4; nSensorArea++)
                        {

                            if (li_cInteractionTouch[i].nSensorArea == InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[nSensorArea].nArea)
                            {
                                break;
                            }
                        }
                        if (nSensorArea != 4)
                        {
                            int nCenterX = InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[nSensorArea].m_ptStart.X + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.X + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Width / 2;
                            int nCenterY = InteractionSettingViewModel.InteractionSettingModel.m_cSensorArea[nSensorArea].m_ptStart.Y + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_ptStart.Y + InteractionSettingViewModel.InteractionSettingModel.m_cSensorLocation[nIndex].m_szSize.Height / 2;
                            Point ptPos = new System.Drawing.Point(InteractionSettingViewModel.InteractionSettingModel.LedStartX + nCenterX + nPointX,
                                InteractionSettingViewModel.InteractionSettingModel.LedStartY + nCenterY + nPointY);
                            if (currentDisplay != null)
                            {
                                ptPos = new System.Drawing.Point(ptPos.X + currentDisplay.OffsetX, ptPos.Y + currentDisplay.OffsetY);
                            }
                            li_ptInteraction.Add(ptPos);

                            // Flattened index = slot/4 × 8 + slot%4, plus 0, 4, 32 or 36 for areas
                            // 0 to 3, giving 0-63. Example: slot 6 in area 2 gives 1×8 + 2 + 32 =
                            // 42.
                            int nPortAddSensor = nIndex / 4;
                            int nIndexAddSensor = nIndex % 4;
                            if (nSensorArea == 0)
                            {
                                li_nSensorIndex.Add(nPortAddSensor * 8 + nIndexAddSensor);
                            }
                            else if (nSensorArea == 1)
                            {
                                li_nSensorIndex.Add(4 + nPortAddSensor * 8 + nIndexAddSensor);
                            }
                            else if (nSensorArea == 2)
                            {
                                li_nSensorIndex.Add(32 + nPortAddSensor * 8 + nIndexAddSensor);
                            }
                            else if (nSensorArea == 3)
                            {
                                li_nSensorIndex.Add(36 + nPortAddSensor * 8 + nIndexAddSensor);
                            }
                        }
                    }
                }

            }
            // Mode 0 sends each point separately as "RefreshCursorPoint", in decode order; any
            // other mode sends one JSON string for the whole packet.
            if (this.InteractionSettingViewModel.InteractionSettingModel.RespondMode == 0)
            {
                for (int i = 0; i < li_ptInteraction.Count; i++)
                {
                    Point ptPosition = new Point(li_ptInteraction[i].X, li_ptInteraction[i].Y);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Point>(ptPosition, "RefreshCursorPoint");
                }

            }
            else
            {
                //发送json指令
                try
                {
                    // x and y become comma-joined strings relative to the player origin: the
                    // default minimum when UseDefaultLocation is set, otherwise
                    // LocationX/LocationY. Points (150,60) and (170,80) with location (100,50)
                    // give {"x":"50,70","y":"10,30"}, with the values as strings, not arrays.
                    string strPosArray_x = "";
                    string strPosArray_y = "";
                    for (int i = 0; i < li_ptInteraction.Count; i++)
                    {
                        MovePoint pos = new MovePoint();
                        pos.x = li_ptInteraction[i].X;
                        pos.y = li_ptInteraction[i].Y;
                        if (this.PlayerList.PlayerInfo.UseDefaultLocation)
                        {
                            pos.x = li_ptInteraction[i].X - this.defaultMinX;
                            pos.y = li_ptInteraction[i].Y - this.defaultMinY;
                        }
                        else
                        {
                            pos.x = li_ptInteraction[i].X - this.PlayerList.PlayerInfo.LocationX;
                            pos.y = li_ptInteraction[i].Y - this.PlayerList.PlayerInfo.LocationY;
                        }

                        strPosArray_x += pos.x + ",";
                        strPosArray_y += pos.y + ",";
                    }

                    // Drops the trailing comma. If every touch was dropped above, the strings are
                    // empty and Substring throws; the catch below absorbs this and no
                    // "ShockwaveCall" is sent.
                    strPosArray_x = strPosArray_x.Substring(0, strPosArray_x.Length - 1);
                    strPosArray_y = strPosArray_y.Substring(0, strPosArray_y.Length - 1);

                    String sendJson = "{\"x\":\"" + strPosArray_x + "\",\"y\":\"" + strPosArray_y + "\"}";
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<String>(sendJson, "ShockwaveCall");
                }
                catch
                {
                    Console.WriteLine("SendPosition!");
                }
            }
        }
        #endregion

        #region 设置亮度

        /// <summary>
        /// Opens a fresh CGaldefenSystem for each call, passes isSave through to SendLightSet, and
        /// returns its result. CloseSerial runs after both a true and a false result.
        /// </summary>
        public bool ExecuteSetLight(bool isSave, byte lightvalue)
        {
            CLightMethod cLightMethod = new CLightMethod();
            CLightModel lightInfo = new CLightModel();
            lightInfo.Light = lightvalue;
            bool isSuccess = false;
            CGaldefenSystem cGaldefenSystem = new CGaldefenSystem();
            if (!cLightMethod.SendLightSet(cGaldefenSystem, lightInfo, isSave))
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }
            cGaldefenSystem.CloseSerial();
            return isSuccess;
        }
        #endregion

        private void SendPosition(List<Point> list)
        {
            try
            {
                CInteractionProtocol cInteractionProtocol = new CInteractionProtocol();
            }
            catch
            {
                System.Console.WriteLine((string)null, "SendPosition!");
            }

        }


        #region command
        /// <summary>
        /// Every getter builds a new DelegateCommand, so each binding gets its own instance
        /// wrapping the same handler.
        /// </summary>
        public ICommand NewFlashCmd
        {
            get
            {
                return new DelegateCommand<object>(AddNewFlash);
            }
        }

        public ICommand NewFlashListCmd
        {
            get
            {
                return new DelegateCommand<object>(AddNewFlashList);
            }
        }

        public ICommand RemoveFlashCmd
        {
            get
            {
                return new DelegateCommand<object>(RemoveFlash);
            }
        }

        public ICommand ClearFlashCmd
        {
            get
            {
                return new DelegateCommand<object>(ClearFlash);
            }
        }

        public ICommand PlayFlashCmd
        {
            get
            {
                return new DelegateCommand<object>(Play);
            }
        }

        public ICommand StopPlayFlashCmd
        {
            get
            {
                return new DelegateCommand<object>(Stop);
            }
        }

        public ICommand SaveConfigCmd
        {
            get
            {
                return new DelegateCommand<object>(SaveConfig);
            }
        }


        #endregion

        /// <summary>
        /// The hook delivers a Win32 virtual-key code, which is converted to a WPF Key. Space plays
        /// while the Play button is enabled and stops otherwise, so it toggles the same state the
        /// buttons show.
        /// </summary>
        private void this_KeyDown(int nKeyCode)
        {
            Key keyValue = KeyInterop.KeyFromVirtualKey(nKeyCode);
            if (keyValue == Key.Space)
            {
                if (PlayButtonEnable)
                    Play(null);
                else
                    Stop(null);
            }
        }

        /// <summary>
        /// Listening is stopped before it is restarted, so pressing Play twice does not start a
        /// second listen. The config is saved before listening resumes, so the current list and
        /// player settings are on disk while playing. The server is always created by the
        /// constructor, so StartListen has a target.
        /// </summary>
        public void Play(object obj)
        {
            PlayButtonEnable = false;
            StopButtonEnable = true;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(true, "PlayFlashNow");
            if (null != m_cInteractionSever)
            {
                m_cInteractionSever.StopLisen();
            }
            SaveConfig(null);
            m_cInteractionSever.StartListen();
        }

        /// <summary>
        /// Flips the button states back, stops the UDP listener so no more touches are decoded,
        /// then tells listeners with "PlayFlashNow" false.
        /// </summary>
        public void Stop(object obj)
        {
            PlayButtonEnable = true;
            StopButtonEnable = false;
            if (null != m_cInteractionSever)
            {
                m_cInteractionSever.StopLisen();
            }
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<bool>(false, "PlayFlashNow");
        }

        /// <summary>
        /// Sends only "RefreshPlayList" with an empty payload; FlashList is not changed in this
        /// method.
        /// </summary>
        private void RemoveFlash(object obj)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "RefreshPlayList");
        }

        /// <summary>
        /// Empties the shared list that was loaded from or will be saved to player.config, then
        /// asks views to refresh.
        /// </summary>
        private void ClearFlash(object obj)
        {
            PlayerList.FlashList.Clear();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "RefreshPlayList");
        }

        /// <summary>
        /// The shown name is the last backslash-separated segment of the chosen path. IsExeFile
        /// uses an ordinal, case-sensitive comparison with ".exe", so a file ending in ".EXE" is
        /// stored as not executable. New entries get PlayTime 0 and are appended after existing
        /// ones.
        /// </summary>
        private void AddNewFlash(object obj)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "(flash文件)|*.swf;*.exe";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String[] fileInfo = openFileDialog.FileName.Split(new Char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                String fileName = fileInfo[fileInfo.Length - 1];
                bool isExecuteFile = Path.GetExtension(openFileDialog.FileName).Equals(".exe") ? true : false;
                PlayerList.FlashList.Add(new FlashModel()
                {
                    FileName = fileName,
                    FilePath = openFileDialog.FileName,
                    PlayTime = 0,
                    IsExeFile=isExecuteFile
                });
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "RefreshPlayList");
            }
        }

        private void AddNewFlashList(object obj)
        {
            System.Windows.Forms.FolderBrowserDialog openFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (openFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = openFolderDialog.SelectedPath;
                LoadFlashFile(path);
            }
        }

        /// <summary>
        /// A missing directory returns at once, without the refresh message. Only files directly in
        /// the folder are scanned, extensions are matched case-sensitively, and matches are
        /// appended with no duplicate check, so loading the same folder twice lists its files
        /// twice. One refresh is sent at the end.
        /// </summary>
        private void LoadFlashFile(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                return;
            }
            DirectoryInfo directory = new DirectoryInfo(dirPath);
            foreach (FileInfo file in directory.GetFiles())
            {
                if (file.Extension == ".swf" || file.Extension == ".exe")
                {
                    bool isExecuteFile = Path.GetExtension(file.FullName).Equals(".exe") ? true : false;
                    PlayerList.FlashList.Add(new FlashModel()
                    {
                        FileName = file.Name,
                        FilePath = file.FullName,
                        PlayTime = 0,
                        IsExeFile=isExecuteFile
                    });
                }
            }

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "RefreshPlayList");
        }

        /// <summary>
        /// Writes the whole PlayerList, including player size, location and flash entries. A
        /// failure is shown in a message box with the localized "SaveFail" text and the exception
        /// message instead of being rethrown, so Play continues after a failed save.
        /// </summary>
        public void SaveConfig(object obj)
        {
            try
            {
                ModelToXml.SerializeToXml(PlayerList, typeof(PlayerListModel), xmlFilePath, null);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(MainViewModel.GetTextValue("SaveFail") + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Removes the hook installed in the constructor; after this, Space no longer toggles
        /// playback.
        /// </summary>
        public void UnHookKeyBoard()
        {
            m_keyBoardHook.UnHook();
        }
    }
}

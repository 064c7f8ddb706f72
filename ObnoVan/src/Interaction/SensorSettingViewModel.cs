/*
 * View model for an interaction sensor: it loads a configuration or upgrade file into memory, and
 * its commands run the transfer on one BackgroundWorker, chosen by a string argument. Each
 * transfer checks that a main unit is listed and connected on a serial port, opens a new
 * CGaldefenSystem on it, switches to port 0xFF, writes pages to the sensor and closes the port.
 * LoadConfigFile and LoadUpgradeFile must succeed before the matching send, because the worker
 * reads the bytes and the extension they store. Commands issued while the worker is busy are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.Interaction;
using ObnoVan.WorkProgress;
using System.IO;
using ObnoVan.Utilities;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace ObnoVan.Interaction
{
    public class SensorSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Card-type byte passed to every sensor page read and write below; the erase and the three
        /// restored pages in the save path use 0xFF in that position instead.
        /// </summary>
        byte receive_Card_Type = 0xF1;

        #region 变量
        private CSensorSettingModel m_cSensorSettingModel;
        /// <summary>
        /// Settings bound to the view; the work-mode and fan sends read IsTimingMode, AutoFan and
        /// FanTemperature from it. Replacing it raises a change notification.
        /// </summary>
        public CSensorSettingModel SensorSettingModel
        {
            get
            {
                return m_cSensorSettingModel;
            }
            set
            {
                m_cSensorSettingModel = value;
                OnPropertyChanged("SensorSettingModel");
            }
        }
        //界面状态
        private MainViewModel m_vmMain;
        /// <summary>
        /// Supplies GroupIndex for the configuration and work-mode data.
        /// </summary>
        private CInteractionSettingModel m_cInteractionSettingModel;

        //后台操作对象
        private BackgroundWorker m_bwSendData { get; set; }
        /// <summary>
        /// Configuration bytes from the last successful LoadConfigFile; SendSensorConfig returns
        /// false while this is null.
        /// </summary>
        private byte[] m_byConfigFileData;
        /// <summary>
        /// Lower-case extension of the last file given to LoadConfigFile; SendSensorConfig uses it
        /// to pick the protocol overload.
        /// </summary>
        private string strExt;
        /// <summary>
        /// Whole upgrade file from LoadUpgradeFile, read by UpgradeSensor.
        /// </summary>
        private byte[] m_byUpgradeFileData;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="main"></param>
        /// <param name="InteractionSettingModel"></param>
        public SensorSettingViewModel(MainViewModel main, CInteractionSettingModel InteractionSettingModel)
        {
            //初始化主界面信息
            this.m_vmMain = main;
            this.m_cInteractionSettingModel = InteractionSettingModel;
            m_cSensorSettingModel = new CSensorSettingModel();
            //添加后台操作线程
            m_bwSendData = new BackgroundWorker();
            // Both handlers are attached once here, and every command reuses this worker, so only
            // one transfer runs at a time.
            m_bwSendData.DoWork += bwSendData_DoWork;
            m_bwSendData.RunWorkerCompleted += bwSendData_RunWorkerCompleted;

        }
        #region 命令
        public System.Windows.Input.ICommand SendConfigCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // The busy check drops the click while another transfer runs. Otherwise the
                    // worker starts first, and then a waiting box holding the same worker is
                    // published under the "SendDataProgress" token, with its three texts in order:
                    // in progress, success, failure.
                    if (!m_bwSendData.IsBusy)
                    {
                        //开始后台发送数据
                        m_bwSendData.RunWorkerAsync("Config");
                        //初始化进度条界面
                        List<string> listModeName = new List<string>();
                        listModeName.Add(MainViewModel.GetTextValue("SendingData"));
                        listModeName.Add(MainViewModel.GetTextValue("SendSuccess"));
                        listModeName.Add(MainViewModel.GetTextValue("SendFail"));
                        CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData, listModeName, false);
                        Messenger.Default.Send<object>(vm, "SendDataProgress");
                    }
                });
            }
        }

        public System.Windows.Input.ICommand SaveConfigCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Same flow as SendConfigCmd, but the "SaveConfig" argument makes the worker
                    // also store the configuration in flash.
                    if (!m_bwSendData.IsBusy)
                    {
                        //开始后台发送数据
                        m_bwSendData.RunWorkerAsync("SaveConfig");
                        //初始化进度条界面
                        List<string> listModeName = new List<string>();
                        listModeName.Add(MainViewModel.GetTextValue("SendingData"));
                        listModeName.Add(MainViewModel.GetTextValue("SendSuccess"));
                        listModeName.Add(MainViewModel.GetTextValue("SendFail"));
                        CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData, listModeName, false);
                        Messenger.Default.Send<object>(vm, "SendDataProgress");
                    }
                });
            }
        }

        public System.Windows.Input.ICommand UpgradeCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Same flow with the "Upgrade" argument and upgrade-specific texts for the
                    // waiting box.
                    if (!m_bwSendData.IsBusy)
                    {
                        //开始后台发送数据
                        m_bwSendData.RunWorkerAsync("Upgrade");
                        //初始化进度条界面
                        List<string> listModeName = new List<string>();
                        listModeName.Add(MainViewModel.GetTextValue("Upgrading"));
                        listModeName.Add(MainViewModel.GetTextValue("UpgradeSuccess"));
                        listModeName.Add(MainViewModel.GetTextValue("UpgradeFail"));
                        CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData, listModeName, false);
                        Messenger.Default.Send<object>(vm, "SendDataProgress");
                    }
                });
            }
        }

        public System.Windows.Input.ICommand WorkModeCmd
        {
            get
            {
                // Sends the work mode in the background without publishing a waiting box.
                return new DelegateCommand<object>((param) =>
                {
                    //设置连续或定时
                    if (!m_bwSendData.IsBusy)
                    {
                        //开始后台发送数据
                        m_bwSendData.RunWorkerAsync("WorkMode");
                    }
                });
            }
        }

        public System.Windows.Input.ICommand AutoFanCmd
        {
            get
            {
                // Same as WorkModeCmd, for the automatic fan settings.
                return new DelegateCommand<object>((param) =>
                {
                    //应用自动风扇控制数据
                    if (!m_bwSendData.IsBusy)
                    {
                        //开始后台发送数据
                        m_bwSendData.RunWorkerAsync("AutoFan");
                    }
                });
            }
        }
        #endregion

        #region 后台操作
        /// <summary>
        /// 后台线程工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bwSendData_DoWork(object sender, DoWorkEventArgs e)
        {
            // Dispatches on the argument string passed to RunWorkerAsync; each branch stores its
            // bool outcome in e.Result, and an unrecognised argument yields false.
            if (e.Argument.ToString() == "Config")
            {
                e.Result = SendSensorConfig(false);
                return;
            }
            else if (e.Argument.ToString() == "SaveConfig")
            {
                e.Result = SendSensorConfig(true);
                return;
            }
            else if (e.Argument.ToString() == "Upgrade")
            {
                e.Result = UpgradeSensor();
                return;
            }
            else if (e.Argument.ToString() == "WorkMode")
            {
                e.Result = SendWorkMode();
                return;
            }
            else if (e.Argument.ToString() == "AutoFan")
            {
                e.Result = SendFanControlData();
                return;
            }
            e.Result = false;
        }
        /// <summary>
        /// 后台线程完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bwSendData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        #endregion

        public bool LoadConfigFile(string strFileName)
        {
            // The extension is stored before any check, and all lines are read first; File.Open
            // throws if the file is missing or cannot be opened.
            strExt = Path.GetExtension(strFileName).ToLower();
            FileStream fs = File.Open(strFileName, FileMode.Open);
            //逐行读出数据
            List<string> listString = new List<string>();
            using (StreamReader sr = new StreamReader(fs))
            {
                while (!sr.EndOfStream)
                {
                    listString.Add(sr.ReadLine());
                }
            }
            fs.Close();
            if (strExt == ".h")
            {
                if (listString.Count < 20)
                {
                    return false;
                }

                List<byte> listData = new List<byte>();
                for (int i = 3; i < 19; i++)
                {
                    // Whitespace is stripped, then each line is split on "u," and "u". Example:
                    // "0x1Fu, 0x20u," gives "0x1F" and "0x20", which Convert.ToByte with base 16
                    // accepts with the 0x prefix. A line with no values or a non-hex piece fails
                    // the load.
                    string strline = Regex.Replace(listString[i], @"\s", "");
                    string[] strData = strline.Split(new string[] { "u,", "u" }, StringSplitOptions.RemoveEmptyEntries);
                    if (strData.Length == 0)
                    {
                        return false;
                    }
                    for (int j = 0; j < strData.Length; j++)
                    {
                        byte b;
                        try
                        {
                            b = Convert.ToByte(strData[j], 16);
                        }
                        catch
                        {
                            return false;
                        }
                        listData.Add(b);
                    }
                }
                if (listData.Count != 128)
                {
                    return false;
                }
                m_byConfigFileData = listData.ToArray();
            }
            else if (strExt == ".hex")
            {
                List<byte> listData = new List<byte>();
                // .hex needs at least 6 lines and a first line of at least 265 characters; the 256
                // hex digits starting at character 9 give the 128 bytes. A non-hex pair here
                // throws out of the method instead of returning false.
                if (listString.Count < 6 || listString[0].Length < 265)
                {
                    return false;
                }
                string strValue = listString[0].Substring(9, 256);
                for (int i = 0; i < 128; i++)
                {
                    byte b = Convert.ToByte(strValue.Substring(i * 2, 2), 16);
                    listData.Add(b);
                }
                m_byConfigFileData = listData.ToArray();
            }
            else if (strExt == ".txt")
            {
                List<byte> listData = new List<byte>();
                if (listString.Count <= 0)
                {
                    return false;
                }
                // .txt holds one decimal integer per line, and each becomes two bytes, high then
                // low of its low 16 bits on a little-endian host. Example: 300 gives 0x01, 0x2C.
                // Bits above 16 are dropped, and a line that is not a number fails the load.
                for (int i = 0; i < listString.Count; i++)
                {
                    string strValue = Regex.Replace(listString[i], @"\s", "");
                    int n;
                    try
                    {
                        n = Convert.ToInt32(strValue);
                    }
                    catch
                    {
                        return false;
                    }
                    byte[] b = BitConverter.GetBytes(n);
                    listData.Add(b[1]);
                    listData.Add(b[0]);
                }
                m_byConfigFileData = listData.ToArray();
            }
            else
            {
                // Other extensions are rejected, and the previously loaded configuration bytes are
                // kept.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Keeps the whole file as given; a missing file or a read error returns false and leaves
        /// any earlier data in place.
        /// </summary>
        public bool LoadUpgradeFile(string strFileName)
        {
            try
            {
                if (!File.Exists(strFileName))
                {
                    return false;
                }
                m_byUpgradeFileData = File.ReadAllBytes(strFileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private bool UpgradeSensor()
        {
            if (m_byUpgradeFileData == null)
            {
                return false;
            }
            CInteractionProtocol csProtocol = new CInteractionProtocol();
            // The protocol splits the file into packets; a null result aborts before any
            // connection is made.
            List<byte[]> listSensorData = csProtocol.GenUpgradeData(m_byUpgradeFileData);
            if (listSensorData == null)
            {
                return false;
            }
            // Requires a listed main unit whose serial name is valid and which reports a normal
            // connection.
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
             CGaldefenSystem galdefen = new CGaldefenSystem();
             if (!galdefen.OpenSerial(m_vmMain.GetCurMain().SerialPortName,m_vmMain.GetCurMain().MainType ))
            {
                return false;
            }
             bool bRet = false;
             //切换到Interaction Area
             galdefen.SwitchPortEx(0xFF);
             // Each packet is zero-padded to a 256-byte page, which Array.Copy allows only for
             // packets of at most 256 bytes, and written to 0x400 without saving. The loop stops
             // at the first failure and waits one second after each successful page. The result is
             // that of the last write, so an empty list returns false.
             for (int i = 0; i < listSensorData.Count; i++)
            {
                byte[] data = new byte[256];
                Array.Copy(listSensorData[i], data, listSensorData[i].Length);
                //传送给红外传感器
                if (!galdefen.WriteScanPage(0x1FF, 0x00, receive_Card_Type,
                    0x400u, false, data))
                {
                    bRet = false;
                    break;
                }
                else
                {
                    bRet = true;
                }

                System.Threading.Thread.Sleep(1000);
            }
            // The port is closed on every path after it has been opened.
            galdefen.CloseSerial();
            return bRet; 
        }


        private bool SendSensorConfig(bool isSave)
        {
            if (m_byConfigFileData == null)
            {
                return false;
            }

            CInteractionProtocol csProtocol = new CInteractionProtocol();
            //只能发送红外传感器
            List<byte[]> listSensorData;
            // A .txt configuration uses the overload without a group index; .h and .hex data are
            // tied to the current GroupIndex.
            if (strExt == ".txt")
            {
                listSensorData = csProtocol.GenConfigurationData(m_byConfigFileData);
            }
            else
            {
                listSensorData = csProtocol.GenConfigurationData(m_byConfigFileData, m_cInteractionSettingModel.GroupIndex);
            }
            if (listSensorData == null)
            {
                return false;
            }
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (!galdefen.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                return false;
            }
            //切换到Interaciton Area
            galdefen.SwitchPortEx(0xFF);
            bool bRet = false;
            // Saving rewrites the flash area starting at 0x808C0000. The three pages at offsets 0,
            // 0x100 and 0x200 are read first, the area is erased, those pages are written back,
            // and only then is the configuration written at 0x808C0400.
            if (isSave)
            {
                //1.依次试读各通道存储配置数据的NAND FALSH地址，读取成功后保存好该数据
                byte[] address0 = new byte[256];
                byte[] address1 = new byte[256];
                byte[] address2 = new byte[256];
                // Channels 0 to 3 are tried in order, and the first channel where all three reads
                // succeed is used; the three buffers are shared across attempts.
                for (int channel = 0; channel < 4; channel++)
                {
                    bRet = galdefen.ReadScanPage(channel, 0x00, 0x00, receive_Card_Type, 0x808C0000u,
                        true, address0);
                    if (bRet)
                    {
                        bRet = galdefen.ReadScanPage(channel, 0x00, 0x00, receive_Card_Type, 0x808C0100u,
                        true, address1);
                        if (bRet)
                        {
                            bRet = galdefen.ReadScanPage(channel, 0x00, 0x00, receive_Card_Type, 0x808C0200u,
                            true, address2);
                            if (bRet)
                            {
                                break;
                            }
                        }
                    }
                }
                if (!bRet)
                {
                    galdefen.CloseSerial();
                    return false;
                }

                //2.擦除该位置内容
                //读扫描卡，擦除Scan FALSH
                if (!galdefen.EraseScanFalsh(0x1FF, 0xFF, 0xFF, 0x808C0000u, 0))
                {
                    galdefen.CloseSerial();
                    return false;
                }
                //停2000ms再写，不然不能读到刚写的内容
                System.Threading.Thread.Sleep(2000);
                // Puts back the three pages read in step 1 after the erase; all three writes must
                // succeed before the configuration is written.
                if (!galdefen.WriteScanPage(0x1FF, 0xFF, 0xFF, 0x808C0000u, true, address0))
                {
                    galdefen.CloseSerial();
                    return false;
                }
                if (!galdefen.WriteScanPage(0x1FF, 0xFF, 0xFF, 0x808C0100u, true, address1))
                {
                    galdefen.CloseSerial();
                    return false;
                }
                if (!galdefen.WriteScanPage(0x1FF, 0xFF, 0xFF, 0x808C0200u, true, address2))
                {
                    galdefen.CloseSerial();
                    return false;
                }
                //3.循环发送配置数据
                for (int channel = 0; channel < listSensorData.Count; channel++)
                {
                    // Saved packets go to 0x808C0400 with no pause between pages. With an empty
                    // packet list, bRet stays true from step 1, so the method reports success.
                    byte[] data = new byte[256];
                    Array.Copy(listSensorData[channel], data, listSensorData[channel].Length);
                    //传送给红外传感器
                    if (!galdefen.WriteScanPage(0x1FF, 0x00, receive_Card_Type,
                        0x808C0400u, true, data))
                    {
                        bRet = false;
                        break;
                    }
                    else
                    {
                        bRet = true;
                    }
                }
            }
            else
            {
                // Live packets go to 0x400 with a 500 ms pause after each success; in this path an
                // empty list returns false.
                for (int channel = 0; channel < listSensorData.Count; channel++)
                {
                    byte[] data = new byte[256];
                    Array.Copy(listSensorData[channel], data, listSensorData[channel].Length);
                    //传送给红外传感器
                    if (!galdefen.WriteScanPage(0x1FF, 0x00, receive_Card_Type,
                        0x400u, false, data))
                    {
                        bRet = false;
                        break;
                    }
                    else
                    {
                        bRet = true;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }
            galdefen.CloseSerial();
            return bRet;
        }

        public bool SendWorkMode()
        {
            CInteractionProtocol csProtocol = new CInteractionProtocol();
            // Index 0 selects timing mode and 1 selects the other mode.
            int index = 0;//Timing
            if (!m_cSensorSettingModel.IsTimingMode)
            {
                index = 1;
            }
            // The packet is built before the connection check and sent as one page exactly as
            // returned, without the 256-byte padding the loops apply.
            byte[] brightnessData = csProtocol.GetWorkModeData( m_cInteractionSettingModel.GroupIndex , index);
            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
             CGaldefenSystem galdefen = new CGaldefenSystem();
             if (!galdefen.OpenSerial(m_vmMain.GetCurMain().SerialPortName,m_vmMain.GetCurMain().MainType ))
            {
                return false;
            }

             galdefen.SwitchPortEx(0xFF);

             // A single unsaved write to 0x400, whose result is the method's result.
             bool bRet = galdefen.WriteScanPage(0x1FF, 0x00, receive_Card_Type,
                                0x400u, false, brightnessData);
            galdefen.CloseSerial();
            return bRet;
        }


        private bool SendFanControlData()
        {
            // Builds one page from the auto-fan switch and temperature and sends it live to 0x400,
            // using the same connection pattern as SendWorkMode.
            CInteractionProtocol csProtocol = new CInteractionProtocol();
            //只能发送红外传感器
            byte[] data = csProtocol.GetAutoFanData(m_cSensorSettingModel.AutoFan, m_cSensorSettingModel.FanTemperature);

            if (m_vmMain.ListMainInfo.Count == 0 || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName) || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (!galdefen.OpenSerial(m_vmMain.GetCurMain().SerialPortName, m_vmMain.GetCurMain().MainType))
            {
                return false;
            }
             //切换到Interaciton Area
            galdefen.SwitchPortEx(0xFF);
            bool bRet = galdefen.WriteScanPage(0x1FF, 0x00, receive_Card_Type,
                               0x400u, false, data); 
            galdefen.CloseSerial();
            return bRet;
        }
    }
}

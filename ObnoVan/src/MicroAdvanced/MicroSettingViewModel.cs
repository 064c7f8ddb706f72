/*
 * Handles the general light-board parameters held in one shared CMicroAdvancedData. It covers
 * importing and exporting parameter files, sending, saving or reading all parameters on chosen
 * boards, and opening the settings wizard and the gamma editor. WorkWithCard(int) asks the user to
 * pick boards, then runs WorkWithCard(int, SelectMicroData) on a background worker; that method
 * opens each selected device's serial port in turn and calls the matching CMethodMicroAdvanced
 * routine. A read writes to m_strReadFile, which is then loaded into the shared data. After
 * parameters change, InitParameter reloads MY9868 coefficients when needed and broadcasts the data
 * so the view can enable its controls.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using ObnoVan.Aptitude;
using ObnoVan.Commands;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.MicroAdvanced
{
    /// <summary>
    /// 灯板常规设置: 参数文件导入/导出, 全部参数发送/保存到所选灯板或从灯板读出, 常规设置向导与伽马设置
    /// </summary>
    public class MicroSettingViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// Micro数据
        /// </summary>
        private CMicroAdvancedData m_cMicroAdvancedData;

        /// <summary>
        /// 主界面视图模型
        /// </summary>
        private MainViewModel m_vmMain;

        /// <summary>
        /// Holds only the file name without its directory; ImportFile sets it.
        /// </summary>
        private string m_strFileName;

        /// <summary>
        /// MY9868芯片的配置系数文件
        /// </summary>
        private string m_strMy9868File = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config\\MY9868\\MY9868_16_14bit.coe";

        /// <summary>
        /// 从灯板读出的参数存入默认参数文件, 再载入
        /// </summary>
        private string m_strReadFile = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config" + "\\" + "config.ycfg";
        #endregion

        /// <summary>
        /// 当前参数文件名
        /// </summary>
        public string FileName
        {
            get { return m_strFileName; }
            set
            {
                m_strFileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Stores references only; no parameter or coefficient loading happens here.
        /// </summary>
        public MicroSettingViewModel(CMicroAdvancedData data, MainViewModel main)
        {
            m_cMicroAdvancedData = data;
            m_vmMain = main;
        }

        #region 命令
        /// <summary>
        /// 发送全部参数到所选灯板(参数"True": 同时保存到Flash)
        /// </summary>
        public ICommand SendToCardCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // "True" maps to work code 1 (send and save), and anything parsed as false
                    // maps to 0 (send only).
                    WorkWithCard(Convert.ToBoolean(param.ToString()) ? 1 : 0);
                });
            }
        }

        /// <summary>
        /// 从所选灯板读出全部参数
        /// </summary>
        public ICommand ReadFromCardCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // The command parameter is ignored; code 2 means read.
                    WorkWithCard(2);
                });
            }
        }

        /// <summary>
        /// 打开常规设置向导, 完成后取回参数(AptitudeFinished)
        /// </summary>
        public ICommand AptitudeSetCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // A new wizard is created each time from the current data and main view model,
                    // and AptitudeFinished reads its result from this field.
                    m_vmAptitude = new AptitudeBaseViewModel(m_cMicroAdvancedData, m_vmMain);
                    // Unregistering first keeps the handler registered only once, even after the
                    // wizard is opened repeatedly.
                    Messenger.Default.Unregister<object>(this, "AptitudeFinished");
                    Messenger.Default.Register<object>(this, "AptitudeFinished", AptitudeFinished);
                    Messenger.Default.Send<object>(m_vmAptitude, "AptitudeSet");
                });
            }
        }

        /// <summary>
        /// 常规设置向导
        /// </summary>
        private AptitudeBaseViewModel m_vmAptitude;

        /// <summary>
        /// 向导完成: 取回向导的参数副本, 算出的扫描点表(每点2字节, 低字节在前)存入m_byScanDotData, 与按新参数生成的寄存器(如RGB顺序)一起发送到灯板, 再按新参数刷新界面
        /// </summary>
        private void AptitudeFinished(object obj)
        {
            // A null dot table returns early and leaves the handler registered, so a later
            // "AptitudeFinished" is still handled.
            int[] nScanDot = m_vmAptitude.ScanDotArray;
            if (nScanDot == null)
            {
                return;
            }
            Messenger.Default.Unregister<object>(this, "AptitudeFinished");
            // Parameters are taken from the wizard's own copy of the data, not from the object the
            // wizard was given.
            m_cMicroAdvancedData.CopyAptitude(m_vmAptitude.MicroAdvancedData);
            for (int i = 0; i < nScanDot.Length; i++)
            {
                // Each entry becomes two bytes, low byte first: 0x0123 gives 0x23 then 0x01.
                // m_byScanDotData must hold at least twice as many bytes as there are entries.
                m_cMicroAdvancedData.m_byScanDotData[i * 2] = (byte)(nScanDot[i] & 0xFF);
                m_cMicroAdvancedData.m_byScanDotData[i * 2 + 1] = (byte)((nScanDot[i] >> 8) & 0xFF);
            }

            MainInfomationModel main = m_vmMain.GetCurMain();
            // Only the current device is updated, and only when it has a serial port name and a
            // normal connection; otherwise the new values stay local.
            if (main != null && main.SerialPortName.StringIsSerialName() && main.ConnectedNormal)
            {
                CGaldefenSystem galdefen = new CGaldefenSystem();
                if (galdefen.OpenSerial(main.SerialPortName, main.MainType))
                {
                    CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                    // The return values of both sends are ignored, so a failed send does not stop
                    // the refresh below.
                    method.SendDebugScanDot(galdefen, main.DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.m_byScanDotData);
                    method.SendDebugReg(galdefen, main.DistributorType, m_cMicroAdvancedData, m_cMicroAdvancedData.GenRegDataForSend());
                    galdefen.CloseSerial();
                }
            }
            // Runs even when nothing was sent, so the view always shows the wizard's parameters.
            InitParameter();
        }

        /// <summary>
        /// 伽马设置
        /// </summary>
        public ICommand GammaSetCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    Messenger.Default.Send<object>(new MicroGammaViewModel(m_vmMain, m_cMicroAdvancedData), "GammaSet");
                });
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 参数变化后: MY9868芯片载入配置系数, 界面按芯片类型显示控件
        /// </summary>
        public void InitParameter()
        {
            // Chip type 1 needs the MY9868 coefficient file. A load failure is reported but does
            // not stop the control update below.
            if (m_cMicroAdvancedData.m_nChipType == 1 && !m_cMicroAdvancedData.InitMy9868ConfigCoefficient(m_strMy9868File))
            {
                Messenger.Default.Send<object>(MainViewModel.GetTextValue("ConfigLoadFail"), "LoadMy9868Error");
            }
            Messenger.Default.Send<object>(m_cMicroAdvancedData, "EnableControls");
        }

        /// <summary>
        /// 导入.ycfg参数文件
        /// </summary>
        public bool ImportFile(string strFileName)
        {
            // On any result other than OK, FileName and the view stay unchanged.
            if (m_cMicroAdvancedData.LoadFile(strFileName) != CMicroAdvancedData.LOADFILE.OK)
            {
                return false;
            }
            // Only the bare name is shown, e.g. "a.ycfg" from a full path.
            FileName = System.IO.Path.GetFileName(strFileName);
            InitParameter();
            return true;
        }

        /// <summary>
        /// 导出.ycfg参数文件
        /// </summary>
        public bool SaveFile(string strFileName)
        {
            // Returns the data object's own success flag.
            return m_cMicroAdvancedData.SaveFile(strFileName);
        }

        /// <summary>
        /// 选择灯板后在后台发送(0)/保存(1)/读取(2)全部参数, 进度框显示结果
        /// </summary>
        private void WorkWithCard(int nWork)
        {
            List<string> listPort = new List<string>();
            foreach (MainInfomationModel main in m_vmMain.ListMainInfo)
            {
                if (main.SerialPortName.StringIsSerialName() && main.ConnectedNormal)
                {
                    // Each usable device offers four entries, its index followed by A to D; device
                    // 2 gives "2A" to "2D".
                    listPort.AddRange(new string[] { "A", "B", "C", "D" }.Select(p => main.DeviceIndex.ToString() + p));
                }
            }
            // The first argument is true only for a read.
            SelectMicroViewModel vmSelect = new SelectMicroViewModel(nWork == 2, listPort);
            Messenger.Default.Send<object>(vmSelect, "SelectMicro");
            // SelectOK is checked right after Send, so the receiver must complete the choice
            // before returning.
            if (!vmSelect.SelectOK)
            {
                return;
            }

            BackgroundWorker bwWork = new BackgroundWorker();
            // Captures nWork and the selection, which are fixed when the worker starts.
            bwWork.DoWork += (sender, e) => { e.Result = WorkWithCard(nWork, vmSelect.SelectMicroData); };
            bwWork.RunWorkerCompleted += (sender, e) =>
            {
                //读出的参数载入
                if (nWork == 2 && (bool)e.Result && m_cMicroAdvancedData.LoadFile(m_strReadFile) == CMicroAdvancedData.LOADFILE.OK)
                {
                    // Reached only after a successful read whose file also loaded as OK; send and
                    // save results never reload parameters.
                    InitParameter();
                }
            };
            // Progress texts follow the work code: 0 send, 1 save, 2 read.
            string[] strTips = nWork == 0 ? new string[] { "SendingData", "SendSuccess", "SendFail" }
                : nWork == 1 ? new string[] { "SavingData", "SaveSuccess", "SaveFail" }
                : new string[] { "ReadingData", "ReadSuccess", "ReadFail" };
            CircularWaitingBoxViewModel vmCircularWaitingBox = new CircularWaitingBoxViewModel(bwWork,
                strTips.Select(s => MainViewModel.GetTextValue(s)).ToList(), false);
            bwWork.RunWorkerAsync();
            Messenger.Default.Send<object>(vmCircularWaitingBox, "SendProgress");
        }

        private bool WorkWithCard(int nWork, SelectMicroData select)
        {
            // Stays false when no device matches the selection or is connected, so that case
            // reports failure.
            bool bResult = false;
            try
            {
                CMethodMicroAdvanced method = new CMethodMicroAdvanced();
                foreach (MainInfomationModel main in m_vmMain.ListMainInfo.ToArray())
                {
                    // When m_isAllMicro is false, only the device whose index equals the
                    // selection's index is used.
                    if (!main.SerialPortName.StringIsSerialName() || !main.ConnectedNormal
                        || (!select.m_isAllMicro && select.m_nDeviceIndex != main.DeviceIndex))
                    {
                        continue;
                    }
                    CGaldefenSystem galdefen = new CGaldefenSystem();
                    if (!galdefen.OpenSerial(main.SerialPortName, main.MainType))
                    {
                        // A port that does not open ends the work at once, and the devices after
                        // it are not tried.
                        return false;
                    }
                    if (nWork == 0)
                    {
                        bResult = method.SendToScan(galdefen, main.DistributorType, m_cMicroAdvancedData, select);
                    }
                    else if (nWork == 1)
                    {
                        bResult = method.SaveToScan(galdefen, main.DistributorType, m_cMicroAdvancedData, select);
                    }
                    else
                    {
                        // The read writes to m_strReadFile and passes the board type byte picked
                        // by m_nMicroTypeIndex.
                        bResult = method.ReadAdvanceDataFromMicro(galdefen, main.DistributorType, m_strReadFile,
                            m_cMicroAdvancedData.m_byMicroType[m_cMicroAdvancedData.m_nMicroTypeIndex], select);
                    }
                    // Closed before the result is checked, so a failed send leaves the port
                    // closed.
                    galdefen.CloseSerial();
                    if (!bResult)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console and reported as failure.
                Console.WriteLine("WorkWithCard-->Exception:" + ex.Message);
                return false;
            }
            return bResult;
        }
        #endregion
    }
}

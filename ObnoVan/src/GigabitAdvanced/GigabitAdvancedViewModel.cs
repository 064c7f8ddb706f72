/*
 * Builds the two parts of the gigabit advanced dialog: a setting view model and a correction view
 * model. Both receive the same CGigabitSettingData, and the correction part also gets the card
 * positions found in the main view's layout. The static helpers serve both parts. They list the
 * main ports for the card picker, show the picker through the messenger, and run a per-controller
 * job on a BackgroundWorker. That job's waiting box is requested by sending "SendProgress".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.GigabitAdvanced;
using SoldeTia.LedConnect;
using SoldeTia.MainDevice;
using SoldeTia.MicroAdvanced;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.GigabitAdvanced
{
    /// <summary>
    /// 千兆网卡高级设置对话框（"CorrectionDlg"）：参数设置与校正
    /// </summary>
    public class GigabitAdvancedViewModel : ViewModelBase
    {
        private GigabitSettingViewModel m_vmGigabitSetting;

        public GigabitSettingViewModel GigabitSettingViewModel
        {
            get { return m_vmGigabitSetting; }
        }

        private GigabitCorrectionViewModel m_vmGigabitCorrection;

        public GigabitCorrectionViewModel GigabitCorrectionViewModel
        {
            get { return m_vmGigabitCorrection; }
        }

        /// <summary>
        /// 主界面视图模型
        /// </summary>
        private MainViewModel m_vmMain;

        public GigabitAdvancedViewModel(MainViewModel vmMain)
        {
            this.m_vmMain = vmMain;
            // The same settings instance is handed to both child view models.
            CGigabitSettingData settingData = new CGigabitSettingData();
            this.m_vmGigabitSetting = new GigabitSettingViewModel(settingData, vmMain);
            this.m_vmGigabitCorrection = new GigabitCorrectionViewModel(new CGigabitAdvancedData(), settingData, vmMain, GetGigabitPostion(vmMain.LedConnectData.ToArray()));
        }

        /// <summary>
        /// 布局中每个已编号的箱体即一张千兆网卡：主端口、卡序号（连插序号）、位置、大小
        /// </summary>
        public List<CMicroPosition> GetGigabitPostion(CLedConnectData[] LedConnectData)
        {
            List<CMicroPosition> listPosition = new List<CMicroPosition>();
            // The device index is taken from ListMainInfo at the same position i, so that list
            // must line up with the layout array and be at least as long.
            for (int i = 0; i < LedConnectData.Length; i++)
            {
                for (int j = 0; j < LedConnectData[i].MainPortData.Length; j++)
                {
                    foreach (ShapeBase shape in LedConnectData[i].MainPortData[j].ListShapes)
                    {
                        // Shapes with a negative Index produce no card entry.
                        if (shape.Index < 0)
                        {
                            continue;
                        }
                        CMicroPosition position = new CMicroPosition();
                        position.m_nDeviceIndex = m_vmMain.ListMainInfo[i].DeviceIndex;
                        position.m_nMainPort = j;
                        position.m_nMicroIndex = shape.Index;
                        position.m_ptStart = shape.Location;
                        position.m_szLoad = shape.Size;
                        listPosition.Add(position);
                    }
                }
            }
            return listPosition;
        }

        #region 两个子视图模型共用
        /// <summary>
        /// 选卡对话框的主端口列表：每个主控4个口（设备编号+"A".."D"）
        /// </summary>
        internal static List<string> GetMainPortList(MainViewModel vmMain)
        {
            List<string> listPort = new List<string>();
            for (int i = 0; i < vmMain.ListMainInfo.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Two controllers with DeviceIndex 1 and 2 give 1A, 1B, 1C, 1D, 2A, 2B, 2C,
                    // 2D.
                    listPort.Add(vmMain.ListMainInfo[i].DeviceIndex.ToString() + (char)('A' + j));
                }
            }
            return listPort;
        }

        /// <summary>
        /// 弹出选卡对话框（"SelectGigabit"），取消或输入错误时返回null
        /// </summary>
        internal static SelectGigabitData SelectGigabit(MainViewModel vmMain)
        {
            SelectGigabitViewModel vmSelect = new SelectGigabitViewModel(false, GetMainPortList(vmMain));
            // SelectOK is read right after Send, so the result relies on the "SelectGigabit"
            // handler completing the pick before it returns.
            Messenger.Default.Send<object>(vmSelect, "SelectGigabit");
            return vmSelect.SelectOK ? vmSelect.SelectGigabitData : null;
        }

        /// <summary>
        /// 在后台线程里依次打开所选的主控（选ALL时为全部，select为null时为当前主控）执行work，进度与结果由等待框（"SendProgress"）显示
        /// </summary>
        internal static void StartDeviceWork(MainViewModel vmMain, SelectGigabitData select, Func<CGaldefenSystem, MainInfomationModel, bool> work, bool isSave)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.DoWork += (sender, e) =>
            {
                // Starts as false, so a run where no controller qualifies reports failure.
                e.Result = false;
                MainInfomationModel curMain = vmMain.GetCurMain();
                foreach (MainInfomationModel main in vmMain.ListMainInfo.ToArray())
                {
                    // With select null, only the current controller qualifies. Otherwise every
                    // controller qualifies when m_isAllGigabit is set, or else only the one with a
                    // matching DeviceIndex. In all cases, controllers not connected normally or
                    // without a serial-style port name are skipped.
                    if ((select == null ? main != curMain : !select.m_isAllGigabit && select.m_nDeviceIndex != main.DeviceIndex)
                        || !main.ConnectedNormal || !CGlobalFunction.StringIsSerialName(main.SerialPortName))
                    {
                        continue;
                    }
                    // Reset for each controller, so a failed open or an exception inside work
                    // leaves false for that controller.
                    e.Result = false;
                    CGaldefenSystem galdefen = new CGaldefenSystem();
                    if (galdefen.OpenSerial(main.SerialPortName, main.MainType))
                    {
                        try
                        {
                            e.Result = work(galdefen, main);
                        }
                        catch
                        {
                            Console.WriteLine("StartDeviceWork-->Exception!");
                        }
                        galdefen.CloseSerial();
                    }
                    // The first failure ends the whole run: later controllers are not touched and
                    // the result stays false.
                    if (!(bool)e.Result)
                    {
                        return;
                    }
                }
            };
            // Tips go in order: in-progress text, success text, failure text. isSave picks the
            // save wording over the send wording.
            List<string> listTips = new List<string>();
            listTips.Add(MainViewModel.GetTextValue(isSave ? "SavingData" : "SendingData"));
            listTips.Add(MainViewModel.GetTextValue(isSave ? "SaveSuccess" : "SendSuccess"));
            listTips.Add(MainViewModel.GetTextValue(isSave ? "SaveFail" : "SendFail"));
            CircularWaitingBoxViewModel vmWaiting = new CircularWaitingBoxViewModel(bw, listTips, true);
            // The job is started before the waiting box is requested, so it may already be
            // running, or finished, when the box opens.
            bw.RunWorkerAsync();
            Messenger.Default.Send<object>(vmWaiting, "SendProgress");
        }
        #endregion
    }
}

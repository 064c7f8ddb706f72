/*
 * Sends the light settings held in one shared model to each connected controller listed by the
 * main view model, over serial ports. Each command opens a port per eligible entry, sends one kind
 * of setting, closes the port, and tracks whether at least one unit accepted it. Failures are
 * reported only as Messenger messages under fixed tokens. Saving runs the current-setting send,
 * with its save flag set, on a BackgroundWorker, and a progress box for that worker is handed to
 * the view by message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Management;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.Light;
using ObnoVan.Commands;

namespace ObnoVan.Light
{
    public class LightViewModel : ViewModelBase
    {
        /// <summary>
        /// Settings object that every send reads; the constructor creates one, so it starts
        /// non-null, and replacing it through LightModel raises a change notification.
        /// </summary>
        private CLightModel m_cLightModel;
        /// <summary>
        /// Supplies ListMainInfo, the controller entries that every send loop walks; set once in
        /// the constructor.
        /// </summary>
        private MainViewModel m_vmMain;
        public CLightModel LightModel
        {
            get { return m_cLightModel; }
            set
            {
                m_cLightModel = value;
                OnPropertyChanged("LightModel");
            }
        }
        /// <summary>
        /// The worker is created and wired here, so SaveLightCmd can start it as soon as the view
        /// model exists.
        /// </summary>
        public LightViewModel(MainViewModel mainViewModel)
        {
            m_vmMain = mainViewModel;
            m_cLightModel = new CLightModel();
            m_LightSave = new BackgroundWorker();
            m_LightSave.WorkerReportsProgress = true;
            m_LightSave.DoWork += new DoWorkEventHandler(bwLightSave_DoWork);
            m_LightSave.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwLightSave_RunWorkerCompleted);
        }
        //发送数据到下位机
        [System.Xml.Serialization.XmlIgnore]
        public ICommand SetLight
        {
            // Each read builds a new command object; the command argument is ignored and the send
            // always uses the non-save form.
            get { return new DelegateCommand<object>((obj) => { ExecuteSetLight(false); }); }
        }
        public ICommand SetCurrent
        {
            get { return new DelegateCommand<object>((obj) => { ExecuteSetCurrent(false); }); }
        }
        //设置灯光
        //isSave：false:发设置灯光的命令; true:发保存灯光的命令
        public void ExecuteSetLight(bool isSave)
        {
            CLightMethod lightMethod = new CLightMethod();
            bool bOneSetOk = false;
            // Only entries whose port name passes StringIsSerialName and that are marked
            // ConnectedNormal are tried, and a port that fails to open is skipped. Example: with
            // three entries where only the second opens and accepts, bOneSetOk ends true and no
            // failure is posted.
            for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
            {
                CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                if (Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                {
                    if (galdefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                    {
                        if (!lightMethod.SendLightSet(galdefenSystem, m_cLightModel, isSave))
                        {

                        }
                        else
                        {
                            bOneSetOk = true;
                        }
                        // The port is closed after each attempt, whether or not the send
                        // succeeded, so the next entry opens its own connection.
                        galdefenSystem.CloseSerial();
                    }
                }
            }
            // A plain send reports only total failure, as false under SendLight, while a save
            // always reports its outcome, true or false, under SaveLight.
            if (!isSave)
            {
                //当isSave为false,表示执行发送命令
                if (!bOneSetOk)
                {
                    Messenger.Default.Send<object>(false, "SendLight");
                }
            }
            else
            {
                //当isSave为true,表示执行单次保存命令
                Messenger.Default.Send<object>(bOneSetOk, "SaveLight");
            }
        }
        //设置组合灯电流
        public bool ExecuteSetCurrent(bool isSave)
        {
            // Same per-controller loop as ExecuteSetLight, but it sends the current settings and
            // also returns the result, which the save worker passes on.
            CLightMethod lightMethod = new CLightMethod();
            bool bOneSetOk = false;
            for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
            {
                CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                if (Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                {
                    if (galdefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                    {
                        if (!lightMethod.SendCurrentSet(galdefenSystem, m_cLightModel, isSave))
                        {
                        }
                        else
                        {
                            bOneSetOk = true;
                        }
                        galdefenSystem.CloseSerial();
                    }
                }
            }
            // Only a non-save call that reached no unit posts a failure here; a save call relies
            // on the returned value instead.
            if (!isSave && !bOneSetOk)
            {
                Messenger.Default.Send<object>(false, "SendSwitch");
            }
            return bOneSetOk;
        }

        //led灯开关
        public ICommand LedSwithCmd
        {
            get
            {
                // Runs the same open, send, close loop for the LED switch state, always in
                // non-save form, posting false under SendSwitch when no controller accepted it.
                return new DelegateCommand<object>((obj) =>
                {
                    CLightMethod lightMethod = new CLightMethod();
                    bool bOneSetOk = false;
                    for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                    {
                        CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                        if (Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                        {
                            if (galdefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                            {
                                if (!lightMethod.SendLedSwitch(galdefenSystem, m_cLightModel, false))
                                {
                                }
                                else
                                {
                                    bOneSetOk = true;
                                }
                                galdefenSystem.CloseSerial();
                            }
                        }
                    }
                    if (!bOneSetOk)
                    {
                        Messenger.Default.Send<object>(false, "SendSwitch");
                    }
                });
            }
        }
        //led灯循环锁
        public ICommand LedLockCmd
        {
            get
            {
                // Same loop for the LED cycle lock; its failure goes out under SendLock.
                return new DelegateCommand<object>((obj) =>
                {
                    CLightMethod lightMethod = new CLightMethod();
                    bool bOneSetOk = false;
                    for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                    {
                        CGaldefenSystem galdefenSystem = new CGaldefenSystem();
                        if (Utilities.CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                        {
                            if (galdefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                            {
                                if (!lightMethod.SendLedLock(galdefenSystem, m_cLightModel, false))
                                {
                                }
                                else
                                {
                                    bOneSetOk = true;
                                }
                                galdefenSystem.CloseSerial();
                            }
                        }
                    }
                    if (!bOneSetOk)
                    {
                        Messenger.Default.Send<object>(false, "SendLock");
                    }
                });
            }
        }
        public ICommand SaveLightCmd
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    // RunWorkerAsync throws on a busy BackgroundWorker, so a click during a
                    // running save is ignored instead of starting another run.
                    if (!m_LightSave.IsBusy)
                    {
                        m_LightSave.RunWorkerAsync(true);
                        List<string> strList = new List<string>();
                        // The three texts are the saving, success and failure captions given to
                        // the progress box along with the worker; the box is then sent under
                        // SendProgress.
                        strList.Add(MainViewModel.GetTextValue("SavingData"));
                        strList.Add(MainViewModel.GetTextValue("SaveSuccess"));
                        strList.Add(MainViewModel.GetTextValue("SaveFail"));
                        ObnoVan.WorkProgress.CircularWaitingBoxViewModel vmCircularWaitingBox = new WorkProgress.CircularWaitingBoxViewModel(m_LightSave, strList, false);
                        Messenger.Default.Send<object>(vmCircularWaitingBox, "SendProgress");
                    }
                });
            }
        }

        #region 定义线程保存灯光数据
        private BackgroundWorker m_LightSave;
        private void bwLightSave_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Always sends the current settings with the save flag set, whatever argument the
            // worker was started with; the bool reaches RunWorkerCompleted through e.Result.
            e.Result = ExecuteSetCurrent(true);
        }
        private void bwLightSave_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bOneSetOK = (bool)e.Result;
        }
        #endregion


    }
}

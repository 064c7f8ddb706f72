/*
 * View model for the interaction settings. It holds a CInteractionSettingModel and presents its
 * sensor areas and sensor indices as DataTable grids for binding. Control2SensorData validates the
 * edited grids and copies them back into the model. The commands rebuild the grids and raise
 * BoxTestArrived or WorkModeArrived. InitConfigurationData runs InitConfig on a BackgroundWorker,
 * which sends CInteractionProtocol.InitConfigurationData frames over the current main's serial
 * port. Handlers for both events must be attached before the commands run, because the events are
 * invoked without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeTia.Interaction;
using System.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using System.Threading;
using System.Drawing;
using System.Timers;
using ObnoVan.Commands;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;
using ObnoVan.Interaction;

namespace ObnoVan.Interaction
{
    public class InteractionSettingViewModel : ViewModelBase
    {

        #region 互动内容参数设置

        private CInteractionSettingModel m_cInteractionSetting = null;
        public CInteractionSettingModel InteractionSettingModel
        {
            get
            {
                return m_cInteractionSetting;
            }
            set
            {
                m_cInteractionSetting = value;
                // The setters raise PropertyChanged. Assigning the backing fields directly, as the
                // constructor does, notifies no one.
                this.OnPropertyChanged("InteractionSettingModel");
            }
        }

        private System.Data.DataTable m_dtSensorArea = null;
        public System.Data.DataTable SensorArea
        {
            get
            {
                return m_dtSensorArea;
            }
            set
            {
                m_dtSensorArea = value;
                this.OnPropertyChanged("SensorArea");
            }
        }

        private System.Data.DataTable m_dtSensorIndex = null;
        public System.Data.DataTable SensorIndex
        {
            get
            {
                return m_dtSensorIndex;
            }
            set
            {
                m_dtSensorIndex = value;
                this.OnPropertyChanged("SensorIndex");
            }
        }

        /// <summary>
        /// True only when GroupIndex is 1, the only layout that has a separate 2x2 area grid.
        /// </summary>
        private bool m_bShowSensorArea = false;
        public bool ShowSensorArea
        {
            get
            {
                return m_bShowSensorArea;
            }
            set
            {
                m_bShowSensorArea = value;
                this.OnPropertyChanged("ShowSensorArea");
            }
        }

        private string m_strTestButtonContent;
        public string TestButtonContent
        {
            get
            {
                return m_strTestButtonContent;
            }
            set
            {
                m_strTestButtonContent = value;
                this.OnPropertyChanged("TestButtonContent");
            }
        }
        #endregion

        #region 成员变量
        public delegate void BoxTestHandler();
        public event BoxTestHandler BoxTestArrived = null;

        public delegate void WorkModeHandler();
        public event WorkModeHandler WorkModeArrived = null;
        
        
        private System.ComponentModel.BackgroundWorker m_bwSendData { get; set; }
        private MainViewModel m_vmMain = null;

        #endregion

        #region 构造函数
        public InteractionSettingViewModel(MainViewModel main)
        {
            // The model must exist before InitSensorParameter runs, because it reads GroupIndex
            // and the sensor arrays.
            this.m_vmMain = main;

            this.m_cInteractionSetting = new CInteractionSettingModel();
            this.m_strTestButtonContent = "箱体测试";
            this.m_strTestButtonContent = MainViewModel.GetTextValue("BoxTest");
            this.InitSensorParameter();
            
            // One worker is reused for every send. The InitConfigurationData command checks
            // IsBusy, so only one send runs at a time.
            this.m_bwSendData = new System.ComponentModel.BackgroundWorker();
            this.m_bwSendData.DoWork += new DoWorkEventHandler(bwSendData_DoWork);
            this.m_bwSendData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwSendData_RunWorkerCompleted);
        }
        #endregion

        #region 命令

        /// <summary>
        /// 摄摄机箱体测试
        /// </summary>
        public ICommand BoxTestCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    this.BoxTestArrived();
                });
            }
        }

        /// <summary>
        /// 默认参数设置
        /// </summary>
        public ICommand DefaultCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Replaces the whole model with a new default instance, so the grids are
                    // rebuilt from defaults before WorkModeArrived is raised.
                    this.InteractionSettingModel = new CInteractionSettingModel();
                    this.InitSensorParameter();
                    this.WorkModeArrived();
                });
            }
        }

        /// <summary>
        /// 互动组合数改变
        /// </summary>
        public ICommand GroupNumChangedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Rebuilds both grids from the model's current GroupIndex, so their shape
                    // follows the chosen group count.
                    this.InitSensorParameter();
                    this.WorkModeArrived();
                });
            }
        }

        /// <summary>
        /// 加载Yids格式文件
        /// </summary>
        public ICommand LoadFileCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                 {
                     Messenger.Default.Send<Object>(null, "LoadYidsFile");
                 });
            }
        }


        /// <summary>
        /// 发送数据
        /// </summary>
        public ICommand InitConfigurationData
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Presses made while a send is running are ignored. The worker gets "Init",
                    // which bwSendData_DoWork maps to InitConfig.
                    if (!this.m_bwSendData.IsBusy)
                    {
                        this.m_bwSendData.RunWorkerAsync("Init");
                        List<string> lstString = new List<string> { 
                             MainViewModel.GetTextValue("SendingData"),
                             MainViewModel.GetTextValue("SendSuccess"),
                             MainViewModel.GetTextValue("SendFail")
                        };
                        
                        // The waiting box receives the running worker and three localized strings.
                        // It is published under the "SendDataProgress" token for whoever displays
                        // it.
                        CircularWaitingBoxViewModel sdVM = new CircularWaitingBoxViewModel(
                                            this.m_bwSendData, lstString,false);

                        Messenger.Default.Send<object>(sdVM, "SendDataProgress");
                    }
                });
            }
        }
        #endregion

        #region 其他函数
        /// <summary>
        /// 根据组合数初始化传感器位置参数
        /// </summary>
        /// <returns></returns>
        public bool InitSensorParameter()
        {

            if (this.InteractionSettingModel.GroupIndex == 1)
            {
                ShowSensorArea = true;
            }
            else
            {
                ShowSensorArea = false;
            }

            // Both grids are rebuilt as new tables and assigned through the properties, so
            // bindings pick up the new shape.
            this.SensorArea = SensorArea2Control();
            this.SensorIndex = SensorIndex2Control();

            return true;
        }

        /// <summary>
        /// 传感器箱体区域参数数据转化为界面数据
        /// </summary>
        /// <returns></returns>
        private DataTable SensorArea2Control()
        {
            // Always builds a 2x2 grid with columns named "1" and "2".
            DataTable dtArea = new DataTable();
            for (int i = 0; i < 2; ++i)
            {
                string strCol = string.Format("{0}", i + 1);
                dtArea.Columns.Add(new DataColumn(strCol));
            }
            for (int i = 0; i < 2; ++i)
            {
                DataRow dr = dtArea.NewRow();
                dtArea.Rows.Add(dr);
            }

            string[] strAreas = new string[] { "A", "B", "C", "D" };
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 2; ++j)
                {
                    int nIndex = i * 2 + j;
                    // Cell (i, j) shows the letter for m_cSensorArea[i*2 + j].nArea. For example,
                    // nArea 2 shows "C". nArea must be 0 to 3, or the lookup throws.
                    dtArea.Rows[i][j] = strAreas[InteractionSettingModel.m_cSensorArea[nIndex].nArea];
                }
            }

            return dtArea;
        }


        /// <summary>
        /// 传感器位置参数数据转化为界面数据
        /// </summary>
        /// <returns></returns>
        private DataTable SensorIndex2Control()
        {
            DataTable dtIndex = new DataTable();

            // The grid is 4x4, except for GroupIndex 2, which gives 2x2.
            int nRow = 4;
            int nCol = 4;
            if (InteractionSettingModel.GroupIndex == 2)
            {
                nRow = 2;
                nCol = 2;
            }
            for (int i = 0; i < nCol; ++i)
            {
                string strCol = string.Format("{0}", i + 1);
                dtIndex.Columns.Add(new DataColumn(strCol));
            }
            for (int i = 0; i < nRow; ++i)
            {
                DataRow dr = dtIndex.NewRow();
                dtIndex.Rows.Add(dr);
            }

            for (int i = 0; i < nRow; ++i)
            {
                for (int j = 0; j < nCol; ++j)
                {
                    // The stride is always 4, so a 2x2 grid shows entries 0, 1, 4 and 5. That
                    // matches the positions SetSensorGroup fills for its 2x2 layout.
                    // m_cSensorLocation needs at least 16 entries.
                    int nIndex = i * 4 + j;
                    dtIndex.Rows[i][j] = InteractionSettingModel.m_cSensorLocation[nIndex].nIndex.ToString();
                }
            }

            return dtIndex;
        }

        /// <summary>
        /// 界面数据转化为传感器位置参数数据
        /// </summary>
        /// <returns></returns>
        public bool Control2SensorData()
        {
            string strInfo = "传感器位置参数错误";
            strInfo = MainViewModel.GetTextValue("SensroParError");
            // The area grid is checked and stored first. If the index check then fails, the model
            // keeps the new areas, even though the method returns false.
            if (!this.AreaControl2Data())
            {
                Messenger.Default.Send<Object>(strInfo, "SensorParError");
                return false;
            }

            if (!this.IndexControl2Data())
            {
                Messenger.Default.Send<Object>(strInfo, "SensorParError");
                return false;
            }

            return true;
        }
        private bool AreaControl2Data()
        {
            try
            {
                // The -1 markers let IndexOf detect a letter already used. For example, the cells
                // A, B, B, C fail at the second B.
                int[] nAreaData = new int[] { -1, -1, -1, -1 };
                string[] strAreas = new string[] { "A", "B", "C", "D" };
                for (int i = 0; i < m_dtSensorArea.Rows.Count; ++i)
                {
                    for (int j = 0; j < m_dtSensorArea.Columns.Count; ++j)
                    {
                        int nIndex = i * 2 + j;
                        // Only the exact letters A to D are accepted. Anything else gives -1 and
                        // fails the check.
                        int nValue = Array.IndexOf(strAreas, m_dtSensorArea.Rows[i][j].ToString());
                        if ((nValue >= 0) && (nValue < 4))
                        {
                            if (Array.IndexOf<int>(nAreaData, nValue) == -1)
                            {
                                nAreaData[nIndex] = nValue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // The model is written only after every cell passes, so a rejected grid leaves the
                // areas unchanged.
                for (int i = 0; i < nAreaData.Length; ++i)
                {
                    InteractionSettingModel.m_cSensorArea[i].nArea = nAreaData[i];
                }

                return true;
            }
            catch
            {
                Console.WriteLine("InteractionSettingViewModel.AreaControl2Data-->Exception!");
                return false;
            }
        }
        private bool IndexControl2Data()
        {
            try
            {
                int[] nIndexData = new int[16];
                for (int i = 0; i < m_dtSensorIndex.Rows.Count; ++i)
                {
                    for (int j = 0; j < m_dtSensorIndex.Columns.Count; ++j)
                    {
                        int nIndex = i * 4 + j;
                        // Convert.ToInt32 throws on non-numeric text. The catch turns that into
                        // false.
                        int nValue = Convert.ToInt32(m_dtSensorIndex.Rows[i][j].ToString());
                        // Accepts values from 0 to 16 inclusive, and duplicates are allowed.
                        if ((nValue >= 0) && (nValue <= 16))
                        {
                            nIndexData[nIndex] = nValue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // All 16 slots are copied into the model. With a 2x2 grid, the positions outside
                // the grid (2, 3, 6, 7, 8 and up) are written as 0.
                for (int i = 0; i < nIndexData.Length; ++i)
                {
                    InteractionSettingModel.m_cSensorLocation[i].nIndex = nIndexData[i];
                }
                return true;
            }
            catch
            {
                Console.WriteLine("InteractionSettingViewModel.AreaControl2Data-->Exception!");
                return false;
            }

        }

        /// <summary>
        /// 传感器组合分类设置
        /// </summary>
        /// <returns></returns>
        public bool SetSensorGroup(int nGroup)
        {
            if (nGroup == 0) //  4*4
            {
                for (int i = 0; i < 4; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        int nI = i * 4 + j;
                        // Integer division sets the cell size. For example, BoxWidth 130 gives
                        // 32-pixel cells starting at 0, 32, 64 and 96.
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_ptStart = new Point(this.InteractionSettingModel.BoxWidth / 4 * j,
                            this.InteractionSettingModel.BoxHeight / 4 * i);
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_szSize = new Size(this.InteractionSettingModel.BoxWidth / 4,
                            this.InteractionSettingModel.BoxHeight / 4);
                    }
                }
            }
            else if (nGroup == 2) //  2*2
            {
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 2; ++j)
                    {
                        // Uses the same stride-4 slots (0, 1, 4, 5) that SensorIndex2Control reads
                        // for its 2x2 grid.
                        int nI = i * 4 + j;
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_ptStart = new Point(this.InteractionSettingModel.BoxWidth / 2 * j,
                            this.InteractionSettingModel.BoxHeight / 2 * i);
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_szSize = new Size(this.InteractionSettingModel.BoxWidth / 2,
                            this.InteractionSettingModel.BoxHeight / 2);
                    }
                }
            }
            else //  带区域 
            {
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 2; ++j)
                    {
                        int nI = i * 2 + j;
                        // Only the quadrant start points of the four areas are set here; their
                        // sizes are left as they were.
                        this.InteractionSettingModel.m_cSensorArea[nI].m_ptStart = new Point(this.InteractionSettingModel.BoxWidth / 2 * j,
                            this.InteractionSettingModel.BoxHeight / 2 * i);
                    }
                }
                for (int i = 0; i < 4; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        int nI = i * 4 + j;
                        // In this layout each sensor cell is one eighth of the box. The 4x4 cells
                        // are placed from the box origin.
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_ptStart = new Point(this.InteractionSettingModel.BoxWidth / 8 * j,
                            this.InteractionSettingModel.BoxHeight / 8 * i);
                        this.InteractionSettingModel.m_cSensorLocation[nI].m_szSize = new Size(this.InteractionSettingModel.BoxWidth / 8,
                            this.InteractionSettingModel.BoxHeight / 8);
                    }
                }
            }

            return true;
        }
        #endregion

        #region 事件
        /// <summary>
        /// Runs on the worker thread. Its Result is false for any argument other than "Init".
        /// </summary>
        private void bwSendData_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument.ToString() == "Init")
            {
                e.Result = this.InitConfig();
                return;
            }
            e.Result = false;
        }

        private void bwSendData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion

        #region Send Data

        /// <summary>
        /// Sends each frame in order over the current main's serial port. The result is true only
        /// if at least one frame was written and none failed.
        /// </summary>
        private bool InitConfig()
        {
            CInteractionProtocol protoclo = new CInteractionProtocol();
            List<byte[]> listData = protoclo.InitConfigurationData();

            if (listData == null)
                return false;

            // Returns false without opening anything when there is no main, when the port name is
            // not a serial port name, or when the main is not reported as connected normally.
            if (this.m_vmMain.ListMainInfo.Count == 0
                || !CGlobalFunction.StringIsSerialName(m_vmMain.GetCurMain().SerialPortName)
                || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }

            CGaldefenSystem galdefenSystem = new CGaldefenSystem();
            if (!galdefenSystem.OpenSerial(this.m_vmMain.GetCurMain().SerialPortName, this.m_vmMain.GetCurMain().MainType))
            {
                return false;
            }

            galdefenSystem.SwitchPortEx(255);
            bool bResult2 = false;
            for (int i = 0; i < listData.Count; i++)
            {
                byte[] byData = new byte[256];
                // Each frame is copied into a zeroed 256-byte buffer, so a frame must be at most
                // 256 bytes.
                Array.Copy(listData[i], byData, listData[i].Length);
                if (!galdefenSystem.WriteScanPage(511, 0, 0, 1024, false, byData))
                {
                    bResult2 = false;
                    // Stops at the first failed write, and the remaining frames are not sent.
                    break;
                }
                else
                {
                    bResult2 = true;
                }
                // Waits 500 ms after each successful write before the next one.
                System.Threading.Thread.Sleep(500);
            }
            // Reached after both success and a failed write, so the port is closed either way.
            galdefenSystem.CloseSerial();
            return bResult2;
        }

        #endregion
    }
}

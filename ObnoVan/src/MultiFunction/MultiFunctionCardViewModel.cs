using System;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;

namespace ObnoVan.MultiFunction
{
    /// <summary>
    /// 多功能卡（接在当前主控后的电源控制卡，扫描卡类型7）：定时电源（AutoPowerControlViewModel）和手动电源（ManulPowerControlViewModel）
    /// </summary>
    public class MultiFunctionCardViewModel : ViewModelBase
    {
        #region 变量定义
        private MainViewModel m_vmMain;
        private AutoPowerControlViewModel m_vmAutoPowerControl;
        private ManulPowerControlViewModel m_vmManulPowerControl;
        private int m_nNumDelay;        //级联的多功能卡数量
        #endregion

        #region 属性
        public AutoPowerControlViewModel AutoPowerControlViewModel
        {
            get { return m_vmAutoPowerControl; }
        }

        public ManulPowerControlViewModel ManulPowerControlViewModel
        {
            get { return m_vmManulPowerControl; }
        }

        public int NumDelay
        {
            get { return m_nNumDelay; }
            set
            {
                m_nNumDelay = value;
                OnPropertyChanged("NumDelay");
            }
        }
        #endregion

        public MultiFunctionCardViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_nNumDelay = 1;
            m_vmAutoPowerControl = new AutoPowerControlViewModel(this);
            m_vmManulPowerControl = new ManulPowerControlViewModel(this);
            //选中的卡即定时控制的卡
            m_vmManulPowerControl.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "FunctionModel")
                    m_vmAutoPowerControl.SetCardNum(m_vmManulPowerControl.FunctionModel.Index);
            };
        }

        /// <summary>
        /// 当前主控的串口号（网口时为IP）
        /// </summary>
        public string GetSerialPort()
        {
            MainInfomationModel main = m_vmMain.GetCurMain();
            return main == null ? "" : main.SerialPortName;
        }

        /// <summary>
        /// 列出各卡，读取各卡的开关状态（卡RAM第0页：标签/值成对，标签2～7对应电源1～6）
        /// </summary>
        public void InitRead()
        {
            m_vmManulPowerControl.IninitITEM(m_nNumDelay);
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (galdefen.OpenSerial(GetSerialPort(), MainType.NetControl))
            {
                byte[] byData = new byte[256];
                foreach (CMultiControCardlModel card in m_vmManulPowerControl.ListCardModel)
                {
                    if (!galdefen.ReadScanPage(0, card.Index, 0, 7, 0, false, byData))
                        continue;
                    for (int i = 0; i + 1 < byData.Length; i += 2)
                    {
                        bool bOn = byData[i + 1] != 0;
                        switch (byData[i])
                        {
                            case 2: card.Power1 = bOn; break;
                            case 3: card.Power2 = bOn; break;
                            case 4: card.Power3 = bOn; break;
                            case 5: card.Power4 = bOn; break;
                            case 6: card.Power5 = bOn; break;
                            case 7: card.Power6 = bOn; break;
                        }
                    }
                }
                galdefen.CloseSerial();
            }
            Messenger.Default.Send<object>(true, "TreeViewSelected");
        }
    }
}

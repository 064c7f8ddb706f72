using System;
using System.Collections.ObjectModel;
using SoldeTia.MainDevice;
using SoldeTia.MultiFunction;
using ObnoVan.Utilities;

namespace ObnoVan.MultiFunction
{
    /// <summary>
    /// 多功能（各主控的定时电源与多路电源控制）：每个主控一项，打开时读取各主控的定时表与开关状态；
    /// 子视图模型编辑选中主控的数据
    /// </summary>
    public class MultiFunctionViewModel : ViewModelBase
    {
        #region 变量定义
        private ObservableCollection<CMultiFunctionModel> m_listMultiFunctionModel;
        private int m_nSelectIndex;
        private AutoPowerViewModel m_vmAutoPower;
        private MultiControlViewModel m_vmMultiControl;
        #endregion

        #region 属性
        public ObservableCollection<CMultiFunctionModel> ListMultiFunctionModel
        {
            get { return m_listMultiFunctionModel; }
        }

        /// <summary>
        /// 选中的主控：子视图模型改用它的定时表和开关状态
        /// </summary>
        public int SelectIndex
        {
            get { return m_nSelectIndex; }
            set
            {
                m_nSelectIndex = value;
                if (m_nSelectIndex >= 0 && m_nSelectIndex < m_listMultiFunctionModel.Count)
                {
                    m_vmAutoPower.ListAutoPowerModel = m_listMultiFunctionModel[m_nSelectIndex].ListAutoPowerModel;
                    m_vmMultiControl.MultiControlModel = m_listMultiFunctionModel[m_nSelectIndex].MultiControlModel;
                }
                OnPropertyChanged("SelectIndex");
            }
        }

        public AutoPowerViewModel AutoPowerViewModel
        {
            get { return m_vmAutoPower; }
        }

        public MultiControlViewModel MultiControlViewModel
        {
            get { return m_vmMultiControl; }
        }
        #endregion

        public MultiFunctionViewModel(MainViewModel main)
        {
            m_listMultiFunctionModel = new ObservableCollection<CMultiFunctionModel>();
            m_vmAutoPower = new AutoPowerViewModel(this);
            m_vmMultiControl = new MultiControlViewModel(this);
            CMultiMethod method = new CMultiMethod();
            for (int i = 0; i < main.ListMainInfo.Count; i++)
            {
                CMultiFunctionModel model = new CMultiFunctionModel();
                model.LedIndex = i;
                model.SerialName = main.ListMainInfo[i].SerialPortName;
                if (CGlobalFunction.StringIsSerialName(model.SerialName))
                {
                    CGaldefenSystem galdefen = new CGaldefenSystem();
                    if (galdefen.OpenSerial(model.SerialName, MainType.Succar2200))
                    {
                        method.ReadMultiData(ref model, galdefen);
                        galdefen.CloseSerial();
                    }
                }
                m_listMultiFunctionModel.Add(model);
            }
            SelectIndex = m_listMultiFunctionModel.Count > 0 ? 0 : -1;
        }
    }
}

/*
 * Lets the user set the order of twelve interfaces, J1 to J12, stored in a shared
 * CGigabitSettingData. The constructor calls SetUIdata, which turns the twelve settings fields
 * into twelve InterfaceOrderModel rows numbered 1 to 12, in that order. Enter calls GetUIdata,
 * which copies each row's JOrder back by position: row 0 goes to J1 and row 11 goes to J12. It
 * then sends "Close". Cancel sends "Close" without writing anything back. The order values written
 * here are later turned into byte pairs by ParameterCalculation.CInterfaceOrder.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SoldeTia.GigabitAdvanced;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan.GigabitAdvanced.GigabitAptitude
{
    public class InterfaceOrderViewModel : ViewModelBase
    {
        #region 成员变量
        private CGigabitSettingData m_cgigabitSettingData;
        private ObservableCollection<InterfaceOrderModel> m_listData;
        #endregion 成员变量

        #region 属性
        /// <summary>
        /// GetUIdata reads indexes 0 to 11 by position. A collection set here must therefore hold
        /// at least twelve rows in J1 to J12 order, or Enter throws.
        /// </summary>
        public ObservableCollection<InterfaceOrderModel> ListData { get => m_listData; set { m_listData = value; OnPropertyChanged("ListData"); } }
        #endregion 属性

        #region 构造函数
        public InterfaceOrderViewModel(CGigabitSettingData CGigabitSettingData)
        {
            m_cgigabitSettingData = CGigabitSettingData;
            SetUIdata();
        }

        #endregion 构造函数

        #region 命令
        public ICommand EnterCmd => new DelegateCommand<object>(param =>
        {
            // The rows are written back before "Close" is sent, so listeners that react to closing
            // see the new order.
            this.GetUIdata();
            Messenger.Default.Send<object>(null, "Close");
        });

        public ICommand CancelCmd => new DelegateCommand<object>(param =>
        {
            Messenger.Default.Send<object>(null, "Close");
        });

        #endregion 命令

        #region 方法
        /// <summary>
        /// The mapping is purely by list position and does not use the row's No field. Reordering
        /// the rows in the collection would change which interface gets which value.
        /// </summary>
        private void GetUIdata()
        {
            m_cgigabitSettingData.J1Order = this.m_listData[0].JOrder;
            m_cgigabitSettingData.J2Order = this.m_listData[1].JOrder;
            m_cgigabitSettingData.J3Order = this.m_listData[2].JOrder;
            m_cgigabitSettingData.J4Order = this.m_listData[3].JOrder;
            m_cgigabitSettingData.J5Order = this.m_listData[4].JOrder;
            m_cgigabitSettingData.J6Order = this.m_listData[5].JOrder;
            m_cgigabitSettingData.J7Order = this.m_listData[6].JOrder;
            m_cgigabitSettingData.J8Order = this.m_listData[7].JOrder;
            m_cgigabitSettingData.J9Order = this.m_listData[8].JOrder;
            m_cgigabitSettingData.J10Order = this.m_listData[9].JOrder;
            m_cgigabitSettingData.J11Order = this.m_listData[10].JOrder;
            m_cgigabitSettingData.J12Order = this.m_listData[11].JOrder;
        }

        /// <summary>
        /// The new collection is assigned to the field, not the property, so no ListData change
        /// notification is raised. This runs from the constructor before anything is bound.
        /// </summary>
        private void SetUIdata()
        {
            m_listData = new ObservableCollection<InterfaceOrderModel>();
            // Every row follows the same pattern: No is its 1-based number and JOrder is the
            // matching settings field. For example, row 3 carries J3Order.
            InterfaceOrderModel cData1 = new InterfaceOrderModel();
            cData1.No = 1;
            cData1.JOrder = m_cgigabitSettingData.J1Order;
            m_listData.Add(cData1);

            InterfaceOrderModel cData2 = new InterfaceOrderModel();
            cData2.No = 2;
            cData2.JOrder = m_cgigabitSettingData.J2Order;
            m_listData.Add(cData2);

            InterfaceOrderModel cData3 = new InterfaceOrderModel();
            cData3.No = 3;
            cData3.JOrder = m_cgigabitSettingData.J3Order;
            m_listData.Add(cData3);

            InterfaceOrderModel cData4 = new InterfaceOrderModel();
            cData4.No = 4;
            cData4.JOrder = m_cgigabitSettingData.J4Order;
            m_listData.Add(cData4);

            InterfaceOrderModel cData5 = new InterfaceOrderModel();
            cData5.No = 5;
            cData5.JOrder = m_cgigabitSettingData.J5Order;
            m_listData.Add(cData5);

            InterfaceOrderModel cData6 = new InterfaceOrderModel();
            cData6.No = 6;
            cData6.JOrder = m_cgigabitSettingData.J6Order;
            m_listData.Add(cData6);

            InterfaceOrderModel cData7 = new InterfaceOrderModel();
            cData7.No = 7;
            cData7.JOrder = m_cgigabitSettingData.J7Order;
            m_listData.Add(cData7);

            InterfaceOrderModel cData8 = new InterfaceOrderModel();
            cData8.No = 8;
            cData8.JOrder = m_cgigabitSettingData.J8Order;
            m_listData.Add(cData8);

            InterfaceOrderModel cData9 = new InterfaceOrderModel();
            cData9.No = 9;
            cData9.JOrder = m_cgigabitSettingData.J9Order;
            m_listData.Add(cData9);

            InterfaceOrderModel cData10 = new InterfaceOrderModel();
            cData10.No = 10;
            cData10.JOrder = m_cgigabitSettingData.J10Order;
            m_listData.Add(cData10);

            InterfaceOrderModel cData11 = new InterfaceOrderModel();
            cData11.No = 11;
            cData11.JOrder = m_cgigabitSettingData.J11Order;
            m_listData.Add(cData11);

            InterfaceOrderModel cData12 = new InterfaceOrderModel();
            cData12.No = 12;
            cData12.JOrder = m_cgigabitSettingData.J12Order;
            m_listData.Add(cData12);
        }
        #endregion 方法
    }
}

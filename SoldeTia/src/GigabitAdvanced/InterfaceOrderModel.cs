/*
 * One row of the interface order table: a row number and a pin sequence value, both ints that
 * raise a change notification when set.
 */
namespace SoldeTia.GigabitAdvanced
{
    /// <summary>
    /// 接口顺序表的一行：接口号（J1..J12）与其管脚序列
    /// </summary>
    public class InterfaceOrderModel : ModelBase
    {
        private int m_nNo;
        private int m_nJOrder;

        public int No
        {
            get { return m_nNo; }
            set { m_nNo = value; OnPropertyChanged("No"); }
        }

        public int JOrder
        {
            get { return m_nJOrder; }
            set { m_nJOrder = value; OnPropertyChanged("JOrder"); }
        }
    }
}

/*
 * Holds shared numeric codes for software version, work state and insert order; each later name is
 * an alias reusing an earlier member's value, so both names compare equal.
 */
namespace SoldeTia
{
    public enum SoftVersion
    {
        C6C,//0
        C6M,//1
        // 其他调用处使用的名称
        ProductVersion = C6C,//产品（扫描卡）版本
        TWO_C5 = C6C,
        SoftVersion_Adup = C6C,
        AC200B = C6M,//分配板+微板版本
    }

    public enum WorkState
    {
        Work_Start,//0
        Working,//1
        Work_End,//2
        // 其他调用处使用的名称
        Start = Work_Start,
        eWorkState_Begin = Work_Start,
        WS_Prepare = Work_Start,
        StartWork = Work_Start,
        Progress = Working,
        Normal = Working,
        Busying = Working,
        eWorkState_Running = Working,
        WS_Working = Working,
        Finish = Work_End,
        End = Work_End,
        eWorkState_End = Work_End,
        EndWork = Work_End,
    }

    /// <summary>
    /// 拖动方向对应的连插方式（CCalculateOrder.ConnectOrder_N）
    /// </summary>
    public enum ConnectOrder
    {
        /// <summary>
        /// Only 2 and 6 are named; default(ConnectOrder) is 0, which matches no member.
        /// </summary>
        DownLeft = 2,//从上往下 从右往左
        UpLeft = 6,//从下往上 从右往左
    }
}

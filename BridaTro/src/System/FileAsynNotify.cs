/*
 * Reports file-transfer progress as a total size, a completed size and an average speed, each
 * formatted as a size. Setting Total caches its formatted text, and SetMessage builds Message from
 * that cache plus Completed and UsedSecond.
 */
namespace System
{
    /// <summary>
    /// 用于文件传输的进度通知，按文件大小显示进度
    /// </summary>
    public class FileAsynNotify : System.DefaultAsynNotify
    {
        private string _TotalDesc;

        private double _Total;

        public override double Total
        {
            get { return _Total; }
            protected set
            {
                _Total = value;
                _TotalDesc = System.Utility.Helper.File.GetFileSize((long)value, "F2");
                base.OnPropertyChanged("Total");
            }
        }

        /// <summary>
        /// 消息格式：{0}总大小，{1}已完成，{2}平均速度
        /// </summary>
        public string MessageFormat = "总大小{0}，已完成{1}，平均速度{2}/s";

        protected override void SetMessage(string mes)
        {
            var seconds = UsedSecond;
            var completedDesc = System.Utility.Helper.File.GetFileSize((long)Completed, "F4");
            var speedDesc = "0KB";
            // Speed is Completed divided by elapsed seconds, e.g. 2048 bytes over 2 seconds gives
            // 1024 per second; at zero seconds it stays "0KB", which avoids dividing by zero.
            if (seconds > 0)
            {
                speedDesc = System.Utility.Helper.File.GetFileSize((long)(Completed / seconds), "F2");
            }
            Message = string.Format(MessageFormat, _TotalDesc, completedDesc, speedDesc);
        }
    }
}

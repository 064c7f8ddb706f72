using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;


namespace BridaTro.LedMonitor
{
    /// <summary>
    /// DetectSetView.xaml 的交互逻辑
    /// </summary>
    public partial class DetectSetView : WindowBase
    {
        #region 构造函数
        /// <summary>
        /// 初始化控制器
        /// </summary>
        public DetectSetView()
        {
            InitializeComponent();
        }
        #endregion

        #region 响应的界面事件
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;//模态返回
        }
        #endregion
    }
}

/*
 * Waiting box for a background job: shows the prompt and the elapsed time of its
 * CircularWaitingBoxViewModel, then the result; its OK button ("BoxOK") closes it.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;

namespace BridaTro.WorkProgress
{
    /// <summary>
    /// CircularWaitingBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class CircularWaitingBoxView : WindowBase
    {
        public CircularWaitingBoxView()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "BoxOK", (obj) => this.Close());
            this.Closed += (sender, e) => Messenger.Default.Unregister<object>(this, "BoxOK");
        }

        /// <summary>
        /// 以模态方式显示等待框，obj为CircularWaitingBoxViewModel
        /// </summary>
        public static void Show(object obj, Window owner)
        {
            CircularWaitingBoxView dlg = new CircularWaitingBoxView();
            dlg.DataContext = obj;
            if (owner != null && owner.IsLoaded)
            {
                dlg.Owner = owner;
            }
            dlg.ShowDialog();
        }
    }
}

/*
 * A WPF user control that, once loaded, listens for two messenger tokens and drops both on unload.
 * One token carries an int, which is raised through ChangeState after adding one. The other
 * carries a string, which is shown in an error box owned by the parent window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Aga.Diagrams;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeOE.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudeOE : UserControl
    {
        /// <summary>
        /// 改变状态事件
        /// </summary>
        public event EventHandler ChangeState;//改变状态事件ChangeState

        public ucAptitudeOE()
        {
            InitializeComponent();

            Loaded += UserControl_Loaded;
        }

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "OeState", OeStateChange);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "OeState"); };

            Messenger.Default.Register<object>(this, "OeError", OeErrorMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "OeError"); };
        }

        private void OeStateChange(object obj)
        {
            // The payload must be a boxed int, and it is shifted up by one, so a message carrying
            // 0 reaches listeners as 1.
            int nValue = (int)obj + 1;

            // The shifted number travels as the sender argument, boxed as object, with null args,
            // so listeners read it from sender.
            ChangeState(nValue, null);
        }

        private void OeErrorMsg(object obj)
        {
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }
    }
}

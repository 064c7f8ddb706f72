/*
 * Hosts a window that, once loaded, sizes itself to its content and has its view model run
 * InitRead. It listens on the MvvmLight messenger for two tokens: a boolean send result, shown as
 * a localized success or error box, and a progress payload passed to CircularWaitingBoxView. Each
 * registration is paired with an Unloaded handler that unregisters the same token.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using BridaTro.WorkProgress;
using static ObnoVan.MainViewModel;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.MultiFunction;

namespace BridaTro.MultiFunction
{
    /// <summary>
    /// MultiFunctionCardView.xaml 的交互逻辑
    /// </summary>
    public partial class MultiFunctionCardView : WindowBase
    {
        public MultiFunctionCardView()
        {
            InitializeComponent();

            //注册消息事件
            Messenger.Default.Register<Object>(this, "SendDataResult", this.MessageBox_Result);
            // After the window unloads, SendDataResult messages are no longer routed to it.
            this.Unloaded += delegate(Object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "SendDataResult"); };
            this.Loaded += this.Window_Loaded;
            Messenger.Default.Register<Object>(this, "SendProgress", this.SendProgressAction);
            this.Unloaded += delegate(Object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "SendProgress"); };
        }

        /// <summary>
        /// The DataContext must already be a MultiFunctionCardViewModel when Loaded fires;
        /// otherwise the as-cast yields null and the InitRead call throws.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            (this.DataContext as MultiFunctionCardViewModel).InitRead();
        }

        private void MessageBox_Result(object obj)
        {
            // The payload must be a bool, or the cast throws.
            if ((bool)obj)
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendSuccess"), this);
            else
                MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SendFail"), this);
        }

        private void SendProgressAction(object obj)
        {
            CircularWaitingBoxView.Show(obj,this);
        }
    }
}

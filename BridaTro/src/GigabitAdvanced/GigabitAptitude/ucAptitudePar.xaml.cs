/*
 * Wizard parameter panel that turns MVVM Light messages into UI. "ErrorTip" shows an error box,
 * "SendParProgress" shows the circular waiting box, and "InterfaceOrder" and "DotOrder" open the
 * ordering windows with the message payload as their DataContext. Each registration is made on
 * Loaded and removed on Unloaded, so the panel only reacts while it is in the visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using GalaSoft.MvvmLight.Messaging;
using BelreDor.UControl;
using Aga.Diagrams;

namespace BridaTro.GigabitAdvanced.GigabitAptitude
{
    /// <summary>
    /// ucAptitudePar.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudePar : UserControl
    {
        public ucAptitudePar()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "ErrorTip", PopErrorTip);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "ErrorTip");
            };
            Messenger.Default.Register<object>(this, "SendParProgress", PopSendProgress);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "SendParProgress");
            };
            Messenger.Default.Register<object>(this, "InterfaceOrder", PopInterfaceOrder);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "InterfaceOrder");
            };
            Messenger.Default.Register<object>(this, "DotOrder", PopDotOrder);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "DotOrder");
            };
        }

        /// <summary>
        /// The payload must be a string. A failed cast, or any error while showing the box, is
        /// written to the console instead of reaching the sender.
        /// </summary>
        private void PopErrorTip(object obj)
        {
            try
            {
                MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
            }
            catch(Exception ee)
            {
                Console.WriteLine("CanNextBox-->Exception" + ee.Message);
            }
        }

        private void PopSendProgress(object obj)
        {
            try
            {
                BridaTro.WorkProgress.CircularWaitingBoxView.Show(obj, VisualHelper.FindParent<Window>(this));
            }
            catch
            {
                Console.WriteLine("PopSendProgress-->Exception!");
            }
        }

        /// <summary>
        /// Show is modeless, so the sender carries on at once. Each message opens a new window,
        /// which later closes itself on a "Close" message.
        /// </summary>
        void PopInterfaceOrder(object obj)
        {
            ucInterfaceOrder b = new ucInterfaceOrder();
            b.DataContext = obj;
            b.Show();
        }
        void PopDotOrder(object obj)
        {
            ucDotOrder b = new ucDotOrder();
            b.DataContext = obj;
            b.Show();
        }
    }
}

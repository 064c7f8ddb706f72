/*
 * A WPF user control that, while loaded, subscribes to an error-tip token and a progress token,
 * and unsubscribes both on unload. An error payload is shown in an error box. A progress payload
 * is handed to CircularWaitingBoxView.Show. Both are owned by the nearest parent Window.
 * Exceptions from either display are caught and written to the console, so they do not leave the
 * message handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.WorkProgress;
using Aga.Diagrams;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudePar.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudePar : UserControl
    {
        public ucAptitudePar()
        {
            this.InitializeComponent();  

            Loaded += UserControl_Loaded;
        }

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            // The "ErrorTip" token is also registered by ucAptitudeRGB, so while both controls are
            // loaded each one shows the same message.
            Messenger.Default.Register<object>(this, "ErrorTip", PopErrorTip);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ErrorTip"); };

            Messenger.Default.Register<object>(this, "SendParProgress", PopSendProgress);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "SendParProgress"); };
        }



        private void PopErrorTip(object obj)
        {
            try
            {
                // A non-string payload makes the cast throw, and the catch below turns that into a
                // console line.
                MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
            }
            catch (Exception ex)
            {
                Console.WriteLine("CanNextBox-->Exception" + ex.Message);
            }
        }

        private void PopSendProgress(object obj)
        {
            try
            {
                // The payload is passed on unchanged as object, so its meaning is decided by
                // CircularWaitingBoxView.
                CircularWaitingBoxView.Show(obj, VisualHelper.FindParent<Window>(this));              
            }
            catch
            {
                Console.WriteLine("PopSendProgress-->Exception!");
            }
        }       
    }
}

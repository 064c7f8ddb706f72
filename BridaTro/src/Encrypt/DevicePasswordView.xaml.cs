/*
 * Presents a window whose tabs and pop-ups are driven by messages from the default messenger. The
 * constructor subscribes to five string tokens and removes each subscription on Unloaded. On load
 * the first tab is taken out; a CheckDogResult message of true puts it back at the front and
 * selects it, while false removes it. Text messages appear as info or error boxes, and send
 * messages open a waiting box owned by this window.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using BridaTro.Controls;
using BridaTro.WorkProgress;

namespace BridaTro.Encrypt
{
    /// <summary>
    /// DevicePasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class DevicePasswordView : WindowBase
    {
        public DevicePasswordView()
        {
            InitializeComponent();

            // Each registration is paired with an Unloaded handler for the same token, so the
            // messenger stops calling this window once it is unloaded.
            Messenger.Default.Register<Object>(this, "CheckDogResult", ActionCheckDogResult);
            this.Unloaded += delegate { Messenger.Default.Unregister<Object>(this, "CheckDogResult"); };

            Messenger.Default.Register<Object>(this, "Encrypt", ActionEncrypt);
            this.Unloaded += delegate { Messenger.Default.Unregister<Object>(this, "Encrypt"); };

            Messenger.Default.Register<Object>(this, "SendDelayedData", ActionSendData);
            this.Unloaded += delegate { Messenger.Default.Unregister<Object>(this, "SendDelayedData"); };

            Messenger.Default.Register<Object>(this, "CheckCodeError", ActionCheckCodeError);
            this.Unloaded += delegate { Messenger.Default.Unregister<Object>(this, "CheckCodeError"); };

            Messenger.Default.Register<Object>(this, "SendProgress", PopSendProgress);
            this.Unloaded += delegate { Messenger.Default.Unregister<Object>(this, "SendProgress"); };

            this.Loaded += Window_Loaded;
        }

        private void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            // Index 1 is selected before tab1 is removed, so the selection is not left on the tab
            // being taken away.
            tabTools.SelectedIndex = 1;
            tabTools.Items.Remove(tab1);
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        public void ActionCheckDogResult(Object obj)
        {
            // The payload must be a Boolean; null or any other type makes this cast throw.
            if ((Boolean)obj)
            {
                tabTools.Items.Insert(0, tab1);
                tabTools.SelectedIndex = 0;
            }
            else
            {
                tabTools.Items.Remove(tab1);
            }
            // The tab control is enabled whichever result arrives.
            tabTools.IsEnabled = true;
        }

        public void ActionEncrypt(Object obj)
        {
            // The payload is cast to String, so a non-string message throws here.
            MessageBoxX.Info((String)obj, this);
        }

        public void ActionCheckCodeError(Object obj)
        {
            MessageBoxX.Error((String)obj, this);
        }

        void ActionSendData(Object obj)
        {
            CircularWaitingBoxView.Show(obj, this);
        }

        void PopSendProgress(Object obj)
        {
            try
            {
                // This is the same call as ActionSendData, but any exception is caught and only
                // written to the console.
                CircularWaitingBoxView.Show(obj, this);
            }
            catch
            {
                Console.WriteLine("PopSendProgress-->Exception!");
            }
        }

    }
}

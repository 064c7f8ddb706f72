/*
 * Modal gamma-setting window that reports send outcomes and closes itself when confirmed, driven
 * by messages. After setup it hands itself to the ucGammaTable control. It listens for
 * "SendResult", showing a localized success or failure box, and for "On_OK", which closes it with
 * a true result. Both tokens are unregistered on Unloaded.
 */
using ObnoVan;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using BridaTro.Controls;

namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// GigabitGammaView.xaml 的交互逻辑
    /// </summary>
    public partial class GigabitGammaView : WindowBase
    {
        public GigabitGammaView()
        {
            this.InitializeComponent();

            ucGammaTable.m_wOnwer = this;
            this.Loaded += Window_Loaded;

            Messenger.Default.Register<object>(this, "SendResult", SendResultMsg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "SendResult"); };
            Messenger.Default.Register<object>(this, "On_OK", OKMsg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "On_OK"); };

        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            // Switching to WidthAndHeight after load lets the window resize itself around its
            // laid-out content.
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }


        private void SendResultMsg(object obj)
        {
            // The payload must be a bool; any other type makes the cast throw.
            if ((bool)obj == true)
                MessageBoxX.Info(MainViewModel.GetTextValue("SendSuccess"), this);
            else
                MessageBoxX.Info(MainViewModel.GetTextValue("SendFail"),this);
        }

        private void OKMsg(object obj)
        {
            this.DialogResult = true;
        }
    }
}

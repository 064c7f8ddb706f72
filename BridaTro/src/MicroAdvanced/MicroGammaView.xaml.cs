/*
 * Modal gamma settings window that hands itself to its embedded ucGammaTable through m_wOnwer and
 * reacts to two Messenger tokens until unloaded. SendResult reports success or failure in a
 * message box owned by this window, and On_OK closes the dialog with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Messaging;

using BridaTro.Controls;
using ObnoVan;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// MicroGammaView.xaml 的交互逻辑
    /// </summary>
    public partial class MicroGammaView : WindowBase
    {
        public MicroGammaView()
        {
            InitializeComponent();
            ucGammaTable.m_wOnwer = this;
            this.Loaded += Window_Loaded;
            Messenger.Default.Register<Object>(this, "SendResult", SendResultMsg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "SendResult");
            };
            Messenger.Default.Register<Object>(this, "On_OK", OKMsg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "On_OK");
            };
        }

        private void Window_Loaded(object sender, EventArgs e)
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// 发送信号结果
        /// </summary>
        /// <param name="obj"></param>
        private void SendResultMsg(Object obj)
        {
            // The payload must be a boxed bool; any other payload makes the unboxing cast throw
            // InvalidCastException.
            if ((bool)obj)
            {
                MessageBoxX.Info(MainViewModel.GetTextValue("SendSuccess"), this);
            }
            else
            {
                MessageBoxX.Info(MainViewModel.GetTextValue("SendFail"), this);
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        /// <param name="obj"></param>
        private void OKMsg(Object obj)
        {
            // Setting DialogResult closes the window and makes the ShowDialog call in
            // MicroAdvancedView return true. WPF throws InvalidOperationException if the window
            // was not shown with ShowDialog.
            DialogResult = true;
        }
    }
}

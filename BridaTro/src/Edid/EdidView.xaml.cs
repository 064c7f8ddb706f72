/*
 * EDID window: the resolution to announce, sent to the main devices by the view model; the result
 * comes back on "SendEdid" and is shown in a message box.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;
using ObnoVan;

namespace BridaTro.Edid
{
    /// <summary>
    /// EdidView.xaml 的交互逻辑
    /// </summary>
    public partial class EdidView : WindowBase
    {
        public EdidView()
        {
            InitializeComponent();
            Messenger.Default.Register<Object>(this, "SendEdid", SendResultMsg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "SendEdid");
            };
        }

        private void SendResultMsg(Object obj)
        {
            if ((bool)obj)
                MessageBoxX.Info(MainViewModel.GetTextValue("SendSuccess"), this);
            else
                MessageBoxX.Error(MainViewModel.GetTextValue("SendFail"), this);
        }
    }
}

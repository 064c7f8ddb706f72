/*
 * Window for the port ordering step that closes itself on an MVVM Light message with the token
 * "Close". It registers in the constructor and unregisters on Unloaded, so the message no longer
 * reaches it once it is gone.
 */
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using GalaSoft.MvvmLight.Messaging;
using BelreDor.UControl;
using ObnoVan.Aptitude;
using ObnoVan;

using Microsoft.WindowsAPICodePack.Dialogs;
using Aga.Diagrams;


namespace BridaTro.GigabitAdvanced.GigabitAptitude
{
    /// <summary>
    /// ucInterfaceOrder.xaml 的交互逻辑
    /// </summary>
    public partial class ucInterfaceOrder : WindowBase
    {
        public ucInterfaceOrder()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "Close", CloseWindow);
            
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "Close");
            };
        }

        void CloseWindow(object obj)
        {
            this.Close();
        }
    }
}

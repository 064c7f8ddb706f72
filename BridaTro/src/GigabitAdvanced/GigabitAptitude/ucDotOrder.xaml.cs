/*
 * Window for the dot ordering step that closes itself when an MVVM Light message with the token
 * "Close" arrives. The registration is made in the constructor and dropped on Unloaded, so a
 * closed window stops receiving the message.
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
    /// ucDotOrder.xaml 的交互逻辑
    /// </summary>
    public partial class ucDotOrder : WindowBase
    {
        public ucDotOrder()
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

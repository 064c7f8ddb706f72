/*
 * Dialog window whose constructor subscribes to two tokens on the default messenger: one opens a
 * modal port-order dialog bound to the message payload, the other shows that payload as an error.
 * Both subscriptions are removed when the window unloads, and OK and Cancel report the user's
 * choice through DialogResult.
 */
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System.Linq.Expressions;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using BridaTro.Controls;
using System.Windows.Media.Media3D;

namespace BridaTro.LedConnect
{
    public partial class DistributorPortModeView : WindowBase
    {
        public DistributorPortModeView(bool isEnable)
        {
            InitializeComponent();

            Messenger.Default.Register<object>(this, "DisPortOrderDlg", PopDisOrderDlg);

            Messenger.Default.Register<object>(this, "AddDisPortMode", PopMessageBox);

            // Unregistering on Unloaded stops the default messenger from calling these handlers
            // after the window leaves the tree.
            this.Unloaded += delegate
            {
                Messenger.Default.Unregister<object>(this, "DisPortOrderDlg");
            };

            this.Unloaded += delegate
            {
                Messenger.Default.Unregister<object>(this, "AddDisPortMode");
            };

            // The flag only controls whether the distributor-port combo box can be used.
            cboxDisPort.IsEnabled = isEnable;
        }

        private void PopDisOrderDlg(object obj)
        {
                // Setting Owner keeps the child dialog tied to this window, and the payload
                // becomes its binding source.
                DistributorPortOrder window = new DistributorPortOrder() { DataContext = obj , Owner = this};

                window.ShowDialog();
        }
        private void PopMessageBox(object obj)
        {
            // The payload must be a string here, or the cast throws.
            MessageBoxX.Error((string)obj, this);
        }
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns this
            // value.
            DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

    }
}

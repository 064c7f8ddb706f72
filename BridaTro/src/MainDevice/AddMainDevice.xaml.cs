/*
 * Dialog for adding a main controller, showing either the IP entry or the serial-number entry
 * depending on how it was opened. Results come back as MVVM Light messages tagged "AddSuccess" and
 * "AddFailure". Success shows the text and closes the dialog as accepted. Failure shows the error
 * and leaves the dialog open for another try.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using BridaTro.WorkProgress;
using ObnoVan;

namespace BridaTro.MainDevice
{
    /// <summary>
    /// Interaction logic for AddMainDevice.xaml
    /// </summary>
    public partial class AddMainDevice : WindowBase
    {

        public AddMainDevice(bool isNetwork)
        {
            InitializeComponent();
            // Registrations are keyed by token, and each one is undone on Unloaded, so a closed
            // dialog stops receiving later add results.
            Messenger.Default.Register<object>(this, "AddSuccess", ResultSuccess);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "AddSuccess"); };
            Messenger.Default.Register<object>(this, "AddFailure", ResultFailure);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "AddFailure"); };
            // Only one entry mode is visible at a time, and the red label above each input shows
            // the first validation error of its control.
            if (isNetwork)
            {
                lblIP.Visibility = Visibility.Visible;
                ipAddress.Visibility = Visibility.Visible;
                lblSerial.Visibility = Visibility.Collapsed;
                cbxSerialList.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblIP.Visibility = Visibility.Collapsed;
                ipAddress.Visibility = Visibility.Collapsed;
                lblSerial.Visibility = Visibility.Visible;
                cbxSerialList.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The XAML wires the OK button to this handler (the search button runs the view model's
        /// search); it closes a dialog shown with ShowDialog as accepted.
        /// </summary>
        private void FButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void ResultSuccess(object obj)
        {
            // The message payload must be a string, or the cast throws.
            MessageBoxX.Info((string)obj, this);
            this.DialogResult = true;
        }

        private void ResultFailure(object obj)
        {
            MessageBoxX.Error((string)obj, this);
        }
    }
}

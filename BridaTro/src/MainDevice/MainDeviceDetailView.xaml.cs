/*
 * Read-only window showing a controller's serial number, IP, child screens and display type, which
 * its single button closes as accepted.
 */
using System.Windows;
using BelreDor.BLL;
using BridaTro.Controls;
using SoldeTia;
using ObnoVan.Utilities;

namespace BridaTro.MainDevice
{
    /// <summary>
    /// Interaction logic for MainDeviceDetailView.xaml
    /// </summary>
    public partial class MainDeviceDetailView : WindowBase
    {
        public MainDeviceDetailView()
        {
            InitializeComponent();
            this.Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizing is applied again once the window has loaded, so it fits whichever rows stay
            // visible.
            this.SizeToContent = SizeToContent.WidthAndHeight;
            // The Adup software build hides the display-type label and selector, and every other
            // build shows both.
            if (CConstant.m_softVersion == SoftVersion.SoftVersion_Adup)
            {
                tbDisType.Visibility = Visibility.Collapsed;
                cboxDisType.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbDisType.Visibility = Visibility.Visible;
                cboxDisType.Visibility = Visibility.Visible;
            }
        }

        private void FButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}

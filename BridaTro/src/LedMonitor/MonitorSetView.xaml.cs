/*
 * Settings dialog for monitoring: Browse lets the user pick one folder and writes its path into
 * the view model's ReportPath, and an OkButton message closes the dialog with a true result. The
 * OkButton registration is removed when the window unloads.
 */
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using ObnoVan.LedMonitor;

namespace BridaTro.LedMonitor
{
    /// <summary>
    /// MonitorSetView.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorSetView : WindowBase
    {
        public MonitorSetView()
        {
            InitializeComponent();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "OkButton", OnClickOK);
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "OkButton");
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // A folder picker with single selection; ShowDialog(this) makes it modal to this
            // window, and cancelling leaves ReportPath unchanged.
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            dlg.Multiselect = false;
            dlg.IsFolderPicker = true;
            if (dlg.ShowDialog(this) == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                MonitorSetViewModel model = (MonitorSetViewModel)this.DataContext;
                model.MonitorSetModel.ReportPath = dlg.FileName;
            }
        }

        private void OnClickOK(object obj)
        {
            // Setting DialogResult closes a window that was shown with ShowDialog and makes that
            // call return true.
            this.DialogResult = true;
        }

    }
}

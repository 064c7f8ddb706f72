/*
 * System debug window: the main, scan, distributor and interaction debug tabs. It opens the register
 * set dialog ("RegSetDlg") and shows each tab's read/write result ("SystemDebugResult").
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using BridaTro.Controls;

namespace BridaTro.SystemDebug
{
    /// <summary>
    /// SystemDebugView.xaml 的交互逻辑
    /// </summary>
    public partial class SystemDebugView : WindowBase
    {
        public SystemDebugView()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "RegSetDlg", PopRegSetDlg);
            Unloaded += (sender, e) => Messenger.Default.Unregister<object>(this, "RegSetDlg");
            Messenger.Default.Register<object>(this, "SystemDebugResult", ShowResult);
            Unloaded += (sender, e) => Messenger.Default.Unregister<object>(this, "SystemDebugResult");
        }

        private void PopRegSetDlg(object obj)
        {
            RegSetView dlg = new RegSetView() { DataContext = obj, Owner = this };
            dlg.ShowDialog();
        }

        private void ShowResult(object obj)
        {
            if ((bool)obj)
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendSuccess"), this);
            else
                MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SendFail"), this);
        }
    }
}

/*
 * Hosts the upgrade window. The user picks a single .Sbin file, and its path is handed to the
 * OnlineUpgradeViewModel. Progress_Upgrade messages carrying a WorkState show or hide the
 * OnlineProgress control. Upgrade messages carrying a bool show a localized result box and hide
 * the progress. CloseWindow messages set DialogResult. All three tokens are unregistered when the
 * window unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using BridaTro.Controls;
using BridaTro.WorkProgress;
using SoldeTia;
using ObnoVan;
using ObnoVan.OnlineUpgrade;
using GalaSoft.MvvmLight.Messaging;

namespace BridaTro.OnlineUpgrade
{
    /// <summary>
    /// OnlineUpgradeView.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineUpgradeView : WindowBase
    {
        public OnlineUpgradeView()
        {
            InitializeComponent();
            //注册消息事件
            Messenger.Default.Register<Object>(this, "Upgrade",MessageBox_Upgrade);
            this.Unloaded += delegate(object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "Upgrade"); };
            Messenger.Default.Register<Object>(this, "CloseWindow", this.ActionCloseWindow);
            this.Unloaded += delegate(object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "CloseWindow"); };
            Messenger.Default.Register<Object>(this, "Progress_Upgrade", Progress_Upgrade);
            this.Unloaded += delegate(object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "Progress_Upgrade"); };
        }

        /// <summary>
        /// Progress starts hidden and only appears when a StartWork message arrives.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            OnlineProgress.Visibility = Visibility.Hidden;
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog importDialog = new CommonOpenFileDialog();
            importDialog.Multiselect = false;
            importDialog.IsFolderPicker = false;
            importDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("UpgradeFile"), "*.Sbin"));             
            // ShowDialog, owned by this window, blocks until the dialog closes. Only an Ok result
            // passes the chosen path on, so cancelling leaves the view model untouched.
            if (importDialog.ShowDialog(this) == CommonFileDialogResult.Ok)
            {
                (this.DataContext as OnlineUpgradeViewModel).ImportUpgradeFile(importDialog.FileName);
            }
        }

        private void MessageBox_Upgrade(object obj)
        {
            if ((bool)obj)
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("UpgradeSuccess"), this);
            else
                MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("UpgradeFail"), this);
            // Progress is hidden after either outcome, so it does not stay visible even if no
            // EndWork message follows.
            OnlineProgress.Visibility = Visibility.Hidden;
        }

        private void Progress_Upgrade(object obj)
        {
            // The payload must be a WorkState. Any state other than StartWork or EndWork leaves
            // the visibility unchanged.
            var status = (WorkState)obj;
            if (status == WorkState.StartWork)//启动进度
            {
                OnlineProgress.Visibility = Visibility.Visible;
            }
            else if (status == WorkState.EndWork)//结束进度
            {
                OnlineProgress.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="obj"></param>
        private void ActionCloseWindow(Object obj)
        {
            // Setting DialogResult closes the window, but WPF allows this only when the window was
            // opened with ShowDialog and throws InvalidOperationException otherwise.
            this.DialogResult = (bool)obj;
        }
    }
}

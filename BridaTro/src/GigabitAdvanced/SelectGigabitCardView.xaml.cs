/*
 * Modal dialog for choosing a gigabit card that closes only after validation passes. It waits for
 * a "DataValidation" message. A true payload sets DialogResult, which closes the window and makes
 * ShowDialog return true for the caller. A false payload keeps the window open and shows a
 * localized input error.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan;
using BridaTro.Controls;

namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// SelectGigabitCardView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGigabitCardView : WindowBase
    {
        public SelectGigabitCardView()
        {
            this.InitializeComponent();
            Messenger.Default.Register<object>(this, "DataValidation", ExecuteDataValidation);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "DataValidation"); };
            this.Loaded += Window_Loaded;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }

        private void ExecuteDataValidation(object obj)
        {
            if ((bool)obj == true)
            {
                this.DialogResult = true;
                return;
            }
            MessageBoxX.Error(MainViewModel.GetTextValue("InputError"), this);
        }
    }
}

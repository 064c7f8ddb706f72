/*
 * Dialog window that closes with a true result on OK and false on Cancel. While it is loaded, any
 * object sent on the "AddProduct" message channel is cast to string and shown as an error box. The
 * registration is dropped on Unloaded, so the messenger stops calling into this window.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace BridaTro.LedConnect
{
    /// <summary>
    /// ProductView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductView : Controls.WindowBase
    {
        public ProductView()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "AddProduct", PopMessageBox);

            Unloaded += (sender, e) =>
                {
                    Messenger.Default.Unregister<object>(this, "AddProduct");
                };
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void PopMessageBox(object obj)
        {
            MessageBoxX.Error((string)obj,this);
        }
    }
}

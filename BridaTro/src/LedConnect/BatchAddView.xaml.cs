/*
 * Batch add: how many cabinets across and down one click on the canvas adds.
 */
using System.Windows;
using BridaTro.Controls;

namespace BridaTro.LedConnect
{
    /// <summary>
    /// BatchAddView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAddView : WindowBase
    {
        public BatchAddView()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}

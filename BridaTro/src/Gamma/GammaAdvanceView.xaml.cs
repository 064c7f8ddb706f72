/*
 * Dialog window whose OK button closes it with a true result.
 */
using System.Windows;
using System.Windows.Controls;

using BridaTro.Controls;

namespace BridaTro.Gamma
{
    /// <summary>
    /// GammaAdvanceView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GammaAdvanceView : BridaTro.Controls.WindowBase
    {
        public GammaAdvanceView()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window opened with ShowDialog, and ShowDialog
            // then returns true.
            this.DialogResult = true;
        }
    }
}

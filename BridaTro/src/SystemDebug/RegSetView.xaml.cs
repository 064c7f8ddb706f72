/*
 * A register settings window whose code-behind only loads its markup and, once loaded, sizes
 * itself to its content.
 */
using System.Windows;

namespace BridaTro.SystemDebug
{
    /// <summary>
    /// RegSetView.xaml 的交互逻辑
    /// </summary>
    public partial class RegSetView : BridaTro.Controls.WindowBase
    {
        /// <summary>
        /// RegSetView
        /// </summary>
        public RegSetView()
        {
            this.InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // This is applied after loading, so the window fits its content in both directions.
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}

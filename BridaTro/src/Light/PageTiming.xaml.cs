/*
 * Timing page whose DataContext is the object passed in by its creator; choosing the first entry
 * in the colour combo box shows ColorGrid, and any other entry hides it while keeping its layout
 * space.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaTro.Light
{
    /// <summary>
    /// PageTiming.xaml 的交互逻辑
    /// </summary>
    public partial class PageTiming : Page
    {
        public PageTiming(object obj)
        {
            InitializeComponent();
            DataContext = obj;
        }

        private void cboxColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).SelectedIndex == 0)
            {
                ColorGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
                ColorGrid.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}

/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BridaTro.Interaction
{
    /// <summary>
    /// Waiting.xaml 的交互逻辑
    /// </summary>
    public partial class Waiting : UserControl
    {
        public Waiting()
        {
            // Builds the XAML-defined visual tree; it must run before any child element is used.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout on construction.
 */
using System.Windows.Controls;

namespace BridaTro.MultiFunction
{
    /// <summary>
    /// ucAutoPower.xaml 的互動邏輯
    /// </summary>
    public partial class ucAutoPower : UserControl
    {
        public ucAutoPower()
        {
            InitializeComponent();
        }
    }
}

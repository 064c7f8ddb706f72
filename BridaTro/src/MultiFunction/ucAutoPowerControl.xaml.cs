/*
 * Code-behind for a WPF user control whose constructor only builds the components declared in
 * XAML.
 */
using System.Windows.Controls;

namespace BridaTro.MultiFunction
{
    /// <summary>
    /// ucAutoPowerControl.xaml 的互動邏輯
    /// </summary>
    public partial class ucAutoPowerControl : UserControl
    {
        public ucAutoPowerControl()
        {
            InitializeComponent();
        }
    }
}

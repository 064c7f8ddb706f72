/*
 * WPF user control code-behind; construction just builds the XAML-declared components, with no
 * other logic.
 */
using System.Windows.Controls;

namespace BridaTro.MultiFunction
{
    /// <summary>
    /// ucMultiControl.xaml 的互動邏輯
    /// </summary>
    public partial class ucMultiControl : UserControl
    {
        public ucMultiControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * EDID window: the resolution to announce, sent to the main devices by the view model.
 */
using BridaTro.Controls;

namespace BridaTro.Edid
{
    /// <summary>
    /// EdidView.xaml 的交互逻辑
    /// </summary>
    public partial class EdidView : WindowBase
    {
        public EdidView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control that adds no behavior of its own; its constructor only loads the
 * XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SoldeTia.MicroAdvanced;
using ObnoVan;
using ObnoVan.MicroAdvanced.Table;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// ucPinTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ucPinTableView:UserControl
    {
        public ucPinTableView()
        {
            InitializeComponent();
        }
    } 
}

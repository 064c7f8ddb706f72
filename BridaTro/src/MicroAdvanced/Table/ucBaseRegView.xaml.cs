/*
 * Code-behind for a user control that adds no behavior of its own; its layout and bindings are
 * declared entirely in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using SoldeTia.MicroAdvanced;
using ObnoVan;
using ObnoVan.MicroAdvanced.Table;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// Interaction logic for ucBaseRegView.xaml
    /// </summary>
    public partial class ucBaseRegView : UserControl
    {
        public ucBaseRegView()
        {
            this.InitializeComponent();
        }
    }
}

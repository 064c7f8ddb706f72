/*
 * IP address entry: a text box (Text holds "a.b.c.d") that takes digits and dots only.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace BridaTro.Controls
{
    public class IpAddressControl : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(c => char.IsDigit(c) || c == '.');
            base.OnPreviewTextInput(e);
        }
    }
}

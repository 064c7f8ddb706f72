/*
 * Signature for handlers of value-change events carrying ValueChangedEventArgs.
 */
namespace BridaTro.Controls
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
}

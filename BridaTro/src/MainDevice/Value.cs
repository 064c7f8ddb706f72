/*
 * Signature for handlers of checked-state changes carrying CheckedChangedEventArgs.
 */
namespace BridaTro.MainDevice
{
    public delegate void CheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);
}

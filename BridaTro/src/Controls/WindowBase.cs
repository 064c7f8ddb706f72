/*
 * Base window of the application's dialogs: opens centred over its owner.
 */
using System.Windows;

namespace BridaTro.Controls
{
    public class WindowBase : Window
    {
        public WindowBase()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}

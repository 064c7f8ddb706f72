/*
 * Base window of the main window: opens centred on the screen; a left-button drag on the window's own
 * background moves it.
 */
using System.Windows;
using System.Windows.Input;

namespace BridaTro.Controls
{
    public class YWindow : Window
    {
        public YWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled && e.ButtonState == MouseButtonState.Pressed && e.ClickCount == 1 && e.OriginalSource is System.Windows.Controls.Panel)
            {
                this.DragMove();
            }
        }
    }
}

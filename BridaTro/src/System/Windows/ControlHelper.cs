/*
 * Finds the window a dialog without an explicit owner should sit on: the active window of the
 * application, else its main window.
 */
using System.Linq;

namespace System.Windows
{
    public static class ControlHelper
    {
        public static Window GetTopWindow()
        {
            Application app = Application.Current;
            if (app == null)
                return null;
            Window win = app.Windows.OfType<Window>().FirstOrDefault(p => p.IsActive);
            return win ?? app.MainWindow;
        }
    }
}

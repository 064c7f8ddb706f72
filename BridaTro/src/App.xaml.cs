/*
 * The program's start: the main window (which registers for the view model's messages first), then
 * the real MainViewModel as its DataContext; loading the window runs the default configuration and
 * the interaction relay (MainWindow.BridaTro_Loaded).
 */
using System.Windows;

namespace BridaTro
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            BridaTro.MainWindow win = new BridaTro.MainWindow();
            win.DataContext = new ObnoVan.MainViewModel();
            this.MainWindow = win;
            win.Show();
        }
    }
}

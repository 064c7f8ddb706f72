/*
 * About box: the program's name and version.
 */
using System.Reflection;
using BridaTro.Controls;

namespace BridaTro
{
    /// <summary>
    /// AboutDlg.xaml 的交互逻辑
    /// </summary>
    public partial class AboutDlg : WindowBase
    {
        public AboutDlg()
        {
            InitializeComponent();
            tbVersion.Text = "BridaTro " + Assembly.GetExecutingAssembly().GetName().Version;
        }
    }
}

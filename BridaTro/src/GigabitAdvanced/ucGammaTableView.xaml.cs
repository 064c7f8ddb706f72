/*
 * A gamma table panel whose import button lets the user pick one *.ycfg or *.txt file and passes
 * its path to the GammaTableViewModel in DataContext. A false result shows an error box, and any
 * exception is caught and its message shown; m_wOnwer owns the dialog and both boxes.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using BridaTro.Controls;
using ObnoVan;

namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// ucGammaTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ucGammaTableView : UserControl
    {
        public Window m_wOnwer;
        public ucGammaTableView()
        {
            InitializeComponent();
        }

        private void btnImportGamma_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dlg = new CommonOpenFileDialog();
                dlg.Multiselect = false;
                dlg.IsFolderPicker = false;
                dlg.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.ycfg;*.txt"));
                if (dlg.ShowDialog(m_wOnwer) == CommonFileDialogResult.Ok)
                {
                   // If DataContext is not a GammaTableViewModel, the as-cast gives null, and the
                   // resulting NullReferenceException is shown by the catch below.
                   if (!(this.DataContext as ObnoVan.GigabitAdvanced.GammaTableViewModel).ImportFile(dlg.FileName ))
                       MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), m_wOnwer);
                }
            }
            catch (System.Exception ex)
            {
                MessageBoxX.Error(ex.Message, m_wOnwer);
            }
        }
    }
}

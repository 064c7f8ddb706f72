/*
 * Code-behind for a control that lets the user pick one .ycfg or .txt file and hands its path to
 * the GammaTableViewModel in DataContext, reporting failure in a message box.
 */
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using ObnoVan;
using ObnoVan.MicroAdvanced.Table;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// ucGammaTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ucGammaTableView:UserControl
    {
        /// <summary>
        /// Owner window for the file dialog and the import-failure message box.
        /// </summary>
        public System.Windows.Window m_wOnwer;
        public ucGammaTableView()
        {
            InitializeComponent();
        }
        private void btnImportGamma_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;

                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.ycfg;*.txt"));
                CommonFileDialogResult result = dialog.ShowDialog(m_wOnwer);
                if (result == CommonFileDialogResult.Ok)
                {                 
                    // If DataContext is not a GammaTableViewModel, the as-cast gives null and the
                    // resulting exception is shown by the catch below.
                    if (!(this.DataContext as GammaTableViewModel).ImportFile(dialog.FileName))
                    {
                        System.Windows.MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), m_wOnwer);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the dialog or the import is shown as its raw message, with no
                // owner window.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}

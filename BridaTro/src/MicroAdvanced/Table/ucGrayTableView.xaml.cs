/*
 * Code-behind for a user control that lets the user pick one .coe file and passes its path to the
 * GrayTableViewModel held in DataContext.
 */
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using ObnoVan;
using ObnoVan.MicroAdvanced.Table;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// ucGrayTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ucGrayTableView:UserControl
    {
        /// <summary>
        /// Owner window the file picker is shown over; it is public and assigned from outside this
        /// class.
        /// </summary>
        public System.Windows.Window m_wOnwer;
        public ucGrayTableView()
        {
            InitializeComponent();
        }
        private void btnImportFile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.Multiselect = false;
            dialog.IsFolderPicker = false;

            // Only .coe files are offered, under the caption MainViewModel returns for the
            // ConfigFile key.
            dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.coe"));
            CommonFileDialogResult result = dialog.ShowDialog(m_wOnwer);
            if (result == CommonFileDialogResult.Ok)
            {                  
                (this.DataContext as GrayTableViewModel).ImportFile(dialog.FileName);
            }
        }
    }
}

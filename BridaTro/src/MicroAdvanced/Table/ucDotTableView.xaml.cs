/*
 * Code-behind for a user control that lets the user pick one .txt file and passes its path to the
 * DotTableViewModel held in DataContext; any exception along that path is shown in a message box
 * instead of propagating.
 */
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using ObnoVan;
using ObnoVan.MicroAdvanced.Table;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// ucDotTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ucDotTableView:UserControl
    {
        /// <summary>
        /// Owner window the file picker is shown over; it is public and assigned from outside this
        /// class.
        /// </summary>
        public System.Windows.Window m_wOnwer;
        public ucDotTableView()
        {
            InitializeComponent();
        }
        private void btnImportFile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;

                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.txt"));
                CommonFileDialogResult result = dialog.ShowDialog(m_wOnwer);
                // Only a confirmed choice leads to ImportFile; cancelling the picker does nothing.
                if (result == CommonFileDialogResult.Ok)
                {                 
                    (this.DataContext as DotTableViewModel).ImportFile(dialog.FileName);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}

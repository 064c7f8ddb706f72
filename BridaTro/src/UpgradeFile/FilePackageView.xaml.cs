/*
 * A window with three buttons. Import lets the user pick one .bin upgrade file and passes its path
 * to the FilePackageViewModel held in DataContext. Export asks for a save path, forces an .sbin
 * extension and has that same view model save the package there. Exit closes the window. Both file
 * handlers expect DataContext to be a FilePackageViewModel and catch every exception, writing a
 * fixed line to the console; a cancelled step or failed import leaves the window open with no
 * message shown, while an error that reaches Export is also shown in a message box.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Windows;

namespace BridaTro.UpgradeFile
{
    /// <summary>
    /// FilePackageView.xaml 的交互逻辑
    /// </summary>
    public partial class FilePackageView : BridaTro.Controls.WindowBase
    {
        /// <summary>
        /// FilePackageView
        /// </summary>
        public FilePackageView()
        {
            this.InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog OpenFileDialog = new CommonOpenFileDialog();
                OpenFileDialog.Multiselect = false;
                OpenFileDialog.IsFolderPicker = false;
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("UpgradeFile"), "*.bin"));
                if (OpenFileDialog.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    (this.DataContext as ObnoVan.UpgradeFile.FilePackageViewModel).ImportUpgradeFile(OpenFileDialog.FileName);
                }
            }
            catch
            {
                Console.WriteLine("btnImport_Click-->Exception!");
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonSaveFileDialog OpenFileDialog = new CommonSaveFileDialog();
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("UpgradeFile"), "*.sbin"));
                var vm = this.DataContext as ObnoVan.UpgradeFile.FilePackageViewModel;
                // The suggested name is the current package's base name plus .sbin, read from the
                // view model before the dialog opens.
                OpenFileDialog.DefaultFileName = vm.FilePackageModel.FileNameWithoutExtension + ".sbin";
                if (OpenFileDialog.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    string extension = Path.GetExtension(OpenFileDialog.FileName).ToLower();
                    string filename = OpenFileDialog.FileName;
                    // The check uses the lowercased extension, so "pkg.SBIN" is kept as is, "pkg"
                    // becomes "pkg.sbin" and "pkg.bin" becomes "pkg.bin.sbin".
                    if (extension != ".sbin")
                    {
                        filename = filename + ".sbin";
                    }
                    vm.SaveFile(filename);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("btnExport_Click-->Exception!");
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * A user control for distributor debugging. Import picks one .dat configuration file and hands its
 * path to the DistributorDebugViewModel in DataContext as the file to write. Read asks for a save
 * path, forces a .dat extension and has the view model read distributor data into that file. Both
 * handlers catch every exception and write a fixed line to the console; Read also shows the error.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BridaTro.SystemDebug
{
    public partial class ucDistributorDebug : UserControl
    {
        public ucDistributorDebug()
        {
            this.InitializeComponent();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog OpenFileDialog = new CommonOpenFileDialog();
                OpenFileDialog.Multiselect = false;
                OpenFileDialog.IsFolderPicker = false;
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.dat"));
                // The dialog needs a Window as its owner, so the nearest ancestor window is looked
                // up from this control.
                var window = Aga.Diagrams.VisualHelper.FindParent<Window>(this);
                if (OpenFileDialog.ShowDialog(window) == CommonFileDialogResult.Ok)
                {
                    (this.DataContext as ObnoVan.SystemDebug.DistributorDebugViewModel).SetWriteFile(OpenFileDialog.FileName);
                }
            }
            catch
            {
                Console.WriteLine("btnImport_Click-->Exception!");
            }
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonSaveFileDialog OpenFileDialog = new CommonSaveFileDialog();
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.dat"));
                // The same owner lookup as in Import is done here, so the save dialog opens over
                // the hosting window.
                var window = Aga.Diagrams.VisualHelper.FindParent<Window>(this);
                if (OpenFileDialog.ShowDialog(window) == CommonFileDialogResult.Ok)
                {
                    string extension = Path.GetExtension(OpenFileDialog.FileName).ToLower();
                    string filename = OpenFileDialog.FileName;
                    // The check uses the lowercased extension, so "cfg.DAT" is kept while "cfg"
                    // becomes "cfg.dat".
                    if (extension != ".dat")
                    {
                        filename = filename + ".dat";
                    }
                    (this.DataContext as ObnoVan.SystemDebug.DistributorDebugViewModel).ReadDistributorData(filename);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("btnRead_Click-->Exception!");
                MessageBox.Show(ex.Message);
            }
        }
    }
}

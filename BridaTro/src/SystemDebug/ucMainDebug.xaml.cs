/*
 * Debug panel code-behind whose two buttons pick a .dat configuration file and pass its path to
 * the MainDebugViewModel held in DataContext. Both dialogs come from the Windows API Code Pack and
 * are owned by the enclosing window. The read button uses a save dialog, forces a .dat extension
 * and calls ReadMainData. The import button uses a single-file open dialog and calls SetWriteFile.
 * Each handler acts only when its dialog returns Ok.
 */
using Aga.Diagrams;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ObnoVan;
using ObnoVan.SystemDebug;

namespace BridaTro.SystemDebug
{
    /// <summary>
    /// ucMainDebug.xaml 的互動邏輯
    /// </summary>
    public partial class ucMainDebug : UserControl
    {
        public ucMainDebug()
        {
            InitializeComponent();
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonSaveFileDialog dialog = new CommonSaveFileDialog();
                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.dat"));

                Window parent = VisualHelper.FindParent<Window>(this);
                if (dialog.ShowDialog(parent) == CommonFileDialogResult.Ok)
                {
                    // The extension check ignores case: "cfg" becomes "cfg.dat", "cfg.DAT" stays
                    // as typed, and "cfg.txt" becomes "cfg.txt.dat".
                    string si = Path.GetExtension(dialog.FileName).ToLower();
                    string t = dialog.FileName;
                    if (si != ".dat")
                    {
                        t = t + ".dat";
                    }
                    (this.DataContext as MainDebugViewModel).ReadMainData(t);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a DataContext that is not a MainDebugViewModel, is logged
                // and shown to the user.
                Console.WriteLine("btnRead_Click-->Exception!");
                MessageBox.Show(ex.Message);
            }
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;
                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.dat"));

                Window parent = VisualHelper.FindParent<Window>(this);
                if (dialog.ShowDialog(parent) == CommonFileDialogResult.Ok)
                {
                    (this.DataContext as MainDebugViewModel).SetWriteFile(dialog.FileName);
                }
            }
            catch
            {
                // Import failures are only written to the console; the user sees no message.
                Console.WriteLine("btnImport_Click-->Exception!");
            }
        }
    }
}

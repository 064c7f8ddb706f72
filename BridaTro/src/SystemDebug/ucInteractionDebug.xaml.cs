/*
 * An interaction debug control. Read asks for a save path, forces a .dat extension and has the
 * InteractionDebugViewModel in DataContext save its last frame into that file. Import picks one .dat
 * configuration file and passes its path to the same view model, which shows it as hex. For each
 * dialog the parent Window is looked up so that the dialog opens owned by the hosting window. Each
 * handler catches every exception and logs only a fixed console line; a frame that can't be saved
 * is also shown as a save failure.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BridaTro.SystemDebug
{
    /// <summary>
    /// 交互调试
    /// </summary>
    public partial class ucInteractionDebug : UserControl
    {
        public ucInteractionDebug()
        {
            this.InitializeComponent();
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonSaveFileDialog OpenFileDialog = new CommonSaveFileDialog();
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.dat"));
                var window = Aga.Diagrams.VisualHelper.FindParent<Window>(this);
                if (OpenFileDialog.ShowDialog(window) == CommonFileDialogResult.Ok)
                {
                    string extension = Path.GetExtension(OpenFileDialog.FileName).ToLower();
                    string filename = OpenFileDialog.FileName;
                    // Only a missing or different extension triggers the append: "cfg.txt" becomes
                    // "cfg.txt.dat", while "cfg.Dat" stays unchanged.
                    if (extension != ".dat")
                    {
                        filename = filename + ".dat";
                    }
                    if (!(this.DataContext as ObnoVan.SystemDebug.InteractionDebugViewModel).ReadMainData(filename))
                    {
                        MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SaveFail"), window);
                    }
                }
            }
            catch
            {
                Console.WriteLine("btnRead_Click-->Exception!");
            }
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog OpenFileDialog = new CommonOpenFileDialog();
                OpenFileDialog.Multiselect = false;
                OpenFileDialog.IsFolderPicker = false;
                OpenFileDialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.dat"));


                // The owner is found on each click from the control's current place in the visual
                // tree.
                var window = Aga.Diagrams.VisualHelper.FindParent<Window>(this);
                if (OpenFileDialog.ShowDialog(window) == CommonFileDialogResult.Ok)
                {
                    (this.DataContext as ObnoVan.SystemDebug.InteractionDebugViewModel).SetWriteFile(OpenFileDialog.FileName);
                }
            }
            catch
            {
                Console.WriteLine("btnImport_Click-->Exception!");
            }
        }
    }
}

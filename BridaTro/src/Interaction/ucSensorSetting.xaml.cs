/*
 * Code-behind for a WPF user control with two buttons. Each button lets the user pick one file and
 * passes its path to the SensorSettingViewModel in DataContext: a sensor config file (.h, .hex or
 * .txt) or an upgrade image (.bin). Each handler shows an info or error box based on the view
 * model's boolean result. Any exception in that flow is caught and reported as a load or import
 * failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoldeTia;
using ObnoVan;
using ObnoVan.Interaction;
using GalaSoft.MvvmLight.Messaging;
using Aga.Diagrams;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace BridaTro.Interaction
{
    public partial class ucSensorSetting : UserControl
    {
        public ucSensorSetting()
        {
            InitializeComponent();
        }
        private void btnLoadSensorFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                // With multiselect off, dialog.FileName holds the single chosen path read below.
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;
                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.h;*.hex;*.txt"));
                // The enclosing Window is found by walking up the visual tree and is passed as
                // owner to both the dialog and the message boxes.
                Window owner = VisualHelper.FindParent<Window>(this);
                if (dialog.ShowDialog(owner) == CommonFileDialogResult.Ok)
                {
                    // The cast with as yields null if DataContext is another type, and the
                    // resulting exception is handled by the catch below.
                    if ((this.DataContext as SensorSettingViewModel).LoadConfigFile(dialog.FileName))
                    {
                        MessageBoxX.Info(MainViewModel.GetTextValue("ConfigLoadSuccess"), owner);
                    }
                    else
                    {
                        MessageBoxX.Error(MainViewModel.GetTextValue("ConfigLoadFail"), owner);
                    }
                }
            }
            catch
            {
                System.Console.WriteLine("btnLoadSensorFile_Click-->Exception!");
                // The owner is null here because owner is declared inside the try block and is out
                // of scope in the catch.
                MessageBoxX.Error(MainViewModel.GetTextValue("ConfigLoadFail"), null);
            }
        }
        private void btnLoadUpgrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;
                dialog.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.bin"));
                Window owner = VisualHelper.FindParent<Window>(this);
                if (dialog.ShowDialog(owner) == CommonFileDialogResult.Ok)
                {
                    // This follows the config handler's steps but calls LoadUpgradeFile and shows
                    // the import messages instead.
                    if ((this.DataContext as SensorSettingViewModel).LoadUpgradeFile(dialog.FileName))
                    {
                        MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"), owner);
                    }
                    else
                    {
                        MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), owner);
                    }
                }
            }
            catch
            {
                System.Console.WriteLine("btnLoadUpgrade_Click-->Exception!");
                MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), null);
            }
        }
    }
}

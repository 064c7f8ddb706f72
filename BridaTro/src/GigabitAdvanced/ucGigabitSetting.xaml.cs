/*
 * Code-behind for the card settings panel, which hands the real work to the
 * GigabitSettingViewModel held in DataContext. Button handlers open the Code Pack file dialogs for
 * .ycfg files, pass the chosen path to the view model's ImportFile or SaveFile, and report the
 * bool result in localized message boxes owned by the parent window. The numeric spin handlers ask
 * the view model to refresh the display effect, and a menu handler keeps exactly one IC type
 * checked.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using ObnoVan;
using ObnoVan.GigabitAdvanced;
using BridaTro.Controls;

using Aga.Diagrams;

using GalaSoft.MvvmLight.Messaging;
using BelreDor.UControl;
using Microsoft.WindowsAPICodePack.Dialogs;


namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// ucGigabitSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ucGigabitSetting : UserControl
    {

        public ucGigabitSetting()
        {

            InitializeComponent();


            this.Loaded += new RoutedEventHandler(ucGigabitSetting_Loaded);
        }

        void ucGigabitSetting_Loaded(object sender1, RoutedEventArgs e1)
        {    
        }


        private void PopLoad9868FileTip(object obj)
        {
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        /// <summary>
        /// Only a single .ycfg file can be picked. On Cancel nothing happens, and the view model's
        /// bool return alone decides between the success and failure message.
        /// </summary>
        private void btnImportFile_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog d = new CommonOpenFileDialog();
            d.Multiselect = false;
            d.IsFolderPicker = false;
            Window win = VisualHelper.FindParent<Window>(this);
            d.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.ycfg"));

           
           if (d.ShowDialog(win) == CommonFileDialogResult.Ok)
           {
               // The as-cast means DataContext must be a GigabitSettingViewModel here, or this
               // line throws NullReferenceException.
               if ((this.DataContext as GigabitSettingViewModel).ImportFile(d.FileName))
               {
                   MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"),win);
               }
               else
               {
                   MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"),win);
               }
           }
        }

       private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            CommonSaveFileDialog d = new CommonSaveFileDialog();
            d.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.ycfg"));
            d.DefaultFileName = "Default.ycfg";
            Window win = VisualHelper.FindParent<Window>(this);

            if (d.ShowDialog(win) == CommonFileDialogResult.Ok)
            {
                GigabitSettingViewModel vm = (GigabitSettingViewModel)DataContext;
                // The extension is forced whatever the user typed, so "panel.txt" becomes
                // "panel.ycfg" and "panel" also becomes "panel.ycfg".
                string path = System.IO.Path.ChangeExtension(d.FileName, ".ycfg");

                if (vm.SaveFile(path))
                {
                    MessageBoxX.Info(MainViewModel.GetTextValue("SaveSuccess"), win);
                }
                else
                {
                    MessageBoxX.Error(MainViewModel.GetTextValue("SaveFail"), win);
                }

            }
        }

        private void TestMessageBox(object OBJ)
        {

            MessageBox.Show(OBJ.ToString());
        }

        
        private void NumericUpDown_ValueChanged(object sender, Controls.ValueChangedEventArgs e)
        {
            GigabitSettingViewModel vm=DataContext as GigabitSettingViewModel;
            vm.RefreshDisplayEffect();
        }
        /// <summary>
        /// Each change of the line time first puts ChangeLineMonment back to 3, then refreshes the
        /// display and calls MaxChangeMonment, in that order.
        /// </summary>
        private void ChangeLineTime_ValueChanged(object sender, Controls.ValueChangedEventArgs e)
        {
            this.ChangeLineMonment.Value = 3;
            GigabitSettingViewModel vm = DataContext as GigabitSettingViewModel;
            vm.RefreshDisplayEffect();
            vm.MaxChangeMonment();
           
        }

        /// <summary>
        /// Makes the clicked entry the only checked one by unchecking every second-level item under
        /// ICType, checking the clicked item and copying its header onto ICType. Every item at both
        /// levels must be a MenuItem, because each foreach casts its items.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            ICType.Header = mi.Header;
            foreach (MenuItem one1 in ICType.Items)
            {
                foreach (MenuItem one2 in one1.Items)
                {
                    one2.IsChecked = false;
                }
            }
            mi.IsChecked = true;
        }

        }
}

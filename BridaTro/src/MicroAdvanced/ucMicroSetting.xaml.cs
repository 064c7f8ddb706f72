/*
 * Shows or hides the chip-specific setting controls when an "EnableControls" message carries a
 * CMicroAdvancedData. It shows load errors and test messages in message boxes. Its buttons import
 * or save .ycfg configuration files through the MicroSettingViewModel that must be its
 * DataContext. Handlers for "EnableControls", "LoadMy9868Error" and "SendTest" are registered on
 * Loaded and dropped on Unloaded. "EnableControls" is also registered in the constructor, so it is
 * already listening before the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using ObnoVan.MicroAdvanced;
using SoldeTia.MicroAdvanced;

using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using Aga.Diagrams;
using System.Windows.Threading;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// ucMicroSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ucMicroSetting : UserControl
    {
        #region 初始化
        public ucMicroSetting()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "EnableControls", EnableControls);
            this.Loaded += ucMicroSetting_Loaded;
        }

        void ucMicroSetting_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "LoadMy9868Error", PopLoad9868FileTip);
            // Unregistering by token removes every registration of this recipient for that token.
            // For "EnableControls" this includes the one made in the constructor.
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "LoadMy9868Error"); };
            Messenger.Default.Register<object>(this, "EnableControls", EnableControls);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "EnableControls"); };
            Messenger.Default.Register<object>(this, "SendTest", TestMessageBox);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "SendTest"); };
        }

        void PopLoad9868FileTip(object obj)
        {
            // The payload is cast to string. The error box is owned by the window that contains
            // this control.
            MessageBoxX.Error((string)obj, this.FindParent<Window>());
        }

        void EnableControls(object obj)
        {
            // For any other payload type, as yields null, and reading m_nChipType then throws
            // NullReferenceException.
            CMicroAdvancedData myData = obj as CMicroAdvancedData;

            // Chip type 0 shows the low-ash, manual and gray-adapter options and hides break-up.
            // Any other value swaps these. Blank level is disabled only for chip type 0 with
            // m_bMaualTable set. For example, type 0 with a manual table greys out cboxBlankLevel,
            // while type 1 always enables it.
            if (myData.m_nChipType == 0)
            {
                cboxLowAsh.Visibility = System.Windows.Visibility.Visible;
                cboxBreakUpMuti.Visibility = System.Windows.Visibility.Hidden;
                lbLowAsh.Visibility = System.Windows.Visibility.Visible;
                lbBreakUpMuti.Visibility = System.Windows.Visibility.Hidden;
                cboxManaul.Visibility = System.Windows.Visibility.Visible;
                cboxGrayAdapter.Visibility = System.Windows.Visibility.Visible;
                if (myData.m_bMaualTable)
                {
                    cboxBlankLevel.IsEnabled = false;
                }
                else
                {
                    cboxBlankLevel.IsEnabled = true;
                }
            }
            else
            {
                cboxLowAsh.Visibility = System.Windows.Visibility.Hidden;
                cboxBreakUpMuti.Visibility = System.Windows.Visibility.Visible;
                lbLowAsh.Visibility = System.Windows.Visibility.Hidden;
                lbBreakUpMuti.Visibility = System.Windows.Visibility.Visible;
                cboxManaul.Visibility = System.Windows.Visibility.Hidden;
                cboxGrayAdapter.Visibility = System.Windows.Visibility.Hidden;
                cboxBlankLevel.IsEnabled = true;
            }
        }

        #endregion

        #region 按钮事件
        private void btnImportFile_Click(object sender, RoutedEventArgs e)
        {
            // Single-file picker, not a folder picker.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.Multiselect = false;
            dialog.IsFolderPicker = false;

            Window owner = this.FindParent<Window>();
            // The filter label comes from the "ConfigFile" text resource and matches only *.ycfg
            // files.
            dialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.ycfg"));
            if (dialog.ShowDialog(owner) == CommonFileDialogResult.Ok)
            {
                // The cast throws InvalidCastException if DataContext is not a
                // MicroSettingViewModel. ImportFile reports success as a bool, and each outcome
                // shows its own localized message. Cancelling the dialog shows nothing.
                if (((MicroSettingViewModel)DataContext).ImportFile(dialog.FileName))
                {
                    MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("ImportFileSuccess"), owner);
                }
                else
                {
                    MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("ImportFileFail"), owner);
                }
            }
        }

        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            CommonSaveFileDialog dialog = new CommonSaveFileDialog();
            dialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.ycfg"));
            // Suggested name only; the user can type any name or extension.
            dialog.DefaultFileName = "Default.ycfg";
            Window owner = this.FindParent<Window>();
            if (dialog.ShowDialog(owner) == CommonFileDialogResult.Ok)
            {
                MicroSettingViewModel settingVm = (MicroSettingViewModel)DataContext;
                //先对后缀名cfg进行特殊处理的原因是新增其他格式的ycfg的参数文件时加以区分
                string sFileName = System.IO.Path.ChangeExtension(dialog.FileName, ".ycfg");
                // The extension the user typed has already been replaced. For example, "setup.cfg"
                // becomes "setup.ycfg", and "setup" with no extension also becomes "setup.ycfg".
                // SaveFile returns a bool that picks the success or failure message.
                if (settingVm.SaveFile(sFileName))
                {
                    MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SaveSuccess"), owner);
                }
                else
                {
                    MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SaveFail"), owner);
                }
            }
        }
        #endregion
        void TestMessageBox(object OBJ)
        {
            // Shows the payload's ToString in a plain MessageBox with no owner window. A null
            // payload throws NullReferenceException.
            MessageBox.Show(OBJ.ToString());
        }

    }
}

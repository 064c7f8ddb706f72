/*
 * User control for viewing and editing a correction table; it forwards grid selection, cell edits
 * and file imports to a GigabitCorrectionViewModel taken from its DataContext. Message
 * registration waits for Loaded, and each token is unregistered on Unloaded. Grid events turn
 * selected cells into column/row points and edited text into integers before calling the view
 * model. The "ReadGigabit" flow needs the card selection confirmed before it asks for a save path
 * and starts the read. The import buttons pick one file each and report the view model's bool
 * result in a message box.
 */
using ObnoVan.GigabitAdvanced;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObnoVan;
using System.Drawing;
using Microsoft.WindowsAPICodePack.Dialogs;
using Aga.Diagrams;
using BridaTro.MicroAdvanced;

namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// ucGigabitCorrection.xaml 的交互逻辑
    /// </summary>
    public partial class ucGigabitCorrection : UserControl
    {
        #region "Initialize"
        public ucGigabitCorrection()
        {
            InitializeComponent();
            // Row headers show row numbers that are set as each row loads; 30 is the header width
            // in device-independent units.
            dgCorrection.LoadingRow += this.DataGridSoftware_LoadingRow;
            dgCorrection.RowHeaderWidth = 30;
            this.Loaded += ucGigabitCorrection_Loaded;
        }

        void ucGigabitCorrection_Loaded(object sender1, RoutedEventArgs e1)
        {
            // Registering here rather than in the constructor ties the subscriptions to the
            // control being in the visual tree.
            Messenger.Default.Register<object>(this, "ReadGigabit", PopReadGigabitDlg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "ReadGigabit"); };
            Messenger.Default.Register<object>(this, "ModifyAdjustValue", PopModifyAdjustValue);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "ModifyAdjustValue"); };
        }
        #endregion

        #region "方法"
        /// <summary>
        /// 选中表格
        /// </summary>
        private void dgCorrection_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // Each selected cell becomes a point whose X is the column's display index and
                // whose Y is the row's position in Items; a cell in the third displayed column of
                // the first row gives (2, 0).
                List<System.Drawing.Point> vtSelect = new List<System.Drawing.Point>();
                for (int i = 0; i < dgCorrection.SelectedCells.Count; i++)
                {
                    int x = dgCorrection.SelectedCells[i].Column.DisplayIndex;
                    System.Data.DataRowView p = dgCorrection.SelectedCells[i].Item as System.Data.DataRowView;
                    int y = dgCorrection.Items.IndexOf(p);
                    vtSelect.Add(new System.Drawing.Point(x, y));
                }
                GigabitCorrectionViewModel vm = this.DataContext as GigabitCorrectionViewModel;
                vm.SetSelectIndex(vtSelect);
            }
            catch (Exception ex)
            {
                // A DataContext that is not a GigabitCorrectionViewModel leaves vm null and makes
                // the call throw; that exception, like any other, is only logged to the console.
                Console.WriteLine("dgCorrection_SelectedCellsChanged-->Exception:" + ex.Message);
            }
        }

        private void DataGridSoftware_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row reads "  1"; the leading spaces pad the label
            // inside the header.
            e.Row.Header = "  " + (e.Row.GetIndex() + 1).ToString();
        }

        /// <summary>
        /// 读出强检板
        /// </summary>
        private void PopReadGigabitDlg(object obj)
        {
            // The hosting window is found by walking up the visual tree, and it owns both dialogs.
            Window parent = VisualHelper.FindParent<Window>(this);
            SelectGigabitCardView SelectGigabitCardDlg = new SelectGigabitCardView();
            SelectGigabitCardDlg.Owner = parent;
            SelectGigabitCardDlg.DataContext = obj;
            bool resultvalue = SelectGigabitCardDlg.ShowDialog().Value;
            // ShowDialog is true once the selection dialog confirms after a successful validation
            // message; any other way of closing it stops here.
            if (!resultvalue)
            {
                return;
            }

            CommonSaveFileDialog Dlg = new CommonSaveFileDialog();
            // The chosen path is where the card's correction data is saved, and only the .yAdj
            // filter is offered.
            Dlg.Filters.Add(new CommonFileDialogFilter("Correction files", "*.yAdj"));
            CommonFileDialogResult result = Dlg.ShowDialog(parent);
            if (result == CommonFileDialogResult.Ok)
            {
                GigabitCorrectionViewModel vm = this.DataContext as GigabitCorrectionViewModel;
                vm.ReadCorrectFromCard(Dlg.FileName);
            }
        }

        private void btnImportScreen_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog Dlg = new CommonOpenFileDialog();
            Dlg.Multiselect = false;
            //选择文件夹还是文件
            Dlg.IsFolderPicker = false;
            // Screen imports accept .txt and .vu3 files; Cancel leaves the view model untouched.
            Dlg.Filters.Add(new CommonFileDialogFilter("Correction files", "*.txt;*.vu3"));
            Window parent = VisualHelper.FindParent<Window>(this);
            CommonFileDialogResult result = Dlg.ShowDialog(parent);
            if (result == CommonFileDialogResult.Ok)
            {
                GigabitCorrectionViewModel vm = this.DataContext as GigabitCorrectionViewModel;
                // ImportFile reports success as a bool, which chooses between the localized info
                // message and the error message.
                if (vm.ImportFile(Dlg.FileName))
                    MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"), parent);
                else
                    MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), parent);
            }
        }

        private void btnImportBox_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog Dlg = new CommonOpenFileDialog();
            Dlg.Multiselect = false;
            //选择文件夹还是文件
            Dlg.IsFolderPicker = false;
            // Box imports also accept .yAdj files and go through ImportBoxFile instead of
            // ImportFile.
            Dlg.Filters.Add(new CommonFileDialogFilter("Correction files", "*.yAdj;*.txt;*.vu3"));
            Window parent = VisualHelper.FindParent<Window>(this);
            CommonFileDialogResult result = Dlg.ShowDialog(parent);
            if (result == CommonFileDialogResult.Ok)
            {
                GigabitCorrectionViewModel vm = this.DataContext as GigabitCorrectionViewModel;
                if (vm.ImportBoxFile(Dlg.FileName))
                    MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"), parent);
                else
                    MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), parent);
            }
        }

        private void PopModifyAdjustValue(object obj)
        {
            BridaTro.MicroAdvanced.ModifyAdjustAreaView ModifyAdjustAreaDlg = new BridaTro.MicroAdvanced.ModifyAdjustAreaView();
            // The dialog comes from the MicroAdvanced namespace and is owned by the window that
            // hosts this control.
            ModifyAdjustAreaDlg.Owner = VisualHelper.FindParent<Window>(this);
            ModifyAdjustAreaDlg.DataContext = obj;
            ModifyAdjustAreaDlg.ShowDialog();
        }

        /// <summary>
        /// 长度值发生改变时，检查绑定数据源决定是否进行其他操作
        /// </summary>
        private void dgCorrection_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // A cancelled edit keeps the old cell value and sends nothing to the view model.
            if (e.EditAction == DataGridEditAction.Cancel)
                return;
            string StrValue = (e.EditingElement as TextBox).Text;
            int setvalue = 0;
            // Only text that parses as an int is forwarded: "25" calls ChangeCellValue(25), while
            // "" or "12a" is ignored, and no cell coordinates are passed along.
            if (StrValue != null && int.TryParse(StrValue, out setvalue) == true)
            {
                GigabitCorrectionViewModel vm = this.DataContext as GigabitCorrectionViewModel;
                vm.ChangeCellValue(setvalue);
            }
        }
        #endregion
    }
}

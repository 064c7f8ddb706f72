/*
 * User control that shows the correction grid, reports selected cells to MicroCorrectionViewModel,
 * imports correction files and opens the area editor. Row headers are numbered as rows load. Each
 * selection change is rebuilt as a list of column and row positions for SetSelectIndex. Both
 * import buttons pick one .txt or .vu3 file and report the view model's boolean result in a
 * message box. ModifyAdjustValue is subscribed on each Loaded and dropped on Unloaded, and its
 * payload becomes the DataContext of a modal ModifyAdjustAreaView owned by the containing window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Aga.Diagrams;
using BridaTro.Controls;
using ObnoVan;
using ObnoVan.MicroAdvanced;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// ucMicroCorrection.xaml 的交互逻辑
    /// </summary>
    public partial class ucMicroCorrection : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ucMicroCorrection()
        {
            this.InitializeComponent();

            dgCorrection.LoadingRow += DataGridSoftware_LoadingRow;
            // A fixed 30-unit header width leaves room for the row numbers set in
            // DataGridSoftware_LoadingRow.
            dgCorrection.RowHeaderWidth = 30;

            this.Loaded += new RoutedEventHandler(ucMicroCorrection_Loaded);
        }

        /// <summary>
        /// 加载时的处理
        /// </summary>
        /// <param name="sender1"></param>
        /// <param name="e1"></param>
        void ucMicroCorrection_Loaded(object sender1, RoutedEventArgs e1)
        {
            //调整修改调整量时的消息处理注册
            Messenger.Default.Register<Object>(this, "ModifyAdjustValue", PopModifyAdjustValue);
            // Because registration happens in Loaded rather than the constructor, a control that
            // is unloaded and loaded again subscribes again after the Unloaded handler removed the
            // token.
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "ModifyAdjustValue");
            };
        }

        /// <summary>
        /// 数据行加载时发生的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DataGridSoftware_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //设置标题行
            e.Row.Header = "  " + (e.Row.GetIndex() + 1).ToString();
        }

        /// <summary>
        /// 表格选择项发生变化时选中调整量的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgCorrection_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) 
        {
            try
            {
                //将选中项组装成参数
                List<System.Drawing.Point> lstRet = new List<System.Drawing.Point>();
                // Each selected cell becomes a Point whose X is the column's display index and
                // whose Y is the row's position in Items. For example, a cell in the third
                // displayed column of the first row gives (2, 0). The display index follows the
                // on-screen column order.
                for (Int32 i = 0; i < dgCorrection.SelectedCells.Count; i++)
                {
                    Int32 WidthIndex = dgCorrection.SelectedCells[i].Column.DisplayIndex;
                    DataRowView dr = dgCorrection.SelectedCells[i].Item as DataRowView;
                    Int32 HeightIndex = dgCorrection.Items.IndexOf(dr);
                    lstRet.Add(new System.Drawing.Point(WidthIndex, HeightIndex));
                }

                //将选中项的信息传递到View Model
                ((MicroCorrectionViewModel)this.DataContext).SetSelectIndex(lstRet);
            }
            catch (Exception ex)
            {
                // Any exception, such as DataContext not being a MicroCorrectionViewModel, is only
                // logged to the console.
                Console.WriteLine("dgCorrection_SelectedCellsChanged-->Exception:" + ex.Message);
            }
        }

        //导入文件
        private void btnImportScreen_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();

            dialog.Multiselect = false;
            dialog.IsFolderPicker = false;
            dialog.Filters.Add(new CommonFileDialogFilter("Correction files", "*.txt;*.vu3"));

            // The containing window owns both the file dialog and the result message box, and the
            // boolean from ImportFile chooses the success or failure text.
            Window parentWindow = VisualHelper.FindParent<Window>(this);
            if (dialog.ShowDialog(parentWindow) == CommonFileDialogResult.Ok)
            {
                if (((MicroCorrectionViewModel)this.DataContext).ImportFile(dialog.FileName))
                {
                    MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"), parentWindow);
                }
                else
                {
                    MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), parentWindow);
                }
            }
        }

        //导入盒状文件
        private void btnImportBox_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.Multiselect = false;
            dialog.IsFolderPicker = false;
            dialog.Filters.Add(new CommonFileDialogFilter("Correction files", "*.txt;*.vu3"));
            Window parentWindow = VisualHelper.FindParent<Window>(this);
            if (dialog.ShowDialog(parentWindow) == CommonFileDialogResult.Ok)
            {
                if (((MicroCorrectionViewModel)this.DataContext).ImportBoxFile(dialog.FileName))
                {
                    // Here the message boxes are given null as owner instead of the parent window.
                    MessageBoxX.Info(MainViewModel.GetTextValue("ImportFileSuccess"), null);
                }
                else
                {
                    MessageBoxX.Error(MainViewModel.GetTextValue("ImportFileFail"), null);
                }
            }
        }

        /// <summary>
        /// 调整调整量的界面
        /// </summary>
        /// <param name="obj"></param>
        private void PopModifyAdjustValue(Object obj)
        {
            ModifyAdjustAreaView dlg = new ModifyAdjustAreaView();
            // This dialog closes with a true result when an OK message is sent; its return value
            // is not read here.
            dlg.Owner = VisualHelper.FindParent<Window>(this);
            dlg.DataContext = obj;
            dlg.ShowDialog();
        }
    }
}

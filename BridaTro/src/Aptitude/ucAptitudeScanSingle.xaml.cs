/*
 * Shows scan points in a grid and turns messages into events for its host: "DrawPoint" and
 * "DrawPointV" become DrawPoint and DrawPointV with the payload as sender, "RollbackPoint",
 * "RollbackScanLine" and "ResetDraw" become events without data, and "ScanDotError" shows its text
 * in an error dialog over the owning window. Every subscription is made on Loaded and removed on
 * Unloaded. A selected cell's column and row go to AptitudeScanSingleViewModel.SetSelectIndex,
 * after which the selection is cleared.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;
using ObnoVan;
using BridaTro.MainDevice;
using SoldeTia;
using GalaSoft.MvvmLight.Messaging;

using SoldeTia.Aptitude;
using ObnoVan.Aptitude;
using System.Windows.Media;
using System.Data;
using Aga.Diagrams;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeScanSingle.xaml 的交互逻辑
    /// </summary>

    public partial class ucAptitudeScanSingle : UserControl
    {
        #region Public Event

        public event EventHandler DrawPoint;
        /// <summary>
        /// Raised like DrawPoint, with the "DrawPointV" payload passed as sender and no event data.
        /// </summary>
        public event EventHandler DrawPointV;
        public event EventHandler ResetDraw;
        public event EventHandler RollbackPoint;
        /// <summary>
        /// Raised with null sender and data; the "RollbackScanLine" payload is not passed on.
        /// </summary>
        public event EventHandler RollbackScanLine;
        #endregion

        #region Constructor
        public ucAptitudeScanSingle()
        {
            InitializeComponent();
            dgScanDot.LoadingRow += DataGridSoftware_LoadingRow;
            // Leaves room for the row numbers written in DataGridSoftware_LoadingRow.
            dgScanDot.RowHeaderWidth = 30;
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }
        /// <summary>
        /// Each subscription below pairs with its own Unloaded handler that removes only that
        /// token, so adding a message means adding both a Register and an Unregister.
        /// </summary>
        private void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            #region DrawPoint
            Messenger.Default.Register<object>(this, "DrawPoint",
                                               (obj) =>
                                               {
                                                   DrawPointMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "DrawPoint");
            };
            #endregion
            #region DrawPointV
            Messenger.Default.Register<object>(this, "DrawPointV",
                                               (obj) =>
                                               {
                                                   DrawPointVMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "DrawPointV");
            };
            #endregion
            #region RollbackScanLine
            Messenger.Default.Register<object>(this, "RollbackScanLine",
                                               (obj) =>
                                               {
                                                   RollbackScanLineMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "RollbackScanLine");
            };
            #endregion

            #region RollbackPoint
            Messenger.Default.Register<object>(this, "RollbackPoint",
                                               (obj) =>
                                               {
                                                   RollbackPointMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "RollbackPoint");
            };
            #endregion

            #region ResetDraw
            Messenger.Default.Register<object>(this, "ResetDraw",
                                               (obj) =>
                                               {
                                                   ResetDrawMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "ResetDraw");
            };
            #endregion

            #region ReceiveSwAlert
            Messenger.Default.Register<object>(this, "ScanDotError",
                                               (obj) =>
                                               {
                                                   ScanDotErrorMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "ScanDotError");
            };
            #endregion
        }
        #endregion

        #region local methods
        private void DataGridSoftware_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row numbers start at 1: the row at index 0 shows "  1".
            e.Row.Header = string.Format("  {0}", e.Row.GetIndex() + 1);
        }
        #endregion

        #region Number Control
        private void dgScanDot_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // (-1, -1) marks "nothing selected" so that an empty selection is ignored below.
            System.Drawing.Point points = new System.Drawing.Point(-1, -1);
            // Each pass overwrites the point, so with several cells selected only the last one in
            // SelectedCells is reported; X is the column display index and Y the row index, e.g.
            // column 3 of the first row gives (3, 0).
            for (int i = 0; i < dgScanDot.SelectedCells.Count; ++i)
            {
                int j = dgScanDot.SelectedCells[i].Column.DisplayIndex;
                var rowview = dgScanDot.SelectedCells[i].Item as DataRowView;
                // An item not found in Items gives -1, which the check below rejects.
                int k = dgScanDot.Items.IndexOf(rowview);
                points = new System.Drawing.Point(j, k);
            }
            if (points.X == -1 || points.Y == -1)
            {
                return;
            }
            // The DataContext must be an AptitudeScanSingleViewModel; otherwise vm is null and the
            // call throws.
            var vm = this.DataContext as AptitudeScanSingleViewModel;
            vm.SetSelectIndex(points);

            // Clearing raises this handler again with no cells selected; the point stays (-1, -1)
            // and that call returns early, so the view model is not called a second time.
            dgScanDot.SelectedCells.Clear();
        }
        private void DrawPointMsg(object obj)
        {
            // The payload is handed to the host unchanged as the sender.
            DrawPoint(obj, null);
        }
        private void DrawPointVMsg(object obj)
        {
            DrawPointV(obj, null);
        }
        private void RollbackScanLineMsg(object obj)
        {
            RollbackScanLine(null, null);
        }
        private void RollbackPointMsg(object obj)
        {
            // The payload is dropped; the host receives only the notification.
            RollbackPoint(null, null);
        }

        private void ResetDrawMsg(object obj)
        {
            ResetDraw(null, null);
        }
        private void ScanDotErrorMsg(object obj)
        {
            Window w = this.FindParent<Window>();
            // The payload must be the error text as a string.
            MessageBoxX.Error((string)obj, w);
        }
        #endregion
    }
}

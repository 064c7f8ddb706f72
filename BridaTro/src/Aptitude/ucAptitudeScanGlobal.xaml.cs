/*
 * Shows scan points in a grid and relays the "…Global" messages to its host: draw, undo and reset
 * become DrawPoint, RollbackPoint and ResetDraw events, and error text opens an error dialog over
 * the owning window. All four subscriptions are made when the control loads and removed when it
 * unloads. A selected cell's column and row go to AptitudeScanGlobalViewModel.SetSelectIndex, and
 * the selection is then cleared.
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
    /// ucAptitudeScanGlobal.xaml 的交互逻辑
    /// </summary>

    public partial class ucAptitudeScanGlobal : UserControl
    {
        #region Public Event

        /// <summary>
        /// Raised with the message payload as sender, so the host receives the point data that came
        /// with "DrawPointGlobal".
        /// </summary>
        public event EventHandler DrawPoint;
        /// <summary>
        /// ResetDraw and RollbackPoint are raised with null sender and data; their message payloads
        /// are dropped.
        /// </summary>
        public event EventHandler ResetDraw;
        public event EventHandler RollbackPoint;
        #endregion

        #region Constructor
        public ucAptitudeScanGlobal()
        {
            InitializeComponent();
            dgScanDot.LoadingRow += DataGridSoftware_LoadingRow;
            // Leaves room for the row numbers written in DataGridSoftware_LoadingRow.
            dgScanDot.RowHeaderWidth = 30;
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }
        private void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            #region DrawPoint
            Messenger.Default.Register<object>(this, "DrawPointGlobal",
                                               (obj) =>
                                               {
                                                   DrawPointMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "DrawPointGlobal");
            };
            #endregion

            #region RollbackPoint
            Messenger.Default.Register<object>(this, "RollbackPointGlobal",
                                               (obj) =>
                                               {
                                                   RollbackPointMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "RollbackPointGlobal");
            };
            #endregion

            #region ResetDraw
            Messenger.Default.Register<object>(this, "ResetDrawGlobal",
                                               (obj) =>
                                               {
                                                   ResetDrawMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "ResetDrawGlobal");
            };
            #endregion

            #region ReceiveSwAlert
            Messenger.Default.Register<object>(this, "ScanDotErrorGlobal",
                                               (obj) =>
                                               {
                                                   ScanDotErrorMsg(obj);
                                               }
                                               );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "ScanDotErrorGlobal");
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
            // column 2 of the fifth row gives (2, 4).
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
            // The DataContext must be an AptitudeScanGlobalViewModel; otherwise vm is null and the
            // call throws.
            var vm = this.DataContext as AptitudeScanGlobalViewModel;
            vm.SetSelectIndex(points);

            // Clearing raises this handler again with no cells selected; the point stays (-1, -1)
            // and that call returns early, so the view model is not called a second time.
            dgScanDot.SelectedCells.Clear();
        }

        private void DrawPointMsg(object obj)
        {
            DrawPoint(obj, null);
        }

        private void RollbackPointMsg(object obj)
        {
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
            MessageBoxX.Error((string)obj,w);
        }
        #endregion



    }
}

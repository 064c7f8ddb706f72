/*
 * A WPF user control whose grid numbers its row headers and reports the selected cell to its view
 * model. It also turns messenger traffic into events. On each Loaded it registers four tokens with
 * the default MVVM Light Messenger, and matching Unloaded handlers unregister them. Three tokens
 * raise the draw, back-draw and reset events. The fourth shows its payload as an error box. Cell
 * selection becomes a column/row point passed to the AptitudeClockViewModel held in DataContext.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Aptitude;
using System.Data;
using Aga.Diagrams;
using Point = System.Drawing.Point;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeClock.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudeClock : UserControl
    {
        public ucAptitudeClock()
        {
            this.InitializeComponent();

            dgClock.LoadingRow += DataGridSoftware_LoadingRow;
            dgClock.RowHeaderWidth = 30;

            Loaded += UserControl_Loaded;
        }

        /// <summary>
        /// Registration is tied to Loaded rather than the constructor, so the control receives
        /// these tokens only between being loaded and unloaded; each Unloaded delegate removes
        /// exactly the token registered just above it.
        /// </summary>
        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "DrawClock", DrawClockMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "DrawClock"); };

            Messenger.Default.Register<object>(this, "BackDrawClock", BackDrawClockMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "BackDrawClock"); };

            Messenger.Default.Register<object>(this, "ResetDrawClock", ResetDrawClockMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ResetDrawClock"); };

            Messenger.Default.Register<object>(this, "ClockErrorTip", ClockErrorTipMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ClockErrorTip"); };
        }

        private void DataGridSoftware_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows "  1"; the leading spaces indent the
            // number inside the 30-wide header.
            e.Row.Header = string.Format("  {0}", e.Row.GetIndex() + 1);
        }

        #region 消息

        private void DrawClockMsg(object obj)
        {
            // The message payload is ignored and the event is raised with null sender and args.
            m_hDrawClock(null, null);
        }

        private void BackDrawClockMsg(object obj)
        {
            m_hBackDrawClock(null, null);
        }

        private void ResetDrawClockMsg(object obj)
        {
            m_hResetDrawClock(null, null);
        }

        private void ClockErrorTipMsg(object obj)
        {
            // The payload is cast to string, so any sender of this token must send a string; the
            // box is owned by the nearest Window ancestor of this control.
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        #endregion

        /// <summary>
        /// Raised only by the message handlers above, always with null sender and null args.
        /// </summary>
        public event EventHandler m_hDrawClock;
        public event EventHandler m_hBackDrawClock;
        public event EventHandler m_hResetDrawClock;

        private void dgClock_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // (-1, -1) means nothing usable is selected, and it stays that way when SelectedCells
            // is empty.
            Point point = new Point(-1, -1);
            // Each pass overwrites point, so only the last entry in SelectedCells is reported;
            // selecting (column 2, row 0) then (column 3, row 4) ends with (3, 4).
            for (int i = 0; i < dgClock.SelectedCells.Count; i++)
            {
                // DisplayIndex is the column's on-screen position, which changes if the user
                // reorders columns.
                int nColum = dgClock.SelectedCells[i].Column.DisplayIndex;
                DataRowView vrow = dgClock.SelectedCells[i].Item as DataRowView;
                // IndexOf gives -1 when the item is not found in Items, and the check below then
                // skips the view model call.
                int nRow = dgClock.Items.IndexOf(vrow);
                point = new Point(nColum, nRow);
            }

            if (point.X != -1 && point.Y != -1)
            {
                // The as-cast gives null for any other DataContext type, so this control expects
                // an AptitudeClockViewModel to be set.
                var vmAptitudeClock = this.DataContext as AptitudeClockViewModel;
                vmAptitudeClock.SetSelectIndex(point);
            }
        }
    }
}

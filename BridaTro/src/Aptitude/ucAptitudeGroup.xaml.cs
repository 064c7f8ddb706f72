/*
 * A WPF user control whose grid numbers its row headers and reports the selected cell to the
 * AptitudeGroupViewModel in its DataContext. While loaded, it listens on the default Messenger for
 * four tokens. One shows a string payload in an error box. The other three raise the draw,
 * back-draw and reset events. Every token registered on Loaded is unregistered by a matching
 * Unloaded delegate.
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
    /// ucAptitudeGroup.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudeGroup : UserControl
    {
        public ucAptitudeGroup()
        {
            this.InitializeComponent();
            // Row numbers are written as each row container loads, so they follow the rows
            // currently generated by the grid.
            dgGroup.LoadingRow += DataGridSoftware_LoadingRow;
            dgGroup.RowHeaderWidth = 30;

            Loaded += UserControl_Loaded;
        }

        /// <summary>
        /// Subscriptions live only while the control is loaded; the Unloaded delegates remove each
        /// token so the Messenger stops calling into a control that has left the tree.
        /// </summary>
        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "GroupErrorTip", GroupErrorTipMsg);    //Error
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "GroupErrorTip"); };

            Messenger.Default.Register<object>(this, "BackDrawGroup", BackDrawGroupMsg);   //BackDraw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "BackDrawGroup"); };

            Messenger.Default.Register<object>(this, "ResetDrawGroup", ResetDrawGroupMsg);   //Reset
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ResetDrawGroup"); };

            Messenger.Default.Register<object>(this, "DrawGroup", DrawGroupMsg);   //Draw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "DrawGroup"); };
        }

        private void DataGridSoftware_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Zero-based GetIndex plus one gives 1-based numbering, e.g. the third row shows "
            // 3".
            e.Row.Header = string.Format("  {0}", e.Row.GetIndex() + 1);
        }

        private void dgGroup_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // The sentinel (-1, -1) survives when no cell is selected or the row item is not
            // found, and then nothing is sent.
            Point point = new Point(-1, -1);
            for (int i = 0; i < dgGroup.SelectedCells.Count; i++)
            {
                int nColum = dgGroup.SelectedCells[i].Column.DisplayIndex;
                DataRowView vrow = dgGroup.SelectedCells[i].Item as DataRowView;
                // The column comes from DisplayIndex and the row from the item's position in
                // Items, so the point is (column, row); with several selected cells only the last
                // one counts.
                int nRow = dgGroup.Items.IndexOf(vrow);
                point = new Point(nColum, nRow);
            }

            if (point.X != -1 && point.Y != -1)
            {
                var vmAptitudeGroup = this.DataContext as AptitudeGroupViewModel;
                // SetSelectIndex receives a System.Drawing.Point, aliased at the top of the file,
                // not a WPF point.
                vmAptitudeGroup.SetSelectIndex(point);
            }
        }

        #region 消息

        private void GroupErrorTipMsg(object obj)
        {
            // The payload must be a string, and the box is owned by the nearest parent Window.
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        private void BackDrawGroupMsg(object obj)
        {
            // The payload is ignored; listeners get null sender and null args.
            m_hBackDrawGroup(null, null);
        }

        private void ResetDrawGroupMsg(object obj)
        {
            m_hResetDrawGroup(null, null);
        }

        private void DrawGroupMsg(object obj)
        {
            m_hDrawGroup(null, null);
        }

        #endregion

        /// <summary>
        /// These events are raised only from the message handlers in this file, each with null
        /// arguments.
        /// </summary>
        public event EventHandler m_hDrawGroup;
        public event EventHandler m_hBackDrawGroup;
        public event EventHandler m_hResetDrawGroup;
    }
}

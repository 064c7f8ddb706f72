/*
 * Port order of one distributor mode: the picked cells of the table go to the view model, which numbers
 * them; "ConfirmCmd" closes the window when the order is valid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Data;
using Point = System.Drawing.Point;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;
using ObnoVan.LedConnect;

namespace BridaTro.LedConnect
{
    /// <summary>
    /// DistributorPortOrder.xaml 的交互逻辑
    /// </summary>
    public partial class DistributorPortOrder : WindowBase
    {
        public DistributorPortOrder()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "ConfirmCmd", ConfirmResult);
            Unloaded += (sender, e) => Messenger.Default.Unregister<object>(this, "ConfirmCmd");
        }

        private void dgOrder_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            List<Point> list = new List<Point>();
            foreach (DataGridCellInfo cell in dgOrder.SelectedCells)
            {
                list.Add(new Point(cell.Column.DisplayIndex, dgOrder.Items.IndexOf(cell.Item as DataRowView)));
            }
            if (list.Count > 0)
            {
                (this.DataContext as DisPortOrderViewModel).SetSelectIndex(list);
            }
        }

        private void ConfirmResult(object obj)
        {
            if ((bool)obj)
                DialogResult = true;
            else
                MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("InputError"), this);
        }
    }
}

/*
 * Settings panel with area and sensor grids that shows a message box whenever a "SocketError"
 * message arrives. The sender may be on any thread, so the handler marshals to the control's
 * dispatcher before showing anything.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BridaTro.Controls;
using SoldeTia.Interaction;
using ObnoVan.Interaction;

namespace BridaTro.Interaction
{
    /// <summary>
    /// ucInteractionSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ucInteractionSetting : UserControl
    {
        /// <summary>
        /// Parameterless delegate used to pass ErrorMessageBox to Dispatcher.Invoke.
        /// </summary>
        public delegate void DelegateErrorMessageBox();

        public ucInteractionSetting()
        {
            InitializeComponent();
            dgSensor.LoadingRow += dgSensor_LoadingRow;
            dgSensor.RowHeaderWidth = 30;
            dgArea.LoadingRow += dgArea_LoadingRow;
            dgArea.RowHeaderWidth = 30;
            // Registered here and again on each Loaded, and removed on Unloaded, so a discarded panel
            // stops receiving errors.
            Messenger.Default.Register<object>(this, "SocketError", ActionSocketError);
            Loaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "SocketError");
                Messenger.Default.Register<object>(this, "SocketError", ActionSocketError);
            };
            Unloaded += (sender, e) => Messenger.Default.Unregister<object>(this, "SocketError");
        }

        private void dgSensor_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void dgArea_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// 区域表格选中改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgArea_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }


        /// <summary>
        /// 传感器表格选中改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgSensor_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the sending thread waits until the modal box is
        /// closed.
        /// </summary>
        private void ActionSocketError(object obj)
        {
            this.Dispatcher.Invoke(new DelegateErrorMessageBox(ErrorMessageBox));
        }

        /// <summary>
        /// Exceptions from showing the box are swallowed, so a failing error report never reaches
        /// the sender.
        /// </summary>
        private void ErrorMessageBox()
        {
            try
            {
                MessageBox.Show("Socket error!");
            }
            catch
            {

            }
        }
    }
}

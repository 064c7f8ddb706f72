/*
 * Hosts the settings side of a player. It takes a default origin from the first LED screen's
 * shapes and builds a PlayerViewModel that it shares with a separately opened PlayerWindow, then
 * starts playback at once. Edits to position, size and the play list update view.PlayerList and
 * are broadcast through the MVVM Light messenger: "LocationChanged" carries OperationFlag 0, and
 * "PlayerChanged" carries 1 for play or 2 for stop. Coordinates arriving on "PlayerWindowCallBack"
 * are copied into PlayerInfo. On closing, the window unhooks the keyboard, saves, stops and tells
 * the main window to close the player.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;
using SoldeTia.Interaction;
using SoldeTia.LedConnect;
using ObnoVan.Interaction;

namespace BridaTro.Interaction
{
    /// <summary>
    /// PlayerSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerSetWindow : WindowBase
    {
        /// <summary>
        /// Shared with PlayerWindow, which receives this same instance in the constructor, so both
        /// windows work on one PlayerList.
        /// </summary>
        private PlayerViewModel view = null;
        private InteractionSettingViewModel m_vmInteractionSetting = null;
        /// <summary>
        /// Smallest X and Y found among the first screen's shapes; they stay 0 when there is no
        /// screen or no shape.
        /// </summary>
        private int defaultMinX = 0;
        private int defaultMinY = 0;
        private int defaultTotalWidth = 0;
        private int defaultTotalHeight = 0;
        /// <summary>
        /// Manual coordinates saved when the default-origin box is checked, so that unchecking it
        /// can restore them.
        /// </summary>
        private int userMinX = 0;
        private int userMinY = 0;

        //播放器窗体构造函数
        public PlayerSetWindow(List<object> obj)
        {
            InitializeComponent();

            m_vmInteractionSetting = obj[0] as InteractionSettingViewModel;

            //获取屏体位置大小信息
            ObservableCollection<CLedConnectData> ledList = obj[2] as ObservableCollection<CLedConnectData>;
            //优先取第一个屏体
            if (ledList.Count > 0)
            {
                // Only the shapes of the first main port of the first screen are scanned.
                ObservableCollection<ShapeBase> shapeList = ledList[0].MainPortData[0].ListShapes;
                for (int i = 0; i < shapeList.Count; i++)
                {
                    ShapeBase shape = shapeList[i];

                    // The first shape seeds both minima so that later comparisons start from a
                    // real coordinate rather than 0. For shapes at (100,50), (20,80) and (60,10)
                    // the result is X 20, Y 10, so the two minima can come from different shapes.
                    if (i == 0)
                    {
                        defaultMinX = shape.Location.X;
                        defaultMinY = shape.Location.Y;
                    }

                    if (shape.Location.X < defaultMinX)
                    {
                        defaultMinX = shape.Location.X;
                    }

                    if (shape.Location.Y < defaultMinY)
                    {
                        defaultMinY = shape.Location.Y;
                    }
                }
            }

            //加载wpf窗体数据及事件
            view = new PlayerViewModel(obj);
            DataContext = view;

            //刷新播放列表
            Messenger.Default.Register<string>(this, "RefreshPlayList", (param) =>
            {
                lvPlayList.Items.Refresh();
            });

            //播放方案
            Messenger.Default.Register<bool>(this, "PlayFlashNow", (param) =>
            {
                // True plays the list's selected item with OperationFlag 1, and false stops with
                // OperationFlag 2. Either way the whole PlayerList is then sent on
                // "PlayerChanged".
                if (param == true)
                {
                    FlashModel model = lvPlayList.SelectedItem as FlashModel;
                    view.PlayerList.OperationFlag = 1;
                    view.PlayerList.IsPlaying = true;
                    view.PlayerList.PlayItem = model;

                   
                }
                else
                {
                    view.PlayerList.IsPlaying = false;
                    view.PlayerList.OperationFlag = 2;
                }

                //播放方案
                Messenger.Default.Send<PlayerListModel>(view.PlayerList, "PlayerChanged");
            });

            //播放器坐标回调
            Messenger.Default.Register<PlayerModel>(this, "PlayerWindowCallBack", (param) =>
            {
                view.PlayerList.PlayerInfo.LocationX = param.LocationX;
                view.PlayerList.PlayerInfo.LocationY = param.LocationY;
                view.PlayerList.PlayerInfo.PlayerWidth = param.PlayerWidth;
                view.PlayerList.PlayerInfo.PlayerHeight = param.PlayerHeight;
            });

            //释放注册窗体
            this.Unloaded += (sen, e) => { Messenger.Default.Unregister<string>(this, "RefreshPlayList");};
            this.Unloaded += (sen, e) => { Messenger.Default.Unregister<bool>(this, "PlayFlashNow"); };
            this.Unloaded += (sen, e) => { Messenger.Default.Unregister<PlayerModel>(this, "PlayerWindowCallBack"); };

            // The position panel's bindings resolve against PlayerInfo, so values written by the
            // callback or by RefreshLocation land in the same object the panel shows.
            pnlLocalSet.DataContext = view.PlayerList.PlayerInfo;

            lvPlayList.ItemsSource = view.PlayerList.FlashList;
            lvPlayList.Items.Refresh();

            //打开播放器
            PlayerWindow window = new PlayerWindow(obj, view);
            // The player window is given the same obj list and view model, so playback and
            // location messages act on one shared PlayerList.
            window.ShowInTaskbar = false;
            window.Show();

            //打开播放界面后立即播放
            view.Play(null);
        }

        //手动输入坐标回车触发
        private void txtX_KeyDown(object sender, KeyEventArgs e)
        {
            // Typed coordinates are applied only when Enter is pressed, not on each keystroke.
            if (e.Key == Key.Return)
            {
                RefreshLocation();
            }
        }
        
        //原始点为屏体
        private void chkUseDefaultLocation_Checked(object sender, RoutedEventArgs e)
        {
            // The current coordinates are stored before they are overwritten with the screen
            // origin, and the boxes are locked while the default is in use.
            userMinX = view.PlayerList.PlayerInfo.LocationX;
            userMinY = view.PlayerList.PlayerInfo.LocationY;

            txtX.IsReadOnly = true;
            txtY.IsReadOnly = true;

            view.PlayerList.PlayerInfo.LocationX = defaultMinX;
            view.PlayerList.PlayerInfo.LocationY = defaultMinY;
            view.PlayerList.PlayerInfo.UseDefaultLocation = true;

            // OperationFlag 0 marks a location change, the same as in RefreshLocation.
            view.PlayerList.OperationFlag = 0;
            Messenger.Default.Send<PlayerListModel>(view.PlayerList, "LocationChanged");

            
        }

        //手动输入坐标值
        private void chkUseDefaultLocation_Unchecked(object sender, RoutedEventArgs e)
        {
            txtX.IsReadOnly = false;
            txtY.IsReadOnly = false;

            // Restores the values saved at the last check; if the box was never checked they are
            // still 0.
            view.PlayerList.PlayerInfo.LocationX = userMinX;
            view.PlayerList.PlayerInfo.LocationY = userMinY;
            view.PlayerList.PlayerInfo.UseDefaultLocation = false;

            view.PlayerList.OperationFlag = 0;
            Messenger.Default.Send<PlayerListModel>(view.PlayerList, "LocationChanged");
        }

        //刷新位置大小
        private void RefreshLocation()
        {
            try
            {
                // An empty box counts as 0. All four conversions run before any PlayerInfo field
                // is written, so a non-numeric entry throws into the catch with all values
                // unchanged and no message sent.
                int locationX = Convert.ToInt32(string.IsNullOrEmpty(txtX.Text) ? "0" : txtX.Text);
                int locationY = Convert.ToInt32(string.IsNullOrEmpty(txtY.Text) ? "0" : txtY.Text);

                int playerWidth = Convert.ToInt32(string.IsNullOrEmpty(txtWidth.Text) ? "0" : txtWidth.Text);
                int playerHeight = Convert.ToInt32(string.IsNullOrEmpty(txtHeight.Text) ? "0" : txtHeight.Text);

                view.PlayerList.PlayerInfo.LocationX = locationX;
                view.PlayerList.PlayerInfo.LocationY = locationY;
                view.PlayerList.PlayerInfo.PlayerWidth = playerWidth;
                view.PlayerList.PlayerInfo.PlayerHeight = playerHeight;
                // An indeterminate (null) check state counts as unchecked.
                view.PlayerList.PlayerInfo.UseDefaultLocation = chkUseDefaultLocation.IsChecked == null ? false : chkUseDefaultLocation.IsChecked.Value;//是否启用元素坐标(原点用屏体坐标)

                view.PlayerList.OperationFlag = 0;
                Messenger.Default.Send<PlayerListModel>(view.PlayerList, "LocationChanged");
            }
            catch
            {

            }
        }

        //上移
        private void miMoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Returns when nothing is selected (-1) or the first item is selected, since the first
            // item has nowhere to move up.
            if (lvPlayList.SelectedIndex <= 0)
            {
                return;
            }

            FlashModel model = lvPlayList.SelectedItem as FlashModel;
            view.PlayerList.FlashList.Remove(model);
            view.PlayerList.FlashList.Insert(lvPlayList.SelectedIndex - 1, model);
            lvPlayList.Items.Refresh();
        }

        //下移
        private void miMoveDown_Click(object sender, RoutedEventArgs e)
        {
            // Returns when nothing is selected or the last item is selected, since the last item
            // cannot move down.
            if (lvPlayList.SelectedIndex < 0 || lvPlayList.SelectedIndex == lvPlayList.Items.Count - 1)
            {
                return;
            }

            FlashModel model = lvPlayList.SelectedItem as FlashModel;
            view.PlayerList.FlashList.Remove(model);
            view.PlayerList.FlashList.Insert(lvPlayList.SelectedIndex + 1, model);
            lvPlayList.Items.Refresh();
        }

        //移除
        private void miRemove_Click(object sender, RoutedEventArgs e)
        {
            // With no selection there is nothing to remove, so the list is left as it is.
            if (lvPlayList.SelectedItem == null)
            {
                return;
            }

            FlashModel model = lvPlayList.SelectedItem as FlashModel;
            view.PlayerList.FlashList.Remove(model);
            lvPlayList.Items.Refresh();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

        }

        //窗体关闭时关闭播放窗体
        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The keyboard hook is released first. The config is saved while the view model still
            // holds the current settings, and playback is stopped after that. Only then is the
            // main window told to close the player and show itself.
            view.UnHookKeyBoard();

            //保存数据
            view.SaveConfig(null);

            //停止播放
            view.Stop(null);


			//防bug，向主界面发送消息，确保播放窗口已关闭
            Messenger.Default.Send<bool>(true, "ClosePlayerWindow");
			Messenger.Default.Send<bool>(true, "ShowThisWindow");
        }

        private void WindowBase_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //重新加载系统光标并广播设置变更
            Win32.SystemParametersInfo(87u, 0u, IntPtr.Zero, 2u);
        }

        private void WindowBase_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void txtWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // RefreshLocation is called only when the box reports undo history, so text changes
            // that leave no undoable edit do not push a location update.
            if ((sender as TextBox).CanUndo == true)
            {
                RefreshLocation();
            }
        }
    }
}

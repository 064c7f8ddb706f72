/*
 * Code-behind for the interaction settings window, driven mostly by Messenger messages and a
 * view-model event rather than by its own buttons. On load it registers one handler per message
 * token, pairs each with an unregistration on Unloaded, hides the advanced device panel and tools
 * tab, and only then asks the view model to start interaction. A static refresh event from the
 * view model fills the device list, and box test messages open, feed and close a child BoxTestView
 * held in m_viewBoxTest. Other messages hide or show this window and its owner, show errors or
 * send progress, load a .yids config file through the view model, and hand over to the player
 * setup window while telling the main window through "ShowThisMain".
 */
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace BridaTro.Interaction
{
    public partial class InteractionView : BridaTro.Controls.WindowBase
    {
        /// <summary>
        /// Matches TestBoxData's signature, so Dispatcher.Invoke can pass the sensor list to it as
        /// an argument.
        /// </summary>
        public delegate void DelegateTestBox( List<int> sensor );
        /// <summary>
        /// The open box test window. It stays null until the first "BoxTestState" true message, and
        /// box test data is dropped while it is null.
        /// </summary>
        private BoxTestView m_viewBoxTest = null;

        public InteractionView()
        {
            InitializeComponent();

            // The event is static on InteractionViewModel, so this window hears refreshes from the
            // class as a whole, not only from its own DataContext.
            ObnoVan.Interaction.InteractionViewModel.refresh_event += new EventHandler(InteractionViewModel_refresh_event);
            this.Closed += delegate( object senders, EventArgs es ) { ObnoVan.Interaction.InteractionViewModel.refresh_event -= new EventHandler(InteractionViewModel_refresh_event); };
            this.Loaded += Window_Loaded;
        }

        private void InteractionViewModel_refresh_event( object sender, EventArgs e )
        {
            // Invoke runs the body on this window's UI thread and blocks the raiser until the list
            // is rebound.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    // The device list arrives as the event sender. If the sender is not such a
                    // list, `as` yields null, the list view is emptied and nothing is selected.
                    List<SoldeTia.Interaction.DisplayModel> list = sender as List<SoldeTia.Interaction.DisplayModel>;
                    listView.ItemsSource = list;
                    // Refresh forces the view to re-read items when the same list instance is
                    // passed again with changed contents.
                    listView.Items.Refresh();
                    // Selects the first device by default. An empty list leaves no selection.
                    if ( listView.Items.Count > 0 )
                    {
                        listView.SelectedItem = listView.Items[0];
                    }
                }
            ));
        }

        //message
        protected void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are registered before StartInteraction is called at the end of this method,
            // so messages sent while interaction starts are already received.
            Messenger.Default.Register<Object>(this,"StartInteraction", ActionStartInteraction);
            // Each registration gets a matching unregistration on Unloaded so the Messenger stops
            // calling into a window that has been unloaded.
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<Object>(this,"StartInteraction"); };

            // 边片错误消息
            Messenger.Default.Register<Object>(this, "SensorParError", ActionSensorParError);
            this.Unloaded += delegate( object senders, RoutedEventArgs es ) { Messenger.Default.Unregister<Object>(this, "SensorParError"); };

            // 箱体测试消息
            Messenger.Default.Register<Object>(this, "BoxTestRespond", ActionBoxTestRespond );
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<Object>(this,"BoxTestRespond"); };
            // 箱体测试状态
            Messenger.Default.Register<Object>( this, "BoxTestState", ActionBoxTestState );
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<Object>(this, "BoxTestState"); };
            // 载入yids文件
            Messenger.Default.Register<Object>( this, "LoadYidsFile", ActionLoadYidsFile );
            this.Unloaded += delegate( object senders, RoutedEventArgs es ) { Messenger.Default.Unregister<Object>(this,"LoadYidsFile"); };
            // 进度条
            Messenger.Default.Register<Object>(this, "SendDataProgress", ActionSendDataProgress);
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<Object>(this,"SendDataProgress"); };
            // 显示播放器设置页面
            Messenger.Default.Register<List<object>>(this, "ShowPlayerWindow", ShowPlayerWindow );
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<List<object>>(this,"ShowPlayerWindow"); };
            // 显示窗口
            Messenger.Default.Register<bool>(this, "ShowThisWindow", ShowThis);
            this.Unloaded += delegate(object senders, RoutedEventArgs es) { Messenger.Default.Unregister<bool>(this,"ShowThisWindow"); };

            // The device panel and tools tab start hidden and are shown only while the advanced
            // expander is open.
            pnlDevice.Visibility = System.Windows.Visibility.Collapsed;
            tabTools.Visibility = System.Windows.Visibility.Collapsed;

            // Lets the window grow and shrink as the expander shows or hides those panels.
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

            (this.DataContext as ObnoVan.Interaction.InteractionViewModel).StartInteraction();
        }

        private void ShowPlayerWindow( List<object> obj )
        {
            // The player window opens minimized while this window hides, and the main window is
            // told through "ShowThisMain" to hide as well.
            PlayerSetWindow window = new PlayerSetWindow(obj);
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.WindowState = WindowState.Minimized;
            window.Show();
            this.Visibility = Visibility.Hidden;
            Messenger.Default.Send<bool>(false, "ShowThisMain");
        }

        private void ShowThis( bool show )
        {
            // The flag is ignored: this message always shows this window and tells the main window
            // to show itself again.
            this.Visibility = Visibility.Visible;
            Messenger.Default.Send<bool>(true, "ShowThisMain");
        }

        private void expAdvacedSet_Collapsed(object sender, RoutedEventArgs e)
        {
            pnlDevice.Visibility = System.Windows.Visibility.Collapsed;
            tabTools.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void expAdvacedSet_Expanded(object sender, RoutedEventArgs e)
        {
            pnlDevice.Visibility = System.Windows.Visibility.Visible;
            tabTools.Visibility = System.Windows.Visibility.Visible;
        }

        private void ActionStartInteraction(object obj)
        {
            System.Console.WriteLine("InteractionView.ActionStartInteraction");
            try
            {
                // The payload must be a Boolean: true hides the owner and this window, false shows
                // both. A null Owner or a non-Boolean payload throws, and the empty catch swallows
                // it. In that case this window's own visibility is left unchanged.
                if ((Boolean)obj)
                {
                    this.Owner.Visibility = System.Windows.Visibility.Hidden;
                    this.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.Owner.Visibility = System.Windows.Visibility.Visible;
                    this.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch
            {
            }
        }

        private void ActionSensorParError(object obj)
        {
            // The payload is the error text, shown in a dialog owned by this window.
            System.Windows.MessageBoxX.Error((String)obj, this);
        }

        private void ActionBoxTestRespond(object obj)
        {
            List<int> list = (List<int>)obj;
            // Sensor indexes are passed to the box test window on the UI thread through
            // Dispatcher.Invoke.
            this.Dispatcher.Invoke(new DelegateTestBox(TestBoxData), list);           
        }

        private void TestBoxData( List<int> sensor )
        {
            try
            {
                // Data that arrives before a box test window has been created is ignored.
                if ( m_viewBoxTest != null )
                {
                    m_viewBoxTest.interactiveAreaIndex(sensor);
                }
            }
            catch
            {
                Console.WriteLine("箱体测试出错!");
            }
        }

        private void ActionBoxTestState(object obj)
        {
            if ((Boolean)obj)
            {
                // A new BoxTestView is created every time the test starts.
                m_viewBoxTest = new BoxTestView();
                m_viewBoxTest.Owner = this;

                SoldeTia.Interaction.CInteractionSettingModel setModel = (this.DataContext as ObnoVan.Interaction.InteractionViewModel).InteractionSettingViewModel.InteractionSettingModel;
                // GroupIndex picks the grid size: 0 gives 4 by 4, 1 gives 8 by 8, 2 gives 2 by 2.
                // The box size is passed as set in the model. Any other index skips
                // SetInteractiveData, and the window is shown without it.
                if (setModel.GroupIndex == 0)
                {
                    this.m_viewBoxTest.SetInteractiveData(4, 4, setModel.BoxWidth, setModel.BoxHeight);
                }
                else if (setModel.GroupIndex == 1)
                {
                    this.m_viewBoxTest.SetInteractiveData(8, 8, setModel.BoxWidth, setModel.BoxHeight);
                }
                else if (setModel.GroupIndex == 2)
                {
                    this.m_viewBoxTest.SetInteractiveData(2, 2, setModel.BoxWidth, setModel.BoxHeight);
                }
                m_viewBoxTest.Show();
            }
            else
            {
                if ( m_viewBoxTest != null )
                {
                    // Passing null before Close hands the box test window an empty sensor state as
                    // the test ends.
                    this.m_viewBoxTest.interactiveAreaIndex(null);
                    this.m_viewBoxTest.Close();
                } 
            }
        }

        private void ActionLoadYidsFile(object obj)
        {
            try
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.Multiselect = false;
                dialog.IsFolderPicker = false;
                // Only a single .yids file can be picked. The filter label is the localized
                // "ConfigFile" text.
                dialog.Filters.Add(new CommonFileDialogFilter(ObnoVan.MainViewModel.GetTextValue("ConfigFile"), "*.yids"));
                if (dialog.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    // LoadConfigFile reports success as a bool. Cancelling the dialog skips
                    // loading and shows no message.
                    if ( (this.DataContext as ObnoVan.Interaction.InteractionViewModel).LoadConfigFile(dialog.FileName) )
                    {
                        System.Windows.MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("ConfigLoadSuccess"), this);
                    }
                    else
                    {
                        System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("ConfigLoadFail"), this);
                    }
                    
                }
            }
            catch
            {
                Console.WriteLine("btnOpenFile_Click-->Exception!");
                // Any exception while opening or loading is reported as the same load failure as a
                // false result.
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("ConfigLoadFail"), this);
            }
        }

        private void ActionSendDataProgress(object obj)
        {
            try
            {
                // The payload goes unchanged to the progress box, owned by this window. Exceptions
                // are only logged to the console.
                WorkProgress.CircularWaitingBoxView.Show(obj, this);
            }
            catch
            {
                Console.WriteLine("ActionSendDataProgress-->Exception!");
            }
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}

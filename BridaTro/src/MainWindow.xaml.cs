/*
 * Hosts the main WPF window of an LED layout tool and acts as the view side of a message-driven
 * design: the constructor subscribes to string tokens on the MvvmLight default Messenger, and each
 * handler either opens a modal dialog that shares the sender's payload as its DataContext or
 * reshapes the window for a product mode, a communication type or a port-load report. Work that
 * needs data goes back to the MainViewModel in DataContext, so a dialog usually reports its result
 * by calling one of that model's methods once it closes with true. The connection canvas,
 * ConnectArea, only gets its ShapesController in the Loaded handler, and the handlers that redraw,
 * reindex or move shapes depend on it. Opening a file, changing the software version and changing
 * the communication type all ask whether to save first when the canvas has children. A short key
 * buffer filled in OnPreviewKeyDown switches extra menu items on or off and shows or hides one
 * panel.
 */
using BelreDor.BLL.Test;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes; 
using BridaTro.Controls;
using SoldeTia;
using ObnoVan;
using ObnoVan.Utilities;
using SoldeTia.LedConnect;

namespace BridaTro
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : YWindow
    {
        /// <summary>
        /// Win32 call that writes the current mouse position, in screen coordinates, into a
        /// KeyboardHook.POINT.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public  static extern bool GetCursorPos(out KeyboardHook.POINT pt);

        /// <summary>
        /// Set while ShowSelectArea writes the start spin boxes from code, so StartX_ValueChanged
        /// can tell those writes from user edits and skip moving shapes during them.
        /// </summary>
        private bool m_isDrag=false;
        /// <summary>
        /// Buffer of recent letters built by OnPreviewKeyDown and read by AnalysisCipher; a key it
        /// does not track empties it, and Y restarts it as "y".
        /// </summary>
        private string m_strCipher = "";
        /// <summary>
        /// Menu mode handled by SetSoftMode: 0 hides the extra menu items, 1 and 2 show growing
        /// sets of them.
        /// </summary>
        private int m_nSoftMode = 0;

        /// <summary>
        /// Product version the window is laid out for; ChangeSoftVersion puts the view model's
        /// value back here when the user cancels the save prompt.
        /// </summary>
        private SoftVersion ver = SoftVersion.C6C;

        public MainWindow()
        {
            // The named XAML elements used by every handler below exist only after this call, so
            // it has to come before any registration whose handler could touch them.
            InitializeComponent();

            // Each Register call binds a token string to a handler on this window; a message sent
            // on the default Messenger with the same token and an object payload calls that
            // handler with the payload.
            Messenger.Default.Register<object>(this, "DisPortModeDlg", PopDisModeDlg);
            Messenger.Default.Register<object>(this, "ProductDlg", PopProductDlg);
            Messenger.Default.Register<object>(this, "BatchDlg", BatchDlg);
            Messenger.Default.Register<object>(this, "ChangeSoftVersion", ChangeSoftVersion);
            Messenger.Default.Register<object>(this, "InitialSoftVersion", InitialSoftVersion);
            Messenger.Default.Register<object>(this, "LightSetDlg", PopLightSetDlg);
            Messenger.Default.Register<object>(this, "AutoLightDlg", PopAutoLightDlg);
            Messenger.Default.Register<object>(this, "AboutDlg", PopAboutDlg);
            Messenger.Default.Register<object>(this, "AddMainDeviceDlg", PopAddDeviceDlg);
            Messenger.Default.Register<object>(this, "GammaSetDlg", PopGammaSetDlg);
            Messenger.Default.Register<object>(this, "AddMainDeviceError", MessageBox_AddMain);
            Messenger.Default.Register<object>(this, "SendLedData",MessageBox_Send);
            Messenger.Default.Register<object>(this, "SaveLedData", MessageBox_Save);
            Messenger.Default.Register<object>(this, "Judge", UpdateMainLoad);      
            Messenger.Default.Register<object>(this, "JudgeDistributor", UpdateDistributorLoad);
            Messenger.Default.Register<object>(this, "UpdateLedConnect", UpdateLedConnect);
            Messenger.Default.Register<object>(this, "UpdateShapsIndex", UpdateShapsIndex);
            Messenger.Default.Register<object>(this, "MainDeviceDetailDlg", PopMainDeviceDetailDlg);
            Messenger.Default.Register<object>(this, "OnlineUpgrade", PopOnlineUpgradeDlg);
            Messenger.Default.Register<object>(this, "SystemMonitor", PopSystemMonitorDlg);
            Messenger.Default.Register<object>(this, "SelectArea", ShowSelectArea);
            Messenger.Default.Register<object>(this, "EdidDlg", PopDdidDlg);
            Messenger.Default.Register<object>(this, "ChangeConnectOrder", CalculateConnectOrder);
            Messenger.Default.Register<object>(this, "InitialCommunicationType", InitialCommunicationType);
            Messenger.Default.Register<object>(this, "ChangeCommunicationType", ChangeCommunicationType);
            Messenger.Default.Register<object>(this, "PackageDlg", PopPackageDlg);
            Messenger.Default.Register<object>(this, "SystemDebugDlg", PopSystemDebugDlg);
            Messenger.Default.Register<object>(this, "MicroAdvancedDlg", PopMicroAdvancedDlg);
            Messenger.Default.Register<object>(this, "CorrectionDlg", PopCorrectionDlg);
            // Each Unloaded lambda removes the Messenger registration for one token, so the window
            // no longer receives those messages once it is unloaded.
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "DisPortModeDlg");
            }
           );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "ProductDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "BatchDlg");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "ChangeSoftVersion");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "LightSetDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "AutoLightDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "AboutDlg");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "AddMainDeviceDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "GammaSetDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "AddMainDeviceError");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "SendLedData");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "SaveLedData");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "Judge");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "JudgeDistributor");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "UpdateLedConnect");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "UpdateShapsIndex");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "MainDeviceDetailDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "OnlineUpgrade");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "SystemMonitor");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "SelectArea");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "EdidDlg");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "ChangeConnectOrder");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "ChangeCommunicationType");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "PackageDlg");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "SystemDebugDlg");
            }
         );

            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "MicroAdvancedDlg");
            }
         );
            this.Unloaded += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "CorrectionDlg");
            }
         );
            // Double clicks anywhere in the window reach this handler, which then works out
            // whether the click landed on the title grid.
            this.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(MainWindow_MouseDoubleClick);

            // This group puts each registration directly next to the Unloaded handler that removes
            // it.
            Messenger.Default.Register<object>(this, "Interrupt", PopInterruptDlg);            
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "Interrupt");
            }
            );

            Messenger.Default.Register<object>(this, "MultiFunctionDlg", PopMultiFunctionDlg);
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "MultiFunctionDlg");
            }
            );

            Messenger.Default.Register<object>(this, "DetectSetDlg", PopDetectSetDlg);
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "DetectSetDlg");
            }
            );

            Messenger.Default.Register<object>(this, "DevicePasswordDlg", PopDevicePasswordDlg);
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "DevicePasswordDlg");
            }
            );

            Messenger.Default.Register<object>(this, "InteractionDlg", PopInteractionDlg);
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "InteractionDlg");
            }
            );

            // Unlike the other tokens this one carries a bool: true shows the window and false
            // hides it without closing it, so its registrations and state survive.
            Messenger.Default.Register<bool>(this, "ShowThisMain", delegate(bool param)
            {
                if (param)
                {
                    this.Show();
                }
                else
                {
                    this.Hide();
                }
            }
               );

            // The token is removed with the bool message type, which matches the type it was
            // registered with.
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<bool>(this, "ShowThisMain");
            }
              );

            // Registered like the dialog tokens above; ErrorMonitorDlg shows
            // LedMonitor.ErrorMonitorView with the payload as its DataContext.
            Messenger.Default.Register<object>(this, "ErrorMonitorDlg", ErrorMonitorDlg);
            Unloaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                Messenger.Default.Unregister<object>(this, "ErrorMonitorDlg");
            }
            );
        }

        /// <summary>
        /// Finishes setup once the window has loaded: it gives ConnectArea its controller, loads
        /// the default configuration and then starts the view model's interaction.
        /// </summary>
        private void BridaTro_Loaded(object sender, RoutedEventArgs e)
        {
            // The controller gets both the canvas and the view model; UpdateLedConnect,
            // UpdateShapsIndex, CalculateConnectOrder and Selection_PropertyChanged all use it, so
            // messages that reach them before this point find no controller.
            this.ConnectArea.Controller = new LedConnect.ShapesController(this.ConnectArea, DataContext as MainViewModel);
            // Any property change on the canvas selection makes the controller recompute the
            // selection area, which feeds the start X and Y boxes through the SelectArea message.
            this.ConnectArea.Selection.PropertyChanged += Selection_PropertyChanged;
            
            // The canvas is only redrawn when ImportDefaultConfig returns true; on false it stays
            // as it was.
            if ((this.DataContext as MainViewModel).ImportDefaultConfig())
            {

                this.ConnectArea.Controller.UpdateView();
            } 

            (this.DataContext as MainViewModel).StartInteraction();
        }

        /// <summary>
        /// Toggles between maximized and normal only when the double click's original source is the
        /// HeadGrid itself; a double click on a control inside the header has that control as
        /// source and is ignored.
        /// </summary>
        private void MainWindow_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if ((e.OriginalSource is System.Windows.Controls.Grid) && ((e.OriginalSource as System.Windows.Controls.Grid)==this.HeadGrid))
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    // The glyph on the maximize button is switched together with the window state
                    // so it always matches the current state; OnMaxClick uses the same pair of
                    // glyphs.
                    this.Max_Window.FIcon = "\ue918";
                }
                else
                {

                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.Max_Window.FIcon = "\ue937";

                }
               
            }
        }

        /// <summary>
        /// Closes the window, which in turn raises Unloaded and the unregistration handlers set up
        /// in the constructor.
        /// </summary>
        private void OnCloseClick(object sender, System.Windows.RoutedEventArgs e)
        {            
            this.Close();
        }

        private void OnMinClick(object sender, System.Windows.RoutedEventArgs e)
        {            
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Same toggle as the header double click, started from the maximize button instead.
        /// </summary>
        private void OnMaxClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                this.Max_Window.FIcon = "\ue918";
            }
            else
            {
             
                this.WindowState = System.Windows.WindowState.Maximized;
                this.Max_Window.FIcon = "\ue937";
               
            }
        }

        /// <summary>
        /// Opens the distributor port mode dialog and tells it whether this is the first layout:
        /// bFirst is true only while ConnectArea has no child shapes.
        /// </summary>
        private void PopDisModeDlg(object obj)
        {
            bool bFirst = true;
            if (this.ConnectArea.Children.Count > 0)
            {
                bFirst = false;
            }
            LedConnect.DistributorPortModeView dlg = new LedConnect.DistributorPortModeView(bFirst);            
            dlg.DataContext = obj;
            dlg.Owner = this;
            // ShowDialog returns a bool? that has a value once the modal dialog closes; only true
            // hands the dialog's DataContext back to the view model as the selected port models.
            if (dlg.ShowDialog().Value==true)
            {
                (this.DataContext as MainViewModel).SetSelectedPortModels(dlg.DataContext);
            }
        }

        /// <summary>
        /// Shows the product picker modally with the payload as its DataContext; on true the view
        /// model takes that same object as the selected products.
        /// </summary>
        private void PopProductDlg(object obj)
        {
            LedConnect.ProductView dlg = new LedConnect.ProductView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            if (dlg.ShowDialog().Value)
            {
                (this.DataContext as MainViewModel).SetSelectedProducts(dlg.DataContext);
            }
        }

        /// <summary>
        /// Shows the batch add dialog; the view model's SetBatchAdd takes no argument and is only
        /// called when the dialog returns true.
        /// </summary>
        private void BatchDlg(object obj)
        {
            LedConnect.BatchAddView dlg = new LedConnect.BatchAddView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            if (dlg.ShowDialog().Value)
            {
                (this.DataContext as MainViewModel).SetBatchAdd();
            }
        }

        /// <summary>
        /// The about dialog needs no data, so the payload is ignored.
        /// </summary>
        private void PopAboutDlg(object obj)
        {
            AboutDlg dlg = new AboutDlg();
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        /// <summary>
        /// The add-device dialog is built with the current network flag from CConstant, and the
        /// view model adds the device only when the dialog returns true.
        /// </summary>
        private void PopAddDeviceDlg(object obj)
        {            
            MainDevice.AddMainDevice dlg = new MainDevice.AddMainDevice(CConstant.m_isNetwork);
            dlg.DataContext = obj;
            dlg.Owner = this;
            if (dlg.ShowDialog().Value)
            {
                (this.DataContext as MainViewModel).AddMainDevice();
            }
        }

        /// <summary>
        /// Gamma, light, upgrade, monitor and EDID dialogs are shown the same way; their return
        /// value is stored but nothing here acts on it.
        /// </summary>
        private void PopGammaSetDlg(object obj)
        {
            Gamma.GammaView dlg = new Gamma.GammaView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        private void PopLightSetDlg(object obj)
        {
            Light.LightView dlg = new Light.LightView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        private void PopAutoLightDlg(object obj)
        {         
            // Unlike the other dialogs, AutoLightView gets the payload through its constructor
            // rather than through DataContext.
            Light.AutoLightView dlg = new Light.AutoLightView(obj);            
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        /// <summary>
        /// The payload is cast straight to string, so the sender of AddMainDeviceError has to send
        /// the error text itself.
        /// </summary>
        private void MessageBox_AddMain(object obj)
        {
            System.Windows.MessageBoxX.Error((string)obj, this);
        }

        /// <summary>
        /// Switches the window between the C6C and C6M layouts after the user has had a chance to
        /// save the current layout.
        /// </summary>
        private void ChangeSoftVersion(object obj)
        {
            // The cast requires a SoftVersion payload; the value is stored first and taken back if
            // the user cancels.
            ver = (SoftVersion)obj;
            if (ver == SoftVersion.C6C)
            {
                // The save question only comes up when the canvas holds shapes; an empty canvas
                // switches straight away.
                if (this.ConnectArea.Children.Count > 0)
                {
                    MessageBoxResult res = System.Windows.MessageBoxYesNo.Question(MainViewModel.GetTextValue("SaveFileQC"), this);                 
                    // Yes saves through the same path as the save button and then goes on with the
                    // switch; if that save dialog is cancelled the switch still happens.
                    if (res == MessageBoxResult.Yes)
                    {
                        btnSaveFile_Click(null, null);
                    }
                    // Any answer other than Yes or No, such as cancelling the question, puts ver
                    // back to the view model's current version and leaves the layout as it was.
                    if (res != MessageBoxResult.Yes && res != MessageBoxResult.No)
                    {
                        ver = (this.DataContext as MainViewModel).SoftVersion;
                        return;
                    }
                }
               
                // C6C layout: hides the distributor load panels, port mode grid, save-data button
                // and the four distributor size rows, and shows the product grid, gamma and
                // interaction menu items and the C5C send panel.
                this.DisPortLoad.Visibility = System.Windows.Visibility.Hidden;
                this.DisPortLoadValue.Visibility = System.Windows.Visibility.Hidden;
                this.ProductGrid.Visibility = System.Windows.Visibility.Visible;
                this.PortModeGrid.Visibility = System.Windows.Visibility.Hidden;
                this.btnSaveData.Visibility = System.Windows.Visibility.Hidden;
                this.spP1_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP2_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP3_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP4_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.miGammaSet.Visibility = System.Windows.Visibility.Visible;
                this.miInteraction.Visibility = System.Windows.Visibility.Visible;
                this.C5M_SendPanel.Visibility = System.Windows.Visibility.Hidden;
                this.C5C_SendPanel.Visibility = System.Windows.Visibility.Visible;
                (this.DataContext as MainViewModel).ChangeSoftVersion(ver);

                // The view model is switched before the title changes, so both always show the
                // same version once the method ends.
                tbSoftTitle.Text = "BridaTro(C6C)";
            }
            else if (ver == SoftVersion.C6M)
            {
                // The C6M branch follows the same save, cancel and revert steps with its own
                // question text.
                if (this.ConnectArea.Children.Count > 0)
                {
                    MessageBoxResult res = System.Windows.MessageBoxYesNo.Question(MainViewModel.GetTextValue("SaveFileQM"), this);
                    if (res == MessageBoxResult.Yes)
                    {
                        btnSaveFile_Click(null, null);
                    }
                    if (res != MessageBoxResult.Yes && res != MessageBoxResult.No)
                    {
                        ver = (this.DataContext as MainViewModel).SoftVersion;
                        return;
                    }
                }
               
                // C6M layout is the opposite of C6C: distributor load, port mode grid, save-data
                // button and size rows become visible, gamma and interaction items are collapsed
                // and the C5M send panel replaces the C5C one.
                this.DisPortLoad.Visibility = System.Windows.Visibility.Visible;
                this.DisPortLoadValue.Visibility = System.Windows.Visibility.Visible;
                
                this.ProductGrid.Visibility = System.Windows.Visibility.Hidden;
                this.PortModeGrid.Visibility = System.Windows.Visibility.Visible;
                this.btnSaveData.Visibility = System.Windows.Visibility.Visible;
                this.spP1_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP2_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP3_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP4_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.miGammaSet.Visibility = System.Windows.Visibility.Collapsed;
                this.miInteraction.Visibility = System.Windows.Visibility.Collapsed;
                this.C5M_SendPanel.Visibility = System.Windows.Visibility.Visible;
                this.C5C_SendPanel.Visibility = System.Windows.Visibility.Hidden;
                (this.DataContext as MainViewModel).ChangeSoftVersion(ver);
                tbSoftTitle.Text = "BridaTro(C6M)";
            }
        }

        /// <summary>
        /// Applies the same C6C or C6M visibility as ChangeSoftVersion but without the save
        /// question and without calling the view model's ChangeSoftVersion, so it only brings the
        /// window in line with a version that is already set.
        /// </summary>
        private void InitialSoftVersion(object obj)
        {
            ver = (SoftVersion)obj;
            if (ver == SoftVersion.C6C)
            {
                this.DisPortLoad.Visibility = System.Windows.Visibility.Hidden;
                this.DisPortLoadValue.Visibility = System.Windows.Visibility.Hidden;               
                this.ProductGrid.Visibility = System.Windows.Visibility.Visible;
                this.PortModeGrid.Visibility = System.Windows.Visibility.Hidden;
                this.btnSaveData.Visibility = System.Windows.Visibility.Hidden;
                this.spP1_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP2_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP3_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.spP4_Dis_Size.Visibility = System.Windows.Visibility.Collapsed;
                this.miInteraction.Visibility = System.Windows.Visibility.Visible;
                this.miGammaSet.Visibility = System.Windows.Visibility.Visible;
                this.C5M_SendPanel.Visibility = System.Windows.Visibility.Hidden;
                this.C5C_SendPanel.Visibility = System.Windows.Visibility.Visible;
                tbSoftTitle.Text = "BridaTro(C6C)";
            }
            else if (ver == SoftVersion.C6M)
            {
                this.DisPortLoad.Visibility = System.Windows.Visibility.Visible;
                this.DisPortLoadValue.Visibility = System.Windows.Visibility.Visible;
               
                this.ProductGrid.Visibility = System.Windows.Visibility.Hidden;
                this.PortModeGrid.Visibility = System.Windows.Visibility.Visible;
                this.btnSaveData.Visibility = System.Windows.Visibility.Visible;
                this.spP1_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP2_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP3_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.spP4_Dis_Size.Visibility = System.Windows.Visibility.Visible;
                this.miInteraction.Visibility = System.Windows.Visibility.Collapsed;
                this.miGammaSet.Visibility = System.Windows.Visibility.Collapsed;
                this.C5M_SendPanel.Visibility = System.Windows.Visibility.Visible;
                this.C5C_SendPanel.Visibility = System.Windows.Visibility.Hidden;
                tbSoftTitle.Text = "BridaTro(C6M)";
            }
        }

        /// <summary>
        /// Reports the result of sending LED data; the payload must be a boxed bool, true showing
        /// the success text and false the failure text.
        /// </summary>
        private void MessageBox_Send(object obj)
        {
            if ((bool)obj)
            {
                System.Windows.MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendSuccess"), this);
            }
            else
            {
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SendFail"), this);
            }
        }

        /// <summary>
        /// Same pattern as MessageBox_Send for saving LED data, with the save success and save fail
        /// texts.
        /// </summary>
        private void MessageBox_Save(object obj)
        {
            if ((bool)obj)
            {
                System.Windows.MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SaveSuccess"), this);
            }
            else
            {
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SaveFail"), this);
            }
        }

        /// <summary>
        /// Colours the four main-device port rows from a CMainLoadInfo; each port is handled on its
        /// own, so any mix of error and normal ports can be shown at once.
        /// </summary>
        private void UpdateMainLoad(object obj)
        {
            // A direct cast, so a payload of another type throws here before anything is
            // recoloured.
            CMainLoadInfo info = (CMainLoadInfo)obj;
            // For an error port the size labels turn red, the port's load brush turns pure red and
            // the normal port text is swapped for its error text.
            if (info.Port1Error)
            {
                this.P1_Size.Foreground = System.Windows.Media.Brushes.Red;

                this.tbP1Size.Foreground = System.Windows.Media.Brushes.Red;

                this.PerPort1.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00));
                this.tbPort1.Visibility = System.Windows.Visibility.Hidden;
                this.tbPort1Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // A healthy port gets white size labels, an amber load brush with RGB FF, C7, 00,
                // and its normal text back in place of the error text.
                this.P1_Size.Foreground = System.Windows.Media.Brushes.White;

                this.tbP1Size.Foreground = System.Windows.Media.Brushes.White;

                this.PerPort1.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xC7, 0x00));
                this.tbPort1.Visibility = System.Windows.Visibility.Visible;
                this.tbPort1Error.Visibility = System.Windows.Visibility.Hidden;
            }

            if (info.Port2Error)
            {
                this.P2_Size.Foreground = System.Windows.Media.Brushes.Red;

                this.tbP2Size.Foreground = System.Windows.Media.Brushes.Red;


                this.PerPort2.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00));
                this.tbPort2.Visibility = System.Windows.Visibility.Hidden;
                this.tbPort2Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.P2_Size.Foreground = System.Windows.Media.Brushes.White;

                this.tbP2Size.Foreground = System.Windows.Media.Brushes.White;

                this.PerPort2.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xC7, 0x00));
                this.tbPort2.Visibility = System.Windows.Visibility.Visible;
                this.tbPort2Error.Visibility = System.Windows.Visibility.Hidden;
            }

            if (info.Port3Error)
            {
                this.P3_Size.Foreground = System.Windows.Media.Brushes.Red;

                this.tbP3Size.Foreground = System.Windows.Media.Brushes.Red;

                this.PerPort3.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00));
                this.tbPort3.Visibility = System.Windows.Visibility.Hidden;
                this.tbPort3Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.P3_Size.Foreground = System.Windows.Media.Brushes.White;

                this.tbP3Size.Foreground = System.Windows.Media.Brushes.White;

                this.PerPort3.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xC7, 0x00));
                this.tbPort3.Visibility = System.Windows.Visibility.Visible;
                this.tbPort3Error.Visibility = System.Windows.Visibility.Hidden;
            }

            if (info.Port4Error)
            {
                this.P4_Size.Foreground = System.Windows.Media.Brushes.Red;

                this.tbP4Size.Foreground = System.Windows.Media.Brushes.Red;

                this.PerPort4.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00));
                this.tbPort4.Visibility = System.Windows.Visibility.Hidden;
                this.tbPort4Error.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.P4_Size.Foreground = System.Windows.Media.Brushes.White;

                this.tbP4Size.Foreground = System.Windows.Media.Brushes.White;

                this.PerPort4.Foreground = new SolidColorBrush(Color.FromRgb(0xFF, 0xC7, 0x00));
                this.tbPort4.Visibility = System.Windows.Visibility.Visible;
                this.tbPort4Error.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Colours the four distributor port size rows from a CDistrobutorLoadInfo; only
        /// foregrounds change, nothing is shown or hidden.
        /// </summary>
        private void UpdateDistributorLoad(object obj)
        {
            // The as cast gives null for a payload of another type, and the first Port1Error read
            // then throws a NullReferenceException.
            CDistrobutorLoadInfo info = obj as CDistrobutorLoadInfo;
            if ((obj as CDistrobutorLoadInfo).Port1Error)
            {
                this.P1_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;


                this.tbP1_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                this.P1_Dis_Size.Foreground = System.Windows.Media.Brushes.White;


                this.tbP1_Dis_Size.Foreground = System.Windows.Media.Brushes.White;
            }


            if (info.Port2Error)
            {
                this.P2_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;


                this.tbP2_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                this.P2_Dis_Size.Foreground = System.Windows.Media.Brushes.White;


                this.tbP2_Dis_Size.Foreground = System.Windows.Media.Brushes.White;
            }


            if (info.Port3Error)
            {
                this.P3_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;


                this.tbP3_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                this.P3_Dis_Size.Foreground = System.Windows.Media.Brushes.White;


                this.tbP3_Dis_Size.Foreground = System.Windows.Media.Brushes.White;
            }


            if (info.Port4Error)
            {
                this.P4_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;


                this.tbP4_Dis_Size.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                this.P4_Dis_Size.Foreground = System.Windows.Media.Brushes.White;


                this.tbP4_Dis_Size.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        /// <summary>
        /// Redraws the canvas through the controller created in BridaTro_Loaded.
        /// </summary>
        private void UpdateLedConnect(object obj)
        {
            this.ConnectArea.Controller.UpdateView();
        }

        /// <summary>
        /// Passes the payload unchanged to the controller so it can renumber the shapes.
        /// </summary>
        private void UpdateShapsIndex(object obj)
        {
            this.ConnectArea.Controller.UpdateShapsIndex(obj);
        }

        /// <summary>
        /// Shows the detail view for one main device; on true the same payload is passed to
        /// SendMcuParameterState, so edits made in the dialog travel back through the shared
        /// object.
        /// </summary>
        private void PopMainDeviceDetailDlg(object obj)
        {
            MainDevice.MainDeviceDetailView dlg = new MainDevice.MainDeviceDetailView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            if (dlg.ShowDialog().Value == true)
            {
                (this.DataContext as ObnoVan.MainViewModel).SendMcuParameterState(obj);
            }
        }

        private void PopOnlineUpgradeDlg(object obj)
        {
            OnlineUpgrade.OnlineUpgradeView dlg = new OnlineUpgrade.OnlineUpgradeView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        private void PopSystemMonitorDlg(object obj)
        {
            LedMonitor.LedMonitorView dlg = new LedMonitor.LedMonitorView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        /// <summary>
        /// Copies a selection rectangle into the start X and Y spin boxes and caps each box so the
        /// rectangle cannot be moved past the canvas edge.
        /// </summary>
        private void ShowSelectArea(object obj)
        {
            CSelectArea newArea = (CSelectArea)obj;
            // With m_isDrag set, the value changes made below do not run StartX_ValueChanged's
            // move logic and so cannot push the shapes a second time.
            this.m_isDrag = true;
            this.tbStartX.Value = newArea.StartX;
            this.tbStartY.Value = newArea.StartY;
            // The cap is canvas size minus selection size; on a 1000 wide canvas a 200 wide
            // selection can start at most at X 800, so its right edge stays at 1000.
            this.tbStartX.MaxValue =(int)(this.ConnectArea.Width - newArea.Width);
            this.tbStartY.MaxValue = (int)(this.ConnectArea.Height - newArea.Height);
            // Cleared once the boxes are written, so later user edits move the selection again.
            this.m_isDrag = false;

        }

        private void PopDdidDlg(object obj)
        {
           Edid.EdidView dlg=new Edid.EdidView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            bool? res = dlg.ShowDialog();
        }

        /// <summary>
        /// The payload must be a boxed int; it is handed to the controller to recompute the order
        /// in which the shapes are connected.
        /// </summary>
        private void CalculateConnectOrder(object obj)
        {
           this.ConnectArea.Controller.CalculteConnectOrder((int)obj);
        }

        /// <summary>
        /// Sets the communication icon from a value Convert.ToBoolean can read, one glyph for
        /// serial and another for network, without asking to save and without calling the view
        /// model.
        /// </summary>
        private void InitialCommunicationType(object obj)
        {
            // Convert.ToBoolean accepts a bool, a number (zero is false) or the strings
            // "True"/"False"; other payloads throw.
            bool bNetwork=Convert.ToBoolean(obj);
            if (bNetwork == false)
            {
                this.miSelectPort.Visibility = System.Windows.Visibility.Visible;
                this.tbCommiutype.FIcon = "\ue638";
            }
            else
            {
                this.miSelectPort.Visibility = System.Windows.Visibility.Visible;
                
                this.tbCommiutype.FIcon = "\ue906";
            }
        }

        /// <summary>
        /// Switches between serial and network communication after the same save question used for
        /// version changes, then updates the icon and the view model.
        /// </summary>
        private void ChangeCommunicationType(object obj)
        {
            try
            {
                if (this.ConnectArea.Children.Count > 0)
                {
                    MessageBoxResult res = System.Windows.MessageBoxYesNo.Question(MainViewModel.GetTextValue("SaveFileQSC"), this);
                    if (res == MessageBoxResult.Yes)
                    {
                        btnSaveFile_Click(null, null);
                    }
                    // Cancelling the question leaves both the communication type and the icon
                    // unchanged.
                    if (res != MessageBoxResult.Yes && res != MessageBoxResult.No)
                    {
                        return;
                    }
                }

               
               
                bool bNetwork = Convert.ToBoolean(obj);
                if (bNetwork == false)
                {    
                    this.miSelectPort.Visibility = System.Windows.Visibility.Visible;
                    this.tbCommiutype.FIcon = "\ue638";
                }
                else
                {
                    this.miSelectPort.Visibility = System.Windows.Visibility.Visible;               
                    this.tbCommiutype.FIcon = "\ue906";
                }
                (this.DataContext as ObnoVan.MainViewModel).ChangeCommunication(bNetwork);
            }
            catch (Exception ex)
            {
                // Any exception from the question, conversion or view model is logged with this
                // class as the source and goes no further.
                CLogHelper.Error(typeof(MainWindow), "ChangeCommunicationType-->Exception！", ex);
            }
        }

        /// <summary>
        /// Package, system debug, device password and interaction dialogs share the payload as
        /// DataContext and ignore the dialog result.
        /// </summary>
        private void PopPackageDlg(object obj)
        {
            UpgradeFile.FilePackageView dlg = new UpgradeFile.FilePackageView();            
            dlg.DataContext = obj;           
            dlg.Owner = this;
            dlg.ShowDialog();
            
        }

        private void PopSystemDebugDlg(object obj)
        {
            SystemDebug.SystemDebugView dlg = new SystemDebug.SystemDebugView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Exceptions raised while building or showing the dialog are written to the console and go
        /// no further.
        /// </summary>
        private void PopMicroAdvancedDlg(object obj)
        {
            try
            {
                MicroAdvanced.MicroAdvancedView dlg=new MicroAdvanced.MicroAdvancedView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            dlg.ShowDialog();
            }
            catch 
            {
                Console.WriteLine("PopMicroAdvancedDlg-->Exception!!!");
            }
        }

        /// <summary>
        /// Same handling as PopMicroAdvancedDlg, for the dialog registered under the CorrectionDlg
        /// token.
        /// </summary>
        private void PopCorrectionDlg(object obj)
        {            
            try
            {
                GigabitAdvanced.GigabitAdvancedView dlg=new GigabitAdvanced.GigabitAdvancedView();
            dlg.DataContext = obj;
            dlg.Owner = this;
            dlg.ShowDialog();
            }
            catch 
            {
                Console.WriteLine("PopCorrectionDlg-->Exception!!!");
            }
        }
       
        /// <summary>
        /// Shows the payload, cast to string, as an information box owned by this window.
        /// </summary>
        private void PopInterruptDlg(object obj)
        {
            System.Windows.MessageBoxX.Info((string)obj, this);
        }

        private void PopDevicePasswordDlg(object obj)
        {
            Encrypt.DevicePasswordView dlg = new Encrypt.DevicePasswordView();
            dlg.Owner = this;
            dlg.DataContext = obj;
            dlg.ShowDialog();
        }
        
        private void PopInteractionDlg(object obj)
        {
            Interaction.InteractionView dlg = new Interaction.InteractionView();
            dlg.Owner = this;
            dlg.DataContext = obj;

            dlg.ShowDialog();
        }

        /// <summary>
        /// While this dialog is open the shared CConstant.m_isNetwork flag is forced to false, and
        /// the old value is put back after the modal ShowDialog returns.
        /// </summary>
        private void PopMultiFunctionDlg(object obj)
        {
            try
            {
                
                // The flag is saved before it is changed so the communication type chosen
                // elsewhere can be restored afterwards.
                bool bNetwork = CConstant.m_isNetwork;
                CConstant.m_isNetwork = false;            
                MultiFunction.MultiFunctionCardView dlg = new MultiFunction.MultiFunctionCardView();
                dlg.Owner = this;
                dlg.DataContext = obj;
                dlg.ShowDialog();
                CConstant.m_isNetwork = bNetwork;
            }
            catch 
            {
                Console.WriteLine("111");
            }
        }

        /// <summary>
        /// Any exception from the detect settings dialog is swallowed without a trace.
        /// </summary>
        private void PopDetectSetDlg(object obj)
        {
            try
            {
                LedMonitor.DetectSetView dlg = new LedMonitor.DetectSetView();
                dlg.Owner = this;
                dlg.DataContext = obj;
                dlg.ShowDialog();

            }
            catch 
            {
                
            }
        }

        /// <summary>
        /// Handler for the ErrorMonitorDlg token; like PopDetectSetDlg it swallows any exception.
        /// </summary>
        private void ErrorMonitorDlg(object obj)
        {
            try
            {
                LedMonitor.ErrorMonitorView dlg = new LedMonitor.ErrorMonitorView();
                dlg.Owner = this;
                dlg.DataContext = obj;
                dlg.ShowDialog();

            }
            catch 
            {
                
            }
        }

        /// <summary>
        /// Recomputing on every selection property change keeps the selection area, and through it
        /// the start boxes, in step with the canvas.
        /// </summary>
        private void Selection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {           
            this.ConnectArea.Controller.CalculateSelectionArea();
        }

        /// <summary>
        /// Lets the user pick one .CON file, offers to save the current layout, then loads the file
        /// into the view model and redraws the canvas.
        /// </summary>
        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonOpenFileDialog dlg = new CommonOpenFileDialog();
                dlg.Multiselect = false;
                dlg.IsFolderPicker = false;
                dlg.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.CON"));
                if (dlg.ShowDialog(this) == CommonFileDialogResult.Ok)
                {
                    MainViewModel vmMain = this.DataContext as MainViewModel;

                    // The save question comes only after a file has been chosen, so cancelling the
                    // file dialog never triggers it.
                    if (this.ConnectArea.Children.Count > 0)
                    {
                        MessageBoxResult res = System.Windows.MessageBoxYesNo.Question(MainViewModel.GetTextValue("SaveFileQ"), this);
                        if (res == MessageBoxResult.Yes)
                        {
                            btnSaveFile_Click(null, null);
                        }
                        // Cancelling the question stops the load and keeps the current layout.
                        if (res != MessageBoxResult.Yes && res != MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    // The second argument to ImportConfig is true here; the default config load in
                    // BridaTro_Loaded uses ImportDefaultConfig instead.
                    if (vmMain.ImportConfig(dlg.FileName,true))
                    {

                        this.ConnectArea.Controller.UpdateView();
                    }
                    else
                    {
                        // On a failed import the canvas is not redrawn and the parse error text is
                        // shown.
                        System.Windows.MessageBoxYesNo.Error(MainViewModel.GetTextValue("ParseError"), this);
                    }
                }
            }
            catch 
            {
                // Any exception, including one from the dialog or import, is only written to the
                // console.
                Console.WriteLine("btnOpenFile_Click-->Exception!");
            }
        }

        /// <summary>
        /// Asks for a target file and saves the layout as a .CON file; it also runs with null
        /// arguments when other handlers call it from their save questions.
        /// </summary>
        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonSaveFileDialog dlg = new CommonSaveFileDialog();
                dlg.Filters.Add(new CommonFileDialogFilter(MainViewModel.GetTextValue("ConfigFile"), "*.CON"));
                if (dlg.ShowDialog(this) == CommonFileDialogResult.Ok)
                {

                    // The extension is compared in lower case, so "a.Con" is kept as is, while
                    // "layout" becomes "layout.CON" and "a.txt" becomes "a.txt.CON".
                    string strExtenName = System.IO.Path.GetExtension(dlg.FileName).ToLower();
                    string strFileName = dlg.FileName;
                    if (strExtenName != ".con")
                    {
                        strFileName = strFileName + ".CON";
                    }
                    // SaveConfig reports failure by returning false; that and any exception both
                    // end in the same save fail message.
                    if (!(this.DataContext as MainViewModel).SaveConfig(strFileName))
                    {
                        System.Windows.MessageBoxX.Error(MainViewModel.GetTextValue("SaveFail"), this);
                    }

                }
            }
            catch 
            {
                Console.WriteLine("btnSaveFile_Click-->Exception!");
                System.Windows.MessageBoxX.Error(MainViewModel.GetTextValue("SaveFail"), this);
            }
        }

        /// <summary>
        /// Same as OnCloseClick, started from the menu.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Filters keys in a number box: it lets through digits from either keyboard, Tab and one
        /// decimal point, and marks every other key handled so it never reaches the box.
        /// </summary>
        private void tbStartX_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox text = sender as TextBox;

            // Numpad digits, the numpad decimal key and Tab always pass, except that a second
            // decimal point is blocked when the text already has one.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal || e.Key.ToString()=="Tab")
            {
                if (text.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }


            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key == Key.OemPeriod))
            {
                // Top-row digits and the period pass only without Shift, so shifted symbols on the
                // same keys are blocked; again a second period is blocked.
                if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.Shift)
                {
                    if (text.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Undoes a text insertion that leaves the box's whole text not parseable as an int,
        /// removing exactly the inserted characters.
        /// </summary>
        private void tbStartX_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox text = sender as TextBox;
                TextChange[] list = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(list, 0);
                // Only the first change in the event is examined; its offset is where the inserted
                // text starts.
                int offset = list[0].Offset;
                if (list[0].AddedLength > 0)
                {
                    int result = 0;
                    if (!int.TryParse(text.Text, out result))
                    {
                        // Typing "a" at the end of "12" gives "12a" at offset 2 with length 1;
                        // TryParse fails, the text goes back to "12" and the caret is put at 2.
                        text.Text = text.Text.Remove(offset, list[0].AddedLength);
                        text.Select(offset, 0);
                    }
                }
            }
            catch 
            { 
            }
        }


        /// <summary>
        /// When a start box loses focus, moves the selected shapes by the difference between the
        /// box and the current selection start, along one axis only.
        /// </summary>
        private void tbStart_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox text = sender as TextBox;
                Vector slideWay=new Vector();
                // The box is told apart by its element name; a name other than the two start boxes
                // leaves the vector at zero, so MoveShaps gets a zero move.
                if (text.Name == "tbStartX")
                {
                    // With a selection starting at X 100 and the box set to 130, the shapes move
                    // by (30, 0).
                    slideWay.X = Convert.ToInt32(this.tbStartX.Value) - (this.DataContext as MainViewModel).SelectArea.StartX;
                    slideWay.Y = 0;
                }
                else if (text.Name == "tbStartY")
                {
                    slideWay.X = 0;
                    slideWay.Y = Convert.ToInt32(this.tbStartY.Value) - (this.DataContext as MainViewModel).SelectArea.StartY;
                }

                this.ConnectArea.DragTool.MoveShaps(slideWay);
            }
            catch 
            {
                Console.WriteLine("tbStart_LostFocus-->Exception!");
            }

        }

        /// <summary>
        /// Same move as tbStart_LostFocus, but run on every spin box value change and computed from
        /// the box's numeric Value.
        /// </summary>
        private void StartX_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Changes made by ShowSelectArea while it syncs the boxes to the selection are
                // ignored so the shapes are not moved by their own position.
                if (this.m_isDrag==true)
                    return;
                NumericUpDown text = sender as NumericUpDown;
                Vector slideVector=new Vector();
                if (text.Name == "tbStartX")
                {
                    slideVector.X = this.tbStartX.Value - (this.DataContext as MainViewModel).SelectArea.StartX;
                    slideVector.Y = 0;
                }
                else if (text.Name == "tbStartY")
                {
                    slideVector.X = 0;
                    slideVector.Y = this.tbStartY.Value - (this.DataContext as MainViewModel).SelectArea.StartY;
                }

                this.ConnectArea.DragTool.MoveShaps(slideVector);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asks Program.CreatInstance for an instance twice, disposing the first result and casting
        /// the second to a WinForms Form, then shows that form centred and owned by this WPF
        /// window.
        /// </summary>
        private void miLedTest_Click(object sender, RoutedEventArgs e)
        {
            Program.CreatInstance().Dispose();
            System.Windows.Forms.Form mainFrm = (System.Windows.Forms.Form)Program.CreatInstance();
             // WindowInteropHelper exposes this window's native handle, which is wrapped in
             // WindowWapper and passed as the owner argument of Form.Show.
             WindowInteropHelper helper=new WindowInteropHelper(this);
            mainFrm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            mainFrm.Show(new WindowWapper(helper.Handle));
        }
        
        /// <summary>
        /// Moves m_nSoftMode from one mode to the next for a requested mode, then updates which
        /// extra menu items are visible.
        /// </summary>
        private void SetSoftMode(int nNew)
        {
            // From mode 0 a request for 1, 2 or 3 is stored as the new mode; any other value
            // returns without changing anything.
            if (this.m_nSoftMode == 0)
            {
                if (nNew != 1 && nNew != 2 && nNew != 3)
                    return;

                this.m_nSoftMode = nNew;
            }
            else if (this.m_nSoftMode == 1)
            {
                // From mode 1, asking for 1 again turns the extra items off and asking for 2 steps
                // up to mode 2; other values return early.
                if (nNew == 1)
                    this.m_nSoftMode = 0;

                else if (nNew == 2)
                    this.m_nSoftMode = 2;
                else
                    return;

            }
            else if (this.m_nSoftMode == 2)
            {
                // From mode 2 only a second request for 2 returns to mode 0, so asking for 2
                // switches that mode on and off.
                if (nNew == 2)
                    this.m_nSoftMode = 0;
                else
                    return;

            }

            MainViewModel vmMain = this.DataContext as MainViewModel;
            // Mode 0 collapses upgrade, system debug, packet, detect set, start detect and error
            // monitor items.
            if (this.m_nSoftMode == 0)
            {
                this.miUpgrade.Visibility = System.Windows.Visibility.Collapsed;
                this.miSystemDebug.Visibility = System.Windows.Visibility.Collapsed;
                this.miPacket.Visibility = System.Windows.Visibility.Collapsed;
                this.miDetectSet.Visibility = System.Windows.Visibility.Collapsed;
                this.startDetect.Visibility = System.Windows.Visibility.Collapsed;
                this.miErrorMonitor.Visibility = System.Windows.Visibility.Collapsed; 
            }
            else if (this.m_nSoftMode == 1)
            {
                this.miUpgrade.Visibility = System.Windows.Visibility.Visible;
                if (vmMain != null && vmMain.SoftVersion==SoftVersion.C6C)
                {
                    this.miDetectSet.Visibility = System.Windows.Visibility.Visible;
                    this.startDetect.Visibility = System.Windows.Visibility.Visible;
                    this.miErrorMonitor.Visibility = System.Windows.Visibility.Visible; 
                }
            }
            else if (this.m_nSoftMode == 2)
            {
                if (vmMain != null && vmMain.SoftVersion == SoftVersion.C6C)
                {
                    this.miDetectSet.Visibility = System.Windows.Visibility.Visible;
                    this.startDetect.Visibility = System.Windows.Visibility.Visible;
                    this.miErrorMonitor.Visibility = System.Windows.Visibility.Visible;
                }

                this.miUpgrade.Visibility = System.Windows.Visibility.Visible;
                this.miSystemDebug.Visibility = System.Windows.Visibility.Visible;
                this.miPacket.Visibility = System.Windows.Visibility.Visible;
                
                
            }

        }

        /// <summary>
        /// Tracks letters typed anywhere in the window, including in text boxes, since the preview
        /// event runs before the focused control gets the key; base.OnPreviewKeyDown is still
        /// called so normal handling goes on.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Y:
                     // Y does not append but starts the buffer again with "y".
                     this.m_strCipher = "y"; 
                    break;
                case Key.D:
                   this.m_strCipher  = this.m_strCipher + "d";
                    break;
                // Reaching E checks the buffer without clearing it afterwards.
                case Key.E:
                   this.m_strCipher  = this.m_strCipher + "e";
                   AnalysisCipher();
                    break;
                // A and G both check the buffer and then clear it, so a sequence ending in either
                // starts fresh.
                case Key.A:
                   this.m_strCipher  = this.m_strCipher + "a";
                    AnalysisCipher();
                   this.m_strCipher = "";
                    break;
                case Key.B:
                   this.m_strCipher  = this.m_strCipher + "b";
                    break;
                case Key.U:
                    this.m_strCipher = this.m_strCipher + "u";
                     break;
                // Typing d, e, b, u, g builds "debug"; at the G the check finds "ebug" preceded by
                // "d" and calls SetSoftMode(2).
                case Key.G:
                     this.m_strCipher = this.m_strCipher + "g";
                     AnalysisCipher();
                     this.m_strCipher = "";
                     break;
                case Key.T:
                     this.m_strCipher = this.m_strCipher + "t";
                     break;
                case Key.I:
                     this.m_strCipher = this.m_strCipher + "i";
                     break;
                case Key.M:
                     this.m_strCipher = this.m_strCipher + "m";
                     break;
                // Any untracked key, such as a digit or Space, empties the buffer, so a sequence
                // only counts when its letters are typed without other keys in between.
                default:
                     this.m_strCipher = "";
                     break;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Compares the last four characters of the buffer with known words and acts on a match;
        /// buffers shorter than four characters are ignored.
        /// </summary>
        private void AnalysisCipher()
        {
            string strUnlock="";

            if (this.m_strCipher.Length < 4)
                return;

            strUnlock = this.m_strCipher.Substring(this.m_strCipher.Length - 4, 4);

            if (strUnlock == "galdefen")
            {
                SetSoftMode(1);
            }
            else if (strUnlock == "time")
            {
                if (Visibility.Visible == this.Freetime.Visibility)
                    this.Freetime.Visibility = System.Windows.Visibility.Hidden;
                else
                    this.Freetime.Visibility = System.Windows.Visibility.Visible;
            }
            else if (this.m_strCipher.Length >= 5)
            {
                if (strUnlock == "ebug")
                {
                    if (this.m_strCipher.Substring(this.m_strCipher.Length - 5, 1) == "d")
                    {
                        SetSoftMode(2);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the canvas zoom back to 1.0, its unscaled size.
        /// </summary>
        private void Set_scale_Click(object sender, RoutedEventArgs e)
        {
            this.ConnectArea.Zoom = 1.0;
        }
    }

    /// <summary>
    /// Holds the Win32 cursor-position call and the point type it fills; MainWindow's own
    /// GetCursorPos declaration uses this POINT type.
    /// </summary>
    public class KeyboardHook
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);

        /// <summary>
        /// Sequential layout with two 32-bit ints in X, Y order matches the native POINT structure,
        /// so GetCursorPos can write straight into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }
    }
}

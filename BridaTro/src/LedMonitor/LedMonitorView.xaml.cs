/*
 * Drives the LED monitoring window: it listens on the default MVVM Light messenger for requests to
 * open the monitor settings dialog and for the end of monitoring, and it shows details for the
 * device selected in the tree. The Start and Pause handlers swap which of the two buttons is
 * visible and lock the settings button while monitoring runs. The MonitorEnd message restores the
 * idle state the same way Pause does. Tree selection builds a list of localized version, packet
 * and serial lines whose content depends on the node's MonitorNodeType.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BridaTro.Controls;
using SoldeTia.LedMonitor;

namespace BridaTro.LedMonitor
{
    /// <summary>
    /// LedMonitorView.xaml 的交互逻辑
    /// </summary>
    public partial class LedMonitorView : WindowBase
    {
        public LedMonitorView()
        {
            InitializeComponent();
            // Each message is registered with this window as recipient under a string token, and
            // each registration is paired with an Unloaded handler that unregisters the same
            // token, so an unloaded window stops receiving it.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "MonitorSetDlg", PopMonitorSetDlg);
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "MonitorSetDlg");
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "MonitorEnd", MonitorEndAction);
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "MonitorEnd");

        }

        /// <summary>
        /// Switches to the monitoring state: Pause becomes the visible button and settings stay
        /// locked until Pause is clicked or a MonitorEnd message arrives.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            btnPause.Visibility = System.Windows.Visibility.Visible;
            btnStart.Visibility = System.Windows.Visibility.Collapsed;
            btnSet.IsEnabled = false;
        }

        /// <summary>
        /// Returns to the idle state; MonitorEndAction repeats the same three assignments, so both
        /// paths leave the buttons in the same state.
        /// </summary>
        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            btnPause.Visibility = System.Windows.Visibility.Collapsed;
            btnStart.Visibility = System.Windows.Visibility.Visible;
            btnSet.IsEnabled = true;
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the settings dialog modally over this window with the message payload as its
        /// DataContext; MonitorSetView casts that DataContext to MonitorSetViewModel when browsing
        /// for a report folder, so senders on this token need to pass that type.
        /// </summary>
        private void PopMonitorSetDlg(object obj)
        {
            MonitorSetView dlg = new LedMonitor.MonitorSetView() { DataContext = obj, Owner=this };
            bool retVal = dlg.ShowDialog().Value;
        }

        private void MonitorEndAction(object obj)
        {
            btnPause.Visibility = System.Windows.Visibility.Collapsed;
            btnStart.Visibility = System.Windows.Visibility.Visible;
            btnSet.IsEnabled = true;

        }

        private void tvDevice_Selected(object sender, RoutedEventArgs e)
        {
            // The node is taken from the header of the item that raised Selected; headers that are
            // not a CMonitorNodeModel are ignored.
            CMonitorNodeModel MonitorNodeModel = (e.OriginalSource as TreeViewItem).Header as CMonitorNodeModel;
            if (MonitorNodeModel != null)
            {
                // ColorSensor and Computer nodes return before the assignment at the end, so the
                // detail list keeps showing the previous node's lines.
                if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.ColorSensor ||
                    MonitorNodeModel.MonitorNodeType == MonitorNodeType.Computer)
                {
                    return;
                }
                List<string> textlist = new List<string>();
                // A send card gets the FPGA version line, joined with Factor and FirmTime by two
                // spaces each, then hardware version, firmware version and serial number lines.
                if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.SendCard)//发送卡
                {
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware + "  " +MonitorNodeModel.Factor+"  "+ MonitorNodeModel.FirmTime;
                    string strMcuHardWare = ObnoVan.MainViewModel.GetTextValue("HardwareVersion") + MonitorNodeModel.McuHardWare;
                    string strMcuFirmWare = ObnoVan.MainViewModel.GetTextValue("FirmwareVersion") + MonitorNodeModel.McuFirmWare;
                    string strSN = "SN:" + MonitorNodeModel.DeviceSN;
                    textlist.Add(strFirmware);
                    textlist.Add(strMcuHardWare);
                    textlist.Add(strMcuFirmWare);
                    textlist.Add(strSN);
                }
                else if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.HubBoard)//hub卡
                {
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware + "  " + MonitorNodeModel.Factor + "  " + MonitorNodeModel.FirmTime;
                    // Shows error packets over all packets; for example, ErrorPacket 3 and
                    // AllPacket 1200 give the label followed by 3/1200.
                    string strErrorPacket = ObnoVan.MainViewModel.GetTextValue("ErrorAllPacket") + MonitorNodeModel.ErrorPacket +"/"+  MonitorNodeModel.AllPacket;
                    textlist.Add(strFirmware);
                    textlist.Add(strErrorPacket);
                }
                else if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.LedDetect)//侦测板
                {
                    // A detection board adds the serial number after the same two lines that hub,
                    // daughter and power detection boards show.
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware + "  " + MonitorNodeModel.Factor + "  " + MonitorNodeModel.FirmTime;
                    string strErrorPacket = ObnoVan.MainViewModel.GetTextValue("ErrorAllPacket") + MonitorNodeModel.ErrorPacket +"/"+  MonitorNodeModel.AllPacket;
                    string strSN = "SN:" + MonitorNodeModel.DeviceSN;
                    textlist.Add(strFirmware);
                    textlist.Add(strErrorPacket);
                    textlist.Add(strSN);
                }
                else if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.RecvCard)//接收卡
                {
                    // Receiving cards put Factor and FirmTime on separate lines instead of on the
                    // FPGA line, and the lines are added in this order: FPGA version, serial
                    // number, Factor, FirmTime, packets, resolution, product type and chip type.
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware;
                    string strFactor =  MonitorNodeModel.Factor;
                    string strFirmTime =  MonitorNodeModel.FirmTime;
                    string strErrorPacket = ObnoVan.MainViewModel.GetTextValue("ErrorAllPacket") + MonitorNodeModel.ErrorPacket + "/" + MonitorNodeModel.AllPacket;
                    // Resolution is written as width*height, for example 128*64.
                    string strResolution=ObnoVan.MainViewModel.GetTextValue("Resolution") + MonitorNodeModel.Width+"*"+MonitorNodeModel.Height;
                    string strProducttype=ObnoVan.MainViewModel.GetTextValue("ProductType") + MonitorNodeModel.ProductType;
                    string strChiptype=ObnoVan.MainViewModel.GetTextValue("ChipType") + MonitorNodeModel.ChipType;
                    string strSN = "SN:" + MonitorNodeModel.DeviceSN;
                    
                    textlist.Add(strFirmware);
                    textlist.Add(strSN);
                    textlist.Add(strFactor);
                    textlist.Add(strFirmTime);
                    textlist.Add(strErrorPacket);
                    textlist.Add(strResolution);
                    textlist.Add(strProducttype);
                    textlist.Add(strChiptype);
                }
                else if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.DaughtBoard)//子板
                {
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware + "  " + MonitorNodeModel.Factor + "  " + MonitorNodeModel.FirmTime;
                    string strErrorPacket = ObnoVan.MainViewModel.GetTextValue("ErrorAllPacket") + MonitorNodeModel.ErrorPacket + "/" + MonitorNodeModel.AllPacket;
                    textlist.Add(strFirmware);
                    textlist.Add(strErrorPacket);
                }
                else if (MonitorNodeModel.MonitorNodeType == MonitorNodeType.PowerDetectBoard)//电源检测
                {
                    // Power detection boards show the same two lines as hub and daughter boards.
                    string strFirmware = ObnoVan.MainViewModel.GetTextValue("FPGAVersion") + MonitorNodeModel.Firmware + "  " + MonitorNodeModel.Factor + "  " + MonitorNodeModel.FirmTime;
                    string strErrorPacket = ObnoVan.MainViewModel.GetTextValue("ErrorAllPacket") + MonitorNodeModel.ErrorPacket + "/" + MonitorNodeModel.AllPacket;
                    textlist.Add(strFirmware);
                    textlist.Add(strErrorPacket);
                }
                // A fresh list is bound on each selection; List<string> raises no change
                // notifications, so later edits to it would not reach the view.
                DetailInfo.ItemsSource = textlist;
            }
        }
    }
}

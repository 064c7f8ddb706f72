/*
 * Shows error details for a device tree: the constructor reads localized labels once, and
 * selecting a tree node turns that node's error data into lines of text bound to the DetailInfo
 * list. SendCard and Computer nodes list the device names of their child error nodes. LedDetect
 * nodes show either a main card error or lines for temperature and humidity, power and viceCard
 * status.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BridaTro.Controls;
using SoldeTia.LedMonitor;
using ObnoVan;

namespace BridaTro.LedMonitor
{
    /// <summary>
    /// ErrorMonitorView.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorMonitorView : WindowBase
    {
        /// <summary>
        /// Label texts are read from the current language definition in the constructor, with the
        /// colon or exclamation suffix already appended, so the selection handler only concatenates
        /// values.
        /// </summary>
        string mainCardError;
        string temperature;
        string humidity;
        string power;
        string viceCard;
        string normal;
        string error;
        public ErrorMonitorView()
        {
            InitializeComponent();
            mainCardError = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("MainCardError")+"!";
            temperature = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingTemperature") + ":";
            humidity = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingHumidity") + ":";
            power = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingPowr") + ":";
            viceCard = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingViceCard") + ":";
            normal = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingNormal");
            error = ObnoVan.CommonViewModel.Current.LanguageDefn.GetTextValue("DetectingError");
        }
        private void tvDevice_Selected(object sender, RoutedEventArgs e)
        {
            // Selected bubbles up from nested items, so OriginalSource is the item actually
            // selected; when its Header is not a CErrorNodeModel, the as cast yields null and the
            // handler does nothing.
            CErrorNodeModel model = (e.OriginalSource as TreeViewItem).Header as CErrorNodeModel;
            if (model != null)
            {
                List<string> textlist = new List<string>();
                if (model.MonitorNodeType == MonitorNodeType.SendCard || model.MonitorNodeType == MonitorNodeType.Computer)
                {
                    for (int i = 0; i < model.ListErrorNodes.Count; i++)
                    {
                        string devicename = model.ListErrorNodes[i].DeviceName;
                        textlist.Add(devicename);
                    }
                }
                else if (model.MonitorNodeType == MonitorNodeType.LedDetect)
                {
                    // Both readings at zero are treated as the main card not reporting, so a
                    // single error line replaces the three status lines.
                    if (model.Humidity == 0 && model.Temperature == 0)
                    {
                        string strerror = mainCardError;
                        textlist.Add(strerror);
                    }
                    else
                    {
                        // Example: Temperature 25 and Humidity 40 give the temperature label and
                        // 25, then three spaces, then the humidity label and 40, all on one line.
                        string strtem = temperature + model.Temperature + "   " + humidity + model.Humidity;
                        // Power reads as normal only when it equals 2, and any other value,
                        // including 0, shows the error text; the viceCard line is normal only when
                        // CardException is 0.
                        string strvoltage = power + (model.Power == 2 ? normal : error);
                        string strror = viceCard + (model.CardException == 0 ? normal : error);
                        textlist.Add(strtem);
                        textlist.Add(strvoltage);
                        textlist.Add(strror);
                    }
                }
                // A new list is assigned on each selection, so node types not handled above get an
                // empty list, which clears the previous details.
                DetailInfo.ItemsSource = textlist;
            }
        }
    }
}

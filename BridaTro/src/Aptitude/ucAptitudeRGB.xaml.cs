/*
 * Turns messages sent under the "RGBState" token into ChangeRGB events for the host. The control
 * subscribes when it loads and unsubscribes when it unloads, so messages reach the host only while
 * it is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObnoVan;
using BridaTro.MainDevice;
using SoldeTia;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Aptitude;

using SoldeTia.Aptitude;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeRGB.xaml 的交互逻辑
    /// </summary>

    public partial class ucAptitudeRGB : UserControl
    {
        #region Public Event
        public event EventHandler ChangeRGB;
        #endregion

        #region Constructor
        public ucAptitudeRGB()
        {
            InitializeComponent();
            // Registration waits for Loaded so that the Unloaded handler added there can undo it.
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }
        private void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            #region RGB State Change
            Messenger.Default.Register<object>(this, "RGBState",
                                            (obj) =>
                                            {
                                                RGBStateChange(obj);
                                            }
                                            );
            this.Unloaded += delegate(object sender, RoutedEventArgs e)
            {
                Messenger.Default.Unregister<object>(this, "RGBState");
            };
            #endregion
        }
        #endregion

        #region Number Control
        private void RGBStateChange(object obj)
        {
            // The message payload must be a boxed int; any other type makes this cast throw.
            int num = (int)obj;
            // The number travels as the sender argument, with no event data.
            ChangeRGB(num, null);
        }
        #endregion
    }
}

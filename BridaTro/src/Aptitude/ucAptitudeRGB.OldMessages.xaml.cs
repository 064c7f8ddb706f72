/*
 * Part of ucAptitudeRGB. It declares the ChangeRGB event and, while the control is loaded, listens
 * for an error-tip token and a reset token. A string on the error token is shown in an error box.
 * A false bool on the reset token builds a ColorUtility for the parent window and calls
 * RestoreSystem, logging any exception to the console.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia;
using Aga.Diagrams;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeRGB.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudeRGB : UserControl
    {
        public event EventHandler ChangeRGB;

        public ucAptitudeRGB()
        {
            this.InitializeComponent();

            Loaded += UserControl_Loaded;
        }

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            // The same "ErrorTip" token is registered by ucAptitudePar, so one message is shown by
            // every loaded control that registered it.
            Messenger.Default.Register<object>(this, "ErrorTip", ErrorTipMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ErrorTip"); };

            Messenger.Default.Register<object>(this, "ResetSizeRaster", ResetSizeRasterMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ResetSizeRaster"); };
        }

        #region 消息

        private void ErrorTipMsg(object obj)
        {
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        private void ResetSizeRasterMsg(object obj)
        {
            // The payload must be a boxed bool; true does nothing and only false runs the restore.
            if (!((bool)obj))
            {
                try
                {
                    // ColorUtility is given the Window that contains this control, found by
                    // walking up the visual tree.
                    var vutiColor = new ColorUtility(Aga.Diagrams.VisualHelper.FindParent<Window>(this));
                    vutiColor.RestoreSystem();
                }
                catch
                {
                    Console.WriteLine("ucAptitudeRGB - > ResetSizeRasterMsg Error!!");
                }
                
            }
        }

        #endregion
    }
}

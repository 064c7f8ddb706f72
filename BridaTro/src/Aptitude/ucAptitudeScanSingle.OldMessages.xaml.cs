/*
 * Part of ucAptitudeScanSingle. It maps six messenger tokens onto its events and an error box. Two
 * pairs handle points: DrawPoint and RollbackPoint. The other pair handles scan lines: DrawPointV
 * and RollbackScanLine. A reset token raises ResetDraw, asking the user first unless its int
 * payload is 2. Every token registered on Loaded is removed by a matching Unloaded delegate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Aptitude;
using Aga.Diagrams;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// ucAptitudeScanSingle.xaml 的交互逻辑
    /// </summary>
    public partial class ucAptitudeScanSingle : UserControl
    {
        public ucAptitudeScanSingle()
        {
            this.InitializeComponent();

            Loaded += UserControl_Loaded;
        }

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            // Each token string must match exactly what the sender uses; they differ from the
            // global scan control's tokens, so the two controls do not receive each other's
            // messages.
            Messenger.Default.Register<object>(this, "ScanSingleErrorTip", ScanSingleErrorTipMsg);//Error
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ScanSingleErrorTip"); };

            Messenger.Default.Register<object>(this, "DrawSingleDot", DrawSingleDotMsg);    //Draw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "DrawSingleDot"); };

            Messenger.Default.Register<object>(this, "BackSingleLine", BackSingleLineMsg);   //BackDraw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "BackSingleLine"); };

            Messenger.Default.Register<object>(this, "ResetSingleLine", ResetSingleLineMsg);   //Reset
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ResetSingleLine"); };

            Messenger.Default.Register<object>(this, "DrawScanLine", DrawScanLineMsg);   //Draw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "DrawScanLine"); };

            Messenger.Default.Register<object>(this, "RollbackScanLine", RollbackScanLineMsg);   //Rollback
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "RollbackScanLine"); };
        }

        #region 消息

        private void ScanSingleErrorTipMsg(object obj)
        {
            // The payload must be a string; the error box is owned by the nearest parent Window.
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        private void DrawSingleDotMsg(object obj)
        {
            // The payload is passed on as the sender argument, so DrawPoint listeners find the
            // point data in sender.
            DrawPoint(obj, null);
        }

        private void BackSingleLineMsg(object obj)
        {
            // The "BackSingleLine" token raises RollbackPoint, not RollbackScanLine; the payload
            // is ignored.
            RollbackPoint(null, null);
        }

        private void ResetSingleLineMsg(object obj)
        {
            // The payload must be a boxed int; 2 resets without a prompt, and every other value
            // asks first.
            if ((int)obj == 2)
            {
                ResetDraw(null, null);
            }
            else
            {
                // ResetDraw fires only when the user answers Yes.
                var res = MessageBoxX.YesNo("Are you sure you expected to ", VisualHelper.FindParent<Window>(this));
                if (res == MessageBoxXRestoreExit.Yes)
                {
                    ResetDraw(null, null);
                }
            }
        }

        private void DrawScanLineMsg(object obj)
        {
            // The "DrawScanLine" token raises DrawPointV, forwarding the payload as sender just as
            // DrawSingleDotMsg does for DrawPoint.
            DrawPointV(obj, null);
        }

        private void RollbackScanLineMsg(object obj)
        {
            // Ignores the payload and raises the scan-line rollback with null arguments.
            RollbackScanLine(null, null);
        }

        #endregion

        /// <summary>
        /// DrawPoint and RollbackPoint serve the point tokens, while ResetDraw serves the reset
        /// token.
        /// </summary>
        public event EventHandler DrawPoint;
        public event EventHandler RollbackPoint;
        public event EventHandler ResetDraw;

        /// <summary>
        /// DrawPointV and RollbackScanLine serve the scan-line tokens; only DrawPointV carries
        /// data, in its sender.
        /// </summary>
        public event EventHandler DrawPointV;
        public event EventHandler RollbackScanLine;
    }
}

/*
 * Part of ucAptitudeScanGlobal. It turns four messenger tokens into events for drawing, rolling
 * back and resetting points, and shows error text in a box owned by the parent window. Tokens are
 * registered on Loaded and removed by matching Unloaded delegates. A reset message either resets
 * at once or first asks the user, depending on its int payload.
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
    /// ucAptitudeScanGlobal.xaml 的交互逻辑
    /// </summary>
	public partial class ucAptitudeScanGlobal : UserControl
	{
        public ucAptitudeScanGlobal()
		{
			this.InitializeComponent(); 

            Loaded += UserControl_Loaded;
		}

        void UserControl_Loaded(object sender1, RoutedEventArgs e1)
        {
            Messenger.Default.Register<object>(this, "GlobalErrorTip", GlobalErrorTipMsg); //Error
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "GlobalErrorTip"); };

            Messenger.Default.Register<object>(this, "DrawGlobalDot", DrawGlobalDotMsg);    //Draw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "DrawGlobalDot"); };

            Messenger.Default.Register<object>(this, "BackGlobalPoint", BackGlobalPointMsg);   //BackDraw
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "BackGlobalPoint"); };

            Messenger.Default.Register<object>(this, "ResetGlobalDraw", ResetGlobalDrawMsg);   //Reset
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ResetGlobalDraw"); };
        }

        /// <summary>
        /// The payload is cast to string, so senders must supply the message text.
        /// </summary>
        private void GlobalErrorTipMsg(object obj)
        {
            MessageBoxX.Error((string)obj, VisualHelper.FindParent<Window>(this));
        }

        private void DrawGlobalDotMsg(object obj)
        {
            // The message payload is forwarded as the sender argument, so DrawPoint listeners read
            // the point data from sender rather than from the args.
            DrawPoint(obj, null);
        }

        private void BackGlobalPointMsg(object obj)
        {
            // The payload is ignored; the rollback event carries no data.
            RollbackPoint(null, null);
        }

        private void ResetGlobalDrawMsg(object obj)
        {
            // The payload must be a boxed int: 2 resets without asking, and any other value shows
            // a yes/no box first.
            if ((int)obj == 2)
            {
                ResetDraw(null, null);
            }
            else
            {
                // Only a Yes answer resets; any other result leaves the drawing unchanged.
                var res = MessageBoxX.YesNo("Are you sure you expected to ", VisualHelper.FindParent<Window>(this));
                if (res == MessageBoxXRestoreExit.Yes)
                {
                    ResetDraw(null, null);
                }
            }
        }

        /// <summary>
        /// Raised from the message handlers above; only DrawPoint carries data, in its sender.
        /// </summary>
        public event EventHandler DrawPoint;
        public event EventHandler RollbackPoint;
        public event EventHandler ResetDraw;
    }
}

/*
 * Hosts the gigabit advanced window and opens its child dialogs when view models send MvvmLight
 * messages. The constructor subscribes to four message tokens. Each handler builds a dialog owned
 * by this window, passes the message payload as its DataContext and shows it modally; progress is
 * the exception and goes to CircularWaitingBoxView instead. Every registration has a matching
 * Unloaded handler that removes the same token, so messages stop reaching this window once it
 * leaves the visual tree.
 */
using GalaSoft.MvvmLight.Messaging;
using BridaTro.WorkProgress;
using System;
using System.Windows;
using ObnoVan.GigabitAdvanced;
using BridaTro.GigabitAdvanced.GigabitAptitude;
using BridaTro.Controls;
using Aga.Diagrams;

namespace BridaTro.GigabitAdvanced
{
    /// <summary>
    /// GigabitAdvancedView.xaml 的交互逻辑
    /// </summary>
    public partial class GigabitAdvancedView : WindowBase
    {
        public GigabitAdvancedView()
        {
            this.InitializeComponent();
            // The payload is passed on untyped, so whatever object the sender attaches becomes the
            // dialog's DataContext.
            Messenger.Default.Register<object>(this, "SelectGigabit", PopSelectGigabitDlg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "SelectGigabit"); };
            Messenger.Default.Register<object>(this, "SendProgress", PopSendProgress);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "SendProgress"); };
            Messenger.Default.Register<object>(this, "AptitudeSet", PopAptitudeSet);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "AptitudeSet"); };
            Messenger.Default.Register<object>(this, "GammaSet", PopGammaSetDlg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "GammaSet"); };
        }

        private void PopSelectGigabitDlg(object obj)
        {
            SelectGigabitCardView SelectGigabitCardDlg = new SelectGigabitCardView();
            // Setting Owner keeps the dialog above this window and ties its lifetime to it.
            SelectGigabitCardDlg.Owner = this;
            SelectGigabitCardDlg.DataContext = obj;
            SelectGigabitCardDlg.ShowDialog();
        }

        private void PopSendProgress(object obj)
        {
            // Any exception from showing the waiting box is written to the console and swallowed,
            // so the message sender never sees a failure.
            try
            {
                CircularWaitingBoxView.Show(obj, this);
            }
            catch
            {
                Console.WriteLine("PopSendProgress-->Exception!");
            }
        }

        private void PopAptitudeSet(object obj)
        {
            AptitudeBaseView AptitudeDlg = new AptitudeBaseView();
            AptitudeDlg.Owner = this;
            AptitudeDlg.DataContext = obj;
            bool resultvalue = AptitudeDlg.ShowDialog().Value;
        }

        private void PopGammaSetDlg(object obj)
        {
            GigabitGammaView GammaSetDlg = new GigabitGammaView();
            GammaSetDlg.Owner = this;
            GammaSetDlg.DataContext = obj;
            GammaSetDlg.ShowDialog();
        }
    }
}

/*
 * Hosts the advanced micro-adjustment window, which opens child windows when Messenger messages
 * arrive and offers a keyboard route to a debug action. Each of five tokens maps to a handler that
 * receives the message payload. For the dialog tokens, the payload becomes the new dialog's
 * DataContext and this window becomes its owner. Every registration is paired with an Unloaded
 * handler that removes just that token, so the window stops reacting once unloaded. A counter
 * follows key presses, and typing D, E, B, U, G in order calls MicroDebug on the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BridaTro.Controls;
using ObnoVan.MicroAdvanced;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.WorkProgress;
using BridaTro.MicroAdvanced.Table;
using BridaTro.Aptitude;
using BelreDor.UControl;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// MicroAdvancedView.xaml 的互動邏輯
    /// </summary>
    public partial class MicroAdvancedView : WindowBase
    {
        /// <summary>
        /// Position reached in the D-E-B-U-G key sequence: 0 means nothing matched, and 1 to 4 mean
        /// that many leading keys were typed in order.
        /// </summary>
        private Int32 My_PassCount;

        public MicroAdvancedView()
        {
            this.InitializeComponent();
            Messenger.Default.Register<Object>(this, "MicroAdvancedDebug", (Object obj) =>
            {
                PopMicroAdvancedDebug(obj);
            });
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "MicroAdvancedDebug");
            };
            Messenger.Default.Register<Object>(this, "SelectMicro", PopSelectMicroDlg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "SelectMicro");
            };
            Messenger.Default.Register<Object>(this, "SendProgress", PopSendProgress);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "SendProgress");
            };
            Messenger.Default.Register<Object>(this, "AptitudeSet", PopAptitudeSet);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "AptitudeSet");
            };
            Messenger.Default.Register<Object>(this, "GammaSet", PopGammaSetDlg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "GammaSet");
            };
            this.Loaded += MicroWindow_Loaded;
        }

        void MicroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// 查看微调表格详情
        /// </summary>
        /// <param name="obj"></param>
        private void PopMicroAdvancedDebug(Object obj)
        {
            MicroDataTableView dlg = new MicroDataTableView();
            // Owner keeps the table view above this window, and ShowDialog blocks, so this message
            // handler does not return until the dialog closes.
            dlg.Owner = this;
            dlg.DataContext = obj;
            dlg.ShowDialog();
        }

        private void PopSelectMicroDlg(Object obj)
        {
            SelectMicroView dlg = new SelectMicroView();
            dlg.Owner = this;
            dlg.DataContext = obj;
            dlg.ShowDialog();
        }

        private void PopSendProgress(Object obj)
        {
            try
            {
                // Any exception from showing the waiting box is caught and only written to the
                // console, so it does not reach the code that sent SendProgress.
                CircularWaitingBoxView.Show(obj, this);
            }
            catch
            {
                Console.WriteLine("PopSendProgress-->Exception!");
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // D always restarts the counter at 1, so D D E B U G still matches. E, B and U advance
            // it only from the preceding step, and any other or out-of-order key resets it to 0.
            // Example: D, E, X, B gives 1, 2, 0, 0.
            switch (e.Key)
            {
                case Key.D:
                    My_PassCount = 1;
                    break;
                case Key.E:
                    if (My_PassCount == 1)
                        My_PassCount = 2;
                    else
                        My_PassCount = 0;
                    break;
                case Key.B:
                    if (My_PassCount == 2)
                        My_PassCount = 3;
                    else
                        My_PassCount = 0;
                    break;
                case Key.U:
                    if (My_PassCount == 3)
                        My_PassCount = 4;
                    else
                        My_PassCount = 0;
                    break;
                case Key.G:
                    // After a match the counter stays at 4, so pressing G again repeats the debug
                    // call until another key resets it. If DataContext is not a
                    // MicroAdvancedViewModel, the as-cast yields null and the resulting exception
                    // is caught and logged.
                    if (My_PassCount == 4)
                    {
                        try
                        {
                            MicroAdvancedViewModel obj = this.DataContext as MicroAdvancedViewModel;
                            obj.MicroDebug();    
                        }
                        catch
                        {
                            Console.WriteLine("MicroDebug-->Exception!");
                        }
                    }
                    else
                        My_PassCount = 0;
                    break;
                default:
                    My_PassCount = 0;
                    break;
            }
            // Keys are never marked handled here, so the base handler and child controls still
            // receive every key, including those of the sequence.
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// 启动常规设置界面
        /// </summary>
        /// <param name="obj"></param>
        private void PopAptitudeSet(Object obj)
        {
            AptitudeBaseView dlg = new AptitudeBaseView();
            dlg.Owner = this;
            dlg.DataContext = obj;
            var ret = dlg.ShowDialog();
        }

        /// <summary>
        /// 弹出伽玛设置界面
        /// </summary>
        /// <param name="obj"></param>
        private void PopGammaSetDlg(Object obj)
        {
            // Opens the gamma dialog modally; that dialog closes itself when an On_OK message
            // arrives.
            MicroGammaView dlg = new MicroGammaView();
            dlg.Owner = this;
            dlg.DataContext = obj;
            dlg.ShowDialog();
        }
    }
}

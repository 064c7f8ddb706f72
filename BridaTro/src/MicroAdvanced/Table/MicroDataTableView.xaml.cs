/*
 * Hosts the gamma, gray and dot table controls in one window, shows a message box when a send
 * result arrives over the default messenger, and closes with a true dialog result when an "On_OK"
 * message arrives. On load it removes tab2 through tab6 from tabTools. Typing D, E, B, U, G in
 * order while the window has focus puts those five tabs back, or removes them again. Both
 * messenger registrations are dropped when the window unloads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using GalaSoft.MvvmLight.Messaging;
using Aga.Diagrams;
using BridaTro.Controls;

namespace BridaTro.MicroAdvanced.Table
{
    /// <summary>
    /// MicroDataTableView.xaml 的交互逻辑
    /// </summary>
    public partial class MicroDataTableView : WindowBase
    {
        /// <summary>
        /// Counts how many letters of the D, E, B, U, G sequence have been matched in order, from 0
        /// to 4. Any key that breaks the sequence resets it to 0.
        /// </summary>
        int My_PassCount;
        public MicroDataTableView()
        {
            InitializeComponent();
            // Gives each table control a reference to this window through its m_wOnwer field.
            ucGammaTable.m_wOnwer = this;
            ucGrayTable.m_wOnwer = this;
            ucDotTable.m_wOnwer = this;
            Messenger.Default.Register<object>(this, "SendResult", SendResultMsg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "SendResult"); };
            Messenger.Default.Register<object>(this, "On_OK", OKMsg);
            this.Unloaded += (sender, e) => { Messenger.Default.Unregister<object>(this, "On_OK"); };
            this.Loaded += new RoutedEventHandler(Window_Loaded);
        }
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tabTools.Items.Remove(tab2);
            tabTools.Items.Remove(tab3);
            tabTools.Items.Remove(tab4);
            tabTools.Items.Remove(tab5);
            tabTools.Items.Remove(tab6);
        }
        void SendResultMsg(object obj)
        {
            // The payload is unboxed as bool, so a payload of any other type throws
            // InvalidCastException.
            if ((bool)obj == true)
            {
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendSuccess"), this);
            }
            else
            {
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendFail"), this);
            }
        }
        void OKMsg(object obj)
        {
            // Setting DialogResult closes the window only when it was opened with ShowDialog. On a
            // window shown modelessly, WPF throws InvalidOperationException.
            DialogResult = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D:
                    // D restarts the sequence at 1 even in the middle of it, so typing D, D, E, B,
                    // U, G still matches.
                    My_PassCount = 1;
                    break;
                case Key.E:
                    if (My_PassCount == 1)
                    {
                        My_PassCount = 2;
                    }
                    else
                    {
                        My_PassCount = 0;
                    }
                    break;

                case Key.B:
                    if (My_PassCount == 2)
                    {
                        My_PassCount = 3;
                    }
                    else
                    {
                        My_PassCount = 0;
                    }
                    break;
                case Key.U:
                    if (My_PassCount == 3)
                    {
                        My_PassCount = 4;
                    }
                    else
                    {
                        My_PassCount = 0;
                    }
                    break;
                case Key.G:
                    // At count 4, G toggles the extra tabs. If only one tab is left they are added
                    // back, otherwise they are removed. The count stays at 4 afterwards, so each
                    // further G press toggles the tabs again until another key resets the count.
                    if (My_PassCount == 4)
                    {
                        if (tabTools.Items.Count == 1)
                        {
                            tabTools.Items.Add(tab2);
                            tabTools.Items.Add(tab3);
                            tabTools.Items.Add(tab4);
                            tabTools.Items.Add(tab5);
                            tabTools.Items.Add(tab6);
                        }
                        else
                        {
                            tabTools.Items.Remove(tab2);
                            tabTools.Items.Remove(tab3);
                            tabTools.Items.Remove(tab4);
                            tabTools.Items.Remove(tab5);
                            tabTools.Items.Remove(tab6);
                        }
                    }
                    else
                    {
                        My_PassCount = 0;
                    }
                    break;
                // Every other key resets the count, including modifier keys such as Shift.
                default:
                    My_PassCount = 0;
                    break;
            }
            // e is never marked handled, so the typed letters still reach the focused control.
            base.OnPreviewKeyDown(e);
        }

    }
}

/*
 * Hosts a six-step setup wizard that is driven by MVVM Light messages. The constructor registers
 * four tokens, removes each one on Unloaded, and connects the step controls' drawing events to a
 * single AptitudeAssistView created up front. "InterfaceLoaded" stores the wizard view model.
 * "AptitudeStep" carries a step index: the matching step control is shown and the Last, Next and
 * Finish buttons are set. "AptitudeAssist" shows the assist window, and "AptitudeFinished" sets
 * DialogResult. Step 2 reads the stored view model, so "InterfaceLoaded" has to arrive before the
 * wizard reaches that step.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;
using ObnoVan.Aptitude;

namespace BridaTro.Aptitude
{
    /// <summary>
    /// AptitudeBaseView.xaml 的交互逻辑
    /// </summary>
    public partial class AptitudeBaseView : WindowBase
    {
        /// <summary>
        /// This one assist window is shared by every step control, and both the constructor's event
        /// wiring and the step handlers refer to this instance.
        /// </summary>
        private AptitudeAssistView m_viewAptitudeAssist = null;
        /// <summary>
        /// Stays null until the "InterfaceLoaded" message arrives, and step 2 dereferences it.
        /// </summary>
        AptitudeBaseViewModel m_vmAptitudeBase = null;
        public AptitudeBaseView()
        {
            InitializeComponent();

            m_viewAptitudeAssist = new AptitudeAssistView();
            // Each registration is keyed on this window and its token. The matching Unloaded
            // handler removes it, so a closed wizard stops receiving messages from the shared
            // Messenger.Default.
            Messenger.Default.Register<object>(this, "AptitudeStep", ChangeAptitudeStep);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "AptitudeStep"); };
            Messenger.Default.Register<object>(this, "AptitudeAssist", ShowAptitudeAssist);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "AptitudeAssist"); };
            Messenger.Default.Register<object>(this, "InterfaceLoaded", InterfaceLoaded);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "InterfaceLoaded"); };
            Messenger.Default.Register<object>(this, "AptitudeFinished", AptitudeFinishedMsg);
            Unloaded += delegate { Messenger.Default.Unregister<object>(this, "AptitudeFinished"); };


            // The step controls raise events and the assist window draws them. These subscriptions
            // need the assist window created just above, and they stay bound to that instance for
            // the life of this window.
            ucStepOe.ChangeState += m_viewAptitudeAssist.ChangeState;
            ucStepSingle.DrawPoint += m_viewAptitudeAssist.DrawSingleDot;
            ucStepSingle.ResetDraw += m_viewAptitudeAssist.ResetSingleLine;
            ucStepSingle.RollbackPoint += m_viewAptitudeAssist.RollbackSingleLine;
            ucStepSingle.DrawPointV += m_viewAptitudeAssist.DrawScanLine;
            ucStepSingle.RollbackScanLine += m_viewAptitudeAssist.RollbackScanLine;
            ucStepGlobal.DrawPoint += m_viewAptitudeAssist.DrawGlobalDot;
            ucStepGlobal.ResetDraw += m_viewAptitudeAssist.ResetGlobalDraw;
            ucStepGlobal.RollbackPoint += m_viewAptitudeAssist.RollbackGlobalPoint;

            ucStepGroup.m_hDrawGroup += m_viewAptitudeAssist.DrawGroupLine;
            ucStepGroup.m_hResetDrawGroup += m_viewAptitudeAssist.ResetGroupLine;
            ucStepGroup.m_hBackDrawGroup += m_viewAptitudeAssist.RollbackGroupLine;

            ucStepClock.m_hDrawClock += m_viewAptitudeAssist.DrawClockLine;
            ucStepClock.m_hBackDrawClock += m_viewAptitudeAssist.RollbackClockLine;
            ucStepClock.m_hResetDrawClock += m_viewAptitudeAssist.ResetClockLine;

            ucStepRGB.ChangeRGB += m_viewAptitudeAssist.ChangeColorRGB;

            Loaded += AptitudeWindow_Loaded;
        }

        void AptitudeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting SizeToContent here makes the window take its size from its content once
            // loaded, instead of from any size set earlier.
            SizeToContent = SizeToContent.WidthAndHeight;//刚刚显示的时候
        }

        void InterfaceLoaded(object obj)
        {
            // The payload must be an AptitudeBaseViewModel, or the cast throws
            // InvalidCastException. A later message replaces the stored view model.
            m_vmAptitudeBase = (AptitudeBaseViewModel)obj;
        }

        //改变步骤
        private void ChangeAptitudeStep(object obj)
        {
            // The payload must be a boxed int, or the cast throws InvalidCastException. Values
            // outside 0 to 5 reach the default case and change nothing.
            int nStep = (int)obj;
            // Each case shows one step control and collapses the others, then sets the buttons.
            // Last is disabled only on step 0, and Finish replaces Next only on step 5.
            switch (nStep)
            {
                case 0:
                    {
                        ucStepPar.Visibility = Visibility.Visible;
                        ucStepOe.Visibility = Visibility.Collapsed;
                        ucStepSingle.Visibility = Visibility.Collapsed;
                        ucStepGlobal.Visibility = Visibility.Collapsed;
                        ucStepGroup.Visibility = Visibility.Collapsed;
                        ucStepClock.Visibility = Visibility.Collapsed;
                        ucStepRGB.Visibility = Visibility.Collapsed;
                        btnLast.IsEnabled = false;
                        btnNext.Visibility = Visibility.Visible;
                        btnFinish.Visibility = Visibility.Collapsed;
                    }
                    break;
                case 1:
                    ucStepPar.Visibility = Visibility.Collapsed;
                    ucStepOe.Visibility = Visibility.Visible;
                    ucStepSingle.Visibility = Visibility.Collapsed;
                    ucStepGlobal.Visibility = Visibility.Collapsed;
                    ucStepGroup.Visibility = Visibility.Collapsed;
                    ucStepClock.Visibility = Visibility.Collapsed;
                    ucStepRGB.Visibility = Visibility.Collapsed;

                    // Entering step 1 stops the assist window's scan dot, and step 5 does the
                    // same.
                    m_viewAptitudeAssist.StopScanDot();
                    btnLast.IsEnabled = true;
                    btnNext.Visibility = Visibility.Visible;
                    btnFinish.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    {
                        // When m_nScanDotType is 1 the single-dot control is shown, and any other
                        // value shows the global control. This reads m_vmAptitudeBase, so it
                        // throws NullReferenceException if "InterfaceLoaded" has not arrived yet.
                        if (m_vmAptitudeBase.MicroAdvancedData.m_nScanDotType == 1)
                        {
                            btnLast.IsEnabled = true;
                            btnNext.Visibility = Visibility.Visible;
                            btnFinish.Visibility = Visibility.Collapsed;
                            ucStepPar.Visibility = Visibility.Collapsed;
                            ucStepOe.Visibility = Visibility.Collapsed;
                            ucStepSingle.Visibility = Visibility.Visible;
                            ucStepGlobal.Visibility = Visibility.Collapsed;
                            ucStepGroup.Visibility = Visibility.Collapsed;
                            ucStepClock.Visibility = Visibility.Collapsed;
                            ucStepRGB.Visibility = Visibility.Collapsed;

                            // On entry, the assist window's drawing for the chosen mode is reset
                            // by calling the handler directly with a null sender and null
                            // arguments. Its size is then set: a fixed 256 by 256 here, or
                            // m_nLoadX by m_nLoadY from the view model in the other branch.
                            m_viewAptitudeAssist.ResetSingleLine(null, null);
                            m_viewAptitudeAssist.SetSize(new Size(256, 256));
                        }
                        else
                        {
                            btnLast.IsEnabled = true;
                            btnNext.Visibility = Visibility.Visible;
                            btnFinish.Visibility = Visibility.Collapsed;
                            ucStepPar.Visibility = Visibility.Collapsed;
                            ucStepOe.Visibility = Visibility.Collapsed;
                            ucStepSingle.Visibility = Visibility.Collapsed;
                            ucStepGlobal.Visibility = Visibility.Visible;
                            ucStepGroup.Visibility = Visibility.Collapsed;
                            ucStepClock.Visibility = Visibility.Collapsed;
                            ucStepRGB.Visibility = Visibility.Collapsed;

                            m_viewAptitudeAssist.ResetGlobalDraw(null, null);
                            m_viewAptitudeAssist.SetSize
                                (new Size
                                    (m_vmAptitudeBase.MicroAdvancedData.m_nLoadX,
                                    m_vmAptitudeBase.MicroAdvancedData.m_nLoadY));
                        }
                    }
                    break;
                case 3:
                    btnLast.IsEnabled = true;
                    btnNext.Visibility = Visibility.Visible;
                    btnFinish.Visibility = Visibility.Collapsed;
                    ucStepPar.Visibility = Visibility.Collapsed;
                    ucStepOe.Visibility = Visibility.Collapsed;
                    ucStepSingle.Visibility = Visibility.Collapsed;
                    ucStepGlobal.Visibility = Visibility.Collapsed;
                    ucStepGroup.Visibility = Visibility.Visible;
                    ucStepClock.Visibility = Visibility.Collapsed;
                    ucStepRGB.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    btnLast.IsEnabled = true;
                    btnNext.Visibility = Visibility.Visible;
                    btnFinish.Visibility = Visibility.Collapsed;
                    ucStepPar.Visibility = Visibility.Collapsed;
                    ucStepOe.Visibility = Visibility.Collapsed;
                    ucStepSingle.Visibility = Visibility.Collapsed;
                    ucStepGlobal.Visibility = Visibility.Collapsed;
                    ucStepGroup.Visibility = Visibility.Collapsed;
                    ucStepClock.Visibility = Visibility.Visible;
                    ucStepRGB.Visibility = Visibility.Collapsed;
                    break;
                case 5:
                    btnLast.IsEnabled = true;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Visible;
                    ucStepPar.Visibility = Visibility.Collapsed;
                    ucStepOe.Visibility = Visibility.Collapsed;
                    ucStepSingle.Visibility = Visibility.Collapsed;
                    ucStepGlobal.Visibility = Visibility.Collapsed;
                    ucStepGroup.Visibility = Visibility.Collapsed;
                    ucStepClock.Visibility = Visibility.Collapsed;
                    ucStepRGB.Visibility = Visibility.Visible;
                    m_viewAptitudeAssist.StopScanDot();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The message payload becomes the assist window's DataContext, so its bindings see
        /// whatever the sender passes.
        /// </summary>
        private void ShowAptitudeAssist(object obj)
        {
            if (m_viewAptitudeAssist == null)
            {
                m_viewAptitudeAssist = new AptitudeAssistView();
            }

            // WPF throws InvalidOperationException if Owner is set to a window that has not been
            // shown yet, so this message must come after the wizard is on screen. As owner, this
            // window keeps the assist window above it.
            m_viewAptitudeAssist.Owner = this;
            m_viewAptitudeAssist.DataContext = obj;
            // Show is used rather than ShowDialog, so the wizard stays usable while the assist
            // window is open.
            m_viewAptitudeAssist.Show();
        }

        private void AptitudeFinishedMsg(object obj)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. It throws
            // InvalidOperationException if the window was opened with Show.
            DialogResult = true;
        }
    }
}

/*
 * Light settings window that reacts to result messages from its view model: each send, switch,
 * lock or save message carries a bool, failures raise a localized error box, and a successful save
 * shows an info box. A SendProgress message shows a circular waiting box with the payload.
 * Keystrokes are collected into a short buffer, and when its last four characters match an
 * accepted code, the colorTemp, currentGain and btnSave controls toggle between visible and
 * collapsed. All message registrations are undone on Unloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BridaTro.Controls;

namespace BridaTro.Light
{
    /// <summary>
    /// LightView.xaml 的交互逻辑
    /// </summary>
    public partial class LightView : WindowBase
    {
        public LightView()
        {
            InitializeComponent();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "SendLight", ActionSendLight);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "SendSwitch", ActionSendSwitch);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "SendLock", ActionSendLock); 
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "SaveLight", ActionSaveLight);

            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "SendLight");
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "SendSwitch");
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "SendLock");
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "SaveLight");
            // Once the window is loaded, its height follows its content while the width stays as
            // set.
            Loaded += Window_Loaded;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, "SendProgress", SendProgressAction);
            Unloaded += (sender, e) => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<object>(this, "SendProgress");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = System.Windows.SizeToContent.Height;
        }

        private void ActionSendLight(object obj)
        {
            // The payload is unboxed to bool, so senders on these tokens need to pass a bool; true
            // means success, and for send, switch and lock it shows nothing.
            if(!(bool)obj)
            System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("LightError"), this);
        }

        private void ActionSendSwitch(object obj)
        {
            if (!(bool)obj)
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SetFail"), this);
        }

        private void ActionSendLock(object obj)
        {
            if (!(bool)obj)
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SetFail"), this);
        }

        private void ActionSaveLight(object obj)
        {
            if (!(bool)obj)
                System.Windows.MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SaveFail"), this);
            else
                System.Windows.MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SaveSuccess"), this);
        }

        private void SendProgressAction(object obj)
        {
            // Passes the payload through unchanged, with this window as the owner of the waiting
            // box.
            BridaTro.WorkProgress.CircularWaitingBoxView.Show(obj, this);
        }

        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            return;
        }


        private string m_strCipher = "";
        /// <summary>
        /// Builds the key buffer: D, E and A append letters, Y restarts the buffer as y, the
        /// main-row 0 key (Key.D0) appends a digit and checks the buffer, and any other key clears
        /// it. A appends, checks and then clears, so a sequence ending in A is tested once. For
        /// example, D, E, then Y leaves the buffer as y. The base call runs afterwards, so keys
        /// still reach normal handling.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.D:
                    m_strCipher += "d";
                    break;
                case Key.E:
                    m_strCipher += "e";
                    break;
                case Key.Y:
                    m_strCipher = "y";
                    break;
                case Key.A:
                    m_strCipher +="a";
                    AnalysisCipher();
                    m_strCipher = "";
                    break;
                case Key.D0:
                    m_strCipher += "0";
                    AnalysisCipher();
                    break;
                default:
                    m_strCipher = "";
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Tracks whether the extra controls are shown, so each match flips them rather than only
        /// showing them.
        /// </summary>
        private bool visible = false;
        private void AnalysisCipher()
        {
            // Fewer than four buffered characters cannot match, and the Substring call below would
            // throw on them, so the method returns early.
            if (m_strCipher.Length < 4)
                return;
            // Only the last four characters are compared, so earlier keys in a long buffer do not
            // block a match.
            string Cipher = m_strCipher.Substring(m_strCipher.Length - 4, 4);
            if (Cipher == "galdefen" || Cipher == "0000")
            {
                if (!visible)
                {
                    colorTemp.Visibility = Visibility.Visible;
                    currentGain.Visibility = Visibility.Visible;
                    btnSave.Visibility = Visibility.Visible;
                    visible = true;
                }
                else
                {
                    colorTemp.Visibility = Visibility.Collapsed;
                    currentGain.Visibility = Visibility.Collapsed;
                    btnSave.Visibility = Visibility.Collapsed;
                    visible = false;
                }
            }
        }
    }
}

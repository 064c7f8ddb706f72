/*
 * Gamma adjustment window. It registers for "GammaAdvanceSetDlg", which opens the advanced dialog
 * modally over this window, and for "SendProgress", which shows the circular waiting box, and
 * unregisters both on Unloaded. It also collects key presses in m_strCipher and makes btnHighSet
 * visible when the tail of that buffer matches a fixed string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;
using ObnoVan.Gamma;
using BridaTro.Properties;


namespace BridaTro.Gamma
{
    /// <summary>
    /// GammaView.xaml 的交互逻辑
    /// </summary>
    public partial class GammaView : WindowBase
    {
        public GammaView()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "GammaAdvanceSetDlg", PopAdvanceDlg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "GammaAdvanceSetDlg");
            };
            Messenger.Default.Register<object>(this, "SendProgress", SendProgressAction);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "SendProgress");
            };
        }
        private void PopAdvanceDlg(object obj)
        {
            GammaAdvanceView GammaAdvanceSetView = new GammaAdvanceView();
            GammaAdvanceSetView.DataContext = obj;
            GammaAdvanceSetView.Owner = this;
            // ChangeAdvancePar runs only when the advanced dialog closes with DialogResult true,
            // and DataContext must then be a GammaSetViewModel.
            if (GammaAdvanceSetView.ShowDialog().Value)
            {
                ((GammaSetViewModel)DataContext).ChangeAdvancePar();
            }
        }
        private void SendProgressAction(object obj)
        {
            BridaTro.WorkProgress.CircularWaitingBoxView.Show(obj, this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.proSend.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds m_strCipher from key presses: D and E append a letter, Y restarts the buffer as
        /// "y", and A appends, runs the check and then always clears the buffer; all other keys
        /// leave it unchanged. Example: Y, D, A gives "yda", which has three characters, so the
        /// check returns early and the buffer is cleared. The key still goes on to base handling,
        /// since e.Handled is never set.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                case Key.A:
                    {
                        this.m_strCipher += "a";
                        this.AnalysisCipher();
                        this.m_strCipher = "";
                        break;
                    }
                case Key.B:
                case Key.C:
                    {
                        break;
                    }
                case Key.D:
                    {
                        this.m_strCipher += "d";
                        break;
                    }
                case Key.E:
                    {
                        this.m_strCipher += "e";
                        break;
                    }
                default:
                    {
                        if (key != Key.Y)
                        {
                            break;
                        }
                        this.m_strCipher = "y";
                        break;
                    }
            }
            base.OnPreviewKeyDown(e);
        }
        private void AnalysisCipher()
        {
            // A buffer shorter than four characters cannot hold the four-character tail being
            // compared, so it is skipped.
            if (this.m_strCipher.Length < 4)
            {
                return;
            }
            if (this.m_strCipher.Substring(this.m_strCipher.Length - 4, 4) == "galdefen")
            {
                this.btnHighSet.Visibility = Visibility.Visible;
            }
        }

        private string m_strCipher = "";


    }
}

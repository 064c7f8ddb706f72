/*
 * Host window of the setup wizard, driven entirely by MVVM Light messages. The constructor
 * registers for three tokens and unregisters each one on Unloaded. "InterfaceLoaded" delivers the
 * wizard view model, which is kept in a field, and "AptitudeFinished" sets DialogResult to true,
 * which closes the window when it was opened with ShowDialog. "AptitudeAssist" is received, but
 * its handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using GalaSoft.MvvmLight.Messaging;
using BelreDor.UControl;
using ObnoVan.Aptitude;
using ObnoVan;

namespace BridaTro.GigabitAdvanced.GigabitAptitude
{
    /// <summary>
    /// AptitudeBaseView.xaml 的交互逻辑
    /// </summary>
    public partial class AptitudeBaseView : WindowBase
    {
        private AptitudeBaseViewModel m_vmAptitudeBase;
        public AptitudeBaseView()
        {
            InitializeComponent();
            Messenger.Default.Register<object>(this, "AptitudeAssist", ShowAptitudeAssist);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "AptitudeAssist");
            };
            Messenger.Default.Register<object>(this, "InterfaceLoaded", InterfaceLoaded);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "InterfaceLoaded");
            };
            Messenger.Default.Register<object>(this, "AptitudeFinished", AptitudeFinishedMsg);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "AptitudeFinished");
            };
            this.Loaded += new RoutedEventHandler(AptitudeWindow_Loaded);

        }

        void AptitudeWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // Setting this on Loaded makes the window take its size from its content rather than
            // from any size set earlier.
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        void InterfaceLoaded(object obj)
        {
            // The payload must be an AptitudeBaseViewModel, or the cast throws
            // InvalidCastException.
            m_vmAptitudeBase = (AptitudeBaseViewModel)obj;
        }

        void ShowAptitudeAssist(object obj)
        {
        }

        void AptitudeFinishedMsg(object obj)
        {
            this.DialogResult = true;
        }
    }
}

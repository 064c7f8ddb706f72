/*
 * Window for automatic screen lighting that switches between a timer page and a sensor page and
 * reports send progress from its view model. The data context must be an AutoLightViewModel, whose
 * selected timing and sensor items seed the two pages. The pages are cached, and the radio buttons
 * swap them into SelectLed. Status arrives as MVVM Light messages keyed by token and appears as a
 * waiting box or a message box until the window unloads.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using BridaTro.WorkProgress;
using SoldeTia;
using ObnoVan.Light;

namespace BridaTro.Light
{
    /// <summary>
    /// Interaction logic for AutoLightView.xaml
    /// </summary>
    public partial class AutoLightView : WindowBase
    {
        private PageSensor m_pSensor;

        private PageTiming m_pTiming;
        public AutoLightView(Object dataContext)
        {
            InitializeComponent();
            this.DataContext = dataContext;
            // Any other data context type makes the as-cast yield null, and the property access
            // then throws.
            m_pSensor = new PageSensor((this.DataContext as AutoLightViewModel).SelectSensor);
            m_pTiming = new PageTiming((this.DataContext as AutoLightViewModel).SelectTiming);

            // Each token is unregistered on Unloaded, so a closed window no longer reacts to these
            // messages.
            Messenger.Default.Register<object>(this, "SendData", MessageBox_Send);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "SendData"); };
            Messenger.Default.Register<object>(this, "SendDataResult", MessageBox_Result);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "SendDataResult"); };
            Messenger.Default.Register<object>(this, "ReadAutoLight", MessageBox_Read);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "ReadAutoLight"); };
            Messenger.Default.Register<object>(this, "Message_Tip", MessageBox_Tip);
            this.Unloaded += delegate { Messenger.Default.Unregister<object>(this, "Message_Tip"); };

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void rbtnTiming_Checked(object sender, RoutedEventArgs e)
        {
            // The bound IsTimer value can check this button as soon as DataContext is assigned,
            // before the constructor builds the pages, so the page is created here if it is still
            // missing.
            if (m_pTiming == null)
            {
                m_pTiming = new PageTiming((this.DataContext as AutoLightViewModel).SelectTiming);
            }
            // Every switch reuses the same page instance, so values entered on it survive toggling
            // between modes, and only the hosting Frame is new.
            SelectLed.Content = new Frame { Content = m_pTiming };
        }

        private void rbtnSensor_Checked(object sender, RoutedEventArgs e)
        {
            if (m_pSensor == null)
            {
                m_pSensor = new PageSensor((this.DataContext as AutoLightViewModel).SelectSensor);
            }
            SelectLed.Content = new Frame { Content = m_pSensor };
        }

        private void MessageBox_Send(object obj)
        {
            try
            {
                // Failures while showing the waiting box are caught and only written to the
                // console, so this handler never throws.
                CircularWaitingBoxView.Show(obj, this);
            }
            catch
            {
                Console.WriteLine("MessageBox_Send-->Exception!");
            }
        }

        private void MessageBox_Tip(object obj)
        {
            // A null payload throws here through ToString.
            MessageBoxX.Info(obj.ToString(), this);
        }

        private void MessageBox_Result(object obj)
        {
            // The payload must be a bool: true shows the localized success text and false the
            // failure text.
            if ((bool)obj)
                MessageBoxX.Info(ObnoVan.MainViewModel.GetTextValue("SendSuccess"), this);
            else
                MessageBoxX.Error(ObnoVan.MainViewModel.GetTextValue("SendFail"), this); ;
        }

        private void MessageBox_Read(object obj)
        {
            bool value = (bool)obj;
        }
    }
}

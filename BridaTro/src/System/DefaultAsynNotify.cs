/*
 * Progress notification: Advance adds done work to Completed and sets Message; while TimerEnable is on
 * (the default) a one-second timer rebuilds Message, so figures such as the speed keep up.
 */
using System.Diagnostics;
using System.Windows.Threading;

namespace System
{
    public class DefaultAsynNotify : BaseNotifyPropertyChanged
    {
        private readonly Stopwatch m_watch = Stopwatch.StartNew();
        private readonly DispatcherTimer m_timer;
        private double m_dTotal;
        private double m_dCompleted;
        private string m_strMessage = "";

        public DefaultAsynNotify()
        {
            m_timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            m_timer.Tick += (s, e) => SetMessage(Message);
            m_timer.Start();
        }

        public bool TimerEnable
        {
            get { return m_timer.IsEnabled; }
            set { m_timer.IsEnabled = value; }
        }

        public virtual double Total
        {
            get { return m_dTotal; }
            protected set { m_dTotal = value; OnPropertyChanged("Total"); }
        }

        public double Completed
        {
            get { return m_dCompleted; }
            private set { m_dCompleted = value; OnPropertyChanged("Completed"); }
        }

        public string Message
        {
            get { return m_strMessage; }
            protected set { m_strMessage = value; OnPropertyChanged("Message"); }
        }

        /// <summary>开始以来的秒数</summary>
        public double UsedSecond
        {
            get { return m_watch.Elapsed.TotalSeconds; }
        }

        public virtual void Advance(double work, string message = "")
        {
            Completed += work;
            SetMessage(message);
        }

        protected virtual void SetMessage(string mes)
        {
            Message = mes;
        }
    }
}

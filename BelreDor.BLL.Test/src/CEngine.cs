/*
 * Wraps a Windows Forms timer so that each Tick is forwarded to subscribers of Action. The
 * interval is set and read in milliseconds, and the timer is started, stopped and finally released
 * through Dispose.
 */
using System;
using System.Windows;
namespace BelreDor.BLL.Test
{
    class CEngine:IEngine,IDisposable
    {
        System.Windows.Forms.Timer _timer;
        #region construct
        public CEngine()
        {
            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += new EventHandler(Timer_Tick);
        }
        #endregion
        #region Timer
        void Timer_Tick(object sender, EventArgs e)
        {
            // Ticks with no subscriber are dropped silently, and the sender passed on is the timer
            // itself.
            if (this.Action != null)
            {
                Action(sender, e);
            }
        }
        #endregion
        #region interface
        public event EventHandler Action;
        public void SetScaleTime(int time)
        {
            // Windows Forms rejects an interval of zero or less with ArgumentOutOfRangeException.
            _timer.Interval = time;
        }
        public int GetScaleTime()
        {
            return _timer.Interval;
        }
        public void Start()
        {
            _timer.Start();
        }
        public void Stop()
        {
            _timer.Stop();
        }
        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
        #endregion
    }
}

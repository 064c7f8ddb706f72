/*
 * Backs the device password page. It owns the lock and delay child view models, both built on the
 * same main view model, and when the page loads it runs a background check of the USB dongle. When
 * the dongle reports OK, the worker reads page 0x10000000 of the current main unit into a model
 * kept in a field. The completion handler then runs on the UI thread, copies that model's dates,
 * hours, lock flag and password into the lock view model, and broadcasts the result on
 * "CheckDogResult". A dispatcher timer with a five-second interval and a helper that formats
 * network time into CurTime sit alongside this flow.
 */
using System;
using System.Text;
using GalaSoft.MvvmLight;
using System.ComponentModel;
using System.Windows.Input;
using ObnoVan.Commands;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using ObnoVan.Light;
using SoldeTia.Encrypt;
using ObnoVan.Utilities;

namespace ObnoVan.Encrypt
{
    public class DevicePasswordViewModel : ViewModelBase
    {
        #region Filed

        private EncryptViewModel m_vmEncrypt;
        private DelayedViewModel m_vmDelayed;
        private string m_strCurTime;

        private MainViewModel m_vmMain;
        private BackgroundWorker m_bwCheckDog;
        private DispatcherTimer m_tmTip;

        /// <summary>
        /// Assigned only on the worker path that ends with a true result, and read by the
        /// completion handler only when the result is true, so the handler always sees the object
        /// that the same run filled.
        /// </summary>
        CEncryptModel m_cReadBack; 
        #endregion

        #region Properties

        public EncryptViewModel EncryptViewModel
        {
            get { return m_vmEncrypt; }
            set
            {
                m_vmEncrypt = value; 
                OnPropertyChanged("EncryptViewModel");
            }
        }

        public DelayedViewModel DelayedViewModel
        {
            get { return m_vmDelayed; }
            set
            {
                m_vmDelayed = value;
                OnPropertyChanged("DelayedViewModel");
            }
        }

        public string CurTime
        {
            get { return m_strCurTime; }
            set
            {
                m_strCurTime = value;
                OnPropertyChanged("CurTime");
            }
        }
        #endregion

        #region Constructed 
        /// <summary>
        /// Both child view models get the same main view model, so all three act on whichever main
        /// unit is current.
        /// </summary>
        public DevicePasswordViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_vmDelayed = new DelayedViewModel(main);
            m_vmEncrypt = new EncryptViewModel(main);
            m_bwCheckDog = new BackgroundWorker();
            m_bwCheckDog.DoWork += bwCheckDog_DoWork;
            m_bwCheckDog.RunWorkerCompleted
                += bwCheckDog_RunWorkerCompleted;

            m_tmTip = new DispatcherTimer();
            // Five seconds; the timer is configured here but not started.
            m_tmTip.Interval = new TimeSpan(0, 0, 0, 5);
            m_tmTip.Tick += timeCycle;
        }

        #endregion

        #region Background

        /// <summary>
        /// Only the status returned by DecryptString decides the outcome; any other status than
        /// StatusOk ends the worker with false before the device is touched.
        /// </summary>
        private void bwCheckDog_DoWork(object sender, DoWorkEventArgs e)
        {
            CSuperDog cSuper = new CSuperDog();
            cSuper.CheckKey();
            cSuper.DecryptConst();
            if (cSuper.DecryptString() != SuperDog.DogStatus.StatusOk)
            {
                e.Result = false;
                return;
            }


             m_cReadBack = new CEncryptModel();
            // e.Result reflects the dongle check alone; whatever ReadMainEncryptState managed to
            // fill into the model is what the completion handler copies.
            ReadMainEncryptState(m_cReadBack);
            e.Result = true;     
        }

        /// <summary>
        /// Runs on the UI thread, so this is where the bound lock fields change. The dates are
        /// rebuilt from year, month and day only, which drops any time-of-day part, such as the one
        /// DateTime.Now brings in from the decode fallback.
        /// </summary>
        private void bwCheckDog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((bool)e.Result)
            {
                this.EncryptViewModel.EncryptModel.StartDate = new DateTime(m_cReadBack.StartDate.Year,
                    m_cReadBack.StartDate.Month, m_cReadBack.StartDate.Day);
                this.EncryptViewModel.EncryptModel.StartHour = m_cReadBack.StartHour;
                this.EncryptViewModel.EncryptModel.EndDate = new DateTime(m_cReadBack.EndDate.Year,
                    m_cReadBack.EndDate.Month, m_cReadBack.EndDate.Day); ;
                this.EncryptViewModel.EncryptModel.EndHour = m_cReadBack.EndHour;
                this.EncryptViewModel.EncryptModel.IsEncrypt = m_cReadBack.IsEncrypt;
                this.EncryptViewModel.EncryptModel.Password = m_cReadBack.Password;
            }
            
            // The raw result is broadcast whether the dongle check passed or not.
            Messenger.Default.Send(e.Result, "CheckDogResult");
        }

        #endregion

        #region Timer
        public void timeCycle(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fetches network time and treats a result whose text equals the fixed marker string as a
        /// failed fetch, showing the localized text instead; otherwise it shows the time as
        /// year/month/day and 24-hour hour:minute.
        /// </summary>
        private void ShowCurTime()
        {
            DateTime dtCur = CTimeMethod.GetNetDateTime();
            if (dtCur == CTimeMethod.m_dtFail)  
            {
                CurTime = "获取网络时间失败!";
                CurTime = MainViewModel.GetTextValue("CheckCodeInput");
                return;
            }

            CurTime = dtCur.ToString("yyyy/MM/dd HH:mm");
        }
        #endregion 

        #region Command

        /// <summary>
        /// Starting only when the worker is idle keeps repeated Loaded events from throwing on a
        /// busy worker.
        /// </summary>
        public ICommand LoadedCmd {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    if (!m_bwCheckDog.IsBusy)
                    {
                        m_bwCheckDog.RunWorkerAsync();
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Returns false without touching the model when no unit is usable or when opening the port
        /// or reading the page fails; otherwise it decodes the 256-byte page and returns true.
        /// </summary>
        bool ReadMainEncryptState(CEncryptModel model)
        {
            if (m_vmMain.ListMainInfo.Count == 0 ||
                !CGlobalFunction.StringIsSerialName
                (m_vmMain.GetCurMain().SerialPortName)
                || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                return false;
            }

            CGaldefenSystem cSystem = new CGaldefenSystem();
            if (!cSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                m_vmMain.GetCurMain().MainType))
            {
                return false;
            }

            byte[] byData = new byte[256];
            if (!cSystem.ReadMainPage(0x10000000,
                byData,
                256))
            {
                cSystem.CloseSerial();
                return false;
            }
            // The port is closed right after the read, so all decoding below works on the local
            // buffer only.
            cSystem.CloseSerial();
            // If any of the four password bytes 195–198 is 0xff, the unit counts as unlocked and
            // the date, hour and password fields keep their previous values.
            if (byData[195] == 0xff
                 || byData[196] == 0xff
                 || byData[197] == 0xff
                 || byData[198] == 0xff)
            {
                model.IsEncrypt = false;
            }
            else
            {
                model.IsEncrypt = true;                
                try
                {
                    // Bytes 183–185 hold the year minus 2000, the month and the day. An impossible
                    // combination, such as month 0 or day 31 in a 30-day month, makes the
                    // constructor throw, and the current local time is used instead.
                    model.StartDate = new DateTime(byData[183] + 2000, byData[184],
                        byData[185]);
                }
                catch
                {
                    model.StartDate = DateTime.Now;
                }               
                // Hours above 23 fall back to 0; e.g. a stored 30 becomes 0, while 23 stays 23.
                model.StartHour = byData[186] <= 23 ? byData[186] : 0;
                try
                {
                    model.EndDate = new DateTime(byData[189] + 2000, byData[190],
                        byData[191]);
                }
                catch
                {
                    model.EndDate = DateTime.Now;
                }             
                model.EndHour = byData[192] <= 23 ? byData[192] : 0;

                // Bytes 195–198 become the password as ASCII text; any byte above 0x7f decodes to
                // '?'.
                byte[] byPass = new byte[4];
                Array.Copy(byData, 195, byPass, 0, 4);
                model.Password = Encoding.ASCII.GetString(byPass);
            }
            return true;
        }
    }
}

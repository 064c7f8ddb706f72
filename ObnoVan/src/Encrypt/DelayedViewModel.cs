/*
 * Extends the validity period of the currently selected main unit. The send command checks the
 * entered check code, starts a background worker and hands it to a waiting-box view model along
 * with progress, success and failure texts. The worker turns the delay model into a 256-byte page
 * through the protocol class and writes it to page address 0x10000000 over the serial port. It
 * then reads the same page back and compares its start and end fields with the model. Only when
 * that comparison passes does it clear one bit of register 40 through OpenLED, and the serial
 * connection is opened and closed within each worker run.
 */
using System.Web.Script.Serialization;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using ObnoVan.Commands;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.Encrypt;
using System.Collections.Generic;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.Encrypt
{
    public class DelayedViewModel : ViewModelBase
    {
        #region Filed

        /// <summary>
        /// Holds the check code and the start and end date and hour that the page binds to; the
        /// worker thread reads this same instance while a send runs.
        /// </summary>
        private CDelayedModel m_cDelayedModel;

        private MainViewModel m_vmMain;

        /// <summary>
        /// Created once in the constructor; its IsBusy state is what keeps a second send from
        /// starting while one is still running.
        /// </summary>
        private BackgroundWorker m_bwSendData; 

        #endregion 

        #region Properties

        public CDelayedModel DelayedModel
        {
            get { return m_cDelayedModel; }
            set
            {
                m_cDelayedModel = value;
                OnPropertyChanged("DelayedModel");
            }
        }

        #endregion 

        #region Command

        /// <summary>
        /// A new command object is built on every get; it keeps no state of its own, and everything
        /// it uses lives in the fields.
        /// </summary>
        public ICommand SendCmd {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Returns quietly while a send runs, because RunWorkerAsync on a busy
                    // BackgroundWorker throws InvalidOperationException.
                    if (m_bwSendData.IsBusy)
                        return;
                    // Refuses a null, blank or shorter-than-six check code before any device
                    // access; e.g. "12345" is refused, while any string of six or more characters
                    // passes this test whatever its content.
                    if (string.IsNullOrWhiteSpace(m_cDelayedModel.CheckCode) ||
                    m_cDelayedModel.CheckCode.Length < 6)
                    {
                        string strCheckMsg = "校验码输入错误!";
                        strCheckMsg = MainViewModel.GetTextValue("CheckCodeInput");
                        // The localized message goes out on the "CheckCodeError" token to
                        // whichever view has registered for it.
                        Messenger.Default.Send<object>(strCheckMsg, "CheckCodeError");
                        return;
                    }

                    CEncryptProtocol cProtocol = new CEncryptProtocol();

                    // The worker is started before the waiting box is built, so the box receives
                    // an already running worker; the texts are added in the order sending,
                    // success, failure.
                    m_bwSendData.RunWorkerAsync();
                    List<string> lstMsg = new List<string>();
                    lstMsg.Add(MainViewModel.GetTextValue("SendingData"));
                    lstMsg.Add(MainViewModel.GetTextValue("SendSuccess"));
                    lstMsg.Add(MainViewModel.GetTextValue("SendFail"));
                    CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData,
                        lstMsg, false);
                    Messenger.Default.Send<object>(vm, "SendDelayedData");
                });
            }
        }        

        #endregion

        #region Background

        /// <summary>
        /// Runs on a pool thread; e.Result is false when there is no main unit, the current one has
        /// no valid serial port name or is not connected normally, the port fails to open, or the
        /// write or read-back fails.
        /// </summary>
        private void bwSendData_DoWork(object sender, DoWorkEventArgs e)
        {
            if (m_vmMain.ListMainInfo.Count == 0 ||
                    !CGlobalFunction.StringIsSerialName
                    (m_vmMain.GetCurMain().SerialPortName)
                    || !m_vmMain.GetCurMain().ConnectedNormal)
            {
                e.Result = false;
                return;
            }
            // The protocol class builds the 256-byte page contents from the delay model.
            CEncryptProtocol cProtocol = new CEncryptProtocol();
            byte[] byData = cProtocol.GetMainDelayedData(m_cDelayedModel);

            CGaldefenSystem cSystem = new CGaldefenSystem();
            if (!cSystem.OpenSerial(m_vmMain.GetCurMain().SerialPortName,
                m_vmMain.GetCurMain().MainType))
            {
                e.Result = false;
                return;
            }

            // Writes 256 bytes at 0x10000000 and then reads the same 256 bytes back; every failure
            // path closes the serial port before returning.
            if (!cSystem.WriteMainPage(0x10000000, byData, 256))
            {
                cSystem.CloseSerial();
                e.Result = false;
                return;
            }
            byte[] byRead = new byte[256];
            if (!cSystem.ReadMainPage(0x10000000, byRead, 256))
            {
                cSystem.CloseSerial();
                e.Result = false;
                return;
            }
            // Success is judged from the read-back contents rather than from the write's return
            // value.
            bool bRet = CheckMainEncryptState(byRead);
            e.Result = bRet;

            if (bRet)
            {
                //在延期成功后，打开LED指示
                bRet = OpenLED(cSystem);
            }

            // On the success path the port is closed only after OpenLED, which needs the same open
            // connection.
            cSystem.CloseSerial();
        }

        /// <summary>
        /// Reads page 0, takes its byte 40, clears bit 0x02 and writes the value to FPGA register
        /// 40 as the first of 128 address/value slots, of which only slot 0 is filled; e.g. a read
        /// value of 0x07 is written back as 0x05.
        /// </summary>
        bool OpenLED(CGaldefenSystem galdefen)
        {
            byte[] byAddr = new byte[128];
            byte[] byValue = new byte[128];
            byte[] byRead = new byte[256];
            galdefen.ReadMainPage(0, byRead, 256);
            byAddr[0] = 40;
            byValue[0] = (byte)(byRead[40] & ~0x02);//将对应LED的位进行清零
            return galdefen.WriteMainFpgaReg(byAddr, byValue);
        }

        /// <summary>
        /// Fails when any of bytes 195–198 is 0xff, the pattern ReadMainEncryptState treats as
        /// unlocked. It then requires bytes 183–186 to equal the start year minus 2000, month, day
        /// and hour, and bytes 189–192 the same for the end; e.g. year 2025 must read back as 25.
        /// </summary>
        bool CheckMainEncryptState(byte[] byData)
        {
            if (byData[195] == 0xff
                || byData[196] == 0xff
                || byData[197] == 0xff
                || byData[198] == 0xff)
            {
                return false;
            }

            if (m_cDelayedModel.StartDate.Year - 2000 != byData[183]
                || m_cDelayedModel.StartDate.Month != byData[184]
                || m_cDelayedModel.StartDate.Day != byData[185]
                || m_cDelayedModel.StartHour != byData[186])
            {
                return false;
            }

            if (m_cDelayedModel.EndDate.Year - 2000 != byData[189]
                || m_cDelayedModel.EndDate.Month != byData[190]
                || m_cDelayedModel.EndDate.Day != byData[191]
                || m_cDelayedModel.EndHour != byData[192])
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Only DoWork is wired here; the worker neither reports progress nor supports
        /// cancellation.
        /// </summary>
        public DelayedViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_cDelayedModel = new CDelayedModel();
            m_bwSendData = new BackgroundWorker();

            m_bwSendData.DoWork += bwSendData_DoWork;
        }
    }
}

/*
 * Backs the lock panel, where one background worker serves two commands and the calculate flag
 * picks between them when DoWork runs. With the flag set, the worker gets network time and derives
 * a check code from the start, end and current date-hours and the password. It stores that code in
 * the model as twelve hex digits. Without the flag, it locks or unlocks the current main unit over
 * its serial port through the device password helper, as IsEncrypt selects. Each command hands the
 * running worker and three localized texts to a waiting box sent on "SendProgress".
 */
using System;
using System.Text;
using System.Web.Script.Serialization;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using ObnoVan.Commands;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.Encrypt;
using ObnoVan.Light;
using System.Collections.Generic;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.Encrypt
{
    public class EncryptViewModel : ViewModelBase
    {
        #region Field

        /// <summary>
        /// The bound model holding the dates, hours, password, lock flag and computed check code;
        /// both the UI thread and the worker read it.
        /// </summary>
        private CEncryptModel m_cEncryptModel;
        /// <summary>
        /// Set by the check-code command before it starts the worker; DoWork reads it to choose
        /// computing a check code over locking or unlocking, and both of DoWork's paths reset it to
        /// false.
        /// </summary>
        private bool calculate; 

        private MainViewModel m_vmMain;
        /// <summary>
        /// One worker for both commands, so a running lock, unlock or calculation blocks starting
        /// any other.
        /// </summary>
        private BackgroundWorker m_bwSendData; 

        #endregion

        #region Properties

        public CEncryptModel EncryptModel
        {
            get { return m_cEncryptModel; }
            set
            {
                m_cEncryptModel = value;
                OnPropertyChanged("EncryptModel");
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// IsEncrypt decides both the worker's action and the texts shown: true locks the unit and
        /// uses the Encrypting set, false unlocks it and uses the Decrypting set.
        /// </summary>
        public ICommand EncryptChangedCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // A click while any job of this worker is running, including a check-code
                    // calculation, is ignored with no message.
                    if (!m_bwSendData.IsBusy)
                    {
                        m_bwSendData.RunWorkerAsync();

                        List<string> lstMsg = new List<string>();
                        if (m_cEncryptModel.IsEncrypt)
                        {
                            string strPreMsg = "正在加密设备...";
                            strPreMsg = MainViewModel.GetTextValue("Encrypting");
                            string strSucMsg = "设备加密成功";
                            strSucMsg = MainViewModel.GetTextValue("EncryptSuccess");
                            string strFailMsg = "设备加密失败";
                            strFailMsg = MainViewModel.GetTextValue("EncryptFail");

                            lstMsg.Add(strPreMsg);
                            lstMsg.Add(strSucMsg);
                            lstMsg.Add(strFailMsg);
                        }
                        else
                        {
                            string strPreMsg = "正在解密设备...";
                            strPreMsg = MainViewModel.GetTextValue("Decrypting");
                            string strSucMsg = "设备解密成功";
                            strSucMsg = MainViewModel.GetTextValue("DecryptSuccess");
                            string strFailMsg = "设备解密失败";
                            strFailMsg = MainViewModel.GetTextValue("DecryptFail");
                            lstMsg.Add(strPreMsg);
                            lstMsg.Add(strSucMsg);
                            lstMsg.Add(strFailMsg);
                        }

                        CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData,
                               lstMsg, false);
                        Messenger.Default.Send<object>(vm, "SendProgress");
                    }
                });
            }
        }

        public ICommand CalculateCheckCodeCmd
        {
            get
            {
                return new DelegateCommand<object>((param) =>
                {
                    // Password must be non-null and exactly four characters long; e.g. "12a" is
                    // refused with the SNError text and nothing starts.
                    if (m_cEncryptModel.Password.Length != 4)
                    {
                        string strCheckMsg = "SN输入错误!";
                        strCheckMsg = MainViewModel.GetTextValue("SNError");
                        Messenger.Default.Send<object>(strCheckMsg, "CheckCodeError");
                        return;
                    }

                    // If the worker is busy, nothing starts and no waiting box is shown.
                    if (!m_bwSendData.IsBusy)
                    {
                        calculate = true;
                        m_bwSendData.RunWorkerAsync();

                        List<string> lstMsg = new List<string>();
                        string strPreMsg = "正在计算验证码...";
                        strPreMsg = MainViewModel.GetTextValue("CalculateVerificationCode");
                        string strSucMsg = "生成验证码成功";
                        strSucMsg = MainViewModel.GetTextValue("VerificationCodeSuccess");
                        // The failure text refers to network time because CalculateCheckCode
                        // returns false only when network time is unavailable.
                        string strFailMsg = "获取网络时间失败,请检查网络";
                        strFailMsg = MainViewModel.GetTextValue("NetTimeError");
                        lstMsg.Add(strPreMsg);
                        lstMsg.Add(strSucMsg);
                        lstMsg.Add(strFailMsg);

                        CircularWaitingBoxViewModel vm = new CircularWaitingBoxViewModel(m_bwSendData,
                            lstMsg,
                            false);
                        Messenger.Default.Send<object>(vm, "SendProgress");
                    }
                });
            }
        }
        #endregion

        #region Background

        /// <summary>
        /// Any exception from either path becomes a false result, so RunWorkerCompleted sees no
        /// Error. The choice between locking and unlocking uses IsEncrypt as it stands when DoWork
        /// runs.
        /// </summary>
        private void bwSendData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (calculate)
                {
                    e.Result = CalculateCheckCode();
                    calculate = false;
                }
                else
                {
                    if (m_cEncryptModel.IsEncrypt)
                    {
                        e.Result = EncryMainDevice();
                    }
                    else
                    {
                        e.Result = DecryptDevice();
                    }
                }
            }
            catch
            {
                e.Result = false;
                calculate = false;
            }
        }
        #endregion

        #region Fun

        /// <summary>
        /// 计算设备的加密信息
        /// </summary>
        /// <param name="dtCur">计算验证码所用到的当前时间</param>
        /// <returns>返回验证码</returns>
        byte[] CalculateCheckCode(DateTime dtCur)
        {
            CEncryptProtocol cProtocol = new CEncryptProtocol();

            // Each time is packed as four bytes, with the hour in byte 0 and the year minus 2000
            // in byte 3; e.g. year offset 30, month 6, day 1 and hour 14 give {14, 1, 6, 30}.
            byte[] byTime = new byte[4];
            byTime[3] = (byte)(m_cEncryptModel.StartDate.Year - 2000);
            byTime[2] = (byte)m_cEncryptModel.StartDate.Month;
            byTime[1] = (byte)m_cEncryptModel.StartDate.Day;
            byTime[0] = (byte)(m_cEncryptModel.StartHour);

            byte[] byTime1 = new byte[4];
            byTime1[3] = (byte)(m_cEncryptModel.EndDate.Year - 2000);
            byTime1[2] = (byte)m_cEncryptModel.EndDate.Month;
            byTime1[1] = (byte)m_cEncryptModel.EndDate.Day;
            byTime1[0] = (byte)(m_cEncryptModel.EndHour);

            // byTime3 is the only input taken from the clock; the start time, end time and
            // password come from the model.
            byte[] byTime3 = new byte[4];
            byTime3[3] = (byte)(dtCur.Year - 2000);
            byTime3[2] = (byte)dtCur.Month;
            byTime3[1] = (byte)dtCur.Day;
            byTime3[0] = (byte)(dtCur.Hour);

            // With no password, the four bytes stay 0xff, the same pattern ReadMainEncryptState
            // reads as unlocked; otherwise the bytes are the password's ASCII codes.
            byte[] byPassWord = new byte[4] { 0xff, 0xff, 0xff, 0xff };
            if (!string.IsNullOrWhiteSpace(m_cEncryptModel.Password))
            {
                byPassWord = Encoding.ASCII.GetBytes(m_cEncryptModel.Password);
            }

            return cProtocol.GetCheckCode(byTime, byTime1, byTime3, byPassWord);
        }

        /// <summary>
        /// Returns false only when network time cannot be obtained, which it detects by the time's
        /// text matching the fixed marker; otherwise it stores the code in the model and returns
        /// true.
        /// </summary>
        bool CalculateCheckCode()
        {
            DateTime dtCur = CTimeMethod.GetNetDateTime();
            if (dtCur != CTimeMethod.m_dtFail)
            {
                byte[] byCheck1 = CalculateCheckCode(dtCur);
                // Bytes 5 down to 0 are printed as two lowercase hex digits each, so {0x01, 0x02,
                // 0x03, 0x04, 0x05, 0x06} becomes "060504030201"; this needs at least six bytes
                // back from the protocol class.
                EncryptModel.CheckCode
                    = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}", byCheck1[5], byCheck1[4],
                        byCheck1[3], byCheck1[2], byCheck1[1], byCheck1[0]);

                byte[] byCode = new byte[6];
                for (int i = 0; i < byCode.Length; i++)
                {
                    byCode[i] = (byte)(byCheck1[i] ^ 0x71);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same guard as the other device paths: no unit, an invalid port name or an
        /// abnormal connection gives false before any port is opened.
        /// </summary>
        bool EncryMainDevice()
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

            CDevicePasswordMethod cPassword = new CDevicePasswordMethod();
            bool bRet = cPassword.EncryptDevice(cSystem, m_cEncryptModel);

            // The port is closed after the helper returns, whatever its result, and that result is
            // passed straight through.
            cSystem.CloseSerial();
            return bRet;
        }

        bool DecryptDevice()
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

            CDevicePasswordMethod cPassword = new CDevicePasswordMethod();
            // Unlocking passes only the open connection to the helper; nothing from the model is
            // sent.
            bool bRet = cPassword.DecryptDevice(cSystem);

            cSystem.CloseSerial();
            return bRet;
        } 
        #endregion

        /// <summary>
        /// Only DoWork is wired; no completion handler is attached here.
        /// </summary>
        public EncryptViewModel(MainViewModel main)
        {
            m_vmMain = main;
            m_cEncryptModel = new CEncryptModel();
            m_bwSendData = new BackgroundWorker();

            m_bwSendData.DoWork += bwSendData_DoWork;
        }
    }
}

/*
 * Sends the selected resolution to every connected main unit. The command starts a background
 * worker that first reports progress, so that Free drops to false. It then parses the selection
 * text into width and height and loads the matching .bin file from the application's Config\EDID
 * folder. For each unit with a valid serial port name and a normal connection, it opens the port,
 * writes the resolution page and the file contents, and closes the port. On completion, the
 * boolean result goes out on "SendEdid" and Free returns to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using System.Web.Script.Serialization;
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.IO;
using ObnoVan.Utilities;

namespace ObnoVan.Edid
{
    public class EdidViewModel : ViewModelBase
    {
        #region Field

        private string m_strSelectEdid;
        /// <summary>
        /// True while idle; the progress handler sets it false on the UI thread and the completion
        /// handler sets it true again, so a view can bind to it.
        /// </summary>
        private bool m_bFree;

        private MainViewModel m_vmMain;
        private BackgroundWorker m_bwSend;
        #endregion

        #region Properties

        public string SelectEdid
        {
            get { return m_strSelectEdid; }
            set
            {
                m_strSelectEdid = value;
                OnPropertyChanged("SelectEdid");
            }
        }

        public bool Free
        {
            get { return m_bFree; }
            set
            {
                m_bFree = value;
                OnPropertyChanged("Free");
            }
        }
        #endregion

        #region Constructed
        public EdidViewModel(MainViewModel main)
        {
            m_vmMain = main;
            // The default selection is "1024 * 768", which GetEdidString splits back into "1024"
            // and "768".
            m_strSelectEdid = string.Format("{0:d} * {1:d}", 1024, 768);
            SendEdidCmd = new RelayCommand(ExecuteSendEdid);

            Free = true;
            m_bwSend = new BackgroundWorker();
            m_bwSend.WorkerReportsProgress = true;
            m_bwSend.WorkerSupportsCancellation = true;
            m_bwSend.DoWork += bwSend_DoWork;
            m_bwSend.ProgressChanged += bwSend_ProgressChanged;
            m_bwSend.RunWorkerCompleted += bwSend_RunWorkerCompleted;
        }
        #endregion

        #region Command

        [ScriptIgnore]
        public RelayCommand SendEdidCmd { get; private set; }
        private void ExecuteSendEdid()
        {
            // Ignores the command while a send runs, because a busy BackgroundWorker throws on
            // RunWorkerAsync.
            if (!m_bwSend.IsBusy)
            {
                m_bwSend.RunWorkerAsync();
            }
        }

        #endregion

        #region Fun

        private bool SendEdid()
        {
            //以下内容为根据分辨率获取EDID的配置文件
            try
            {
                // For "1024 * 768", the file is Config\EDID\1024X768.bin under the application
                // base directory; a missing file ends the send with false before any unit is
                // touched.
                string[] strResolving = GetEdidString(m_strSelectEdid);
                string szEdidFile = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Config\\EDID\\" +
                        (string)strResolving[0] + "X" + (string)strResolving[1] + ".bin";

                if (!File.Exists(szEdidFile))
                {
                    return false;
                }
                byte[] byFile = File.ReadAllBytes(szEdidFile);

                CEdidMethod cEdid = new CEdidMethod();
                bool bRet = false;
                // Units that fail the port-name or connection test are skipped. bRet turns true
                // only after a unit has received both writes, so a list with no eligible unit
                // gives false.
                for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                {
                    if (CGlobalFunction.StringIsSerialName
                        (m_vmMain.ListMainInfo[i].SerialPortName)
                        && m_vmMain.ListMainInfo[i].ConnectedNormal)
                    {
                        CGaldefenSystem cSystem = new CGaldefenSystem();
                        if (!cSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName,
                            m_vmMain.ListMainInfo[i].MainType))
                        {
                            // A port that fails to open ends the whole loop with false, so units
                            // later in the list receive nothing.
                            return false;
                        }

                        if (!cEdid.SendResolveToMain(cSystem, Convert.ToInt32(strResolving[0]),
                            Convert.ToInt32(strResolving[1])))
                        {
                            cSystem.CloseSerial();
                            return false;
                        }

                        if (!cEdid.SendEdidToMain(cSystem, byFile))
                        {
                            cSystem.CloseSerial();
                            return false;
                        }
                        bRet = true;
                        cSystem.CloseSerial();
                    }
                }
                return bRet;
            }
            catch
            {
                // Any exception ends the send with false, e.g. a non-numeric piece from
                // Convert.ToInt32, a file read error or a missing height piece.
                Console.WriteLine("SendEdid-->Exception!");
                return false;
            }

        }
        #endregion

        #region BackgroundWorker
        private void bwSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // Progress 0 is reported only so that the progress handler runs on the UI thread and
            // clears Free before the long send begins.
            m_bwSend.ReportProgress(0);
            e.Result = SendEdid();
        }

        private void bwSend_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Messenger.Default.Send(e.Result, "SendEdid");
            Free = true;
        }

        private void bwSend_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Free = false;
        }
        #endregion

        /// <summary>
        /// Splits on '*', '@', '.' and space and drops empty pieces; e.g. "1920 * 1080 @ 60" gives
        /// {"1920", "1080", "60"}, and SendEdid uses only the first two.
        /// </summary>
        private string[] GetEdidString(string item)
        {
            string[] Buffer = item.Split(new char[] { '*', '@', '.', ' ' });
            List<string> lstRet = new List<string>();
            foreach (string strItem in Buffer)
            {
                if (strItem != string.Empty)
                    lstRet.Add(strItem.Trim());
            }
            return lstRet.ToArray();
        }
    }
}

/*
 * View model that builds a 256-entry gamma table and sends or saves it to every connected main
 * controller. CalculateGamma rebuilds GammaModel.ListGammaData at construction, on UpdateGammaData
 * and in ChangeAdvancePar. The advanced dialog receives a copy of AdvanceModel through the
 * messenger, so edits reach the model only when ChangeAdvancePar copies them back. Send and save
 * share one BackgroundWorker, whose boolean argument selects save (true) or send (false). A
 * progress box view model is handed that worker through the "SendProgress" message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using SoldeTia.Gamma;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ObnoVan.Utilities;
using ObnoVan.WorkProgress;

namespace ObnoVan.Gamma
{
    public class GammaSetViewModel : ViewModelBase
    {
        #region 数据
        /// <summary>
        /// The GammaModel setter raises change notification, but the constructor writes the field
        /// directly.
        /// </summary>
        CGammaModel m_cGammaModel = null;
        public CGammaModel GammaModel
        {
            get { return m_cGammaModel ; }
            set
            {
                m_cGammaModel = value;
                OnPropertyChanged("GammaModel");
            }
        }
        [XmlIgnore]
        MainViewModel m_vmMain = null;
        /// <summary>
        /// The copy edited by the advanced dialog, and the source that ChangeAdvancePar reads.
        /// </summary>
        CGammaAdvanceModel m_cCurAdvanceModel = null;
        /// <summary>
        /// One worker serves both send and save, so only one of them runs at a time.
        /// </summary>
        BackgroundWorker m_bwSend = null;
        #endregion

        #region 构造函数
        public GammaSetViewModel(MainViewModel mainViewModel)
        {
            m_cGammaModel = new CGammaModel();
            // Runs before m_vmMain is set; CalculateGamma reads only m_cGammaModel.
            CalculateGamma();
            m_vmMain = mainViewModel;
            m_cCurAdvanceModel = new CGammaAdvanceModel();
            AdvanceDlg = new RelayCommand(ExecuteAdvanceDlg);
            UpdateGammaData = new RelayCommand(ExecuteUpdateGammaData);
            SendGammaData = new RelayCommand(ExecuteSendGammaData);
            SaveGammaData = new RelayCommand(ExecuteSaveGammaData);

            #region 后台更新数据
            m_bwSend = new BackgroundWorker();
            m_bwSend.WorkerReportsProgress = true;
            m_bwSend.WorkerSupportsCancellation = true;
            m_bwSend.DoWork += new DoWorkEventHandler(bwSend_DoWork);
            m_bwSend.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwSend_RunWorkerCompleted);
            #endregion
        }
        #endregion

        #region 打开IHG高级设置对话框
        [ScriptIgnore]
        public RelayCommand AdvanceDlg { get; private set; }
        void ExecuteAdvanceDlg()
        {
            // The dialog gets a fresh copy of AdvanceModel each time it opens, so earlier
            // unapplied edits are dropped.
            m_cCurAdvanceModel = new CGammaAdvanceModel(m_cGammaModel.AdvanceModel);
            Messenger.Default.Send<Object>(m_cCurAdvanceModel, "GammaAdvanceSetDlg");
        }
        #endregion

        #region 更新Gamma校正值
        [ScriptIgnore]
        public RelayCommand UpdateGammaData { get; private set; }
        /// <summary>
        /// 更新Gamma校正值
        /// </summary>
        void ExecuteUpdateGammaData()
        {
            CalculateGamma();
        }
        #endregion

        #region 发送Gamma校正数据
        [ScriptIgnore]
        public RelayCommand SendGammaData { get; private set; }
        void ExecuteSendGammaData()
        {
            // Does nothing with no controllers listed, and ignores the request while a send or
            // save is running.
            if (m_vmMain.ListMainInfo.Count == 0)
                return;
            if (m_bwSend.IsBusy) return;
            // The worker starts before the progress box exists. The box gets the texts in this
            // order: in progress, success, failure.
            m_bwSend.RunWorkerAsync(false);
            List<string> listText = new List<string>();
            listText.Add(MainViewModel.GetTextValue("SendingData"));
            listText.Add(MainViewModel.GetTextValue("SendSuccess"));
            listText.Add(MainViewModel.GetTextValue("SendFail"));
            CircularWaitingBoxViewModel circularProgress = new CircularWaitingBoxViewModel(m_bwSend, listText, false);
            Messenger.Default.Send<object>(circularProgress, "SendProgress");
        }
        #endregion

        #region 保存Gamma校正数据
        [XmlIgnore]
        public RelayCommand SaveGammaData { get; private set; }
        void ExecuteSaveGammaData()
        {
            if (m_vmMain.ListMainInfo.Count == 0)
                return;
            if (m_bwSend.IsBusy) return;
            m_bwSend.RunWorkerAsync(true);
            List<string> listText = new List<string>();
            listText.Add(MainViewModel.GetTextValue("SavingData"));
            listText.Add(MainViewModel.GetTextValue("SaveSuccess"));
            listText.Add(MainViewModel.GetTextValue("SaveFail"));
            CircularWaitingBoxViewModel circularProgress = new CircularWaitingBoxViewModel(m_bwSend, listText, false);
            Messenger.Default.Send<object>(circularProgress, "SendProgress");
        }
        #endregion

        #region 发送Gamma数据BackGroundWork方法
        void bwSend_DoWork(object sender, DoWorkEventArgs e)
        {
            // true saves the table on the controller, and false only sends it.
            bool bSave = (bool)(e.Argument);
            CGammaMethod cGammaMethod = new CGammaMethod();
            CGaldefenSystem galdefenSystem = new CGaldefenSystem();
            bool bRet = true;
            int nCount = 0;
            for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
            {
                // Entries whose port name is not a serial name, that are not connected, or whose
                // port fails to open are skipped. Skipped entries neither count nor mark a
                // failure.
                if (!CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) ||
                    !m_vmMain.ListMainInfo[i].ConnectedNormal ||
                    !galdefenSystem.OpenSerial(m_vmMain.ListMainInfo[i].SerialPortName, m_vmMain.ListMainInfo[i].MainType))
                    continue;
                // A failed send makes the whole result false, but the loop still continues to the
                // remaining controllers.
                if (!cGammaMethod.SendGammaToMain(galdefenSystem, m_cGammaModel, bSave))
                    bRet = false;
                // The port is closed after each controller, whether its send succeeded or not.
                galdefenSystem.CloseSerial();
                nCount++;
            }
            // With two controllers, one skipped and one succeeding, the result is true; if none
            // could be opened, it is false.
            e.Result = (bRet && nCount > 0);
        }
        #endregion

        #region 发送Gamma数据BackGroundWork完成方法
        void bwSend_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion

        #region 调整Gamma参数
        public void ChangeAdvancePar()
        {
            // Copies the dialog's edited settings into the model, then rebuilds the table from
            // them.
            m_cGammaModel.AdvanceModel = new CGammaAdvanceModel(m_cCurAdvanceModel);
            CalculateGamma();
        }
        #endregion

        #region Gamma计算公式
        public void CalculateGamma()
        {
            double[] fValue = new double[256];
            double fMM = 1;
            // Level 2 scales the curve to 0.25, level 1 to 0.75, and any other level keeps the
            // full scale.
            switch (m_cGammaModel.GammaLevel)
            { 
                case 2:
                    fMM = 0.25;
                    break;
                case 1:
                    fMM = 0.75;
                    break;
                default:
                    break;
            }
            for (int i = 0; i <= 255; i++)
            {
                // Worked example with EndValue 255, GammaValue 22 and full scale: i = 128 gives
                // 255 * (128 / 255)^2.2 ≈ 55.98.
                double dValue = m_cGammaModel.AdvanceModel.EndValue * Math.Pow(i * 1.0 / 255, m_cGammaModel.GammaValue / 10.0) * fMM;
                int nResult = (int)dValue;
                // A fractional value is rounded up, so 55.98 becomes 56, except at i = 1 and i =
                // 255, which are truncated.
                if ((dValue % 1 != 0) && (i != 255) && (i != 1))
                    nResult++;
                fValue[i] = nResult;
            }
            if (m_cGammaModel.AdvanceModel.IsLine)
               fValue = Liner(fValue);
            ObservableCollection<CGammaData> listGamma = new ObservableCollection<CGammaData>();
            for (int i = 0; i <= 255; i++)
            {
                CGammaData cGammaData = new CGammaData();
                cGammaData.NO = i;
                // Red, green and blue receive the same value. A new collection replaces
                // ListGammaData rather than updating it in place.
                cGammaData.RED = cGammaData.GREEN = cGammaData.BLUE = (int)fValue[i];
                listGamma.Add(cGammaData);
            }
            m_cGammaModel.ListGammaData = listGamma;
        }
        #endregion

        #region 曲线线性化
        private double[] Liner(double[] data)
        {
            // Entry 1 becomes StartValue, and the array is changed in place and returned. From
            // index 2, each entry that is not above its predecessor is raised to predecessor + 1,
            // and the walk continues. Past index 10, the first rising entry stops it. With
            // StartValue 3 and entries 2 to 4 equal to 1, 1 and 7, entries 2 and 3 become 4 and 5,
            // and 7 is kept.
            data[1] = m_cGammaModel.AdvanceModel.StartValue;
            for (int i = 2; i < data.Length; i++)
            {
                if (data[i - 1] >= data[i])
                {
                    data[i] = data[i - 1] + 1;
                }
                else if (i > 10) break;
            }
            return data;
        }
        #endregion
    }
}

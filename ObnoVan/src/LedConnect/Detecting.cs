/*
 * Polls LED hardware state on a fixed interval and turns it into UI refreshes, power-state
 * commands and an error summary. StartDetecting runs a blocking loop. Every 60 seconds it queues
 * three steps, one after another, on the synchronization context captured at construction: a
 * refresh message, the power-protection check and the temperature/humidity scan. The power check
 * walks every shape on every main-card port and sends a power command over each connected main
 * card's serial port only when the overall state flips. The scan rebuilds a main card → port →
 * scan card tree of faulty nodes and an error-count string on MainViewModel.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.LedConnect;
using SoldeTia.LedMonitor;

namespace ObnoVan.LedConnect
{
    public class Detecting
    {
        /// <summary>
        /// Loop flag for StartDetecting. StopDetecting clears it, and the loop ends only after the
        /// current sleep and pass finish.
        /// </summary>
        private bool isRun;

        MainViewModel mainviewModel;
        /// <summary>
        /// Last power state seen by UpdatePowerProtect: true means no shape was found outside CLOSE
        /// (or nothing has been checked yet), false means at least one was; commands go out only
        /// when this changes.
        /// </summary>
        private bool PowerError;
        private CLedConnectMethod ui;
        private CGaldefenSystem galdefen;
        private ObservableCollection<CErrorNodeModel> m_listErrorNodes;
        private int mainCardError;
        private int viceCardError;
        private int powerError;
        private int stateError;
        /// <summary>
        /// Milliseconds to sleep before each polling pass.
        /// </summary>
        private int reFlashTime = 60000;

        private bool errorState;
        private string mainControl;
        /// <summary>
        /// A scan card whose last report is at least this many milliseconds old counts as a
        /// main-card error.
        /// </summary>
        private int MainCardTimeOut = 120000;
        private long time;
        /// <summary>
        /// Captured on the thread that constructs Detecting, so construction must happen on a
        /// thread with a synchronization context, or FromCurrentSynchronizationContext throws
        /// InvalidOperationException.
        /// </summary>
        readonly TaskScheduler _syncContextTaskScheduler =
           TaskScheduler.FromCurrentSynchronizationContext();

        public Detecting(MainViewModel model)
        {
            PowerError = true;
            this.mainviewModel = model;
            ui = new CLedConnectMethod();
            galdefen = new CGaldefenSystem();
            mainControl = CommonViewModel.Current.LanguageDefn.GetTextValue("Main");
            time = DateTime.Now.Ticks;
        }
        public void StartDetecting()
        {
            isRun = true;
            while (isRun)
            {
                Thread.Sleep(reFlashTime);
                // Each step is queued on the captured context and waited on before the next, so
                // the three run in order. If StartDetecting ran on that same context's thread,
                // Wait would block the very thread the task needs, so it has to be called from
                // another thread.
                Task.Factory.StartNew(() => UpdateUI(), new CancellationTokenSource().Token, TaskCreationOptions.None, _syncContextTaskScheduler).Wait();
                Task.Factory.StartNew(() => UpdatePowerProtect(), new CancellationTokenSource().Token, TaskCreationOptions.None, _syncContextTaskScheduler).Wait();
                Task.Factory.StartNew(() => TemperatureAndHumidityDetect(), new CancellationTokenSource().Token, TaskCreationOptions.None, _syncContextTaskScheduler).Wait(); ;
            }
        }

        public void StopDetecting()
        {
            isRun = false;
            PowerError = true;
        }

        private void UpdateUI()
        {
            Messenger.Default.Send<Object>(null, "UpdateLedConnect");
        }
       
        /// <summary>
        /// Returns at the first shape whose Power is not CLOSE. Trace: PowerError starts true; a
        /// pass finds such a shape, calls SendLight(false) and sets it false; later passes in the
        /// same state send nothing; once every shape is CLOSE again, SendLight(true) goes out and
        /// the flag returns to true.
        /// </summary>
        private void UpdatePowerProtect()
        {
            for (int i = 0; i < mainviewModel.LedConnectData.Count; i++)
            {           
                for (int j = 0; j < mainviewModel.LedConnectData[i].MainPortData.Length; j++)
                { 
                    foreach (ShapeBase pShape in mainviewModel.LedConnectData[i].MainPortData[j].ListShapes)
                    {
                        //电源保护 0正常 1异常 断开主卡 2关电源
                        if (pShape.Power != (int)ShapeBase.PowerControll.CLOSE)
                        {
                            if (PowerError)
                            {
                                SendLight(false);
                            }
                            PowerError = false;                           
                            return;
                        }
                    }
                }
            }
            if (!PowerError)
            {
                SendLight(true);
            }
            PowerError = true;
        }

        private void SendLight(bool power)
        {
            foreach (var main in mainviewModel.ListMainInfo)
            {
                // CloseSerial runs after every main card, including ones skipped as not connected
                // or whose port failed to open, so the single galdefen instance is released before
                // the next card.
                if (main.ConnectedNormal && galdefen.OpenSerial(main.SerialPortName, main.MainType))
                {
                    ui.SendPowerStateParameter(galdefen, power, mainviewModel.detectSetModel.SpecialLight);
                }
                galdefen.CloseSerial();
            }
        }

        private void TemperatureAndHumidityDetect()
        {
            // Current time in milliseconds (10,000 ticks per millisecond); pShape.LastTime must
            // use the same unit for the timeout test to hold.
            time = DateTime.Now.Ticks / 10000;
            mainCardError = 0;
            viceCardError = 0;
            powerError = 0;
            stateError = 0;
            
            m_listErrorNodes = new ObservableCollection<CErrorNodeModel>();
            for (int i = 0; i < mainviewModel.LedConnectData.Count; i++ )
            {
                CErrorNodeModel pBController = new CErrorNodeModel();
                // ListMainInfo is indexed with the same i as LedConnectData, so it must be in the
                // same order and have at least as many entries, or this throws.
                pBController.DeviceName = mainControl + "-" + mainviewModel.ListMainInfo[i].DeviceIndex + " (" + mainviewModel.ListMainInfo[i].SerialPortName + ")";
                pBController.MonitorNodeType = MonitorNodeType.TYPE_MAIN_CARD;
                for (int j = 0; j < mainviewModel.LedConnectData[i].MainPortData.Length; j++)
                {
                    CErrorNodeModel pPortNumber = new CErrorNodeModel();
                    pPortNumber.DeviceName = "Port-" + (j + 1);
                    pPortNumber.MonitorNodeType = MonitorNodeType.TYPE_PORT_NUMBER;

                    foreach (ShapeBase pShape in mainviewModel.LedConnectData[i].MainPortData[j].ListShapes)
                    {
                        errorState = false;
                        CErrorNodeModel pScanCard = new CErrorNodeModel();
                        pScanCard.DeviceName = "ScanCard-" + (pShape.Index + 1);
                        pScanCard.m_Index = pShape.Index;
                        pScanCard.MonitorNodeType = MonitorNodeType.TYPE_VICE_CARD;
                        // Example: time 500000 and LastTime 370000 give 130000 ≥ 120000, so the
                        // card is treated as offline; humidity and temperature both 0 also count
                        // as no data. An offline card adds only to mainCardError and skips the
                        // checks below, while an online card can add to several counters at once.
                        if(time - pShape.LastTime >= MainCardTimeOut || (pShape.Humidity == 0 && pShape.Temperature == 0))                     
                        {
                            errorState = true;
                            mainCardError++;
                        }
                        else 
                        {
                            //阈值保护
                            if (pShape.Humidity > mainviewModel.detectSetModel.ThresholdHumidity || pShape.Temperature > mainviewModel.detectSetModel.ThresholdTemperature)
                            {
                                errorState = true;
                                stateError++;
                            }
                            //电源保护 0正常 1异常 断开主卡 2关电源
                            if (pShape.Power != (int)ShapeBase.PowerControll.CLOSE)
                            {
                                errorState = true;
                                powerError++;
                            }
                            //副卡接触不良
                            if (pShape.CardException == (int)ShapeBase.CardState.ERROR)
                            {                             
                                errorState = true;
                                viceCardError++;
                            }
                        }
                        // Only faulty scan cards get their readings copied into the tree; ports
                        // and main cards are added below only when they hold a faulty child, so a
                        // fault-free pass yields an empty collection.
                        if(errorState)
                        {
                            pScanCard.Humidity = pShape.Humidity;
                            pScanCard.Temperature = pShape.Temperature;
                            pScanCard.Power = pShape.Power;
                            pScanCard.CardException = pShape.CardException;
                             pPortNumber.ListErrorNodes.Add(pScanCard);
                        }                              
                    }
                    if (pPortNumber.ListErrorNodes.Count > 0)
                    {
                        pBController.ListErrorNodes.Add(pPortNumber);
                    }
                }
                if(pBController.ListErrorNodes.Count > 0)
                {
                    m_listErrorNodes.Add(pBController);
                }               
            }

            // A new collection replaces the previous one on every pass instead of being edited in
            // place.
            mainviewModel.ListErrorNodes = m_listErrorNodes;
             
            if (mainCardError != 0 || viceCardError != 0 || powerError != 0 || stateError != 0)
            {
                // Format is main/vice/power/threshold, e.g. two offline cards plus one over
                // threshold give "2/0/0/1"; the string is emptied when all four counts are zero.
                mainviewModel.CurErrorNum = mainCardError + "/" + viceCardError + "/" + powerError + "/" +stateError;
            }
            else
            {
                mainviewModel.CurErrorNum = string.Empty;
            }            
        }                          
    }
}

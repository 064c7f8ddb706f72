/*
 * Polls LED controllers over serial ports and shows what is attached to each one as a tree of
 * CMonitorNodeModel nodes. StartMonitor runs a BackgroundWorker pass. The pass opens each
 * connected port from the main view model. It reads the main device pages, then probes the card
 * chain behind each of the four outputs: DMX, scan and VCS cards under the TWO_C5 software
 * version, and distributors, their eight outputs and micro modules otherwise. The worker fills the
 * shared m_listCurMonitor and m_listReport under locks. The completion handler publishes the tree,
 * optionally appends the reports to a daily file, and either starts another pass or sends
 * "MonitorEnd". Stopping only clears m_bRuning, which the probe loops check between reads.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeTia.LedMonitor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using SoldeTia;
using System.Xml.Serialization;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Resources;
using ObnoVan.Commands;
using ObnoVan.Utilities;

namespace ObnoVan.LedMonitor
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class LedMonitorViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the grid's tree. The completion handler replaces it with a whole new
        /// collection instead of editing it, so the view gets one change notification per pass.
        /// </summary>
        private ObservableCollection<CMonitorNodeModel> m_listMonitorNodes;
        /// <summary>
        /// The <see cref="ListMonitorNodes" /> property's name.
        /// </summary>
        public ObservableCollection<CMonitorNodeModel> ListMonitorNodes
        {
            get
            {
                return m_listMonitorNodes;
            }
            set
            {
                m_listMonitorNodes = value;
                // Raised on every assignment, even when the same collection is assigned again.
                OnPropertyChanged("ListMonitorNodes");
            }
        }

        /// <summary>
        /// Settings for a pass: the per-type flags choose which card types are probed, Report and
        /// ReportPath control the text report, and MonitorCount decides whether passes repeat.
        /// </summary>
        private CMonitorSetModel m_cMonitorSetModel;
        /// <summary>
        /// The <see cref="MonitorSetModel" /> property's name.
        /// </summary>
        public CMonitorSetModel MonitorSetModel
        {
            get
            {
                return m_cMonitorSetModel;
            }
            set
            {
                m_cMonitorSetModel = value;
                OnPropertyChanged("MonitorSetModel");
            }
        }

        private bool m_isC6C;
        /// <summary>
        /// The <see cref="IsC6C" /> property's name.
        /// </summary>
        public bool IsC6C
        {
            get
            {
                return m_isC6C;
            }
            set
            {
                m_isC6C = value;
                OnPropertyChanged("IsC6C");
            }
        }

        /// <summary>
        /// Source of ListMainInfo, the list of serial ports and connection states scanned at the
        /// start of every pass.
        /// </summary>
        private MainViewModel m_vmMain;
        /// <summary>
        /// Runs each monitoring pass off the calling thread. A new pass is started from its own
        /// completion handler while monitoring continues.
        /// </summary>
        private BackgroundWorker m_bwMonitor;
        /// <summary>
        /// Holds one device tree per port probed in the current pass. It is recreated at the start
        /// of each pass and read by the completion handler. Adds are made under a lock on the list
        /// itself.
        /// </summary>
        private ObservableCollection<CMonitorNodeModel> m_listCurMonitor;
        /// <summary>
        /// Holds one report string per successfully probed device in the current pass. It is locked
        /// both when the worker adds to it and when the completion handler writes and clears it.
        /// </summary>
        private List<string> m_listReport;

        /// <summary>
        /// Stores the main view model and settings, binds the three commands and wires the worker.
        /// Nothing is read from hardware until StartMonitor is executed.
        /// </summary>
        public LedMonitorViewModel(MainViewModel main, CMonitorSetModel set)
        {
            m_vmMain = main;
            m_cMonitorSetModel = set;

            StartMonitor = new RelayCommand(ExecuteStartMonitror);
            StopMonitor = new RelayCommand(ExecuteStopMonitor);
            MonitorSetDlg = new RelayCommand(ExecuteMonitorSetDlg);

            m_listMonitorNodes = new ObservableCollection<CMonitorNodeModel>();

            m_bwMonitor = new BackgroundWorker();
            m_bwMonitor.WorkerReportsProgress = true;
            // The worker's own cancellation is enabled, but stopping in this class goes through
            // the m_bRuning flag, which the probe loops poll.
            m_bwMonitor.WorkerSupportsCancellation = true;
            m_bwMonitor.DoWork += new DoWorkEventHandler(bwMonitor_DoWork);
            m_bwMonitor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwMonitor_RunWorkerCompleted);
        }

        /// <summary>
        /// Adds two fixed sample nodes, one device and one distributor, directly to the displayed
        /// collection so the grid can be checked without hardware.
        /// </summary>
        void TestData()
        { // 测试把数据显示到grid中。
            CMonitorNodeModel mm = new CMonitorNodeModel();
            mm.DeviceName = ("测试1");
            mm.MonitorNodeType = MonitorNodeType.DEVICE;
            m_listMonitorNodes.Add(mm);

            CMonitorNodeModel port = new CMonitorNodeModel();
            port.DeviceName = "测试2";
            port.MonitorNodeType = MonitorNodeType.DISTRIBUTOR;
            m_listMonitorNodes.Add(port);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It first counts the usable ports and returns early if
        /// there are none, then probes each usable port in turn.
        /// </summary>
        private void bwMonitor_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int count = 0;
                // A port counts only when its name passes StringIsSerialName and its entry reports
                // ConnectedNormal. The same test is repeated in the second loop, so both loops
                // select the same entries.
                for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                {
                    if (CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                    {
                        count++;
                    }
                }

                // With no usable port the pass ends here. m_bRuning and the two lists are left as
                // they were, and the completion handler decides from the flag's current value.
                if (count == 0)
                {
                    return;
                }

                // Set before any probing because every inner loop in MonitorLedInfo returns as
                // soon as this flag is false.
                m_bRuning = true;

                // Fresh lists for every pass, so the completion handler only sees devices found in
                // this pass.
                m_listCurMonitor = new ObservableCollection<CMonitorNodeModel>();
                m_listReport = new List<string>();

                // nId numbers the usable ports 0, 1, 2… in list order. For example, with entries
                // COM3 (connected), COM4 (not connected) and COM5 (connected), COM3 gets 0 and
                // COM5 gets 1.
                int nId = 0;
                for (int i = 0; i < m_vmMain.ListMainInfo.Count; i++)
                {
                    if (CGlobalFunction.StringIsSerialName(m_vmMain.ListMainInfo[i].SerialPortName) && m_vmMain.ListMainInfo[i].ConnectedNormal)
                    {
                        threadHelper helper = new threadHelper();
                        helper.nId = nId;
                        helper.strSerial = m_vmMain.ListMainInfo[i].SerialPortName;
                        helper.mainType = m_vmMain.ListMainInfo[i].MainType;
                        nId++;
                        // Called directly rather than on a new thread, so ports are probed one
                        // after another on the worker thread.
                        MonitorThread((object)helper);
                    }
                }

                // The completion handler does not read Result; it relies on m_bRuning instead.
                e.Result = true;
            }
            catch
            {
                // Any exception in the loop ends the pass with Result false. Devices already added
                // to m_listCurMonitor stay there for the completion handler.
                Console.WriteLine("bwMonitor_DoWork-->Exception!");
                e.Result = false;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started the worker when that thread has
        /// a synchronization context, so the collection swap below reaches the UI from there.
        /// </summary>
        private void bwMonitor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // After a stop, the flag is false and this pass's partial results are not shown or
                // saved.
                if (m_bRuning)
                {
                    ObservableCollection<CMonitorNodeModel> nodeMain = new ObservableCollection<CMonitorNodeModel>();
                    for (int i = 0; i < m_listCurMonitor.Count; i++)
                    {
                        // Each device tree from the worker is wrapped in a new node built through
                        // the copy constructor before it reaches the view.
                        nodeMain.Add(new CMonitorNodeModel(m_listCurMonitor[i]));
                    }
                    // Assigning through the property, not the field, raises the change
                    // notification the grid binds to.
                    ListMonitorNodes = nodeMain;

                    if (m_cMonitorSetModel.Report)
                    {
                        // Locks the same list object the worker locks when adding, so writing and
                        // clearing cannot interleave with an add.
                        lock (m_listReport)
                        {
                            for (int i = 0; i < m_listReport.Count; i++)
                            {
                                // Each device's report is appended separately. The file name
                                // depends only on the current day, so repeated passes accumulate
                                // in the same file.
                                SaveReportFile(m_listReport[i]);
                            }
                            m_listReport.Clear();
                        }
                    }
                }

                // If MonitorCount is 0 there is a single pass and then "MonitorEnd" is sent. If it
                // is nonzero, passes repeat until StopMonitor or ClosingCommand clears m_bRuning;
                // the next completion then sends "MonitorEnd".
                if (m_cMonitorSetModel.MonitorCount == 0 || !m_bRuning)
                {
                    Messenger.Default.Send<object>(null, "MonitorEnd");
                }
                else
                {
                    // Starting again inside this handler works because the worker no longer
                    // reports busy when RunWorkerCompleted is raised.
                    m_bwMonitor.RunWorkerAsync();
                }
            }
            catch
            {
                Console.WriteLine("bwMonitor_RunWorkerCompleted-->Exception!");
            }
        }

        /// <summary>
        /// Takes an object and unboxes it to a threadHelper. It opens the port with its main type,
        /// runs one full probe, and calls CloseSerial whether or not the open succeeded.
        /// </summary>
        private void MonitorThread(object obj)
        {
            threadHelper helper = (threadHelper)obj;
            CGaldefenSystem galdefen = new CGaldefenSystem();
            if (galdefen.OpenSerial(helper.strSerial,helper.mainType))
            {
                #region 监控

                // The probe's success flag is not used here; a failed probe just leaves no entry
                // in m_listCurMonitor for this port.
                MonitorLedInfo(galdefen);

                #endregion
            }
            galdefen.CloseSerial();
        }

        /// <summary>
        /// Builds one device tree for an open port and appends it and its report to the shared
        /// lists only after the whole chain has been walked. It returns false without adding
        /// anything if the main pages can't be read, the device type is unknown, monitoring is
        /// stopped mid-walk, or any exception occurs.
        /// </summary>
        private bool MonitorLedInfo(CGaldefenSystem galdefen)
        {
            try
            {
                CMonitorNodeModel NodeMain = new CMonitorNodeModel();
                // ReadMain both fills NodeMain and validates the model byte, so an unrecognised
                // device yields no tree at all.
                if (!ReadMain(galdefen, NodeMain))
                {
                    return false;
                }

                {
                    // The report starts from an empty string with the device block, and each node
                    // found below is appended in discovery order.
                    string strReport = GenReportString("", NodeMain);
                    // Output index i (0 to 3) maps to the labels "Port A" to "Port D".
                    string[] strPort = { "A", "B", "C", "D" };
                    // Indexed by the distributor type byte tried below, not by position. Type 0x01
                    // selects "T4" and type 0x03 selects "T41".
                    string[] strDistributor = { "T3", "T4", "GTM", "T41" };

                    // The software version fixes the topology that is probed: cascaded scan cards
                    // per port, or distributors with micro modules.
                    if (CConstant.m_softVersion == SoftVersion.TWO_C5)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            CMonitorNodeModel NodePort = new CMonitorNodeModel();
                            NodePort.MonitorNodeType = MonitorNodeType.PORT;
                            NodePort.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
                            NodePort.DeviceName = ("Port " + strPort[i]);
                            // Walks up to 256 cascaded positions per port and ends at the first
                            // position where neither a scan card nor a VCS card answers.
                            for (int j = 0; j < 256; j++)
                            {
                                // Checked once per position, so a stop takes effect after at most
                                // the reads for the current position.
                                if (!m_bRuning)
                                {
                                    return false;
                                }

                                bool bGotDmx = false;
                                CMonitorNodeModel NodeDmx = new CMonitorNodeModel();
                                {
                                    // DMX is probed first. When it answers, a scan card found at
                                    // the same position is nested under the DMX node instead of
                                    // under the port.
                                    if (m_cMonitorSetModel.Dmx)
                                    {
                                        bGotDmx = ReadDmx(galdefen, i, j, NodeDmx);
                                        if (bGotDmx)
                                        {
                                            NodePort.ListMonitorNodes.Add(NodeDmx);

                                            strReport = GenReportString(strReport, NodeDmx);
                                        }
                                    }
                                }

                                CMonitorNodeModel NodeScan = new CMonitorNodeModel();
                                // The first enabled scan type that answers wins, in the order S35,
                                // S38, S51, S53, S55, S58, S60, S65, S30. The byte passed to
                                // ReadScan is the type code sent to the hardware, for example 0
                                // for S35 and 4 for S38. A NodeScan that failed one read is reused
                                // for the next type.
                                if (m_cMonitorSetModel.S35 && ReadScan(galdefen, 0, i, j, NodeScan))
                                {
                                    // ReadScan does not set a name, so it is set here from the
                                    // type and the 1-based position; j = 0 gives "S35:1".
                                    NodeScan.DeviceName = ("S35:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S38 && ReadScan(galdefen, 4, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S38:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S51 && ReadScan(galdefen, 1, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S51:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S53 && ReadScan(galdefen, 3, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S53:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S55 && ReadScan(galdefen, 5, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S55:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S58 && ReadScan(galdefen, 2, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S58:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S60 && ReadScan(galdefen, 9, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S60:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S65 && ReadScan(galdefen, 10, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S65:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else if (m_cMonitorSetModel.S30 && ReadScan(galdefen, 7, i, j, NodeScan))
                                {
                                    NodeScan.DeviceName = ("S30:") + (j + 1).ToString();
                                    if (bGotDmx)
                                    {
                                        NodeDmx.ListMonitorNodes.Add(NodeScan);
                                    }
                                    else
                                    {
                                        NodePort.ListMonitorNodes.Add(NodeScan);
                                    }

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                                else
                                {
                                    // VCS is the last fallback. If it is disabled or does not
                                    // answer, the port's walk ends here, even when a DMX node was
                                    // just added at this position.
                                    if (!m_cMonitorSetModel.Vcs || !ReadVcs(galdefen, i, j, NodeScan))
                                    {
                                        break;
                                    }

                                    // Overwrites the name ReadVcs already set with the same text.
                                    NodeScan.DeviceName = ("Vcs:") + (j + 1).ToString();
                                    // VCS nodes are attached to the port directly, never under a
                                    // DMX node.
                                    NodePort.ListMonitorNodes.Add(NodeScan);

                                    strReport = GenReportString(strReport, NodeScan);
                                }
                            }

                            // Ports with nothing found are left out of the device tree.
                            if (NodePort.ListMonitorNodes.Count != 0)
                            {
                                NodeMain.ListMonitorNodes.Add(NodePort);
                            }
                        }
                    }
                    else
                    {
                        // Non-TWO_C5 topology: each port can have up to 16 cascaded distributors.
                        // Each distributor has 8 outputs, and each output has up to 256 micro
                        // modules.
                        for (int i = 0; i < 4; i++)
                        {
                            CMonitorNodeModel NodePort = new CMonitorNodeModel();
                            NodePort.MonitorNodeType = MonitorNodeType.PORT;
                            NodePort.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
                            NodePort.DeviceName = ("Port " + strPort[i]);
                            for (int j = 0; j < 16; j++)
                            {
                                // Checked before each distributor, in addition to the check inside
                                // the micro loop.
                                if (!m_bRuning)
                                {
                                    return false;
                                }

                                CMonitorNodeModel NodeDistributor = new CMonitorNodeModel();
                                NodeDistributor.MonitorNodeType = MonitorNodeType.DISTRIBUTOR;
                                NodeDistributor.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();

                                // Type 0x01 is tried first and 0x03 second. If neither answers at
                                // position j, the walk of this port ends, so later distributor
                                // positions are not probed.
                                byte byDistributor = 0x01;
                                if (!ReadDistributor(galdefen, byDistributor, i, j, NodeDistributor))
                                {
                                    byDistributor = 0x03;
                                    if (!ReadDistributor(galdefen, byDistributor, i, j, NodeDistributor))
                                    {
                                        break;
                                    }
                                }
                                // The name joins the localized "Distributor" text, the type label
                                // and the 1-based position. Type 0x01 at j = 0 gives
                                // "<Distributor>-T4:1".
                                NodeDistributor.DeviceName = (MainViewModel.GetTextValue("Distributor") + string.Format("-{0}:{1}", strDistributor[byDistributor], j + 1));
                                // The distributor is added to the port before its outputs are
                                // probed, so it appears even if no output has a micro module.
                                NodePort.ListMonitorNodes.Add(NodeDistributor);
                                strReport = GenReportString(strReport, NodeDistributor);

                                // Each of the 8 distributor outputs gets a SIGNAL node named
                                // "Sign:1" to "Sign:8". SwitchDisPortEx selects that output before
                                // its micro modules are read, because ReadMicro itself is not
                                // given the output number.
                                for (int k = 0; k < 8; k++)
                                {
                                    CMonitorNodeModel NodeDisPort = new CMonitorNodeModel();
                                    NodeDisPort.MonitorNodeType = MonitorNodeType.SIGNAL;
                                    NodeDisPort.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
                                    NodeDisPort.DeviceName = ("Sign:") + (k + 1).ToString();

                                    // 监控微棒之前先切换分配器的端口
                                    galdefen.SwitchDisPortEx(byDistributor, j, k);

                                    // For each position m the enabled micro types are tried in a
                                    // fixed order. The first that answers adds a node, and
                                    // continue moves on to m + 1.
                                    for (int m = 0; m < 256; m++)
                                    {
                                        // Checked before each micro position, which is the finest
                                        // point at which a stop is noticed.
                                        if (!m_bRuning)
                                        {
                                            return false;
                                        }

                                        // 支持多种型号的微棒
                                        {
                                            // Each enabled type gets its own NodeMicro, so a
                                            // failed read for one type leaves nothing behind for
                                            // the next type tried.
                                            if (m_cMonitorSetModel.Micro1Dot5)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 1, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 1.5:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro1Dot6)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 2, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 1.6:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro1Dot7)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 7, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 1.7:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro1Dot8)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 8, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 1.8:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro1Dot9)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 2, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 1.9:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro2Dot2)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 4, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 2.2:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro2Dot3)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 5, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 2.3:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro2Dot4)
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 6, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 2.4:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            // The number passed to ReadMicro is the type code sent
                                            // to the hardware, 9 here and 10 for 3B.
                                            if (m_cMonitorSetModel.Micro3a) // 3A微棒
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 9, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 3A:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }

                                            if (m_cMonitorSetModel.Micro3b) // 3B微棒
                                            {
                                                CMonitorNodeModel NodeMicro = new CMonitorNodeModel();
                                                if (ReadMicro(galdefen, 10, i, j, k, m, NodeMicro))
                                                {
                                                    NodeMicro.DeviceName = ("Micro 3B:") + string.Format("{0}", m + 1);
                                                    NodeDisPort.ListMonitorNodes.Add(NodeMicro);

                                                    strReport = GenReportString(strReport, NodeMicro);
                                                    continue;
                                                }
                                            }
                                        }
                                        // Reached only when no enabled micro type answered at
                                        // position m, which ends this output's walk.
                                        break;
                                    }

                                    // Outputs with no micro module are left out; the distributor
                                    // node itself was already added.
                                    if (NodeDisPort.ListMonitorNodes.Count != 0)
                                    {
                                        NodeDistributor.ListMonitorNodes.Add(NodeDisPort);
                                    }
                                }
                            }

                            if (NodePort.ListMonitorNodes.Count != 0)
                            {
                                NodeMain.ListMonitorNodes.Add(NodePort);
                            }
                        }
                    }

                    // One report string per device is added only after the full walk completes, so
                    // a stopped or failed probe adds no report.
                    lock (m_listReport)
                    {
                        m_listReport.Add(strReport);
                    }
                }

                // The finished tree is published to the shared list last. A failure anywhere above
                // leaves this port without an entry.
                lock (m_listCurMonitor)
                {
                    m_listCurMonitor.Add(NodeMain);
                }

                return true;
            }
            catch
            {
                Console.WriteLine("MonitorLedInfo-->Exception!");
                // Any exception discards this device's partial tree and report.
                return false;
            }
        }

        /// <summary>
        /// Fills two 128-entry register arrays, address and data. Only entries 0 and 60 are set and
        /// the rest stay zero. Both arrays are written to the main FPGA with WriteMainFpgaReg,
        /// whose success flag is returned.
        /// </summary>
        private bool ClearMainPortBuffer(CGaldefenSystem galdefen)
        {
            byte[] AddrReg = new byte[128];
            byte[] DataReg = new byte[128];

            AddrReg[0] = 0x23;
            DataReg[0] = 0x40;
            AddrReg[60] = 0x23;
            DataReg[60] = 0x01;

            return galdefen.WriteMainFpgaReg(AddrReg, DataReg);
        }

        /// <summary>
        /// Reads two 256-byte pages from the main device and fills NodeMain from fixed offsets. It
        /// returns false if either read fails or byte 1 is not one of the known model codes;
        /// NodeMain is left partly filled on that unknown-code path.
        /// </summary>
        private bool ReadMain(CGaldefenSystem galdefen, CMonitorNodeModel NodeMain)
        {
            byte[] bytTemp = new byte[256];
            // If this first read fails, the condition below still short-circuits and the second
            // page is not requested.
            bool bRet = galdefen.ReadMainPage(0x10000000, bytTemp, 256);

            byte[] bytExtend = new byte[256];
            if (!bRet || !galdefen.ReadMainPage(0x00, bytExtend, 256))
            {
                return false;
            }

            NodeMain.MonitorNodeType = MonitorNodeType.DEVICE;
            NodeMain.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();

            // Byte 1 selects the model name. For example, 0x02 gives "C6" and 0x20 gives "MDEA3".
            // Any other value rejects the device.
            if (bytTemp[1] == 0x00)
            {
                NodeMain.DeviceName = ("C5A");
            }
            else if (bytTemp[1] == 0x01)
            {
                NodeMain.DeviceName = ("C5");
            }
            else if (bytTemp[1] == 0x02)
            {
                NodeMain.DeviceName = ("C6");
            }
            else if (bytTemp[1] == 0x10)
            {
                NodeMain.DeviceName = ("MDEA2");
            }
            else if (bytTemp[1] == 0x11)
            {
                NodeMain.DeviceName = ("MDEA2PLUS");
            }
            else if (bytTemp[1] == 0x12)
            {
                NodeMain.DeviceName = ("MDEA1");
            }
            else if (bytTemp[1] == 0x20)
            {
                NodeMain.DeviceName = ("MDEA3");
            }
            else
            {
                return false;
            }

            byte[] temp = new byte[6];
            // Bytes 2 to 7 are taken as a 6-character ASCII identifier.
            System.Array.Copy(bytTemp, 2, temp, 0, 6);
            NodeMain.DeviceIdentifier = (System.Text.Encoding.ASCII.GetString(temp));

            // Subtracting 48 turns an ASCII digit into its value, so the bytes '2' and '1' give
            // "V2.1".
            NodeMain.McuHardWare = string.Format("V{0}.{1}", bytTemp[8] - 48, bytTemp[9] - 48);
            // Byte 24 is appended as a decimal number; 3 turns "C6" into "C6-3".
            NodeMain.DeviceName = NodeMain.DeviceName + "-" + bytTemp[24];
            NodeMain.McuFirmWare = string.Format("V{0}.{1}", bytTemp[0x80] - 48, bytTemp[0x81] - 48);
            // Bytes 0x82 to 0x87 are printed as two-digit numbers for year, month, day, hour,
            // minute and second, with "20" placed before the year.
            NodeMain.McuFirmWare += string.Format("   20{0:d02}-{1:d02}-{2:d02} {3:d02}:{4:d02}:{5:d02}", bytTemp[0x82], bytTemp[0x83], bytTemp[0x84], bytTemp[0x85], bytTemp[0x86], bytTemp[0x87]);

            temp = new byte[4];
            System.Array.Copy(bytTemp, 195, temp, 0, 4);
            // The serial number is 4 ASCII bytes starting at offset 195 of the first page.
            NodeMain.DeviceSN = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[8];
            // Firmware, firmware time and factory fields come from the second page, at offsets
            // 160, 190 and 168.
            System.Array.Copy(bytExtend, 160, temp, 0, 8);
            NodeMain.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            // Reuses the 8-byte buffer from the firmware read; Array.Copy overwrites all 8 bytes.
            System.Array.Copy(bytExtend, 190, temp, 0, 8);
            NodeMain.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[4];
            System.Array.Copy(bytExtend, 168, temp, 0, 4);
            NodeMain.Factor = (System.Text.Encoding.ASCII.GetString(temp));

            // The port buffer clear is sent twice and both results are ignored, so a failed write
            // does not fail ReadMain.
            for (int i = 0; i < 2; ++i)
            {
                ClearMainPortBuffer(galdefen);
            }

            return true;
        }

        /// <summary>
        /// Reads a page with page type 1 at cascade position nIndex on output nPort and fills a DMX
        /// node. It returns false if the read fails and leaves NodeDmx untouched in that case.
        /// </summary>
        private bool ReadDmx(CGaldefenSystem galdefen, int nPort, int nIndex, CMonitorNodeModel NodeDmx)
        {
            // Dmx信息包括：固件类型，固件日期，出厂日期
            byte[] bytTemp = new byte[256];
            bool bRet = galdefen.ReadScanPage(nPort, nIndex, 1, 0, 0, false, bytTemp);
            if (!bRet)
            {
                return false;
            }

            NodeDmx.Port = nPort;
            NodeDmx.MonitorNodeType = MonitorNodeType.DMX;
            NodeDmx.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
            // The name uses the 1-based position, so nIndex 0 gives "Dmx 1".
            NodeDmx.DeviceName = ("Dmx " + (nIndex + 1));

            byte[] temp = new byte[8];
            System.Array.Copy(bytTemp, 160, temp, 0, 8);
            NodeDmx.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            // Only 6 bytes are taken for the firmware time here, while the scan and VCS readers
            // take 8.
            temp = new byte[6];
            System.Array.Copy(bytTemp, 190, temp, 0, 6);
            NodeDmx.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[4];
            System.Array.Copy(bytTemp, 168, temp, 0, 4);
            NodeDmx.Factor = (System.Text.Encoding.ASCII.GetString(temp));

            // Packet counters are big-endian 16-bit values: bytes 12–13 hold the total and bytes
            // 14–15 the successes. For example, 0x01 0x00 gives 256 total, and with 0x00 0xFA
            // (250) successes the error count is 6. If successes exceed the total, ErrorPacket is
            // negative.
            NodeDmx.AllPacket = bytTemp[12] * 256 + bytTemp[13];
            int succ = bytTemp[14] * 256 + bytTemp[15];
            NodeDmx.ErrorPacket = NodeDmx.AllPacket - succ;

            return true;
        }

        /// <summary>
        /// Same layout as ReadDmx but with page type 3 and an 8-byte firmware time. The node is
        /// named here, and no child list is created.
        /// </summary>
        private bool ReadVcs(CGaldefenSystem galdefen, int nPort, int nIndex, CMonitorNodeModel NodeVcs)
        {
            // Vcs信息包括：固件类型，固件日期，出厂日期
            byte[] bytTemp = new byte[256];
            bool bRet = galdefen.ReadScanPage(nPort, nIndex, 3, 0, 0, false, bytTemp);
            if (!bRet)
            {
                return false;
            }

            // nodeTemp is the same object as NodeVcs, so every assignment below changes the
            // caller's node.
            CMonitorNodeModel nodeTemp = NodeVcs;
            nodeTemp.MonitorNodeType = MonitorNodeType.VCS;
            nodeTemp.DeviceName = ("Vcs:") + (nIndex + 1).ToString();
            nodeTemp.Port = nPort;

            byte[] temp = new byte[8];
            System.Array.Copy(bytTemp, 160, temp, 0, 8);
            nodeTemp.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[8];
            System.Array.Copy(bytTemp, 190, temp, 0, 8);
            nodeTemp.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[4];
            System.Array.Copy(bytTemp, 168, temp, 0, 4);
            nodeTemp.Factor = (System.Text.Encoding.ASCII.GetString(temp));

            nodeTemp.AllPacket = bytTemp[12] * 256 + bytTemp[13];
            int succ = bytTemp[14] * 256 + bytTemp[15];
            nodeTemp.ErrorPacket = nodeTemp.AllPacket - succ;

            return true;
        }

        /// <summary>
        /// Reads page type 0 with the given scan type code and fills a SCANBOARD node. The caller
        /// names the node; this method creates no child list for it.
        /// </summary>
        private bool ReadScan(CGaldefenSystem galdefen, byte byScanType, int nPort, int nIndex, CMonitorNodeModel NodeScan)
        {
            byte[] bytTemp = new byte[256];
            bool bRet = galdefen.ReadScanPage(nPort, nIndex, 0, byScanType, 0, false, bytTemp);
            if (!bRet)
            {
                return false;
            }

            NodeScan.MonitorNodeType = MonitorNodeType.SCANBOARD;
            NodeScan.Port = nPort;

            byte[] temp = new byte[8];
            System.Array.Copy(bytTemp, 160, temp, 0, 8);
            NodeScan.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[8];
            System.Array.Copy(bytTemp, 190, temp, 0, 8);
            NodeScan.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[4];
            System.Array.Copy(bytTemp, 168, temp, 0, 4);
            NodeScan.Factor = (System.Text.Encoding.ASCII.GetString(temp));

            NodeScan.AllPacket = bytTemp[12] * 256 + bytTemp[13];
            int succ = bytTemp[14] * 256 + bytTemp[15];
            NodeScan.ErrorPacket = NodeScan.AllPacket - succ;

            temp = new byte[4];
            // The scan card serial number is 4 ASCII bytes at offset 83.
            System.Array.Copy(bytTemp, 83, temp, 0, 4);
            NodeScan.DeviceSN = (System.Text.Encoding.ASCII.GetString(temp));

            return true;
        }

        /// <summary>
        /// Reads a distributor page of type byDisType at position nIndex and fills the node with
        /// firmware, time and packet counters. No factory or serial number field is read. A failed
        /// read leaves the node unchanged so the caller can retry with another type.
        /// </summary>
        private bool ReadDistributor(CGaldefenSystem galdefen, byte byDisType, int nPort, int nIndex, CMonitorNodeModel NodeDistributor)
        {
            byte[] bytTemp = new byte[256];
            bool bRet = galdefen.ReadDistributorPage(nPort, byDisType, nIndex, 0, false, bytTemp);
            if (!bRet)
            {
                return false;
            }

            NodeDistributor.MonitorNodeType = MonitorNodeType.DISTRIBUTOR;
            // Replaces the child list the caller created before this call.
            NodeDistributor.ListMonitorNodes = new ObservableCollection<CMonitorNodeModel>();
            NodeDistributor.Port = nPort;

            byte[] temp = new byte[8];
            System.Array.Copy(bytTemp, 160, temp, 0, 8);
            NodeDistributor.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[8];
            System.Array.Copy(bytTemp, 190, temp, 0, 8);
            NodeDistributor.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            NodeDistributor.AllPacket = bytTemp[12] * 256 + bytTemp[13];
            int succ = bytTemp[14] * 256 + bytTemp[15];
            NodeDistributor.ErrorPacket = NodeDistributor.AllPacket - succ;

            return true;
        }

        /// <summary>
        /// Reads a micro module page at position nIndex behind distributor nDisIndex. nDisPort is
        /// only recorded on the node, because the caller has already switched the distributor to
        /// that output.
        /// </summary>
        private bool ReadMicro(CGaldefenSystem galdefen, byte byMicroType, int nPort, int nDisIndex, int nDisPort, int nIndex, CMonitorNodeModel NodeMicro)
        {
            byte[] bytTemp = new byte[256];
            bool bRet = galdefen.ReadMicroPage(nPort, nDisIndex, nIndex, byMicroType, 0, false, bytTemp);
            if (!bRet)
            {
                return false;
            }

            NodeMicro.MonitorNodeType = MonitorNodeType.HD_MICRO;

            byte[] temp = new byte[8];
            System.Array.Copy(bytTemp, 160, temp, 0, 8);
            NodeMicro.Firmware = (System.Text.Encoding.ASCII.GetString(temp));

            // The fields are packed back to back from offset 168: factory 9 bytes, product type 6
            // bytes, width and height 1 byte each, firmware time 8 bytes, then chip type 7 bytes
            // up to offset 199.
            temp = new byte[9];
            System.Array.Copy(bytTemp, 168, temp, 0, 9);
            NodeMicro.Factor = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[6];
            System.Array.Copy(bytTemp, 177, temp, 0, 6);
            NodeMicro.ProductType = (System.Text.Encoding.ASCII.GetString(temp));

            // Width and height are single bytes, so each ranges from 0 to 255.
            NodeMicro.Width = ((int)bytTemp[183]).ToString();
            NodeMicro.Height = ((int)bytTemp[184]).ToString();

            temp = new byte[8];
            System.Array.Copy(bytTemp, 185, temp, 0, 8);
            NodeMicro.FirmTime = (System.Text.Encoding.ASCII.GetString(temp));

            temp = new byte[7];
            System.Array.Copy(bytTemp, 193, temp, 0, 7);
            NodeMicro.ChipType = (System.Text.Encoding.ASCII.GetString(temp));

            NodeMicro.AllPacket = bytTemp[12] * 256 + bytTemp[13];
            int succ = bytTemp[14] * 256 + bytTemp[15];
            NodeMicro.ErrorPacket = NodeMicro.AllPacket - succ;

            // These positions let the view place the module under the right distributor and
            // output.
            NodeMicro.DistributorIndex = nDisIndex;
            NodeMicro.DistributorPort = nDisPort;

            temp = new byte[4];
            System.Array.Copy(bytTemp, 83, temp, 0, 4);
            NodeMicro.DeviceSN = (System.Text.Encoding.ASCII.GetString(temp));

            return true;
        }

        /// <summary>
        /// The <see cref="m_bRuning" /> property's name.
        /// </summary>
        private bool m_bRuning { get; set; }

        /// <summary>
        /// The <see cref="StartMonitor" /> property's name.
        /// </summary>
        [XmlIgnore]
        public RelayCommand StartMonitor { get; private set; }
        /// <summary>
        /// The IsBusy guard makes repeated Start clicks during a pass do nothing. Calling
        /// RunWorkerAsync on a busy BackgroundWorker throws.
        /// </summary>
        private void ExecuteStartMonitror()
        {
            if (!m_bwMonitor.IsBusy)
            {
                m_bwMonitor.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The <see cref="StopMonitor" /> property's name.
        /// </summary>
        [XmlIgnore]
        public RelayCommand StopMonitor { get; private set; }
        /// <summary>
        /// Only clears the flag. The read in progress finishes, the next loop check returns false,
        /// and the completion handler then skips publishing and sends "MonitorEnd".
        /// </summary>
        private void ExecuteStopMonitor()
        {
            m_bRuning = false;
        }

        /// <summary>
        /// 监控设置对话框
        /// </summary>
        [XmlIgnore]
        public RelayCommand MonitorSetDlg
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the settings dialog's view model with this view model. Gigabit options are shown
        /// for the TWO_C5 version and micro options otherwise. The view model is sent through the
        /// messenger with the token "MonitorSetDlg" for whichever view handles that token.
        /// </summary>
        private void ExecuteMonitorSetDlg()
        {
            MonitorSetViewModel vmMonitorSetDlg = new MonitorSetViewModel(this);
            if (CConstant.m_softVersion == SoftVersion.TWO_C5)
            {
                vmMonitorSetDlg.MonitorSetModel.GigabitShow = true;
                vmMonitorSetDlg.MonitorSetModel.MicroShow = false;
            }
            else
            {
                vmMonitorSetDlg.MonitorSetModel.GigabitShow = false;
                vmMonitorSetDlg.MonitorSetModel.MicroShow = true;
            }
            Messenger.Default.Send<Object>(vmMonitorSetDlg, "MonitorSetDlg");
        }

        /// <summary>
        /// A new command is created on every get. Executing it clears m_bRuning so that a pass in
        /// progress stops when the window closes.
        /// </summary>
        [XmlIgnore]
        public ICommand ClosingCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    Console.WriteLine("ClosingCommand");

                    m_bRuning = false;

                });
            }
        }

        /// <summary>
        /// Only writes a console line when executed.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    Console.WriteLine("LoadedCommand");

                });
            }
        }

        /// <summary>
        /// Appends one text block for the node to strReport and returns the result. SIGNAL and PORT
        /// nodes add nothing. The known card types add their name, version line, packet line and
        /// serial number, followed by a blank line. Any other type adds only the blank line.
        /// </summary>
        private string GenReportString(string strReport, CMonitorNodeModel model)
        {
            if (model.MonitorNodeType != MonitorNodeType.SIGNAL && model.MonitorNodeType != MonitorNodeType.PORT)
            {
                if (MonitorNodeType.DEVICE == model.MonitorNodeType)
                {
                    strReport += model.DeviceName;
                    strReport += "\r\n";
                    // The device block is the only one that lists the identifier and the MCU
                    // hardware and firmware versions.
                    strReport += MainViewModel.GetTextValue("DeviceNumber") + model.DeviceIdentifier;
                    strReport += "\r\n";

                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware + "  " + model.Factor + "  " + model.FirmTime;
                    string str2 = MainViewModel.GetTextValue("McuVersion") + model.McuHardWare + "  " + model.McuFirmWare;
                    strReport += str1;
                    strReport += "\r\n";
                    strReport += str2;
                    strReport += "\r\n";
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";

                }
                else if (MonitorNodeType.DISTRIBUTOR == model.MonitorNodeType)
                {
                    strReport += model.DeviceName;
                    strReport += "\r\n";

                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware + "  " + model.Factor + "  " + model.FirmTime;
                    // The packet line reads errors over total, for example "6/256" after the
                    // localized label. "SN:" follows on the same line.
                    string str2 = MainViewModel.GetTextValue("ErrorAllPacket") + model.ErrorPacket + "/" + model.AllPacket;
                    strReport += str1;
                    strReport += "\r\n";
                    strReport += str2;
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";
                }
                else if (MonitorNodeType.SCANBOARD == model.MonitorNodeType)
                {
                    strReport += model.DeviceName;
                    strReport += "\r\n";

                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware + "  " + model.Factor + "  " + model.FirmTime;
                    string str2 = MainViewModel.GetTextValue("ErrorAllPacket") + model.ErrorPacket + "/" + model.AllPacket;
                    strReport += str1;
                    strReport += "\r\n";
                    strReport += str2;
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";
                }
                else if (MonitorNodeType.HD_MICRO == model.MonitorNodeType)
                {
                    // Micro modules get the longest block: version, factory and time on one line,
                    // then packets, resolution as width*height, product type and chip type.
                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware;
                    string str2 = model.Factor;
                    string str3 = model.FirmTime;
                    string str4 = MainViewModel.GetTextValue("ErrorAllPacket") + model.ErrorPacket + "/" + model.AllPacket;
                    string str5 = MainViewModel.GetTextValue("Resolution") + model.Width + "*" + model.Height;
                    string str6 = MainViewModel.GetTextValue("ProductType") + model.ProductType;
                    string str7 = MainViewModel.GetTextValue("ChipType") + model.ChipType;
                    strReport += model.DeviceName;
                    strReport += "\r\n";
                    strReport += str1;
                    strReport += "  ";
                    strReport += str2;
                    strReport += "  ";
                    strReport += str3;
                    strReport += "\r\n";
                    strReport += str4;
                    strReport += "\r\n";
                    strReport += str5;
                    strReport += "\r\n";
                    strReport += str6;
                    strReport += "\r\n";
                    strReport += str7;
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";
                }
                else if (MonitorNodeType.VCS == model.MonitorNodeType)
                {
                    strReport += model.DeviceName;
                    strReport += "\r\n";

                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware + "  " + model.Factor + "  " + model.FirmTime;
                    string str2 = MainViewModel.GetTextValue("ErrorAllPacket") + model.ErrorPacket + "/" + model.AllPacket;
                    strReport += str1;
                    strReport += "\r\n";
                    strReport += str2;
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";
                }
                else if (MonitorNodeType.DMX == model.MonitorNodeType)
                {
                    strReport += model.DeviceName;
                    strReport += "\r\n";

                    // Dmx信息包括：固件类型，固件日期，出厂日期
                    string str1 = MainViewModel.GetTextValue("HardwareVersion") + model.Firmware + "  " + model.Factor + "  " + model.FirmTime;
                    string str2 = MainViewModel.GetTextValue("ErrorAllPacket") + model.ErrorPacket + "/" + model.AllPacket;
                    strReport += str1;
                    strReport += "\r\n";
                    strReport += str2;
                    strReport += "SN:";
                    strReport += model.DeviceSN;
                    strReport += "\r\n";
                }
                // Ends every non-port, non-signal block with an empty line so entries in the
                // report file are separated.
                strReport += "\r\n";
            }

            return strReport;
        }

        /// <summary>
        /// Creates ReportPath if needed and appends the report to a file in it named from the
        /// current date in yyyyMMdd form. It returns false on any exception; the completion handler
        /// ignores the result.
        /// </summary>
        private bool SaveReportFile(string strReport)
        {
            try
            {
                if (!Directory.Exists(m_cMonitorSetModel.ReportPath))
                {
                    Directory.CreateDirectory(m_cMonitorSetModel.ReportPath);
                }

                // The second argument true opens the file for appending, so reports from every
                // pass of the same day go into one file.
                StreamWriter sw = new StreamWriter(m_cMonitorSetModel.ReportPath + "\\" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt", true);
                sw.Write(strReport);
                sw.Close();

                return true;
            }
            catch
            {
                Console.WriteLine("SaveReportFile-->Exception!");
                return false;
            }
        }
    }
}

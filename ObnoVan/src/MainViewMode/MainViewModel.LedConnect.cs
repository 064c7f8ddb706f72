/*
 * Manages the LED box layout in the main view model. It picks products and distributor port modes
 * from dialog results, places, deletes and numbers boxes on the current controller's selected
 * output port, and computes each controller's load mode and per-port load. It also tracks a
 * selection rectangle, sends the layout to every connected controller, and runs self-detection on
 * a worker thread. ListMainInfo and LedConnectData are parallel lists indexed by SelectMainIndex;
 * most operations work on that entry and report to the views through Messenger tokens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia;
using SoldeTia.LedConnect;
using SoldeTia.LedMonitor;
using SoldeTia.MainDevice;
using ObnoVan.LedConnect;

namespace ObnoVan
{
    /// <summary>
    /// 连接关系（箱体布局）：产品与分配器端口模式、放置、删除、编号、带载判断、选择区域、发送到主控、自检
    /// </summary>
    public partial class MainViewModel
    {
        #region 变量定义
        /// <summary>
        /// -1 means nothing is selected. SetSelectedProducts and SetSelectedPortModels reset these
        /// to 0 or -1.
        /// </summary>
        private int m_nSelectProductIndex = -1;
        private int m_nSelectDisPortIndex = -1;
        private bool m_isBatchAdd;
        private bool m_isManual;
        private bool m_isFit;
        /// <summary>
        /// Batch counts along X and Y; SetBatchAdd sets them from the batch dialog.
        /// </summary>
        private int m_nMultiX = 1;
        private int m_nMultiY = 1;
        private CSelectArea m_cSelectArea = new CSelectArea();
        private bool m_bDetect;
        private Detecting m_cDetecting;
        private ObservableCollection<CErrorNodeModel> m_listErrorNodes = new ObservableCollection<CErrorNodeModel>();
        private string m_strCurErrorNum = string.Empty;
        #endregion

        #region 属性定义
        public ObservableCollection<CProductModel> ListProductSelected
        {
            get { return m_cConfigFile.m_listProductSelected; }
        }

        public int SelectProductIndex
        {
            get { return m_nSelectProductIndex; }
            set { m_nSelectProductIndex = value; OnPropertyChanged("SelectProductIndex"); }
        }

        public ObservableCollection<CDistributorPortModel> ListDisPortSelecteds
        {
            get { return m_cConfigFile.m_listDisPortSelected; }
        }

        public int SelectDisPortIndex
        {
            get { return m_nSelectDisPortIndex; }
            set { m_nSelectDisPortIndex = value; OnPropertyChanged("SelectDisPortIndex"); }
        }

        public bool isBatchAdd
        {
            get { return m_isBatchAdd; }
            set { m_isBatchAdd = value; OnPropertyChanged("isBatchAdd"); }
        }

        /// <summary>
        /// 手动编号
        /// </summary>
        public bool IsManual
        {
            get { return m_isManual; }
            set { m_isManual = value; OnPropertyChanged("IsManual"); }
        }

        /// <summary>
        /// 移动时自动吸附
        /// </summary>
        public bool IsFit
        {
            get { return m_isFit; }
            set { m_isFit = value; OnPropertyChanged("IsFit"); }
        }

        public int MultiX
        {
            get { return m_nMultiX; }
            set { m_nMultiX = value; OnPropertyChanged("MultiX"); }
        }

        public int MultiY
        {
            get { return m_nMultiY; }
            set { m_nMultiY = value; OnPropertyChanged("MultiY"); }
        }

        /// <summary>
        /// 带载计算的空闲时间
        /// </summary>
        public int FreeTime
        {
            get { return m_cConfigFile.m_FreeTime; }
            // A change re-runs the load judgment immediately, because FreeTime feeds both
            // JudgeBorde and JudgeBeyong.
            set { m_cConfigFile.m_FreeTime = value; OnPropertyChanged("FreeTime"); JudgeLedConnect(); }
        }

        public CSelectArea SelectArea
        {
            get { return m_cSelectArea; }
        }

        public DetectSetModel detectSetModel
        {
            get { return m_cConfigFile.m_detectSetModel; }
        }

        /// <summary>
        /// 自检：开启时在当前（界面）线程建Detecting，在工作线程运行
        /// </summary>
        public bool Detect
        {
            get { return m_bDetect; }
            set
            {
                // The equality guard stops a repeated true from starting a second detection
                // thread.
                if (m_bDetect == value) return;
                m_bDetect = value;
                if (m_bDetect)
                {
                    // A new Detecting is created on the calling (UI) thread for each start;
                    // StopDetecting acts on the most recent one.
                    m_cDetecting = new Detecting(this);
                    Thread thread = new Thread(m_cDetecting.StartDetecting);
                    // A background thread does not keep the process alive on exit.
                    thread.IsBackground = true;
                    thread.Start();
                }
                else if (m_cDetecting != null)
                {
                    m_cDetecting.StopDetecting();
                }
                OnPropertyChanged("Detect");
                // The canvas is asked to redraw after a start or a stop.
                Messenger.Default.Send<object>(null, "UpdateLedConnect");
            }
        }

        public ObservableCollection<CErrorNodeModel> ListErrorNodes
        {
            get { return m_listErrorNodes; }
            set { m_listErrorNodes = value; OnPropertyChanged("ListErrorNodes"); }
        }

        /// <summary>
        /// 故障数：主卡/副卡/电源/温湿度
        /// </summary>
        public string CurErrorNum
        {
            get { return m_strCurErrorNum; }
            set { m_strCurErrorNum = value; OnPropertyChanged("CurErrorNum"); }
        }
        #endregion

        #region 产品、分配器端口模式、批量添加
        public void SetSelectedProducts(object obj)
        {
            // obj is expected to be the product dialog's view model. Its full list replaces the
            // config's list, and only checked items form the new selected list.
            ProductViewModel vm = obj as ProductViewModel;
            m_cConfigFile.m_listProductModelAll = vm.ListProductModel;
            m_cConfigFile.m_listProductSelected = new ObservableCollection<CProductModel>(vm.ListProductModel.Where(p => p.IsChecked));
            // The list change is raised before the index is set, so bindings see the new list
            // before the first item (or -1 when empty) is selected.
            OnPropertyChanged("ListProductSelected");
            SelectProductIndex = ListProductSelected.Count > 0 ? 0 : -1;
        }

        public void SetSelectedPortModels(object obj)
        {
            DisPortModeViewMode vm = obj as DisPortModeViewMode;
            m_cConfigFile.m_listDisPortModelAll = vm.ListDisPortMode;
            m_cConfigFile.m_listDisPortSelected = new ObservableCollection<CDistributorPortModel>(vm.ListDisPortMode.Where(p => p.IsChecked));
            m_cConfigFile.m_nDisMaxPortNum = vm.DisPortNum;
            OnPropertyChanged("ListDisPortSelecteds");
            // The first checked port mode is selected, or -1 when none is checked.
            SelectDisPortIndex = ListDisPortSelecteds.Count > 0 ? 0 : -1;
        }

        public void SetBatchAdd()
        {
            // Reads the view model stored by BatchDlgCmd, so the batch dialog must have been
            // opened first. isBatchAdd then tells the canvas that the next placement is a MultiX ×
            // MultiY block.
            MultiX = m_vmBatchAdd.Data.NumX;
            MultiY = m_vmBatchAdd.Data.NumY;
            isBatchAdd = true;
        }
        #endregion

        #region 放置、删除、编号
        private CLedConnectData GetCurLedConnect()
        {
            // Relies on LedConnectData having one entry per main controller, in the same order as
            // ListMainInfo.
            if (SelectMainIndex < 0 || SelectMainIndex >= LedConnectData.Count) return null;
            return LedConnectData[SelectMainIndex];
        }

        private CMainPortData GetCurPort()
        {
            MainInfomationModel main = GetCurMain();
            CLedConnectData data = GetCurLedConnect();
            if (main == null || data == null) return null;
            // The controller's SelectPort picks which of its output ports is current.
            return data.MainPortData[main.SelectPort];
        }

        /// <summary>
        /// 在当前主控的当前输出口放置箱体：C6C用所选产品的旋转，C6M用所选分配器端口模式
        /// </summary>
        public bool AddShapes(int nOrder, int nRows, int nCols, List<ShapeBase> listShapes)
        {
            CMainPortData port = GetCurPort();
            if (port == null) return false;
            // C6M placement needs the selected distributor port mode; other versions use the
            // selected product's rotation. Both index their list with the current selection, so a
            // selection of -1 must not reach here.
            if (SoftVersion == SoftVersion.C6M)
            {
                return port.AddShaps(nOrder, nRows, nCols, listShapes, ListDisPortSelecteds[SelectDisPortIndex]);
            }
            return port.AddShaps(nOrder, nRows, nCols, listShapes, ListProductSelected[SelectProductIndex].RotationIndex);
        }

        public void DeleteShapes(List<ShapeBase> listShapes)
        {
            // Every port of every controller is searched, so the shapes may come from anywhere in
            // the layout.
            foreach (CLedConnectData data in LedConnectData)
            {
                foreach (CMainPortData port in data.MainPortData)
                {
                    bool bDelete = false;
                    foreach (ShapeBase shape in listShapes)
                    {
                        // The index is looked up again for each shape, because every deletion
                        // shifts the positions of the shapes after it.
                        int nIndex = port.ListShapes.IndexOf(shape);
                        if (nIndex == -1) continue;
                        // |= records whether any shape on this port was deleted. The port is then
                        // recalculated once, after all its deletions, instead of once per shape.
                        bDelete |= SoftVersion == SoftVersion.C6M ? port.DeleteShapeM(nIndex) : port.DeleteShapeC(nIndex);
                    }
                    if (bDelete)
                    {
                        if (SoftVersion == SoftVersion.C6M) port.RecaulteForDeleteM(); else port.RecaulteForDeleteC();
                    }
                }
            }
        }

        /// <summary>
        /// 手动编号：箱体取它所在输出口的下一个序号
        /// </summary>
        public void AddShapIndex(ShapeBase shap)
        {
            CLedConnectData data = GetCurLedConnect();
            if (data == null) return;
            // Ports are tried in order, and the first port that accepts the shape gives it its
            // number. The view is told to refresh only that shape.
            foreach (CMainPortData port in data.MainPortData)
            {
                if (port.AddShapeIndex(shap))
                {
                    Messenger.Default.Send<object>(shap, "UpdateShapsIndex");
                    return;
                }
            }
        }

        /// <summary>
        /// 撤销当前输出口最后一个序号
        /// </summary>
        public void UndoShapsIndex()
        {
            CMainPortData port = GetCurPort();
            // A missing port or an empty undo leaves shap null, and no update is sent.
            ShapeBase shap = port == null ? null : port.UndoShapeIndex();
            if (shap != null)
            {
                Messenger.Default.Send<object>(shap, "UpdateShapsIndex");
            }
        }

        /// <summary>
        /// 清除当前主控所有序号
        /// </summary>
        public ICommand ClearLinkCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CLedConnectData data = GetCurLedConnect();
                    if (data == null) return;
                    foreach (CMainPortData port in data.MainPortData)
                    {
                        // Index -1 marks a box as unnumbered. IndexOrder 0 makes the next manual
                        // number start again from the first.
                        foreach (ShapeBase shape in port.ListShapes) shape.Index = -1;
                        port.IndexOrder = 0;
                        Messenger.Default.Send<object>(port.ListShapes, "UpdateShapsIndex");
                    }
                });
            }
        }

        /// <summary>
        /// 清除当前主控所有箱体（连同分配器端口项、序号），画布重画
        /// </summary>
        public ICommand ClearBoxCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CLedConnectData data = GetCurLedConnect();
                    if (data == null) return;
                    foreach (CMainPortData port in data.MainPortData)
                    {
                        // A snapshot copy is passed, because DeleteShapes removes items from
                        // port.ListShapes while it iterates the list it was given.
                        DeleteShapes(port.ListShapes.ToList());
                    }
                    Messenger.Default.Send<object>(null, "UpdateLedConnect");
                });
            }
        }

        /// <summary>
        /// 按走线方式（0～7）给选中的未编号箱体编号
        /// </summary>
        public void CalculateConnectOrder(int nMainIndex, int nMainPort, List<ShapeBase> listShapes, int nOrder)
        {
            // No range check here: the caller must pass a valid controller and port index.
            CMainPortData port = LedConnectData[nMainIndex].MainPortData[nMainPort];
            port.CalculateConnectOrder(listShapes, nOrder);
            foreach (ShapeBase shape in listShapes)
            {
                int nIndex = port.ListShapes.IndexOf(shape);
                // Each numbered box's distributor port entry sits at the same position as the box.
                // The entry's info is recalculated from the box's new index, and the bounds test
                // skips boxes without an entry.
                if (nIndex >= 0 && nIndex < port.ListDisPortModel.Count) port.ListDisPortModel[nIndex].CalculateDisInfo(shape.Index);
            }
        }
        #endregion

        #region 带载判断
        /// <summary>
        /// 当前主控各输出口的带载：主控带载模式取四个口中最大的宽、高；
        /// 结果发"Judge"（CMainLoadInfo）和"JudgeDistributor"（CDistrobutorLoadInfo）
        /// </summary>
        public void JudgeLedConnect()
        {
            // Only the current controller is judged; an out-of-range selection sends nothing.
            CMainLoadInfo info = CalculateLoad(SelectMainIndex);
            if (info == null) return;
            Messenger.Default.Send<object>(info, "Judge");
            Messenger.Default.Send<object>(info.DisLoadInfo, "JudgeDistributor");
        }

        /// <summary>
        /// 计算一个主控的带载，写入它的LoadMode、DisLoadMode和分配器参数
        /// </summary>
        private CMainLoadInfo CalculateLoad(int nMainIndex)
        {
            // The index must be valid in both parallel lists.
            if (nMainIndex < 0 || nMainIndex >= ListMainInfo.Count || nMainIndex >= LedConnectData.Count) return null;
            MainInfomationModel main = ListMainInfo[nMainIndex];
            CLedConnectData data = LedConnectData[nMainIndex];
            CCalLedConnect cal = new CCalLedConnect();
            CMainLoadInfo info = new CMainLoadInfo();
            CDistrobutorLoadInfo dis = info.DisLoadInfo;

            Size szMax = new Size();
            foreach (CMainPortData port in data.MainPortData)
            {
                // Each port's load size is stored on the port, where the percentage and
                // distributor checks below read it.
                port.LoadSize = cal.GetMainPortLoadSize(port);
                // Width and height are maximized separately: ports of 1024*256 and 512*512 give
                // 1024*512, which is then mapped to a load mode.
                szMax = new Size(Math.Max(szMax.Width, port.LoadSize.Width), Math.Max(szMax.Height, port.LoadSize.Height));
            }
            Size szMode;
            new CCalculate().JudgeBorde(szMax, out szMode, FreeTime);
            data.LoadMode = szMode;
            info.MainLoadMode = szMode.Width + " * " + szMode.Height;

            Size szDisMax = new Size();
            for (int i = 0; i < data.MainPortData.Length; i++)
            {
                CMainPortData port = data.MainPortData[i];
                bool bError = !cal.JudgeBeyong(port, FreeTime);
                // The load share is port area over mode area, in percent: a 512*256 port under a
                // 1024*512 mode gives 25. A zero-area mode gives 0 instead of dividing by zero.
                double dPercent = szMode.Width * szMode.Height == 0 ? 0 : 100.0 * port.LoadSize.Width * port.LoadSize.Height / (szMode.Width * szMode.Height);
                string strSize = (i + 1) + ":" + port.LoadSize.Width + "*" + port.LoadSize.Height;
                Size disMode, disSize;
                // Distributor type 2 uses the GTM check; every other type uses the general check.
                // Both return the port's distributor mode and size.
                bool bDisError = main.DistributorType == 2 ? !cal.DistrobutorJudgeBeyongGtm(port, szMode, out disMode, out disSize)
                                                           : !cal.DistrobutorJudgeBeyong(port, szMode, out disMode, out disSize);
                port.DisLoadSize = disSize;
                szDisMax = new Size(Math.Max(szDisMax.Width, disMode.Width), Math.Max(szDisMax.Height, disMode.Height));
                string strDis = ":" + disSize.Width + "*" + disSize.Height;

                // The first three ports fill their own fields; any index from 3 up lands in the
                // port-4 fields.
                if (i == 0) { info.Port1Error = bError; info.LoadPercentP1 = dPercent; info.LoadSizeP1 = strSize; dis.Port1Error = bDisError; dis.LoadSizeP1 = strDis; }
                else if (i == 1) { info.Port2Error = bError; info.LoadPercentP2 = dPercent; info.LoadSizeP2 = strSize; dis.Port2Error = bDisError; dis.LoadSizeP2 = strDis; }
                else if (i == 2) { info.Port3Error = bError; info.LoadPercentP3 = dPercent; info.LoadSizeP3 = strSize; dis.Port3Error = bDisError; dis.LoadSizeP3 = strDis; }
                else { info.Port4Error = bError; info.LoadPercentP4 = dPercent; info.LoadSizeP4 = strSize; dis.Port4Error = bDisError; dis.LoadSizeP4 = strDis; }
            }
            // The distributor load mode is replaced only when both maxima are nonzero; otherwise
            // the previous DisLoadMode is kept.
            if (szDisMax.Width != 0 && szDisMax.Height != 0)
            {
                data.DisLoadMode = szDisMax;
            }
            // Distributor parameters are set after DisLoadMode, so they use the value just chosen.
            cal.SetDistrobutorParam(data);
            dis.LoadMode = data.DisLoadMode.Width + "*" + data.DisLoadMode.Height;
            return info;
        }
        #endregion

        #region 选择区域
        public void SetSelectArea(Point ptTopLeft, Point ptBottomRight)
        {
            // Width and height are the corner differences: (10,20) to (110,70) gives a 100*50 area
            // starting at (10,20).
            m_cSelectArea = new CSelectArea(ptTopLeft.X, ptTopLeft.Y, ptBottomRight.X - ptTopLeft.X, ptBottomRight.Y - ptTopLeft.Y);
            OnPropertyChanged("SelectArea");
            Messenger.Default.Send<object>(m_cSelectArea, "SelectArea");
        }

        public void MoveSelectArea(int nX, int nY)
        {
            // The area object is moved in place. Listeners learn of it only through the
            // "SelectArea" message.
            m_cSelectArea.StartX += nX;
            m_cSelectArea.StartY += nY;
            Messenger.Default.Send<object>(m_cSelectArea, "SelectArea");
        }
        #endregion

        #region 发送、保存到主控
        public ICommand SendLedDataCmd
        {
            get { return new RelayCommand(() => { SendLedData(false); }); }
        }

        public ICommand SaveLedDataCmd
        {
            get { return new RelayCommand(() => { SendLedData(true); }); }
        }

        /// <summary>
        /// 把每个已连接主控的连接关系发送（或保存）到主控，结果发"SendLedData"/"SaveLedData"
        /// </summary>
        public bool SendLedData(bool isSave)
        {
            CLedConnectMethod method = new CLedConnectMethod();
            bool bRet = false;
            // The loop stops at the shorter of the two parallel lists.
            for (int i = 0; i < ListMainInfo.Count && i < LedConnectData.Count; i++)
            {
                if (!ListMainInfo[i].ConnectedNormal) continue;
                // Loads are recalculated first, so the LoadMode, DisLoadMode and distributor
                // parameters sent are current.
                CalculateLoad(i);
                CGaldefenSystem galdefen = new CGaldefenSystem();
                bRet = galdefen.OpenSerial(ListMainInfo[i].SerialPortName, ListMainInfo[i].MainType)
                    && method.SendLedConnect(galdefen, LedConnectData[i], isSave);
                galdefen.CloseSerial();
                // Sending stops at the first failing controller and reports false. If no
                // controller is connected, bRet stays false and false is reported.
                if (!bRet) break;
            }
            // The token depends on isSave, so the view tells "send" from "save" results apart.
            Messenger.Default.Send<object>(bRet, isSave ? "SaveLedData" : "SendLedData");
            return bRet;
        }
        #endregion
    }
}

/*
 * Connects the main view model's shape data to a DiagramView canvas, drawing each shape as a Node
 * and writing user edits back to the model. UpdateView rebuilds the canvas for the selected main
 * index, and shape PropertyChanged events redraw single nodes. The _isUpdating flag suppresses
 * those events while UpdateItemsBounds writes dragged bounds back. AddShapes builds a grid of
 * shapes sized from the selected product or display port, hands them to the view model, then draws
 * and selects them. The other members compute selection bounds, edge snapping, index font size and
 * connect order, and handle deletion, leaving model changes to the view model and refreshing node
 * text afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Aga.Diagrams;
using Aga.Diagrams.Controls;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using SoldeTia.LedConnect;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using SoldeTia;

namespace BridaTro.LedConnect
{
    public class ShapesController : IDiagramController
    {
        /// <summary>
        /// True only inside UpdateItemsBounds, which redraws each node itself; ShapePropertyChanged
        /// skips events raised while it is set.
        /// </summary>
        private bool _isUpdating;

        #region 变量

        /// <summary>
        /// Source of all shape data, selection indices and mode flags; only AddShapes checks it for
        /// null.
        /// </summary>
        private ObnoVan.MainViewModel m_mainViewModel;

        /// <summary>
        /// Cell size for new shapes, filled by CalculateShapSize; Size.Empty marks that no size
        /// could be read.
        /// </summary>
        private Size m_szShap;

        /// <summary>
        /// Font size given to the index text of nodes created next; UpdateView and AddShapes reset
        /// it from the shape size before drawing.
        /// </summary>
        private int m_nFontSize = 12;

        /// <summary>
        /// Border colors indexed by main port number; with four entries, creating a node for port 4
        /// or higher throws.
        /// </summary>
        private Color[] m_colorLine;
        /// <summary>
        /// Background fills are partly transparent (alpha 0x80, 0x7F or 0xC8), so the canvas shows
        /// through the nodes.
        /// </summary>
        private Color m_backColor;
        private Color m_PowerException;
        private Color m_error;
        private Color m_CardException;
        private Color m_AllException;

        #endregion

        /// <summary>
        /// 控制器与图形操作界面关联。
        /// </summary>
        private DiagramView View { get; set; }

        public ShapesController(DiagramView view, ObnoVan.MainViewModel mainViewModel)
        {
            // View must be set before UpdateView, which clears and refills View.Children.
            View = view;
            m_mainViewModel = mainViewModel;

            UpdateView();
            // Hooks only the shapes that exist now, across every main index; this class subscribes
            // no shapes added later.
            BindEvents();

            // One fully opaque border color per main port index 0–3.
            m_colorLine = new Color[4];
            m_colorLine[0] = Color.FromArgb(0xFF, 0xFF, 0x5C, 0x00);
            m_colorLine[1] = Color.FromArgb(0xFF, 0xFF, 0xC7, 0x1A);
            m_colorLine[2] = Color.FromArgb(0xFF, 0x4A, 0xC2, 0x88);
            m_colorLine[3] = Color.FromArgb(0xFF, 0xF6, 0xE4, 0xE5);


            m_backColor = Color.FromArgb(0x80, 0x00, 0x3F, 0x91);
            m_PowerException = Color.FromArgb(0x7F, 0xF7, 0xF9, 0x10);
            m_error = Color.FromArgb(0x7F, 0xFF, 0x00, 0x00);
            m_CardException = Color.FromArgb(0x7F, 0x00, 0x00, 0xFF);
            m_AllException = Color.FromArgb(0xC8, 0x00, 0x00, 0x00);
        }
        /// <summary>
        /// 计算图形大小
        /// </summary>
        public void CalculateShapSize()
        {
            // Uses the selected product in product version and the selected display port
            // otherwise; an index of -1 or past the end throws, and the catch turns that into
            // Size.Empty.
            try
            {
                Size size = Size.Empty;

                if (m_mainViewModel.SoftVersion == SoldeTia.SoftVersion.ProductVersion)
                {
                    int nWidth = m_mainViewModel.ListProductSelected[m_mainViewModel.SelectProductIndex].Width;
                    int nHeight = m_mainViewModel.ListProductSelected[m_mainViewModel.SelectProductIndex].Height;

                    size = new Size(nWidth, nHeight);
                }
                else
                {
                    int nWidth = m_mainViewModel.ListDisPortSelecteds[m_mainViewModel.SelectDisPortIndex].PortSize.Width;
                    int nHeight = m_mainViewModel.ListDisPortSelecteds[m_mainViewModel.SelectDisPortIndex].PortSize.Height;

                    size = new Size(nWidth, nHeight);
                }

                m_szShap = size;
            }
            catch
            {
                m_szShap = Size.Empty;
            }

        }
        /// <summary>
        /// 更新图形界面
        /// </summary>
        public void UpdateView()
        {
            int nMainIndex = m_mainViewModel.SelectMainIndex;
            // Clearing first means FindItem returns null in UpdateUIElement, so every shape gets a
            // fresh Node with current colors and text.
            View.Children.Clear();
            // With no data or no selected main index, the canvas stays empty and JudgeLedConnect
            // is not called.
            if (m_mainViewModel.LedConnectData.Count == 0||nMainIndex==-1)
            {
                return;
            }
            // j is the main port index and picks the border color of that port's shapes.
            for (int j = 0; j < m_mainViewModel.LedConnectData[nMainIndex].MainPortData.Length; j++)
            {
                foreach (var shape in m_mainViewModel.LedConnectData[nMainIndex].MainPortData[j].ListShapes)
                {
                    // Each shape's index font is sized from its own dimensions, not from the
                    // shared cell size.
                    m_nFontSize = CalculateFontSize(shape.Size);
                    UpdateUIElement(shape,j);
                }
            }
            m_mainViewModel.JudgeLedConnect();
        }

        /// <summary>
        /// 更新序号
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateShapsIndex(object obj)
        {
            // Accepts either a whole collection or one shape and shows the 1-based index, so Index
            // 0 appears as "1" and -1 as empty text; a shape with no node, or an argument of
            // another type, throws and is only logged to the console.
            try
            {
                ObservableCollection<ShapeBase> shaps = obj as ObservableCollection<ShapeBase>;
                if (shaps != null)
                {
                    for (int i = 0; i < shaps.Count; ++i)
                    {
                        Node item = (Node)View.FindItem(shaps[i]);
                        if (shaps[i].Index != -1)
                        {
                            item.Text = (shaps[i].Index + 1).ToString();
                        }
                        else
                        {
                            item.Text = "";
                        }

                    }
                }
                else
                {
                    ShapeBase shap = obj as ShapeBase;
                    Node item = (Node)View.FindItem(shap);
                    if (shap.Index != -1)
                    {
                        item.Text = (shap.Index + 1).ToString();
                    }
                    else
                    {
                        item.Text = "";
                    }
                }
            }
            catch
            {
                Console.WriteLine("UpdateShapsIndex-->Exception!");
            }
        }
        #region 绑定更新事件
        /// <summary>
        /// Subscribes every shape of every main index and port, not just the selected main index.
        /// </summary>
        void BindEvents()
        {
            for (int i = 0; i < m_mainViewModel.LedConnectData.Count; ++i)
            {
                for (int j = 0; j < m_mainViewModel.LedConnectData[i].MainPortData.Length; j++)
                {
                    foreach (var shape in m_mainViewModel.LedConnectData[i].MainPortData[j].ListShapes)
                    {
                        shape.PropertyChanged += new PropertyChangedEventHandler(ShapePropertyChanged);
                    }
                }
            }
        }
        private void ShapePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A redraw is skipped during bounds write-back and when no main index is selected.
            if (_isUpdating || m_mainViewModel.SelectMainIndex == -1) return;
            var shape = sender as ShapeBase;
            // The port passed is the selected port of the selected main; it only matters if the
            // shape has no node yet.
            UpdateUIElement(shape,m_mainViewModel.ListMainInfo[m_mainViewModel.SelectMainIndex].SelectPort);
        }
        #endregion
        #region 更新元素
        /// <summary>
        /// FindItem returns null for a shape not on the canvas, which makes the overload below
        /// create its node.
        /// </summary>
        void UpdateUIElement(ShapeBase shape, int nMainPort)
        {
            UpdateUIElement(shape, (Node)View.FindItem(shape), nMainPort);
        }
        /// <summary>
        /// A new Node is built only when none exists; an existing node only gets its size and
        /// Canvas position updated, so its colors and text stay as first drawn.
        /// </summary>
        private void UpdateUIElement(ShapeBase shape, Node item, int nMainPort)
        {
            // Node 是ContentControl的扩展，一个Panel的扩展
            if (item == null)
            {
                item = new Node();
                System.Windows.Controls.Border bd = new System.Windows.Controls.Border();
                bd.BorderBrush = new SolidColorBrush(m_colorLine[nMainPort]);
                bd.BorderThickness = new Thickness(1);

                // Outside detect mode every node has the same background and shows the 1-based
                // index, or nothing for -1.
                if (!m_mainViewModel.Detect)
                {
                    bd.Background = new SolidColorBrush(m_backColor);
                    if (shape.Index == -1)
                    {
                        item.Text = "";
                    }
                    else
                    {
                        item.Text = (shape.Index + 1).ToString();
                    }
                }
                else
                {
                    // In detect mode the first matching test sets the background: both readings
                    // zero, either reading above its threshold, Power not equal to 2,
                    // CardException equal to 1, otherwise the normal color. The threshold case and
                    // the Power case share one color.
                    if (shape.Humidity == 0 && shape.Temperature == 0)
                    {
                        bd.Background = new SolidColorBrush(m_error);
                    }
                    else if (shape.Humidity > m_mainViewModel.detectSetModel.ThresholdHumidity || shape.Temperature > m_mainViewModel.detectSetModel.ThresholdTemperature)
                    {
                        bd.Background = new SolidColorBrush(m_PowerException);
                    }

                    else if (shape.Power != 2)
                    {
                        bd.Background = new SolidColorBrush(m_PowerException);
                    }
                    else if (shape.CardException == 1)
                    {
                        bd.Background = new SolidColorBrush(m_CardException);
                    }
                    else
                    {
                        bd.Background = new SolidColorBrush(m_backColor);
                    }                   

                    // A second line shows temperature then humidity; for example Index 4,
                    // temperature 30 and humidity 50 give "5\n30 50", and Index -1 leaves the
                    // first line blank.
                    if (shape.Index == -1)
                    {
                        item.Text = "\n" + shape.Temperature + " " + shape.Humidity;
                    }
                    else
                    {
                        item.Text = (shape.Index + 1).ToString() + "\n" + shape.Temperature + " " + shape.Humidity;
                    }
                }

                // Uses the caller's current m_nFontSize, so UpdateView and AddShapes set it before
                // drawing.
                item.IndexFontSize = m_nFontSize;

                item.Content = bd;

                // ModelElement links the node back to its shape; UpdateItemsBounds, deletion and
                // selection code read it.
                item.ModelElement = shape;
                View.Children.Add(item);
            }

            // 用图形的尺寸来设置宽高。
            item.Width = shape.Size.Width;
            item.Height = shape.Size.Height;
            // 设置图形的位置。图形使用WPF坐标系统计算，.NET的Size类型与 WPF坐标系统相同，左上角为 (0,0), 
            // 向右为X增加方向，向下为Y方向增加。
            item.SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)shape.Location.X);
            // Canvas.Left and Canvas.Top take doubles, so the integer Location is widened.
            item.SetValue(System.Windows.Controls.Canvas.TopProperty, (double)shape.Location.Y);
        }
        #endregion
        #region 添加删除和计算
        /*----------------------------------------------------------------------*/
        public void UpdateItemsBounds(DiagramItem[] items, System.Windows.Rect[] bounds)
        {
            // bounds[i] belongs to items[i]; each value is truncated to whole pixels, so (10.7,
            // 20.2, 32.9, 16) becomes location (10,20) and size (32,16).
            _isUpdating = true;
            for (var i = 0; i < items.Length; ++i)
            {
                Node item = items[i] as Node;
                if (item != null)
                {
                    var shape = item.ModelElement as ShapeBase;
                    shape.Location = new System.Drawing.Point((int)bounds[i].Location.X, (int)bounds[i].Location.Y);
                    shape.Size = new System.Drawing.Size((int)bounds[i].Size.Width, (int)bounds[i].Size.Height);
                    // Port 0 is passed, but the node already exists, so the port is never used and
                    // only size and position change.
                    UpdateUIElement(shape, item,0);
                }
            }
            m_mainViewModel.JudgeLedConnect();
            // Reset only after JudgeLedConnect, so events raised during the whole write-back are
            // ignored.
            _isUpdating = false;
        }
        /// <summary>
        /// 内部成块移动相邻成块
        /// </summary>
        /// <param name="items"></param>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public System.Windows.Rect[] GetItemsClose(DiagramItem[] items, System.Windows.Rect[] bounds)
        {
            // Snapping only applies when IsFit is on; otherwise the proposed bounds pass through
            // unchanged.
            if (!m_mainViewModel.IsFit)
                return bounds;
            // Every canvas item not being moved is a snap candidate.
            List<DiagramItem> othItems = new List<DiagramItem>();
            // 遍历整个PlayForm与选择的图形不匹配的部分获取成员
            for (int i = 0; i < View.Items.Count(); i++)
            {
                DiagramItem item = View.Items.ToArray()[i];
                if (!items.Contains(item))
                {
                    othItems.Add(item);
                }
            }
            // 获取选择边框的外围
            Rect selectArea = GetSelectArea(bounds);
            // Working copy of the selection's outer rectangle; only its X and Y move, and the
            // shift is read against selectArea afterwards.
            Rect selectAreaT = new Rect(selectArea.X, selectArea.Y, selectArea.Width, selectArea.Height);
            // 遍历其他成员 进行比较
            for (int i = 0; i < othItems.Count; i++)
            {
                Node node = othItems[i] as Node;
                if (node != null)
                {
                    ShapeBase item = node.ModelElement as ShapeBase;
                    // Within 5 units, X snaps by the first match: the other item's right edge to
                    // the selection's left, the selection's right to its left edge, left edges
                    // together, then right edges together. For example, another item at X 100 with
                    // width 50 and a selection starting at 153 give |150−153|=3, so X becomes 150.
                    // Each later candidate overwrites the result, so the last matching item wins.
                    if (Math.Abs(item.Location.X + item.Size.Width - selectArea.X) <= 5)
                        selectAreaT.X = item.Location.X + item.Size.Width;
                    else if (Math.Abs(item.Location.X - (selectArea.X + selectArea.Width)) <= 5)
                        selectAreaT.X = selectArea.X + selectArea.Width;
                    else if (Math.Abs(item.Location.X - selectArea.X) <= 5)
                        selectAreaT.X = item.Location.X;
                    else if (Math.Abs(item.Location.X + item.Size.Width - (selectArea.X + selectArea.Width)) <= 5)
                        selectAreaT.X = item.Location.X + item.Size.Width - selectArea.Width;

                    if (Math.Abs(item.Location.Y + item.Size.Height - selectArea.Y) <= 5)
                        selectAreaT.Y = item.Location.Y + item.Size.Height;
                    else if (Math.Abs(item.Location.Y - (selectArea.Y + selectArea.Height)) <= 5)
                        selectAreaT.Y = item.Location.Y - selectArea.Height;
                    else if (Math.Abs(item.Location.Y - selectArea.Y) <= 5)
                        selectAreaT.Y = item.Location.Y;
                    else if (Math.Abs(item.Location.Y + item.Size.Height - (selectArea.Y + selectArea.Height)) <= 5)
                        selectAreaT.Y = item.Location.Y + item.Size.Height - selectArea.Height;


                    // The same tests run a second time and replace the first result; for the
                    // "selection right meets item left" case this pass places the selection's
                    // right edge on the item's left edge.
                    if (Math.Abs(item.Location.X + item.Size.Width - selectArea.X) <= 5)
                        selectAreaT.X = item.Location.X + item.Size.Width;
                    else if (Math.Abs(item.Location.X - (selectArea.X + selectArea.Width)) <= 5)
                        selectAreaT.X = item.Location.X - selectArea.Width;
                    else if (Math.Abs(item.Location.X - selectArea.X) <= 5)
                        selectAreaT.X = item.Location.X;
                    else if (Math.Abs(item.Location.X + item.Size.Width - (selectArea.X + selectArea.Width)) <= 5)
                        selectAreaT.X = item.Location.X + item.Size.Width - selectArea.Width;

                    if (Math.Abs(item.Location.Y + item.Size.Height - selectArea.Y) <= 5)
                        selectAreaT.Y = item.Location.Y + item.Size.Height;
                    else if (Math.Abs(item.Location.Y - (selectArea.Y + selectArea.Height)) <= 5)
                        selectAreaT.Y = item.Location.Y - selectArea.Height;
                    else if (Math.Abs(item.Location.Y - selectArea.Y) <= 5)
                        selectAreaT.Y = item.Location.Y;
                    else if (Math.Abs(item.Location.Y + item.Size.Height - (selectArea.Y + selectArea.Height)) <= 5)
                        selectAreaT.Y = item.Location.Y + item.Size.Height - selectArea.Height;

                }
            }
            // The snap offset is the snapped corner minus the original corner and is applied to
            // every bound without changing sizes.
            Vector v = new Vector(selectAreaT.X - selectArea.X, selectAreaT.Y - selectArea.Y);
            Rect[] returnRes = new Rect[bounds.Length];
            for (int i = 0; i < bounds.Length; i++)
            {
                returnRes[i] = new Rect(bounds[i].X + v.X, bounds[i].Y + v.Y, bounds[i].Width, bounds[i].Height);
            }
            return returnRes;
        }
        // 查找选择区域的外围边框
        private Rect GetSelectArea(Rect[] bounds)
        {
            // left and top start at 65536 and right and bottom at 0; with no bounds the width
            // would be negative, the Rect constructor throws, and the catch returns the all-zero
            // Rect.
            Rect selectRect = new Rect();
            try
            {
                double left = 65536;
                double right = 0.0;
                double top = 65536;
                double bottom = 0.0;
                // 遍历选择元素获取位置
                for (int i = 0; i < bounds.Length; i++)
                {
                    if (bounds[i].X < left)
                    {
                        left = bounds[i].X;
                    }
                    if (bounds[i].Y < top)
                    {
                        top = bounds[i].Y;
                    }
                    if (bounds[i].X + bounds[i].Width > right)
                    {
                        right = bounds[i].X + bounds[i].Width;
                    }
                    if (bounds[i].Y + bounds[i].Height > bottom)
                    {
                        bottom = bounds[i].Y + bounds[i].Height;
                    }
                }
                selectRect = new Rect(left, top, right - left, bottom - top);
                return selectRect;
            }
            catch
            {
                Console.WriteLine("CalculateSelectionArea-->Exception!");
                return selectRect;
            }
        }

        public void UpdateLink(LinkInfo initialState, ILink link)
        {
        }
        public bool CanExecuteCommand(ICommand command, object parameter)
        {
            // Only Delete is supported, and only while something is selected.
            return command == ApplicationCommands.Delete && View.Selection.Count > 0;
        }

        public void ExecuteCommand(ICommand command, object parameter)
        {
            // Non-ShapeBase model elements in the selection are ignored; the model deletes the
            // shapes and the whole canvas is then rebuilt.
            if (command == ApplicationCommands.Delete)
            {
                List<ShapeBase> listShaps = new List<ShapeBase>();
                foreach (object shap in View.Selection.Select(p => p.ModelElement))
                {
                    if (shap is ShapeBase)
                    {
                        listShaps.Add(shap as ShapeBase);
                    }
                }
                m_mainViewModel.DeleteShapes(listShaps);
                UpdateView();
            }
        }

        /// <summary>
        /// Returns 3 when a product or display port is selected and batch add is on, 0 when one is
        /// selected without batch add, 2 when none is selected and IsManual is set, and 1
        /// otherwise; product version checks the product list and other versions the display port
        /// list.
        /// </summary>
        public int MouseState()
        {
            if (m_mainViewModel.SoftVersion == SoldeTia.SoftVersion.ProductVersion)
            {
                if (m_mainViewModel.SelectProductIndex != -1 && m_mainViewModel.ListProductSelected.Count != 0)
                {
                    if (m_mainViewModel.isBatchAdd)
                    {
                        return 3;
                    }
                    return 0;
                }
                else
                    if (m_mainViewModel.IsManual)
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
            }
            else
            {
                if (m_mainViewModel.SelectDisPortIndex != -1 && m_mainViewModel.ListDisPortSelecteds.Count != 0)
                {
                    if (m_mainViewModel.isBatchAdd)
                    {
                        return 3;
                    }
                    return 0;
                }
                else
                    if (m_mainViewModel.IsManual)
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
            }
        }

        public bool AddShapes(System.Windows.Point ptStart, System.Windows.Point ptEnd)
        {
            // Gives up, returning false, with no main info, no valid selected main index, or no
            // readable cell size.
            if (m_mainViewModel == null || m_mainViewModel.ListMainInfo.Count == 0)
            {
                return false;
            }
            int nMainIndex = m_mainViewModel.SelectMainIndex;
            if (nMainIndex == -1 || nMainIndex >= m_mainViewModel.LedConnectData.Count)
            {
                return false;
            }
            CalculateShapSize();
            if (m_szShap == Size.Empty)
            {
                return false;
            }
            int nMainPort = m_mainViewModel.ListMainInfo[nMainIndex].SelectPort;
            int rowCount = m_mainViewModel.MultiY;
            int columnCount = m_mainViewModel.MultiX;
            int left = (int)ptStart.X;
            int top = (int)ptStart.Y;
            // An ptEnd.X of -1 means a single point: the grid is MultiY rows by MultiX columns
            // starting at ptStart. For a drag, each count is extent divided by cell size,
            // truncated, plus one; with a 32×16 cell, dragging from (10,10) to (100,40) gives
            // 30/16→1+1=2 rows and 90/32→2+1=3 columns.
            if (ptEnd.X != -1)
            {
                rowCount = (int)(Math.Abs(ptEnd.Y - ptStart.Y) / m_szShap.Height) + 1;
                columnCount = (int)(Math.Abs(ptEnd.X - ptStart.X) / m_szShap.Width) + 1;
                // The grid starts at the drag's top-left corner whichever way the drag went.
                left = (int)(ptStart.X < ptEnd.X ? ptStart.X : ptEnd.X);
                top = (int)(ptStart.Y < ptEnd.Y ? ptStart.Y : ptEnd.Y);
            }
            List<ShapeBase> createdShapes = new List<ShapeBase>();
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    ShapeBase shape = new ShapeBase();
                    // Cells tile with no gap: cell (i,j) sits at left + j·width, top + i·height.
                    shape.Location = new Point((int)(j * m_szShap.Width + left), (int)(i * m_szShap.Height + top));
                    shape.Size = new Size(m_szShap.Width, m_szShap.Height);
                    createdShapes.Add(shape);
                }
            }


            // The model registers the new shapes before any node exists for them.
            m_mainViewModel.AddShapes(0, rowCount, columnCount, createdShapes);

            m_nFontSize = CalculateFontSize(m_szShap);
            List<DiagramItem> selItems = new List<DiagramItem>();
            foreach (var shape in createdShapes)
            {
                // Drawn with the selected port so the border color matches, then fetched back so
                // the new nodes become the selection.
                UpdateUIElement(shape, nMainPort);
                selItems.Add((Node)View.FindItem(shape));
            }
            View.Selection.SetRange(selItems.ToArray());
            m_mainViewModel.JudgeLedConnect();
            return true;
        }

        /// <summary>
        /// Bands are tested in order and joined with OR, so the first band that either side falls
        /// into decides; 200×20 fails the ≤16 test but its height lies in 17–32, giving 12. The
        /// 17–32 and 33–64 bands both give 12.
        /// </summary>
        public int CalculateFontSize(System.Drawing.Size szShape)
        {
            int width = szShape.Width;
            int height = szShape.Height;

            if (width <= 16 || height <= 16)
            {
                return 5;
            }

            else if (width > 16 && width <= 32 || height > 16 && height <= 32)
            {
                return 12;
            }
            else if (width > 32 && width <= 64 || height > 32 && height <= 64)
            {
                return 12;
            }
            else if (width > 64 && width <= 128 || height > 64 && height <= 128)
            {
                return 35;
            }
            else
            {
                return 45;
            }


        }
        /// <summary>
        /// 计算连接顺序
        /// </summary>
        /// <param name="Start">起始点</param>
        /// <param name="End">结束点</param>
        /// <returns></returns>
        public int CalculateConnectOrder(System.Windows.Point Start, System.Windows.Point End)
        {
            // Chosen by drag direction: right-down gives 0 and right-up gives 4, while equal X
            // counts as leftward and equal Y as upward.
            int post = 0;
            if (Start.X < End.X)
            {
                if (Start.Y < End.Y)
                {
                    post = 0;
                }
                else
                {
                    post = 4;
                }
            }
            else
            {
                if (Start.Y < End.Y)
                {
                    post = (int)SoldeTia.ConnectOrder.DownLeft;
                }
                else
                {
                    post = (int)SoldeTia.ConnectOrder.UpLeft;
                }
            }
            return post;
        }
        /// <summary>
        /// 设置设置状态
        /// </summary>
        /// <param name="nState"></param>
        public void SetMouseState(int nState)
        {
            // Only the Normal state clears both selections and batch add; every other state
            // changes nothing.
            if (nState == (int)GaldefenFast.Global.MouseState.Normal)
            {
                m_mainViewModel.SelectDisPortIndex = -1;
                m_mainViewModel.SelectProductIndex = -1;
                m_mainViewModel.isBatchAdd = false;
            }
        }
        /// <summary>
        /// 获取图形大小
        /// </summary>
        /// <returns></returns>
        public System.Windows.Size GetShapsSize()
        {
            // Recomputes the cell size each call; with no selection it yields 0×0.
            CalculateShapSize();
            return new System.Windows.Size(m_szShap.Width, m_szShap.Height);
        }
        /// <summary>
        /// 计算选择区域
        /// </summary>
        public void CalculateSelectionArea()
        {
            try
            {
                // With no primary selection the model receives (0,0)–(0,0).
                if (View.Selection.Primary == null)
                {
                    m_mainViewModel.SetSelectArea(
                        new System.Drawing.Point(0, 0),
                        new System.Drawing.Point(0, 0)
                        );
                    return;
                }
                double left = 65536.0;
                double right = 0.0;
                double top = 65536.0;
                double bottom = 0.0;
                // Same min/max scan as GetSelectArea, but over the shapes' current model bounds
                // rather than proposed ones; a selected item without a ShapeBase throws and is
                // only logged.
                foreach (DiagramItem item in View.Selection.Items)
                {
                    ShapeBase shap = item.ModelElement as ShapeBase;
                    if (shap.Location.X < left)
                    {
                        left = shap.Location.X;
                    }
                    if (shap.Location.Y < top)
                    {
                        top = shap.Location.Y;
                    }
                    if (shap.Location.X + shap.Size.Width > right)
                    {
                        right = shap.Location.X + shap.Size.Width;
                    }
                    if (shap.Location.Y + shap.Size.Height > bottom)
                    {
                        bottom = shap.Location.Y + shap.Size.Height;
                    }
                }
                m_mainViewModel.SetSelectArea(
                    new System.Drawing.Point((int)left, (int)top),
                    new System.Drawing.Point((int)right, (int)bottom)
                    );
            }
            catch
            {
                Console.WriteLine("CalculateSelectionArea-->Exception!");
            }
        }
        /// <summary>
        /// 移动选择区域
        /// </summary>
        /// <param name="v"></param>
        public void MoveShapsing(Vector v)
        {
            // Vector components are truncated to whole pixels before the model moves the area.
            m_mainViewModel.MoveSelectArea((int)v.X, (int)v.Y);
        }
        /// <summary>
        /// 撤销
        /// </summary>
        public void BackShapsIndex()
        {
            m_mainViewModel.UndoShapsIndex();
        }
        /// <summary>
        /// 设置序号
        /// </summary>
        /// <param name="item"></param>
        public void SetShapsIndex(DiagramItem item)
        {
            // A null item is ignored.
            if (item != null)
            {
                ShapeBase shap = item.ModelElement as ShapeBase;
                m_mainViewModel.AddShapIndex(shap);
            }
        }
        /// <summary>
        /// 计算序号
        /// </summary>
        /// <param name="nOrder"></param>
        public void CalculteConnectOrder(int nOrder)
        {
            // For each main index and port, only selected shapes that belong to that port and have
            // no index yet (-1) are gathered, and each group is numbered separately; the selection
            // is scanned again for every port.
            for (int i = 0; i < m_mainViewModel.LedConnectData.Count; i++)
            {
                for (int j = 0; j < m_mainViewModel.LedConnectData[i].MainPortData.Length; j++)
                {
                    List<ShapeBase> selShaps = new List<ShapeBase>();
                    foreach (object element in View.Selection.Select(p => p.ModelElement))
                    {
                        ShapeBase shap = element as ShapeBase;
                        if (m_mainViewModel.LedConnectData[i].MainPortData[j].ListShapes.Contains(shap) && shap.Index == -1)
                        {
                            selShaps.Add(shap);
                        }
                    }
                    if (selShaps.Count != 0)
                    {
                        CalculateConnectOrder(selShaps, nOrder, i, j);
                    }
                }               
            }
        }

        private void CalculateConnectOrder(List<ShapeBase> shapes, int nOrder,int nMainIndex,int nMainPort)
        {
            // The model assigns the indices, then each node's text shows the 1-based index, or
            // stays empty where it is still -1.
            m_mainViewModel.CalculateConnectOrder(nMainIndex, nMainPort, shapes, nOrder);            
            for (int j = 0; j < shapes.Count; j++)
            {
                Node item = (Node)View.FindItem(shapes[j]);
                if (shapes[j].Index != -1)
                {
                    item.Text = (shapes[j].Index + 1).ToString();
                }
                else
                {
                    item.Text = "";
                }
            }
        }
        /*----------------------------------------------------------------------*/
        #endregion
    }
}

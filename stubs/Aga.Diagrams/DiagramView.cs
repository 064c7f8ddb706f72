// Stand-in for the Aga.Diagrams WPF diagram library (no registry here serves it): a small working
// replacement with only what BridaTro uses. DiagramView is a canvas of DiagramItems that hands every
// edit to its IDiagramController: selection (click, Ctrl+click, rubber band), drag of the selection,
// zoom (Ctrl+wheel), adding shapes, numbering them by click or by drag direction, undo and delete.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Aga.Diagrams
{
    /// <summary>
    /// What the view asks of the application. MouseState: 0 = add shapes by dragging a rectangle,
    /// 1 = normal (select and move), 2 = number shapes by hand, 3 = add the batch at the clicked point.
    /// </summary>
    public interface IDiagramController
    {
        void UpdateItemsBounds(DiagramItem[] items, Rect[] bounds);
        Rect[] GetItemsClose(DiagramItem[] items, Rect[] bounds);
        bool CanExecuteCommand(ICommand command, object parameter);
        void ExecuteCommand(ICommand command, object parameter);
        int MouseState();
        void SetMouseState(int nState);
        bool AddShapes(Point ptStart, Point ptEnd);
        int CalculateConnectOrder(Point Start, Point End);
        void CalculteConnectOrder(int nOrder);
        Size GetShapsSize();
        void MoveShapsing(Vector v);
        void BackShapsIndex();
        void SetShapsIndex(DiagramItem item);
        void UpdateView();
        void UpdateShapsIndex(object obj);
        void CalculateSelectionArea();
    }

    public class Selection : INotifyPropertyChanged, IEnumerable<DiagramItem>
    {
        private readonly List<DiagramItem> m_listItems = new List<DiagramItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public DiagramItem Primary { get { return m_listItems.Count > 0 ? m_listItems[0] : null; } }
        public IEnumerable<DiagramItem> Items { get { return m_listItems.ToArray(); } }
        public int Count { get { return m_listItems.Count; } }

        public void SetRange(IEnumerable<DiagramItem> items)
        {
            foreach (var item in m_listItems)
                item.IsSelected = false;
            m_listItems.Clear();
            foreach (var item in items)
            {
                if (item != null && !m_listItems.Contains(item))
                {
                    item.IsSelected = true;
                    m_listItems.Add(item);
                }
            }
            OnChanged();
        }

        public void Toggle(DiagramItem item)
        {
            if (m_listItems.Remove(item))
                item.IsSelected = false;
            else
            {
                item.IsSelected = true;
                m_listItems.Add(item);
            }
            OnChanged();
        }

        internal void Remove(DiagramItem item)
        {
            if (m_listItems.Remove(item))
            {
                item.IsSelected = false;
                OnChanged();
            }
        }

        private void OnChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Items"));
        }

        public IEnumerator<DiagramItem> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Moves the selected items, through the controller.</summary>
    public class DragTool
    {
        private readonly DiagramView m_view;
        internal DragTool(DiagramView view) { m_view = view; }

        /// <summary>Moves the selection by v (snapped by the controller) and reports the new bounds.</summary>
        public void MoveShaps(Vector v)
        {
            var items = m_view.Selection.Items.ToArray();
            if (items.Length == 0 || m_view.Controller == null)
                return;
            var bounds = Move(items, items.Select(p => p.Bounds).ToArray(), v);
            Commit(items, bounds, bounds[0].Location - items[0].Bounds.Location);
        }

        internal Rect[] Move(DiagramItem[] items, Rect[] start, Vector v)
        {
            // 整体移动，不移出画布左上角
            v = new Vector(Math.Max(v.X, -start.Min(r => r.X)), Math.Max(v.Y, -start.Min(r => r.Y)));
            var bounds = start.Select(r => new Rect(r.X + v.X, r.Y + v.Y, r.Width, r.Height)).ToArray();
            return m_view.Controller.GetItemsClose(items, bounds);
        }

        internal void Commit(DiagramItem[] items, Rect[] bounds, Vector v)
        {
            m_view.Controller.UpdateItemsBounds(items, bounds);
            m_view.Controller.MoveShapsing(v);
        }
    }

    public class DiagramView : Canvas
    {
        private enum Gesture { None, Move, Select, Add, Order }

        private Gesture m_gesture = Gesture.None;
        private Point m_ptStart;
        private DiagramItem[] m_dragItems;
        private Rect[] m_dragStart;
        private Rect[] m_dragBounds;
        private RubberbandAdorner m_rubberband;
        private double m_dZoom = 1.0;

        public IDiagramController Controller { get; set; }
        public Selection Selection { get; private set; }
        public DragTool DragTool { get; private set; }
        public IEnumerable<DiagramItem> Items { get { return Children.OfType<DiagramItem>(); } }

        public double Zoom
        {
            get { return m_dZoom; }
            set
            {
                m_dZoom = Math.Max(0.1, Math.Min(10.0, value));
                LayoutTransform = new ScaleTransform(m_dZoom, m_dZoom);
            }
        }

        public DiagramView()
        {
            Selection = new Selection();
            DragTool = new DragTool(this);
            Background = Brushes.Transparent;
            Focusable = true;
            ClipToBounds = true;
        }

        public DiagramItem FindItem(object modelElement)
        {
            return Items.FirstOrDefault(p => p.ModelElement == modelElement);
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualRemoved is DiagramItem)
                Selection.Remove((DiagramItem)visualRemoved);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            if (Controller == null)
                return;
            m_ptStart = e.GetPosition(this);
            DiagramItem item = (e.OriginalSource as DiagramItem) ?? VisualHelper.FindParent<DiagramItem>((DependencyObject)e.OriginalSource);
            int nState = Controller.MouseState();
            if (nState == 3)
            {
                Controller.AddShapes(m_ptStart, new Point(-1, -1));
                return;
            }
            if (nState == 0)
                m_gesture = Gesture.Add;
            else if (nState == 2)
            {
                if (item != null)
                {
                    Controller.SetShapsIndex(item);
                    return;
                }
                m_gesture = Gesture.Order;
            }
            else if (item != null)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                {
                    Selection.Toggle(item);
                    return;
                }
                if (!item.IsSelected)
                    Selection.SetRange(new[] { item });
                m_gesture = Gesture.Move;
                m_dragItems = Selection.Items.ToArray();
                m_dragStart = m_dragItems.Select(p => p.Bounds).ToArray();
                m_dragBounds = null;
            }
            else
                m_gesture = Gesture.Select;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_gesture == Gesture.None)
                return;
            Point pt = e.GetPosition(this);
            if (m_gesture == Gesture.Move)
            {
                m_dragBounds = DragTool.Move(m_dragItems, m_dragStart, pt - m_ptStart);
                for (int i = 0; i < m_dragItems.Length; i++)
                {
                    SetLeft(m_dragItems[i], m_dragBounds[i].X);
                    SetTop(m_dragItems[i], m_dragBounds[i].Y);
                }
                return;
            }
            Rect rc = new Rect(m_ptStart, pt);
            if (m_gesture == Gesture.Add)
            {
                // 添加时按图形尺寸对齐
                Size sz = Controller.GetShapsSize();
                if (sz.Width > 0 && sz.Height > 0)
                    rc = new Rect(rc.X, rc.Y, (Math.Floor(rc.Width / sz.Width) + 1) * sz.Width, (Math.Floor(rc.Height / sz.Height) + 1) * sz.Height);
            }
            if (m_rubberband == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                if (layer == null)
                    return;
                m_rubberband = new RubberbandAdorner(this);
                layer.Add(m_rubberband);
            }
            m_rubberband.Update(rc);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Gesture gesture = m_gesture;
            m_gesture = Gesture.None;
            ReleaseMouseCapture();
            if (m_rubberband != null)
            {
                AdornerLayer.GetAdornerLayer(this).Remove(m_rubberband);
                m_rubberband = null;
            }
            if (gesture == Gesture.None || Controller == null)
                return;
            Point pt = e.GetPosition(this);
            Rect rc = new Rect(m_ptStart, pt);
            switch (gesture)
            {
                case Gesture.Move:
                    if (m_dragBounds != null)
                        DragTool.Commit(m_dragItems, m_dragBounds, m_dragBounds[0].Location - m_dragStart[0].Location);
                    break;
                case Gesture.Add:
                    Controller.AddShapes(m_ptStart, pt);
                    break;
                case Gesture.Select:
                    Selection.SetRange(Items.Where(p => rc.IntersectsWith(p.Bounds)).ToArray());
                    break;
                case Gesture.Order:
                    // 按拖动方向计算所框选图形的连接顺序
                    Selection.SetRange(Items.Where(p => rc.IntersectsWith(p.Bounds)).ToArray());
                    if (Selection.Count > 0)
                        Controller.CalculteConnectOrder(Controller.CalculateConnectOrder(m_ptStart, pt));
                    break;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                Zoom = Zoom * (e.Delta > 0 ? 1.1 : 1 / 1.1);
                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Controller == null)
                return;
            if (e.Key == Key.Delete && Controller.CanExecuteCommand(ApplicationCommands.Delete, null))
                Controller.ExecuteCommand(ApplicationCommands.Delete, null);
            else if (e.Key == Key.Back || (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) != 0))
                Controller.BackShapsIndex();
            else if (e.Key == Key.Escape)
                Controller.SetMouseState(1);
            else if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
                Selection.SetRange(Items.ToArray());
            else
                return;
            e.Handled = true;
        }

        private class RubberbandAdorner : Adorner
        {
            private Rect m_rect;
            private readonly Pen m_pen = new Pen(Brushes.DeepSkyBlue, 1) { DashStyle = DashStyles.Dash };

            public RubberbandAdorner(UIElement element) : base(element) { IsHitTestVisible = false; }

            public void Update(Rect rect)
            {
                m_rect = rect;
                InvalidateVisual();
            }

            protected override void OnRender(DrawingContext dc)
            {
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x30, 0x00, 0xBF, 0xFF)), m_pen, m_rect);
            }
        }
    }
}

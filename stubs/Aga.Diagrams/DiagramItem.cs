// Stand-in for the Aga.Diagrams WPF diagram library (no registry here serves it): a small working
// replacement with only what BridaTro uses. DiagramItem is one element on the DiagramView canvas,
// Node adds the index text drawn over it, VisualHelper finds a parent in the visual tree.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Aga.Diagrams
{
    public class DiagramItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DiagramItem), new PropertyMetadata(false));

        /// <summary>The model object this item shows.</summary>
        public object ModelElement { get; set; }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Rect Bounds
        {
            get
            {
                double x = Canvas.GetLeft(this), y = Canvas.GetTop(this);
                return new Rect(double.IsNaN(x) ? 0 : x, double.IsNaN(y) ? 0 : y, double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height);
            }
        }

        public DiagramItem()
        {
            Template = CreateTemplate(false);
        }

        /// <summary>Content, optionally the index text, and a frame shown while the item is selected.</summary>
        protected static ControlTemplate CreateTemplate(bool bText)
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            if (bText)
            {
                var text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetValue(TextBlock.TextProperty, new TemplateBindingExtension(Controls.Node.TextProperty));
                text.SetValue(TextBlock.FontSizeProperty, new TemplateBindingExtension(Controls.Node.IndexFontSizeProperty));
                text.SetValue(TextBlock.ForegroundProperty, Brushes.White);
                text.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
                text.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                text.SetValue(UIElement.IsHitTestVisibleProperty, false);
                grid.AppendChild(text);
            }
            var frame = new FrameworkElementFactory(typeof(Rectangle));
            frame.SetValue(Shape.StrokeProperty, Brushes.DeepSkyBlue);
            frame.SetValue(Shape.StrokeThicknessProperty, 2.0);
            frame.SetValue(UIElement.IsHitTestVisibleProperty, false);
            frame.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("IsSelected")
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            grid.AppendChild(frame);
            return new ControlTemplate(typeof(DiagramItem)) { VisualTree = grid };
        }
    }

    public static class VisualHelper
    {
        /// <summary>The nearest parent of type T in the visual (else logical) tree, or null.</summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child;
            while (parent != null)
            {
                parent = (parent is Visual) ? (VisualTreeHelper.GetParent(parent) ?? LogicalTreeHelper.GetParent(parent)) : LogicalTreeHelper.GetParent(parent);
                if (parent is T)
                    return (T)parent;
            }
            return null;
        }
    }

    public interface ILink
    {
    }

    public class LinkInfo
    {
    }
}

namespace Aga.Diagrams.Controls
{
    public class Node : DiagramItem
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(Node), new PropertyMetadata(""));
        public static readonly DependencyProperty IndexFontSizeProperty =
            DependencyProperty.Register("IndexFontSize", typeof(double), typeof(Node), new PropertyMetadata(12.0));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double IndexFontSize
        {
            get { return (double)GetValue(IndexFontSizeProperty); }
            set { SetValue(IndexFontSizeProperty, value); }
        }

        public Node()
        {
            Template = CreateTemplate(true);
        }
    }
}

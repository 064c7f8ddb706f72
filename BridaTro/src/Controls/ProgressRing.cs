/*
 * Busy indicator: an arc that turns while IsActive is true, hidden otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace BridaTro.Controls
{
    public class ProgressRing : ContentControl
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing), new PropertyMetadata(false, OnIsActiveChanged));

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public ProgressRing()
        {
            // The path's coordinates assume this 20 by 20 box. The arc runs from (10,1) to (1,10),
            // three quarters of a circle of radius 9 around (10,10).
            Width = Height = 20;
            RotateTransform rotate = new RotateTransform();
            Content = new Path
            {
                Data = Geometry.Parse("M 10,1 A 9,9 0 1 1 1,10"),
                Stroke = Brushes.DeepSkyBlue,
                StrokeThickness = 2,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotate,
                Visibility = Visibility.Hidden
            };
            // The rotation starts here and runs forever, whether the ring is active or not.
            // IsActive only switches the path between Visible and Hidden, and Hidden keeps the
            // path's layout space.
            rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1))) { RepeatBehavior = RepeatBehavior.Forever });
        }

        /// <summary>
        /// For this cast to work, Content must still be the path set in the constructor, or at
        /// least some UIElement.
        /// </summary>
        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressRing ring = (ProgressRing)d;
            ((UIElement)ring.Content).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
        }
    }
}

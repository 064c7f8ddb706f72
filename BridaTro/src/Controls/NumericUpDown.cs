/*
 * Whole-number entry with up/down buttons. Value is kept between MinValue and MaxValue, binds two-way,
 * and every change raises ValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace BridaTro.Controls
{
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// CoerceValue clamps every value set, whether it comes from code, the buttons or a
        /// binding. BindsTwoWayByDefault lets a plain binding on Value receive the clamped result.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(NumericUpDown), new PropertyMetadata(int.MaxValue, OnRangeChanged));
        /// <summary>
        /// Because MinValue defaults to 0, negative values are raised to 0 unless MinValue is
        /// lowered.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(NumericUpDown), new PropertyMetadata(0, OnRangeChanged));

        public event ValueChangedEventHandler ValueChanged;

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public NumericUpDown()
        {
            TextBox tbValue = new TextBox { VerticalContentAlignment = VerticalAlignment.Center, MinWidth = 40 };
            // The text box writes to Value only when it loses focus, or on Enter as handled below.
            // Text that does not convert to an int fails the binding's conversion and leaves Value
            // unchanged.
            tbValue.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            tbValue.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    tbValue.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            };
            RepeatButton btnUp = new RepeatButton { Content = "▲", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            RepeatButton btnDown = new RepeatButton { Content = "▼", FontSize = 6, Padding = new Thickness(2, 0, 2, 0) };
            // The guards stop at the bounds, so holding a repeat button at MaxValue, whose default
            // is int.MaxValue, never increments past it.
            btnUp.Click += (s, e) => { if (Value < MaxValue) Value++; };
            btnDown.Click += (s, e) => { if (Value > MinValue) Value--; };

            // Two-column layout: the text box spans both rows of the first column, the up button
            // sits in the top row of the second column, and the down button sits below it.
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(tbValue, 2);
            Grid.SetColumn(btnUp, 1);
            Grid.SetColumn(btnDown, 1);
            Grid.SetRow(btnDown, 1);
            grid.Children.Add(tbValue);
            grid.Children.Add(btnUp);
            grid.Children.Add(btnDown);
            Content = grid;
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            NumericUpDown num = (NumericUpDown)d;
            // Clamps to [MinValue, MaxValue]. With 0 and 100, an input of 150 gives Max(0,
            // Min(100, 150)) = 100, and -5 gives 0. If MinValue exceeds MaxValue, MinValue wins:
            // with 10 and 5, an input of 7 gives Max(10, 5) = 10.
            return Math.Max(num.MinValue, Math.Min(num.MaxValue, (int)value));
        }

        /// <summary>
        /// Changing either bound re-runs the coercion on the current Value, so narrowing the range
        /// moves Value inside it and raises ValueChanged.
        /// </summary>
        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// WPF calls this only when the effective value changes, so a set that is clamped back to
        /// the current value raises no event.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown num = (NumericUpDown)d;
            if (num.ValueChanged != null)
                num.ValueChanged(num, new ValueChangedEventArgs((int)e.OldValue, (int)e.NewValue));
        }
    }
}

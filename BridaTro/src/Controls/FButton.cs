/*
 * Button with an optional icon glyph (FIcon, a character of the icon font) and a text (Text), shown
 * side by side when Content is not set.
 */
using System.Windows;
using System.Windows.Controls;

namespace BridaTro.Controls
{
    public class FButton : Button
    {
        /// <summary>
        /// Both properties share OnLookChanged, which WPF calls only when a value actually changes,
        /// so leaving both unset never touches Content.
        /// </summary>
        public static readonly DependencyProperty FIconProperty =
            DependencyProperty.Register("FIcon", typeof(string), typeof(FButton), new PropertyMetadata(null, OnLookChanged));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(FButton), new PropertyMetadata(null, OnLookChanged));

        private TextBlock m_tbIcon;
        private TextBlock m_tbText;

        public string FIcon
        {
            get { return (string)GetValue(FIconProperty); }
            set { SetValue(FIconProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FButton btn = (FButton)d;
            // The first change builds a horizontal panel holding two text blocks, icon then text,
            // and makes it Content. Later changes only refresh the two blocks.
            if (btn.m_tbIcon == null)
            {
                // If Content was already set, for example in XAML, before the first change, no
                // panel is built and FIcon and Text are never shown.
                if (btn.Content != null)
                    return;
                btn.m_tbIcon = new TextBlock { Margin = new Thickness(0, 0, 2, 0) };
                btn.m_tbText = new TextBlock();
                StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
                panel.Children.Add(btn.m_tbIcon);
                panel.Children.Add(btn.m_tbText);
                btn.Content = panel;
            }
            // Both blocks are refreshed whichever property changed, so they always match the
            // current FIcon and Text.
            btn.m_tbIcon.Text = btn.FIcon;
            btn.m_tbText.Text = btn.Text;
        }
    }
}

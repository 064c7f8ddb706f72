/*
 * Flow direction of the UI: the texts of the languages shipped read left to right.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BridaTro.Converters
{
    public class FlowDirectionConverter : IValueConverter
    {
        /// <summary>
        /// One shared converter serves every binding that CreateBinding makes.
        /// </summary>
        private static readonly FlowDirectionConverter s_instance = new FlowDirectionConverter();

        /// <summary>
        /// The binding's Source is a constant and Convert ignores it, so bound elements always get
        /// LeftToRight. The OneWay mode means ConvertBack, which throws, is never called.
        /// </summary>
        public static Binding CreateBinding()
        {
            return new Binding { Source = FlowDirection.LeftToRight, Mode = BindingMode.OneWay, Converter = s_instance };
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FlowDirection.LeftToRight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

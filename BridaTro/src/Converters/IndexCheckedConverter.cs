/*
 * A radio button standing for one value of an int choice (e.g. AutoLightViewModel.SelectType):
 * it is checked while the value equals ConverterParameter, and checking it sets the value to it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BridaTro.Converters
{
    public class IndexCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true.Equals(value) ? System.Convert.ToInt32(parameter) : Binding.DoNothing;
        }
    }
}

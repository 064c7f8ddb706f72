/*
 * Turns a text key (the converter parameter) into the UI text of the current language.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BridaTro.Converters
{
    public class UITextLookupConverter : IValueConverter
    {
        private static readonly UITextLookupConverter s_instance = new UITextLookupConverter();

        public static Binding CreateBinding(string key)
        {
            // The key serves as both the constant Source and the ConverterParameter, and Convert
            // looks up only the parameter. A constant source never signals a change, so the text
            // is looked up when the binding updates and not again when the language is switched.
            return new Binding { Source = key, Mode = BindingMode.OneWay, Converter = s_instance, ConverterParameter = key };
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ObnoVan.MainViewModel.GetTextValue((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

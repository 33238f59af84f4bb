using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shortens a text to the number of characters given as ConverterParameter, ending it with
    /// "..." where it was cut.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class TextTrimmingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            var length = System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            if (text == null || text.Length <= length)
            {
                return text;
            }

            return text.Substring(0, length) + "...";
        }

        /// <summary>
        /// Display only; the shortened text cannot be written back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

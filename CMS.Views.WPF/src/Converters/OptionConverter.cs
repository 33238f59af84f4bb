using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CMS.Model;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows an option of a list of options (e.g. a deficiency type or status) by its name in the
    /// user's language.
    /// </summary>
    [ValueConversion(typeof(IOption), typeof(string))]
    public class OptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IOption)?.Name;
        }

        /// <summary>
        /// Display only; UnsetValue leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

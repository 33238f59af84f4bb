using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows a date as text in the format given as ConverterParameter (e.g. "dddd, d. MMMM yyyy"),
    /// else as a short date. The thread's culture is used, which the login sets to the user's
    /// language; WPF would hand the converter en-US.
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return null;
            }

            return date.ToString(parameter as string ?? "d", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Empty text gives null, a date in the thread's culture gives that date; other text
        /// leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date))
            {
                return date;
            }

            return DependencyProperty.UnsetValue;
        }
    }
}

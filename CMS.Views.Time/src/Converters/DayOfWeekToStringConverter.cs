/*
 * Turns an integer day number into a localized day name for WPF bindings, and parses text back
 * into a DayOfWeek. Null passes through both ways, and anything it cannot map becomes
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CMS.Views.Time.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    public class DayOfWeekToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // The boxed value is unboxed as int and read as DayOfWeek, so 0 maps to Sunday and 1
            // to Monday.
            switch ((DayOfWeek)(int)value)
            {
                case DayOfWeek.Monday:
                    return ResX.CMS.Monday;
                case DayOfWeek.Tuesday:
                    return ResX.CMS.Tuesday;
                case DayOfWeek.Wednesday:
                    return ResX.CMS.Wednesday;
                case DayOfWeek.Thursday:
                    return ResX.CMS.Thursday;
                case DayOfWeek.Friday:
                    return ResX.CMS.Friday;
                case DayOfWeek.Saturday:
                    return ResX.CMS.Saturday;
                case DayOfWeek.Sunday:
                    return ResX.CMS.Sunday;
                default:
                    // Numbers outside 0 to 6, such as 7, land here.
                    return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // Only enum names like "Monday" or numeric strings parse, so a localized name that
            // differs from the enum name yields UnsetValue.
            if (Enum.TryParse(value.ToString(), out DayOfWeek v))
                return v;

            return DependencyProperty.UnsetValue;
        }
    }
}

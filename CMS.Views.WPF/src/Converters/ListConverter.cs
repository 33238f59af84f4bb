using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows a collection in one line: a text for each item, separated by commas.
    /// </summary>
    public abstract class ListConverter<T> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IEnumerable<T> items))
            {
                return null;
            }

            return string.Join(", ", items.Where(x => x != null).Select(GetText));
        }

        /// <summary>
        /// Display only; UnsetValue leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// The text shown for one item.
        /// </summary>
        protected abstract string GetText(T item);
    }
}

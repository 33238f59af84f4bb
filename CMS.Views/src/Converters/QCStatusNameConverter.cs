using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CMS.Views.Converters
{
    /// <summary>
    /// Names the status of a checked QC item: true is OK, false is not OK, and no value means
    /// the item is still open.
    /// </summary>
    [ValueConversion(typeof(bool?), typeof(string))]
    public class QCStatusNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool checkOK)
            {
                return checkOK ? ResX.CMS.OK : ResX.CMS.NotOK;
            }

            return ResX.CMS.Open;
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

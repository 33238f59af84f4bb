/*
 * Converts between ReportDataType values and display names for WPF bindings, using ReportsHelper
 * for both directions. Input that does not parse as a ReportDataType is shown as the localized
 * standard label.
 */
using CMS.Controllers.Reports;
using CMS.Model;
using System;
using System.Windows;
using System.Windows.Data;

namespace CMS.Config.Helpers
{
    [ValueConversion(typeof(ReportDataType), typeof(string))]
    public class ReportDataTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            ReportDataType reportDataType;
            // The value goes through its text, so an enum value, its member name or numeric text
            // all parse. Text that fails to parse falls through to the standard label instead of
            // UnsetValue.
            if(Enum.TryParse(value.ToString(), out reportDataType))
            {
                return ReportsHelper.GetName(reportDataType);
            }
            return ResX.CMS.Standard;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string input becomes null before the lookup in ReportsHelper.
            var val = value as string;
            return ReportsHelper.GetReportDataType(val);
        }
    }
}

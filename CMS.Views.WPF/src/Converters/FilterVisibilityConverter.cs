using CMS.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows a filter of a module's panel (the parameter, a <see cref="FilterType"/> name) for the
    /// module (the value) when the user chose it, or when the user chose none of the module's
    /// filters; a module's view model announces a new choice as a change of its Module.
    /// </summary>
    [ValueConversion(typeof(ModuleType), typeof(Visibility))]
    public class FilterVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var module = (ModuleType)value;
            var filter = new FilterDefinition { Module = module, FilterType = (FilterType)Enum.Parse(typeof(FilterType), parameter.ToString()) };
            var chosen = UserSettingsHelper.Settings.Filters.Where(x => x.Module == module).ToList();
            return chosen.Count == 0 || chosen.Contains(filter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Maps a Necessity to a Visibility for WPF bindings. Required gets the Visibility passed as the
 * converter parameter, or Collapsed when the parameter is not a Visibility, and every other
 * Necessity is Visible. Null input gets the same visibility as Required.
 */
using CMS.DB;
using System;
using System.Windows;
using System.Windows.Data;

namespace CMS.Config.Helpers
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class NecessityToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility;
            // Example: with parameter Hidden, Required gives Hidden and any other Necessity gives
            // Visible; with no parameter, Required gives Collapsed.
            if (parameter is Visibility)
            {
                visibility = (Visibility)parameter;
            }
            else
            {
                visibility = Visibility.Collapsed;
            }
            if (value == null)
            {
                return visibility;
            }
            // Any non-null value must be a boxed Necessity; a value of another type makes this
            // unboxing cast throw.
            var necessity = (Necessity)value;
            return necessity == Necessity.Required ? visibility : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}

/*
 * One-way WPF converter that turns a nullable ConnectionStatus into a localized status text for
 * display in a binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CMS.Config.ViewModels;

namespace CMS.Config.Helpers
{
    [ValueConversion(typeof(ConnectionStatus?), typeof(string))]
    class ConnectionStatusConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null status shows the unknown-status text, so the field is not left empty.
            if (value==null)
            {
                return ResX.Config.UnknownStatus;
            }
            ConnectionStatus status = (ConnectionStatus)value;
            switch (status)
            {
                case ConnectionStatus.Success:
                    return ResX.Config.DatabaseConnectedAndUpToDate;
                case ConnectionStatus.Failed:
                    return ResX.Config.NoConnectionToDatabase;
                case ConnectionStatus.DatabaseMissing:
                    return ResX.Config.DatabaseNotFound;
                case ConnectionStatus.DatabaseNotUpToDate:
                    return ResX.Config.DatabaseNotUpToDate;
                case ConnectionStatus.WrongStructure:
                    return ResX.Config.DatabaseStructureError;
                // Values outside the listed members return UnsetValue, which makes the binding use
                // its fallback value.
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// The text is display-only, so converting back never produces a value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

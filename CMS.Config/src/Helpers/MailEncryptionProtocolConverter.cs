/*
 * Turns a MailEncryptionProtocol value into display text for one-way WPF bindings. None is shown
 * with the localized text from the Config resources, while SSL and TLS are fixed strings.
 */
using CMS.DB;
using CMS.ResX;
using System;
using System.Windows;
using System.Windows.Data;

namespace CMS.Config.Helpers
{
    [ValueConversion(typeof(MailEncryptionProtocol), typeof(string))]
    internal class MailEncryptionProtocolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Null or any non-enum input returns null before the cast below, which would otherwise
            // throw on a value of the wrong type.
            if (value == null || !(value is MailEncryptionProtocol))
            {
                return null;
            }
            var mailEncryption = (MailEncryptionProtocol)value;
            switch (mailEncryption)
            {
                case MailEncryptionProtocol.None:
                    return ResX.Config.None;
                case MailEncryptionProtocol.SSL:
                    return "SSL";
                case MailEncryptionProtocol.TLS:
                    return "TLS";
                default:
                    // A value outside the three named members returns UnsetValue, which makes WPF
                    // use the binding's fallback value.
                    return DependencyProperty.UnsetValue;
            }            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported; UnsetValue tells the binding not to write anything
            // to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}

/*
 * One-way WPF converter that turns a FileServerType into its localized display name for a binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CMS.DB;

namespace CMS.Config.Helpers
{
    [ValueConversion(typeof(FileServerType), typeof(string))]
    class FileServerTypeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of any other type yields null, so the target shows nothing instead
            // of failing on the cast.
            if (value==null || !(value is FileServerType))
            {
                return null;
            }
            FileServerType type = (FileServerType)value;
            switch (type)
            {
                case FileServerType.FTP:
                    return ResX.Config.FTPServer;
                case FileServerType.WebService:
                    return ResX.Config.WebService;
                case FileServerType.Directory:
                    return ResX.Config.Directory;
                // An enum value not listed here returns UnsetValue, letting the binding use its
                // fallback.
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Converting back is not supported; UnsetValue tells the binding that no value was
        /// produced.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

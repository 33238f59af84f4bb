/*
 * Converts between ModuleType values and their display names for WPF bindings, using
 * ModuleTypeHelper in both directions. Convert accepts the enum itself or any value whose text
 * parses as a ModuleType, and returns null for null or unparseable input. ConvertBack passes
 * string input, or null for anything else, to ModuleTypeHelper.GetModuleType.
 */
using CMS.Model;
using CMS.Model.Helpers;
using System;
using System.Windows.Data;

namespace CMS.WPF.Converters
{
    [ValueConversion(typeof(ModuleType), typeof(string))]
    public class ModuleTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            ModuleType moduleType;
            // A boxed ModuleType is used directly; any other value is parsed from its ToString
            // text.
            if (value is ModuleType)
            {
                moduleType = (ModuleType)value;
            }
            else
            {
                // For example, the string "Concrete" parses. Numeric text also parses, even if no
                // member has that value, and is passed on to GetName as it is.
                if (!Enum.TryParse(value.ToString(), out moduleType))
                {
                    return null;
                }
            }
            return ModuleTypeHelper.GetName(moduleType);
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string input becomes null before the lookup in ModuleTypeHelper.
            var val = value as string;
            return ModuleTypeHelper.GetModuleType(val);
        }
    }
}

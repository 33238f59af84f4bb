/*
 * Turns ConcreteDataType enum values into localized display names taken from the CMS.ResX.CMS
 * resources, for one-way WPF bindings. Each known member maps to one resource string, and None is
 * the only one wrapped in parentheses. Any value without a case throws instead of falling back to
 * a default text. Writing back to the source is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using CMS.ViewModels.ConcreteReports;

namespace CMS.Views.ConcreteReports.Converters
{
	[ValueConversion(typeof(ImportRegisterViewModel.ConcreteDataType), typeof(string))]
	public class ConcreteDataTypeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			object result;
			// The value must be a boxed ConcreteDataType; a null or a value of another type fails
			// at this cast before any case is checked.
			switch ((ImportRegisterViewModel.ConcreteDataType)value)
			{
			case ImportRegisterViewModel.ConcreteDataType.None:
				// Parentheses set None apart from real data types, so a resource text X is shown
				// as (X).
				result = "(" + CMS.ResX.CMS.None + ")";
				break;
			case ImportRegisterViewModel.ConcreteDataType.Number:
				result = CMS.ResX.CMS.Number;
				break;
			case ImportRegisterViewModel.ConcreteDataType.ExpositionClass:
				result = CMS.ResX.CMS.ExpositionClass;
				break;
			case ImportRegisterViewModel.ConcreteDataType.MoistureClass:
				result = CMS.ResX.CMS.MoistureClass;
				break;
			case ImportRegisterViewModel.ConcreteDataType.StrengthClass:
				result = CMS.ResX.CMS.StrengthClass;
				break;
			case ImportRegisterViewModel.ConcreteDataType.ConsistencyClass:
				result = CMS.ResX.CMS.ConsistencyClass;
				break;
			case ImportRegisterViewModel.ConcreteDataType.MaxGrainSize:
				result = CMS.ResX.CMS.MaxGrainSize;
				break;
			case ImportRegisterViewModel.ConcreteDataType.MonitoringClass:
				result = CMS.ResX.CMS.MonitoringClass;
				break;
			case ImportRegisterViewModel.ConcreteDataType.StrengthDevelopment:
				result = CMS.ResX.CMS.StrengthDevelopment;
				break;
			case ImportRegisterViewModel.ConcreteDataType.FieldOfApplication:
				result = CMS.ResX.CMS.FieldOfApplication;
				break;
			default:
				// A member added to the enum without a matching case here ends up in this branch
				// and throws at binding time.
				throw new ApplicationException(value + " not found.");
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// UnsetValue tells the binding engine that no value was produced, so a two-way binding
			// leaves its source unchanged.
			return DependencyProperty.UnsetValue;
		}
	}
}

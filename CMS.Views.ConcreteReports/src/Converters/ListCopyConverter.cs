using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CMS.Views.ConcreteReports.Converters
{
	/// <summary>
	/// A new list of a collection's items: a grid bound through it shows the lines of a delivery
	/// slip again each time its view model announces the slip, also after lines were added or
	/// deleted in the entity's own collection, which does not notify.
	/// </summary>
	[ValueConversion(typeof(IEnumerable), typeof(IList))]
	public class ListCopyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (value as IEnumerable)?.Cast<object>().ToList();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}

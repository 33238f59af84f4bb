/*
 * Maps a four-letter specification code to its localized description for one-way WPF bindings,
 * throwing for any code it does not know and never converting back.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CMS.Views.ConcreteReports.Converters
{
	[ValueConversion(typeof(string), typeof(string))]
	public class ConcreteSpecificationConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value throws here, and the comparisons below are exact and case-sensitive, so
			// "eig" or "EIG " matches no code.
			string specification = value.ToString();
			object result;
			if (!(specification == "EIG"))
			{
				if (!(specification == "ZUS"))
				{
					if (!(specification == "ZTV"))
					{
						if (!(specification == "STD"))
						{
							// Any string other than the four codes ends up here.
							throw new ApplicationException(string.Format("{0} not found!", value));
						}
						result = CMS.ResX.CMS.StandardConcrete;
					}
					else
					{
						result = CMS.ResX.CMS.ConcreteAccordingToZTVIng;
					}
				}
				else
				{
					result = CMS.ResX.CMS.ConcreteAccordingToComposition;
				}
			}
			else
			{
				result = CMS.ResX.CMS.ConcreteAccordingToCharacteristics;
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}

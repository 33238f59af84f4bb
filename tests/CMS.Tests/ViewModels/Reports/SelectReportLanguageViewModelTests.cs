/*
 * Checks that the language picker leaves out the cultures a report already has and offers the
 * rest.
 */
using System.Globalization;
using System.Linq;
using CMS.ViewModels.Reports;
using Xunit;

namespace CMS.Tests.ViewModels.Reports
{
	public class SelectReportLanguageViewModelTests
	{
		[Fact]
		public void OnlyLanguagesTheReportDoesNotUseYetAreOffered()
		{
			// ReportDataViewModel hands over the standard language and the translations.
			var viewModel = new SelectReportLanguageViewModel(new[] { CultureInfo.GetCultureInfo("de"), CultureInfo.GetCultureInfo("fr") });

			// The names are sorted because the order of the offered languages is not what this
			// test checks.
			Assert.Equal(new[] { "en", "es", "it" }, viewModel.Languages.Select(x => x.Name).OrderBy(x => x));
		}
	}
}

/*
 * Checks when LicenseViewModel allows a license to be activated or a trial license to be
 * requested, with the company name taken from the database's application settings.
 */
using System.Linq;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class LicenseViewModelTests
	{
		[SkippableFact]
		public void ActivationNeedsACompanyAndAFifteenCharacterCodeAndTheTrialAValidAddress()
		{
			using var database = new ClientDatabase();
			// The license server is set for the connection before the view model is created.
			database.Connection.LicenseServer = "localhost";
			using var viewModel = new LicenseViewModel();
			using (var context = database.CreateContext())
			{
				Assert.Equal(context.ApplicationSettings.Single().CompanyName, viewModel.LicenseDTO.Company);
			}
			viewModel.LicenseDTO.Company = "Testfirma";

			// "ABCDE-FGHIJ-KL" has 14 characters including hyphens, so activation stays disabled;
			// adding "M" makes it 15 and enables it.
			viewModel.LicenseDTO.Code = "ABCDE-FGHIJ-KL";
			Assert.False(viewModel.ActivateLicenseCommand.CanExecute(null));
			viewModel.LicenseDTO.Code = "ABCDE-FGHIJ-KLM";
			Assert.True(viewModel.ActivateLicenseCommand.CanExecute(null));

			viewModel.TrialLicenseDTO.Company = "Testfirma";
			viewModel.TrialLicenseDTO.Name = "Tanja Berg";
			viewModel.TrialLicenseDTO.EmailAddress = "tanja@testfirma";
			Assert.False(viewModel.RequestTrialLicenseCommand.CanExecute(null));
			viewModel.TrialLicenseDTO.EmailAddress = "tanja@testfirma.de";
			Assert.True(viewModel.RequestTrialLicenseCommand.CanExecute(null));
		}
	}
}

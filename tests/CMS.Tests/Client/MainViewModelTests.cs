using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using CMS.Controllers;
using CMS.Controllers.License;
using CMS.Model;
using CMS.Tests.Controllers.Files;
using CMS.ViewModels.General;
using CMS2.ViewModels;
using Xunit;

namespace CMS.Tests.Client
{
	/// <summary>
	/// The client's login and logout as MainViewModel makes them, on the test database, with the
	/// licence server's stand-in (stubs/LicenseServer) as the connection's licence server.
	/// </summary>
	public class MainViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();
		readonly LicenseServer.LicenseServer server;
		/// <summary>
		/// The login test changes CurrentCulture, so both cultures are captured here and restored
		/// in Dispose for the tests that run after it.
		/// </summary>
		readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;

		public MainViewModelTests()
		{
			var port = FileManagerTests.FreePort();
			server = new LicenseServer.LicenseServer(port);
			database.Connection.LicenseServer = "127.0.0.1:" + port;
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = uiCulture;
			server.Dispose();
			database.Dispose();
		}

		/// <summary>
		/// Each call opens a new context, so it reads what Login and Logout stored rather than an
		/// entity loaded earlier.
		/// </summary>
		User GetAdmin()
		{
			using var context = database.CreateContext();
			return context.Users.Single(x => x.UserName == "admin");
		}

		[SkippableFact]
		public void LoginStartsTheSessionWithoutLicenceAndLogoutEndsIt()
		{
			// The login dialog starts from the system's language (here the invariant culture, which
			// has no neutral parent to find).
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
			var login = new LoginViewModel { CurrentDatabase = database.Connection.Name, CurrentUser = "admin", CurrentPassword = "Admin" };
			// "Admin" differs in case from the stored password "admin", so this login must fail
			// and leave the user offline.
			Assert.False(MainViewModel.Instance.Login(login));
			Assert.False(GetAdmin().Online);

			login.CurrentPassword = "admin";
			Assert.True(MainViewModel.Instance.Login(login));
			Assert.Equal("admin", MainViewModel.Instance.LoginName);
			Assert.Equal("admin", UserSession.Instance.UserName);
			Assert.True(GetAdmin().Online);
			Assert.Equal(Environment.MachineName, GetAdmin().Session);
			// Single also proves that the failed attempt stored no login row.
			using (var context = database.CreateContext())
			{
				Assert.Equal("admin", context.UserLogins.Single().User.UserName);
			}
			// No licence was granted: no module's licence is available.
			Assert.Equal(0, LicenseController.GetLicenses(ModuleType.Addresses));

			MainViewModel.Instance.Logout();
			Assert.False(GetAdmin().Online);
			Assert.Null(GetAdmin().Session);
		}

		[SkippableFact]
		public void TheLicenceServerRefusesActivationAndTrial()
		{
			using var controller = new LicenseController();
			var errors = 0;
			controller.DataError += (sender, args) => errors++;
			Assert.Null(controller.ActivateLicense(new SyncLicenseDTO { Company = "Testfirma", Code = "0000" }));
			Assert.Null(controller.RequestTrialLicense(new RequestLicenseDTO { Company = "Testfirma", Name = "Max Muster", EmailAddress = "max.muster@testfirma.de" }));
			// Each refused call raises DataError once: one activation plus one trial gives 2.
			Assert.Equal(2, errors);
			Assert.Equal(0, LicenseController.GetLicenses(ModuleType.Addresses));
		}
	}
}

/*
 * Tests the company dialog's view models on the dialog session's database. The constructor seeds a
 * company with an active and an inactive employee, a link to the first existing project, one
 * certificate, and a second company to navigate to. One test edits the company, moves to the next
 * one and checks the edit was saved. The other sets a project category and deletes the certificate
 * through view models sharing one AddressesController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Addresses;
using CMS.Model;
using CMS.ViewModels.Addresses;
using Xunit;

namespace CMS.Tests.ViewModels.Addresses
{
	/// <summary>
	/// The company dialog's view models: a company with its employees and project categories,
	/// and its certificates.
	/// </summary>
	public sealed class CompanyViewModelTests : IDisposable
	{
		readonly DialogSession session = new DialogSession();
		readonly int companyID, nextID;

		public CompanyViewModelTests()
		{
			using var context = session.Database.CreateContext();
			var company = context.Companies.Add(new Company { Name = "Bau GmbH" });
			company.Employees.Add(new Employee { LastName = "Aktiv" });
			company.Employees.Add(new Employee { LastName = "Alt", Inactive = true });
			// This needs the session database to hold at least one project already.
			context.ProjectCompanies.Add(new ProjectCompany { Company = company, Project = context.Projects.First() });
			context.Certificates.Add(new Certificate { Company = company });
			var next = context.Companies.Add(new Company { Name = "Maler KG" });
			// The IDs exist only after saving, so they are copied into the fields afterwards.
			context.SaveChanges();
			(companyID, nextID) = (company.ID, next.ID);
		}

		public void Dispose() => session.Dispose();

		[SkippableFact]
		public void TheCompanyIsEditedWithItsEmployeesAndSavedBeforeTheNext()
		{
			int savedID = 0;
			using (var viewModel = new CompanyViewModel(companyID, new List<int> { companyID, nextID }))
			{
				viewModel.ItemSaved += (sender, e) => savedID = e.Item;
				// Inactive employees stay hidden until ShowInactiveEmployees is set.
				Assert.Equal(new[] { "Aktiv" }, viewModel.Employees.Select(x => x.LastName));
				viewModel.ShowInactiveEmployees = true;
				Assert.Equal(new[] { "Aktiv", "Alt" }, viewModel.Employees.Select(x => x.LastName));
				// The list offered as main companies leaves out the company being edited.
				Assert.DoesNotContain(viewModel.CurrentCompany, viewModel.MainCompanies);
				viewModel.CurrentCompany.Name = "Bau AG";
				viewModel.CurrentCompany.Category = viewModel.Categories.First();
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				// Moving on saves the current company first, which raises ItemSaved with its ID,
				// and then shows the second company, the last in the list.
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal(companyID, savedID);
				Assert.Equal("Maler KG", viewModel.CurrentCompany.Name);
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
			}
			using var context = session.Database.CreateContext();
			var stored = context.Companies.Single(x => x.ID == companyID);
			Assert.Equal("Bau AG", stored.Name);
			Assert.NotNull(stored.CategoryID);
		}

		[SkippableFact]
		public void ProjectCategoriesAreSetAndCertificatesDeleted()
		{
			using (var controller = new AddressesController("admin"))
			{
				var company = controller.GetCompany(companyID);
				var projects = new CompanyProjectsViewModel(controller, company);
				projects.ProjectCompanies.Single().Category = projects.Categories.Last();
				// The category is set through one view model and saved through the controller the
				// next view model also uses.
				Assert.True(controller.SaveChanges());

				var certificates = new CompanyCertificatesViewModel(controller, company);
				certificates.CurrentCompanyCertificate = certificates.CompanyCertificates.Single();
				// No SaveChanges follows the delete, yet the certificate is gone from storage
				// afterwards.
				certificates.DeleteCompanyCertificateCommand.Execute(null);
				Assert.Empty(certificates.CompanyCertificates);
			}
			using var context = session.Database.CreateContext();
			Assert.NotNull(context.ProjectCompanies.Single().CategoryID);
			Assert.Empty(context.Certificates);
		}
	}
}

/*
 * Drives AddressesController the way the address screens and dialogs do. Companies and employees
 * are created, edited in a second controller instance, and then refreshed in the first. The tests
 * cover company merges, employees moving between companies, and soft deletion, where rows stay
 * with a reason but leave every list. AdminDeleteCompany and AdminDeleteEmployee remove rows for
 * good. Some tests build hierarchies straight through a context, and all read the results back
 * through a new controller or context so that they see what was stored rather than cached
 * instances. Each test gets its own database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Addresses;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Addresses
{
	/// <summary>
	/// The addresses module as its view models drive AddressesController, then the rules of merging
	/// companies, moving employees and the recycle bin.
	/// </summary>
	public class AddressesControllerTests : IDisposable
	{
		/// <summary>
		/// A new database is created for each test instance and removed through Dispose, so the
		/// seeded data is the same at the start of every test.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds a saved company with the name given, as the add dialog leaves it.
		/// </summary>
		static Company AddCompany(AddressesController controller, string name)
		{
			// AddCompany only creates the company. The name is set afterwards, and SaveChanges
			// gives it its ID.
			var company = controller.AddCompany();
			company.Name = name;
			Assert.True(controller.SaveChanges());
			return company;
		}

		static Employee AddEmployee(AddressesController controller, Company company, string lastName)
		{
			var employee = controller.AddEmployee(company);
			employee.LastName = lastName;
			// The email is built from the lowercased last name, so each added employee gets a
			// different one.
			employee.Email = lastName.ToLower() + "@example.org";
			Assert.True(controller.SaveChanges());
			return employee;
		}

		[SkippableFact]
		public void AddEditAndDeleteCompaniesWithDepartments()
		{
			using var controller = new AddressesController("admin");
			var company = controller.AddCompany();
			// The company is saved first so that it has an ID the dialog can load it by.
			Assert.True(controller.SaveChanges());
			// The company dialog edits and saves through its own controller.
			using (var dialog = new AddressesController("admin"))
			{
				var edited = dialog.GetCompany(company.ID);
				edited.Name = "Bau GmbH";
				dialog.AddDepartment(edited, "Tiefbau");
				dialog.AddDepartment(edited, "Hochbau");
				Assert.True(dialog.SaveChanges());
			}
			// Refreshing reloads the name, and LoadCompanyDetails is needed before the departments
			// can be read.
			controller.RefreshCompany(company);
			controller.LoadCompanyDetails(new List<Company> { company });
			Assert.Equal("Bau GmbH", company.Name);
			// The departments were added in reverse order, so this shows that GetDepartments sorts
			// them by name.
			Assert.Equal(new[] { "Hochbau", "Tiefbau" }, controller.GetDepartments(company).Select(x => x.Name));
			Assert.Contains(company, controller.GetCompanies());

			// This is a soft delete: the row stays with its reason, while other controllers no
			// longer list the company.
			controller.DeleteCompany(company, "Insolvent");
			Assert.True(controller.SaveChanges());
			using (var other = new AddressesController("admin"))
			{
				Assert.DoesNotContain(other.GetCompanies(), x => x.ID == company.ID);
			}
			using (var context = database.CreateContext())
			{
				Assert.Equal("Insolvent", context.Companies.Single(x => x.ID == company.ID).DeletionReason);
			}
		}

		[SkippableFact]
		public void EmployeeCertificatesAreAddedDiscardedAndDeleted()
		{
			int typeID;
			using (var controller = new AddressesController("admin"))
			{
				// The second argument of GetEmployees includes inactive employees; with false,
				// only active ones are returned.
				var employee = controller.GetEmployees(controller.GetMyCompany(), true).First();
				controller.LoadEmployeeDetails(new List<Employee> { employee });
				// A certificate whose dialog is cancelled is deleted before anything is saved.
				controller.DeleteEmployeeCertificate(controller.AddEmployeeCertificate(employee));
				var certificate = controller.AddEmployeeCertificate(employee);
				certificate.CertificateType = controller.GetCertificateTypes().Last();
				typeID = certificate.CertificateType.ID;
				certificate.EducationKind = "Schweißer";
				Assert.True(controller.SaveChanges());
			}
			using (var controller = new AddressesController("admin"))
			{
				var employee = controller.GetEmployees(controller.GetMyCompany(), true).First();
				var certificate = Assert.Single(controller.GetEmployeeCertificates(employee));
				Assert.Equal(typeID, certificate.CertificateType.ID);
				// The education kinds come from the certificates stored so far, which here means
				// just the one set above.
				Assert.Equal(new[] { "Schweißer" }, controller.GetEducationKinds());
				controller.DeleteEmployeeCertificate(certificate);
				Assert.True(controller.SaveChanges());
				Assert.Empty(controller.GetEmployeeCertificates(employee));
			}
		}

		[SkippableFact]
		public void MergeTwoCompanies()
		{
			using var controller = new AddressesController("admin");
			var keep = controller.GetMyCompany();
			var merged = AddCompany(controller, "Testfirma AG");
			AddEmployee(controller, merged, "Neu");

			// Nothing is saved by the test after the merge, yet a new controller sees the result,
			// so MergeCompanies stores it on its own.
			controller.MergeCompanies(keep, merged);

			using var other = new AddressesController("admin");
			// The kept company lists its two seeded employees plus the merged company's employee,
			// sorted by last name.
			Assert.Equal(new[] { "Muster", "Neu", "Test" }, other.GetEmployees(other.GetCompany(keep.ID), true).Select(x => x.LastName));
			Assert.DoesNotContain(other.GetCompanies(), x => x.ID == merged.ID);
		}

		[SkippableFact]
		public void ShowCompanyHierarchy()
		{
			// Three levels are stored at once: each company points to its parent through
			// MainCompany.
			using (var context = database.CreateContext())
			{
				var group = new Company { Name = "Gruppe" };
				var office = new Company { Name = "Niederlassung", MainCompany = group };
				context.Companies.Add(new Company { Name = "Baustelle", MainCompany = office });
				context.SaveChanges();
			}
			using var controller = new AddressesController("admin");
			// As CompanyHierarchyViewModel walks up from the current company to the top.
			var company = controller.GetCompanies().Single(x => x.Name == "Baustelle");
			// The details of each company are loaded before its MainCompany or SubCompanies are
			// read, both at the start and for every parent on the way up.
			controller.LoadCompanyDetails(new List<Company> { company });
			var root = company;
			while (root.MainCompany != null)
			{
				root = root.MainCompany;
				controller.LoadCompanyDetails(new List<Company> { root });
			}
			Assert.Equal("Gruppe", root.Name);
			var branch = Assert.Single(root.SubCompanies);
			Assert.Equal("Niederlassung", branch.Name);
			controller.LoadCompanyDetails(branch.SubCompanies.ToList());
			// Assert.Same holds because the controller's context returns the instance it already
			// tracks, so walking down ends at the object the walk started from.
			Assert.Same(company, Assert.Single(branch.SubCompanies));
		}

		[SkippableFact]
		public void FindAddEditAndDeleteEmployees()
		{
			using var controller = new AddressesController("admin");
			// Without arguments, GetEmployees returns the employees of all companies.
			Assert.Equal(new[] { "Muster", "Test" }, controller.GetEmployees().Select(x => x.LastName).OrderBy(x => x));
			var company = controller.GetMyCompany();
			var employee = controller.AddEmployee(company);
			Assert.True(controller.SaveChanges());
			// The employee dialog edits and saves through its own controller.
			using (var dialog = new AddressesController("admin"))
			{
				var edited = dialog.GetEmployee(employee.ID);
				// The details are loaded in the dialog before the fields are edited, as the
				// employee dialog does.
				dialog.LoadEmployeeDetails(new List<Employee> { edited });
				edited.FirstName = "Nina";
				edited.LastName = "Neu";
				edited.Phone = "0123 456";
				Assert.True(dialog.SaveChanges());
			}
			controller.RefreshEmployee(employee);
			// Name combines the two parts as last name, comma, first name.
			Assert.Equal("Neu, Nina", employee.Name);
			// The company's list is sorted by last name, so the new employee appears in the
			// middle.
			Assert.Equal(new[] { "Muster", "Neu", "Test" }, controller.GetEmployees(company, true).Select(x => x.LastName));

			// After the soft delete and SaveChanges, the employee leaves the company list even
			// with inactive employees included.
			controller.DeleteEmployee(employee, "Ausgeschieden");
			Assert.True(controller.SaveChanges());
			Assert.DoesNotContain(employee, controller.GetEmployees(company, true));
		}

		[SkippableFact]
		public void AssignAnEmployeeToProjects()
		{
			using var controller = new AddressesController("admin");
			var employee = controller.GetEmployees(controller.GetMyCompany(), true).First();
			var project = controller.GetProjects().First();
			controller.AddEmployeeToProject(employee, project);
			Assert.True(controller.SaveChanges());
			var assignment = Assert.Single(controller.GetProjectEmployees(employee));
			// The assignment points to the same project instance because it comes from the same
			// controller.
			Assert.Same(project, assignment.Project);
			// GetEmployees with a project ID lists the employees assigned to that project.
			Assert.Contains(employee, controller.GetEmployees(project.ID));

			controller.RemoveEmployeeFromProject(assignment);
			Assert.True(controller.SaveChanges());
			Assert.Empty(controller.GetProjectEmployees(employee));
		}

		[SkippableFact]
		public void MoveAnEmployeeToAnotherCompany()
		{
			using var controller = new AddressesController("admin");
			var company = controller.GetMyCompany();
			var target = AddCompany(controller, "Neue Firma");
			var employee = controller.GetEmployees(company, true).First();
			// With Move, the existing row changes company, keeps its ID and stays active.
			Assert.True(controller.MoveEmployeeToCompany(employee, target, EmployeeMovingStrategy.Move, true));
			Assert.True(controller.SaveChanges());

			using var other = new AddressesController("admin");
			Assert.Equal(new[] { employee.ID }, other.GetEmployees(other.GetCompany(target.ID), true).Select(x => x.ID));
			Assert.DoesNotContain(other.GetEmployees(other.GetCompany(company.ID), true), x => x.ID == employee.ID);
			Assert.False(other.GetEmployee(employee.ID).Inactive);
		}

		[SkippableFact]
		public void CopyAndCreateNewKeepTheOldEmployeeAndNoneMovesNothing()
		{
			using (var controller = new AddressesController("admin"))
			{
				var company = controller.GetMyCompany();
				var target = AddCompany(controller, "Neue Firma");
				var employees = controller.GetEmployees(company, true);
				// The phone number is changed but not saved; the copy below still takes this new
				// value.
				employees[0].Phone = "0123 456";
				// None moves nothing and returns false.
				Assert.False(controller.MoveEmployeeToCompany(employees[0], target, EmployeeMovingStrategy.None, true));
				// The last argument decides whether the record left behind becomes inactive. The
				// copied original (true) leaves the active list, while the original of the new
				// record (false) stays in it.
				Assert.True(controller.MoveEmployeeToCompany(employees[0], target, EmployeeMovingStrategy.Copy, true));
				Assert.True(controller.MoveEmployeeToCompany(employees[1], target, EmployeeMovingStrategy.CreateNew, false));
				Assert.True(controller.SaveChanges());
			}
			using (var controller = new AddressesController("admin"))
			{
				var company = controller.GetMyCompany();
				// The copy was set inactive, the one created anew was not.
				Assert.Equal(new[] { "Test" }, controller.GetEmployees(company, false).Select(x => x.LastName));
				// Both originals remain in the old company, since neither Copy nor CreateNew takes
				// them out of it.
				Assert.Equal(2, controller.GetEmployees(company, true).Count);
				var moved = controller.GetEmployees(controller.GetCompanies().Single(x => x.Name == "Neue Firma"), true);
				Assert.Equal(new[] { "Muster", "Test" }, moved.Select(x => x.LastName));
				// A copy takes the contact data along, a new record only the name.
				Assert.Equal(("Max", "0123 456", "max.muster@testfirma.de", false), (moved[0].FirstName, moved[0].Phone, moved[0].Email, moved[0].Inactive));
				// A record created anew gets only the name, so its email is null.
				Assert.Equal(("Tanja", null), (moved[1].FirstName, moved[1].Email));
			}
		}

		[SkippableFact]
		public void MergeMovesEverythingOfTheMergedCompanyToTheKeptOne()
		{
			int keepID, mergedID, subID, projectCompanyID;
			using (var context = database.CreateContext())
			{
				var group = new Company { Name = "Gruppe" };
				var merged = new Company { Name = "Doppelt", MainCompany = group };
				// The kept company is below the merged one and takes its place in the hierarchy.
				var keep = new Company { Name = "Behalten", MainCompany = merged };
				var sub = new Company { Name = "Tochter", MainCompany = merged };
				merged.Attachments.Add(new CompanyAttachment { FileName = "Vertrag.pdf", FileDate = DateTime.Today });
				context.Companies.AddRange(new[] { group, merged, keep, sub });
				context.Employees.Add(new Employee { LastName = "Neu", Company = merged });
				context.Departments.Add(new Department { Name = "Hochbau", Company = merged });
				context.Certificates.Add(new Certificate { Company = merged });
				// The project link of the merged company should move over to the kept company as
				// well.
				var projectCompany = new ProjectCompany { Company = merged, Project = context.Projects.First() };
				context.ProjectCompanies.Add(projectCompany);
				context.SaveChanges();
				(keepID, mergedID, subID, projectCompanyID) = (keep.ID, merged.ID, sub.ID, projectCompany.ID);
			}
			using (var controller = new AddressesController("admin"))
			{
				// The controller is disposed right after the merge, and the new context below
				// still finds every change stored.
				controller.MergeCompanies(controller.GetCompany(keepID), controller.GetCompany(mergedID));
			}
			using (var context = database.CreateContext())
			{
				var keep = context.Companies.Single(x => x.ID == keepID);
				var merged = context.Companies.Single(x => x.ID == mergedID);
				// The kept company moves up and takes the merged company's parent.
				Assert.Equal("Gruppe", keep.MainCompany.Name);
				Assert.Equal(new[] { subID }, keep.SubCompanies.Select(x => x.ID));
				Assert.Equal(new[] { "Neu" }, keep.Employees.Select(x => x.LastName));
				Assert.Equal(new[] { "Vertrag.pdf" }, keep.Attachments.Select(x => x.FileName));
				Assert.Equal(keepID, context.Departments.Single().Company.ID);
				Assert.Equal(keepID, context.Certificates.Single().Company.ID);
				// The project link keeps its ID and only changes its company.
				Assert.Equal(keepID, context.ProjectCompanies.Single(x => x.ID == projectCompanyID).CompanyID);
				// The merged company is soft deleted and cut out of the hierarchy, both upward and
				// downward.
				Assert.True(merged.Deleted);
				Assert.Null(merged.MainCompany);
				Assert.Empty(merged.SubCompanies);
			}
		}

		[SkippableFact]
		public void DeletedCompaniesTakeTheirEmployeesAlongAndStayOutOfTheLists()
		{
			int companyID, employeeID;
			using (var controller = new AddressesController("admin"))
			{
				var company = AddCompany(controller, "Alt GmbH");
				var left = AddEmployee(controller, company, "Weg");
				var employee = AddEmployee(controller, company, "Noch");
				controller.AddEmployeeToProject(employee, controller.GetProjects().First());
				// This employee is deleted first, with a reason of its own.
				controller.DeleteEmployee(left, "Ausgeschieden");
				Assert.True(controller.SaveChanges());
				// Deleting the company also deletes its remaining employees, giving them the
				// company's reason.
				controller.DeleteCompany(company, "Insolvent");
				Assert.True(controller.SaveChanges());
				(companyID, employeeID) = (company.ID, employee.ID);
			}
			using (var controller = new AddressesController("admin"))
			{
				// For deleted rows, GetCompany and GetEmployee return null.
				Assert.Null(controller.GetCompany(companyID));
				Assert.Null(controller.GetEmployee(employeeID));
				Assert.DoesNotContain(controller.GetEmployees(), x => x.Company.ID == companyID);
				// The deleted employee also leaves the list of the project it was assigned to.
				Assert.DoesNotContain(controller.GetEmployees(controller.GetProjects().First().ID), x => x.ID == employeeID);
			}
			using (var context = database.CreateContext())
			{
				// An employee already in the recycle bin keeps its own reason.
				Assert.Equal(new[] { ("Noch", "Insolvent"), ("Weg", "Ausgeschieden") }, context.Employees.Where(x => x.CompanyID == companyID && x.Deleted).OrderBy(x => x.LastName).AsEnumerable().Select(x => (x.LastName, x.DeletionReason)));
			}
		}

		[SkippableFact]
		public void DiscardingJustCreatedRowsRemovesThemForGood()
		{
			using (var controller = new AddressesController("admin"))
			{
				// Cancelled add dialogs: a company (with an employee and a department the dialog
				// saved) and an employee.
				var company = AddCompany(controller, "Verworfen");
				AddEmployee(controller, company, "Verworfen");
				controller.AddDepartment(company, "Hochbau");
				Assert.True(controller.SaveChanges());
				// AdminDeleteCompany and AdminDeleteEmployee remove the rows themselves, together
				// with the saved employee and department, instead of leaving rows with a reason.
				controller.AdminDeleteCompany(company);
				controller.AdminDeleteEmployee(AddEmployee(controller, controller.GetMyCompany(), "Auch"));
				Assert.True(controller.SaveChanges());
			}
			using (var context = database.CreateContext())
			{
				// Only the seeded company, its two employees and no departments are left, so
				// nothing of the discarded rows stays.
				Assert.Equal(new[] { "Testfirma" }, context.Companies.Select(x => x.Name));
				Assert.Equal(new[] { "Muster", "Test" }, context.Employees.OrderBy(x => x.LastName).Select(x => x.LastName));
				Assert.Empty(context.Departments);
			}
		}

		[SkippableFact]
		public void OnlyUsersWithTheAddressRightsMayEditAndPrint()
		{
			using (var context = database.CreateContext())
			{
				// This user has no employee and no roles.
				context.Users.Add(new User { UserName = "gast" });
				context.SaveChanges();
			}
			// Every rights check sits in one list, so both users go through exactly the same set
			// of checks.
			Func<AddressesController, bool>[] rights = { x => x.CanEdit(), x => x.CanEditCompanyCertificates(), x => x.CanPrint(), x => x.CanEditProjectAssignments(), x => x.CanEditEmployeeCertificates(), x => x.CanEditEmployeeData(), x => x.CanEditEmployeePrivateData() };
			using var admin = new AddressesController("admin");
			using var guest = new AddressesController("gast");
			Assert.All(rights, x => Assert.True(x(admin)));
			// A user without roles is refused on every check, not just some.
			Assert.All(rights, x => Assert.False(x(guest)));
		}
	}
}

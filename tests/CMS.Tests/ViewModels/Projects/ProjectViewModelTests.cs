/*
 * Drives the project dialog's view models and the project export against a database that each test
 * gets fresh from its DialogSession. The constructor seeds two projects and keeps their IDs for
 * the tests: the first has two modifications, one contracting point of contact and one warranty.
 * Each test works through a view model or controller inside a using block, so its changes are
 * saved or discarded before a separate context reads the stored rows back.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ViewModels.Projects;
using Xunit;

namespace CMS.Tests.ViewModels.Projects
{
	/// <summary>
	/// The project dialog's view models: a project edited with its points of contact and saved
	/// with the totals of its modifications before the next, its warranties, and its export.
	/// </summary>
	public sealed class ProjectViewModelTests : IDisposable
	{
		/// <summary>
		/// Owns the database the tests use. xUnit creates a new instance for every test and Dispose
		/// releases it, so every test starts from the same seed.
		/// </summary>
		readonly DialogSession session = new DialogSession();
		/// <summary>
		/// Set in the constructor after SaveChanges has given both projects their IDs. nextID is
		/// the second project in the navigation list.
		/// </summary>
		readonly int projectID, nextID;

		public ProjectViewModelTests()
		{
			using var context = session.Database.CreateContext();
			var project = context.Projects.Add(new Project { Name = "Halle", ContractualEndDate = new DateTime(2024, 6, 30) });
			project.Modifications.Add(new Modification { Name = "Tor", Amount = 100, TimeExtension = 10, Announced = DateTime.Today, ModificationDate = DateTime.Today });
			project.Modifications.Add(new Modification { Name = "Dach", Amount = 50, TimeExtension = 5, Announced = DateTime.Today, ModificationDate = DateTime.Today });
			// Takes any company from the seeded data, so the database must hold at least one.
			project.ContractingPointsOfContact.Add(new ProjectContractingPointOfContact { Company = context.Companies.First() });
			project.Warranty.Add(new Warranty { Name = "Dach 5 Jahre" });
			var next = context.Projects.Add(new Project { Name = "Lager" });
			context.SaveChanges();
			(projectID, nextID) = (project.ID, next.ID);
		}

		public void Dispose() => session.Dispose();

		[SkippableFact]
		public void TheProjectIsSavedWithItsModificationsTotalsBeforeTheNext()
		{
			int savedID = 0;
			// The list sets the order that GotoNext and GotoPrevious walk. The opened project is
			// first in it, so it has no previous one.
			using (var viewModel = new ProjectViewModel(projectID, new List<int> { projectID, nextID }))
			{
				viewModel.ItemSaved += (sender, e) => savedID = e.Item;
				Assert.True(viewModel.CanEdit);
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				viewModel.CurrentProject.Name = "Halle Nord";
				viewModel.CurrentProject.Amount = 1000;
				viewModel.CurrentContractingPointOfContact = viewModel.ContractingPointsOfContact.Single();
				viewModel.DeleteContractingPointOfContactCommand.Execute(null);
				Assert.Empty(viewModel.ContractingPointsOfContact);
				// Moving on saves the edited project, reports its ID through ItemSaved and loads
				// the next project, which is the last one in the list.
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal(projectID, savedID);
				Assert.Equal("Lager", viewModel.CurrentProject.Name);
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
			}
			using var context = session.Database.CreateContext();
			var stored = context.Projects.Include(x => x.ContractingPointsOfContact).Single(x => x.ID == projectID);
			// The totals are expected to come from the modifications: 100 + 50 gives 150, and
			// adding the amount of 1000 gives a total of 1150.
			Assert.Equal(("Halle Nord", 150m, 1150m), (stored.Name, stored.ModificationsAmount, stored.TotalAmount));
			// The contractual end of 30 June plus time extensions of 10 and 5 days gives 15 July.
			Assert.Equal(new DateTime(2024, 7, 15), stored.TotalEndDate);
			Assert.Empty(stored.ContractingPointsOfContact);
			// The deleted point of contact must be gone from its own table, not just unlinked from
			// the project.
			Assert.Empty(context.Set<ProjectContractingPointOfContact>());
		}

		[SkippableFact]
		public void WarrantiesAreAddedAndDeletedWithTheProject()
		{
			using (var manager = new ProjectsController("admin"))
			{
				var project = manager.GetProject(projectID);
				var warranties = new WarrantiesViewModel(manager, project);
				// Deletion stays disabled until a warranty is selected.
				Assert.False(warranties.DeleteWarrantyCommand.CanExecute(null));
				warranties.CurrentWarranty = warranties.Warranties.Single();
				warranties.DeleteWarrantyCommand.Execute(null);
				Assert.Empty(warranties.Warranties);
				// What AddWarrantyCommand hands the warranty's dialog.
				new WarrantyViewModel(manager.AddWarranty(project)).CurrentWarranty.Name = "Fassade 10 Jahre";
				// One save stores both the deletion and the new warranty, and the checks below
				// expect only the new warranty to be left in the table.
				Assert.True(manager.SaveChanges());
			}
			using var context = session.Database.CreateContext();
			Assert.Equal(new[] { "Fassade 10 Jahre" }, context.Projects.Include(x => x.Warranty).Single(x => x.ID == projectID).Warranty.Select(x => x.Name));
			Assert.Single(context.Set<Warranty>());
		}

		[SkippableFact]
		public void TheProjectAndItsDailyReportsAreExportedUntilCancelled()
		{
			using (var context = session.Database.CreateContext())
			{
				context.DailyReports.Add(new DailyReport { ProjectID = projectID, Day = new DateTime(2024, 5, 2) });
				context.SaveChanges();
			}
			// Creates a unique temporary folder for each run. The finally block removes it even
			// when an assertion fails.
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			try
			{
				var statuses = new List<string>();
				var exporter = new ExportProjectHelper(projectID, "admin");
				exporter.StatusChanged += (sender, e) => statuses.Add(e.Message);
				// Every progress report asks for the export to be cancelled.
				exporter.Progress += (sender, e) => e.Cancel = true;
				exporter.StartExport(folder, true, true, true, true, true, false, false, false, null, null, null, null, null, null, new Logo { Data = new byte[] { 1, 2 } }, null);

				// Cancelled after the project, the daily reports and deficiencies are left out.
				Assert.Single(statuses);
				// The export goes into a subfolder named after the project.
				var exported = Path.Combine(folder, "Halle");
				Assert.Equal("Halle", XDocument.Load(Path.Combine(exported, "project.xml")).Root.Element("Projects").Element("Item").Element("Name").Value);
				Assert.Null(XDocument.Load(Path.Combine(exported, "project.xml")).Root.Element("DailyReports"));
				Assert.Contains("\"Projects\"", File.ReadAllText(Path.Combine(exported, "project.json")));
				Assert.Contains("<img class=\"logo\" src=\"logo.png\"", File.ReadAllText(Path.Combine(exported, "project.html")));

				// A second export into the same folder has no Progress handler, so it is not
				// cancelled. It rewrites project.xml, which now lists the one daily report.
				new ExportProjectHelper(projectID, "admin").StartExport(folder, false, true, false, true, false, false, false, false, null, null, null, null, null, null, null, null);
				Assert.Single(XDocument.Load(Path.Combine(exported, "project.xml")).Root.Element("DailyReports").Elements("Item"));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}

/*
 * Seeds opportunities straight through a database context and then works on them through
 * AcquisitionController instances opened by user name. A second controller instance plays the role
 * of a dialog. What it saves becomes visible in the list's controller only after a refresh call.
 * The tests cover the list, copy, edit, archive and delete steps, turning an opportunity into a
 * project, and rights tied to regions. Each test gets its own database, which is disposed after
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Acquisition;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Acquisition
{
	/// <summary>
	/// The acquisition module as AcquisitionViewModel and its dialogs drive AcquisitionController,
	/// then the rules: converting an opportunity makes the project with its data, rights by region.
	/// </summary>
	public class AcquisitionControllerTests : IDisposable
	{
		/// <summary>
		/// xUnit creates the class anew for each test, so every test starts from a fresh database,
		/// which Dispose then removes.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Stores an opportunity as its dialog does: with two log items, a point of contact of each
		/// kind, a building type, a submission result and an attachment.
		/// </summary>
		int AddOpportunity(string name, Region region = null)
		{
			// The seeding context is disposed before the method returns; the tests read the data
			// back through controllers or new contexts.
			using var context = database.CreateContext();
			var company = context.Companies.First();
			// The employee with the last name Test becomes project manager and contracting
			// contact. Later asserts look for this name on the copy and on the converted project.
			var employee = context.Employees.First(x => x.LastName == "Test");
			var opportunity = new Opportunity
			{
				Name = name, Description = "Neubau einer Grundschule", Client = "Stadt", Street = "Schulweg 1", Zip = "12345", Town = "Musterstadt",
				Country = context.Countries.First(), Region = region == null ? null : context.Regions.Find(region.ID), ProjectManager = employee, ProjectNumber = "A-1", AwardDate = new DateTime(2024, 3, 1),
				ProjectStart = new DateTime(2024, 4, 2), AwardedAmount = 250000
			};
			opportunity.BuildingTypes.Add(context.BuildingTypes.First());
			opportunity.Items.Add(new OpportunityItem { Date = new DateTime(2024, 1, 10), Employee = employee, Description = "Ausschreibung gelesen" });
			// This item has no employee, and the edit step later finds it by exactly that.
			opportunity.Items.Add(new OpportunityItem { Date = new DateTime(2024, 1, 20), Description = "Angebot abgegeben" });
			opportunity.ContractingPointsOfContact.Add(new OpportunityContractingPointOfContact { Company = company, Employee = employee });
			opportunity.TechnicalPointsOfContact.Add(new OpportunityTechnicalPointOfContact { Company = company });
			opportunity.Attachments.Add(new OpportunityAttachment { FileName = "Plan.pdf" });
			context.Opportunities.Add(opportunity);
			// The submission result points to the opportunity but is added to its own set. The
			// delete test expects it to disappear along with the opportunity.
			context.SubmissionResults.Add(new SubmissionResult { Opportunity = opportunity, Company = "Mitbewerber", Amount = 260000 });
			context.SaveChanges();
			// The ID is only set after SaveChanges has stored the row.
			return opportunity.ID;
		}

		[SkippableFact]
		public void OpportunitiesAreListedCopiedEditedArchivedAndDeleted()
		{
			var id = AddOpportunity("Schule Nord");
			using var manager = new AcquisitionController("admin");
			// A null region asks for the general edit right, which the admin has.
			Assert.True(manager.CanEdit(null));
			var opportunity = Assert.Single(manager.GetOpportunities(false));
			// The items are counted only after LoadOpportunityDetails, the call the list uses to
			// fill in details.
			manager.LoadOpportunityDetails(new List<Opportunity> { opportunity });
			Assert.Equal(2, opportunity.Items.Count);

			int copyID;
			using (var copier = new AcquisitionController("admin"))
			{
				var source = copier.GetOpportunity(id);
				// Details are loaded before CopyOpportunity so that the items, contacts and
				// building types are there to copy.
				copier.LoadOpportunityDetails(new List<Opportunity> { source });
				var copy = copier.CopyOpportunity(source);
				Assert.True(copier.SaveChanges());
				copyID = copy.ID;
			}
			var shown = manager.GetOpportunity(copyID);
			Assert.Equal("Schule Nord", shown.Name);
			// The descriptions are sorted before the comparison, because the order of the items is
			// not fixed.
			Assert.Equal(new[] { "Angebot abgegeben", "Ausschreibung gelesen" }, shown.Items.Select(x => x.Description).OrderBy(x => x));
			Assert.Equal("Test", shown.ContractingPointsOfContact.Single().Employee.LastName);
			Assert.Single(shown.TechnicalPointsOfContact);
			Assert.Single(shown.BuildingTypes);

			// The opportunity dialog edits and saves through its own controller.
			using (var dialog = new AcquisitionController("admin"))
			{
				var edited = dialog.GetOpportunity(id);
				edited.Name = "Grundschule Nord";
				edited.Items.First(x => x.Employee == null).Description = "Angebot nachgereicht";
				Assert.True(dialog.SaveChanges());
			}
			// The manager still holds its own instance. RefreshOpportunity reloads it, items
			// included, from what the dialog saved.
			manager.RefreshOpportunity(opportunity);
			Assert.Equal("Grundschule Nord", opportunity.Name);
			Assert.Contains(opportunity.Items, x => x.Description == "Angebot nachgereicht");

			// The multi-edit sets a status and moves both to the archive.
			var selected = new List<Opportunity> { opportunity, shown }.Where(x => manager.CanEditItem(x.ID)).ToList();
			var status = manager.GetOpportunityStatuses().First();
			selected.ForEach(x => { x.Status = status; x.InArchive = true; });
			Assert.True(manager.SaveChanges());
			selected.ForEach(manager.RefreshOpportunityMainInfo);
			// Archived opportunities drop out of the list called with false and show up in the
			// list called with true.
			Assert.Empty(manager.GetOpportunities(false));
			Assert.Equal(2, manager.GetOpportunities(true).Count(x => x.Status == status));

			// The deletion only reaches the database with the following SaveChanges.
			manager.DeleteOpportunity(opportunity);
			Assert.True(manager.SaveChanges());
			using var context = database.CreateContext();
			// Only the copy remains, with its two items and two contacts. No submission results or
			// attachments remain, so the copy did not take these along, and the original lost its
			// own.
			Assert.Equal(new[] { copyID }, context.Opportunities.Select(x => x.ID));
			Assert.Equal(2, context.OpportunityItems.Count());
			Assert.Single(context.OpportunityContractingPointsOfContact);
			Assert.Single(context.OpportunityTechnicalPointsOfContact);
			Assert.Empty(context.SubmissionResults);
			Assert.Empty(context.OpportunityAttachments);
		}

		[SkippableFact]
		public void ConvertingAnOpportunityMakesTheProjectWithItsData()
		{
			var id = AddOpportunity("Schule Nord");
			using (var context = database.CreateContext())
			{
				// The contract is stored before the controller is created, so GetContracts can
				// return it.
				context.Contracts.Add(new Contract { Name = "Rahmenvertrag Schulen", CostAccount = "4711" });
				context.SaveChanges();
			}
			using var manager = new AcquisitionController("admin");
			var contract = Assert.Single(manager.GetContracts());
			var opportunity = manager.GetOpportunity(id);
			// The arguments are the cost account, the project number, the solicitation number and
			// the contract, in the order checked in the assertions below.
			var project = manager.MoveOpportunityToProject(opportunity, contract.CostAccount, "P-100", "S-200", contract);
			Assert.True(manager.SaveChanges());
			Assert.Contains(project.ID, manager.GetProjects(false).Select(x => x.ID));

			using var check = database.CreateContext();
			// The Include calls load the references in this new context so they can be read after
			// the query.
			var stored = check.Projects.Include(x => x.Contract).Include(x => x.ProjectManager).Include(x => x.Country).Single(x => x.ID == project.ID);
			Assert.Equal(("Schule Nord", "Neubau einer Grundschule", "Schulweg 1", "12345", "Musterstadt"), (stored.Name, stored.Description, stored.Street, stored.Zip, stored.Town));
			Assert.Equal(("P-100", "S-200", "4711", "Rahmenvertrag Schulen"), (stored.ProjectNumber, stored.SolicitationNumber, stored.CostAccount, stored.Contract.Name));
			Assert.Equal("Test", stored.ProjectManager.LastName);
			Assert.NotNull(stored.Country);
			Assert.Equal(new DateTime(2024, 3, 1), stored.AwardDate);
			// The project start and the awarded amount of the opportunity are stored as the
			// contractual start date and the amount of the project.
			Assert.Equal(new DateTime(2024, 4, 2), stored.ContractualStartDate);
			Assert.Equal(250000, stored.Amount);
			Assert.Equal("Test", check.Projects.Where(x => x.ID == project.ID).SelectMany(x => x.ContractingPointsOfContact).Select(x => x.Employee.LastName).Single());
			Assert.Single(check.Projects.Where(x => x.ID == project.ID).SelectMany(x => x.TechnicalPointsOfContact));
			// The opportunity itself stays and is marked as converted.
			Assert.True(check.Opportunities.Single(x => x.ID == id).Converted);
		}

		[SkippableFact]
		public void RightsWithARegionHoldForTheOpportunitiesOfThatRegion()
		{
			Region north, south;
			using (var context = database.CreateContext())
			{
				north = context.Regions.Add(new Region { NameEN = "North" });
				south = context.Regions.Add(new Region { NameEN = "South" });
				// Regions get their IDs on save, which is why the role is created only after this
				// call.
				context.SaveChanges();
				var role = new Role { Name = "North", RegionID = north.ID };
				// The region role carries only the edit and print rights of the acquisition
				// module.
				context.SpecialRights.Where(x => x.Name == "AcquisitionEdit" || x.Name == "AcquisitionPrint").ToList().ForEach(role.Rights.Add);
				var user = new User { UserName = "north", Employee = context.Employees.First() };
				user.GeneralRoles.Add(role);
				context.Users.Add(user);
				// This user has no roles at all.
				context.Users.Add(new User { UserName = "guest", Employee = context.Employees.First() });
				context.SaveChanges();
			}
			var northID = AddOpportunity("Nordbrücke", north);
			var southID = AddOpportunity("Südhafen", south);

			using var manager = new AcquisitionController("north");
			Assert.True(manager.CanEdit(null));
			Assert.True(manager.CanEditItem(northID));
			// The right of the north role does not reach an opportunity in another region.
			Assert.False(manager.CanEditItem(southID));
			Assert.True(manager.CanPrint(manager.GetOpportunity(northID).Region));
			Assert.False(manager.CanPrint(manager.GetOpportunity(southID).Region));
			using var guest = new AcquisitionController("guest");
			// A user without rights is refused even when no region is given.
			Assert.False(guest.CanEdit(null));
			Assert.False(guest.CanPrint(null));
		}
	}
}

/*
 * Runs the deficiencies controller against a fresh client database, which the constructor seeds
 * with one deficiency, two causing companies and two test statuses. Each test opens a controller,
 * changes data and saves, then opens a new controller so that the assertions read what was stored
 * rather than objects still tracked in memory. The shared projectID ties the seeded rows and every
 * controller to the database's first project. xUnit builds the class anew for each test, and
 * Dispose drops that test's database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CMS.Controllers.Deficiencies;
using CMS.Model;
using CMS.ViewModels.Deficiencies;
using Xunit;

namespace CMS.Tests.Controllers.Deficiencies
{
	/// <summary>
	/// The deficiencies module's jobs through DeficienciesController, called as its view models
	/// call it.
	/// </summary>
	public sealed class DeficienciesControllerTests : IDisposable
	{
		/// <summary>
		/// Every instance gets its own database, so no test sees another test's rows.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();
		/// <summary>
		/// Taken from the first project the database holds; the seed data and every controller are
		/// scoped to it.
		/// </summary>
		readonly int projectID;

		/// <summary>
		/// A deficiency caused by two companies, as the deficiency dialog saves it, and two
		/// statuses, the second one closing.
		/// </summary>
		public DeficienciesControllerTests()
		{
			// This context is disposed at the end of the constructor, so the controllers later
			// load the rows fresh.
			using var context = database.CreateContext();
			projectID = context.Projects.First().ID;
			var deficiency = new Deficiency { ProjectID = projectID, Number = 4, Description = "Wall not plumb", Location = "Hall", DateEntered = DateTime.Today };
			// One causer reuses a company already in the database; the other brings a new company
			// that SaveChanges inserts along with the deficiency.
			deficiency.Causers.Add(new DeficiencyCauser { Company = context.Companies.First() });
			deficiency.Causers.Add(new DeficiencyCauser { Company = new Company { Name = "Painter" } });
			context.Deficiencies.Add(deficiency);
			// The tests look these statuses up by NameEN; only the second one has DeficiencyClosed
			// set.
			context.DeficiencyStatuses.Add(new DeficiencyStatus { NameEN = "Open (test)", Order = 100 });
			context.DeficiencyStatuses.Add(new DeficiencyStatus { NameEN = "Finished (test)", Order = 101, DeficiencyClosed = true });
			context.SaveChanges();
		}

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Each call opens a separate controller as user "admin"; the history entry is expected to
		/// carry this name as InitiatedBy.
		/// </summary>
		DeficienciesController Controller() => new DeficienciesController(projectID, "admin");

		[SkippableFact]
		public void DeficienciesAreCopiedEditedTogetherAndDeleted()
		{
			using (var controller = Controller())
			{
				// Assert.Single makes sure the seed left exactly one deficiency; its details are
				// loaded before copying, and the copy also carries the causers.
				var deficiency = controller.GetDeficiency(Assert.Single(controller.GetDeficiencies()).ID);
				controller.LoadDeficiencyDetails(new List<Deficiency> { deficiency });
				var copy = controller.CopyDeficiency(deficiency);
				Assert.True(controller.SaveChanges());
				// The copy takes the next number, 5 after the original's 4, and keeps description
				// and location.
				Assert.Equal((5, "Wall not plumb", "Hall"), (copy.Number, copy.Description, copy.Location));
				// Both causers are copied; sorting makes the check independent of the order they
				// come back in.
				Assert.Equal(new[] { "Painter", "Testfirma" }, copy.Causers.Select(x => x.Company.Name).OrderBy(x => x));

				// The multi-edit dialog sets the status of every selected deficiency and notes it.
				var finished = controller.GetDeficiencyStatuses().Single(x => x.NameEN == "Finished (test)");
				foreach (var item in controller.GetDeficiencies())
				{
					item.Status = finished;
					item.StatusComment = "checked on site";
					// Every deficiency in the list gets a history entry with the status text and
					// comment, so the copy keeps its own entry after the original is deleted.
					controller.AddDeficiencyHistoryItem(item, "Status changed to " + finished.NameEN, DateTime.Today, item.StatusComment);
				}
				// Location switched on and left at its caption clears the location.
				var multiEdit = new MultiEditDeficienciesViewModel(controller, controller.GetDeficiencies()) { EditLocation = true };
				// The view model writes its values onto every deficiency it was given; only the
				// switched-on location field is checked.
				multiEdit.ApplyMultiEditValues();
				Assert.All(controller.GetDeficiencies(), x => Assert.Null(x.Location));
				Assert.True(controller.SaveChanges());

				// The original is deleted only after the edits are saved, leaving the copy as the
				// single deficiency.
				controller.DeleteDeficiency(deficiency);
				Assert.True(controller.SaveChanges());
			}
			// A new controller reads from the database, so these checks see only what was saved.
			using (var controller = Controller())
			{
				var copy = Assert.Single(controller.GetDeficiencies());
				controller.LoadDeficiencyDetails(new List<Deficiency> { copy });
				Assert.Equal("Finished (test)", copy.Status.NameEN);
				// The copy holds exactly one history entry, the one added during the multi-edit.
				var entry = Assert.Single(copy.History);
				Assert.Equal(("Status changed to Finished (test)", "checked on site", "admin"), (entry.Text, entry.Comment, entry.InitiatedBy));
			}
		}

		[SkippableFact]
		public void OccasionsKeepTheirAttendeesAndDistribution()
		{
			using (var controller = Controller())
			{
				// The new occasion is tracked by this controller and stored by the next
				// SaveChanges.
				var occasion = controller.AddOccasion();
				occasion.Name = "Handover";
				var employees = controller.GetEmployees();
				// Two attendees but only the second as distribution item, so both collections can
				// be counted separately after the reload.
				controller.AddOccasionAttendee(occasion, employees[0]);
				controller.AddOccasionAttendee(occasion, employees[1]);
				controller.AddOccasionDistributionItem(occasion, employees[1]);
				// Linking a deficiency lets the test show later that deleting the occasion resets
				// the link and keeps the deficiency.
				controller.GetDeficiencies().Single().Occasion = occasion;
				Assert.True(controller.SaveChanges());
				// The attendee is removed after the first save, so the delete has to reach a
				// stored row.
				controller.DeleteOccasionAttendee(occasion.Attendees.First());
				// The occasion's dialog lists its attendees: they follow the change at once.
				Assert.Single(occasion.Attendees);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				var occasion = Assert.Single(controller.GetOccasions());
				Assert.Single(occasion.Attendees);
				Assert.Single(occasion.DistributionItems);
				// After this save the deficiency still exists, with Occasion reset to null.
				controller.DeleteOccasion(occasion);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				Assert.Empty(controller.GetOccasions());
				Assert.Null(controller.GetDeficiencies().Single().Occasion);
			}
		}

		/// <summary>
		/// Each causing company keeps its own status, which the overview counts per company, apart
		/// from the deficiency's own status.
		/// </summary>
		[SkippableFact]
		public void StatusChangesPerCauserShowInTheOverview()
		{
			using (var controller = Controller())
			{
				var statuses = controller.GetDeficiencyStatuses();
				var deficiency = controller.GetDeficiencies().Single();
				// Causers are found by company name; the other causer is the company that was
				// already in the database.
				var painter = deficiency.Causers.Single(x => x.Company.Name == "Painter");
				painter.Status = statuses.Single(x => x.NameEN == "Finished (test)");
				painter.StatusDate = DateTime.Today;
				// StatusDate and StatusEnteredBy are stored on the causer, not on the deficiency.
				painter.StatusEnteredBy = "Testfirma - Admin";
				deficiency.Causers.Single(x => x != painter).Status = statuses.Single(x => x.NameEN == "Open (test)");
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				var deficiencies = controller.GetDeficiencies();
				var finished = controller.GetDeficiencyStatuses().Single(x => x.NameEN == "Finished (test)");
				var painter = deficiencies.Single().Causers.Single(x => x.Company.Name == "Painter");
				Assert.Equal((DateTime.Today, "Testfirma - Admin"), (painter.StatusDate, painter.StatusEnteredBy));
				// Setting causer statuses left the deficiency's own Status untouched at null.
				Assert.Null(deficiencies.Single().Status);
				// The overview's companies are those that cause at least one deficiency; of them
				// only the painter has the finished status.
				var companies = controller.GetCompanies().Where(x => deficiencies.Any(d => d.Causers.Any(c => c.Company == x)));
				Assert.Equal(new[] { "Painter" }, companies.Where(x => deficiencies.Any(d => d.Causers.Any(c => c.Company == x && c.Status == finished))).Select(x => x.Name));
			}
		}

		[SkippableFact]
		public void SerialLettersOfferTheModulesReportsAndTheProjectsLetters()
		{
			using (var context = database.CreateContext())
			{
				// One report for this module and one for the drawings module; only the first may
				// reach this controller.
				context.Set<Report>().Add(new Report { Name = "Letter to causers", Module = ModuleType.Deficiencies.ToString() });
				context.Set<Report>().Add(new Report { Name = "Drawing list", Module = ModuleType.Drawings.ToString() });
				// Letters belong to a project, so this one is tied to the seeded project.
				context.ProjectLetters.Add(new ProjectLetter { ProjectID = projectID, Name = "Reminder" });
				context.SaveChanges();
			}
			using var controller = Controller();

			// The filter limits the check to the two reports added here, so other reports in the
			// database don't matter; only the deficiencies report may appear.
			Assert.Equal("Letter to causers", Assert.Single(controller.GetReports(), x => x.Name == "Letter to causers" || x.Name == "Drawing list").Name);
			Assert.Single(controller.GetLetters(), x => x.Name == "Reminder");
		}

		[SkippableFact]
		public void AttachmentsStoreTheirFileUntilDeleted()
		{
			// Attachments are stored through a directory file server bound to this database's
			// connection.
			DirectoryFileServer.Use(database.Connection);
			var fileName = Path.GetTempFileName();
			File.WriteAllText(fileName, "photo of the wall");
			Guid id;
			using (var controller = Controller())
			{
				var deficiency = controller.GetDeficiencies().Single();
				var attachment = controller.AddAttachment(deficiency, fileName);
				Assert.True(controller.SaveChanges());
				// The GUID is read after saving and names the stored file on the directory server.
				id = attachment.GUID.Value;
				Assert.True(DirectoryFileServer.Holds(id));
				// The attachment keeps only the file name, not the temporary path.
				Assert.Equal(Path.GetFileName(fileName), Assert.Single(controller.GetAttachments(deficiency)).FileName);
				// A path with no file behind it yields null instead of an attachment.
				Assert.Null(controller.AddAttachment(deficiency, fileName + ".missing"));

				controller.DeleteAttachment(attachment);
				Assert.True(controller.SaveChanges());
			}
			// Only the local temporary file is removed here; the server's copy went with
			// DeleteAttachment.
			File.Delete(fileName);

			Assert.False(DirectoryFileServer.Holds(id));
			using var context = database.CreateContext();
			Assert.Empty(context.Set<DeficiencyAttachment>());
		}
	}
}

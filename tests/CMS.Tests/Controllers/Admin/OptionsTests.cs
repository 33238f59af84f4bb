/*
 * Drives AdminController the way the options screen does, one command followed by SaveChanges, and
 * then opens a fresh controller or context to check what reached the database. Each test adds what
 * it needs through a context of its own, on top of seeded rows that its counts depend on, such as
 * employees, a project, a company and lookup entries. Controllers are disposed between phases, so
 * the checks read stored state rather than the writer's tracked entities. The last tests check the
 * rules of the option lists: references handed to a replacement on delete, a gap-free order, and
 * the edit right.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using CMS.Controllers.Admin;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Admin
{
	/// <summary>
	/// The options screen's jobs through AdminController as OptionsViewModel calls it (each command
	/// changes the entities the controller returns, then saves), on a database made as the
	/// configuration tool makes it; then the rules of the option lists.
	/// </summary>
	public sealed class OptionsTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for every test, so each test gets its own client database,
		/// released in Dispose.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void GeneralOptionsAreStored()
		{
			using (var context = database.CreateContext())
			{
				// Each image gets its own one-byte value, so the checks can tell the cleared
				// header and address image apart from the footer that must survive.
				context.Set<ApplicationTemplate>().Add(new ApplicationTemplate { LetterHeader = new byte[] { 1 }, LetterFooter = new byte[] { 2 }, AddressImage = new byte[] { 3 } });
				// The only logo, which GetLogos().Single() later finds and deletes.
				context.Logos.Add(new Logo { Name = "Old", Data = new byte[] { 4 } });
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// The admin user holds the administration right; the last test checks a user
				// without it.
				Assert.True(manager.CanEdit());
				// SaveURLCommand, RemoveLetterHeaderCommand, RemoveAddressImageCommand, DeleteLogoCommand.
				manager.SetURL("http://intranet.example/");
				// Saving after every command mirrors the screen, where each command commits on its
				// own.
				manager.SaveChanges();
				manager.ClearLetterHeader();
				manager.SaveChanges();
				manager.ClearAddressImage();
				manager.SaveChanges();
				manager.DeleteLogo(manager.GetLogos().Single());
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				Assert.Equal("http://intranet.example/", manager.GetURL());
				Assert.Null(manager.GetLetterHeader());
				// Only the header was cleared, so the footer keeps its seeded { 2 }.
				Assert.Equal(new byte[] { 2 }, manager.GetLetterFooter());
				Assert.Null(manager.GetAddressImage());
				Assert.Empty(manager.GetLogos());
			}
		}

		[SkippableFact]
		public void ImageThatCannotBeReadIsReportedAndChangesNothing()
		{
			using (var context = database.CreateContext())
			{
				context.Set<ApplicationTemplate>().Add(new ApplicationTemplate { LetterFooter = new byte[] { 2 } });
				context.SaveChanges();
			}
			// A temporary folder of its own keeps these files apart from other runs.
			var folder = Directory.CreateTempSubdirectory().FullName;
			var gif = Path.Combine(folder, "logo.gif");
			// A file with a .gif name but only three bytes; the test expects loading it as a logo
			// to fail.
			File.WriteAllBytes(gif, new byte[] { 71, 73, 70 });
			using var manager = new AdminController("admin");
			var errors = new List<Exception>();
			// Failures are not thrown to the caller but raised through DataError; collecting them
			// in order makes errors[0] belong to AddLogo and errors[1] to SetLetterFooter.
			manager.DataError += (sender, e) => errors.Add(e.ErrorException);

			// A failed read gives null instead of a logo entity.
			Assert.Null(manager.AddLogo(gif));
			manager.SetLetterFooter(Path.Combine(folder, "missing.png"));

			Assert.IsType<NotSupportedException>(errors[0]);
			Assert.IsType<FileNotFoundException>(errors[1]);
			Assert.Equal(new byte[] { 2 }, manager.GetLetterFooter());
			// Neither failure added or changed an entity, so nothing is pending.
			Assert.False(manager.HasChanges());
			Directory.Delete(folder, true);
		}

		[SkippableFact]
		public void GlobalEmailListsKeepTheirAddresses()
		{
			using (var context = database.CreateContext())
			{
				// A list bound to a project; only the global list added below should appear in
				// GetEmailLists and be removed by DeleteEmailList.
				context.EmailLists.Add(new EmailList { ProjectID = context.Projects.First().ID, Name = "Project list" });
				context.SaveChanges();
			}
			using (var manager = new AdminController("admin"))
			{
				// AddEmailListCommand, EditEmailListCommand, AddEmailAddressFromEmployeeCommand.
				var list = manager.AddEmailList();
				// The new list is saved before it is renamed, since adding and editing are
				// separate commands.
				manager.SaveChanges();
				list.Name = "Site managers";
				manager.SaveChanges();
				// One item per seeded employee, copying address and name; the later check expects
				// exactly the two seeded addresses.
				foreach (var employee in manager.GetEmployees())
				{
					var item = manager.AddEmailListItem(list);
					item.EmailAddress = employee.Email;
					item.Name = employee.Name;
				}
				manager.SaveChanges();
				// EditEmailAddressCommand cancelled: the item is reloaded.
				var first = list.Items.First();
				first.EmailAddress = "typo@example.com";
				// Refreshing reloads the stored values, so the mistyped address is dropped and the
				// next save writes nothing for this item.
				manager.RefreshEmailListItem(first);
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				var list = manager.GetEmailLists().Single();
				Assert.Equal("Site managers", list.Name);
				// Sorted so the check does not depend on the order in which the items come back.
				Assert.Equal(new[] { "max.muster@testfirma.de", "tanja.test@testfirma.de" }, list.Items.Select(x => x.EmailAddress).OrderBy(x => x));
				// RemoveEmailListCommand.
				manager.DeleteEmailList(list);
				manager.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				// Only the project's list remains, and because it never had items, the empty
				// EmailListItems shows that the global list's items went with it.
				Assert.Equal("Project list", context.EmailLists.Single().Name);
				Assert.Empty(context.EmailListItems);
			}
		}

		[SkippableFact]
		public void LookupListEntryIsAddedOnlyWhenItsDialogIsAccepted()
		{
			using (var manager = new AdminController("admin"))
			{
				// AddLanguageCommand: accepted, then cancelled.
				var language = manager.AddLanguage("Language");
				// The text passed to AddLanguage ends up in NameFR, which is never set here, as
				// the later check shows; only NameEN and NameDE are edited.
				language.NameEN = "Dutch";
				manager.SaveChanges();
				var cancelled = manager.AddLanguage("Language");
				// Deleting the unsaved entry with no replacement stands for the cancelled dialog,
				// so it never reaches the database.
				manager.DeleteLanguage(cancelled, null);
				manager.SaveChanges();
				// EditLanguageCommand.
				language.NameDE = "Niederländisch";
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				var languages = manager.GetLanguages();
				// Three entries: the two seeded ones plus Dutch, which comes last; the cancelled
				// entry is not stored.
				Assert.Equal(3, languages.Count);
				Assert.Equal("Dutch", languages.Last().NameEN);
				Assert.Equal("Niederländisch", languages.Last().NameDE);
				Assert.Equal("Language", languages.Last().NameFR);
			}
		}

		[SkippableFact]
		public void DrawingTemplatesKeepTheirOrder()
		{
			using (var manager = new AdminController("admin"))
			{
				// Each add takes a name and a symbol; the checks compare only the symbols.
				manager.AddDesignPhase("Preliminary design", "V");
				manager.AddDesignState("Draft", "E");
				manager.AddDrawingKind("Section", "S");
				manager.AddDrawingType("Structure", "TW");
				manager.SaveChanges();
				// First() is the seeded drawing kind, since the check leaves only the new "S".
				manager.DeleteDrawingKind(manager.GetDrawingKinds().First());
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// The seeded entry stays ahead of the added one: A then V, F then E, AR then TW.
				Assert.Equal(new[] { "A", "V" }, manager.GetDesignPhases().Select(x => x.Symbol));
				Assert.Equal(new[] { "F", "E" }, manager.GetDesignStates().Select(x => x.Symbol));
				Assert.Equal("S", manager.GetDrawingKinds().Single().Symbol);
				Assert.Equal(new[] { "AR", "TW" }, manager.GetDrawingTypes().Select(x => x.Symbol));
			}
		}

		[SkippableFact]
		public void QCPhasesTradesAndChecksAreKeptAndPendingChecksListed()
		{
			using (var context = database.CreateContext())
			{
				// A pending check on the first seeded phase and trade, so each list holds one
				// seeded entry before the test adds its own.
				context.Set<QCTemplate>().Add(new QCTemplate { Check = "Site check", ApprovalPending = true, QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() });
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				var phase = manager.AddQCPhase("Acceptance");
				var trade = manager.AddQCTrade("Roofing");
				// Phase and trade are saved before the check that refers to them is created, as
				// separate commands would do.
				manager.SaveChanges();
				var check = manager.AddQCTemplate();
				check.QCPhase = phase;
				check.QCTrade = trade;
				check.Check = "Flashing sealed";
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// One seeded and one added entry in each list.
				Assert.Equal(2, manager.GetQCPhases().Count);
				Assert.Equal(2, manager.GetQCTrades().Count);
				var checks = manager.GetQCTemplates();
				// In the returned order the new check comes first, so checks[0] has the new trade
				// and checks[1] is the seeded pending one.
				Assert.Equal(new[] { "Flashing sealed", "Site check" }, checks.Select(x => x.Check));
				Assert.True(checks[1].ApprovalPending);
				Assert.Equal("Roofing", checks[0].QCTrade.NameDE);
			}
		}

		[SkippableFact]
		public void LettersMachinesAndMeetingTemplatesAreKept()
		{
			using (var manager = new AdminController("admin"))
			{
				var letter = manager.AddLetterTemplate("Letter");
				letter.Subject = "Notice of obstruction";
				var machine = manager.AddMachine("Machine");
				machine.Name = "Excavator";
				// The seeded meeting template, whose topics include "Termine" and "Allgemeines".
				var meeting = manager.GetMeetingTemplates().Single();
				manager.AddMeetingTopicTemplate(meeting, "Safety");
				// A second template, which GetMeetingTemplates returns after the seeded one.
				manager.AddMeetingTemplate("Kick-off");
				manager.SaveChanges();
				// Edit dialogs cancelled: the entities are reloaded.
				machine.Name = "Crane";
				// Refresh discards the unsaved name and subject, so the values from the first save
				// stay.
				manager.RefreshMachine(machine);
				letter.Subject = "Other";
				manager.RefreshLetterTemplate(letter);
				// Only this topic goes; "Allgemeines" and the new "Safety" remain, checked in
				// their Order below.
				manager.DeleteMeetingTopicTemplate(meeting.Topics.First(x => x.Name == "Termine"));
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				Assert.Equal("Notice of obstruction", manager.GetLetterTemplates().Single(x => x.Name == "Letter").Subject);
				Assert.Equal("Excavator", manager.GetMachines().Single().Name);
				var meetings = manager.GetMeetingTemplates();
				Assert.Equal(new[] { "Baubesprechung", "Kick-off" }, meetings.Select(x => x.Name));
				Assert.Equal(new[] { "Allgemeines", "Safety" }, meetings[0].Topics.OrderBy(x => x.Order).Select(x => x.Name));
				// Deleting a template also removes its topics, as the empty MeetingTopicTemplates
				// shows, while the other template stays.
				manager.DeleteMeetingTemplate(meetings[0]);
				manager.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				Assert.Equal("Kick-off", context.MeetingTemplates.Single().Name);
				Assert.Empty(context.MeetingTopicTemplates);
			}
		}

		[SkippableFact]
		public void ConcreteTypesOfTheRegisterAreFoundByNumber()
		{
			using (var context = database.CreateContext())
			{
				// A project's own concrete type with the same number is not part of the register.
				context.Set<Concrete>().Add(new Concrete { Number = "B25", ProjectID = context.Projects.First().ID, Company = context.Companies.First() });
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// AddConcreteTypeCommand, then the register import of the same number.
				var supplier = manager.GetCompanies().Single();
				var concrete = manager.AddConcrete(supplier);
				concrete.Number = "B25";
				concrete.StrengthClass = "C25/30";
				manager.SaveChanges();
				// The lookup returns the tracked register entry itself, not the project's own B25;
				// an unknown number gives null.
				Assert.Same(concrete, manager.GetConcrete("B25"));
				Assert.Null(manager.GetConcrete("B30"));
				// EditConcreteTypeCommand cancelled.
				concrete.StrengthClass = "C30/37";
				// Refresh restores the saved strength class, so C30/37 never reaches the database.
				manager.RefreshConcrete(concrete);
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// Single because the project's own concrete is not listed among the register
				// types.
				var concrete = manager.GetConcretes().Single();
				Assert.Equal("C25/30", concrete.StrengthClass);
				Assert.Equal("Testfirma", concrete.Company.Name);
				manager.DeleteConcrete(concrete);
				manager.SaveChanges();
				Assert.Empty(manager.GetConcretes());
			}
		}

		[SkippableFact]
		public void DeletedOptionHandsItsReferencesToTheReplacement()
		{
			// Kept outside the using so later contexts can find the same project by key.
			int projectID;
			using (var context = database.CreateContext())
			{
				var category = context.CompanyCategories.First(x => x.NameEN == "Client");
				var company = context.Companies.First();
				company.Category = category;
				var project = context.Projects.First();
				projectID = project.ID;
				// The project's company link uses the same category, so the delete must move two
				// references.
				project.ProjectCompanies.Add(new ProjectCompany { Company = company, Category = category });
				project.Region = new Region { NameDE = "Nord" };
				var opportunity = new Opportunity { Name = "Hall" };
				opportunity.BuildingTypes.Add(context.BuildingTypes.First());
				context.Opportunities.Add(opportunity);
				context.SaveChanges();
				// Set only after the first save, because the new region gets its stored key only
				// when it is saved.
				context.Roles.First().RegionID = project.Region.ID;
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				var categories = manager.GetCompanyCategories();
				// "Client" is deleted and "Own company" takes over every reference to it.
				manager.DeleteCompanyCategory(categories.Single(x => x.NameEN == "Client"), categories.Single(x => x.NameEN == "Own company"));
				var south = manager.AddRegion("Süd");
				var hall = manager.AddBuildingType("Hall");
				manager.SaveChanges();
				// First() is the region "Nord", since the only region left afterwards is the new
				// one; the project and the role move to it.
				manager.DeleteRegion(manager.GetRegions().First(), south);
				// The opportunity's seeded building type is swapped for the new "Hall" in its
				// many-to-many list.
				manager.DeleteBuildingType(manager.GetBuildingTypes().First(), hall);
				manager.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				Assert.Equal("Own company", context.Companies.Include(x => x.Category).Single().Category.NameEN);
				Assert.Equal("Own company", context.ProjectCompanies.Include(x => x.Category).Single().Category.NameEN);
				// One category fewer than before: deleting with a replacement still removes the
				// row.
				Assert.Equal(2, context.CompanyCategories.Count());
				var south = context.Regions.Single();
				Assert.Equal(south.ID, context.Projects.Single(x => x.ID == projectID).RegionID);
				Assert.Equal(south.ID, context.Roles.First().RegionID);
				Assert.Equal("Hall", context.Opportunities.Include(x => x.BuildingTypes).Single().BuildingTypes.Single().NameDE);
			}

			// Without a replacement the references are removed.
			using (var manager = new AdminController("admin"))
			{
				// Passing null as the replacement clears the references instead of moving them.
				manager.DeleteCompanyCategory(manager.GetCompanyCategories().Single(x => x.NameEN == "Own company"), null);
				manager.DeleteRegion(manager.GetRegions().Single(), null);
				manager.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				Assert.Null(context.Companies.Include(x => x.Category).Single().Category);
				Assert.Null(context.Projects.Single(x => x.ID == projectID).RegionID);
				Assert.Null(context.Roles.First().RegionID);
			}
		}

		[SkippableFact]
		public void OptionListKeepsAGapFreeOrder()
		{
			using (var manager = new AdminController("admin"))
			{
				// The template data leave every order at 0; the options screen sorts such a list.
				var statuses = manager.GetTodoStatuses();
				// The orders are set explicitly to 0 and 1, so the adds below start from a known
				// point.
				statuses.Single(x => x.NameDE == "Offen").Order = 0;
				statuses.Single(x => x.NameDE == "Erledigt").Order = 1;
				var waiting = manager.AddTodoStatus("Waiting");
				var later = manager.AddTodoStatus("Later");
				// A new entry takes the next order after the highest: with 0 and 1 in use, Waiting
				// gets 2 and Later 3.
				Assert.Equal(2, waiting.Order);
				Assert.Equal(3, later.Order);
				manager.SaveChanges();
				// MoveTodoStatusUp of "Later", as the options helper swaps it with its neighbour.
				waiting.Order = 3;
				later.Order = 2;
				manager.SaveChanges();
				// Deleting the second entry leaves no gap, so every entry can still move.
				manager.DeleteTodoStatus(manager.GetTodoStatuses()[1], null);
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				var statuses = manager.GetTodoStatuses();
				Assert.Equal(new[] { "Offen", "Later", "Waiting" }, statuses.Select(x => x.NameDE));
				Assert.Equal(new[] { 0, 1, 2 }, statuses.Select(x => x.Order));
			}
		}

		[SkippableFact]
		public void OnlyTheAdministrationRightEditsOptions()
		{
			using (var context = database.CreateContext())
			{
				// A user whose only role is project-based, so it lacks the administration right.
				context.Users.Add(new User { UserName = "site", GeneralRoles = { context.Roles.First(x => x.IsProjectBased) } });
				context.SaveChanges();
			}

			using var admin = new AdminController("admin");
			using var site = new AdminController("site");
			Assert.True(admin.CanEdit());
			Assert.False(site.CanEdit());
		}
	}
}

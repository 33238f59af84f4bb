/*
 * Tests the serial letter wizard and the deficiency dialog on the database of a DialogSession. The
 * wizard is checked for listing layouts and letters sorted by name. The dialog is checked for
 * numbering new deficiencies one after another, removing a causer, and saving the shown deficiency
 * when it steps to the next.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Deficiencies;
using CMS.Model;
using CMS.ViewModels.Deficiencies;
using Xunit;

namespace CMS.Tests.ViewModels.Deficiencies
{
	/// <summary>
	/// The deficiency dialog's view model: new deficiencies are numbered on, an opened one loses a
	/// causer and is saved before the next is shown.
	/// </summary>
	public sealed class DeficiencyViewModelTests : IDisposable
	{
		/// <summary>
		/// The session's Database supplies the project ID and the contexts; Dispose releases the
		/// session after each test.
		/// </summary>
		readonly DialogSession session = new DialogSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Saves a new deficiency through the dialog and asserts that the ID reported by ItemSaved
		/// is the entity's own ID.
		/// </summary>
		int AddDeficiency(string description)
		{
			int savedID = 0;
			using var viewModel = new DeficiencyViewModel();
			viewModel.ItemSaved += (sender, e) => savedID = e.Item;
			viewModel.CurrentDeficiency.Description = description;
			viewModel.SaveChanges();
			Assert.Equal(viewModel.CurrentDeficiency.ID, savedID);
			return savedID;
		}

		[SkippableFact]
		public void TheSerialLetterWizardOffersLayoutsAndLettersByName()
		{
			using (var context = session.Database.CreateContext())
			{
				foreach (var name in new[] { "Mahnung", "Anzeige" })
				{
					// Both layouts are registered for the Deficiencies module as serial letters,
					// which is how the wizard finds them.
					context.Set<Report>().Add(new Report { Name = name, Module = "Deficiencies", ReportDataType = "SerialLetter", Language = "de" });
					context.ProjectLetters.Add(new ProjectLetter { Name = name, ProjectID = session.Database.ProjectID });
				}
				context.SaveChanges();
			}

			using var manager = new DeficienciesController(session.Database.ProjectID, "admin");
			using var wizard = new SerialLetterWizardViewModel(manager, manager.GetDeficiencies());
			// The names are added as Mahnung then Anzeige but come back as Anzeige then Mahnung,
			// so the lists are sorted by name.
			Assert.Equal(new[] { "Anzeige", "Mahnung" }, wizard.SerialLetters.Select(x => x.Name));
			Assert.Equal(new[] { "Anzeige", "Mahnung" }, wizard.Reports.Select(x => x.Name));
		}

		[SkippableFact]
		public void DeficienciesAreAddedNumberedEditedAndSteppedThrough()
		{
			int first = AddDeficiency("Wall not plumb"), second = AddDeficiency("Door missing");
			using (var context = session.Database.CreateContext())
			{
				// The first two deficiencies get the numbers 1 and 2 in the order they were saved.
				Assert.Equal(new int?[] { 1, 2 }, context.Deficiencies.OrderBy(x => x.ID).Select(x => x.Number));
				// The causer is attached directly in the database, so the dialog must load it when
				// it opens.
				context.Deficiencies.Find(first).Causers.Add(new DeficiencyCauser { Company = context.Companies.First() });
				context.SaveChanges();
			}

			using (var viewModel = new DeficiencyViewModel(session.Database.ProjectID, first, new List<int> { first, second }))
			{
				Assert.True(viewModel.CanEditItem);
				viewModel.CurrentCauser = viewModel.Causers.Single();
				// Removing the only causer empties the list; stepping to the next deficiency then
				// saves that removal.
				viewModel.DeleteCauserCommand.Execute(null);
				Assert.Empty(viewModel.Causers);
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal("Door missing", viewModel.CurrentDeficiency.Description);
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
			}
			using (var context = session.Database.CreateContext())
			{
				// The causer is gone from the database, so moving to the next deficiency saved the
				// first one.
				Assert.Empty(context.Deficiencies.Include(x => x.Causers).Single(x => x.ID == first).Causers);
			}
		}
	}
}

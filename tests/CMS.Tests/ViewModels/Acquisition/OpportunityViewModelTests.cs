/*
 * Drives OpportunityViewModel against the dialog session's database. A new opportunity with one
 * activity and one building type is saved and checked in a fresh context. The view model is then
 * opened on it with a two-entry id list, removes the activity, unselects the building type and
 * moves to the next entry, and the stored data shows those edits were saved. A second class checks
 * how EnterProjectDataViewModel fills the cost account from a chosen contract.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;
using CMS.ViewModels.Acquisition;
using Xunit;

namespace CMS.Tests.ViewModels.Acquisition
{
	/// <summary>
	/// The opportunity dialog's view model adds and edits an opportunity with its activities and
	/// building types, and steps through the filtered list.
	/// </summary>
	public sealed class OpportunityViewModelTests : IDisposable
	{
		readonly DialogSession session = new DialogSession();

		public void Dispose() => session.Dispose();

		[SkippableFact]
		public void AnOpportunityWithItsActivityIsSavedEditedAndLeftForTheNext()
		{
			int id, savedID = 0;
			using (var viewModel = new OpportunityViewModel())
			{
				// ItemSaved carries the saved opportunity's ID in e.Item.
				viewModel.ItemSaved += (sender, e) => savedID = e.Item;
				Assert.Equal(DateTime.Today, viewModel.CurrentOpportunity.DateIdentified);
				viewModel.CurrentOpportunity.Name = "Schule Nord";
				viewModel.CurrentOpportunity.Items.Add(new OpportunityItem { Date = new DateTime(2024, 1, 10), Description = "Ausschreibung gelesen" });
				viewModel.BuildingTypes.First().IsSelected = true;
				viewModel.SaveChanges();
				// The ID is read after saving, once the database has assigned it, and must match
				// the one ItemSaved reported.
				id = viewModel.CurrentOpportunity.ID;
				Assert.Equal(id, savedID);
			}
			int nextID;
			using (var context = session.Database.CreateContext())
			{
				var stored = context.Opportunities.Include(x => x.Items).Include(x => x.BuildingTypes).Single(x => x.ID == id);
				Assert.Equal(("Schule Nord", "Ausschreibung gelesen"), (stored.Name, stored.Items.Single().Description));
				Assert.Single(stored.BuildingTypes);
				// The second opportunity is added directly so the id list has a next entry to move
				// to.
				var next = context.Opportunities.Add(new Opportunity { Name = "Halle Süd" });
				context.SaveChanges();
				nextID = next.ID;
			}

			// The order of the list drives navigation: the first entry has no previous entry but
			// does have a next one.
			using (var viewModel = new OpportunityViewModel(id, new List<int> { id, nextID }))
			{
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				Assert.True(viewModel.GotoNextCommand.CanExecute(null));
				// The delete command acts on CurrentItem, so the item is selected first.
				viewModel.CurrentItem = viewModel.Items.Single();
				viewModel.DeleteItemCommand.Execute(null);
				viewModel.BuildingTypes.First().IsSelected = false;
				// Moving on saves the pending edits, and the later context shows the activity and
				// building-type link are gone.
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal(nextID, viewModel.CurrentOpportunity.ID);
				Assert.Empty(viewModel.Items);
				Assert.True(viewModel.GotoPreviousCommand.CanExecute(null));
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
			}
			using (var context = session.Database.CreateContext())
			{
				Assert.Empty(context.OpportunityItems);
				Assert.Empty(context.Opportunities.Where(x => x.ID == id).SelectMany(x => x.BuildingTypes));
			}
		}
	}

	public class EnterProjectDataViewModelTests
	{
		[Fact]
		public void ChoosingAContractProposesItsCostAccount()
		{
			var contract = new Contract { Name = "Rahmenvertrag", CostAccount = "4711" };
			var viewModel = new EnterProjectDataViewModel(new List<Contract> { contract }, "P-1", "S-1", false);
			viewModel.CostAccount = "1000";
			// Choosing a contract overwrites the typed cost account with the contract's. Clearing
			// the choice keeps whatever was entered last.
			viewModel.SelectedContract = contract;
			Assert.Equal("4711", viewModel.CostAccount);
			viewModel.CostAccount = "4712";
			viewModel.SelectedContract = null;
			Assert.Equal("4712", viewModel.CostAccount);
		}
	}
}

/*
 * Runs the concrete reports dialogs on a new ClientDatabase for each test, with the administrator
 * logged in by the constructor. The view models built without a project or user argument depend on
 * that login. Each test prepares data through ConcreteReportsController, drives a view model the
 * way its command opens it, and then reads the result back through a new controller. Dispose drops
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.ConcreteReports;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.ConcreteReports;
using Xunit;

namespace CMS.Tests.ViewModels.ConcreteReports
{
	/// <summary>
	/// The dialogs of the concrete reports as ConcreteReportsViewModel opens them, for the test
	/// project of the logged-in administrator, each on a new client database.
	/// </summary>
	public sealed class ConcreteReportsDialogTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each test, so every test gets its own
		/// database, and Dispose removes it.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public ConcreteReportsDialogTests()
		{
			using var users = new UserController();
			// View models that get no user argument depend on this login.
			users.SetUserData("admin", "admin", null);
		}

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds a placement and asserts that the save succeeds, so the returned placement's ID can
		/// be used by later steps.
		/// </summary>
		ConcretePlacement AddPlacement(ConcreteReportsController manager, string element)
		{
			var placement = manager.AddConcretePlacement();
			placement.ConstructionElement = element;
			Assert.True(manager.SaveChanges());
			return placement;
		}

		[SkippableFact]
		public void PlacementIsAddedAndEditedWithItsNeighbours()
		{
			// AddPlacementCommand: the dialog's placement, saved when it is accepted.
			var saved = new List<int>();
			int wallID;
			using (var viewModel = new PlacementViewModel())
			{
				// Records each ID the dialog reports as saved; the test expects exactly one entry,
				// for the wall.
				viewModel.ItemSaved += (sender, e) => saved.Add(e.Item);
				viewModel.CurrentConcretePlacement.ConstructionElement = "Wall";
				// Picks the second moisture class, which is read back below as "WF".
				viewModel.CurrentConcretePlacement.MoistureClass = viewModel.MoistureClasses[1];
				viewModel.SaveChanges();
				wallID = viewModel.CurrentConcretePlacement.ID;
			}
			Assert.Equal(new[] { wallID }, saved);
			int slabID;
			using (var manager = new ConcreteReportsController(database.ProjectID, "admin"))
			{
				// Single also proves that the dialog saved only the wall.
				var wall = manager.GetConcretePlacements().Single();
				Assert.Equal(("Wall", "WF"), (wall.ConstructionElement, wall.MoistureClass));
				slabID = AddPlacement(manager, "Slab").ID;
			}

			// EditPlacementCommand steps through the listed placements, saving the one it leaves.
			using (var viewModel = new PlacementViewModel(wallID, new List<int> { wallID, slabID }))
			{
				// The wall is first in the list, so there is no previous placement.
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				viewModel.CurrentConcretePlacement.Location = "Axis 3";
				// Moving on saves the wall with its new Location; a new controller reads it back
				// at the end of the test.
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal("Slab", viewModel.CurrentConcretePlacement.ConstructionElement);
				// The slab is last, so only Previous remains enabled.
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
				Assert.True(viewModel.GotoPreviousCommand.CanExecute(null));
			}
			using (var manager = new ConcreteReportsController(database.ProjectID, "admin"))
			{
				Assert.Equal("Axis 3", manager.GetConcretePlacement(wallID).Location);
			}
		}

		[SkippableFact]
		public void TestOfASlipInAPlacementNeedsItsNumber()
		{
			int placementID, slipID;
			using (var manager = new ConcreteReportsController(database.ProjectID, "admin"))
			{
				var placement = AddPlacement(manager, "Wall");
				var slip = manager.AddDeliverySlip(placement);
				slip.SlipNumber = "1001";
				Assert.True(manager.SaveChanges());
				(placementID, slipID) = (placement.ID, slip.ID);
			}

			// AddConcreteTestCommand.
			using (var viewModel = new ConcreteTestViewModel(placementID, slipID))
			{
				// The test has no number yet, so validation fails.
				Assert.False(viewModel.Validate());
				viewModel.CurrentConcreteTest.TestNumber = "P1";
				viewModel.CurrentConcreteTest.ConcreteTemperature = 18.5;
				viewModel.CurrentConcreteTest.DeviationFromStandards = true;
				Assert.True(viewModel.Validate());
				viewModel.SaveChanges();
			}

			using (var manager = new ConcreteReportsController(database.ProjectID, "admin"))
			{
				// GetTests filters by both placement and slip; Single proves the dialog stored
				// exactly one test.
				var test = manager.GetTests(manager.GetConcretePlacement(placementID), manager.GetDeliverySlip(slipID)).Single();
				Assert.Equal(("P1", (double?)18.5, true), (test.TestNumber, test.ConcreteTemperature, test.DeviationFromStandards));
			}
		}

		[SkippableFact]
		public void FastEntryRowsTakeTheValuesOfTheRowBefore()
		{
			// A single controller serves the whole test: it prepares the data and stores the
			// fast-entry rows.
			using var manager = new ConcreteReportsController(database.ProjectID, "admin");
			var placement = AddPlacement(manager, "Wall");
			// The new database holds exactly one company, which is used here as the concrete
			// supplier.
			var supplier = manager.GetCompanies().Single();
			var concrete = new Concrete { Number = "C25-1", Company = supplier };
			// The current slip's concrete type C20-9 differs from the register entry C25-1, so the
			// first row shows which source the dialog uses.
			var current = new ConcreteDeliverySlip { ConcreteType = "C20-9", ConcreteSpecification = "Standard", DeliveryDate = new DateTime(2024, 5, 6, 7, 30, 0) };

			// DeliverySlipFastEntryCommand with a current slip whose concrete type is in the register.
			var viewModel = new DeliverySlipFastEntryViewModel(current, concrete);
			// Delete is disabled while there are no rows.
			Assert.False(viewModel.DeleteItemCommand.CanExecute(null));
			viewModel.AddItemCommand.Execute(null);
			var first = viewModel.CurrentItem;
			// The first row takes its concrete type (C25-1) from the register concrete, but its
			// specification and delivery date from the current slip.
			Assert.Equal(("C25-1", "Standard", current.DeliveryDate), (first.ConcreteType, first.ConcreteSpecification, first.DeliveryDate));
			Assert.Same(supplier, first.Supplier);
			(first.SlipNumber, first.DeliverySlipQuantity, first.DeliveryDate) = ("2001", 8, first.DeliveryDate.Value.AddHours(1));
			viewModel.AddItemCommand.Execute(null);
			viewModel.CurrentItem.SlipNumber = "2002";
			// The second row carries 08:30, the first row's edited time rather than the current
			// slip's 07:30, so each row copies the row before it.
			Assert.Equal(first.DeliveryDate, viewModel.CurrentItem.DeliveryDate);

			// Both rows are attached to the placement and saved in one call.
			manager.AddDeliverySlips(viewModel.Items, placement);
			Assert.True(manager.SaveChanges());
			// The slip numbers are sorted before the comparison, because the test does not depend
			// on the order in which GetDeliverySlips returns them.
			Assert.Equal(new[] { "2001", "2002" }, manager.GetDeliverySlips(placement).Select(x => x.SlipNumber).OrderBy(x => x));
		}
	}
}

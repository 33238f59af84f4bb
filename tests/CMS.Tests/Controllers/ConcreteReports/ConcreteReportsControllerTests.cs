/*
 * Runs the concrete reports module on a fresh client database per test. Placements are written
 * directly with a context, slips go through ConcreteReportsController, and a new controller is
 * opened for each phase so the checks see stored data. A placement's quantity is not stored:
 * QuantityOf derives it from the slip links, each carrying a fraction of its slip's quantity,
 * which is how splitting and fast entry are checked. The last test covers
 * ConcreteRegisterController, where site types are copies of company register types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.ConcreteReports;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.ConcreteReports
{
	/// <summary>
	/// The jobs of the concrete reports module through ConcreteReportsController and
	/// ConcreteRegisterController, called as their view models call them, each on a new client
	/// database. Placements and tests are stored directly: their dialogs' view models are missing.
	/// </summary>
	public class ConcreteReportsControllerTests
	{
		/// <summary>
		/// Stores one placement per element name and returns their IDs in the same order; they are
		/// read after SaveChanges because keys are assigned on saving.
		/// </summary>
		static int[] AddPlacements(ClientDatabase db, int projectID, params string[] elements)
		{
			using var context = db.CreateContext();
			var placements = elements.Select(x => new ConcretePlacement { ProjectID = projectID, ConstructionElement = x, PlacementDate = DateTime.Today }).ToList();
			context.ConcretePlacements.AddRange(placements);
			context.SaveChanges();
			return placements.Select(x => x.ID).ToArray();
		}

		/// <summary>
		/// DeliverySlipViewModel for a placement: a new slip with the number and quantity.
		/// </summary>
		static int AddDeliverySlip(int projectID, int placementID, string number, double quantity)
		{
			// Uses its own controller, so the slip is saved and its ID known when the method
			// returns.
			using var manager = new ConcreteReportsController(projectID, "admin");
			// AddDeliverySlip links the new slip to the placement; the later sums show that link
			// at full share.
			var slip = manager.AddDeliverySlip(manager.GetConcretePlacement(placementID));
			slip.SlipNumber = number;
			slip.DeliverySlipQuantity = quantity;
			Assert.True(manager.SaveChanges());
			return slip.ID;
		}

		/// <summary>
		/// The quantity the placement got, as ConcreteReportsViewModel.QuantityTotal sums it.
		/// </summary>
		static double QuantityOf(ConcretePlacement placement)
		{
			// Each link contributes its Percent, a fraction that is 1 for a whole slip, times the
			// slip's quantity, and a missing quantity counts as 0; a link at 0.4 of an 8 slip
			// gives 3.2.
			return placement.DeliverySlips.Sum(x => x.Percent * x.DeliverySlip.DeliverySlipQuantity.GetValueOrDefault());
		}

		[SkippableFact]
		public void PlacementsAreListedRefreshedAndDeletedWithTheirSlipLinksAndTests()
		{
			// Called first, so a skip happens before any database is created.
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var placementIDs = AddPlacements(db, projectID, "Wall", "Slab");
			var slipID = AddDeliverySlip(projectID, placementIDs[0], "1001", 8);
			using (var context = db.CreateContext())
			{
				// A test on the wall, tied to the slip, so deleting the wall must take it along.
				context.ConcreteTests.Add(new ConcreteTest { Placement = context.ConcretePlacements.Find(placementIDs[0]), DeliverySlip = context.ConcreteDeliverySlips.Find(slipID) });
				context.SaveChanges();
			}
			using var manager = new ConcreteReportsController(projectID, "admin");
			var placements = manager.GetConcretePlacements();
			// QuantityOf reads each placement's links and their slips, which this call loads.
			manager.LoadConcretePlacementDetails(placements);
			Assert.Equal(new[] { "Slab", "Wall" }, placements.Select(x => x.ConstructionElement).OrderBy(x => x));
			var wall = placements.Single(x => x.ConstructionElement == "Wall");
			// One link at full share of the slip of 8.
			Assert.Equal(8, QuantityOf(wall));

			wall.Location = "Axis 3";
			// Refresh drops the unsaved location, back to the stored null.
			manager.RefreshConcretePlacement(wall);
			Assert.Null(wall.Location);

			manager.DeleteConcretePlacement(wall);
			Assert.True(manager.SaveChanges());
			Assert.Equal("Slab", manager.GetConcretePlacements().Single().ConstructionElement);
			// Passing null for both filters lists every test of the project, and none remain once
			// the wall is gone.
			Assert.Empty(manager.GetTests(null, null));
			// The slip stays, without its placement.
			Assert.Empty(manager.GetDeliverySlip(slipID).Placements);
		}

		[SkippableFact]
		public void DeliverySlipsWithTheirLinesAreAddedTakenFromAPlacementAndDeleted()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var placementID = AddPlacements(db, projectID, "Wall").Single();
			using (var context = db.CreateContext())
			{
				// A site type whose number the slip will copy.
				context.Concretes.Add(new Concrete { ProjectID = projectID, Number = "C25-1", Company = context.Companies.Single() });
				context.SaveChanges();
			}
			var slipID = AddDeliverySlip(projectID, placementID, "1001", 8);
			using (var manager = new ConcreteReportsController(projectID, "admin"))
			{
				// DeliverySlipViewModel of the saved slip: concrete type and component lines.
				var slip = manager.GetDeliverySlip(slipID);
				manager.LoadDeliverySlipDetails(new List<ConcreteDeliverySlip> { slip });
				// Copies the type's number into ConcreteType and its company into Supplier, as
				// checked after reloading.
				manager.CopyDataFromConcreteType(slip, manager.GetConcretes().Single());
				// One line of each component kind; the aggregate is then removed to show that a
				// single line can go.
				manager.AddCement(slip);
				manager.AddAggregate(slip);
				manager.AddAdditive(slip);
				manager.AddAdmixture(slip);
				manager.AddWater(slip);
				Assert.True(manager.SaveChanges());
				manager.DeleteAggregate(slip.Aggregates.Single());
				Assert.True(manager.SaveChanges());
			}
			using (var manager = new ConcreteReportsController(projectID, "admin"))
			{
				var placement = manager.GetConcretePlacement(placementID);
				var slip = manager.GetDeliverySlips(placement).Single();
				manager.LoadDeliverySlipDetails(new List<ConcreteDeliverySlip> { slip });
				Assert.Equal("C25-1", slip.ConcreteType);
				Assert.Equal("Testfirma", slip.Supplier.Name);
				// Counts in the order cement, aggregate, additive, admixture, water.
				Assert.Equal(new[] { 1, 0, 1, 1, 1 }, new[] { slip.Cements.Count, slip.Aggregates.Count, slip.Additives.Count, slip.Admixtures.Count, slip.Waters.Count });
				// The slip keeps only the type's number, and GetConcrete finds the same tracked
				// type by it.
				Assert.Same(manager.GetConcretes().Single(), manager.GetConcrete(slip.ConcreteType));

				// DeleteDeliverySlipCommand with a placement selected only takes the slip from it.
				manager.RemoveDeliverySlipFromPlacement(placement, slip);
				Assert.True(manager.SaveChanges());
				Assert.Empty(manager.GetDeliverySlips(placement));
				// GetDeliverySlips with null lists every slip of the project, linked or not, so
				// the unlinked slip still appears.
				Assert.Same(slip, manager.GetDeliverySlips(null).Single());

				// Without a placement the slip is deleted with its lines.
				manager.DeleteDeliverySlip(slip);
				Assert.True(manager.SaveChanges());
				Assert.Empty(manager.GetDeliverySlips(null));
			}
			using (var context = db.CreateContext())
			{
				// The slip's component lines were deleted with it.
				Assert.Empty(context.ConcreteCements);
				Assert.Empty(context.ConcreteWaters);
			}
		}

		[SkippableFact]
		public void FastEntryAddsOneSlipPerRowToThePlacement()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var placementID = AddPlacements(db, projectID, "Wall").Single();
			using (var manager = new ConcreteReportsController(projectID, "admin"))
			{
				// Each row becomes one slip linked to the placement.
				var rows = new[]
				{
					new FastEntryItem { SlipNumber = "2001", DeliverySlipQuantity = 7.5, ConcreteType = "C25-1", DeliveryDate = DateTime.Today },
					new FastEntryItem { SlipNumber = "2002", DeliverySlipQuantity = 6, ConcreteType = "C25-1", DeliveryDate = DateTime.Today }
				};
				var slips = manager.AddDeliverySlips(rows, manager.GetConcretePlacement(placementID));
				Assert.True(manager.SaveChanges());
				Assert.Equal(2, slips.Count);
			}
			using (var manager = new ConcreteReportsController(projectID, "admin"))
			{
				var placement = manager.GetConcretePlacement(placementID);
				Assert.Equal(new[] { "2001", "2002" }, manager.GetDeliverySlips(placement).Select(x => x.SlipNumber).OrderBy(x => x));
				// 7.5 plus 6, each at full share, gives 13.5.
				Assert.Equal(13.5, QuantityOf(placement));
			}
		}

		[SkippableFact]
		public void SplittingASlipAcrossPlacementsKeepsItsQuantity()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var placementIDs = AddPlacements(db, projectID, "Wall", "Slab");
			var slipID = AddDeliverySlip(projectID, placementIDs[0], "1001", 8);

			// SplitDeliverySlipCommand: the placements with their percent, unlisted ones lose the slip.
			void Split(params int[] percents)
			{
				using var manager = new ConcreteReportsController(projectID, "admin");
				var slip = manager.GetDeliverySlip(slipID);
				// Percents are given per placement in the order of placementIDs; a placement with
				// 0 gets no link, so it is unlinked below.
				var assignments = placementIDs.Select((id, i) => (Placement: manager.GetConcretePlacement(id), Percent: percents[i])).Where(x => x.Percent > 0).ToList();
				// The placements are copied to a list first, since unlinking may change
				// slip.Placements while it is being walked.
				foreach (var placement in slip.Placements.Select(x => x.Placement).ToList())
				{
					if (!assignments.Any(x => x.Placement == placement))
					{
						manager.RemoveDeliverySlipFromPlacement(placement, slip);
					}
				}
				foreach (var assignment in assignments)
				{
					// An existing link is reused and only its share changes; a newly listed
					// placement gets its link from AssignDeliverySlipToPlacement.
					var link = slip.Placements.FirstOrDefault(x => x.Placement == assignment.Placement) ?? manager.AssignDeliverySlipToPlacement(assignment.Placement, slip);
					// Stored as a fraction: 40 becomes 0.4, so 0.4 × 8 = 3.2 and 0.6 × 8 = 4.8.
					link.Percent = assignment.Percent / 100d;
				}
				Assert.True(manager.SaveChanges());
			}
			double[] Quantities()
			{
				using var manager = new ConcreteReportsController(projectID, "admin");
				return placementIDs.Select(x => QuantityOf(manager.GetConcretePlacement(x))).ToArray();
			}

			Assert.Equal(new[] { 8d, 0d }, Quantities());
			Split(40, 60);
			// Compared with a tolerance because the quantities are floating-point products.
			Assert.Equal(new[] { 3.2, 4.8 }, Quantities(), (a, b) => Math.Abs(a - b) < 1e-9);
			// The wall is unlinked and the slab's existing link goes to 1.0, so all 8 move to the
			// slab.
			Split(0, 100);
			Assert.Equal(new[] { 0d, 8d }, Quantities());
		}

		[SkippableFact]
		public void TestsOfAPlacementAreNarrowedToTheSlipRefreshedAndDeleted()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var placementID = AddPlacements(db, projectID, "Wall").Single();
			// Two slips, both on the wall, each with one test.
			var slipIDs = new[] { AddDeliverySlip(projectID, placementID, "1001", 8), AddDeliverySlip(projectID, placementID, "1002", 8) };
			using (var context = db.CreateContext())
			{
				var placement = context.ConcretePlacements.Find(placementID);
				context.ConcreteTests.AddRange(slipIDs.Select(x => new ConcreteTest { Placement = placement, DeliverySlip = context.ConcreteDeliverySlips.Find(x) }));
				context.SaveChanges();
			}
			using var manager = new ConcreteReportsController(projectID, "admin");
			var wall = manager.GetConcretePlacement(placementID);
			Assert.Equal(2, manager.GetTests(wall, null).Count);
			// Narrowing by the second slip leaves only that slip's test.
			var test = manager.GetTests(wall, manager.GetDeliverySlip(slipIDs[1])).Single();
			Assert.Same(test, manager.GetTest(test.ID));
			test.DeliverySlip = manager.GetDeliverySlip(slipIDs[0]);
			// Refresh restores the stored slip, undoing the reassignment.
			manager.RefreshTest(test);
			Assert.Equal(slipIDs[1], test.DeliverySlip.ID);

			manager.DeleteTest(test);
			Assert.True(manager.SaveChanges());
			// Only the test of the first slip remains.
			Assert.Equal(slipIDs[0], manager.GetTests(wall, null).Single().DeliverySlip.ID);
		}

		[SkippableFact]
		public void TheSiteRegisterTakesTypesFromTheCompanyRegisterAndOwnOnes()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			int companyConcreteID;
			using (var context = db.CreateContext())
			{
				// No ProjectID: this type belongs to the company register, not to the site.
				var concrete = new Concrete { Number = "C30-2", StrengthClass = "C30/37", ExpositionClass = "XC4, XF1", Company = context.Companies.Single() };
				context.Concretes.Add(concrete);
				context.SaveChanges();
				companyConcreteID = concrete.ID;
			}
			using (var manager = new ConcreteRegisterController(projectID, "admin"))
			{
				Assert.True(manager.CanEdit());
				// The site register starts empty, while the company register holds the type above.
				Assert.Empty(manager.GetConcretes());
				// ImportConcreteTypeCommand picks from the company register.
				Assert.Equal(companyConcreteID, manager.GetAllConcretes().Single().ID);
				Assert.Equal("Testfirma", manager.GetAllSuppliers().Single().Name);
				// Copies the register type into the project as a new row with the same number and
				// classes.
				manager.CopyConcreteToProject(companyConcreteID);
				Assert.True(manager.SaveChanges());
				// AddConcreteTypeCommand, confirmed, then cancelled.
				var own = manager.AddConcrete(manager.GetCompanies().Single());
				own.Number = "C20-1";
				Assert.True(manager.SaveChanges());
				// Adding an unsaved type and deleting it again stands for a cancelled dialog and
				// stores nothing.
				manager.DeleteConcrete(manager.AddConcrete(own.Company));
				Assert.True(manager.SaveChanges());
			}
			using (var manager = new ConcreteRegisterController(projectID, "admin"))
			{
				var site = manager.GetConcretes();
				// Two site types: the project's own one and the copy.
				Assert.Equal(new[] { "C20-1", "C30-2" }, site.Select(x => x.Number));
				Assert.Equal("XC4, XF1", site[1].ExpositionClass);
				Assert.Equal("C30/37", site[1].StrengthClass);
				// The copy has a key of its own, separate from the register type's.
				Assert.NotEqual(companyConcreteID, site[1].ID);
				// The site's types stay out of the company register.
				Assert.Single(manager.GetAllConcretes());

				manager.DeleteConcrete(site[0]);
				Assert.True(manager.SaveChanges());
				Assert.Single(manager.GetConcretes());
			}
		}
	}
}

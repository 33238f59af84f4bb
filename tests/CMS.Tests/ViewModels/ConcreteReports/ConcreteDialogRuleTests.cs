/*
 * Checks dialog rules that need no database: how a delivery slip is split across placements, how
 * the exposition classes of a concrete type are read and joined, and when a deleted option needs a
 * replacement. Each test builds its model objects in memory, constructs the view model and checks
 * either Validate or the text the view model derives.
 */
using System.Linq;
using CMS.Model;
using CMS.ViewModels.Admin;
using CMS.ViewModels.ConcreteReports;
using Xunit;

namespace CMS.Tests.ViewModels.ConcreteReports
{
	/// <summary>
	/// Rules of dialogs that work without a database: the split of a delivery slip, the exposition
	/// classes of a concrete type and the replacement of a deleted option.
	/// </summary>
	public class ConcreteDialogRuleTests
	{
		[Fact]
		public void SplitStartsFromTheSlipsSharesAndMustCoverTheWholeSlip()
		{
			var wall = new ConcretePlacement { ConstructionElement = "Wall" };
			var slab = new ConcretePlacement { ConstructionElement = "Slab" };
			var slip = new ConcreteDeliverySlip();
			// The slip already has a share on the wall, stored as 1, which the dialog shows as 100
			// percent.
			slip.Placements.Add(new ConcretePlacementDeliverySlip { Placement = wall, DeliverySlip = slip, Percent = 1 });

			var viewModel = new SplitDeliverySlipViewModel(slip, new[] { wall, slab });
			// Every offered placement gets a row: the wall shows its existing share as 100, and
			// the slab, which has no share on the slip, shows 0.
			Assert.Equal(new[] { 100, 0 }, viewModel.Placements.Select(x => x.Percent));
			Assert.True(viewModel.Validate());
			viewModel.Placements[0].Percent = 40;
			viewModel.Placements[1].Percent = 70;
			// 40 and 70 add up to 110, so the split fails until the second share is set to 60 and
			// the total is exactly 100.
			Assert.False(viewModel.Validate());
			viewModel.Placements[1].Percent = 60;
			Assert.True(viewModel.Validate());
			viewModel.Placements[0].Percent = -20;
			viewModel.Placements[1].Percent = 120;
			// A total of 100 is not enough on its own: -20 and 120 add up to 100 and still fail.
			Assert.False(viewModel.Validate());
		}

		[Fact]
		public void ExpositionClassesAreReadFromAndJoinedIntoTheConcreteTypesText()
		{
			// Commas, double spaces and the duplicate XC1 still give two selected classes, which
			// are joined in name order as "XC1, XD2".
			var viewModel = new ExpositionClassesViewModel("XD2,XC1  XC1", ConcreteData.Instance.ExpositionClasses);
			Assert.Equal("XC1, XD2", viewModel.ExpositionClassesString);
			viewModel.ExpositionClasses.Single(x => x.Name == "XF1").IsSelected = true;
			viewModel.ExpositionClasses.Single(x => x.Name == "XC1").IsSelected = false;
			// Selecting XF1 and clearing XC1 updates the joined text at once, again in name order.
			Assert.Equal("XD2, XF1", viewModel.ExpositionClassesString);
		}

		[Fact]
		public void DeletedOptionNeedsAReplacementWhereItCannotBeRemoved()
		{
			var languages = new[] { new Language { NameDE = "Englisch" } }.ToList();
			// With only two constructor arguments, the replacement is valid without a selection.
			Assert.True(new GetReplacementViewModel<Language>("Language", languages).Validate());
			// Passing false as the third argument makes a selected replacement required, so
			// Validate fails until SelectedItem is set.
			var viewModel = new GetReplacementViewModel<Language>("Language", languages, false);
			Assert.False(viewModel.Validate());
			viewModel.SelectedItem = languages[0];
			Assert.True(viewModel.Validate());
		}
	}
}

/*
 * Checks that MultiEditLinksViewModel writes only the fields whose Edit flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using CMS.Model;
using CMS.ViewModels.Links;
using Xunit;

namespace CMS.Tests.ViewModels.Links
{
	/// <summary>
	/// The dialog that edits several links at once.
	/// </summary>
	public class MultiEditLinksViewModelTests
	{
		[Fact]
		public void SeveralLinksGetOnlyTheValuesChosenForThem()
		{
			var links = new List<Link> { new Link { Area = "Technik", Category = "Normen" }, new Link { Area = "Recht", Category = "Gesetze" } };
			var viewModel = new MultiEditLinksViewModel(links);
			viewModel.EditCategory = true;
			// The two links have different categories, so the dialog starts with no category.
			Assert.Null(viewModel.Category);
			viewModel.Category = "Vorschriften";
			// No EditArea flag is set, so this value is never written.
			viewModel.Area = "ignored";

			viewModel.ApplyMultiEditValues();

			Assert.Equal(new[] { "Technik", "Recht" }, links.Select(x => x.Area));
			Assert.All(links, x => Assert.Equal("Vorschriften", x.Category));
		}
	}
}

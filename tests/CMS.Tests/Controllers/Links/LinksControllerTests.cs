using System;
using System.Linq;
using CMS.Controllers.Links;
using Xunit;

namespace CMS.Tests.Controllers.Links
{
	/// <summary>
	/// The link collection as LinksViewModel drives LinksController.
	/// </summary>
	public class LinksControllerTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void LinksAreAddedCopiedEditedAndDeleted()
		{
			using var manager = new LinksController("admin");
			Assert.True(manager.CanEdit());
			Assert.True(manager.CanPrint());
			// A pasted link is stored before its dialog opens.
			var link = manager.AddLink();
			link.URL = "https://example.org/normen";
			link.Description = "Normen";
			link.Area = "Technik";
			Assert.True(manager.SaveChanges());
			Assert.Equal("Normen", manager.GetLink(link.ID).Description);

			var copy = manager.AddLink();
			copy.URL = link.URL;
			copy.Description = "Normen (Kopie)";
			copy.Date = DateTime.Now;
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { "Normen", "Normen (Kopie)" }, manager.GetLinks().Select(x => x.Description));

			// The link dialog edits and saves through its own controller.
			using (var dialog = new LinksController("admin"))
			{
				dialog.GetLink(link.ID).Category = "Vorschriften";
				Assert.True(dialog.SaveChanges());
			}
			manager.RefreshLink(link);
			Assert.Equal("Vorschriften", link.Category);

			// A cancelled dialog deletes the copy again.
			manager.DeleteLink(copy);
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { link }, manager.GetLinks());
		}
	}
}

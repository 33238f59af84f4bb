/*
 * Tests the link dialog on a new database with the administrator logged in. A new link is saved
 * and gets today's date, then Next and Previous step through the links from LinksController and
 * save the shown link when they move. Results are read back through a new controller.
 */
using System;
using System.Collections.Generic;
using CMS.Controllers.Links;
using CMS.Controllers.Users;
using CMS.ViewModels.Links;
using Xunit;

namespace CMS.Tests.ViewModels.Links
{
	/// <summary>
	/// The link dialogs' view models as the links module opens them.
	/// </summary>
	public sealed class LinkViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public LinkViewModelTests()
		{
			using var users = new UserController();
			users.SetUserData("admin", "admin", null);
		}

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void ANewLinkIsSavedAndNextAndPreviousSaveAndStepThroughTheFilteredLinks()
		{
			int id;
			using (var viewModel = new LinkViewModel())
			{
				viewModel.CurrentLink.URL = "https://example.org/normen";
				viewModel.CurrentLink.Description = "Normen";
				viewModel.SaveChanges();
				id = viewModel.CurrentLink.ID;
				// A new link is dated today.
				Assert.Equal(DateTime.Today, viewModel.CurrentLink.Date.Date);
			}
			List<int> ids;
			using (var manager = new LinksController("admin"))
			{
				manager.AddLink().Description = "Vorschriften";
				Assert.True(manager.SaveChanges());
				// The link saved through the dialog comes first in this list, which is why
				// Previous is disabled below.
				ids = manager.GetLinks().ConvertAll(x => x.ID);
			}

			using (var viewModel = new LinkViewModel(id, ids))
			{
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				// Moving on saves this area, which is read back at the end together with the URL.
				viewModel.CurrentLink.Area = "Technik";
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal("Vorschriften", viewModel.CurrentLink.Description);
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
				viewModel.GotoPreviousCommand.Execute(null);
				// Going back returns to the first link.
				Assert.Equal(id, viewModel.CurrentLink.ID);
			}
			using (var manager = new LinksController("admin"))
			{
				Assert.Equal(("https://example.org/normen", "Technik"), (manager.GetLink(id).URL, manager.GetLink(id).Area));
			}
		}
	}
}

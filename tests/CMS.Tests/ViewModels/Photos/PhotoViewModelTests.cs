/*
 * Tests PhotoViewModel on three photos that the constructor saves one at a time. Each photo has a
 * file name, the current employee as photographer and the first company as responsible. One test
 * edits a photo's data and removes its responsible and photographer. The other steps through the
 * list, where only the changed photo is saved, and opens the dialog without a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Photos;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.Photos;
using Xunit;

namespace CMS.Tests.ViewModels.Photos
{
	/// <summary>
	/// The photo dialog as the photos module and the meeting items open it: PhotoViewModel on the
	/// photos of the logged-in user's project.
	/// </summary>
	public class PhotoViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();
		/// <summary>
		/// The IDs of the three photos, in the order they were saved; the tests open and step
		/// through them in this order.
		/// </summary>
		readonly List<int> ids = new List<int>();

		public PhotoViewModelTests()
		{
			using (var controller = new UserController())
			{
				controller.SetUserData("admin", "admin", null);
			}
			using var manager = new PhotosController(database.ProjectID, "admin");
			for (int i = 0; i < 3; i++)
			{
				var photo = manager.AddPhoto();
				photo.FileName = "bild" + i + ".jpg";
				// Every photo gets the current employee as photographer and exactly one
				// responsible company, so the tests can remove both.
				photo.PhotoTakenBy = manager.GetEmployee();
				manager.AddPhotoResponsible(photo, manager.GetCompanies().First());
				Assert.True(manager.SaveChanges());
				ids.Add(photo.ID);
			}
		}

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void APhotosDataEditedInTheDialogIsSaved()
		{
			var saved = new List<int>();
			// The dialog opens on the middle photo, within the full list.
			using (var viewModel = new PhotoViewModel(ids[1], ids))
			{
				viewModel.ItemSaved += (sender, e) => saved.Add(e.Item);
				viewModel.CurrentPhoto.Photo.Headline = "Decke betoniert";
				// Each photo has exactly one responsible, so Single selects it before it is
				// deleted.
				viewModel.CurrentResponsible = viewModel.Responsibles.Single();
				viewModel.DeleteResponsibleCommand.Execute(null);
				viewModel.RemovePhotoTakenByCommand.Execute(null);
				viewModel.SaveChanges();
			}
			// Saving reports exactly the edited photo.
			Assert.Equal(new[] { ids[1] }, saved);

			using var context = database.CreateContext();
			// The ID is copied to a local variable, so the query compares with a plain value
			// instead of a list indexer.
			var id = ids[1];
			var photo = context.Photos.Single(x => x.ID == id);
			Assert.Equal("Decke betoniert", photo.Headline);
			Assert.Empty(photo.Responsibles);
			Assert.Null(photo.PhotoTakenBy);
		}

		[SkippableFact]
		public void NextAndPreviousSaveThePhotoAndStopAtTheEndsOfTheList()
		{
			var saved = new List<int>();
			using var viewModel = new PhotoViewModel(ids[0], ids);
			viewModel.ItemSaved += (sender, e) => saved.Add(e.Item);
			Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));

			viewModel.CurrentPhoto.Photo.Headline = "Erste";
			viewModel.GotoNextCommand.Execute(null);
			// The second step leaves an unchanged photo, so it adds nothing to the saved list.
			viewModel.GotoNextCommand.Execute(null);
			Assert.Equal(ids[2], viewModel.CurrentPhoto.Photo.ID);
			Assert.False(viewModel.GotoNextCommand.CanExecute(null));
			// Only the photo that was changed is saved.
			Assert.Equal(new[] { ids[0] }, saved);

			viewModel.GotoPreviousCommand.Execute(null);
			// Going back from the last photo shows the middle one, and the first photo's headline
			// has already been saved.
			Assert.Equal(ids[1], viewModel.CurrentPhoto.Photo.ID);
			using (var context = database.CreateContext())
			{
				var id = ids[0];
				Assert.Equal("Erste", context.Photos.Single(x => x.ID == id).Headline);
			}

			// Opened from a meeting item, the dialog has no list to page through.
			using var single = new PhotoViewModel(ids[1], null);
			Assert.False(single.GotoNextCommand.CanExecute(null) || single.GotoPreviousCommand.CanExecute(null));
		}
	}
}

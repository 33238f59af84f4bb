/*
 * Tests the drawing dialogs on a new database for each test, with the administrator logged in. A
 * new drawing is saved with its first version, Next and Previous save the shown drawing and stay
 * within the ends of the list, and a dispatch lists and removes its sent drawings. Results are
 * read back through a new DrawingsController.
 */
using System;
using System.Collections.Generic;
using CMS.Controllers.Drawings;
using CMS.Controllers.Users;
using CMS.ViewModels.Drawings;
using Xunit;

namespace CMS.Tests.ViewModels.Drawings
{
	/// <summary>
	/// The drawing dialogs' view models as the drawings module opens them, on the test project of
	/// the logged-in user.
	/// </summary>
	public sealed class DrawingViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public DrawingViewModelTests()
		{
			using var users = new UserController();
			users.SetUserData("admin", "admin", null);
		}

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Returns a new controller on each call, so the checks read saved data instead of objects
		/// still held by another controller.
		/// </summary>
		DrawingsController Controller() => new DrawingsController(database.ProjectID, "admin");

		[SkippableFact]
		public void ANewDrawingIsSavedWithItsFirstVersion()
		{
			var saved = new List<int>();
			using (var viewModel = new DrawingViewModel())
			{
				viewModel.ItemSaved += (sender, e) => saved.Add(e.Item);
				viewModel.CurrentDrawing.Number = "A-101";
				// A new drawing already has exactly one version, with index "0".
				Assert.Equal("0", Assert.Single(viewModel.DrawingVersions).Index);
				viewModel.DrawingVersions[0].DrawnBy = "Testfirma";
				viewModel.SaveChanges();
			}

			using var controller = Controller();
			var drawing = controller.GetDrawing(Assert.Single(saved));
			Assert.Equal("A-101", drawing.Number);
			Assert.Equal("Testfirma", Assert.Single(controller.GetDrawingVersions()).DrawnBy);
		}

		/// <summary>
		/// Next and previous save the drawing shown and step through the filtered list, within its
		/// ends.
		/// </summary>
		[SkippableFact]
		public void NextAndPreviousSaveAndStepThroughTheFilteredDrawings()
		{
			List<int> ids;
			using (var controller = Controller())
			{
				controller.AddDrawing().Number = "A-1";
				controller.AddDrawing().Number = "A-2";
				Assert.True(controller.SaveChanges());
				// The IDs are taken in the order GetDrawings returns them; the navigation below
				// expects A-1 first.
				ids = controller.GetDrawings().ConvertAll(x => x.ID);
			}

			using (var viewModel = new DrawingViewModel(ids[0], ids))
			{
				Assert.False(viewModel.GotoPreviousCommand.CanExecute(null));
				viewModel.CurrentDrawing.Description = "Ground floor";
				// Moving on saves the description of A-1, which is read back at the end of the
				// test.
				viewModel.GotoNextCommand.Execute(null);
				Assert.Equal("A-2", viewModel.CurrentDrawing.Number);
				Assert.False(viewModel.GotoNextCommand.CanExecute(null));
				// With the buttons disabled, Previous changes nothing and A-2 stays shown.
				viewModel.EnableNextPreviousButtons = false;
				viewModel.GotoPreviousCommand.Execute(null);
				Assert.Equal("A-2", viewModel.CurrentDrawing.Number);
			}

			using (var controller = Controller())
			{
				Assert.Equal("Ground floor", controller.GetDrawing(ids[0]).Description);
			}
		}

		[SkippableFact]
		public void TheSentDrawingsOfADispatchAreListedAndRemoved()
		{
			using var controller = Controller();
			var drawing = controller.AddDrawing();
			var version = controller.AddDrawingVersion(drawing);
			var sending = controller.AddOutgoingSendingItem();
			// The drawing's version is put on an outgoing dispatch and saved, so the dialog has
			// one entry to show.
			controller.AddSendingDrawing(sending, version);
			Assert.True(controller.SaveChanges());

			// The dialog works on the same controller that prepared the dispatch.
			var viewModel = new SendDrawingsViewModel(controller, sending);
			Assert.True(viewModel.CurrentIsOutgoingSendingItem);
			viewModel.CurrentSendingDrawing = Assert.Single(viewModel.SendingDrawings);
			viewModel.DeleteSendingDrawingCommand.Execute(null);

			Assert.Empty(viewModel.SendingDrawings);
			using var other = Controller();
			// A separate controller finds no sent drawing, so the deletion was saved without a
			// separate SaveChanges call.
			Assert.Empty(other.GetSendingDrawings(Assert.Single(other.GetSendingItems())));
		}
	}
}

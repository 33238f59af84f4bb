/*
 * Tests QCItemViewModel against a fresh ClientDatabase. Checks are added through AddList, the view
 * model is opened on one check with the list of IDs to step through, and the results are read back
 * through a new context. An edited check is saved when the view model moves away from it, and
 * ItemSaved is raised for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.QC;
using Xunit;

namespace CMS.Tests.ViewModels.QC
{
	/// <summary>
	/// The QC check dialog as QCViewModel.EditItemCommand opens it: the check of the grid with the
	/// IDs the grid shows, in the session's project.
	/// </summary>
	public sealed class QCItemViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		/// <summary>
		/// Sets the user data of admin before each test, since xUnit builds a new instance per
		/// test.
		/// </summary>
		public QCItemViewModelTests()
		{
			using var controller = new UserController();
			controller.SetUserData("admin", "admin", null);
		}

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void CheckIsEditedAndSavedWhileSteppingThroughTheShownChecks()
		{
			var ids = AddList("Formwork clean", "Joints sealed", "Anchors set");
			// The grid shows the third check before the first; the second is filtered out.
			var shown = new List<int> { ids[2], ids[0] };
			var saved = new List<int>();
			using (var vm = new QCItemViewModel(ids[2], shown))
			{
				vm.ItemSaved += (sender, e) => saved.Add(e.Item);
				Assert.False(vm.GotoPreviousCommand.CanExecute(null));
				vm.CurrentItem.CheckOK = true;
				vm.CurrentItem.Comments = "Checked with the site manager";

				// Moving on saves the edited check and raises ItemSaved for it. It then shows the
				// next ID of the shown list, here ids[0].
				vm.GotoNextCommand.Execute(null);

				Assert.Equal("Formwork clean", vm.CurrentItem.Check);
				Assert.False(vm.GotoNextCommand.CanExecute(null));
				// Nothing changed on this one: stepping back saves nothing.
				vm.GotoPreviousCommand.Execute(null);
				Assert.Equal("Anchors set", vm.CurrentItem.Check);
			}

			// Only the edited check was saved. A new context reads the values from the database,
			// not from the view model's objects.
			Assert.Equal(new[] { ids[2] }, saved);
			using var context = database.CreateContext();
			var item = context.QCItems.Find(ids[2]);
			Assert.True(item.CheckOK);
			Assert.Equal("Checked with the site manager", item.Comments);
		}

		[SkippableFact]
		public void PhotosOfTheCheckAreShownFirstTakenFirst()
		{
			var id = AddList("Formwork clean").Single();
			using (var context = database.CreateContext())
			{
				var item = context.QCItems.Find(id);
				// The photos are added in reverse order of taking, so the view model has to sort
				// them by PhotoTaken.
				item.Photos.Add(new Photo { ProjectID = database.ProjectID, FileName = "later.jpg", PhotoTaken = new DateTime(2024, 5, 2) });
				item.Photos.Add(new Photo { ProjectID = database.ProjectID, FileName = "first.jpg", PhotoTaken = new DateTime(2024, 5, 1) });
				context.SaveChanges();
				// The table and columns of the update steps.
				Assert.Equal(2, context.Database.SqlQuery<long>("SELECT photo_id FROM qc_item_photos WHERE qc_item_id = " + id).Count());
			}

			// A null shown list leaves only this check to step to, so the test expects no next
			// command.
			using var vm = new QCItemViewModel(id, null);

			Assert.Equal(new[] { "first.jpg", "later.jpg" }, vm.Photos.Select(x => x.FileName));
			Assert.False(vm.GotoNextCommand.CanExecute(null));
		}

		List<int> AddList(params string[] checks)
		{
			using var context = database.CreateContext();
			// Takes the first phase and trade the database holds. The IDs are read after
			// SaveChanges fills them in, and the first test relies on them being in the order the
			// checks were given.
			var list = new QCList { ProjectID = database.ProjectID, Name = "Floor 1", QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() };
			foreach (var check in checks)
				list.QCItems.Add(new QCItem { Check = check });
			context.Set<QCList>().Add(list);
			context.SaveChanges();
			return list.QCItems.Select(x => x.ID).ToList();
		}
	}
}

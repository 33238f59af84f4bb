/*
 * Exercises UserViewModel on a UsersController. A new user is validated and saved, and a reverted
 * edit leaves the stored user as it was. Each result is read back through a second controller.
 */
using System;
using System.Linq;
using CMS.Controllers.Users;
using CMS.ViewModels.Users;
using Xunit;

namespace CMS.Tests.ViewModels.Users
{
	/// <summary>
	/// The user dialog as UsersViewModel's Add/EditUserCommand open it on the administration's
	/// controller, which saves when the dialog closes.
	/// </summary>
	public sealed class UserViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void AddedUserNeedsAUserNameOfItsOwnAndIsSaved()
		{
			using (var manager = new UsersController("admin"))
			{
				var vm = new UserViewModel(manager, manager.AddUser());
				// Validation fails while the user name is empty, and fails again while it matches
				// the existing admin's name.
				Assert.False(vm.Validate());
				vm.CurrentUser.UserName = "admin";
				Assert.False(vm.Validate());
				vm.CurrentUser.UserName = "tanja";
				vm.CurrentUser.FullName = "Tanja Test";
				// The seeded data must hold an employee whose last name is Test.
				vm.CurrentUser.Employee = vm.Employees.Single(x => x.LastName == "Test");
				Assert.True(vm.Validate());
				Assert.True(manager.SaveChanges());
			}

			using var other = new UsersController("admin");
			var user = other.GetUser("tanja");
			Assert.Equal("Tanja Test", user.FullName);
			Assert.Equal("Test", user.Employee.LastName);
		}

		[SkippableFact]
		public void CancelledEditSetsTheUserBack()
		{
			using (var manager = new UsersController("admin"))
			{
				var vm = new UserViewModel(manager, manager.GetUser("admin"));
				vm.CurrentUser.FullName = "Someone else";
				vm.CurrentUser.Employee = null;
				// Reverting restores the employee as well, so the save that follows keeps admin's
				// employee Muster.
				vm.RevertChanges();
				Assert.True(manager.SaveChanges());
			}

			using var other = new UsersController("admin");
			Assert.Equal("Muster", other.GetUser("admin").Employee.LastName);
		}
	}
}

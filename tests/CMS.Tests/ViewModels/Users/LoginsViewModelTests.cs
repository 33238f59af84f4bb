/*
 * Records logins through UserController and checks what LoginsViewModel lists: only the logins of
 * the user it is given, newest first, and nothing when it is given no user.
 */
using System;
using System.Linq;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.Users;
using Xunit;

namespace CMS.Tests.ViewModels.Users
{
	/// <summary>
	/// The logins the client records (UserController.AddLogin) as UsersViewModel.ShowLoginsCommand
	/// shows them.
	/// </summary>
	public sealed class LoginsViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void LoginsOfTheUserAreListedTheLastFirst()
		{
			using (var context = database.CreateContext())
			{
				// A second user, whose login must not appear in admin's list.
				context.Users.Add(new User { UserName = "tanja" });
				context.SaveChanges();
			}
			// Uses a new controller for each login and saves it before the next one.
			foreach (var userName in new[] { "admin", "tanja", "admin" })
			{
				using var controller = new UserController();
				controller.AddLogin(userName);
				Assert.True(controller.SaveChanges());
			}

			using var manager = new UsersController("admin");
			var vm = new LoginsViewModel(manager, manager.GetUser("admin"));

			// Two of the three logins belong to admin.
			Assert.Equal(2, vm.Logins.Count);
			Assert.True(vm.Logins[0].LoggedInOn >= vm.Logins[1].LoggedInOn);
			Assert.All(vm.Logins, x => Assert.Equal("admin", x.User.UserName));
			Assert.Empty(new LoginsViewModel(manager, null).Logins);
		}
	}
}

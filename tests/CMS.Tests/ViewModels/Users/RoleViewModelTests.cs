using System;
using System.Linq;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.Users;
using Xunit;

namespace CMS.Tests.ViewModels.Users
{
	/// <summary>
	/// The role dialog as RolesViewModel opens it on the administration's controller, which saves
	/// when the roles dialog closes.
	/// </summary>
	public sealed class RoleViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void RoleGetsTheTickedRightsAProjectRoleOnlyThoseOfProjectModules()
		{
			using (var manager = new UsersController("admin"))
			{
				var vm = new RoleViewModel(manager, manager.AddRole());
				Assert.False(vm.Validate());
				vm.CurrentRole.Name = "Bauleiter";
				Assert.True(vm.Validate());
				Tick(vm, nameof(Rights.QCEdit), nameof(Rights.AcquisitionEdit));

				vm.IsProjectBased = true;

				// The acquisition is no project module; the QC tick stays.
				Assert.DoesNotContain(vm.Rights, x => x.Name == nameof(Rights.AcquisitionEdit));
				Assert.Equal(new[] { nameof(Rights.QCEdit) }, vm.Rights.Where(x => x.IsSelected).Select(x => x.Name));
				vm.SaveChanges();
				Assert.True(manager.SaveChanges());
			}

			using var other = new UsersController("admin");
			var role = other.GetProjectRoles().Single(x => x.Name == "Bauleiter");
			Assert.Equal(new[] { nameof(Rights.QCEdit) }, role.Rights.Select(x => x.Name));
		}

		[SkippableFact]
		public void DeletedRoleIsTakenFromItsUsers()
		{
			using (var manager = new UsersController("admin"))
			{
				var role = manager.AddRole();
				role.Name = "Einkauf";
				manager.AddGeneralRoleToUser(manager.GetUser("admin"), role);
				Assert.True(manager.SaveChanges());

				// RolesViewModel.DeleteRoleCommand; the database refuses to delete a role a user
				// still holds.
				manager.DeleteRole(role);
				Assert.True(manager.SaveChanges());
			}

			using var other = new UsersController("admin");
			Assert.DoesNotContain(other.GetGeneralRoles(), x => x.Name == "Einkauf");
			Assert.Equal(2, other.GetUser("admin").GeneralRoles.Count);
		}

		static void Tick(RoleViewModel vm, params string[] rights)
		{
			foreach (var right in vm.Rights.Where(x => rights.Contains(x.Name)))
				right.IsSelected = true;
		}
	}
}

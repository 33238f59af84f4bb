using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Todo;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Todo
{
	/// <summary>
	/// The to-do module as TodoViewModel, TodoItemViewModel and EditTodoItemsViewModel drive
	/// TodoController, then who may edit an item.
	/// </summary>
	public class TodoControllerTests : IDisposable
	{
		/// <summary>
		/// A new ClientDatabase per test, disposed by xUnit through Dispose.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds the user "tanja" (the employee Tanja Test) with a role granting the edit right.
		/// </summary>
		void AddTanja()
		{
			using var context = database.CreateContext();
			var role = new Role { Name = "Todo" };
			// Single throws if the special right is missing, so the test fails here and not later
			// with a role that grants nothing.
			role.Rights.Add(context.SpecialRights.Single(x => x.Name == "TodoEdit"));
			var user = new User { UserName = "tanja", Employee = context.Employees.Single(x => x.LastName == "Test") };
			user.GeneralRoles.Add(role);
			context.Users.Add(user);
			context.SaveChanges();
		}

		[SkippableFact]
		public void ItemsAreAddedEditedAndDeleted()
		{
			int projectID, id;
			// The item dialog adds and saves through its own controller.
			using (var dialog = new TodoController("admin"))
			{
				// The database holds exactly one project.
				projectID = dialog.GetProjects().Single().ID;
				var item = dialog.AddTodoItem(projectID);
				item.Description = "Gerüst abnehmen";
				item.Responsible = dialog.GetEmployees().Single(x => x.LastName == "Test");
				item.Status = dialog.GetTodoStatuses().First();
				item.Priority = dialog.GetTodoPriorities().First();
				item.DueDate = DateTime.Today.AddDays(3);
				Assert.True(dialog.SaveChanges());
				// Read after SaveChanges, so the list controller can look up the stored item by
				// it.
				id = item.ID;
			}
			using var manager = new TodoController("admin");
			Assert.True(manager.CanEdit());
			var shown = manager.GetTodoItem(id);
			// Called before the detail assertions below, which read the creator, responsible, due
			// days and project name.
			manager.LoadTodoItemDetails(new List<TodoItem> { shown });
			Assert.Equal(new[] { shown }, manager.GetTodoItems());
			// The creator is admin's employee Muster, and the item is due in 3 days because its
			// DueDate was today plus three.
			Assert.Equal(("Muster", "Test", 3, true), (shown.Creator.LastName, shown.Responsible.LastName, shown.DueInDays.Value, shown.IsNew));
			Assert.Equal(projectID, shown.ProjectID);
			Assert.False(string.IsNullOrEmpty(shown.ProjectName));

			using (var dialog = new TodoController("admin"))
			{
				var edited = dialog.GetTodoItem(id);
				edited.IsFinished = true;
				Assert.True(dialog.SaveChanges());
			}
			// The list controller still holds its own object; the refresh brings in the IsFinished
			// value the dialog saved.
			manager.RefreshTodoItem(shown);
			Assert.True(shown.IsFinished);

			manager.DeleteTodoItem(shown);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetTodoItems());
		}

		[SkippableFact]
		public void TheItemsOfAModuleItemAreFoundAndEditableByTheirCreatorAndResponsibleOnly()
		{
			AddTanja();
			// 17 serves only as the source ID shared by all four items.
			int meetingItemID = 17, projectID;
			using (var context = database.CreateContext())
			{
				projectID = context.Projects.Single().ID;
				var muster = context.Employees.Single(x => x.LastName == "Muster");
				var test = context.Employees.Single(x => x.LastName == "Test");
				// Meeting items give their to-dos the module, the item's ID and the project.
				context.TodoItems.Add(new TodoItem { Description = "Pläne liefern", Module = ModuleType.Meetings.ToString(), ItemSourceID = meetingItemID, ProjectID = projectID, Creator = muster, Responsible = test, IsNew = true });
				context.TodoItems.Add(new TodoItem { Description = "Termin klären", Module = ModuleType.Meetings.ToString(), ItemSourceID = meetingItemID, ProjectID = projectID, Creator = muster, Responsible = muster });
				// Same module and source but another project, so a project filter drops it.
				context.TodoItems.Add(new TodoItem { Description = "Anderes Projekt", Module = ModuleType.Meetings.ToString(), ItemSourceID = meetingItemID, ProjectID = projectID + 1, Creator = muster });
				// Shares the source ID but belongs to another module.
				context.TodoItems.Add(new TodoItem { Description = "Mangel", Module = ModuleType.Deficiencies.ToString(), ItemSourceID = meetingItemID, ProjectID = projectID, Creator = muster });
				context.SaveChanges();
			}
			using var tanja = new TodoController("tanja");
			// Of the four items, only the one with Test as responsible is in tanja's own list.
			var mine = Assert.Single(tanja.GetTodoItems());
			Assert.Equal((ModuleType.Meetings.ToString(), meetingItemID, projectID), (mine.Module, mine.ItemSourceID.Value, mine.ProjectID.Value));

			// Filters by source ID, project and module: the other project's item and the
			// deficiency fall out, leaving two.
			var items = tanja.GetTodoItems(meetingItemID, projectID, ModuleType.Meetings);
			Assert.Equal(new[] { "Pläne liefern", "Termin klären" }, items.Select(x => x.Description).OrderBy(x => x));
			// A null project drops the project filter, so the other project's item returns: 3,
			// still without the deficiency.
			Assert.Equal(3, tanja.GetTodoItems(meetingItemID, null, ModuleType.Meetings).Count);
			Assert.True(tanja.CanEditItem(mine));
			// Termin klären has Muster as both creator and responsible, so tanja may not edit it
			// although her role grants the edit right.
			Assert.False(tanja.CanEditItem(items.Single(x => x != mine)));
			using var admin = new TodoController("admin");
			// Each item is reloaded through admin's controller, and admin may edit all of them.
			Assert.True(items.Select(x => admin.GetTodoItem(x.ID)).All(admin.CanEditItem));
		}
	}
}

using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.Todo
{
    /// <summary>
    /// The to-do module: items the user's employee created or is responsible for, by hand or from
    /// an item of another module (named by module and item ID), with status and priority.
    /// </summary>
    public class TodoController : GeneralController
    {
        public TodoController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public TodoController(string userName) : base(userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.TodoEdit);
        }

        /// <summary>
        /// With the edit right, the user may edit the items his employee created or is responsible
        /// for.
        /// </summary>
        public bool CanEditItem(TodoItem item)
        {
            var employee = GetEmployee();
            return CanEdit() && employee != null && (item.Creator == employee || item.Responsible == employee);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.TodoPrint);
        }
        #endregion

        #region To-do items
        /// <summary>
        /// The items the user's employee created or is responsible for, by due date; none when the
        /// user has no employee.
        /// </summary>
        public List<TodoItem> GetTodoItems()
        {
            var employee = GetEmployee();
            if (employee == null)
            {
                return new List<TodoItem>();
            }
            var query = (from TodoItem x in context.TodoItems where x.Creator.ID == employee.ID || x.Responsible.ID == employee.ID orderby x.DueDate select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The items made from the item of the module, of the project when one is given.
        /// </summary>
        public List<TodoItem> GetTodoItems(int itemID, int? projectID, ModuleType module)
        {
            var name = module.ToString();
            var query = (from TodoItem x in context.TodoItems where x.Module == name && x.ItemSourceID == itemID && (projectID == null || x.ProjectID == projectID) orderby x.DueDate select x);
            return Executor.GetList(query);
        }

        public TodoItem GetTodoItem(int id)
        {
            var query = (from TodoItem x in context.TodoItems where x.ID == id select x);
            return Executor.GetFirstOrDefault(query);
        }

        public void LoadTodoItemDetails(List<TodoItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; the query attaches the references to the tracked items
            // the caller holds.
            var query = (from TodoItem x in context.TodoItems.Include(i => i.Creator).Include(i => i.Responsible).Include(i => i.Status).Include(i => i.Priority) where ids.Contains(x.ID) select x);
            var result = Executor.GetList(query);
        }

        /// <summary>
        /// A new item of the user's employee, of the project when one is given; added, not saved.
        /// </summary>
        public TodoItem AddTodoItem(int? projectID)
        {
            var item = new TodoItem()
            {
                Creator = GetEmployee(),
                IsNew = true,
                ProjectID = projectID,
                ProjectName = projectID.HasValue ? GetProject(projectID.Value)?.Name : null
            };
            context.TodoItems.Add(item);
            return item;
        }

        public void DeleteTodoItem(TodoItem item)
        {
            this.DeleteItem(item, context.TodoItems);
        }

        public void RefreshTodoItem(TodoItem item)
        {
            this.RefreshItem(item, context.TodoItems);
        }
        #endregion
    }
}

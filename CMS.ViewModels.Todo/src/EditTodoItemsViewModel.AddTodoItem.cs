using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Todo
{
    public partial class EditTodoItemsViewModel
    {
        /// <summary>
        /// The new to-do comes from the module's item: it names the item and takes its due date,
        /// responsible employee and description. It is saved before its dialog opens, because
        /// TodoItemViewModel loads the item by ID; a cancelled dialog deletes it again.
        /// </summary>
        void AddTodoItemCommandExecute()
        {
            var todoItem = manager.AddTodoItem(projectID);
            todoItem.Module = module.ToString();
            todoItem.ItemSourceID = itemID;
            todoItem.DueDate = dueDate;
            todoItem.Description = description;
            if (responsibleID.HasValue)
                todoItem.Responsible = manager.GetEmployee(responsibleID.Value);
            manager.SaveChanges();

            using (var vm = projectID.HasValue ? new TodoItemViewModel(todoItem.ID, projectID.Value) : new TodoItemViewModel(todoItem.ID, null))
            {
                var result = ViewFactory.Instance.CreateView(vm).ShowDialog();
                if (result == true)
                {
                    vm.SaveChanges();
                    manager.RefreshTodoItem(todoItem);
                    TodoItems.Add(todoItem);
                    CurrentTodoItem = todoItem;
                }
                else
                {
                    manager.DeleteTodoItem(todoItem);
                    manager.SaveChanges();
                }
            }
        }
    }
}

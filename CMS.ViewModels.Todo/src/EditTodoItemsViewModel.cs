using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Todo;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Todo
{
    public partial class EditTodoItemsViewModel : ModuleViewModelBase<TodoController>
    {
        #region Fields

        readonly int itemID;
        readonly int? projectID;
        readonly string projectName;
        readonly DateTime? dueDate;
        readonly int? responsibleID;
        readonly string description;

        readonly ModuleType module;

        ObservableCollection<TodoItem> todoItems;
        ObservableCollection<TodoItem> selectedTodoItems;
        TodoItem currentTodoItem;

        ICommand addTodoItemCommand;
        ICommand deleteTodoItemCommand;
        ICommand editTodoItemCommand;

        #endregion // Fields

        #region Constructors

        public EditTodoItemsViewModel(ModuleType module, int itemID, int? projectID, DateTime? dueDate, int? responsibleID, string description) : base(new TodoController(CMS.Controllers.UserSession.Instance.UserName))
        {
            this.module = module;
            this.itemID = itemID;
            this.responsibleID = responsibleID;
            this.projectID = projectID;

            // The project name is fetched only when a project ID is supplied; otherwise
            // projectName stays null.
            if (projectID.HasValue)
                projectName = manager.GetProject(projectID.Value).Name;

            this.dueDate = dueDate;
            this.description = description;
        }

        #endregion // Constructors

        #region ModuleViewModelBase<TodoController>

        public override ModuleType Module
        {
            get { return ModuleType.Todo; }
        }

        #endregion // ModuleViewModelBase<TodoController>

        #region Properties

        public ObservableCollection<TodoItem> TodoItems
        {
            get
            {
                // The list is fetched once and then kept. Later edits reach it only through the
                // removals done by the delete command, not through a reload.
                if (todoItems == null)
                {
                    todoItems = new ObservableCollection<TodoItem>(manager.GetTodoItems(itemID, projectID, module));
                }
                return todoItems;
            }
        }

        public ObservableCollection<TodoItem> SelectedTodoItems
        {
            get
            {
                // Created empty on first access. The view fills it with the rows the user picks,
                // and DeleteTodoItemCommandCanExecute reads its Count.
                if (selectedTodoItems == null)
                {
                    selectedTodoItems = new ObservableCollection<TodoItem>();
                }
                return selectedTodoItems;
            }
        }

        public TodoItem CurrentTodoItem
        {
            get
            {
                return currentTodoItem;
            }
            set
            {
                if (currentTodoItem != value)
                {
                    currentTodoItem = value;
                    OnPropertyChanged(() => CurrentTodoItem);
                }
            }
        }

        #endregion // Propeties

        #region Commands

        public ICommand AddTodoItemCommand
        {
            get
            {
                return addTodoItemCommand ?? (addTodoItemCommand = new ActionCommand(
                    param => AddTodoItemCommandExecute(),
                    param => AddTodoItemCommandCanExecute)
                    );
            }
        }

        /// <summary>
        /// The add command is always enabled; no selection or permission is needed.
        /// </summary>
        bool AddTodoItemCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand DeleteTodoItemCommand
        {
            get
            {
                return deleteTodoItemCommand ?? (deleteTodoItemCommand = new ActionCommand(
                    param => DeleteTodoItemCommandExecute(),
                    param => DeleteTodoItemCommandCanExecute)
                    );
            }
        }

        void DeleteTodoItemCommandExecute()
        {
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteTodoItemsQuestion, MessageType.Question, false);
            // Only an explicit yes continues; a null (dismissed) or false answer leaves every item
            // in place.
            if (result.HasValue && result == true)
            {
                foreach (TodoItem todoItem in SelectedTodoItems.ToList())
                {
                    // Items the user may not edit are skipped without notice and stay both in the
                    // list and in storage.
                    if (manager.CanEditItem(todoItem))
                    {
                        TodoItems.Remove(todoItem);

                        // Each permitted item is deleted and saved on its own. A failure partway
                        // through keeps the deletions that were already saved.
                        manager.DeleteTodoItem(todoItem);
                        manager.SaveChanges();
                    }
                }
            }
        }

        bool DeleteTodoItemCommandCanExecute
        {
            get
            {
                return SelectedTodoItems.Count > 0;
            }
        }

        public ICommand EditTodoItemCommand
        {
            get
            {
                return editTodoItemCommand ?? (editTodoItemCommand = new ActionCommand(
                    param => EditTodoItemCommandExecute(),
                    param => EditTodoItemCommandCanExecute)
                    );
            }
        }

        void EditTodoItemCommandExecute()
        {
            TodoItemViewModel vm;
            // Passing null picks the (int, List<int>) constructor, so the dialog gets no filtered
            // ID list. That leaves its next and previous commands disabled.
            if (projectID.HasValue)
                vm = new TodoItemViewModel(CurrentTodoItem.ID, projectID.Value);
            else
                vm = new TodoItemViewModel(CurrentTodoItem.ID, null);

            var result = ViewFactory.Instance.CreateView(vm).ShowDialog();
            if (result.HasValue && result == true)
            {
                // On OK the dialog saves its own changes, and then manager refreshes the current
                // item so this list shows the saved values.
                vm.SaveChanges();
                manager.RefreshTodoItem(CurrentTodoItem);
            }
            else
            {
                // On cancel or close, the dialog's edits are undone.
                vm.RevertChanges();
            }
        }

        bool EditTodoItemCommandCanExecute
        {
            get
            {
                // Requires a current item and edit rights on that specific item.
                return CurrentTodoItem != null && manager.CanEditItem(CurrentTodoItem);
            }
        }

        #endregion // Commands
    }
}

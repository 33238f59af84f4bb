using System.Collections.Generic;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Todo;
using CMS.Model;
using CMS.ViewModels.Acquisition;
using CMS.ViewModels.Deficiencies;
using CMS.ViewModels.General;
using CMS.ViewModels.Meetings;
using CMS.ViewModels.Projects;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Todo
{
    public class TodoItemViewModel : ModuleViewModelBase<TodoController>
    {
        #region Fields

        TodoItem currentTodoItem;
        List<TodoStatus> todoStatus;
        List<TodoPriority> todoPriorities;
        bool enableNextPreviousButtons = true;

        /// <summary>
        /// This is null unless the (id, List&lt;int&gt;) constructor was used, and both navigation
        /// commands check for null before reading it.
        /// </summary>
        readonly List<int> filteredItemIDs;
        readonly int? projectID;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new item with no project, no navigation list and no existing ID.
        /// </summary>
        public TodoItemViewModel() : this(null, null, null)
        {
        }

        /// <summary>
        /// Creates a new item inside the given project.
        /// </summary>
        public TodoItemViewModel(int projectID) : this(null, projectID, null)
        {
        }

        /// <summary>
        /// Edits an existing item within a project; next and previous stay disabled.
        /// </summary>
        public TodoItemViewModel(int id, int projectID) : this(id, projectID, null)
        {
        }

        /// <summary>
        /// Edits an existing item and allows stepping through the given ID list; no project scope
        /// applies.
        /// </summary>
        public TodoItemViewModel(int id, List<int> filteredItemIDs) : this(id, null, filteredItemIDs)
        {
        }

        TodoItemViewModel(int? id, int? projectID, List<int> filteredItemIDs) : base(new TodoController(UserSession.Instance.UserName))
        {
            // The edit permission is read once here; CanEdit is get-only and never refreshed
            // afterwards.
            CanEdit = manager.CanEdit();

            if (id.HasValue)
            {
                currentTodoItem = manager.GetTodoItem(id.Value);
                // Details are loaded through the list-based call by wrapping the single item in a
                // list.
                manager.LoadTodoItemDetails(new List<TodoItem>() { currentTodoItem });
                // IsNew is cleared only when the user may edit the item. For an item the user
                // can't edit, IsNew keeps whatever value GetTodoItem gave it.
                if (manager.CanEditItem(currentTodoItem))
                    currentTodoItem.IsNew = false;
            }
            else
            {
                // The project ID may be null, so the new item is created without a project.
                currentTodoItem = manager.AddTodoItem(projectID);
            }

            this.projectID = projectID;
            this.filteredItemIDs = filteredItemIDs;

            // The commands are built once per instance and exposed through get-only properties.
            // Their can-execute checks read live state on each query.
            SelectResponsibleCommand = new ActionCommand(
                param => SelectResponsibleCommandExecute(),
                param => SelectResponsibleCommandCanExecute);

            RemoveResponsibleCommand = new ActionCommand(
                param => RemoveResponsibleCommandExecute(),
                param => RemoveResponsibleCommandCanExecute);

            OpenModuleCommand = new ActionCommand(
                param => OpenModuleCommandExecute(),
                param => OpenModuleCommandCanExecute);

            GotoNextCommand = new ActionCommand(
                param => GotoNextCommandExecute(),
                param => GotoNextCommandCanExecute);

            GotoPreviousCommand = new ActionCommand(
                param => GotoPreviousCommandExecute(),
                param => GotoPreviousCommandCanExecute);
        }

        #endregion // Constructors

        #region ModuleViewModelBase<TodoController>

        public override ModuleType Module
        {
            get { return ModuleType.Todo; }
        }

        #endregion // ModuleViewModelBase

        #region Properties

        public bool CanEdit { get; }

        /// <summary>
        /// True only when the item names a non-blank module and has a source ID.
        /// OpenModuleCommandCanExecute depends on this, which is what lets Deficiencies and
        /// Meetings read ItemSourceID.Value without a null check.
        /// </summary>
        public bool TodoModuleVisible => CurrentTodoItem != null && !string.IsNullOrWhiteSpace(CurrentTodoItem.Module) && CurrentTodoItem.ItemSourceID.HasValue;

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

        public List<TodoStatus> TodoStatuses
        {
            // Statuses and priorities are each loaded once per view model and then reused.
            get
            {
                if (todoStatus == null)
                {
                    todoStatus = manager.GetTodoStatuses();
                }
                return todoStatus;
            }
        }

        public List<TodoPriority> TodoPriorities
        {
            get
            {
                if (todoPriorities == null)
                {
                    todoPriorities = manager.GetTodoPriorities();
                }
                return todoPriorities;
            }
        }

        /// <summary>
        /// When false, the navigation commands return without doing anything. Their can-execute
        /// checks ignore this flag, so the buttons can still appear enabled.
        /// </summary>
        public bool EnableNextPreviousButtons
        {
            get
            {
                return enableNextPreviousButtons;
            }
            set
            {
                if (enableNextPreviousButtons != value)
                {
                    enableNextPreviousButtons = value;
                    OnPropertyChanged(() => EnableNextPreviousButtons);
                }
            }
        }

        #endregion // Properties

        #region Commands

        public ICommand SelectResponsibleCommand { get; }

        void SelectResponsibleCommandExecute()
        {
            List<Company> companies;
            List<Employee> employees;
            // With a project, only that project's companies and employees are offered; without
            // one, all of them are.
            if (projectID.HasValue)
            {
                companies = manager.GetCompanies(projectID.Value);
                employees = manager.GetEmployees(projectID.Value);
            }
            else
            {
                companies = manager.GetCompanies();
                employees = manager.GetEmployees();
            }

            var vm = new SelectEmployeesViewModel(companies, employees);
            var result = ViewFactory.Instance.CreateView(vm).ShowDialog();
            // The responsible employee changes only if the dialog returns OK and an employee was
            // actually picked.
            if (result.HasValue && result == true && vm.SelectedEmployee != null)
            {
                CurrentTodoItem.Responsible = vm.SelectedEmployee;
                // The item object is the same one, so the setter would not fire. The notification
                // is raised by hand so bindings read Responsible again.
                OnPropertyChanged(() => CurrentTodoItem);
            }
        }

        bool SelectResponsibleCommandCanExecute
        {
            get
            {
                return CanEdit && CurrentTodoItem != null;
            }
        }

        public ICommand RemoveResponsibleCommand { get; }

        void RemoveResponsibleCommandExecute()
        {
            CurrentTodoItem.Responsible = null;
            OnPropertyChanged(() => CurrentTodoItem);
        }

        bool RemoveResponsibleCommandCanExecute
        {
            get
            {
                return CanEdit && CurrentTodoItem != null && CurrentTodoItem.Responsible != null;
            }
        }

        public ICommand OpenModuleCommand { get; }

        void OpenModuleCommandExecute()
        {
            // If the Module text isn't a ModuleType name, nothing happens.
            if (System.Enum.TryParse(CurrentTodoItem.Module, out ModuleType module))
            {
                // Every module except Acknowledgement needs a project ID, so the command quits
                // quietly when the item has none.
                if (module != ModuleType.Acknowledgement && !CurrentTodoItem.ProjectID.HasValue)
                    return;
                switch (module)
                {
                    case ModuleType.OpportunityLog:

                        // Each module dialog is disposed by its using block and saved only when
                        // the dialog returns OK. Module types not listed here do nothing.
                        using (OpportunityViewModel vm = new OpportunityViewModel(CurrentTodoItem.ProjectID.Value, null))
                        {
                            var result = ViewFactory.Instance.CreateView(vm).ShowDialog();
                            if (result.HasValue && result == true)
                            {
                                vm.SaveChanges();
                            }
                        }
                        break;
                    case ModuleType.Acknowledgement:

                        using (AcknowledgmentViewModel sm = new AcknowledgmentViewModel())
                        {
                            var result = ViewFactory.Instance.CreateView(sm).ShowDialog();
                            if (result.HasValue && result == true)
                            {
                                sm.SaveChanges();
                            }
                        }
                        break;
                    case ModuleType.Deficiencies:

                        using (DeficiencyViewModel def = new DeficiencyViewModel(CurrentTodoItem.ProjectID.Value, CurrentTodoItem.ItemSourceID.Value, null))
                        {
                            var result = ViewFactory.Instance.CreateView(def).ShowDialog();
                            if (result.HasValue && result == true)
                            {
                                def.SaveChanges();
                            }
                        }
                        break;
                    case ModuleType.Meetings:

                        using (MeetingItemViewModel vem = new MeetingItemViewModel(CurrentTodoItem.ProjectID.Value, CurrentTodoItem.ItemSourceID.Value, null))
                        {
                            var result = ViewFactory.Instance.CreateView(vem).ShowDialog();
                            if (result.HasValue && result == true)
                            {
                                vem.SaveChanges();
                            }
                        }
                        break;
                }
            }
        }

        bool OpenModuleCommandCanExecute
        {
            get
            {
                return CanEdit && TodoModuleVisible;
            }
        }

        public ICommand GotoNextCommand { get; }

        void GotoNextCommandExecute()
        {
            if (!enableNextPreviousButtons)
                return;

            // The current item is saved before moving, so edits carry over without a separate save
            // step.
            this.SaveChanges();
            // Example: with IDs [5, 8, 12] and current ID 8, IndexOf gives 1, so item 12 is
            // loaded. If the current ID is absent, IndexOf gives -1 and the first ID is loaded.
            int newIndex = filteredItemIDs.IndexOf(CurrentTodoItem.ID) + 1;
            // The backing field is set directly, and the change notification below is raised by
            // hand.
            currentTodoItem = manager.GetTodoItem(filteredItemIDs[newIndex]);
            manager.LoadTodoItemDetails(new List<TodoItem>() { currentTodoItem });
            OnPropertyChanged(() => CurrentTodoItem);
        }

        bool GotoNextCommandCanExecute
        {
            get
            {
                // Enabled while the current ID's position is before the last entry. An absent ID
                // (-1) also counts as enabled.
                return filteredItemIDs != null && CurrentTodoItem != null && filteredItemIDs.IndexOf(CurrentTodoItem.ID) < filteredItemIDs.Count - 1;
            }
        }

        public ICommand GotoPreviousCommand { get; }

        void GotoPreviousCommandExecute()
        {
            if (!enableNextPreviousButtons)
                return;

            this.SaveChanges();
            // Example: with IDs [5, 8, 12] and current ID 12, IndexOf gives 2, so item 8 is
            // loaded.
            int newIndex = filteredItemIDs.IndexOf(CurrentTodoItem.ID) - 1;
            currentTodoItem = manager.GetTodoItem(filteredItemIDs[newIndex]);
            manager.LoadTodoItemDetails(new List<TodoItem>() { currentTodoItem });
            OnPropertyChanged(() => CurrentTodoItem);
        }

        bool GotoPreviousCommandCanExecute
        {
            get
            {
                // Disabled at the first entry, and also when the current ID isn't in the list,
                // since IndexOf then gives -1.
                return filteredItemIDs != null && CurrentTodoItem != null && filteredItemIDs.IndexOf(CurrentTodoItem.ID) > 0;
            }
        }

        #endregion // Commands
    }
}

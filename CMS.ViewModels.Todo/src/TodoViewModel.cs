using ES.Tools.Core.MVVM;
using CMS.Controllers;
using CMS.Controllers.Reports;
using CMS.Controllers.Todo;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.Views.Converters;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CMS.ViewModels.Todo
{
    public class TodoViewModel : ModuleViewModelBase<TodoController>
    {
        private ObservableCollection<TodoItem> todoItems;
        private ObservableCollection<TodoItem> selectedTodoItems;
        private TodoItem currentTodoItem;
        private bool showFilterOptions;
        /// <summary>
        /// Set while selections are changed in bulk or the view filter is being applied, so
        /// DoFilter returns early and nested calls don't refilter.
        /// </summary>
        private bool suspendFilter;
        /// <summary>
        /// Read once from the controller in the constructor and not read again when Refresh
        /// replaces the controller.
        /// </summary>
        private readonly bool canPrint;

        /// <summary>
        /// The edit and print rights are taken from the first controller only; CanEdit and the
        /// commands keep these values for the life of the view model.
        /// </summary>
        public TodoViewModel() : base(new TodoController(UserSession.Instance.UserName))
        {
            // Can edit
            AddTodoItemCommandCanExecute = manager.CanEdit();

            // Can print
            canPrint = manager.CanPrint();

            // Commands
            RefreshCommand = new ActionCommand(param => RefreshCommandExecute(), param => RefreshCommandCanExecute);
            AddTodoItemCommand = new ActionCommand(param => AddTodoItemCommandExecute(), param => AddTodoItemCommandCanExecute);
            DeleteTodoItemCommand = new ActionCommand(param => DeleteTodoItemCommandExecute(), param => DeleteTodoItemCommandCanExecute);
            EditTodoItemCommand = new ActionCommand(param => EditTodoItemCommandExecute(), param => EditTodoItemCommandCanExecute);
            PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);

            // Filtro Estado del Pendientes
            FilterTodoStatuses = new ObservableCollection<TodoStatus>();
            // Adds a default SortDescription with no property name to the option list's view, the
            // same as for every option list below.
            FilterTodoStatuses.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterTodoStatuses = new ObservableCollection<TodoStatus>();
            // Each selection collection shares one handler, so adding or removing any selected
            // value reruns DoFilter unless suspendFilter is set.
            SelectedFilterTodoStatuses.CollectionChanged += SelectedFilter_CollectionChanged;            

            // Filtro Prioridad del Pendientes
            FilterPriorities = new ObservableCollection<TodoPriority>();
            FilterPriorities.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterPriorities = new ObservableCollection<TodoPriority>();
            SelectedFilterPriorities.CollectionChanged += SelectedFilter_CollectionChanged;

            // Filtro Responsable del Pendiente
            FilterResponsibles = new ObservableCollection<Employee>();
            FilterResponsibles.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterResponsibles = new ObservableCollection<Employee>();
            SelectedFilterResponsibles.CollectionChanged += SelectedFilter_CollectionChanged;

            // Filtro Creado Por del Pendiente
            FilterCreatedBy = new ObservableCollection<Employee>();
            FilterCreatedBy.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterCreatedBy = new ObservableCollection<Employee>();
            SelectedFilterCreatedBy.CollectionChanged += SelectedFilter_CollectionChanged;

            // Filtro Fecha de Entrega
            FilterDate = new ObservableCollection<Views.TodoDateFilter>();
            // The date options are filled once with every enum value, and SetFilters never clears
            // them, unlike the other option lists.
            foreach (Views.TodoDateFilter todoDateFilter in Enum.GetValues(typeof(Views.TodoDateFilter)))
            {
                FilterDate.Add(todoDateFilter);
            }
            FilterDate.GetView().SortDescriptions.Add(new SortDescription());

            // Filtro Proyectos
            FilterProjects = new ObservableCollection<string>();
            FilterProjects.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterProjects = new ObservableCollection<string>();
            SelectedFilterProjects.CollectionChanged += SelectedFilter_CollectionChanged;
        }

        public bool CanEdit
        {
            // Gives the edit right worked out in the constructor.
            get { return AddTodoItemCommandCanExecute; }
        }

        public bool ShowFilterOptions
        {
            get { return showFilterOptions; }
            set
            {
                if (showFilterOptions != value)
                {
                    showFilterOptions = value;
                    OnPropertyChanged(nameof(ShowFilterOptions));
                }
            }
        }

        public ObservableCollection<TodoItem> TodoItems
        {
            get
            {
                // Loads on the first read only; IsBusy stays true while the controller fetches the
                // items.
                if (todoItems == null)
                {
                    IsBusy = true;
                    todoItems = new ObservableCollection<TodoItem>(manager.GetTodoItems());
                    IsBusy = false;
                }

                return todoItems;
            }
        }

        public ObservableCollection<TodoItem> SelectedTodoItems
        {
            get
            {
                if (selectedTodoItems == null)
                {
                    selectedTodoItems = new ObservableCollection<TodoItem>();
                }

                return selectedTodoItems;
            }
        }

        public TodoItem CurrentTodoItem
        {
            get { return currentTodoItem; }
            set
            {
                // This is a reference comparison, so assigning the same instance raises no
                // notification.
                if (currentTodoItem != value)
                {
                    currentTodoItem = value;
                    OnPropertyChanged(() => CurrentTodoItem);
                }
            }
        }

        public override ModuleType Module
        {
            get { return ModuleType.Todo; }
        }

        // Solicitud de actualización (comando)
        public ICommand RefreshCommand { get; }
        private void RefreshCommandExecute()
        {
            RemoveFilters();
            SetManager(new TodoController(UserSession.Instance.UserName));
            todoItems = null;
            currentTodoItem = null;
            OnPropertyChanged(() => TodoItems); // Fuerza la carga
            DoFilter();
        }
        private bool RefreshCommandCanExecute { get { return true; } }

        // Comando de añadir pendiente
        public ICommand AddTodoItemCommand { get; }
        private void AddTodoItemCommandExecute()
        {
            // The dialog view model is disposed when the block ends, whether the dialog was
            // accepted or cancelled.
            using (TodoItemViewModel todoItemViewModel = new TodoItemViewModel())
            {
                bool? dialogResult = ViewFactory.Instance.CreateView(todoItemViewModel, true).ShowDialog();
                if (dialogResult == true)
                {
                    todoItemViewModel.SaveChanges();

                    // Get todo Item from DB
                    TodoItem todoItem = manager.GetTodoItem(todoItemViewModel.CurrentTodoItem.ID); 
                    if (todoItem != null)
                    {
                        manager.LoadTodoItemDetails(new List<TodoItem>() { todoItem });
                        TodoItems.Add(todoItem);
                        manager.SaveChanges();

                        // Rebuilds the option lists so that the new item's status, priority,
                        // people and project can be chosen.
                        SetFilters();
                        CurrentTodoItem = todoItem;
                    }
                }
                else
                {
                    todoItemViewModel.RevertChanges();
                }
            }
        }
        /// <summary>
        /// Set only in the constructor; it also controls Delete and the CanEdit property.
        /// </summary>
        private bool AddTodoItemCommandCanExecute { get; }

        // Comando de eliminar pendiente
        public ICommand DeleteTodoItemCommand { get; }
        private void DeleteTodoItemCommandExecute()
        {
            bool? result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteTodoItemsQuestion, MessageType.QuestionYesNo);
            if (result == true)
            {
                foreach (var item in SelectedTodoItems.ToList())
                {
                    TodoItems.Remove(item);
                    manager.DeleteTodoItem(item);
                    manager.SaveChanges();
                }

                SetFilters();
            }
        }
        private bool DeleteTodoItemCommandCanExecute
        {
            // Needs the edit right and at least one selected item.
            get { return AddTodoItemCommandCanExecute && SelectedTodoItems.Count > 0; }
        }

        // Comando de editar pendiente
        public ICommand EditTodoItemCommand { get; }
        private void EditTodoItemCommandExecute()
        {
            List<int> IDs = new List<int>();
            // The IDs come from the filtered, sorted view in display order, so the dialog gets
            // only the items that are visible now, along with the current one.
            CollectionView todoItemsView = TodoItems.GetView();
            foreach (TodoItem ti in todoItemsView)
            {
                IDs.Add(ti.ID);
            }

            // This dialog view model isn't in a using block, unlike the one in
            // AddTodoItemCommandExecute. CurrentTodoItem is not null here because
            // EditTodoItemCommandCanExecute requires it.
            TodoItemViewModel todoItemViewModel = new TodoItemViewModel(CurrentTodoItem.ID, IDs);
            bool? dialogResult = ViewFactory.Instance.CreateView(todoItemViewModel, true).ShowDialog();
            if (dialogResult == true)
            {
                todoItemViewModel.SaveChanges();
                // The edited item is reloaded in place; then the view is refreshed so the filter
                // and sort run again on the changed values, and the option lists are rebuilt.
                manager.RefreshTodoItem(CurrentTodoItem);
                todoItemsView.Refresh();
                SetFilters();
            }
            else
            {
                todoItemViewModel.RevertChanges();
            }
        }
        private bool EditTodoItemCommandCanExecute
        {
            get { return CurrentTodoItem != null; }
        }

        // Filtro de texto
        private string textFilter;
        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    // Text goes through RequestFilter in the base class instead of calling
                    // DoFilter directly the way the other filters do.
                    RequestFilter();
                }
            }
        }

        // Filtro por estado del pendiente
        public ObservableCollection<TodoStatus> FilterTodoStatuses { get; }
        public ObservableCollection<TodoStatus> SelectedFilterTodoStatuses { get; }

        // Filtro por prioridad del pendiente
        public ObservableCollection<TodoPriority> FilterPriorities { get; }
        public ObservableCollection<TodoPriority> SelectedFilterPriorities { get; }

        // Filtro por responsable del pendiente
        public ObservableCollection<Employee> FilterResponsibles { get; }
        public ObservableCollection<Employee> SelectedFilterResponsibles { get; }

        // Filtro por creado por del pendiente
        public ObservableCollection<Employee> FilterCreatedBy { get; }
        public ObservableCollection<Employee> SelectedFilterCreatedBy { get; }

        // Filtro por fecha del pendiente
        public ObservableCollection<Views.TodoDateFilter> FilterDate { get; }
        private Views.TodoDateFilter? selectedFilterDate;
        public Views.TodoDateFilter? SelectedFilterDate
        {
            get { return selectedFilterDate; }
            set
            {
                // Setting null, as RemoveFilters does, removes the date rule; any change calls
                // DoFilter.
                if (selectedFilterDate != value)
                {
                    selectedFilterDate = value;
                    OnPropertyChanged("SelectedFilterDate");
                    DoFilter();
                }
            }
        }

        // Filtro por Proyecto del pendiente
        public ObservableCollection<string> FilterProjects { get; }
        public ObservableCollection<string> SelectedFilterProjects { get; }

        /// <summary>
        /// Called for adds, removes and clears of any selection collection.
        /// </summary>
        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DoFilter();
        }

        /// <summary>
        /// An option list is rebuilt only when its selection is empty, so the values a user can
        /// pick from stay put while that dimension is filtered. For example, with status "Open"
        /// selected, the status list keeps every status, but the priority list shrinks to the
        /// priorities of the items that remain visible.
        /// </summary>
        public override void SetFilters()
        {
            suspendFilter = true;

            // Clear filters
            if (SelectedFilterTodoStatuses.Count == 0)
            {
                FilterTodoStatuses.Clear();
            }

            if (SelectedFilterPriorities.Count == 0)
            {
                FilterPriorities.Clear();
            }

            if (SelectedFilterResponsibles.Count == 0)
            {
                FilterResponsibles.Clear();
            }

            if (SelectedFilterCreatedBy.Count == 0)
            {
                FilterCreatedBy.Clear();
            }

            if (SelectedFilterProjects.Count == 0)
            {
                FilterProjects.Clear();
            }

            // Check view
            CollectionView view = TodoItems.GetView();
            // Walks the filtered view, not the whole collection, so the options show only the
            // values of items that passed Filter. A copy is taken before the lists change.
            if (view != null && view.Count > 0)
            {
                foreach (TodoItem todoItem in view.Cast<TodoItem>().ToList())
                {
                    // A null status is left out of the status options. The other dimensions add
                    // any value not yet in their list.
                    if (SelectedFilterTodoStatuses.Count == 0 && todoItem.Status != null  &&
                        !FilterTodoStatuses.Contains(todoItem.Status)) FilterTodoStatuses.Add(todoItem.Status);
                    if (SelectedFilterPriorities.Count == 0 && !FilterPriorities.Contains(todoItem.Priority)) FilterPriorities.Add(todoItem.Priority);
                    if (SelectedFilterResponsibles.Count == 0 && !FilterResponsibles.Contains(todoItem.Responsible)) FilterResponsibles.Add(todoItem.Responsible);
                    if (SelectedFilterCreatedBy.Count == 0 && !FilterCreatedBy.Contains(todoItem.Creator)) FilterCreatedBy.Add(todoItem.Creator);
                    if (SelectedFilterProjects.Count == 0 && !FilterProjects.Contains(todoItem.ProjectName)) FilterProjects.Add(todoItem.ProjectName);
                }
            }

            suspendFilter = false;
        }

        // Remueve los filtros de pendientes
        public override void RemoveFilters()
        {
            // With suspendFilter set, each Clear and the null assignments below start DoFilter,
            // which returns at once. The single DoFilter at the end applies everything together.
            suspendFilter = true;
            SelectedFilterTodoStatuses.Clear();
            SelectedFilterPriorities.Clear();
            SelectedFilterResponsibles.Clear();
            SelectedFilterCreatedBy.Clear();
            SelectedFilterDate = null;
            SelectedFilterProjects.Clear();
            TextFilter = null;
            suspendFilter = false;
            DoFilter();
        }

        protected override void DoFilter()
        {
            // The base DoFilter always runs, even while suspended; only the view update and the
            // reset below are skipped.
            base.DoFilter();
            if (!suspendFilter)
            {
                suspendFilter = true;
                CollectionView todoItemsView = TodoItems.GetView();
                if (todoItemsView != null)
                {
                    todoItemsView.Filter = Filter;
                    OnPropertyChanged(() => TodoItems);
                }                

                suspendFilter = false;
                // After each filter, the selection and the current item are dropped, and the
                // option lists are rebuilt from the new view with the flag cleared.
                SelectedTodoItems.Clear();
                CurrentTodoItem = null;
                SetFilters();
            }
        }

        // Filtro de pendientes
        private bool Filter(object obj)
        {
            // Text filter
            string filter = null;
            // The text is lowercased once per call and compared with the description through
            // CompareText in the base class.
            if (textFilter != null) filter = textFilter.ToLower();

            // Solo pendientes del tipo de objeto
            if (!(obj is TodoItem))
            {
                return false;
            }

            TodoItem todoItem = obj as TodoItem;

            // Filtro por fecha
            if (SelectedFilterDate.HasValue)
            {
                switch (SelectedFilterDate.Value)
                {
                    case Views.TodoDateFilter.Pending: 
                        if (todoItem.IsFinished) 
                        { 
                            return false;
                        } 
                        break;
                    case Views.TodoDateFilter.Finished:
                        if (!todoItem.IsFinished)
                        {
                            return false;
                        }
                        break;
                    case Views.TodoDateFilter.DueIn1Month: 
                        if (todoItem.DueInDays == null || todoItem.IsFinished || todoItem.DueInDays > 30)
                        {
                            return false;
                        } 
                        break;
                    case Views.TodoDateFilter.DueIn1Week: 
                        if (todoItem.DueInDays == null || todoItem.IsFinished || todoItem.DueInDays > 7)
                        {
                            return false;
                        } 
                        break;
                    // Keeps unfinished items with DueInDays of 0 or less, so an item due today
                    // counts here, along with past-due ones.
                    case Views.TodoDateFilter.Overdur: 
                        if (todoItem.DueInDays == null || todoItem.IsFinished || todoItem.DueInDays > 0)
                        {
                            return false;
                        }
                        break;
                }
            }

            // Filtro por texto
            if (!string.IsNullOrWhiteSpace(filter) && !CompareText(todoItem.Description, filter))
            {
                return false;
            }

            // Filtros de los pendientes
            if (SelectedFilterTodoStatuses.Count > 0 && !SelectedFilterTodoStatuses.Contains(todoItem.Status)) return false;
            if (SelectedFilterPriorities.Count > 0 && !SelectedFilterPriorities.Contains(todoItem.Priority)) return false;
            if (SelectedFilterResponsibles.Count > 0 && !SelectedFilterResponsibles.Contains(todoItem.Responsible)) return false;
            if (SelectedFilterCreatedBy.Count > 0 && !SelectedFilterCreatedBy.Contains(todoItem.Creator)) return false;
            if (SelectedFilterProjects.Count > 0 && !SelectedFilterProjects.Contains(todoItem.ProjectName)) return false;

            // Aprobado el filtro
            return true;
        }

        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            switch (columnType)
            {
                case ColumnType.CNSC:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.ID))
                      };
                case ColumnType.T_Prioridad:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.Priority))
                      };
                case ColumnType.Descripción:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.Description))
                      };
                case ColumnType.Fecha_de_Entrega:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.DueDate)) { Converter = new DateConverter() },
                          ElementStyle = new System.Windows.Style(typeof(TextBlock))
                      };
                case ColumnType.Due_In_Days:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.DueInDays)),
                          ElementStyle = new System.Windows.Style(typeof(TextBlock))
                      };
                case ColumnType.Estado:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.Status))
                      };
                case ColumnType.Responsable:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.Responsible))
                      };
                case ColumnType.T_Proyecto:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.ProjectName))
                      };
                case ColumnType.Módulo:
                    return
                      new DataGridTextColumnEx
                      {
                          Binding = new Binding(nameof(TodoItem.Module))
                          { Converter = new ModuleTypeConverter() }
                      };
                default:
                    return base.GetColumn(columnType);
            }
        }

        // Comando de impresión de pendientes
        public ICommand PrintCommand { get; }
        private void PrintCommandExecute()
        {
            List<TodoItem> listTodoItemsPrint = null;

            // The report covers the selected items if there are any. If not, it covers every item
            // the filtered view shows, in view order; if the view is null, the list passed on
            // stays null.
            if (SelectedTodoItems != null && SelectedTodoItems.Count > 0)
            {
                // Pendientes seleccionados
                listTodoItemsPrint = new List<TodoItem>(SelectedTodoItems);
            }
            else
            {
                // Todos los pendientes
                CollectionView view = TodoItems.GetView();
                if (view != null)
                {
                    listTodoItemsPrint = view.Cast<TodoItem>().ToList();
                }
            }

            // View model
            using (ReportsViewModel reportsViewModel = new ReportsViewModel(Module, new TodoReportController(manager, CurrentTodoItem, listTodoItemsPrint)))
            {
                reportsViewModel.StartProgress += (sender, args) => OnProgressStart();
                reportsViewModel.EndProgress += (sender, args) => OnProgressEnd();
                reportsViewModel.Progress += (sender, args) => OnProgress(Convert.ToInt32(args.Progress));
                ViewFactory.Instance.CreateView(reportsViewModel, true).ShowDialog();
            }
        }

        private bool PrintCommandCanExecute { get { return canPrint && TodoItems.Count > 0; } }

        /// <summary>
        /// Builds four ribbon groups: item add and remove, data refresh, reports, and filters. The
        /// edit-filters and remove-filters commands come from the base class.
        /// </summary>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            // Crea la lista a ser retornada
            var result = new List<GroupDefinition>();

            // Pendientes
            result.Add(new GroupDefinition(ResX.CMS.TodoItems, "TodoList",
                new ButtonDefinition(ResX.CMS.Add, AddTodoItemCommand,
                    "Add",
                    tooltip: new TooltipDefinition(ResX.CMS.AddTodoItem, ResX.CMS.AddTodoItemTooltip), priority: 0),
                new ButtonDefinition(ResX.CMS.Remove, DeleteTodoItemCommand,
                     "Delete",
                     tooltip: new TooltipDefinition(ResX.CMS.RemoveTodoItem, ResX.CMS.RemoveTodoItemTooltip), priority: 0)
            ));

            // Database
            result.Add(new GroupDefinition(ResX.CMS.Data, "Database",
                new ButtonDefinition(ResX.CMS.Refresh, RefreshCommand,
                    "Refresh", tooltip: ResX.CMS.RefreshTooltip, size: RibbonItemSize.MiddleOrSmaller, priority: 0)
            ));

            // Print
            result.Add(new GroupDefinition(ResX.CMS.Print, "Printer",
                new ButtonDefinition(ResX.CMS.Reports, PrintCommand,
                    "Printer", tooltip: ResX.CMS.ReportsTooltip, priority: 0)
            ));

            // Filters
            result.Add(new GroupDefinition(ResX.CMS.Filters, "Filter",
                new ButtonDefinition(ResX.CMS.Edit, EditFiltersCommand,
                    "EditFilter", size: RibbonItemSize.MiddleOrSmaller,
                    tooltip: new TooltipDefinition(ResX.CMS.EditFilters, ResX.CMS.EditFiltersTooltip), priority: 0),
                new ToggleButtonDefinition(ResX.CMS.Options,
                    null, val => ShowFilterOptions = val, ShowFilterOptions, "FilterOptions", size: RibbonItemSize.MiddleOrSmaller,
                    tooltip: new TooltipDefinition(ResX.CMS.FilterOptions, ResX.CMS.FilterOptionsTooltip), priority: 0),
                new ButtonDefinition(ResX.CMS.Remove, RemoveFiltersCommand,
                    "RemoveFilter", size: RibbonItemSize.MiddleOrSmaller,
                    tooltip: new TooltipDefinition(ResX.CMS.RemoveFilters, ResX.CMS.RemoveFiltersTooltip), priority: 0)
            ));

            // Devolver la lista
            return result;
        }
    }
}

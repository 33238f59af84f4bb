/*
 * Drives a quality-control checklist screen: a phase/trade tree, the checklists under the selected
 * node, and the check items of the current list, all loaded through a QCController. Collections
 * load lazily; setting a backing field to null and raising PropertyChanged makes bindings read
 * them again, which reloads them. Changing the tree selection, the current list or any filter
 * calls the filter path. DoFilter puts predicates on the list and item views, and SetFilters then
 * rebuilds the filter option lists from the lists still visible. The commands open modal dialogs,
 * save or revert through the controller, then reload lists, items and the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.DTO;
using CMS.Controllers.QC;
using CMS.Controllers.Reports;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Ribbon;
using CMS.ViewModels.Reports;
using CMS.Views.Converters;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;
using CMS.ResX;
using System.Windows.Controls;
using CMS.Infrastructure.UserNotifications;
using MenuItem = CMS.ViewModels.Ribbon.MenuItem;

namespace CMS.ViewModels.QC
{
    /// <summary>
    /// Screen state for the QC module; `manager` is the QCController built in the constructor, or
    /// the one installed later by the refresh command.
    /// </summary>
    public class QCViewModel : ProjectViewModelBase<QCController>
    {
        /// <summary>
        /// Decides which level sits at the tree root; read by the TreeItems getter when it builds
        /// the tree.
        /// </summary>
        private QCTreeViewSort currentTreeViewSort;
        /// <summary>
        /// Lazily built tree cache; null means the next TreeItems read rebuilds it from the
        /// controller.
        /// </summary>
        private ObservableCollection<TreeViewContainerItem<IOption>> treeItems;
        private TreeViewContainerItem<IOption> selectedTreeItem;
        /// <summary>
        /// Cache of lists for the current tree node; SelectedTreeItem clears it so the next Lists
        /// read queries with the new phase and trade.
        /// </summary>
        private ObservableCollection<QCList> lists;
        /// <summary>
        /// The checklist whose items Items shows; when it is null, Items loads items without a list
        /// argument.
        /// </summary>
        private QCList currentList;
        private ObservableCollection<QCItem> items;
        private ObservableCollection<QCItem> selectedItems;
        private QCItem selectedItem;
        private bool showFilterOptions;
        /// <summary>
        /// While true, DoFilter returns right after the base call. RemoveFilters and SetFilters set
        /// it so that clearing or filling the filter collections does not re-enter filtering once
        /// per change.
        /// </summary>
        private bool suspendFilter;
        private string textFilter;
        /// <summary>
        /// Read once at construction from the controller; gates the print command.
        /// </summary>
        private readonly bool canPrint;

        /// <summary>
        /// Builds the controller for the session's current project and user. This reads
        /// CurrentProjectID.Value, so a session without a current project fails here.
        /// </summary>
        public QCViewModel()
            : base(new QCController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Permissions are taken once here; the edit and add commands check CanEdit on each
            // CanExecute query.
            this.CanEdit = manager.CanEdit();
            this.canPrint = manager.CanPrint();

            // Each command pairs a private execute method with a CanExecute property. Most of them
            // require the screen not to be busy, and the editing ones also require CanEdit.
            this.RefreshCommand = new ActionCommand(param => this.RefreshCommandExecute(), param => this.RefreshCommandCanExecute);

            this.AddEmptyListCommand = new ActionCommand(param => this.AddEmptyListCommandExecute(), param => this.AddEmptyListCommandCanExecute);
            this.AddMatrixTableCommand = new ActionCommand(param => this.AddMatrixTableCommandExecute(), param => this.AddMatrixTableCommandCanExecute);
            this.AddListFromLibraryCommand = new ActionCommand(param => this.AddListFromLibraryCommandExecute(), param => this.AddListFromLibraryCommandCanExecute);
            this.AddListFromServerCommand = new ActionCommand(param => this.AddItemsFromServerCommandExecute(), param => this.AddItemsFromServerCommandCanExecute);
            this.DeleteListCommand = new ActionCommand(param => this.DeleteListCommandExecute(), param => this.DeleteListCommandCanExecute);
            this.EditListCommand = new ActionCommand(param => this.EditListCommandExecute(), param => this.EditListCommandCanExecute);
            this.CopyListCommand = new ActionCommand(param => this.CopyListCommandExecute(), param => this.CopyListCommandCanExecute);
            this.EditItemCommand = new ActionCommand(param => this.EditItemCommandExecute(), param => this.EditItemCommandCanExecute);
            this.PrintCommand = new ActionCommand(param => this.PrintCommandExecute(), param => this.PrintCommandCanExecute);

            // Each filter dimension has two collections: the option list the user picks from,
            // whose view gets a sort description, and the selected values. Changes to the selected
            // values run DoFilter at once through the shared handler.
            FilterWBSItems = new ObservableCollection<WBSItem>();
            ViewModelExtensions.GetView(FilterWBSItems).SortDescriptions.Add(new SortDescription());
            SelectedFilterWBSItems = new ObservableCollection<WBSItem>();
            SelectedFilterWBSItems.CollectionChanged += this.SelectedFilter_CollectionChanged;

            FilterLocations = new ObservableCollection<string>();
            ViewModelExtensions.GetView(FilterLocations).SortDescriptions.Add(new SortDescription());
            SelectedFilterLocations = new ObservableCollection<string>();
            SelectedFilterLocations.CollectionChanged += this.SelectedFilter_CollectionChanged;

            FilterCategories = new ObservableCollection<string>();
            ViewModelExtensions.GetView(FilterCategories).SortDescriptions.Add(new SortDescription());
            SelectedFilterCategories = new ObservableCollection<string>();
            SelectedFilterCategories.CollectionChanged += this.SelectedFilter_CollectionChanged;

            FilterCheckedBy = new ObservableCollection<string>();
            ViewModelExtensions.GetView(FilterCheckedBy).SortDescriptions.Add(new SortDescription());
            SelectedFilterCheckedBy = new ObservableCollection<string>();
            SelectedFilterCheckedBy.CollectionChanged += this.SelectedFilter_CollectionChanged;

            FilterStatuses = new ObservableCollection<bool?>();
            ViewModelExtensions.GetView(FilterStatuses).SortDescriptions.Add(new SortDescription());
            SelectedFilterStatuses = new ObservableCollection<bool?>();
            SelectedFilterStatuses.CollectionChanged += this.SelectedFilter_CollectionChanged;
        }

        public bool CanEdit { get; }

        public bool ShowFilterOptions
        {
            get
            {
                return showFilterOptions;
            }
            set
            {
                if (showFilterOptions != value)
                {
                    showFilterOptions = value;
                    OnPropertyChanged("ShowFilterOptions");
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, holding the two sort modes offered.
        /// </summary>
        public List<QCTreeViewSort> TreeViewSorts => new List<QCTreeViewSort> { QCTreeViewSort.byPhaseAndTrade, QCTreeViewSort.byTradeAndPhase };
        public QCTreeViewSort CurrentTreeViewSort
        {
            get
            {
                return this.currentTreeViewSort;
            }
            // RefreshTree only queues its work on the dispatcher, so the rebuild runs after this
            // setter has stored the new value and the tree is built with the new sort.
            set
            {
                if (this.currentTreeViewSort != value)
                {
                    this.RefreshTree();
                    this.currentTreeViewSort = value;
                    OnPropertyChanged(() => CurrentTreeViewSort);
                }
            }
        }

        /// <summary>
        /// Built on first read, or after RefreshTree clears the cache. The controller's QC lists
        /// supply the distinct non-null phases and trades that appear together in at least one
        /// list, so a phase only lists the trades that it has lists for.
        /// </summary>
        public ObservableCollection<TreeViewContainerItem<IOption>> TreeItems
        {
            get
            {
                if (this.treeItems == null)
                {
                    var qcLists = this.manager.GetQCLists();
                    this.treeItems = new ObservableCollection<TreeViewContainerItem<IOption>>();
                    // byPhaseAndTrade puts phases at the root with trades as children. Any other sort
                    // puts trades at the root with phases as children. Both levels are ordered by
                    // Order.
                    if (this.CurrentTreeViewSort == QCTreeViewSort.byPhaseAndTrade)
                    {
                        foreach (var phase in qcLists.Select(x => x.QCPhase).Where(x => x != null).Distinct().OrderBy(x => x.Order))
                        {
                            var phaseNode = new TreeViewContainerItem<IOption>(phase);
                            this.treeItems.Add(phaseNode);
                            // Children are the distinct trades among lists of this phase. For
                            // example, lists (P1,T2), (P1,T1) and (P2,T1) give P1 with children T1
                            // and T2 by Order, and P2 with child T1.
                            foreach (var trade in qcLists.Where(x => x.QCPhase == phase).Select(x => x.QCTrade).Where(x => x != null).Distinct().OrderBy(x => x.Order))
                            {
                                phaseNode.Children.Add(new TreeViewContainerItem<IOption>(trade));
                            }
                        }
                    }
                    else
                    {
                        foreach (var trade in qcLists.Select(x => x.QCTrade).Where(x => x != null).Distinct().OrderBy(x => x.Order))
                        {
                            var tradeNode = new TreeViewContainerItem<IOption>(trade);
                            this.treeItems.Add(tradeNode);
                            foreach (var phase in qcLists.Where(x => x.QCTrade == trade).Select(x => x.QCPhase).Where(x => x != null).Distinct().OrderBy(x => x.Order))
                            {
                                tradeNode.Children.Add(new TreeViewContainerItem<IOption>(phase));
                            }
                        }
                    }

                    // Only root nodes are expanded; children keep their default state.
                    foreach (var node in treeItems)
                    {
                        node.IsExpanded = true;
                    }

                    // Resetting the selection during a rebuild also clears the list cache and
                    // requests filtering if a node was selected. RefreshTree sets the earlier node
                    // back afterwards.
                    this.SelectedTreeItem = null;
                }

                return this.treeItems;
            }
        }

        public TreeViewContainerItem<IOption> SelectedTreeItem
        {
            get
            {
                return this.selectedTreeItem;
            }
            // A new selection changes the derived CurrentTrade and CurrentPhase, so both are
            // announced. The list cache is dropped so Lists queries the controller again for the
            // new node.
            set
            {
                if (this.selectedTreeItem != value)
                {
                    this.selectedTreeItem = value;
                    this.OnPropertyChanged(() => this.SelectedTreeItem);
                    this.OnPropertyChanged(() => this.CurrentTrade);
                    this.OnPropertyChanged(() => this.CurrentPhase);

                    this.lists = null;
                    this.OnPropertyChanged(() => this.Lists);

                    this.RequestFilter();
                }
            }
        }

        /// <summary>
        /// Derived from the selected node: its own item if that is a trade, else its parent's if
        /// that is a trade. With phases at the root, selecting a phase node gives null here, and
        /// selecting a trade under it gives that trade.
        /// </summary>
        public QCTrade CurrentTrade
        {
            get
            {
                if (this.selectedTreeItem != null)
                {
                    if (this.selectedTreeItem.Item is QCTrade)
                    {
                        return this.selectedTreeItem.Item as QCTrade;
                    }

                    if (this.selectedTreeItem.Parent != null && this.selectedTreeItem.Parent.Item is QCTrade)
                    {
                        return this.selectedTreeItem.Parent.Item as QCTrade;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Mirrors CurrentTrade for phases. For a trade node under phase P1 this returns P1; for a
        /// root trade node in the trade-first layout it returns null.
        /// </summary>
        public QCPhase CurrentPhase
        {
            get
            {
                if (this.selectedTreeItem != null)
                {
                    if (this.selectedTreeItem.Item is QCPhase)
                    {
                        return this.selectedTreeItem.Item as QCPhase;
                    }

                    if (this.selectedTreeItem.Parent != null && this.selectedTreeItem.Parent.Item is QCPhase)
                    {
                        return this.selectedTreeItem.Parent.Item as QCPhase;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Loaded on demand with the current phase and trade from the tree selection. IsBusy is
        /// raised around the synchronous controller call.
        /// </summary>
        public ObservableCollection<QCList> Lists
        {
            get
            {
                if (this.lists == null)
                {
                    this.IsBusy = true;
                    this.lists = new ObservableCollection<QCList>(this.manager.GetQCLists(this.CurrentPhase, this.CurrentTrade));
                    this.IsBusy = false;
                }

                return this.lists;
            }
        }

        public QCList CurrentList
        {
            get
            {
                return this.currentList;
            }
            // A new list drops the item cache so Items reloads for it, then requests filtering.
            set
            {
                if (this.currentList != value)
                {
                    this.currentList = value;
                    this.OnPropertyChanged(() => this.CurrentList);

                    this.items = null;
                    this.OnPropertyChanged(() => this.Items);

                    this.RequestFilter();
                }
            }
        }

        /// <summary>
        /// Loads the current list's items, or the controller's parameterless item set when no list
        /// is chosen. Each new collection gets one grouping on its "Sort" property in the default
        /// view.
        /// </summary>
        public ObservableCollection<QCItem> Items
        {
            get
            {
                if (this.items == null)
                {
                    this.IsBusy = true;
                    this.items = this.CurrentList == null
                        ? new ObservableCollection<QCItem>(this.manager.GetQCItems())
                        : new ObservableCollection<QCItem>(this.manager.GetQCItems(this.CurrentList));

                    var view = this.items.GetView();
                    if (view != null)
                    {
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Sort"));
                    }

                    this.IsBusy = false;
                }

                return this.items;
            }
        }

        /// <summary>
        /// Created on first read and replaced with a new instance only by the refresh command,
        /// which nulls the field and announces the property.
        /// </summary>
        public ObservableCollection<QCItem> SelectedItems
        {
            get
            {
                if (this.selectedItems == null)
                {
                    this.selectedItems = new ObservableCollection<QCItem>();
                }

                return selectedItems;
            }
        }

        public QCItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    this.OnPropertyChanged(() => this.SelectedItem);
                }
            }
        }

        /// <summary>
        /// The three values a check status can take, including null; a new list is built on each
        /// read.
        /// </summary>
        public IEnumerable<bool?> QCStatuses => new List<bool?>
        {
            true, 
            false,
            null,
        };

        public override ModuleType Module => ModuleType.QC;

        public ICommand RefreshCommand { get; }
        /// <summary>
        /// Clears every filter first, then installs a new controller for the same project and user.
        /// It then drops all cached collections and selections by writing the fields directly, so
        /// the setters' filter requests do not run. The notifications make bindings reload from the
        /// new controller before the final DoFilter.
        /// </summary>
        private void RefreshCommandExecute()
        {
            this.RemoveFilters();

            this.SetManager(new QCController(this.CurrentProjectID, UserSession.Instance.UserName));
            this.lists = null;
            this.items = null;
            this.selectedItems = null;
            this.currentList = null;
            this.selectedItem = null;

            this.OnPropertyChanged(() => this.Lists);
            this.OnPropertyChanged(() => this.Items);
            this.OnPropertyChanged(() => this.CurrentList);
            this.OnPropertyChanged(() => this.SelectedItem);
            this.OnPropertyChanged(() => this.SelectedItems);

            this.DoFilter();
        }
        /// <summary>
        /// Refresh stays available without edit rights; it is blocked only while a load is running.
        /// </summary>
        private bool RefreshCommandCanExecute => !this.IsBusy;

        public ICommand AddEmptyListCommand { get; }
        /// <summary>
        /// Two modal steps: choose a phase and trade, then edit a new list for them. Only after
        /// both are confirmed is the list saved, fetched again by ID, added and selected.
        /// Cancelling the second dialog reverts the pending changes. The tree is refreshed in every
        /// case so a new phase/trade pair can appear.
        /// </summary>
        private void AddEmptyListCommandExecute()
        {
            var vm = new SelectPhaseAndTradeViewModel(this.manager);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                var qc = new QCListViewModel(vm.SelectedQCTrade.ID, vm.SelectedQCPhase.ID);
                if (ViewFactory.Instance.CreateView(qc, true).ShowDialog() == true)
                {
                    qc.SaveChanges();
                    // The list is read back through this screen's controller rather than taken
                    // from the dialog's model, so the added entity belongs to `manager`.
                    var list = this.manager.GetQCList(qc.CurrentList.ID);
                    this.Lists.Add(list);
                    this.CurrentList = list;
                    // SetFilters runs before the items reset; the Items notification then reloads
                    // the new list's items.
                    this.SetFilters();
                    this.items = null;
                    this.OnPropertyChanged(() => this.Items);
                }
                else
                {
                    this.RevertChanges();
                }
            }

            this.RefreshTree();
        }
        private bool AddEmptyListCommandCanExecute => !this.IsBusy && this.CanEdit;

        public ICommand AddMatrixTableCommand { get; }
        /// <summary>
        /// Like adding an empty list, but the second dialog edits a matrix list. The controller's
        /// pending changes are saved before that dialog opens. Both dialog models are disposed when
        /// the method leaves its using blocks.
        /// </summary>
        private void AddMatrixTableCommandExecute()
        {
            using (var vm = new SelectPhaseAndTradeViewModel(this.manager))
            {
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    this.manager.SaveChanges();
                    // The current list's name, or null when none is selected, is handed to the
                    // matrix dialog together with the chosen phase and trade IDs.
                    using (var qc = new QCMatrixViewModel(vm.SelectedQCPhase.ID, vm.SelectedQCTrade.ID, this.CurrentList?.Name))
                    {
                        if (ViewFactory.Instance.CreateView(qc, true).ShowDialog() == true)
                        {
                            qc.SaveChanges();
                            var list = this.manager.GetQCList(qc.CurrentList.ID);
                            this.Lists.Add(list);
                            this.CurrentList = list;
                            this.SetFilters();
                            this.items = null;
                            this.OnPropertyChanged(() => this.Items);
                        }
                        else
                        {
                            this.RevertChanges();
                        }
                    }
                }
            }

            this.RefreshTree();
        }
        private bool AddMatrixTableCommandCanExecute => !this.IsBusy && this.CanEdit;

        public ICommand AddListFromLibraryCommand { get; }
        /// <summary>
        /// The library dialog returns templates; the controller builds one list from all of them.
        /// The list is added to Lists before SaveChanges and is selected afterwards. Cancelling
        /// reverts whatever the dialog left pending on the controller.
        /// </summary>
        private void AddListFromLibraryCommandExecute()
        {
            var vm = new AddQCItemsFromLibraryViewModel(this.manager);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                var list = this.manager.AddQCList(vm.SelectedTemplates.ToArray());
                this.Lists.Add(list);
                this.SaveChanges();
                this.CurrentList = list;
                this.SetFilters();
                this.items = null;
                this.OnPropertyChanged(() => this.Items);
            }
            else
            {
                this.RevertChanges();
            }

            this.RefreshTree();
        }
        private bool AddListFromLibraryCommandCanExecute => !this.IsBusy && this.CanEdit;

        public ICommand AddListFromServerCommand { get; }
        /// <summary>
        /// Same flow as the library import, but a confirmed dialog with no selected items is
        /// handled like a cancel and reverts.
        /// </summary>
        private void AddItemsFromServerCommandExecute()
        {
            var vm = new AddQCItemsFromServerViewModel();
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true && vm.SelectedItems.Any())
            {
                var list = this.manager.AddQCList(vm.SelectedItems.ToArray());
                this.Lists.Add(list);
                this.SaveChanges();
                this.CurrentList = list;
                this.SetFilters();
                this.items = null;
                this.OnPropertyChanged(() => this.Items);
            }
            else
            {
                this.RevertChanges();
            }

            this.RefreshTree();
        }
        private bool AddItemsFromServerCommandCanExecute => !this.IsBusy && this.CanEdit;

        public ICommand DeleteListCommand { get; }
        /// <summary>
        /// Only runs after the user confirms the question. The deletion is saved before the list
        /// leaves Lists and the item cache is dropped. CurrentList is not reassigned here.
        /// </summary>
        private void DeleteListCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteQCListQuestion, MessageType.Question) == true)
            {
                this.manager.DeleteQCList(this.CurrentList);
                this.manager.SaveChanges();
                this.Lists.Remove(this.CurrentList);
                this.items = null;
                this.OnPropertyChanged(() => this.Items);
                this.RefreshTree();
            }
        }
        private bool DeleteListCommandCanExecute => !this.IsBusy && this.CanEdit && this.CurrentList != null;

        public ICommand EditListCommand { get; }
        /// <summary>
        /// Matrix lists and plain lists open different editors. Both are cast to the shared base
        /// type so the save call below is the same. After a save, the list is reloaded in this
        /// controller before items, filter options and the tree are refreshed.
        /// </summary>
        private void EditListCommandExecute()
        {
            var vm = this.CurrentList.IsMatrix
                ? (ProjectViewModelBase<QCController>)new QCMatrixViewModel(this.CurrentList.ID)
                : new QCListViewModel(this.CurrentList.ID);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                vm.SaveChanges();
                this.manager.RefreshQCList(this.CurrentList);
                this.items = null;
                this.OnPropertyChanged(() => this.Items);
                this.SetFilters();
                this.RefreshTree();
            }
            else
            {
                this.RevertChanges();
            }
        }
        private bool EditListCommandCanExecute => !this.IsBusy && this.CanEdit && this.CurrentList != null;

        public ICommand CopyListCommand { get; }
        /// <summary>
        /// Copies without a dialog, saves, and selects the copy. Setting CurrentList already drops
        /// the items and requests filtering; the explicit reset repeats that in case the copy
        /// compares equal to the current list.
        /// </summary>
        private void CopyListCommandExecute()
        {
            var newList = this.manager.CopyQCList(this.CurrentList);
            this.SaveChanges();
            this.Lists.Add(newList);
            this.CurrentList = newList;
            this.items = null;
            this.OnPropertyChanged(() => this.Items);
            this.SetFilters();
        }
        private bool CopyListCommandCanExecute => !this.IsBusy && this.CanEdit && this.CurrentList != null;

        public ICommand EditItemCommand { get; }
        /// <summary>
        /// Edits the selected item in a dialog that receives the IDs of the items in the view's
        /// current order, filtered and grouped. The list of IDs it works through is therefore what
        /// the grid shows.
        /// </summary>
        private void EditItemCommandExecute()
        {
            var view = this.Items.GetView();
            var items = view.Cast<QCItem>().ToList();

            using (var vm = new QCItemViewModel(this.SelectedItem.ID, items.ConvertAll(x => x.ID)))
            {
                // Each time the dialog saves an item, the matching entity in this screen's
                // collection is reloaded from the controller and its details loaded again. IDs not
                // present in Items are ignored.
                vm.ItemSaved += (sender, e) =>
                {
                    var item = this.Items.FirstOrDefault(x => x.ID == e.Item);
                    if (item != null)
                    {
                        this.manager.RefreshQCItem(item);
                        this.manager.LoadQCItemDetails(new List<QCItem> { item });
                    }
                };

                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    vm.SaveChanges();
                }
                else
                {
                    vm.RevertChanges();
                }
            }

            // Refreshing the view applies filter and grouping again to the reloaded entities.
            // SetFilters then adds any new locations, categories and other values to the option
            // lists.
            view.Refresh();

            this.SetFilters();
        }
        private bool EditItemCommandCanExecute => !this.IsBusy && this.CanEdit && this.SelectedItem != null;

        public string TextFilter
        {
            get
            {
                return this.textFilter;
            }
            // Text changes go through RequestFilter rather than DoFilter directly; ListFilter and
            // ItemFilter read the lowercased value.
            set
            {
                if (this.textFilter != value)
                {
                    this.textFilter = value;
                    this.OnPropertyChanged(() => this.TextFilter);
                    this.RequestFilter();
                }
            }
        }

        public ObservableCollection<WBSItem> FilterWBSItems { get; }
        public ObservableCollection<WBSItem> SelectedFilterWBSItems { get; }

        public ObservableCollection<string> FilterLocations { get; }
        public ObservableCollection<string> SelectedFilterLocations { get; }

        public ObservableCollection<string> FilterCategories { get; }
        public ObservableCollection<string> SelectedFilterCategories { get; }

        public ObservableCollection<string> FilterCheckedBy { get; }
        public ObservableCollection<string> SelectedFilterCheckedBy { get; }

        public ObservableCollection<bool?> FilterStatuses { get; }
        public ObservableCollection<bool?> SelectedFilterStatuses { get; }

        /// <summary>
        /// Shared by all five selected-value collections: any add, remove or clear runs the whole
        /// filter again.
        /// </summary>
        private void SelectedFilter_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.DoFilter();
        }

        /// <summary>
        /// With the flag set, the five Clear calls and the text reset do not each filter on their
        /// own. One DoFilter then runs with every constraint gone.
        /// </summary>
        public override void RemoveFilters()
        {
            this.suspendFilter = true;

            this.SelectedFilterWBSItems.Clear();
            this.SelectedFilterLocations.Clear();
            this.SelectedFilterCategories.Clear();
            this.SelectedFilterCheckedBy.Clear();
            this.SelectedFilterStatuses.Clear();

            this.TextFilter = null;

            this.suspendFilter = false;
            this.DoFilter();
        }

        /// <summary>
        /// Rebuilds the option list of each filter dimension that has no selected values.
        /// Dimensions with an active selection keep their current options, so picked values stay
        /// offered. Options come from every item of the lists the list view currently passes,
        /// whether or not the item filter would show that item.
        /// </summary>
        public override void SetFilters()
        {
            this.suspendFilter = true;

            if (this.SelectedFilterWBSItems.Count == 0)
            {
                this.FilterWBSItems.Clear();
            }

            if (this.SelectedFilterLocations.Count == 0)
            {
                this.FilterLocations.Clear();
            }

            if (this.SelectedFilterCategories.Count == 0)
            {
                this.FilterCategories.Clear();
            }

            if (this.SelectedFilterCheckedBy.Count == 0)
            {
                this.FilterCheckedBy.Clear();
            }

            if (this.SelectedFilterStatuses.Count == 0)
            {
                this.FilterStatuses.Clear();
            }

            // The view, not the raw collection, decides which lists count, so options follow the
            // list filter. An empty view adds nothing and leaves cleared option lists empty.
            var view = this.Lists.GetView();
            if (view != null)
            {
                if (view.Count > 0)
                {
                    foreach (var list in view.Cast<QCList>())
                    {
                        foreach (var item in list.QCItems)
                        {
                            if (this.SelectedFilterWBSItems.Count == 0 && item.WBSItem != null && !this.FilterWBSItems.Contains(item.WBSItem))
                            {
                                this.FilterWBSItems.Add(item.WBSItem);
                            }
                            if (this.SelectedFilterLocations.Count == 0 && !string.IsNullOrWhiteSpace(item.Location) && !this.FilterLocations.Contains(item.Location))
                            {
                                this.FilterLocations.Add(item.Location);
                            }
                            if (this.SelectedFilterCategories.Count == 0 && !string.IsNullOrWhiteSpace(item.Category) && !this.FilterCategories.Contains(item.Category))
                            {
                                this.FilterCategories.Add(item.Category);
                            }
                            // The checked-by value comes from the item's list, so all items of one
                            // list add the same name once.
                            if (this.SelectedFilterCheckedBy.Count == 0 && !string.IsNullOrWhiteSpace(item.QCList.CheckedBy) && !this.FilterCheckedBy.Contains(item.QCList.CheckedBy))
                            {
                                this.FilterCheckedBy.Add(item.QCList.CheckedBy);
                            }
                            // Statuses are added without a null check, so items with no status add
                            // null as an option and the list holds at most the three QCStatuses
                            // values.
                            if (this.SelectedFilterStatuses.Count == 0 && !this.FilterStatuses.Contains(item.CheckOK))
                            {
                                this.FilterStatuses.Add(item.CheckOK);
                            }
                        }
                    }
                }
            }

            this.suspendFilter = false;
        }

        /// <summary>
        /// The base call always runs; the guard then keeps the nested calls below, and any change
        /// reached through them, from filtering again. Predicates are put on both views and both
        /// properties are announced. Selection is cleared because earlier selected rows may be
        /// hidden now. SetFilters runs last to build option lists from the newly filtered lists.
        /// </summary>
        protected override void DoFilter()
        {
            base.DoFilter();

            if (this.suspendFilter)
            {
                return;
            }

            this.suspendFilter = true;

            var lview = this.Lists.GetView();
            if (lview != null)
            {
                // Setting Filter makes the view evaluate the lambda again for every list; the
                // lambda reads the current fields on each call.
                lview.Filter = o => this.ListFilter(o);
                this.OnPropertyChanged(() => this.Lists);
            }

            var view = this.Items.GetView();
            if (view != null)
            {
                view.Filter = o => this.ItemFilter(o);
                this.OnPropertyChanged(() => this.Items);
            }

            this.suspendFilter = false;
            this.SelectedItems.Clear();
            this.SelectedItem = null;
            this.SetFilters();
        }

        /// <summary>
        /// A list passes when the text filter is blank, or it matches the list name or any item's
        /// check text. A list that has items must also have at least one item that passes
        /// ItemFilter. An empty list passes with the text test alone.
        /// </summary>
        private bool ListFilter(object obj)
        {
            var list = obj as QCList;
            if (list == null)
            {
                return false;
            }

            var t = this.textFilter?.ToLower();
            if (!(string.IsNullOrWhiteSpace(t)
                || this.CompareText(list.Name, t)
                || list.QCItems.Any(x => this.CompareText(x.Check, t))))
            {
                return false;
            }

            // For example, with status "true" selected, a list whose items are all false or null
            // is hidden, while a list with no items stays.
            if (list.QCItems.Any() && list.QCItems.All(x => !this.ItemFilter(x)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An item passes only if it belongs to the tree's current phase and trade when those are
        /// set, matches the text on its check or its list's name, and lies in every non-empty
        /// selected-value set. Empty sets do not constrain.
        /// </summary>
        private bool ItemFilter(object obj)
        {
            var t = this.textFilter?.ToLower();
            if (obj is QCItem item)
            {
                if (this.CurrentPhase != null && item.QCList.QCPhase != this.CurrentPhase)
                {
                    return false;
                }

                if (this.CurrentTrade != null && item.QCList.QCTrade != this.CurrentTrade)
                {
                    return false;
                }

                // The filter text is lowercased before it reaches CompareText; the item fields are
                // passed as they are.
                if (!(string.IsNullOrWhiteSpace(t)
                    || this.CompareText(item.Check, t)
                    || this.CompareText(item.QCList.Name, t)))
                {
                    return false;
                }

                // The selected sets are matched with Contains. An item with no WBS item, location
                // or category passes only if that null or empty value is in the selected set, and
                // the option lists never add null or blank values for these fields.
                if (this.SelectedFilterWBSItems.Count > 0 && !this.SelectedFilterWBSItems.Contains(item.WBSItem))
                {
                    return false;
                }
                if (this.SelectedFilterLocations.Count > 0 && !this.SelectedFilterLocations.Contains(item.Location))
                {
                    return false;
                }
                if (this.SelectedFilterCategories.Count > 0 && !this.SelectedFilterCategories.Contains(item.Category))
                {
                    return false;
                }
                if (this.SelectedFilterCheckedBy.Count > 0 && !this.SelectedFilterCheckedBy.Contains(item.QCList.CheckedBy))
                {
                    return false;
                }
                if (this.SelectedFilterStatuses.Count > 0 && !this.SelectedFilterStatuses.Contains(item.CheckOK))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each supported column type to a text column bound to one property of QCItem. Status
        /// values go through a converter for display. Any other column type returns null.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn column = null;
            switch (columnType)
            {
                case ColumnType.ID:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("ID");
                    break;
                case ColumnType.QCItemCheck:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("Check");
                    break;
                case ColumnType.QCItemCategory:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("Category");
                    break;
                case ColumnType.QCItemSystem:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("WBSItem");
                    break;
                case ColumnType.QCItemLocation:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("Location");
                    break;
                case ColumnType.QCItemStatus:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("CheckOK") { Converter = new QCStatusNameConverter() };
                    break;
                case ColumnType.QCItemComments:
                    column = new DataGridTextColumnEx();
                    column.Binding = new Binding("Comments");
                    break;
            }

            return column;
        }

        public ICommand PrintCommand { get; }
        /// <summary>
        /// Prints the multi-selection when a current item exists and the selection is not empty.
        /// Otherwise it prints everything the filtered item view passes, in view order. If the view
        /// is null, a null item list goes to the report controller.
        /// </summary>
        private void PrintCommandExecute()
        {
            List<QCItem> items = null;
            if (this.SelectedItem != null && this.SelectedItems.Count > 0)
            {
                items = new List<QCItem>(this.SelectedItems);
            }
            else
            {
                var view = this.Items.GetView();
                if (view != null)
                {
                    items = view.Cast<QCItem>().ToList();
                }
            }

            // The report model's start, progress and end events are relayed to this screen's
            // progress reporting. The finally block disposes it even when opening the dialog
            // throws.
            var vm = new ReportsViewModel(this.Module, this.CurrentProjectID, new QCReportController(this.manager, this.CurrentList, items));
            try
            {
                vm.StartProgress += (sender, args) => this.OnProgressStart();

                vm.EndProgress += (sender, args) => this.OnProgressEnd();

                vm.Progress += (sender, args) => this.OnProgress(Convert.ToInt32(args.Progress));

                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            }
            finally
            {
                vm?.Dispose();
            }
        }
        /// <summary>
        /// Reading Items here loads the items on first query, so evaluating CanExecute can trigger
        /// a controller call.
        /// </summary>
        private bool PrintCommandCanExecute =>
            this.canPrint && this.Items != null && this.Items.Count > 0;

        /// <summary>
        /// Builds four ribbon groups in order: checklist actions, column and refresh tools,
        /// reports, and filter controls. The add actions share one drop-down.
        /// </summary>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            var groups = new List<GroupDefinition>();

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Checklists, "QC",
                new DropDownButtonDefinition(CMS.ResX.CMS.AddChecklist, "AddList", RibbonItemSize.Default,
                    new List<MenuItem>
                    {
                        new MenuItem(CMS.ResX.CMS.AddEmptyList, this.AddEmptyListCommand, "Add", CMS.ResX.CMS.AddEmptyListTooltip),
                        new MenuItem(CMS.ResX.CMS.AddMatrixTable, this.AddMatrixTableCommand, "Add", CMS.ResX.CMS.AddMatrixTableTooltip),
                        new MenuItem(CMS.ResX.CMS.AddFromLibrary, this.AddListFromLibraryCommand, "AddFromLibrary", CMS.ResX.CMS.AddListFromLibraryTooltip),
                        new MenuItem(CMS.ResX.CMS.AddFromServer, this.AddListFromServerCommand, "AddFromServer", CMS.ResX.CMS.AddListFromServerTooltip)
                    },
                    new TooltipDefinition(CMS.ResX.CMS.AddChecklist, CMS.ResX.CMS.AddChecklistTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, this.DeleteListCommand, "DeleteList", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.RemoveChecklistTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Edit, this.EditListCommand, "EditList", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.EditChecklistTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Copy, this.CopyListCommand, "CopyList", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.CopyChecklistTooltip))));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Data, "Database",
                new ButtonDefinition(CMS.ResX.CMS.EditVisibleColumns, this.EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.EditVisibleColumnsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.ResetColumnWidths, this.ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.ResetColumnWidthsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.Refresh, this.RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.RefreshTooltip)));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Print, "Printer",
                new ButtonDefinition(CMS.ResX.CMS.Reports, this.PrintCommand, "Printer", RibbonItemSize.Default, CMS.ResX.CMS.ReportsTooltip)));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Filters, "Filter",
                new ButtonDefinition(CMS.ResX.CMS.Edit, this.EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.EditFilters, CMS.ResX.CMS.EditFiltersTooltip)),
                new ToggleButtonDefinition(CMS.ResX.CMS.Options, null, x => this.ShowFilterOptions = x, this.ShowFilterOptions, "FilterOptions", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.FilterOptions, CMS.ResX.CMS.FilterOptionsTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, this.RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.RemoveFilters, CMS.ResX.CMS.RemoveFiltersTooltip))));

            return groups;
        }

        /// <summary>
        /// Queued on the UI dispatcher, so it runs after the current call returns. It keeps the
        /// selected node, clears the cache and raises TreeItems so the binding rebuilds it. The
        /// rebuild nulls the selection, and the saved node is then set again, which reloads Lists
        /// and requests filtering.
        /// </summary>
        private void RefreshTree()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var treeNodeItem = this.SelectedTreeItem;
                this.treeItems = null;

                this.OnPropertyChanged("TreeItems");

                this.SelectedTreeItem = treeNodeItem;
            }));
        }
    }
}

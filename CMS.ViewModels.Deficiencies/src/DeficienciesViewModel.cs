/*
 * Drives the deficiency list page of a project. It loads the project's deficiencies lazily through
 * a DeficienciesController, exposes them with their selection state to a data grid, and wires
 * ribbon commands that open modal dialogs for adding, editing, copying, attachments, occasions,
 * reports and serial letters. Filtering combines a free text with eight multi-select option
 * filters, and any change to a selected-filter collection re-runs DoFilter. DoFilter installs the
 * Filter predicate on the collection's view, clears the selection and calls SetFilters, which
 * rebuilds the option lists from the rows still visible. The suspendFilter flag is shared by
 * SetFilters, RemoveFilters and DoFilter, so collection events raised while lists are cleared or
 * rebuilt do not start nested filter passes.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.Views.Converters;
using CMS.Views.Reports;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Company = CMS.Model.Company;
using Deficiency = CMS.Model.Deficiency;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficienciesViewModel : ProjectViewModelBase<DeficienciesController>
    {
        /// <summary>
        /// Backing field for the lazily loaded list. Null means the list is loaded again on the
        /// next read of Deficiencies, which RefreshCommandExecute relies on.
        /// </summary>
        private ObservableCollection<Deficiency> deficiencies;
        private ObservableCollection<Deficiency> selectedDeficiencies;
        private Deficiency currentDeficiency;
        private bool showFilterOptions;
        /// <summary>
        /// Set while SetFilters, RemoveFilters or DoFilter is running. While it is true, DoFilter
        /// returns right after base.DoFilter, so events caused by their own collection changes do
        /// not trigger another pass.
        /// </summary>
        private bool suspendFilter;
        /// <summary>
        /// Holds the text as typed. Filter lowercases a copy of it on each call, so the stored
        /// value keeps the user's casing for the binding.
        /// </summary>
        private string textFilter;
        /// <summary>
        /// Print right, read once in the constructor. It gates both the report command and the
        /// serial letter command.
        /// </summary>
        private readonly bool canPrint;

        /// <summary>
        /// Builds the controller for the session's current project. Reading CurrentProjectID.Value
        /// throws InvalidOperationException when no project is set. CanEdit, canPrint and IsClient
        /// are read from that controller once and stay fixed for the lifetime of this view model.
        /// </summary>
        public DeficienciesViewModel()
            : base(new DeficienciesController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Initialize commands.
            this.RefreshCommand = new ActionCommand(x => this.RefreshCommandExecute(), x => this.RefreshCommandCanExecute);
            this.AddDeficiencyCommand = new ActionCommand(x => this.AddDeficiencyCommandExecute(), x => this.AddDeficiencyCommandCanExecute);
            this.DeleteDeficiencyCommand = new ActionCommand(x => this.DeleteDeficiencyCommandExecute(), x => this.DeleteDeficiencyCommandCanExecute);
            this.EditDeficiencyCommand = new ActionCommand(x => this.EditDeficiencyCommandExecute(), x => this.EditDeficiencyCommandCanExecute);
            this.CopyDeficiencyCommand = new ActionCommand(x => this.CopyDeficiencyCommandExecute(), x => this.CopyDeficiencyCommandCanExecute);
            this.EditOccasionsCommand = new ActionCommand(x => this.EditOccasionsCommandExecute(), x => this.EditOccasionsCommandCanExecute);
            this.OverviewCommand = new ActionCommand(x => this.OverviewCommandExecute(), x => this.OverviewCommandCanExecute);
            this.EditAttachmentsCommand = new ActionCommand(x => EditAttachmentsCommandExecute(), x => EditAttachmentsCommandCanExecute);
            this.StartSerialLetterWizardCommand = new ActionCommand(x => StartSerialLetterWizardCommandExecute(), x => StartSerialLetterWizardCommandCanExecute);
            this.PrintCommand = new ActionCommand(x => this.PrintCommandExecute(), x => this.PrintCommandCanExecute);

            this.CanEdit = this.manager.CanEdit();

            this.canPrint = this.manager.CanPrint();

            this.IsClient = this.manager.CanEditAsClient();
            // Each option filter is a pair. The Filter list holds the values offered to the user,
            // and the SelectedFilter list holds the user's choice. Only the selected lists are
            // observed, and all of them use the same handler.
            this.FilterOccasions = new ObservableCollection<DeficiencyOccasion>();
            this.FilterOccasions.AddSorting(new SortDescription());
            this.SelectedFilterOccasions = new ObservableCollection<DeficiencyOccasion>();
            this.SelectedFilterOccasions.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterWBSItems = new ObservableCollection<WBSItem>();
            this.FilterWBSItems.AddSorting(new SortDescription());
            this.SelectedFilterWBSItems = new ObservableCollection<WBSItem>();
            this.SelectedFilterWBSItems.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterLocations = new ObservableCollection<string>();
            this.FilterLocations.AddSorting(new SortDescription());
            this.SelectedFilterLocations = new ObservableCollection<string>();
            this.SelectedFilterLocations.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterCausers = new ObservableCollection<Company>();
            this.FilterCausers.AddSorting(new SortDescription());
            this.SelectedFilterCausers = new ObservableCollection<Company>();
            this.SelectedFilterCausers.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterDeficiencyTypes = new ObservableCollection<DeficiencyType>();
            // Types and statuses are ordered by their Order property. The other option lists get a
            // SortDescription with no property name.
            this.FilterDeficiencyTypes.AddSorting(new SortDescription("Order", System.ComponentModel.ListSortDirection.Ascending));
            this.SelectedFilterDeficiencyTypes = new ObservableCollection<DeficiencyType>();
            this.SelectedFilterDeficiencyTypes.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterStatuses = new ObservableCollection<DeficiencyStatus>();
            this.FilterStatuses.AddSorting(new SortDescription("Order", System.ComponentModel.ListSortDirection.Ascending));
            this.SelectedFilterStatuses = new ObservableCollection<DeficiencyStatus>();
            this.SelectedFilterStatuses.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterCauserStatuses = new ObservableCollection<DeficiencyStatus>();
            this.FilterCauserStatuses.AddSorting(new SortDescription("Order", System.ComponentModel.ListSortDirection.Ascending));
            this.SelectedFilterCauserStatuses = new ObservableCollection<DeficiencyStatus>();
            this.SelectedFilterCauserStatuses.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterCreatedBy = new ObservableCollection<string>();
            this.FilterCreatedBy.AddSorting(new SortDescription());
            this.SelectedFilterCreatedBy = new ObservableCollection<string>();
            this.SelectedFilterCreatedBy.CollectionChanged += this.SelectedFilter_CollectionChanged;
        }

        public bool CanEdit { get; }

        /// <summary>
        /// Raises PropertyChanged only on a real change. The filter options toggle in
        /// GetRibbonMainTabItems writes to this property.
        /// </summary>
        public bool ShowFilterOptions
        {
            get { return this.showFilterOptions; }
            set
            {
                if (this.showFilterOptions != value)
                {
                    this.showFilterOptions = value;
                    this.OnPropertyChanged("ShowFilterOptions");
                }
            }
        }

        /// <summary>
        /// Client-entered items are editable only with client rights, and all other items only with
        /// CanEdit. Example: EnteredByClient true, CanEdit true and IsClient false gives false. The
        /// result is also false when no item is current. The same rule is repeated in the delete
        /// loop and in the multi-edit selection.
        /// </summary>
        public bool CanEditItem => this.CurrentDeficiency != null && ((!this.CurrentDeficiency.EnteredByClient && this.CanEdit) || (this.CurrentDeficiency.EnteredByClient && this.IsClient));

        public bool IsClient { get; }

        /// <summary>
        /// The first read loads the list through the current manager, with IsBusy set around the
        /// call. Later reads return the same collection until RefreshCommandExecute clears the
        /// field, so any can-execute property that reads Count can trigger the load.
        /// </summary>
        public ObservableCollection<Deficiency> Deficiencies
        {
            get
            {
                if (this.deficiencies == null)
                {
                    this.IsBusy = true;
                    this.deficiencies = new ObservableCollection<Deficiency>(this.manager.GetDeficiencies());
                    this.IsBusy = false;
                }
                return this.deficiencies;
            }
        }

        /// <summary>
        /// Created on first read and never replaced, so bindings keep one instance. DoFilter clears
        /// it on every full filter pass.
        /// </summary>
        public ObservableCollection<Deficiency> SelectedDeficiencies
        {
            get
            {
                if (this.selectedDeficiencies == null)
                {
                    this.selectedDeficiencies = new ObservableCollection<Deficiency>();
                }
                return this.selectedDeficiencies;
            }
        }

        /// <summary>
        /// Notifies only when the reference changes. Assigning the same item again raises nothing.
        /// </summary>
        public Deficiency CurrentDeficiency
        {
            get
            {
                return this.currentDeficiency;
            }
            set
            {
                if (this.currentDeficiency != value)
                {
                    this.currentDeficiency = value;
                    this.OnPropertyChanged(() => this.CurrentDeficiency);
                }
            }
        }

        public override ModuleType Module
        {
            get { return ModuleType.Deficiencies; }
        }

        #region Refresh
        public ICommand RefreshCommand { get; }

        private void RefreshCommandExecute()
        {
            // Filters are removed first, while the old list and controller are still in place.
            this.RemoveFilters();

            // The new controller replaces the old one, so every later load, save and refresh goes
            // through it.
            base.SetManager(new DeficienciesController(this.CurrentProjectID, UserSession.Instance.UserName));

            // Clearing the field makes the PropertyChanged below send the binding back to the
            // getter, which reloads the list through the new controller.
            this.deficiencies = null;
            this.currentDeficiency = null;
            this.OnPropertyChanged(() => this.Deficiencies);

            // Installs the predicate on the new collection's view and rebuilds the option lists
            // from it.
            this.DoFilter();
        }

        private bool RefreshCommandCanExecute => true;
        #endregion

        #region Add
        public ICommand AddDeficiencyCommand { get; }

        private void AddDeficiencyCommandExecute()
        {
            using (DeficiencyViewModel viewmodel = new DeficiencyViewModel())
            {
                // ItemSaved is subscribed before the dialog opens, so a save is merged into the
                // list by UpdateSavedItem. A cancel reverts pending edits, and the using block
                // disposes the dialog's view model.
                viewmodel.ItemSaved += (sender, e) => this.UpdateSavedItem(e.Item);

                if (ViewFactory.Instance.CreateView(viewmodel, isModal: true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();
                }
                else
                {
                    viewmodel.RevertChanges();
                }
            }
        }

        /// <summary>
        /// Adding needs edit rights or client rights, and is blocked while the list is loading.
        /// </summary>
        private bool AddDeficiencyCommandCanExecute => (!this.IsBusy && (this.CanEdit || this.IsClient));
        #endregion

        #region Delete
        public ICommand DeleteDeficiencyCommand { get; }

        private void DeleteDeficiencyCommandExecute()
        {
            // Asks once for the whole selection, then handles the items one by one. Each permitted
            // item is deleted and saved on its own. Items the user has no right to delete are
            // skipped without notice.
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteDeficienciesQuestion, MessageType.QuestionYesNo) == true)
            {
                // Iterates over a snapshot, so changes to SelectedDeficiencies during the removals
                // cannot disturb the enumeration.
                foreach (Deficiency deficiency in this.SelectedDeficiencies.ToList())
                {
                    if ((!deficiency.EnteredByClient && this.CanEdit) || (deficiency.EnteredByClient && this.IsClient))
                    {
                        this.manager.DeleteDeficiency(deficiency);
                        this.manager.SaveChanges();
                        // The row leaves the loaded collection only after its deletion has been
                        // saved.
                        this.Deficiencies.Remove(deficiency);
                    }
                }

                // Re-set filters.
                this.SetFilters();
            }
        }

        /// <summary>
        /// Unlike adding and copying, deleting requires CanEdit. Client rights alone keep this
        /// command disabled.
        /// </summary>
        private bool DeleteDeficiencyCommandCanExecute => (!this.IsBusy && this.CanEdit && this.SelectedDeficiencies.Count > 0);
        #endregion

        #region Edit
        public ICommand EditDeficiencyCommand { get; }

        private void EditDeficiencyCommandExecute()
        {
            // With exactly one row selected, the single-item dialog opens on CurrentDeficiency.
            // With more rows, the multi-edit dialog handles the whole selection.
            if (this.SelectedDeficiencies.Count == 1)
            {
                // The IDs of the rows visible in the current filtered and sorted view are passed
                // in that order, together with the current ID.
                var view = this.Deficiencies.GetView();
                var list = view.Cast<Deficiency>().ToList();

                using (var viewmodel = new DeficiencyViewModel(this.CurrentDeficiency.ID, list.ConvertAll(x => x.ID)))
                {
                    viewmodel.ItemSaved += (sender, e) => this.UpdateSavedItem(e.Item);

                    if (ViewFactory.Instance.CreateView(viewmodel: viewmodel, isModal: true).ShowDialog() == true)
                    {
                        viewmodel.SaveChanges();
                    }
                    else
                    {
                        viewmodel.RevertChanges();
                    }
                }

                // Re-applies the view's filter and sort, so edits made in the dialog are reflected
                // in which rows show and in their order.
                view.Refresh();
            }
            else
            {
                // Determine rights.
                bool canEdit = this.manager.CanEdit();
                // Rights are read again from the manager here rather than taken from the cached
                // properties. The selection is reduced to the items those rights allow, so the
                // multi-edit dialog receives only those.
                bool isClient = this.manager.CanEditAsClient();
                List<Deficiency> selectedDeficiencies = new List<Deficiency>(this.SelectedDeficiencies.Where(x => (!x.EnteredByClient && canEdit) || (x.EnteredByClient && isClient)));
                MultiEditDeficienciesViewModel viewmodel = new MultiEditDeficienciesViewModel(this.manager, selectedDeficiencies);
                if (ViewFactory.Instance.CreateView(viewmodel: viewmodel, isModal: true).ShowDialog() == true)
                {
                    // The values are applied only on OK and saved through the base SaveChanges.
                    // Each edited entity is then refreshed through the manager.
                    viewmodel.ApplyMultiEditValues();
                    this.SaveChanges();
                    selectedDeficiencies.ForEach(x => this.manager.RefreshDeficiency(x));
                }
            }

            // Re-set filters.
            this.SetFilters();
        }

        private bool EditDeficiencyCommandCanExecute => (!this.IsBusy && this.SelectedDeficiencies.Count > 0);
        #endregion

        #region Copy
        public ICommand CopyDeficiencyCommand { get; }

        private void CopyDeficiencyCommandExecute()
        {
            // Loads, copies and saves through a separate controller, which is disposed when this
            // block ends.
            using (var manager = new DeficienciesController(this.CurrentProjectID, UserSession.Instance.UserName))
            {
                Deficiency deficiency = manager.GetDeficiency(this.CurrentDeficiency.ID);

                if (deficiency != null)
                {
                    // Details are loaded into the source entity before CopyDeficiency runs on it.
                    manager.LoadDeficiencyDetails(new List<Deficiency> { deficiency });

                    Deficiency copy = manager.CopyDeficiency(deficiency);
                    if (copy != null)
                    {
                        // A copy made with client rights is marked as entered by the client. That
                        // flag then decides who may edit or delete the copy, as in CanEditItem.
                        if (this.IsClient)
                        {
                            copy.EnteredByClient = true;
                        }

                        if (manager.SaveChanges())
                        {
                            // The saved copy is read again through this view model's own manager.
                            // The entity added to the list therefore does not come from the
                            // temporary controller, which is disposed at the end of the block.
                            Deficiency newDeficiency = this.manager.GetDeficiency(copy.ID);

                            if (newDeficiency != null)
                            {
                                this.Deficiencies.Add(newDeficiency);

                                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeficiencyCopiedInfo, MessageType.Info);

                                this.CurrentDeficiency = newDeficiency;
                                // Returning here skips the warning below. The warning shows when
                                // saving fails or the saved copy cannot be read back. No message
                                // appears when the source cannot be loaded or CopyDeficiency
                                // returns null.
                                return;
                            }
                        }

                        UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeficiencyNotCopiedInfo, MessageType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Needs a current item, plus edit rights or client rights.
        /// </summary>
        private bool CopyDeficiencyCommandCanExecute => (!this.IsBusy && (this.CanEdit || this.IsClient) && this.CurrentDeficiency != null);
        #endregion

        #region EditOccasions
        public ICommand EditOccasionsCommand { get; }

        private void EditOccasionsCommandExecute()
        {
            using (DeficiencyOccasionsViewModel viewmodel = new DeficiencyOccasionsViewModel())
            {
                // Occasions are saved only when the dialog closes with OK.
                if (ViewFactory.Instance.CreateView(viewmodel, isModal: true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Available whenever the list is not loading, independent of edit rights.
        /// </summary>
        private bool EditOccasionsCommandCanExecute => !this.IsBusy;
        #endregion

        #region ShowOverview
        public ICommand OverviewCommand { get; }

        private void OverviewCommandExecute()
        {
            var viewmodel = new DeficienciesOverviewViewModel();
            // The overview dialog's result is not used.
            ViewFactory.Instance.CreateView(viewmodel, isModal: true).ShowDialog();
        }

        /// <summary>
        /// Reading Count here loads the list if it has not been loaded yet.
        /// </summary>
        private bool OverviewCommandCanExecute => this.Deficiencies.Count > 0;
        #endregion

        #region EditAttachments
        public ICommand EditAttachmentsCommand { get; }

        private void EditAttachmentsCommandExecute()
        {
            // Attachments are edited on the current deficiency through this view model's own
            // controller. SaveChanges runs after the dialog closes, without checking the dialog
            // result.
            using (var viewmodel = new AttachmentsViewModel<Deficiency, DeficiencyAttachment>(this.CurrentDeficiency, this.manager))
            {
                ViewFactory.Instance.CreateView(viewmodel: viewmodel, isModal: true).ShowDialog();

                viewmodel.SaveChanges();
            }
        }

        private bool EditAttachmentsCommandCanExecute => (!this.IsBusy && this.CanEdit && this.CurrentDeficiency != null);
        #endregion

        // Filtering.
        #region Filter

        #region Text filter
        public string TextFilter
        {
            get { return this.textFilter; }
            // A change raises PropertyChanged and then calls RequestFilter rather than DoFilter
            // directly. Setting the same text does nothing.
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
        #endregion

        #region Option filters
        /// <summary>
        /// Occasions offered to the user. SetFilters refills this list from the visible rows only
        /// while no occasion is selected.
        /// </summary>
        public ObservableCollection<DeficiencyOccasion> FilterOccasions { get; }

        /// <summary>
        /// The user's chosen occasions. An empty list means this dimension does not filter, and the
        /// same holds for every other SelectedFilter list.
        /// </summary>
        public ObservableCollection<DeficiencyOccasion> SelectedFilterOccasions { get; }

        public ObservableCollection<WBSItem> FilterWBSItems { get; }

        public ObservableCollection<WBSItem> SelectedFilterWBSItems { get; }

        public ObservableCollection<string> FilterLocations { get; }

        public ObservableCollection<string> SelectedFilterLocations { get; }

        /// <summary>
        /// Causer options are the companies of the causers of the visible rows.
        /// </summary>
        public ObservableCollection<Company> FilterCausers { get; }

        public ObservableCollection<Company> SelectedFilterCausers { get; }

        public ObservableCollection<DeficiencyType> FilterDeficiencyTypes { get; }

        public ObservableCollection<DeficiencyType> SelectedFilterDeficiencyTypes { get; }

        public ObservableCollection<DeficiencyStatus> FilterStatuses { get; }

        public ObservableCollection<DeficiencyStatus> SelectedFilterStatuses { get; }

        /// <summary>
        /// Causer status options come from each causer's own Status, which is kept apart from the
        /// deficiency's Status.
        /// </summary>
        public ObservableCollection<DeficiencyStatus> FilterCauserStatuses { get; }

        public ObservableCollection<DeficiencyStatus> SelectedFilterCauserStatuses { get; }

        /// <summary>
        /// Filled from StatusEnteredBy of the visible rows, and Filter matches against that same
        /// property.
        /// </summary>
        public ObservableCollection<string> FilterCreatedBy { get; }

        public ObservableCollection<string> SelectedFilterCreatedBy { get; }
        #endregion

        #region Filters
        /// <summary>
        /// The first filter pass waits until the UI is initialized. Before that,
        /// SelectedFilter_CollectionChanged ignores selection changes.
        /// </summary>
        protected override void OnUIInitialized()
        {
            this.DoFilter();
        }

        /// <summary>
        /// Shared by all eight selected-filter collections. Any add, remove or clear re-runs the
        /// full DoFilter, which returns early while suspendFilter is set.
        /// </summary>
        private void SelectedFilter_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (base.IsUIInitialized == true)
            {
                this.DoFilter();
            }
        }

        /// <summary>
        /// Rebuilds the option lists from the rows that currently pass the view's filter. A
        /// dimension with a selection keeps its option list as it is, while a dimension without one
        /// is cleared and refilled with distinct non-empty values. Example: with status Open
        /// selected and no location selected, the location list shrinks to the locations of open
        /// rows, and the status list stays unchanged.
        /// </summary>
        public override void SetFilters()
        {
            //NOTE: Set SelectedFilter Suspend filter to true to avoid accreted changes to UI Collection which are not correct
            this.suspendFilter = true;
            if (this.SelectedFilterOccasions.Count == 0)
            {
                this.FilterOccasions.Clear();
            }

            if (this.SelectedFilterWBSItems.Count == 0)
            {
                this.FilterWBSItems.Clear();
            }

            if (this.SelectedFilterLocations.Count == 0)
            {
                this.FilterLocations.Clear();
            }

            if (this.SelectedFilterCausers.Count == 0)
            {
                this.FilterCausers.Clear();
            }

            if (this.SelectedFilterDeficiencyTypes.Count == 0)
            {
                this.FilterDeficiencyTypes.Clear();
            }

            if (this.SelectedFilterStatuses.Count == 0)
            {
                this.FilterStatuses.Clear();
            }

            if (this.SelectedFilterCreatedBy.Count == 0)
            {
                this.FilterCreatedBy.Clear();
            }

            if (this.SelectedFilterCauserStatuses.Count == 0)
            {
                this.FilterCauserStatuses.Clear();
            }

            // The view yields only the rows that pass the current filter, so the options follow
            // the filtered result. A missing or empty view leaves the cleared lists empty.
            var view = this.Deficiencies.GetView();
            if (view != null && view.Count > 0)
            {
                foreach (Deficiency deficiency in view.Cast<Deficiency>().ToList())
                {
                    if (this.SelectedFilterOccasions.Count == 0 && deficiency.Occasion != null && !this.FilterOccasions.Contains(deficiency.Occasion))
                    {
                        this.FilterOccasions.Add(deficiency.Occasion);
                    }

                    if (this.SelectedFilterWBSItems.Count == 0 && deficiency.WBSItem != null && !this.FilterWBSItems.Contains(deficiency.WBSItem))
                    {
                        this.FilterWBSItems.Add(deficiency.WBSItem);
                    }

                    // Blank and whitespace-only locations are not offered.
                    if (this.SelectedFilterLocations.Count == 0 && !string.IsNullOrWhiteSpace(deficiency.Location) && !this.FilterLocations.Contains(deficiency.Location))
                    {
                        this.FilterLocations.Add(deficiency.Location);
                    }

                    if (this.SelectedFilterCausers.Count == 0)
                    {
                        foreach (DeficiencyCauser causer in deficiency.Causers)
                        {
                            // Null causers and causers without a company are skipped. A company
                            // shared by several causers or rows is added only once.
                            if (causer != null && causer.Company != null && !this.FilterCausers.Contains(causer.Company))
                            {
                                this.FilterCausers.Add(causer.Company);
                            }
                        }
                    }

                    if (this.SelectedFilterDeficiencyTypes.Count == 0 && deficiency.DeficiencyType != null && !this.FilterDeficiencyTypes.Contains(deficiency.DeficiencyType))
                    {
                        this.FilterDeficiencyTypes.Add(deficiency.DeficiencyType);
                    }

                    if (this.SelectedFilterStatuses.Count == 0 && deficiency.Status != null && !this.FilterStatuses.Contains(deficiency.Status))
                    {
                        this.FilterStatuses.Add(deficiency.Status);
                    }

                    if (this.SelectedFilterCauserStatuses.Count == 0)
                    {
                        foreach (DeficiencyCauser causer in deficiency.Causers)
                        {
                            if (causer.Status != null && !this.FilterCauserStatuses.Contains(causer.Status))
                            {
                                this.FilterCauserStatuses.Add(causer.Status);
                            }
                        }
                    }

                    if (this.SelectedFilterCreatedBy.Count == 0 && !string.IsNullOrWhiteSpace(deficiency.StatusEnteredBy) && !this.FilterCreatedBy.Contains(deficiency.StatusEnteredBy))
                    {
                        this.FilterCreatedBy.Add(deficiency.StatusEnteredBy);
                    }
                }
            }
            // Reset here so that later selection changes filter again.
            this.suspendFilter = false;
        }

        /// <summary>
        /// Each Clear below raises CollectionChanged and reaches DoFilter, which returns early
        /// because of the flag. The DoFilter call at the end then makes one full pass with no
        /// selections and no text.
        /// </summary>
        public override void RemoveFilters()
        {
            //NOTE: Set SelectedFilter Suspend filter to true to avoid accreted changes to UI Collection which are not correct
            this.suspendFilter = true;
            this.SelectedFilterOccasions.Clear();
            this.SelectedFilterWBSItems.Clear();
            this.SelectedFilterLocations.Clear();
            this.SelectedFilterCausers.Clear();
            this.SelectedFilterDeficiencyTypes.Clear();
            this.SelectedFilterStatuses.Clear();
            this.SelectedFilterCauserStatuses.Clear();
            this.SelectedFilterCreatedBy.Clear();
            // Setting the text to null still calls RequestFilter when the previous text was not
            // null.
            this.TextFilter = null;
            this.suspendFilter = false;
            this.DoFilter();
        }

        /// <summary>
        /// base.DoFilter runs on every call, even while filtering is suspended. A full pass
        /// installs Filter on the view, notifies the grid, clears the selection and the current
        /// item, and calls SetFilters to rebuild the option lists from the new result.
        /// </summary>
        protected override void DoFilter()
        {
            base.DoFilter();

            if (this.suspendFilter)
            {
                return;
            }

            // The flag is held only while the predicate is assigned. It is released before
            // SetFilters, which sets it again itself.
            this.suspendFilter = true;
            var view = this.Deficiencies.GetView();
            if (view != null)
            {
                view.Filter = this.Filter;
                this.OnPropertyChanged(() => this.Deficiencies);
            }
            this.suspendFilter = false;

            this.SelectedDeficiencies.Clear();
            this.CurrentDeficiency = null;

            this.SetFilters();
        }

        /// <summary>
        /// Accepts a row only when it passes every active dimension. An empty selection accepts
        /// everything, and within a dimension one matching selected value is enough. Example: with
        /// statuses {Open, Closed} and causers {A} selected, a row with status Open and causers A
        /// and B passes. A row with status Open and only causer B fails.
        /// </summary>
        private bool Filter(object obj)
        {
            if (!(obj is Deficiency))
            {
                return false;
            }

            Deficiency deficiency = obj as Deficiency;

            // The filter text is lowercased for each row. Null, empty or whitespace-only text
            // turns the text check off. Otherwise, matching against Description is left to
            // base.CompareText.
            string text = null;
            if (this.textFilter != null)
            {
                text = this.textFilter.ToLower();
            }

            if (string.IsNullOrWhiteSpace(text) || base.CompareText(deficiency.Description, text))
            {
                if (this.SelectedFilterOccasions.Count <= 0 || this.SelectedFilterOccasions.Contains(deficiency.Occasion))
                {
                    if (this.SelectedFilterWBSItems.Count <= 0 || this.SelectedFilterWBSItems.Contains(deficiency.WBSItem))
                    {
                        if (this.SelectedFilterLocations.Count <= 0 || this.SelectedFilterLocations.Contains(deficiency.Location))
                        {
                            // For causers and causer statuses, a single matching causer of the row
                            // is enough.
                            if (this.SelectedFilterCausers.Count <= 0 || deficiency.Causers.Any(x => this.SelectedFilterCausers.Contains(x.Company)))
                            {
                                if (this.SelectedFilterStatuses.Count <= 0 || this.SelectedFilterStatuses.Contains(deficiency.Status))
                                {
                                    if (this.SelectedFilterDeficiencyTypes.Count <= 0 || this.SelectedFilterDeficiencyTypes.Contains(deficiency.DeficiencyType))
                                    {
                                        if (this.SelectedFilterCauserStatuses.Count <= 0 || deficiency.Causers.Any(x => this.SelectedFilterCauserStatuses.Contains(x.Status)))
                                        {
                                            if (this.SelectedFilterCreatedBy.Count <= 0 || this.SelectedFilterCreatedBy.Contains(deficiency.StatusEnteredBy))
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion
        #endregion

        /// <summary>
        /// Maps each supported ColumnType to a text column bound to a Deficiency property. Types
        /// not listed return null.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn column = null;

            switch (columnType)
            {
                case ColumnType.ID:
                    column = new DataGridTextColumnEx { Binding = new Binding("ID") };
                    break;
                case ColumnType.DeficiencyNumber:
                    column = new DataGridTextColumnEx { Binding = new Binding("Number") };
                    break;
                case ColumnType.DeficiencyDisipline:
                    column = new DataGridTextColumnEx { Binding = new Binding("DeficiencyType") { Converter = new OptionConverter() } };
                    break;
                case ColumnType.DeficiencyDescription:
                    // The description passes through TextTrimmingConverter with 150 as its
                    // parameter.
                    column = new DataGridTextColumnEx { Binding = new Binding("Description") { Converter = new TextTrimmingConverter(), ConverterParameter = 150 } };
                    break;
                case ColumnType.DeficiencyWork:
                    column = new DataGridTextColumnEx { Binding = new Binding("WBSItem") };
                    break;
                case ColumnType.DeficiencyLocation:
                    column = new DataGridTextColumnEx { Binding = new Binding("Location") };
                    break;
                case ColumnType.DeficiencyStatus:
                    column = new DataGridTextColumnEx { Binding = new Binding("Status") { Converter = new OptionConverter() } };
                    break;
                case ColumnType.DeficiencyDeadline:
                    // The deadline is formatted by DateConverter and centered by a new TextBlock
                    // style created for this column.
                    column = new DataGridTextColumnEx { Binding = new Binding("Deadline") { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
                    column.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center));
                    break;
                case ColumnType.DeficiencyMeeting:
                    column = new DataGridTextColumnEx { Binding = new Binding("Occasion") };
                    break;
                case ColumnType.DeficiencyCauser:
                    // The three causer columns bind to the whole Causers collection and leave the
                    // displayed text to a converter. Sorting is turned off for them.
                    column = new DataGridTextColumnEx { Binding = new Binding("Causers") { Converter = new DeficiencyCauserConverter() }, CanUserSort = false };
                    break;
                case ColumnType.DeficiencyCauserStatus:
                    column = new DataGridTextColumnEx { Binding = new Binding("Causers") { Converter = new DeficiencyCauserStatusConverter() }, CanUserSort = false };
                    break;
                case ColumnType.DeficiencyCauserDeadline:
                    column = new DataGridTextColumnEx { Binding = new Binding("Causers") { Converter = new DeficiencyCauserDeadlineConverter() }, CanUserSort = false };
                    break;
                case ColumnType.DeficiencyStatusEnteredBy:
                    column = new DataGridTextColumnEx { Binding = new Binding("StatusEnteredBy") };
                    break;

                default:
                    break;
            }

            return column;
        }

        #region Print
        public ICommand PrintCommand { get; }

        private void PrintCommandExecute()
        {
            List<ILetterFilterable> letters = new List<ILetterFilterable>();
            // Each letter from the manager is wrapped by DummyHelper.GetDummy into an
            // ILetterFilterable for the letter filter passed to the report controller.
            this.manager.GetLetters().ForEach(x => letters.Add(DummyHelper.GetDummy(x)));

            List<Deficiency> deficiencies = null;
            // Uses the selection when there is one, otherwise every row visible in the filtered
            // view. If the view is null, the list stays null.
            if (this.SelectedDeficiencies != null && this.SelectedDeficiencies.Count > 0)
            {
                deficiencies = new List<Deficiency>(this.SelectedDeficiencies);
            }
            else
            {
                var view = this.Deficiencies.GetView();
                if (view != null)
                {
                    deficiencies = view.Cast<Deficiency>().ToList();
                }
            }

            // A causer goes to the report only when exactly one causer filter is selected. With
            // none, or with two or more, it is null.
            Company causer = this.SelectedFilterCausers.Count == 1 ? this.SelectedFilterCausers[0] : null;

            // CurrentDeficiency is passed along with the row list. The report view model is
            // disposed when its dialog closes.
            using (ReportsViewModel viewmodel = new ReportsViewModel(this.Module, this.CurrentProjectID, new DeficienciesReportController(this.manager, this.CurrentDeficiency, causer, deficiencies, new UserControlLetterFilter(letters))))
            {
                viewmodel.StartProgress += (sender, args) => this.OnProgressStart();
                viewmodel.EndProgress += (sender, args) => this.OnProgressEnd();
                // Report progress events are forwarded to this view model's progress handlers,
                // with the value converted by Convert.ToInt32.
                viewmodel.Progress += (sender, args) => this.OnProgress(Convert.ToInt32(args.Progress));

                ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
            }
        }

        /// <summary>
        /// Requires the print right and at least one loaded row, counted on the whole collection
        /// rather than the filtered view.
        /// </summary>
        private bool PrintCommandCanExecute => (this.canPrint && this.Deficiencies.Count > 0);
        #endregion

        #region SerialLetterWizard
        public ICommand StartSerialLetterWizardCommand { get; }

        private void StartSerialLetterWizardCommandExecute()
        {
            List<Deficiency> deficiencies;
            // Chooses rows the same way as PrintCommandExecute: the selection if there is one,
            // else the visible rows of the view.
            if (this.SelectedDeficiencies.Count > 0)
            {
                deficiencies = this.SelectedDeficiencies.ToList();
            }
            else
            {
                var view = this.Deficiencies.GetView();

                deficiencies = view.Cast<Deficiency>().ToList();
            }
            SerialLetterWizardViewModel viewmodel = new SerialLetterWizardViewModel(this.manager, deficiencies);
            ViewFactory.Instance.CreateView(viewmodel, isModal: true).ShowDialog();
        }

        private bool StartSerialLetterWizardCommandCanExecute => (this.canPrint && this.Deficiencies.Count > 0);
        #endregion

        /// <summary>
        /// Called with the ID that a dialog reports through ItemSaved. A known item is refreshed in
        /// place and its details reloaded, so the grid keeps the same instance. An unknown ID is
        /// fetched and appended, the option lists are rebuilt, and the new row becomes current.
        /// </summary>
        private void UpdateSavedItem(int id)
        {
            Deficiency existingDeficiency = this.Deficiencies.FirstOrDefault(x => x.ID == id);
            if (existingDeficiency != null)
            {
                this.manager.RefreshDeficiency(existingDeficiency);
                this.manager.LoadDeficiencyDetails(new List<Deficiency> { existingDeficiency });
            }
            else
            {
                Deficiency newDeficiency = this.manager.GetDeficiency(id);
                this.Deficiencies.Add(newDeficiency);

                this.SetFilters();

                this.CurrentDeficiency = newDeficiency;
            }
        }

        /// <summary>
        /// Builds four groups: item commands, data commands, printing and filters. Each button is
        /// bound to a command of this view model, so its enabled state follows that command's
        /// can-execute property.
        /// </summary>
        public override IList<CMS.ViewModels.Ribbon.GroupDefinition> GetRibbonMainTabItems()
        {
            var mainTabItem = new List<CMS.ViewModels.Ribbon.GroupDefinition>();

            mainTabItem.Add(new ViewModels.Ribbon.GroupDefinition(CMS.ResX.CMS.Deficiencies, "Deficiencies", new ViewModels.Ribbon.RibbonItem[]
            {
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Add, this.AddDeficiencyCommand, "Add", ViewModels.Ribbon.RibbonItemSize.Default, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.AddDeficiency, CMS.ResX.CMS.AddDeficiencyTooltip)),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Remove, this.DeleteDeficiencyCommand, "Delete", ViewModels.Ribbon.RibbonItemSize.Default, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.RemoveDeficiency, CMS.ResX.CMS.RemoveDeficiencyTooltip)),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Edit, this.EditDeficiencyCommand, "Edit", ViewModels.Ribbon.RibbonItemSize.Default, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.EditDeficiency, CMS.ResX.CMS.EditDeficiencyTooltip)),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Copy, this.CopyDeficiencyCommand, "Copy", ViewModels.Ribbon.RibbonItemSize.Default, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.CopyDeficiency, CMS.ResX.CMS.CopyDeficiencyTooltip)),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.EditAttachments, this.EditAttachmentsCommand, "Attachments", ViewModels.Ribbon.RibbonItemSize.Default, CMS.ResX.CMS.EditAttachmentsTooltip)
            }));

            mainTabItem.Add(new CMS.ViewModels.Ribbon.GroupDefinition(CMS.ResX.CMS.Data, "Database", new ViewModels.Ribbon.RibbonItem[]
            {
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.EditOccasions, this.EditOccasionsCommand, "Meetings", ViewModels.Ribbon.RibbonItemSize.Default, CMS.ResX.CMS.EditOccasionsTooltip),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.ShowOverview, this.OverviewCommand, "Overview", ViewModels.Ribbon.RibbonItemSize.Default, CMS.ResX.CMS.ShowOverviewTooltip),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.EditVisibleColumns, this.EditColumnsCommand, "EditColumns", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.EditVisibleColumnsTooltip),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.ResetColumnWidths, this.ResetColumnWidthsCommand, "Reset", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.ResetColumnWidthsTooltip),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Refresh, this.RefreshCommand, "Refresh", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.RefreshTooltip)
            }));

            mainTabItem.Add(new ViewModels.Ribbon.GroupDefinition(CMS.ResX.CMS.Print, "Printer", new ViewModels.Ribbon.RibbonItem[]
            {
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Reports, this.PrintCommand, "Printer", ViewModels.Ribbon.RibbonItemSize.Default, CMS.ResX.CMS.ReportsTooltip),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.SerialLetterWizard, this.StartSerialLetterWizardCommand, "Wizard", ViewModels.Ribbon.RibbonItemSize.Default, CMS.ResX.CMS.SerialLetterWizardTooltip)
            }));

            // The filter options toggle takes its initial state from ShowFilterOptions as it is
            // when this method runs. It writes the toggled state back through that property's
            // setter.
            mainTabItem.Add(new ViewModels.Ribbon.GroupDefinition(CMS.ResX.CMS.Filters, "Filter", new ViewModels.Ribbon.RibbonItem[]
            {
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Edit, this.EditFiltersCommand, "EditFilter", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.EditFilters, CMS.ResX.CMS.EditFiltersTooltip)),
                new ViewModels.Ribbon.ToggleButtonDefinition(CMS.ResX.CMS.Options, null, x => this.ShowFilterOptions = x, this.ShowFilterOptions, "FilterOptions", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.FilterOptions, CMS.ResX.CMS.FilterOptionsTooltip)),
                new ViewModels.Ribbon.ButtonDefinition(CMS.ResX.CMS.Remove, this.RemoveFiltersCommand, "RemoveFilter", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new ViewModels.Ribbon.TooltipDefinition(CMS.ResX.CMS.RemoveFilters, CMS.ResX.CMS.RemoveFiltersTooltip)),
            }));

            return mainTabItem;
        }
    }
}

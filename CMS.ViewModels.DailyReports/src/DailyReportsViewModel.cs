/*
 * Backs a WPF list screen of daily reports for the current project. It loads the reports through a
 * DailyReportsController held in manager and shows them through a collection view that is sorted
 * and filtered. Ribbon commands add, delete, edit and print reports, edit attachments and
 * machines, and fill in missing weather values. Most commands open a modal dialog through
 * ViewFactory, then save through the dialog's view model or the controller and refresh the reports
 * affected. After the list changes, the commands call SetFilters to rebuild the offered filter
 * values from the visible reports, and the suspendFilter flag stops DoFilter and SetFilters from
 * starting each other again while collections are being rebuilt.
 */
using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ThirdParty.WeatherAPIs;
using CMS.ThirdParty.WeatherAPIs.APIXU;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.Views.Reports;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Edit and print rights are read once in the constructor and stay fixed for the view model's
    /// lifetime. EditMachinesCommandCanExecute doubles as the general edit flag: CanEdit returns
    /// it, and the add, delete, attachment and weather commands check it.
    /// </summary>
    public class DailyReportsViewModel : ProjectViewModelBase<DailyReportsController>
    {

        #region Fields

        /// <summary>
        /// Filled on the first read of DailyReports; Refresh sets it back to null so that the next
        /// read loads the list again from the new controller.
        /// </summary>
        private ObservableCollection<DailyReport> dailyReports;
        /// <summary>
        /// Created on first read and never replaced, so a control bound to it keeps the same
        /// instance. DoFilter clears it after every filter pass, and the delete, edit and print
        /// commands read from it.
        /// </summary>
        private ObservableCollection<DailyReport> selectedDailyReports;
        private DailyReport currentDailyReport;
        /// <summary>
        /// Cached for the current report only. Both caches are dropped when the current report
        /// changes or when a saved report is refreshed, and the getters then load them again from
        /// the controller.
        /// </summary>
        private ObservableCollection<WorkItem> workItems;
        private ObservableCollection<Worker> workers;

        /// <summary>
        /// Set while filter collections are being cleared or rebuilt. DoFilter returns early while
        /// it is set, so each intermediate change does not start a full filter pass.
        /// </summary>
        private bool suspendFilter;
        private bool showFilterOptions;
        /// <summary>
        /// Lower-cased and matched against work item descriptions in Filter. Null, empty or
        /// whitespace text turns the text check off.
        /// </summary>
        private string textFilter;

        /// <summary>
        /// Taken from the controller once; PrintCommand needs it together with a non-empty report
        /// list.
        /// </summary>
        private readonly bool canPrint;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The controller is bound to the session's current project and user. The permission flags
        /// below are taken from this first controller only, so a controller later created by
        /// Refresh does not change them.
        /// </summary>
        public DailyReportsViewModel() :
            base(new DailyReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            EditMachinesCommandCanExecute = manager.CanEdit();
            canPrint = manager.CanPrint();
            IsClient = manager.CanEditAsClient();

            #region Commands

            // Each command pairs an execute method with a private can-execute property. The
            // lambdas read the property each time they are queried, so the result follows the
            // current selection, the current report and the size of the list.
            RefreshCommand = new ActionCommand(param => this.RefreshCommandExecute(), param => this.RefreshCommandCanExecute);
            AddDailyReportCommand = new ActionCommand(param => this.AddDailyReportCommandExecute(), param => this.AddDailyReportCommandCanExecute);
            DeleteDailyReportCommand = new ActionCommand(param => this.DeleteDailyReportCommandExecute(), param => this.DeleteDailyReportCommandCanExecute);
            EditDailyReportCommand = new ActionCommand(param => this.EditDailyReportCommandExecute(), param => this.EditDailyReportCommandCanExecute);
            OverviewCommand = new ActionCommand(param => this.OverviewCommandExecute(), param => this.OverviewCommandCanExecute);
            EditAttachmentsCommand = new ActionCommand(param => this.EditAttachmentsCommandExecute(), param => this.EditAttachmentsCommandCanExecute);
            EditMachinesCommand = new ActionCommand(param => this.EditMachinesCommandExecute(), param => this.EditMachinesCommandCanExecute);
            LookupWeatherCommand = new ActionCommand(param => this.LookupWeatherCommandExecute(), param => this.LookupWeatherCommandCanExecute);
            PrintCommand = new ActionCommand(param => this.PrintCommandExecute(), param => this.PrintCommandCanExecute);

            #endregion Commands

            #region Filter

            // Each filter has a pool of offered values, rebuilt by SetFilters, and a selected
            // subset. A change in any selected subset starts DoFilter through
            // SelectedFilter_CollectionChanged, but only after the UI has been initialized.
            FilterWBSItems = new ObservableCollection<WBSItem>();
            FilterWBSItems.GetView().SortDescriptions.Add(new SortDescription());

            SelectedFilterWBSItems = new ObservableCollection<WBSItem>();
            SelectedFilterWBSItems.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterCompanies = new ObservableCollection<Company>();
            FilterCompanies.GetView().SortDescriptions.Add(new SortDescription());

            SelectedFilterCompanies = new ObservableCollection<Company>();
            SelectedFilterCompanies.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterMachines = new ObservableCollection<Machine>();
            FilterMachines.GetView().SortDescriptions.Add(new SortDescription());

            SelectedFilterMachines = new ObservableCollection<Machine>();
            SelectedFilterMachines.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterMaterials = new ObservableCollection<string>();
            FilterMaterials.GetView().SortDescriptions.Add(new SortDescription());

            SelectedFilterMaterials = new ObservableCollection<string>();
            SelectedFilterMaterials.CollectionChanged += SelectedFilter_CollectionChanged;

            #endregion Filter
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Mirrors the edit flag taken from the controller in the constructor.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return EditMachinesCommandCanExecute;
            }
        }

        /// <summary>
        /// When true, EditDailyReportCommand always opens the single-report editor on
        /// CurrentDailyReport, whatever the number of selected reports.
        /// </summary>
        public bool IsClient { get; }

        /// <summary>
        /// Gets or sets whether the filter options in the Ribbon are visible.
        /// </summary>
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

        /// <summary>
        /// On first read, loads every report the controller returns for a null predicate; the cast
        /// selects the overload that takes a Func. The view is sorted by Day, newest first, and
        /// moved to its first item, and IsBusy is raised while this happens. Later reads return the
        /// cached collection until Refresh clears the field.
        /// </summary>
        public ObservableCollection<DailyReport> DailyReports
        {
            get
            {
                if (dailyReports == null)
                {
                    IsBusy = true;
                    dailyReports = new ObservableCollection<DailyReport>(manager.GetDailyReports((Func<DailyReport, bool>)null));
                    var view = dailyReports.GetView();

                    if (view != null)
                    {
                        view.SortDescriptions.Add(new SortDescription("Day", ListSortDirection.Descending));
                        view.MoveCurrentToFirst();
                    }

                    IsBusy = false;
                }

                return dailyReports;
            }
        }

        public ObservableCollection<DailyReport> SelectedDailyReports
        {
            get
            {
                if (selectedDailyReports == null)
                {
                    selectedDailyReports = new ObservableCollection<DailyReport>();
                }

                return selectedDailyReports;
            }
        }

        /// <summary>
        /// A new value drops the cached work items and workers and raises notifications for all
        /// three properties. Bound controls then read WorkItems and Workers again, and those
        /// getters load the data for the new report. Setting the same report again does nothing.
        /// </summary>
        public DailyReport CurrentDailyReport
        {
            get
            {
                return currentDailyReport;
            }
            set
            {
                if (currentDailyReport != value)
                {
                    currentDailyReport = value;
                    workItems = null;
                    workers = null;
                    OnPropertyChanged(() => CurrentDailyReport);
                    OnPropertyChanged(() => WorkItems);
                    OnPropertyChanged(() => Workers);
                }
            }
        }

        /// <summary>
        /// With no current report this yields an empty collection, which stays cached until the
        /// current report changes.
        /// </summary>
        public ObservableCollection<WorkItem> WorkItems
        {
            get
            {
                if (workItems == null)
                {
                    workItems = CurrentDailyReport == null ?
                        new ObservableCollection<WorkItem>() :
                        new ObservableCollection<WorkItem>(manager.GetWorkItems(CurrentDailyReport));
                }

                return workItems;
            }
        }

        /// <summary>
        /// Loaded in the same way as WorkItems: it is empty without a current report, and it is
        /// otherwise fetched from the controller for that report and cached.
        /// </summary>
        public ObservableCollection<Worker> Workers
        {
            get
            {
                if (workers == null)
                {
                    workers = CurrentDailyReport == null ?
                        new ObservableCollection<Worker>() :
                        new ObservableCollection<Worker>(manager.GetWorkers(CurrentDailyReport));
                }

                return workers;
            }
        }

        public override ModuleType Module
        {
            get { return ModuleType.DailyReports; }
        }

        #endregion Properties

        #region Ribbon Commands

        #region Refresh Command

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Reloads everything from a new controller. Only the first sort of the old view is kept:
        /// it is saved, filters are removed, the controller is replaced, and the list and the
        /// current report are reset. The saved sort is then appended to the new view after the
        /// default Day sort. Example: if the user had sorted by Number, the reloaded view sorts by
        /// Day descending first and by Number second.
        /// </summary>
        private void RefreshCommandExecute()
        {
            var view = dailyReports.GetView();
            SortDescription? sort = null;

            if (view != null && view.SortDescriptions.Any())
            {
                sort = view.SortDescriptions.First();
            }

            // Runs against the old view before the reload, clearing every selection and the text
            // filter so that the reloaded list starts unfiltered.
            RemoveFilters();

            SetManager(new DailyReportsController(CurrentProjectID, UserSession.Instance.UserName));
            // With the field null, the next read of DailyReports loads from the new controller;
            // that read comes from a binding after the notification or from DoFilter.
            dailyReports = null;
            currentDailyReport = null;

            OnPropertyChanged(() => DailyReports);
            // Applies Filter to the new view, clears the selection and rebuilds the filter pools
            // from the reloaded reports.
            DoFilter();
            view = dailyReports.GetView();

            if (view != null && sort.HasValue)
            {
                view.SortDescriptions.Add(sort.Value);
            }
        }

        private bool RefreshCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        #endregion Refresh Command

        #region AddDailyReport Command

        public ICommand AddDailyReportCommand { get; }

        /// <summary>
        /// Proposes the working day after the latest report, or after today when the list is empty,
        /// skipping weekends. Example: if the latest report is on a Friday, the next day is
        /// Saturday, then Sunday, then Monday; if it is on a Saturday, the next day is Sunday, then
        /// Monday. The user can still pick any date in the dialog.
        /// </summary>
        private void AddDailyReportCommandExecute()
        {
            var day = DateTime.Today;

            // Uses the full collection rather than the filtered view, so reports hidden by a
            // filter still count when finding the latest day.
            if (DailyReports != null && DailyReports.Count > 0)
            {
                day = DailyReports.OrderBy(x => x.Day).Last().Day;
            }

            day = day.AddDays(1);

            if (day.DayOfWeek == DayOfWeek.Saturday)
            {
                day = day.AddDays(1);
            }

            if (day.DayOfWeek == DayOfWeek.Sunday)
            {
                day = day.AddDays(1);
            }

            var vm = new GetDateViewModel(ResX.CMS.SelectDate, day);

            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // If a report already exists for the chosen date, none is created. The existing
                // report becomes current and opens in the editor when a current report allows
                // editing.
                var existing = DailyReports.FirstOrDefault(x => x.Day == vm.Date);

                if (existing == null)
                {
                    // The report is created only when the editor dialog is confirmed. The dialog's
                    // view model saves it, and it is then read back from the controller by date,
                    // with its details loaded, before it is added to the list.
                    using (var view = new DailyReportViewModel(vm.Date))
                    {
                        if (ViewFactory.Instance.CreateView(view, true).ShowDialog() == true)
                        {
                            view.SaveChanges();
                            OnPropertyChanged(() => DailyReports);
                            var newReport = manager.GetDailyReport(vm.Date);
                            manager.LoadDailyReportDetails(new List<DailyReport>() { newReport });
                            DailyReports.Add(newReport);

                            // Reports numbered at or above the new report are refreshed from the
                            // controller, so their data matches what the store holds after the
                            // insert. A report without a number skips this step.
                            if (newReport.Number != null)
                            {
                                foreach (var report in DailyReports.Where(x => x.Number >= newReport.Number))
                                {
                                    manager.RefreshDailyReport(report);
                                }
                            }

                            CurrentDailyReport = newReport;
                            OnPropertyChanged(() => CurrentDailyReport);
                        }
                    }
                }
                else
                {
                    CurrentDailyReport = existing;

                    if (EditDailyReportCommandCanExecute)
                        EditDailyReportCommandExecute();
                }
            }

            // Runs even when a dialog is cancelled and rebuilds the offered filter values from the
            // visible reports.
            SetFilters();
        }

        private bool AddDailyReportCommandCanExecute
        {
            get
            {
                return EditMachinesCommandCanExecute;
            }
        }

        #endregion AddDailyReport Command

        #region DeleteDailyReport Command

        public ICommand DeleteDailyReportCommand { get; }

        /// <summary>
        /// Asks for confirmation once, then deletes and saves each selected report separately. A
        /// report leaves the list only when its own save succeeds. After each one, reports with a
        /// higher number are refreshed from the controller.
        /// </summary>
        private void DeleteDailyReportCommandExecute()
        {
            var answer = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDailyReportsQuestion, MessageType.OKCancel);

            if (answer == true)
            {
                // The selection is copied with ToList so that the loop does not enumerate a
                // collection that can change while reports are removed from the list.
                foreach (var item in SelectedDailyReports.ToList())
                {
                    manager.DeleteDailyReport(item);

                    if (manager.SaveChanges())
                    {
                        DailyReports.Remove(item);
                    }

                    foreach (var day in DailyReports.Where(x => x.Number > item.Number))
                    {
                        manager.RefreshDailyReport(day);
                    }
                }

                // Runs only after a confirmed delete, so the pools drop values that only the
                // deleted reports carried.
                SetFilters();
            }
        }

        private bool DeleteDailyReportCommandCanExecute
        {
            get
            {
                return EditMachinesCommandCanExecute && SelectedDailyReports.Count > 0;
            }
        }

        #endregion DeleteDailyReport Command

        #region EditDailyReport Command

        public ICommand EditDailyReportCommand { get; }

        /// <summary>
        /// With exactly one selected report, or for a client user, the single-report editor opens
        /// on CurrentDailyReport. Otherwise the multi-edit dialog receives a copy of the selection.
        /// SetFilters runs at the end in both cases.
        /// </summary>
        private void EditDailyReportCommandExecute()
        {
            if (SelectedDailyReports.Count == 1 || IsClient)
            {
                var view = DailyReports.GetView();
                // This local shadows the field. It lists the reports that pass the filter, in view
                // order, and their IDs go to the editor.
                var dailyReports = view.Cast<DailyReport>().ToList();

                using (var vm = new DailyReportViewModel(CurrentDailyReport.ID, dailyReports.ConvertAll(x => x.ID)))
                {
                    // Each save raised by the editor refreshes the matching report from the
                    // controller and drops the cached work items and workers so that they load
                    // again. A saved ID that is not in the list is ignored.
                    vm.ItemSaved += (object sender, ItemEventArgs<int> e) =>
                    {
                        // The refresh is queued on the UI thread, so the controller, the list and
                        // the PropertyChanged raise are used there.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var dr = DailyReports.FirstOrDefault(x => x.ID == e.Item);

                            if (dr != null)
                            {
                                manager.RefreshDailyReport(dr);
                                workItems = null;
                                workers = null;
                                OnPropertyChanged(() => WorkItems);
                                OnPropertyChanged(() => Workers);
                            }
                        }));
                    };

                    // Pending changes are saved only when the dialog is confirmed. The view is
                    // refreshed in either case, so edited values appear and the filter and sort
                    // are applied again.
                    if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                    {
                        vm.SaveChanges();
                    }

                    view.Refresh();
                }
            }
            else
            {
                var selectedDailyReports = new List<DailyReport>(SelectedDailyReports);
                var vm = new MultiEditDailyReportsViewModel(selectedDailyReports);

                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    // The multi-edit values are written into the reports, saved through this view
                    // model's SaveChanges, and then each edited report is refreshed from the
                    // controller.
                    vm.ApplyMultiEditValues();
                    SaveChanges();
                    selectedDailyReports.ForEach(x =>
                    {
                        manager.RefreshDailyReport(x);
                    });
                }
            }

            SetFilters();
        }

        private bool EditDailyReportCommandCanExecute
        {
            get
            {
                // Edit rights are not checked here; a current report is all the command needs.
                return CurrentDailyReport != null;
            }
        }

        #endregion EditDailyReport Command

        #region Overview Command

        public ICommand OverviewCommand { get; }

        /// <summary>
        /// Opens the overview dialog with its own view model; nothing from this list is passed to
        /// it.
        /// </summary>
        private void OverviewCommandExecute()
        {
            var view = new DailyReportsOverviewViewModel();
            ViewFactory.Instance.CreateView(view, true).ShowDialog();
        }

        private bool OverviewCommandCanExecute
        {
            get
            {
                // Counts the full collection, so reports hidden by a filter still enable the
                // command.
                return this.DailyReports.Count > 0;
            }
        }

        #endregion Overview Command

        #region EditFotos Command

        public ICommand EditAttachmentsCommand { get; }

        private void EditAttachmentsCommandExecute()
        {
            // The attachments view model shares this controller. Its changes are saved once the
            // dialog closes, whatever the dialog result.
            using (var vm = new AttachmentsViewModel<DailyReport, DailyReportAttachment>(CurrentDailyReport, manager))
            {
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
                vm.SaveChanges();
            }
        }

        private bool EditAttachmentsCommandCanExecute
        {
            get
            {
                return EditMachinesCommandCanExecute && CurrentDailyReport != null;
            }
        }

        #endregion EditFotos Command

        #region EditMachines Command

        public ICommand EditMachinesCommand { get; }

        private void EditMachinesCommandExecute()
        {
            // Changes are saved after the dialog closes, whatever the dialog result.
            var view = new MachinesViewModel();
            ViewFactory.Instance.CreateView(view, true).ShowDialog();
            view.SaveChanges();
        }

        /// <summary>
        /// Set once in the constructor from manager.CanEdit(). Besides gating this command, it
        /// gates add, delete, attachments and weather lookup, and it backs the public CanEdit.
        /// </summary>
        private bool EditMachinesCommandCanExecute { get; }

        #endregion EditMachines Command

        #region LookupWeather Command

        public ICommand LookupWeatherCommand { get; }

        /// <summary>
        /// Once a town is chosen, the list is reloaded and each past report missing any weather
        /// value is looked up for its day. Only the missing values are filled in, so values entered
        /// by hand are kept. A failed lookup is reported and the loop moves on, and all changes are
        /// saved together at the end.
        /// </summary>
        private void LookupWeatherCommandExecute()
        {
            var view = new MultiWeatherLookupViewModel(CurrentProject.Town);

            if (ViewFactory.Instance.CreateView(view, true).ShowDialog() == true)
            {
                // A confirmed dialog with no town selected shows an error and stops before any
                // reload or lookup.
                if (view.SelectedTown == null)
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageNoItemSelectedError, MessageType.Error);
                    return;
                }

                try
                {
                    // The refresh removes filters and reloads through a new controller, so the
                    // loop walks the complete, current list instead of a stale or filtered one.
                    if (RefreshCommandCanExecute)
                    {
                        RefreshCommandExecute();
                    }

                    OnProgressStart();
                    var api = new APIXUWeatherAPI();

                    for (int i = 0; i < DailyReports.Count; i++)
                    {
                        var day = DailyReports[i];

                        // Today and later days are skipped, and so are days whose five weather
                        // values are all present.
                        if (day.Day < DateTime.Today
                            && (day.Precipitation == null
                            || day.WindSpeed == null
                            || day.TemperatureMin == null
                            || day.TemperatureMax == null
                            || string.IsNullOrWhiteSpace(day.Weather)))
                        {
                            var result = api.GetWeatherData(view.SelectedTown.Location, day.Day);

                            if (result.Success)
                            {
                                if (result is WeatherDataResult weatherResult)
                                {
                                    if (day.Precipitation == null)
                                    {
                                        // Values are rounded to the nearest integer with
                                        // Math.Round's default rule, which rounds halves to even:
                                        // 2.5 mm becomes 2 and 3.5 mm becomes 4.
                                        day.Precipitation = Convert.ToInt32(Math.Round(weatherResult.Data.Precipitation));
                                    }

                                    if (day.TemperatureMin == null)
                                    {
                                        day.TemperatureMin = Convert.ToInt32(Math.Round(weatherResult.Data.MinTemp));
                                    }

                                    if (day.TemperatureMax == null)
                                    {
                                        day.TemperatureMax = Convert.ToInt32(Math.Round(weatherResult.Data.MaxTemp));
                                    }

                                    if (day.WindSpeed == null)
                                    {
                                        day.WindSpeed = Convert.ToInt32(Math.Round(weatherResult.Data.WindSpeed));
                                    }

                                    if (string.IsNullOrWhiteSpace(day.Weather))
                                    {
                                        day.Weather = weatherResult.Data.Conditions;
                                    }
                                }
                            }
                            else
                            {
                                UserNotificationService.Instance.Notify(result.Message, MessageType.Error);
                            }

                            // Progress is reported only for days that were looked up, as index
                            // over the full count. Example: at index 5 of 20 reports it reports 5
                            // × 100 / 20 = 25.
                            OnProgress((i * 100d) / DailyReports.Count);
                        }
                    }

                    // Any exception stops the loop, skips this save and is shown to the user; the
                    // finally block always ends the progress indicator.
                    SaveChanges();
                }
                catch (Exception ex)
                {
                    UserNotificationService.Instance.Notify(ex.Message, MessageType.Error);
                }
                finally
                {
                    OnProgressEnd();
                }
            }
        }

        private bool LookupWeatherCommandCanExecute
        {
            get
            {
                return EditMachinesCommandCanExecute && this.DailyReports.Count > 0;
            }
        }

        #endregion LookupWeather Command

        #endregion Ribbon Commands

        #region Filter

        /// <summary>
        /// A new value is stored, announced and followed by RequestFilter; setting the same text
        /// again does nothing.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return textFilter;
            }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// Each pool holds the values offered for choice, and the matching Selected collection
        /// holds what the user picked. Filter reads the selected collections, and SetFilters fills
        /// the pools.
        /// </summary>
        public ObservableCollection<WBSItem> FilterWBSItems { get; }
        public ObservableCollection<WBSItem> SelectedFilterWBSItems { get; }

        public ObservableCollection<Company> FilterCompanies { get; }
        public ObservableCollection<Company> SelectedFilterCompanies { get; }

        public ObservableCollection<Machine> FilterMachines { get; }
        public ObservableCollection<Machine> SelectedFilterMachines { get; }

        public ObservableCollection<string> FilterMaterials { get; }
        public ObservableCollection<string> SelectedFilterMaterials { get; }

        #endregion Filter

        #region Methods

        /// <summary>
        /// Filtering waits for the UI. Selection changes made earlier are ignored by the
        /// collection-changed handler, and this first pass applies them.
        /// </summary>
        protected override void OnUIInitialized()
        {
            DoFilter();
        }

        /// <summary>
        /// Any add, remove or clear in a selected filter collection starts a full DoFilter, which
        /// returns early while suspendFilter is set.
        /// </summary>
        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsUIInitialized)
            {
                DoFilter();
            }
        }

        /// <summary>
        /// Rebuilds the pool of each filter that has no selection, using the reports that currently
        /// pass the view filter. A filter with selected values keeps its pool, so its other choices
        /// stay available. Example: with a company selected, FilterCompanies is left as it is while
        /// the WBS, machine and material pools shrink to what the visible reports contain.
        /// suspendFilter is set for the duration, so a DoFilter started meanwhile returns early.
        /// </summary>
        public override void SetFilters()
        {
            suspendFilter = true;

            if (SelectedFilterWBSItems.Count == 0)
            {
                FilterWBSItems.Clear();
            }

            if (SelectedFilterCompanies.Count == 0)
            {
                FilterCompanies.Clear();
            }

            if (SelectedFilterMachines.Count == 0)
            {
                FilterMachines.Clear();
            }

            if (SelectedFilterMaterials.Count == 0)
            {
                FilterMaterials.Clear();
            }

            var view = DailyReports.GetView();

            // An empty or missing view leaves the cleared pools empty.
            if (view != null && view.Count > 0)
            {
                // ToList takes a snapshot of the visible reports before the pools are changed.
                foreach (var dailyReport in view.Cast<DailyReport>().ToList())
                {
                    if (SelectedFilterWBSItems.Count == 0)
                    {
                        foreach (var workItem in dailyReport.WorkItems)
                        {
                            // Null values are skipped. Contains relies on the item type's
                            // equality, so a value shared by several reports is offered only once.
                            if (workItem.WBSItem != null && !FilterWBSItems.Contains(workItem.WBSItem))
                            {
                                FilterWBSItems.Add(workItem.WBSItem);
                            }
                        }
                    }

                    if (SelectedFilterWBSItems.Count == 0)
                    {
                        foreach (var workItem in dailyReport.WorkItems)
                        {
                            if (workItem.WBSItem != null && !FilterWBSItems.Contains(workItem.WBSItem))
                            {
                                FilterWBSItems.Add(workItem.WBSItem);
                            }
                        }
                    }

                    if (SelectedFilterCompanies.Count == 0)
                    {
                        foreach (var worker in dailyReport.Workers)
                        {
                            if (worker.Company != null && !FilterCompanies.Contains(worker.Company))
                            {
                                FilterCompanies.Add(worker.Company);
                            }
                        }
                    }

                    if (SelectedFilterMachines.Count == 0)
                    {
                        foreach (var machine in dailyReport.MachineOperations)
                        {
                            if (machine.Machine != null && !FilterMachines.Contains(machine.Machine))
                            {
                                FilterMachines.Add(machine.Machine);
                            }
                        }
                    }

                    if (SelectedFilterMaterials.Count == 0)
                    {
                        foreach (var material in dailyReport.MaterialDeliveries)
                        {
                            if (material.Material != null && !FilterMaterials.Contains(material.Material))
                            {
                                FilterMaterials.Add(material.Material);
                            }
                        }
                    }
                }
            }

            suspendFilter = false;
        }

        /// <summary>
        /// Clears every selection and the text filter while suspendFilter is set, so the DoFilter
        /// calls from the collection-changed handlers return early. A single DoFilter then runs
        /// with everything cleared.
        /// </summary>
        public override void RemoveFilters()
        {
            suspendFilter = true;
            SelectedFilterWBSItems.Clear();
            SelectedFilterCompanies.Clear();
            SelectedFilterMachines.Clear();
            SelectedFilterMaterials.Clear();
            TextFilter = null;
            suspendFilter = false;
            DoFilter();
        }

        /// <summary>
        /// base.DoFilter runs even while suspended. Otherwise, assigning Filter makes the view
        /// evaluate every report again. The selection and the current report are then cleared so
        /// that no report hidden by the new filter stays selected or current, and the pools are
        /// rebuilt from the new visible set.
        /// </summary>
        protected override void DoFilter()
        {
            base.DoFilter();

            if (suspendFilter)
            {
                return;
            }

            suspendFilter = true;
            var view = DailyReports.GetView();

            if (view != null)
            {
                view.Filter = Filter;
                OnPropertyChanged(() => DailyReports);
            }

            suspendFilter = false;
            SelectedDailyReports.Clear();
            CurrentDailyReport = null;
            SetFilters();
        }

        /// <summary>
        /// A report passes only if it meets every active criterion: the text must match at least
        /// one work item description through CompareText, and each non-empty selection needs at
        /// least one matching work item WBS item, worker company, machine operation machine or
        /// material delivery material. Example: with company A selected and the text "Pour", a
        /// report needs a worker of A and a work item whose description matches "pour".
        /// </summary>
        private bool Filter(object obj)
        {
            if (!(obj is DailyReport))
            {
                return false;
            }

            var dailyReport = obj as DailyReport;
            string text = null;

            // The text is lower-cased once per report before CompareText; text that is only
            // whitespace counts as no text filter.
            if (textFilter != null)
            {
                text = textFilter.ToLower();
            }

            if (!string.IsNullOrWhiteSpace(text) && !dailyReport.WorkItems.Any(x => CompareText(x.Description, text)))
            {
                return false;
            }

            if (SelectedFilterWBSItems.Count > 0 && !dailyReport.WorkItems.Any(x => SelectedFilterWBSItems.Contains(x.WBSItem)))
            {
                return false;
            }

            // Companies are matched against workers, where the offered companies come from.
            if (SelectedFilterCompanies.Count > 0 && !dailyReport.Workers.Any(x => SelectedFilterCompanies.Contains(x.Company)))
            {
                return false;
            }

            if (SelectedFilterMachines.Count > 0 && !dailyReport.MachineOperations.Any(x => SelectedFilterMachines.Contains(x.Machine)))
            {
                return false;
            }

            if (SelectedFilterMaterials.Count > 0 && !dailyReport.MaterialDeliveries.Any(x => SelectedFilterMaterials.Contains(x.Material)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the grid column for one column type and returns null for any type not handled
        /// here. The weather columns format their value with a unit, right-align it and show an
        /// empty cell when the value is null, using TargetNullValue. Example: a TemperatureMin of
        /// 12 shows as "12.0 °C", with the decimal separator of the binding culture.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn column = null;

            switch (columnType)
            {
                case ColumnType.ID:
                    column = new DataGridTextColumnEx() { Binding = new Binding("ID") };
                    break;
                case ColumnType.Number:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Number") };
                    break;
                case ColumnType.Day:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("Day")
                        {
                            Converter = new DateConverter(),
                            ConverterParameter = "dddd, d. MMMM yyyy"
                        },
                    };
                    break;
                case ColumnType.Weather:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(DailyReport.Weather)) };
                    break;
                case ColumnType.TemperatureMin:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(DailyReport.TemperatureMin))
                        {
                            StringFormat = "{0:f1} °C",
                            TargetNullValue = ""
                        },
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    break;
                case ColumnType.TemperatureMax:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(DailyReport.TemperatureMax))
                        {
                            StringFormat = "{0:f1} °C",
                            TargetNullValue = ""
                        },
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    break;
                case ColumnType.Precipitation:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(DailyReport.Precipitation))
                        {
                            StringFormat = "{0} mm",
                            TargetNullValue = ""
                        },
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    break;
                case ColumnType.WindSpeed:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(DailyReport.WindSpeed))
                        {
                            StringFormat = "{0} km/h",
                            TargetNullValue = ""
                        },
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    break;
                case ColumnType.TotalWorkers:
                    // TotalWorkers has no null text or unit, only right alignment.
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(DailyReport.TotalWorkers)),
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                    break;
                case ColumnType.Comments:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(DailyReport.Comments)) };
                    break;
            }

            return column;
        }

        #region Print Command

        public ICommand PrintCommand { get; }

        /// <summary>
        /// Prints the selected reports when there are any. Otherwise it prints every report the
        /// filtered view shows, in view order. The report controller receives this controller, the
        /// current report and that list, plus a company filter built from the project's companies.
        /// </summary>
        private void PrintCommandExecute()
        {
            List<DailyReport> selectedDailyReports = null;

            if (SelectedDailyReports != null && SelectedDailyReports.Count > 0)
            {
                selectedDailyReports = new List<DailyReport>(SelectedDailyReports);
            }
            else
            {
                var view = DailyReports.GetView();

                if (view != null)
                {
                    selectedDailyReports = view.Cast<DailyReport>().ToList();
                }
            }

            var vm = new ReportsViewModel(Module, CurrentProjectID,
                new DailyReportsReportController(manager, CurrentDailyReport, selectedDailyReports,
                new IUserControlFilter[] { new UserControlCompaniesFilter(manager.GetCompanies(CurrentProjectID)) }));

            // Progress events from the reports dialog are passed on to this view model's progress
            // indicator. The dialog view model is disposed in finally, even if showing the dialog
            // throws.
            try
            {
                vm.StartProgress += (sender, args) => OnProgressStart();
                vm.EndProgress += (sender, args) => OnProgressEnd();
                vm.Progress += (sender, args) => OnProgress(args.Progress);
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            }
            finally
            {
                if (vm != null)
                {
                    vm.Dispose();
                }
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Requires print rights and at least one report in the full collection; a filter
                // that hides every report does not disable the command.
                return canPrint && DailyReports.Count > 0;
            }
        }

        #endregion Print Command

        /// <summary>
        /// Builds four ribbon groups: report actions, data, print and filters. EditColumnsCommand,
        /// ResetColumnWidthsCommand, EditFiltersCommand and RemoveFiltersCommand are inherited and
        /// are bound here next to this class's own commands.
        /// </summary>
        public override IList<Ribbon.GroupDefinition> GetRibbonMainTabItems()
        {
            var result = new List<Ribbon.GroupDefinition>();

            result.Add(new Ribbon.GroupDefinition(ResX.CMS.DailyReports, "DailyReports",
                new Ribbon.ButtonDefinition(ResX.CMS.Add, AddDailyReportCommand, "Add", Ribbon.RibbonItemSize.Default,
                new Ribbon.TooltipDefinition(ResX.CMS.AddDailyReport, ResX.CMS.AddDailyReportTooltip)),
                new Ribbon.ButtonDefinition(ResX.CMS.Remove, DeleteDailyReportCommand, "Delete", Ribbon.RibbonItemSize.Default,
                new Ribbon.TooltipDefinition(ResX.CMS.RemoveDailyReport, ResX.CMS.RemoveDailyReportTooltip)),
                new Ribbon.ButtonDefinition(ResX.CMS.Edit, EditDailyReportCommand, "Edit", Ribbon.RibbonItemSize.Default,
                new Ribbon.TooltipDefinition(ResX.CMS.EditDailyReport, ResX.CMS.EditDailyReportTooltip)),
                new Ribbon.ButtonDefinition(ResX.CMS.LookupWeather, LookupWeatherCommand, "Weather", Ribbon.RibbonItemSize.Default,
                ResX.CMS.LookupWeatherTooltip),
                new Ribbon.ButtonDefinition(ResX.CMS.EditAttachments, EditAttachmentsCommand, "Attachments", Ribbon.RibbonItemSize.Default,
                ResX.CMS.EditAttachmentsTooltip)
                ));

            result.Add(new Ribbon.GroupDefinition(ResX.CMS.Data, "Database",
                new Ribbon.ButtonDefinition(ResX.CMS.EditMachines, EditMachinesCommand, "Machine", Ribbon.RibbonItemSize.Default,
                ResX.CMS.EditMachinesTooltip),
                new Ribbon.ButtonDefinition(ResX.CMS.ShowOverview, OverviewCommand, "Overview", Ribbon.RibbonItemSize.Default,
                ResX.CMS.ShowOverviewTooltip),
                new Ribbon.ButtonDefinition(ResX.CMS.EditVisibleColumns, EditColumnsCommand, "EditColumns", Ribbon.RibbonItemSize.MiddleOrSmaller,
                ResX.CMS.EditVisibleColumnsTooltip),
                new Ribbon.ButtonDefinition(ResX.CMS.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", Ribbon.RibbonItemSize.MiddleOrSmaller,
                ResX.CMS.ResetColumnWidthsTooltip),
                new Ribbon.ButtonDefinition(ResX.CMS.Refresh, RefreshCommand, "Refresh", Ribbon.RibbonItemSize.MiddleOrSmaller,
                ResX.CMS.RefreshTooltip)
                ));

            result.Add(new Ribbon.GroupDefinition(ResX.CMS.Print, "Printer",
                new Ribbon.ButtonDefinition(ResX.CMS.Reports, PrintCommand, "Printer", Ribbon.RibbonItemSize.Default,
                ResX.CMS.ReportsTooltip)));

            result.Add(new Ribbon.GroupDefinition(ResX.CMS.Filters, "Filter",
                new Ribbon.ButtonDefinition(ResX.CMS.Edit, EditFiltersCommand, "EditFilter", Ribbon.RibbonItemSize.MiddleOrSmaller,
                new Ribbon.TooltipDefinition(ResX.CMS.EditFilters, ResX.CMS.EditFiltersTooltip)),
                new Ribbon.ToggleButtonDefinition(ResX.CMS.Options, null, x => ShowFilterOptions = x, ShowFilterOptions,"FilterOptions", Ribbon.RibbonItemSize.MiddleOrSmaller,
                    new Ribbon.TooltipDefinition(ResX.CMS.FilterOptions, ResX.CMS.FilterOptionsTooltip)),
                new Ribbon.ButtonDefinition(ResX.CMS.Remove, RemoveFiltersCommand, "RemoveFilter", Ribbon.RibbonItemSize.MiddleOrSmaller,
                    new Ribbon.TooltipDefinition(ResX.CMS.RemoveFilters, ResX.CMS.RemoveFiltersTooltip))));

            return result;
        }

        #endregion Methods
    }
}

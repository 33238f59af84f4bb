/*
 * Drives the project performance screen: a list of performance months, the performance rows for
 * the selected month, and the commands that add, delete, update and report on them through the
 * ProjectsController held in manager. Months and rows load lazily and are cached in fields;
 * choosing a month clears the row cache, so the next read of Performances reloads it. Each change
 * to the rows, the text filter or a filter selection goes through doFilter. doFilter applies the
 * filter to the rows' collection view, clears the selected row, rebuilds the filter option lists
 * from the visible rows and recomputes the totals. The suspendFilter flag stops this chain from
 * running again while it is in progress or while many filters are cleared at once.
 */
using CMS.Controllers.Projects;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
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
using CMS.ViewModels.Ribbon;
using Resource = CMS.ResX.CMS;

namespace CMS.ViewModels.Projects
{
	/// <summary>
	/// The user can pick one performance month, work on its rows and narrow the grid with a text
	/// filter and four multi-select lists: region, contract, status and project manager.
	/// </summary>
	public class PerformanceViewModel: ModuleViewModelBase<ProjectsController>
	{
		#region Variables

		/// <summary>
		/// Null until PerformanceMonths is first read; reading it then loads the months and selects
		/// the last one.
		/// </summary>
		private ObservableCollection<PerformanceMonth> months;
		private PerformanceMonth currentMonth;
		/// <summary>
		/// Cache of the rows for currentMonth. Setting it to null makes the next read of
		/// Performances load the rows again from manager.
		/// </summary>
		private ObservableCollection<Performance> performances;
		private Performance currentPerformance;

		private ICommand addPerformanceMonthCommand;
		private ICommand deletePerformanceMonthCommand;
		private ICommand addPerformanceCommand;
		private ICommand deletePerformanceCommand;
		private ICommand updatePerformanceCommand;
		private ICommand requestAcknowledgmentCommand;
		private ICommand editProjectCommand;
		private ICommand showTrendAnalysisCommand;

		private ICommand printCommand;
		/// <summary>
		/// Read once in the constructor, so a change in rights takes effect only in a new instance.
		/// </summary>
		private readonly bool canPrint;

		/// <summary>
		/// While true, doFilter returns at once. This stops nested or repeated refilters during
		/// doFilter, SetFilters and RemoveFilters.
		/// </summary>
		private bool suspendFilter;
		private string textFilter;

		/// <summary>
		/// Each Filter* list holds the values offered for a category. The matching SelectedFilter*
		/// list holds the values the user picked, and only changes to the SelectedFilter* lists
		/// trigger a refilter.
		/// </summary>
		private ObservableCollection<string> filterRegions;
		private ObservableCollection<string> selectedFilterRegions;

		private ObservableCollection<string> filterContracts;
		private ObservableCollection<string> selectedFilterContracts;

		private ObservableCollection<string> filterStatuses;
		private ObservableCollection<string> selectedFilterStatuses;

		private ObservableCollection<string> filterProjectManagers;
		private ObservableCollection<string> selectedFilterProjectManagers;

		#endregion

		#region Constructor

		public PerformanceViewModel()
			: base(new ProjectsController(CMS.Controllers.UserSession.Instance.UserName))
		{
			CanEdit = manager.CanEditPerformance(null);
			canPrint = manager.CanPrint(null);
			AddPerformanceMonthCommandCanExecute = manager.CanEditPerformanceMonth(null);
		}

		#endregion

		#region Public properties

		public bool CanEdit { get; }

		/// <summary>
		/// Most editing commands use this as their CanExecute base, so locking the current month
		/// disables all of them. currentMonth_PropertyChanged raises a change for it when Locked
		/// changes.
		/// </summary>
		public bool CanEditMonth => CanEdit && CurrentPerformanceMonth != null && !CurrentPerformanceMonth.Locked;

	    public ObservableCollection<PerformanceMonth> PerformanceMonths
		{
			get
			{
				// The cache is empty only on first access. The month list is loaded once per
				// instance, and later adds and deletes change this collection in place.
				if (months == null)
				{
					months = new ObservableCollection<PerformanceMonth>(manager.GetPerformanceMonths());
				    if (months != null && months.Count > 0)
				    {
				        // Selecting the last month goes through the setter, so the first read of
				        // PerformanceMonths also saves, loads the rows for that month and runs the
				        // filter.
				        CurrentPerformanceMonth = months.Last();
				    }
				}

			    return months;
			}
		}

		public PerformanceMonth CurrentPerformanceMonth
		{
			get
			{
				// Removing the handler before adding it again keeps exactly one subscription,
				// however often the getter runs.
				if (currentMonth != null && PerformanceMonths.Count > 0)
				{
					currentMonth.PropertyChanged -= currentMonth_PropertyChanged;
					currentMonth.PropertyChanged += currentMonth_PropertyChanged;
				}

				return currentMonth;
			}
			set
			{
				if (currentMonth != value)
				{
					// Saves before switching, so the PercentComplete copy in SaveChanges and the
					// base save run before the rows are dropped.
					SaveChanges();

					// remove event listener from current performance month
					if (currentMonth != null)
					{
						// Unhooks the old month so a later Locked change on it no longer changes
						// CanEditMonth.
						currentMonth.PropertyChanged -= currentMonth_PropertyChanged;
					}

					currentMonth = value;

					// add event listener for checking the performance month if it is locked or not
					if (currentMonth != null)
					{
						currentMonth.PropertyChanged += currentMonth_PropertyChanged;
					}

					// reset performances in order to get new ones
					performances = null;

					// performances was cleared above, so the Performances notification makes bound
					// views read the getter, which loads the rows for the new month.
					OnPropertyChanged(() => CurrentPerformanceMonth);
					OnPropertyChanged(() => Performances);
					OnPropertyChanged(() => CanEditMonth);

					// perform filtering
					doFilter();
				}
			}
		}

        /// <summary>
        /// Checks the lock status of given performance month.
        /// To check this for later changes an event listener is added.
        /// 
        /// Tracks changes being made and triggers the lock status during the process.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The tracked event</param>
        private void currentMonth_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to Locked matters, because that is the one month property CanEditMonth
            // reads apart from the month itself.
            if(e.PropertyName == nameof(PerformanceMonth.Locked))
                OnPropertyChanged(() => CanEditMonth);
        }

		public ObservableCollection<Performance> Performances
		{
			get
			{
				if (performances == null)
				{
					// With no month selected the cache stays null and the getter returns null.
					// updateTotals then sets all totals to zero, because it skips the rows when no
					// month is selected.
					if (CurrentPerformanceMonth != null)
					{
						performances = new ObservableCollection<Performance>(manager.GetPerformances(CurrentPerformanceMonth));
					}

					// Runs after the assignment above, so when updateTotals reads Performances the
					// cache is already set and the getter does not load it again.
					updateTotals();
				}

				return performances;
			}
		}

		public Performance CurrentPerformance
		{
			get { return currentPerformance; }
			set
			{
				// Selecting the same row again does nothing. Any real change saves first and then
				// recomputes the totals.
				if (currentPerformance != value)
				{
					SaveChanges();
					currentPerformance = value;

					OnPropertyChanged(() => CurrentPerformance);

					updateTotals();
				}
			}
		}

		#endregion

		#region Implemented abstract members of ViewModelBase

		public override ModuleType Module => ModuleType.Performance;

		/// <summary>
		/// Runs whenever the selected month or row changes and after each successful dialog flow.
		/// It works on the month returned by GetLastPerformanceMonth, not on the selected month.
		/// </summary>
		public override void SaveChanges()
		{
			// get all projects
			var projects = manager.GetProjects();
			if (projects != null)
			{
				// get last performance month
				var performanceMonth = manager.GetLastPerformanceMonth();
				if (performanceMonth != null)
				{
					// get performance for given month
					var performances = manager.GetPerformances(performanceMonth);
					if (performances != null)
					{
						foreach (var project in projects)
						{
							// find performance for current project
							var performance = performances.FirstOrDefault(x => x.ProjectID == project.ID);

                            // update last percent complete
                            if(performance != null)
                            {
                                // Projects with no row in the last month keep their current
                                // PercentComplete.
                                project.PercentComplete = performance.PercentComplete;                                
                            }
						}
					}
				}
			}

			// save changes in base class
			base.SaveChanges();
		}

		#endregion

		#region Add/remove performance month

		public ICommand AddPerformanceMonthCommand
		{
			get
			{
				if (addPerformanceMonthCommand == null)
				{
					// The CanExecute lambda reads a value fixed in the constructor, so this
					// command's availability never changes during the life of the view model.
					addPerformanceMonthCommand = new ActionCommand((param) => AddPerformanceMonthCommandExecute(), (param) => AddPerformanceMonthCommandCanExecute);
				}

				return addPerformanceMonthCommand;
			}
		}

		private void AddPerformanceMonthCommandExecute()
		{ 
            var viewModel = new AddPerformanceMonthViewModel();
			var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
			// ShowDialog returns a nullable bool, so only an explicit true continues. False or
			// null counts as cancel.
			var ok = view.ShowDialog();

			if (ok == true)
			{
				// The new month is saved to the store before it is added to the list, so the list
				// shows only months the manager has persisted.
				var performanceMonth = manager.AddPerformanceMonth(viewModel.SelectedYear, viewModel.SelectedMonthNumber);
				if (performanceMonth != null)
				{
					manager.SaveChanges();
					// The Contains check keeps the list free of duplicates when manager returns a
					// month that is already listed.
					if (!PerformanceMonths.Contains(performanceMonth))
					{
					    PerformanceMonths.Add(performanceMonth);
					}
					// Selecting the new month saves, loads its rows and refilters through the
					// setter.
					CurrentPerformanceMonth = performanceMonth;
					doFilter();
				}
			}
		}

		/// <summary>
		/// Get-only and set once in the constructor, from the month edit permission.
		/// </summary>
		private bool AddPerformanceMonthCommandCanExecute { get; }

		public ICommand DeletePerformanceMonthCommand
		{
			get
			{
				if (deletePerformanceMonthCommand == null)
				{
					deletePerformanceMonthCommand = new ActionCommand((param) => DeletePerformanceMonthCommandExecute(), (param) => DeletePerformanceMonthCommandCanExecute);
				}

				return deletePerformanceMonthCommand;
			}
		}

		private void DeletePerformanceMonthCommandExecute()
		{
			var result = UserNotificationService.Instance.Notify(Resource.MessageDeleteMonthQuestion, MessageType.Question);

			if (result == true)
			{
			    // The month is captured first because the assignment below replaces
			    // CurrentPerformanceMonth.
			    var performanceMonth = CurrentPerformanceMonth;
				manager.DeletePerformanceMonth(performanceMonth);

			    // Drops the deleted month's rows before the list changes, so nothing reads them
			    // while the month is removed.
			    performances = null;

			    PerformanceMonths.Remove(performanceMonth);
			    // Falls back to the newest remaining month. If none remain, the selection becomes
			    // null and Performances stays null.
			    CurrentPerformanceMonth = PerformanceMonths.LastOrDefault();
				manager.SaveChanges();

				doFilter();
			}
		}

		/// <summary>
		/// Deleting a month needs the same right as adding one, plus a selected month. It does not
		/// check Locked, so a locked month can still be deleted.
		/// </summary>
		private bool DeletePerformanceMonthCommandCanExecute => AddPerformanceMonthCommandCanExecute && CurrentPerformanceMonth != null;

		#endregion

		#region Add/remove/update performance

		public ICommand AddPerformanceCommand
		{
			get
			{
				if (addPerformanceCommand == null)
				{
					addPerformanceCommand = new ActionCommand((param) => AddPerformanceCommandExecute(), (param) => AddPerformanceCommandCanExecute);
				}

				return addPerformanceCommand;
			}
		}

		private void AddPerformanceCommandExecute()
		{
			// Collects the projects that do not yet have a row in the selected month. These are
			// the only ones offered in the selection dialog.
			var projects = new List<Project>();
			// add all performances without existing projects to
			// available list of project which can be added
			var project = manager.GetProjects();
			foreach (var p in project)
			{
				// Checks the whole row collection, not the filtered view, so a project whose row
				// is hidden by a filter is still left out.
				if (!Performances.Any(x => x.ProjectID.HasValue && x.ProjectID.Value == p.ID))
				{
					// The Contains check drops a project that GetProjects returns more than once.
					if (!projects.Contains(p))
						projects.Add(p);
				}
			}
			// create view model
			var viewModel = new SelectProjectViewModel(projects, true);
			var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
			var ok = view.ShowDialog();

			// user dit not cancel the action
			if (ok == true)
			{
				// For each selected project a row is created and added. doFilter runs inside the
				// loop and sets CurrentPerformance to null, so after the loop no row is selected.
				foreach (Project project2 in viewModel.SelectedProjects)
				{
                    var performance = manager.AddPerformance(CurrentPerformanceMonth, project2);
				    Performances.Add(performance);
				    CurrentPerformance = performance;

                    // perform filtering
                    doFilter();
                }
			}
		}

		/// <summary>
		/// The null check is already covered, because CanEditMonth is false whenever no month is
		/// selected.
		/// </summary>
		private bool AddPerformanceCommandCanExecute => CanEditMonth && CurrentPerformanceMonth != null;

		public ICommand DeletePerformanceCommand
		{
			get
			{
				if (deletePerformanceCommand == null)
				{
					deletePerformanceCommand = new ActionCommand((param) => DeletePerformanceCommandExecute(), (param) => DeletePerformanceCommandCanExecute);
				}

				return deletePerformanceCommand;
			}
		}

		private void DeletePerformanceCommandExecute()
		{
            // Captured before the confirmation dialog, so the row the user saw selected is the one
            // deleted.
            var performance = CurrentPerformance;

            var result = UserNotificationService.Instance.Notify(Resource.MessageDeletePerformanceQuestion, MessageType.Question);
            if (result == true)
            {
                manager.DeletePerformance(performance);
                // Removing the row from the bound collection as well lets the grid and totals
                // update without reloading the month.
                Performances.Remove(performance);

                // perform filtering
                doFilter();
            }
		}

		private bool DeletePerformanceCommandCanExecute => CanEditMonth && CurrentPerformance != null;

		public ICommand UpdatePerformanceCommand
		{
			get
			{
				if (updatePerformanceCommand == null)
				{
					updatePerformanceCommand = new ActionCommand((param) => UpdatePerformanceCommandExecute(), (param) => UpdatePerformanceCommandCanExecute);
				}

				return updatePerformanceCommand;
			}
		}

		private void UpdatePerformanceCommandExecute()
		{
			// Asks for confirmation first and passes the selected row to manager only when the
			// user answers with an explicit true.
			var result = UserNotificationService.Instance.Notify(Resource.MessageUpdatePerformanceConfirmation, MessageType.Question);
			if (result == true)
			{
				manager.UpdatePerformance(CurrentPerformance);

                // perform filtering
                doFilter();
			}
		}

		private bool UpdatePerformanceCommandCanExecute => CanEditMonth && CurrentPerformance != null;

		#endregion

		#region Request acknowledgment

		public ICommand RequestAcknowledgmentCommand
		{
			get
			{
				if (requestAcknowledgmentCommand == null)
				{
					requestAcknowledgmentCommand = new ActionCommand((param) => RequestAcknowledgmentCommandExecute(), (param) => RequestAcknowledgmentCommandCanExecute);
				}

				return requestAcknowledgmentCommand;
			}
		}

		private void RequestAcknowledgmentCommandExecute()
		{
			var viewModel = new RequestAcknowledgmentViewModel();
			var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
			var ok = view.ShowDialog();
			if (ok == true)
			{
				// The request uses only the dialog's date, text and mail flag. The selected month
				// and row are not passed.
				manager.RequestAcknowledgment(viewModel.SelectedDate, viewModel.SelectedText, viewModel.SendMail);
				UserNotificationService.Instance.Notify(Resource.MessageAcknowledgmentRequestedInfo, MessageType.Info);
			}
		}

		/// <summary>
		/// Available whenever the current month can be edited, even if no row is selected.
		/// </summary>
		private bool RequestAcknowledgmentCommandCanExecute => CanEditMonth;

		#endregion

		#region Edit project command

		public ICommand EditProjectCommand
		{
			get
			{
				if (editProjectCommand == null)
				{
					editProjectCommand = new ActionCommand((param) => EditProjectCommandExecute(), (param) => EditProjectCommandCanExecute);
				}

				return editProjectCommand;
			}
		}

		private void EditProjectCommandExecute()
		{
			// A row without a project ID has no project to open, so the command does nothing for
			// it.
			if (CurrentPerformance.ProjectID.HasValue)
			{
                // start editing the project
                ProjectViewModel viewModel = null;
				// The try/finally disposes the project view model on cancel, on save and when an
				// exception is thrown.
				try
				{
					viewModel = new ProjectViewModel(CurrentPerformance.ProjectID.Value);
					var dialog = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
					var ok = dialog.ShowDialog();
					
					// user changed the project
					if (ok == true)
					{
						// The project's changes are saved first, so UpdatePerformance works with
						// the edited project.
						viewModel.SaveChanges();

					    // update performance with new change
                        manager.UpdatePerformance(CurrentPerformance);
                        // Raising the change for CurrentPerformance makes bindings on the selected
                        // row read its values again before doFilter clears the selection.
                        OnPropertyChanged(() => CurrentPerformance);

					    // perform filtering
					    doFilter();
                    }
				}
				finally
				{
					if (viewModel != null)
						viewModel.Dispose();
				}
			}
		}

		private bool EditProjectCommandCanExecute => CanEditMonth && CurrentPerformance != null;

		#endregion

		#region Show trend analysis command

		public ICommand ShowTrendAnalysisCommand
		{
			get
			{
				if (showTrendAnalysisCommand == null)
				{
					showTrendAnalysisCommand = new ActionCommand((param) => ShowTrendAnalysisCommandExecute(), (param) => ShowTrendAnalysisCommandCanExecute);
				}

				return showTrendAnalysisCommand;
			}
		}

		private void ShowTrendAnalysisCommandExecute()
		{
		    // Two data sets are loaded for the selected row and passed, with the row's project
		    // name, to the chart dialog.
		    var performances = manager.GetTrendAnalysisPerformance(CurrentPerformance);
		    var currentPerformances = manager.GetTrendAnalysisCurrentPerformance(CurrentPerformance);

            var viewModel = new TrendAnalysisViewModel(CurrentPerformance.ProjectName, performances, currentPerformances);
			var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
			view.ShowDialog();
		}

		/// <summary>
		/// Needs at least two months. For example, with only one month loaded the command stays
		/// disabled even when a row is selected.
		/// </summary>
		private bool ShowTrendAnalysisCommandCanExecute => CanEditMonth && CurrentPerformance != null && PerformanceMonths != null && PerformanceMonths.Count > 1;

		#endregion

		#region Filter control

		/// <summary>
		/// Gets or sets the text filter.
		/// </summary>
		/// <value>The text filter.</value>
		public string TextFilter
		{
			get { return textFilter; }
			set
			{
				// Each real change refilters at once. Inside RemoveFilters, doFilter returns early
				// because suspendFilter is set.
				if (textFilter != value)
				{
					textFilter = value;
					OnPropertyChanged(() => TextFilter);
					doFilter();
				}
			}
		}

		/// <summary>
		/// Gets the filter regions.
		/// </summary>
		/// <value>The filter regions.</value>
		public ObservableCollection<string> FilterRegions
		{
			get
			{
				if (filterRegions == null)
				{
					filterRegions = new ObservableCollection<string>();
					// A default SortDescription has no property name, so the view sorts the
					// strings by their own value, in ascending order.
					filterRegions.GetView().SortDescriptions.Add(new SortDescription());
				}

				return filterRegions;
			}
		}

		/// <summary>
		/// Gets the selected filter regions.
		/// </summary>
		/// <value>The selected filter regions.</value>
		public ObservableCollection<string> SelectedFilterRegions
		{
			get
			{
				if (selectedFilterRegions == null)
				{
					selectedFilterRegions = new ObservableCollection<string>();
					// Each add, remove or clear on a selection list refilters the rows through
					// selectedFilter_CollectionChanged.
					selectedFilterRegions.CollectionChanged += selectedFilter_CollectionChanged;
				}

				return selectedFilterRegions;
			}
		}

		/// <summary>
		/// Gets the filter contracts.
		/// </summary>
		/// <value>The filter contracts.</value>
		public ObservableCollection<string> FilterContracts
		{
			get
			{
				if (filterContracts == null)
				{
					filterContracts = new ObservableCollection<string>();
					filterContracts.GetView().SortDescriptions.Add(new SortDescription());
				}

				return filterContracts;
			}
		}

		/// <summary>
		/// Gets the selected filter contracts.
		/// </summary>
		/// <value>The selected filter contracts.</value>
		public ObservableCollection<string> SelectedFilterContracts
		{
			get
			{
				if (selectedFilterContracts == null)
				{
					selectedFilterContracts = new ObservableCollection<string>();
					selectedFilterContracts.CollectionChanged += selectedFilter_CollectionChanged;
				}

				return selectedFilterContracts;
			}
		}

		/// <summary>
		/// Gets the filter statuses.
		/// </summary>
		/// <value>The filter statuses.</value>
		public ObservableCollection<string> FilterStatuses
		{
			get
			{
				if (filterStatuses == null)
				{
					filterStatuses = new ObservableCollection<string>();
					filterStatuses.GetView().SortDescriptions.Add(new SortDescription());
				}

				return filterStatuses;
			}
		}

		/// <summary>
		/// Gets the selected filter statuses.
		/// </summary>
		/// <value>The selected filter statuses.</value>
		public ObservableCollection<string> SelectedFilterStatuses
		{
			get
			{
				if (selectedFilterStatuses == null)
				{
					selectedFilterStatuses = new ObservableCollection<string>();
					selectedFilterStatuses.CollectionChanged += selectedFilter_CollectionChanged;
				}

				return selectedFilterStatuses;
			}
		}

		/// <summary>
		/// Gets the filter project managers.
		/// </summary>
		/// <value>The filter project managers.</value>
		public ObservableCollection<string> FilterProjectManagers
		{
			get
			{
				if (filterProjectManagers == null)
				{
					filterProjectManagers = new ObservableCollection<string>();
					filterProjectManagers.GetView().SortDescriptions.Add(new SortDescription());
				}

				return filterProjectManagers;
			}
		}

		/// <summary>
		/// Gets the selected filter project managers.
		/// </summary>
		/// <value>The selected filter project managers.</value>
		public ObservableCollection<string> SelectedFilterProjectManagers
		{
			get
			{
				if (selectedFilterProjectManagers == null)
				{
					selectedFilterProjectManagers = new ObservableCollection<string>();
					selectedFilterProjectManagers.CollectionChanged += selectedFilter_CollectionChanged;
				}

				return selectedFilterProjectManagers;
			}
		}

		/// <summary>
		/// Shared by all four selection lists. suspendFilter in doFilter keeps a bulk clear from
		/// refiltering once per change.
		/// </summary>
		private void selectedFilter_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			doFilter();
		}

		/// <summary>
		/// Sets the filters.
		/// </summary>
		public override void SetFilters()
		{
			// Holds off refilters while the option lists are rebuilt.
			suspendFilter = true;

			// Option lists are rebuilt only for categories with nothing selected. A category in
			// use keeps its list, so the user can still add its other values.
			if (SelectedFilterContracts.Count == 0)
			{
				FilterContracts.Clear();
            }

			if (SelectedFilterRegions.Count == 0)
			{
				FilterRegions.Clear();
            }

			if (SelectedFilterStatuses.Count == 0)
			{
				FilterStatuses.Clear();
            }
            if (SelectedFilterProjectManagers.Count == 0)
            {
                FilterProjectManagers.Clear();
            }

			// Enumerates the view, not the whole collection, so options come only from rows that
			// pass the current filters. For example, with region North selected, the contract
			// options list only contracts found on North rows.
			var view = Performances.GetView();
			if (view != null && view.Count > 0)
			{
				foreach (Performance performance in view)
				{
					if (SelectedFilterContracts.Count == 0)
					{
						if (performance.Contract != null && !FilterContracts.Contains(performance.Contract))
							FilterContracts.Add(performance.Contract);
					}

					if (SelectedFilterRegions.Count == 0)
					{
						if (performance.Region != null && !FilterRegions.Contains(performance.Region))
							FilterRegions.Add(performance.Region);
					}

					if (SelectedFilterStatuses.Count == 0)
					{
						if (performance.Status != null && !FilterStatuses.Contains(performance.Status))
							FilterStatuses.Add(performance.Status);
					}
					if (SelectedFilterProjectManagers.Count == 0)
					{
						// Null values are never offered, and the Contains checks keep each value
						// once.
						if (performance.ProjectManager != null && !filterProjectManagers.Contains(performance.ProjectManager))
							filterProjectManagers.Add(performance.ProjectManager);
					}


				}
			}

			suspendFilter = false;
		}

		/// <summary>
		/// Removes the filters.
		/// </summary>
		public override void RemoveFilters()
		{
			// Suspends filtering so the five changes below do not each start a refilter. doFilter
			// then runs once at the end.
			suspendFilter = true;

			SelectedFilterRegions.Clear();
			SelectedFilterStatuses.Clear();
			SelectedFilterContracts.Clear();
			SelectedFilterProjectManagers.Clear();
			TextFilter = null;

			suspendFilter = false;

			doFilter();
		}

		/// <summary>
		/// Does the filter.
		/// </summary>
		private void doFilter()
		{
			// Returns at once when filtering is suspended or already running. This blocks the
			// reentrant calls from SetFilters and from the selection lists.
			if (suspendFilter)
				return;

			suspendFilter = true;

			var view = Performances.GetView();
			if (view != null)
			{
				// Setting Filter makes the view evaluate every row again through the filter
				// method.
				view.Filter = filter;
				OnPropertyChanged(() => Performances);
			}

			// The flag is reset before the steps below, so they run with filtering active again.
			suspendFilter = false;
			// Clearing the selection also saves through the CurrentPerformance setter when a row
			// was selected, so a row hidden by the filter is never left as the selected row.
			CurrentPerformance = null;
			// SetFilters enumerates the view, so it must run after the new filter is set to see
			// only the visible rows.
			SetFilters();
            // Totals are recomputed last so they add up exactly the rows that stay visible.
            updateTotals();
        }

		/// <summary>
		/// Filters the specified object.
		/// </summary>
		/// <param name="obj">The object.</param>
		private bool filter(object obj)
		{
			if (!(obj is Performance))
				return false;

			var performance = obj as Performance;
            // Matching is case-insensitive: both sides are lowercased. A null, empty or
            // whitespace-only text filter does not narrow the rows.
            var filterstr = textFilter?.ToLower();

			if (!string.IsNullOrWhiteSpace(filterstr))
			{
				// A row fails the text test only when none of its project name, cost account,
				// solicitation number or project number contains the text. For example, the filter
				// "ab" keeps a row with project number "AB-12".
				if ((performance.ProjectName == null || !performance.ProjectName.ToLower().Contains(filterstr))
                    && (performance.CostAccount == null || !performance.CostAccount.ToLower().Contains(filterstr))
                    && (performance.SolicitationNumber == null || !performance.SolicitationNumber.ToLower().Contains(filterstr))
                    && (performance.ProjectNumber == null || !performance.ProjectNumber.ToLower().Contains(filterstr)))
				{
					return false;
				}
			}
			// Each category passes when nothing is selected in it. Otherwise the row's value must
			// be one of the selected values, so values within a category are combined with OR and
			// the categories with AND.
			if (SelectedFilterRegions.Count > 0 &&
				!SelectedFilterRegions.Contains(performance.Region))
			{
				return false;
			}

			if (SelectedFilterStatuses.Count > 0 &&
				!SelectedFilterStatuses.Contains(performance.Status))
			{
				return false;
			}

			if (SelectedFilterContracts.Count > 0 &&
				!SelectedFilterContracts.Contains(performance.Contract))
			{
				return false;
			}

			if (SelectedFilterProjectManagers.Count > 0 &&
				!SelectedFilterProjectManagers.Contains(performance.ProjectManager))
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Helper methods

		protected override DataGridBoundColumn GetColumn(ColumnType columnType)
		{
			// Column types not handled by the switch return null.
			DataGridBoundColumn column = null;

			switch (columnType)
			{
				case ColumnType.Contract:
					column = new DataGridTextColumnEx { Binding = new Binding("Contract"), Header = Resource.Contract };
					break;
				case ColumnType.ProjectNumber:
					column = new DataGridTextColumnEx { Binding = new Binding("ProjectNumber"), Header = Resource.ProjectNumber };
					break;
				case ColumnType.SolicitationNumber:
					column = new DataGridTextColumnEx { Binding = new Binding("SolicitationNumber"), Header = Resource.SolicitationNumber };
					break;
				case ColumnType.ProjectName:
					column = new DataGridTextColumnEx { Binding = new Binding("ProjectName"), Header = Resource.Project };
					break;
				case ColumnType.CostAccount:
					column = new DataGridTextColumnEx { Binding = new Binding("CostAccount"), Header = Resource.CostAccount };
					break;
				case ColumnType.ProjectAmount:
					// Money columns show two decimals with a euro sign and show an empty cell for
					// a null value. The right alignment is added after the initializer because the
					// setter needs the Style created there.
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("ProjectAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.Amount
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.TotalAmount:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("TotalAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.TotalAmount
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.Status:
					column = new DataGridTextColumnEx { Binding = new Binding("Status"), Header = Resource.Status };
					break;
				case ColumnType.Region:
					column = new DataGridTextColumnEx { Binding = new Binding("Region"), Header = Resource.Region };
					break;
				case ColumnType.AwardDate:
					// Date columns format their value through DateConverter and are centered.
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("AwardDate") { Converter = new DateConverter() },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.AwardDate
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
				case ColumnType.ProjectManager:
					column = new DataGridTextColumnEx { Binding = new Binding("ProjectManager"), Header = Resource.ProjectManager };
					break;
				case ColumnType.StartDate:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("StartDate") { Converter = new DateConverter() },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.StartDate
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
				case ColumnType.EndDate:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("EndDate") { Converter = new DateConverter() },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.EndDate
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
				case ColumnType.ModificationAmount:
					// The ModificationAmount column binds to the property named
					// ModificationsAmount.
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("ModificationsAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.ModificationAmount
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.LastPercentComplete:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("LastPercentComplete") { StringFormat = "{0:n}", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.LastPercentComplete
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.LastPerformance:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("LastPerformance") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.LastPerformance
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.PercentComplete:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("PercentComplete") { StringFormat = "{0:n}", UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.PercentComplete
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.PerformanceAmount:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("PerformanceAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.Performance
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.RemainingAmount:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("RemainingAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.RemainingAmount
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.CurrentPerformance:
					column = new DataGridTextColumnEx
					{
						Binding = new Binding("CurrentPerformance") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new Style(typeof(TextBlock)),
						Header = Resource.CurrentPerformance
					};
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
                case ColumnType.Comments:
                    column = new DataGridTextColumnEx { Binding = new Binding("Comments"), Header = Resource.Comments };
                    break;
            }

			return column;
		}

		/// <summary>
		/// Private setters mean only updateTotals changes these sums. Each is followed by a change
		/// notification for the footer bindings.
		/// </summary>
		public decimal ProjectAmountsTotal { get; private set; }
		public decimal PerformanceAmountsTotal { get; private set; }
		public decimal RemainingAmountsTotal { get; private set; }
		public decimal CurrentPerformanceTotal { get; private set; }

		private void updateTotals()
		{
			ProjectAmountsTotal = decimal.Zero;
			PerformanceAmountsTotal = decimal.Zero;
			RemainingAmountsTotal = decimal.Zero;
			CurrentPerformanceTotal = decimal.Zero;

            // Without a month the four totals stay zero, and Performances is not read at all.
            if(CurrentPerformanceMonth != null)
            {
                // Totals cover only the rows visible in the filtered view.
                var view = Performances.GetView();
                if (view != null)
                {
                    foreach (Performance performance in view)
                    {
                        // Rows with a null TotalAmount are skipped. For example, amounts 100, null
                        // and 50 give ProjectAmountsTotal 150.
                        if (performance.TotalAmount.HasValue)
                        {
                            ProjectAmountsTotal += performance.TotalAmount.Value;
                        }
                        PerformanceAmountsTotal += performance.PerformanceAmount;
                        RemainingAmountsTotal += performance.RemainingAmount;
                        CurrentPerformanceTotal += performance.CurrentPerformance;
                    }
                }
            }

			// All four notifications are raised on every call, including when every total is zero.
			OnPropertyChanged(() => ProjectAmountsTotal);
			OnPropertyChanged(() => PerformanceAmountsTotal);
			OnPropertyChanged(() => RemainingAmountsTotal);
			OnPropertyChanged(() => CurrentPerformanceTotal);
		}

		#endregion

		#region Printing

		public ICommand PrintCommand
		{
			get
			{
				if (printCommand == null)
				{
					printCommand = new ActionCommand((param) => PrintCommandExecute(), (param) => PrintCommandCanExecute);
				}

				return printCommand;
			}
		}

		private void PrintCommandExecute()
		{
            List<Performance> performances = null;
            // The report gets the visible rows in the view's order. If the view is not a
            // CollectionView, the list passed is null.
            if (Performances.GetView() is CollectionView view)
            {
                performances = view.Cast<Performance>().ToList();
            }

            // The currentMonth field is read directly, so the getter's handler re-subscription is
            // skipped. The using block disposes the report view model after the dialog closes.
            using (var viewModel = new ReportsViewModel(ModuleType.Performance, new PerformanceReportController(currentMonth, performances, Array.Empty<CMS.Controllers.Reports.IUserControlFilter>())))
            {
                var view2 = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
                view2.ShowDialog();
            }
		}

		/// <summary>
		/// Printing needs the print right and a selected month. It does not check whether the month
		/// is locked.
		/// </summary>
		private bool PrintCommandCanExecute => canPrint && CurrentPerformanceMonth != null;

		#endregion

		#region Ribbon implementation

		/// <summary>
		/// Builds the ribbon's six groups in fixed order. Months, performance, trend analysis and
		/// printing use this class's commands; column and filter editing use the commands inherited
		/// from ModuleViewModelBase.
		/// </summary>
		public override IList<GroupDefinition> GetRibbonMainTabItems()
		{
			var items = new List<GroupDefinition>();

			#region Group: Month

			items.Add(new GroupDefinition(Resource.Months, "Calendar", new List<RibbonItem>
			{
				new ButtonDefinition(Resource.Add, AddPerformanceMonthCommand, "Add", RibbonItemSize.Default, new TooltipDefinition(Resource.AddMonth, Resource.AddMonthTooltip)),
				new ButtonDefinition(Resource.Remove, DeletePerformanceMonthCommand, "Delete", RibbonItemSize.Default, new TooltipDefinition(Resource.RemoveMonth, Resource.RemoveMonthTooltip))
			}));

			#endregion

			#region Group: Performance

			items.Add(new GroupDefinition(Resource.Performance, "Performance", new List<RibbonItem>
			{
				new ButtonDefinition(Resource.Add, AddPerformanceCommand, "AddPerformance", RibbonItemSize.Default, new TooltipDefinition(Resource.AddPerformance, Resource.AddPerformanceTooltip)),
				new ButtonDefinition(Resource.Remove, DeletePerformanceCommand, "DeletePerformance", RibbonItemSize.Default, new TooltipDefinition(Resource.RemovePerformance)),
				new ButtonDefinition(Resource.Update, UpdatePerformanceCommand, "UpdatePerformance", RibbonItemSize.Default, new TooltipDefinition(Resource.UpdatePerformance)),
				new ButtonDefinition(Resource.RequestAcknowledgment, RequestAcknowledgmentCommand, "RequestAcknowledgment", RibbonItemSize.Default, new TooltipDefinition(Resource.RequestAcknowledgment)),
			}));

			#endregion

			#region Group: Overview

			items.Add(new GroupDefinition(Resource.Overview, "Chart", new List<RibbonItem>
			{
				new ButtonDefinition(Resource.TrendAnalysis, ShowTrendAnalysisCommand, "Chart", RibbonItemSize.Default, new TooltipDefinition(Resource.TrendAnalysis, Resource.TrendAnalysisTooltip)),
			}));

			#endregion

			#region Group Data

			items.Add(new GroupDefinition(Resource.Data, "Database", new List<RibbonItem>
			{
				new ButtonDefinition(Resource.EditVisibleColumns, EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, Resource.EditVisibleColumnsTooltip),
				new ButtonDefinition(Resource.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, Resource.ResetColumnWidthsTooltip),
			}));

			#endregion

			#region Group: Reporting

            items.Add(new GroupDefinition(Resource.Print, "Printer", new List<RibbonItem>
            {
                new ButtonDefinition(Resource.Reports, PrintCommand, "Printer", RibbonItemSize.Default, Resource.ReportsTooltip)
            }));

			#endregion

			#region Group: Filter

			items.Add(new GroupDefinition(Resource.Filters, "Filter", new List<RibbonItem>
			{
				new ButtonDefinition(Resource.Edit, EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(Resource.EditFilters, Resource.EditFiltersTooltip)),
				new ButtonDefinition(Resource.Remove, RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(Resource.RemoveFilters, Resource.RemoveFiltersTooltip))
			}));

			#endregion

			// The list is built again on each call, so the caller gets new group objects every
			// time.
			return items;
		}

		#endregion
	}
}

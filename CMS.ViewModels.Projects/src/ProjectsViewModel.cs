/*
 * Backs the projects module screen in a WPF application. It loads projects from a
 * ProjectsController, shows them through a filtered collection view, and opens dialogs to add,
 * edit, copy, delete, export, print and attach files to projects. The cached project list, the
 * selected and current project, and the suspendFilter flag are shared by every command. Filtering
 * begins only after the UI is initialized. Each DoFilter clears the selection, rebuilds the filter
 * choice lists from the visible projects, and recalculates totals. Totals cover the selected
 * projects, or the visible ones when nothing is selected.
 */
using CMS.Controllers;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.ResX;
using CMS.Tools.Collections;
using CMS.Tools.General;
using CMS.ViewModels.Emails;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ES.Tools.UI;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using CMS.Views.Reports;

namespace CMS.ViewModels.Projects
{
	/// <summary>
	/// Uses the controller passed to the base constructor through the inherited manager field. All
	/// rights checks and data access go through it.
	/// </summary>
	public class ProjectsViewModel : ModuleViewModelBase<ProjectsController>
	{
		#region Fields
		/// <summary>
		/// Filled lazily by the Projects getter. Setting it to null makes the next read reload from
		/// the controller.
		/// </summary>
		private BulkObservableCollection<Project> projects;
		private ObservableCollection<Project> selectedProjects;
		private Project currentProject;
		private bool showFilterOptions;
		/// <summary>
		/// Set while filter lists or selections are changed in bulk, so any DoFilter call reached
		/// meanwhile returns early after calling the base.
		/// </summary>
		private bool suspendFilter;
		private string textFilter;
		/// <summary>
		/// Read once from the controller in the constructor. A change in rights is only seen by a
		/// new instance.
		/// </summary>
		private readonly bool canEditPerformance;
		#endregion

		#region Construction
		/// <summary>
		/// Rights are captured once here. CanCopy also requires CanEdit. Every command's
		/// can-execute delegate re-reads its property on each query, so IsBusy and selection
		/// changes are reflected.
		/// </summary>
		public ProjectsViewModel()
			: base(new ProjectsController(UserSession.Instance.UserName))
		{
			CanEdit = manager.CanEdit();
			CanCopy = CanEdit && manager.CanCopy();
			CanEditAcknowledgment = manager.CanEditAcknowledgment();
			ShowArchive = false;
			RefreshCommand = new ActionCommand(_ => RefreshCommandExecute(), _ => RefreshCommandCanExecute);
			AddProjectCommand = new ActionCommand(_ => AddProjectCommandExecute(), _ => AddProjectCommandCanExecute);
			DeleteProjectCommand = new ActionCommand(_ => DeleteProjectCommandExecute(), _ => DeleteProjectCommandCanExecute);
			EditProjectCommand = new ActionCommand(_ => EditProjectCommandExecute(), _ => EditProjectCommandCanExecute);
			CopyProjectCommand = new ActionCommand(_ => CopyProjectCommandExecute(), _ => CopyProjectCommandCanExecute);
			EditContractsCommand = new ActionCommand(_ => EditContractsCommandExecute(), _ => EditContractsCommandCanExecute);
			EditPerformanceCommand = new ActionCommand(_ => EditPerformanceCommandExecute(), _ => EditPerformanceCommandCanExecute);
			AcknowledgePerformanceCommand = new ActionCommand(_ => AcknowledgePerformanceCommandExecute(), _ => AcknowledgePerformanceCommandCanExecute);
			EditProjectAttachmentsCommand = new ActionCommand(_ => EditProjectAttachmentsCommandExecute(), _ => EditProjectAttachmentsCommandCanExecute);
			ShowArchiveCommand = new ActionCommand(_ => ShowArchiveCommandExecute(), _ => ShowArchiveCommandCanExecute);
			ShowOverviewCommand = new ActionCommand(_ => ShowOverviewCommandExecute(), _ => ShowOverviewCommandCanExecute);
			ExportCommand = new ActionCommand(_ => ExportCommandExecute(), _ => ExportCommandCanExecute);
			PrintCommand = new ActionCommand(_ => PrintCommandExecute(), _ => PrintCommandCanExecute);
			FilterContracts = new ObservableCollection<Contract>();
			// Countries and statuses sort by their Order property ascending. The contract, cost
			// account, region and manager views get a SortDescription with no property name.
			FilterContracts.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
			SelectedFilterContracts = new ObservableCollection<Contract>();
			// Every selected-filter collection shares this handler, so adding or removing a pick
			// in any category re-runs the filter.
			SelectedFilterContracts.CollectionChanged += SelectedFilter_CollectionChanged;
			FilterCountries = new ObservableCollection<Country>();
			FilterCountries.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription("Order", ListSortDirection.Ascending));
			SelectedFilterCountries = new ObservableCollection<Country>();
			SelectedFilterCountries.CollectionChanged += SelectedFilter_CollectionChanged;
			FilterStatuses = new ObservableCollection<ProjectStatus>();
			FilterStatuses.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription("Order", ListSortDirection.Ascending));
			SelectedFilterStatuses = new ObservableCollection<ProjectStatus>();
			SelectedFilterStatuses.CollectionChanged += SelectedFilter_CollectionChanged;
			FilterCostAccounts = new ObservableCollection<string>();
			FilterCostAccounts.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
			SelectedFilterCostAccounts = new ObservableCollection<string>();
			SelectedFilterCostAccounts.CollectionChanged += SelectedFilter_CollectionChanged;
			FilterRegions = new ObservableCollection<Region>();
			FilterRegions.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
			SelectedFilterRegions = new ObservableCollection<Region>();
			SelectedFilterRegions.CollectionChanged += SelectedFilter_CollectionChanged;
			FilterProjectManagers = new ObservableCollection<Employee>();
			FilterProjectManagers.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
			SelectedFilterProjectManagers = new ObservableCollection<Employee>();
			SelectedFilterProjectManagers.CollectionChanged += SelectedFilter_CollectionChanged;
			canEditPerformance = manager.HasRight(Rights.EditPerformance);
		}
		#endregion

		#region Properties
		public bool CanEdit { get; }
		public bool CanEditAcknowledgment { get; }
		public bool CanCopy { get; }

		/// <summary>
		/// The first filter runs here, because SelectedFilter_CollectionChanged ignores changes
		/// until IsUIInitialized is true.
		/// </summary>
		protected override void OnUIInitialized()
		{
			DoFilter();
		}

		public bool ShowFilterOptions
		{
			get { return showFilterOptions; }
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
		/// On first read it loads either archived or non-archived projects, depending on
		/// ShowArchive, and keeps IsBusy true during the load. The field is assigned before
		/// UpdateTotals runs, so CalculateTotals re-entering this getter finds a collection instead
		/// of loading again.
		/// </summary>
		public BulkObservableCollection<Project> Projects
		{
			get
			{
				if (projects == null)
				{
					IsBusy = true;
					projects = new BulkObservableCollection<Project>() { };
					projects.AddRange(manager.GetProjects(ShowArchive));
					UpdateTotals();
					IsBusy = false;
				}
				return projects;
			}
		}

		/// <summary>
		/// Created on first use. Every add, remove or clear recomputes the totals, because they
		/// depend on whether anything is selected.
		/// </summary>
		public ObservableCollection<Project> SelectedProjects
		{
			get
			{
				if(selectedProjects == null)
				{
					selectedProjects = new ObservableCollection<Project>();
					selectedProjects.CollectionChanged += (_, __) => UpdateTotals();
				}
				return selectedProjects;
			}
		}

		/// <summary>
		/// Changing the current project raises notification and refreshes the totals. Assigning the
		/// same instance does neither.
		/// </summary>
		public Project CurrentProject
		{
			get { return currentProject; }
			set
			{
				if (currentProject != value)
				{
					currentProject = value;
					OnPropertyChanged(() => CurrentProject);
					UpdateTotals();
				}
			}
		}

		/// <summary>
		/// Asks the controller on every read, with no caching.
		/// </summary>
		public Project MyProject
		{
			get { return manager.GetMyProject(); }
		}

		/// <summary>
		/// Has no change notification. Its value only takes effect when the projects field is reset
		/// and Projects is read again, as in ShowArchiveCommand and RefreshCommand.
		/// </summary>
		public bool ShowArchive { get; set; }
		public override ModuleType Module => ModuleType.Projects;
		/// <summary>
		/// With no selection it checks all loaded projects, not just the filtered ones. It is true
		/// if the user may print the region of at least one of them.
		/// </summary>
		private bool CanPrint
		{
			get
			{
				if (SelectedProjects.Count == 0)
					return Projects.Any(x => manager.CanPrint(x.Region));
				else
					return SelectedProjects.Any(x => manager.CanPrint(x.Region));
			}
		}
		#endregion

		#region Commands
		public ICommand RefreshCommand { get; }
		/// <summary>
		/// Clears all filters, swaps in a fresh controller, and drops the cached list and current
		/// project without notification. Raising Projects makes bindings re-read the property,
		/// which reloads from the new controller before DoFilter reapplies the predicate.
		/// </summary>
		private void RefreshCommandExecute()
		{
			RemoveFilters();
			SetManager(new ProjectsController(UserSession.Instance.UserName));
			projects = null;
			currentProject = null;
			OnPropertyChanged(() => Projects);
			DoFilter();
		}
		private bool RefreshCommandCanExecute
		{
			get { return !IsBusy; }
		}

		public ICommand AddProjectCommand { get; }
		/// <summary>
		/// The new project is saved first so the editor dialog can load it by ID. On OK it is
		/// refreshed with details and listed only if its archive state matches the current view. On
		/// cancel it is removed with an admin delete and saved.
		/// </summary>
		private void AddProjectCommandExecute()
		{
			Project project = manager.AddProject();
			manager.SaveChanges();
			using (ProjectViewModel viewModel = new ProjectViewModel(project.ID))
			{
				if (ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog() == true)
				{
					viewModel.SaveChanges();
					manager.RefreshProject(project);
					manager.LoadProjectDetails(new List<Project>() { project });
					// For example, with ShowArchive false, a project created directly in the
					// archive is saved but not shown.
					if (project.InArchive == ShowArchive)
						Projects.Add(project);
					SetFilters();
					CurrentProject = project;
				}
				else
				{
					manager.AdminDeleteProject(project);
					manager.SaveChanges();
				}
			}
		}
		private bool AddProjectCommandCanExecute
		{
			get { return CanEdit && !IsBusy; }
		}

		public ICommand DeleteProjectCommand { get; }
		/// <summary>
		/// Asks for a deletion reason and applies it to every selected project. Each project is
		/// removed from the list, deleted and saved separately before the next one.
		/// </summary>
		private void DeleteProjectCommandExecute()
		{
			GetTextViewModel textVM = new GetTextViewModel(ResX.CMS.MessageReasonForDeletion, ResX.CMS.Confirmation);
			if (ViewFactory.Instance.CreateView(textVM, isDialog: true).ShowDialog() == true)
			{
				// Iterates a copy, so the loop is unaffected if SelectedProjects changes while
				// projects are removed from the list.
				foreach (Project project in SelectedProjects.ToList())
				{
					Projects.Remove(project);
					manager.DeleteProject(project, textVM.Text);
					manager.SaveChanges();
				}
				SetFilters();
			}
		}
		private bool DeleteProjectCommandCanExecute
		{
			get { return !IsBusy && CanEdit && SelectedProjects.Count > 0; }
		}

		public ICommand EditProjectCommand { get; }
		/// <summary>
		/// One selection opens the full editor on CurrentProject. More than one opens a multi-edit
		/// dialog limited to projects the user may edit. Both paths rebuild the filter choice lists
		/// and totals afterwards, even when the dialog is cancelled.
		/// </summary>
		private void EditProjectCommandExecute()
		{
			if (SelectedProjects.Count == 1)
			{
				CollectionView view = Projects.GetView();
				// The editor receives the IDs of the visible projects in their current filtered
				// and sorted order.
				List<Project> list = view.Cast<Project>().ToList();
				using (ProjectViewModel viewModel = new ProjectViewModel(
					CurrentProject.ID,
					list.ConvertAll(x => x.ID)))
				{
					// Runs on the UI thread for each project the editor saves. It reloads that
					// project in place and drops it from the list when its archive state no longer
					// matches. For example, archiving a project while ShowArchive is false removes
					// it.
					viewModel.ItemSaved += (object sender, ItemEventArgs<int> e) =>
					{
						DispatcherWrapper.Default.InvokeIfRequired(() =>
						{
							Project p = this.Projects.FirstOrDefault(x => x.ID == e.Item);
							if (p != null)
							{
								manager.RefreshProject(p);
								manager.LoadProjectDetails(new List<Project>() { p });
								if (p.InArchive != ShowArchive && Projects.Contains(p))
									Projects.Remove(p);
							}
						}, DispatcherPriority.Normal);
					};

					if (ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog() == true)
					{
						viewModel.SaveChanges();
						// Re-evaluates the filter and sort against the edited values without
						// resetting the selection.
						view.Refresh();
					}
				}
			}
			else
			{
				// Projects the user cannot edit are left out silently, so the dialog may receive
				// fewer projects than are selected.
				List<Project> projects = new List<Project>(SelectedProjects.Where(x => manager.CanEditItem(x.ID)));
				MultiEditProjectsViewModel viewModel = new MultiEditProjectsViewModel(manager, projects);
				if (ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog() == true)
				{
					viewModel.ApplyMultiEditValues();
					SaveChanges();

					// Runs only after a confirmed save, so the listed instances pick up the new
					// main info.
					projects.ForEach(x => manager.RefreshProjectMainInfo(x));
				}
			}
			SetFilters();
			UpdateTotals();
		}
		private bool EditProjectCommandCanExecute
		{
			get { return !IsBusy && SelectedProjects.Count > 0; }
		}

		public ICommand CopyProjectCommand { get; }
		/// <summary>
		/// A separate controller loads the full project with details and creates the copy. The new
		/// project is then fetched through the module's own controller before it is listed and made
		/// current. A null copy, a failed save or a missing fetched project all fall through to the
		/// error notification. If the source project is not found, nothing is reported.
		/// </summary>
		private void CopyProjectCommandExecute()
		{
			using (ProjectsController projectsController = new ProjectsController(UserSession.Instance.UserName))
			{
				Project project = projectsController.GetProject(CurrentProject.ID);
				if (project != null)
				{
					projectsController.LoadProjectDetails(new List<Project>() { project });
					Project newProject = projectsController.CopyProject(project);
					if (newProject != null && projectsController.SaveChanges())
					{
						Project showProject = manager.GetProject(newProject.ID);
						if (showProject != null)
						{
							Projects.Add(showProject);
							UserNotificationService.Instance.Notify(ResX.CMS.MessageProjectCopiedInfo, MessageType.Information, false);
							CurrentProject = showProject;
							return;
						}
					}
					UserNotificationService.Instance.Notify(ResX.CMS.MessageProjectNotCopiedInfo, MessageType.Error, false);
				}
			}
		}
		private bool CopyProjectCommandCanExecute
		{
			get { return !IsBusy && CanCopy && CurrentProject != null; }
		}

		public ICommand EditContractsCommand { get; }
		/// <summary>
		/// The contracts dialog is saved after it closes, whatever its result.
		/// </summary>
		private void EditContractsCommandExecute()
		{
			ContractsViewModel viewModel = new ContractsViewModel();
			ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
			viewModel.SaveChanges();
		}
		private bool EditContractsCommandCanExecute
		{
			get { return !IsBusy && CanEdit; }
		}

		public ICommand EditPerformanceCommand { get; }
		/// <summary>
		/// Opens the performance module as a main module rather than a dialog. Its icon is decoded
		/// at a width of 16 pixels and frozen, which makes the bitmap immutable and usable from
		/// other threads.
		/// </summary>
		private void EditPerformanceCommandExecute()
		{
			string uriPath = ModuleTypeHelper.GetIconUri(ModuleType.Performance);
			var bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.UriSource = new Uri(uriPath, UriKind.Absolute);
			bitmap.DecodePixelWidth = 16;
			bitmap.EndInit();
			bitmap.Freeze();

			PerformanceViewModel performanceViewModel = new PerformanceViewModel()
			{
				Title = ModuleTypeHelper.GetName(ModuleType.Performance),
				IconSource = bitmap
			};

			OnStartMainModule(performanceViewModel);
		}
		private bool EditPerformanceCommandCanExecute
		{
			get { return !IsBusy && canEditPerformance; }
		}

		public ICommand AcknowledgePerformanceCommand { get; }
		/// <summary>
		/// Changes are saved only when the dialog returns true.
		/// </summary>
		private void AcknowledgePerformanceCommandExecute()
		{
			AcknowledgmentViewModel viewModel = new AcknowledgmentViewModel();
			if (ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog() == true)
				viewModel.SaveChanges();
		}
		private bool AcknowledgePerformanceCommandCanExecute
		{
			get { return !IsBusy && CanEditAcknowledgment; }
		}

		public ICommand EditProjectAttachmentsCommand { get; }
		/// <summary>
		/// Uses its own controller to load the current project for the attachments dialog. Changes
		/// are saved after the dialog closes, whatever its result.
		/// </summary>
		private void EditProjectAttachmentsCommandExecute()
		{
			ProjectsController controller = new ProjectsController(UserSession.Instance.UserName);
			using (AttachmentsViewModel<Project, ProjectAttachment> viewModel =
				new AttachmentsViewModel<Project, ProjectAttachment>(controller.GetProject(CurrentProject.ID), controller))
			{
				ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
				viewModel.SaveChanges();
			}
		}
		private bool EditProjectAttachmentsCommandCanExecute
		{
			get { return !IsBusy && CanEdit && CurrentProject != null; }
		}

		public ICommand ShowArchiveCommand { get; }
		/// <summary>
		/// The ribbon toggle writes ShowArchive through its setter delegate. This command then
		/// drops the cache and refilters, so the reload uses the new flag.
		/// </summary>
		private void ShowArchiveCommandExecute()
		{
			projects = null;
			OnPropertyChanged(() => Projects);
			DoFilter();
		}
		private bool ShowArchiveCommandCanExecute
		{
			get { return !IsBusy; }
		}

		public ICommand ShowOverviewCommand { get; }
		/// <summary>
		/// Uses the selected projects, or else every loaded project (not only the filtered ones),
		/// keeping only those whose region the user may view in the overview.
		/// </summary>
		private void ShowOverviewCommandExecute()
		{
			List<Project> projects = new List<Project>();
			if (SelectedProjects.Count > 0)
			{
				foreach (Project project in SelectedProjects)
				{
					if (manager.CanShowOverview(project.Region))
					{
						projects.Add(project);
					}
				}
			}
			else
			{
				foreach (Project project in this.Projects)
				{
					if (manager.CanShowOverview(project.Region))
					{
						projects.Add(project);
					}
				}
			}
			ProjectOverviewViewModel viewModel = new ProjectOverviewViewModel(projects);
			ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
		}
		private bool ShowOverviewCommandCanExecute
		{
			get { return !IsBusy && Projects.Any(); }
		}

		public ICommand ExportCommand { get; }
		/// <summary>
		/// Exports only the current project. The can-execute check requires edit rights and export
		/// permission for that project's region.
		/// </summary>
		private void ExportCommandExecute()
		{
			ExportProjectViewModel viewModel = new ExportProjectViewModel(CurrentProject.ID);
			ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
		}
		private bool ExportCommandCanExecute
		{
			get { return !IsBusy && CanEdit && CurrentProject != null && manager.CanExport(CurrentProject.Region); }
		}
		#endregion

		#region Filter
		/// <summary>
		/// A change is passed to RequestFilter instead of calling DoFilter directly.
		/// </summary>
		public string TextFilter
		{
			get { return textFilter; }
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
		/// Each category has a list of offered choices and a list of the user's picks. An empty
		/// pick list puts no restriction on that category.
		/// </summary>
		public ObservableCollection<Contract> FilterContracts { get; }
		public ObservableCollection<Contract> SelectedFilterContracts { get; }

		public ObservableCollection<Country> FilterCountries { get; }
		public ObservableCollection<Country> SelectedFilterCountries { get; }

		public ObservableCollection<ProjectStatus> FilterStatuses { get; }
		public ObservableCollection<ProjectStatus> SelectedFilterStatuses { get; }

		public ObservableCollection<string> FilterCostAccounts { get; }
		public ObservableCollection<string> SelectedFilterCostAccounts { get; }

		public ObservableCollection<Region> FilterRegions { get; }
		public ObservableCollection<Region> SelectedFilterRegions { get; }

		public ObservableCollection<Employee> FilterProjectManagers { get; }
		public ObservableCollection<Employee> SelectedFilterProjectManagers { get; }

		/// <summary>
		/// Changes made before the UI is initialized are ignored. OnUIInitialized applies them all
		/// with its first DoFilter.
		/// </summary>
		private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsUIInitialized)
				DoFilter();
		}

		/// <summary>
		/// Rebuilds each choice list from the projects currently visible in the view. Lists where
		/// the user has picked values are left untouched, so those picks stay available. For
		/// example, with one region picked, the region list keeps all its entries, while the
		/// country list is refilled with only the countries of that region's visible projects. Null
		/// values and blank cost accounts are skipped, and Contains keeps each value once.
		/// </summary>
		public override void SetFilters()
		{
			suspendFilter = true;

			if (SelectedFilterContracts.Count == 0)
				FilterContracts.Clear();

			if (SelectedFilterCountries.Count == 0)
				FilterCountries.Clear();

			if (SelectedFilterStatuses.Count == 0)
				FilterStatuses.Clear();

			if (SelectedFilterCostAccounts.Count == 0)
				FilterCostAccounts.Clear();

			if (SelectedFilterRegions.Count == 0)
				FilterRegions.Clear();

			if (SelectedFilterProjectManagers.Count == 0)
				FilterProjectManagers.Clear();

			CollectionView view = Projects.GetView();
			if (view != null && view.Count > 0)
			{
				foreach (Project project in view)
				{
					if (SelectedFilterContracts.Count == 0 && project.Contract != null && !FilterContracts.Contains(project.Contract))
						FilterContracts.Add(project.Contract);

					if (SelectedFilterCountries.Count == 0 && project.Country != null && !FilterCountries.Contains(project.Country))
						FilterCountries.Add(project.Country);

					if (SelectedFilterStatuses.Count == 0 && project.Status != null && !FilterStatuses.Contains(project.Status))
						FilterStatuses.Add(project.Status);

					if (SelectedFilterCostAccounts.Count == 0 && !string.IsNullOrWhiteSpace(project.CostAccount) && !FilterCostAccounts.Contains(project.CostAccount))
						FilterCostAccounts.Add(project.CostAccount);

					if (SelectedFilterRegions.Count == 0 && project.Region != null && !FilterRegions.Contains(project.Region))
						FilterRegions.Add(project.Region);

					if (SelectedFilterProjectManagers.Count == 0 && project.ProjectManager != null && !FilterProjectManagers.Contains(project.ProjectManager))
						FilterProjectManagers.Add(project.ProjectManager);
				}
			}

			suspendFilter = false;
		}

		/// <summary>
		/// Clears the six pick lists and the text filter with the flag set. Their change
		/// notifications then do not each refilter, and a single DoFilter runs at the end.
		/// </summary>
		public override void RemoveFilters()
		{
			suspendFilter = true;

			SelectedFilterStatuses.Clear();
			SelectedFilterCountries.Clear();
			SelectedFilterCostAccounts.Clear();
			SelectedFilterContracts.Clear();
			SelectedFilterRegions.Clear();
			SelectedFilterProjectManagers.Clear();

			TextFilter = null;

			suspendFilter = false;
			DoFilter();
		}

		/// <summary>
		/// The base DoFilter runs even while suspended. Assigning the predicate makes the view
		/// re-evaluate every project. The selection and current project are then cleared, because
		/// they may refer to projects that are now hidden. Finally the choice lists and totals are
		/// rebuilt from the new visible set.
		/// </summary>
		protected override void DoFilter()
		{
			base.DoFilter();

			if (suspendFilter)
				return;

			suspendFilter = true;
			CollectionView view = Projects.GetView();
			if (view != null)
			{
				view.Filter = Filter;
				OnPropertyChanged(() => Projects);
			}
			suspendFilter = false;
			SelectedProjects.Clear();
			CurrentProject = null;
			SetFilters();
			UpdateTotals();
		}

		/// <summary>
		/// Hides non-projects and deleted projects. Text matches if it is blank or CompareText
		/// matches any of five fields. Each category passes when nothing is picked, or when the
		/// project's value is among the picks. All conditions must hold. For example, with text
		/// "abc" and only status Open picked, a project named "xabc" with status Closed is hidden.
		/// </summary>
		private bool Filter(object obj)
		{
			if (obj is Project project && !project.Deleted)
				if ((string.IsNullOrWhiteSpace(textFilter) ||
					CompareText(project.Name, textFilter) ||
					CompareText(project.CostAccount, textFilter) ||
					CompareText(project.SolicitationNumber, textFilter) ||
					CompareText(project.Description, textFilter) ||
					CompareText(project.ProjectNumber, textFilter)) &&
					(SelectedFilterStatuses.Count <= 0 || SelectedFilterStatuses.Contains(project.Status)) &&
					(SelectedFilterCountries.Count <= 0 || SelectedFilterCountries.Contains(project.Country)) &&
					(SelectedFilterCostAccounts.Count <= 0 || SelectedFilterCostAccounts.Contains(project.CostAccount)) &&
					(SelectedFilterContracts.Count <= 0 || SelectedFilterContracts.Contains(project.Contract)) &&
					(SelectedFilterRegions.Count <= 0 || SelectedFilterRegions.Contains(project.Region)) &&
					(SelectedFilterProjectManagers.Count <= 0 || SelectedFilterProjectManagers.Contains(project.ProjectManager)))
				{
					return true;
				}
			return false;
		}
		#endregion

		#region Column
		/// <summary>
		/// Maps a column type to a text column bound to the matching project property. Unknown
		/// types return null.
		/// </summary>
		protected override DataGridBoundColumn GetColumn(ColumnType columnType)
		{
			DataGridBoundColumn column = null;
			switch (columnType)
			{
				case ColumnType.ID:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("ID")
					};
					break;
				case ColumnType.ProjectContract:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("Contract")
					};
					break;
				case ColumnType.ProjectProjectNumber:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("ProjectNumber")
					};
					break;
				case ColumnType.ProjectSolicitationNumber:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("SolicitationNumber")
					};
					break;
				case ColumnType.ProjectName:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("Name")
					};
					break;
				case ColumnType.ProjectCostAccount:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("CostAccount")
					};
					break;
				case ColumnType.ProjectAmount:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("Amount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new System.Windows.Style(typeof(TextBlock))
					};
					column.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.ProjectTotalAmount:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("TotalAmount") { StringFormat = "{0:n} €", TargetNullValue = "" },
						ElementStyle = new System.Windows.Style(typeof(TextBlock))
					};
					column.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.ProjectStatus:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("Status")
					};
					break;
				case ColumnType.ProjectRegion:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("Region")
					};
					break;
				case ColumnType.ProjectProjectManager:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("ProjectManager")
					};
					break;
				case ColumnType.ProjectAwardDate:
					column = new DataGridTextColumnEx()
					{
						Binding = new Binding("AwardDate") { Converter = new DateConverter() },
						ElementStyle = new System.Windows.Style(typeof(TextBlock))
					};
					column.ElementStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
			}
			return column;
		}
		#endregion 

		#region Totals
		/// <summary>
		/// Recomputed by CalculateTotals. Change notification is raised by UpdateTotals, not by
		/// these setters.
		/// </summary>
		public decimal ProjectAmountsTotal { get; private set; }
		public decimal ModificationAmountsTotal { get; private set; }
		public decimal ProjectTotalAmountsTotal { get; private set; }

		/// <summary>
		/// Marshals to the dispatcher, so it can be called from a background thread as well as
		/// from the UI thread.
		/// </summary>
		private void UpdateTotals()
		{
			DispatcherWrapper.Default.InvokeIfRequired(() =>
			{
				CalculateTotals();
				OnPropertyChanged(() => ProjectAmountsTotal);
				OnPropertyChanged(() => ModificationAmountsTotal);
				OnPropertyChanged(() => ProjectTotalAmountsTotal);
			},
			DispatcherPriority.Normal);
		}

		/// <summary>
		/// Sums over the selected projects when there are any, and otherwise over the visible
		/// projects in view order. For example, two selected projects with Amount 100 and 250 give
		/// ProjectAmountsTotal 350, whatever the filter.
		/// </summary>
		private void CalculateTotals()
		{
			// Starts empty, so all three totals come out zero when there is no view.
			IEnumerable<Project> projects = new List<Project>();
			if (SelectedProjects.Count > 0)
			{
				projects = SelectedProjects.ToList();
			}
			else
			{
				CollectionView view = Projects.GetView();
				if (view != null)
				{
					projects = view.Cast<Project>().ToList();
				}
			}
			// Reset before summing, so repeated calls do not accumulate.
			ProjectAmountsTotal = 0;
			ModificationAmountsTotal = 0;
			ProjectTotalAmountsTotal = 0;
			foreach (Project project in projects)
			{
				ProjectAmountsTotal += project.Amount;
				ModificationAmountsTotal += project.ModificationsAmount;
				ProjectTotalAmountsTotal += project.TotalAmount;
			}
		}
		#endregion

		#region Print
		public ICommand PrintCommand { get; }
		/// <summary>
		/// The report covers the selected projects, or else the visible ones. If no view exists,
		/// projects stays null and is passed on as null. A current project selects the report
		/// overload that also takes its ID. The report's progress events are forwarded to this
		/// module's progress methods while the dialog is open.
		/// </summary>
		private void PrintCommandExecute()
		{
			var companiesFilter = new UserControlProjectCompaniesFilter(manager.GetCompanyCategories());
			var projectFilter = new UserControlProjectFilter();
			List<Project> projects = null;
			if (SelectedProjects != null && SelectedProjects.Count > 0)
			{
				projects = new List<Project>(SelectedProjects);
			}
			else
			{
				CollectionView view = Projects.GetView();
				if (view != null)
				{
					projects = view.Cast<Project>().ToList();
				}
			}
			using (var viewModel = CurrentProject == null
				? new ReportsViewModel(Module, new ProjectsReportController(manager, null, projects, companiesFilter, projectFilter))
				: new ReportsViewModel(Module, CurrentProject.ID, new ProjectsReportController(manager, CurrentProject, projects, companiesFilter, projectFilter)))
			{
				viewModel.StartProgress += (sender, args) => OnProgressStart();
				viewModel.EndProgress += (sender, args) => OnProgressEnd();
				viewModel.Progress += (sender, args) => OnProgress(Convert.ToInt32(args.Progress));
				ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
			}
		}
		/// <summary>
		/// Projects.Count counts every loaded project, including those hidden by the filter.
		/// </summary>
		private bool PrintCommandCanExecute
		{
			get { return !IsBusy && CanPrint && Projects.Count > 0; }        
		}
		#endregion

		#region IRibbonManager
		/// <summary>
		/// Builds the ribbon groups for this module. Toggle states are read once, when the groups
		/// are built. The archive toggle writes ShowArchive through its delegate and also runs
		/// ShowArchiveCommand. The filter-options toggle has no command and only sets
		/// ShowFilterOptions.
		/// </summary>
		public override IList<GroupDefinition> GetRibbonMainTabItems()
		{
			List<GroupDefinition> groups = new List<GroupDefinition>();

			groups.Add(new GroupDefinition(ResX.CMS.Contracts, "Contracts", new RibbonItem[]
			{
				new ButtonDefinition(ResX.CMS.Edit, EditContractsCommand, "Contracts", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.EditContracts, ResX.CMS.EditContractsTooltip)),
			}));

			groups.Add(new GroupDefinition(ResX.CMS.Projects, "Projects", new RibbonItem[]
			{
				new ButtonDefinition(ResX.CMS.Add, AddProjectCommand, "Add", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.AddProject, ResX.CMS.AddProjectTooltip)),
				new ButtonDefinition(ResX.CMS.Remove, DeleteProjectCommand, "Delete", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.RemoveProject, ResX.CMS.RemoveProjectTooltip)),
				new ButtonDefinition(ResX.CMS.Edit, EditProjectCommand, "Edit", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.EditProject, ResX.CMS.EditProjectTooltip)),
				new ButtonDefinition(ResX.CMS.Copy, CopyProjectCommand, "Copy", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.CopyProject, ResX.CMS.CopyProjectTooltip)),
				new ButtonDefinition(ResX.CMS.EditAttachments, EditProjectAttachmentsCommand, "Attachments", RibbonItemSize.Default, ResX.CMS.EditAttachmentsTooltip),
			}));

			groups.Add(new GroupDefinition(ResX.CMS.PerformanceControl, "Performance", new RibbonItem[]
			{
				new ButtonDefinition(ResX.CMS.EditPerformance, EditPerformanceCommand, "Performance", RibbonItemSize.Default, ResX.CMS.EditPerformanceTooltip),
				new ButtonDefinition(ResX.CMS.AcknowledgePerformance, AcknowledgePerformanceCommand, "ReturnAcknowledgment", RibbonItemSize.Default, ResX.CMS.AcknowledgePerformanceTooltip),
			}));

			groups.Add(new GroupDefinition(ResX.CMS.Data, "Database", new RibbonItem[]
			{
				new ToggleButtonDefinition(ResX.CMS.ShowArchive, ShowArchiveCommand, (bool x) => { ShowArchive = x; }, ShowArchive,
					"Archive", RibbonItemSize.Default, ResX.CMS.ShowArchiveTooltip),
				new ButtonDefinition(ResX.CMS.ShowOverview, ShowOverviewCommand, "Overview", RibbonItemSize.Default,
					new TooltipDefinition(ResX.CMS.ShowProjectOverview, ResX.CMS.ShowOverviewTooltip)),
				new ButtonDefinition(ResX.CMS.Export, ExportCommand, "WebExport", RibbonItemSize.Default, ResX.CMS.ExportTooltip),
				new ButtonDefinition(ResX.CMS.EditVisibleColumns, base.EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, ResX.CMS.EditVisibleColumnsTooltip),
				new ButtonDefinition(ResX.CMS.ResetColumnWidths, base.ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, ResX.CMS.ResetColumnWidthsTooltip),
				new ButtonDefinition(ResX.CMS.Refresh, RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, ResX.CMS.RefreshTooltip),
			}));

			groups.Add(new GroupDefinition(ResX.CMS.Print, "Printer", new RibbonItem[]
			{
				new ButtonDefinition(ResX.CMS.Reports, PrintCommand, "Printer", RibbonItemSize.Default, ResX.CMS.ReportsTooltip),
			}));

			groups.Add(new GroupDefinition(ResX.CMS.Filters, "Filter", new RibbonItem[]
			{
				new ButtonDefinition(ResX.CMS.Edit, base.EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller,
					new TooltipDefinition(ResX.CMS.EditFilters, ResX.CMS.EditFiltersTooltip)),
				new ToggleButtonDefinition(ResX.CMS.Options, null, (bool x) => { ShowFilterOptions = x; }, ShowFilterOptions,
					"FilterOptions", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(ResX.CMS.FilterOptions, ResX.CMS.FilterOptionsTooltip)),
				new ButtonDefinition(ResX.CMS.Remove, base.RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller,
					new TooltipDefinition(ResX.CMS.RemoveFilters, ResX.CMS.RemoveFiltersTooltip)),
			}));

			return groups;
		}
		#endregion
	}
}

using CMS.Controllers;
using CMS.Controllers.Acquisition;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Log;
using CMS.Model;
using CMS.Tools.Collections;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.Views.Reports;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;
using ES.Tools.UI;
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
using Resources = CMS.ResX.CMS;

namespace CMS.ViewModels.Acquisition
{
	/// <summary>
	/// Acquisition view model.
	/// </summary>
	public class AcquisitionViewModel : ModuleViewModelBase<AcquisitionController>
	{
		/// <summary>
		/// The current opportunity.
		/// </summary>
		private Opportunity currentOpportunity;

		/// <summary>
		/// The collection of opportunities.
		/// </summary>
		private BulkObservableCollection<Opportunity> opportunities;

		/// <summary>
		/// The collection of selected opportunities.
		/// </summary>
		private ObservableCollection<Opportunity> selectedOpportunities;

		private ObservableCollection<OpportunityStatus> filterStatuscollection;
		private ObservableCollection<OpportunityStatus> selectedFilterStatuscollection;

		private ObservableCollection<Country> filterCountrycollection;
		private ObservableCollection<Country> selectedFilterCountrycollection;

		private ObservableCollection<string> filterClientcollection;
		private ObservableCollection<string> selectedFilterClientcollection;

		private ObservableCollection<BuildingType> filterBuildingTypeCollection;
		private ObservableCollection<BuildingType> selectedFilterBuildingTypeCollection;

		private ObservableCollection<Employee> filterProjectManagerCollection;
		private ObservableCollection<Employee> selectedFilterProjectManagerCollection;

		private ObservableCollection<ContractType> filterContractTypeCollection;
		private ObservableCollection<ContractType> selectedFilterContractTypeCollection;

		private ObservableCollection<TenderType> filterTenderTypeCollection;
		private ObservableCollection<TenderType> selectedFilterTenderTypeCollection;

		/// <summary>
		/// The status of the change show filter options button
		/// </summary>
		private bool showFilterOptions;

		/// <summary>
		/// Flag - if true - refreshing the items of the filter collection is suspended.
		/// </summary>
		private bool suspendFilter;

		/// <summary>
		/// The filter text.
		/// </summary>
		private string textFilter;

		/// <summary>
		/// Initializes a new instance of the acquisition view model.
		/// </summary>
		public AcquisitionViewModel() : base(new AcquisitionController(UserSession.Instance.UserName))
		{
			// The edit right is read once, when the view model is created, and CanEdit has no
			// setter, so rights are not checked again later.
			CanEdit = manager.CanEdit(null);
			ShowArchive = false;
			RefreshCommand = new ActionCommand(param => RefreshCommandExecute(), param => RefreshCommandCanExecute);
			AddOpportunityCommand = new ActionCommand(param => AddOpportunityCommandExecute(), param => AddOpportunityCommandCanExecute);
			DeleteOpportunityCommand = new ActionCommand(param => DeleteOpportunityCommandExecute(), param => DeleteOpportunityCommandCanExecute);
			EditOpportunityCommand = new ActionCommand(param => EditOpportunityCommandExecute(), param => EditOpportunityCommandCanExecute);
			CopyOpportunityCommand = new ActionCommand(param => CopyOpportunityCommandExecute(), param => CopyOpportunityCommandCanExecute);
			EditAttachmentsCommand = new ActionCommand(param => EditAttachmentsCommandExecute(), param => EditAttachmentsCommandCanExecute);
			MoveOpportunityToProjectCommand = new ActionCommand(param => MoveOpportunityToProjectCommandExecute(), param => MoveOpportunityToProjectCommandCanExecute);
			ShowArchiveCommand = new ActionCommand(param => ShowArchiveCommandExecute(), param => ShowArchiveCommandCanExecute);
			PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);

			// Sort the status filter collection by order
			FilterStatus = new ObservableCollection<OpportunityStatus>();
			// A sort on the collection's view orders the displayed options but leaves the
			// collection itself in insertion order.
			FilterStatus.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));

			// Sort the country filter collection by order
			FilterCountries = new ObservableCollection<Country>();
			FilterCountries.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));

			// Sort the client filter collection by clientname
			FilterClients = new ObservableCollection<string>();
			// An empty SortDescription sorts the items by themselves, so strings sort
			// alphabetically and the other types by their own comparison.
			FilterClients.GetView().SortDescriptions.Add(new SortDescription());

			// Sort the buildingtype filter collection by order
			FilterBuildingTypes = new ObservableCollection<BuildingType>();
			FilterBuildingTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));

			// Sort the projectmanager filter collection by its items
			FilterProjectManagers = new ObservableCollection<Employee>();
			FilterProjectManagers.GetView().SortDescriptions.Add(new SortDescription());

			// Sort the contracttype filter collection by its items
			FilterContractTypes = new ObservableCollection<ContractType>();
			FilterContractTypes.GetView().SortDescriptions.Add(new SortDescription());

			// Sort the tendertype filter collection by its items
			FilterTenderTypes = new ObservableCollection<TenderType>();
			FilterTenderTypes.GetView().SortDescriptions.Add(new SortDescription());

			this.SelectedFilterStatus = new ObservableCollection<OpportunityStatus>();
			// All selection collections share one handler, so changing the selection in any filter
			// runs the whole filter again.
			this.SelectedFilterStatus.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterCountries = new ObservableCollection<Country>();
			this.SelectedFilterCountries.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterClients = new ObservableCollection<string>();
			this.SelectedFilterClients.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterBuildingTypes = new ObservableCollection<BuildingType>();
			this.SelectedFilterBuildingTypes.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterProjectManagers = new ObservableCollection<Employee>();
			this.SelectedFilterProjectManagers.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterContractTypes = new ObservableCollection<ContractType>();
			this.SelectedFilterContractTypes.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterTenderTypes = new ObservableCollection<TenderType>();
			this.SelectedFilterTenderTypes.CollectionChanged += SelectedFilter_CollectionChanged;

			// Sort the region filter collection by its items
			FilterRegions = new ObservableCollection<Region>();
			FilterRegions.GetView().SortDescriptions.Add(new SortDescription());

			// Sort the awardedcompanies filter collection by name
			FilterAwardedCompanies = new ObservableCollection<string>();
			FilterAwardedCompanies.GetView().SortDescriptions.Add(new SortDescription());

			this.SelectedFilterRegions = new ObservableCollection<Region>();
			this.SelectedFilterRegions.CollectionChanged += SelectedFilter_CollectionChanged;

			this.SelectedFilterAwardedCompanies = new ObservableCollection<string>();
			this.SelectedFilterAwardedCompanies.CollectionChanged += SelectedFilter_CollectionChanged;
		}

		/// <summary>
		/// Gets a value indicating whether the current user can edit the acquisition module.
		/// </summary>
		public bool CanEdit { get; }

		/// <summary>
		/// Gets or sets the visibility of the filter option columns.
		/// </summary>
		public bool ShowFilterOptions
		{
			get => showFilterOptions;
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
		/// Gets the bulk observable collection of opportunities.
		/// </summary>
		public BulkObservableCollection<Opportunity> Opportunities
		{
			get
			{
				if (opportunities == null)
				{
					// The first access loads every opportunity from the controller, archived ones
					// only when ShowArchive is set, and keeps the list cached until the field is
					// reset to null.
					IsBusy = true;
					opportunities = new BulkObservableCollection<Opportunity>();
					// AddRange fills the list in one bulk operation instead of adding the items
					// one at a time.
					opportunities.AddRange(manager.GetOpportunities(ShowArchive));
					UpdateTotals();
					IsBusy = false;
				}
				return opportunities;
			}
		}

		/// <summary>
		/// Gets or sets the current opportunity.
		/// </summary>
		public Opportunity CurrentOpportunity
		{
			get => currentOpportunity;
			set
			{
				if (currentOpportunity != value)
				{
					currentOpportunity = value;
					this.OnPropertyChanged(() => CurrentOpportunity);
					// The totals are recalculated whenever the current opportunity changes.
					UpdateTotals();
				}
			}
		}

		/// <summary>
		/// Gets the collection of selected opportunities.
		/// </summary>
		public ObservableCollection<Opportunity> SelectedOpportunities
		{
			get
			{
				if (selectedOpportunities == null)
				{
					selectedOpportunities = new ObservableCollection<Opportunity>();
					// Any change to the selection recalculates the totals, because the totals
					// cover the selected rows whenever there are any.
					selectedOpportunities.CollectionChanged += (_, __) => UpdateTotals();
				}
				return selectedOpportunities;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show archive].
		/// </summary>
		public bool ShowArchive { get; set; }

		/// <summary>
		/// Gets the module type.
		/// </summary>
		public override ModuleType Module => ModuleType.Acquisition;

		/// <summary>
		/// Gets a value indicating whether this instance can print.
		/// </summary>
		/// <value><c>true</c> if this instance can print; otherwise, <c>false</c>.</value>
		private bool CanPrint => SelectedOpportunities.Count > 0 ? SelectedOpportunities.Any(x => manager.CanPrint(x.Region)) : Opportunities.Any(x => manager.CanPrint(x.Region));

		#region Refresh Command
		/// <summary>
		/// Refreshes items.
		/// </summary>
		public ICommand RefreshCommand { get; }

		/// <summary>
		/// Executes the refresh command.
		/// Refresh items.
		/// </summary>
		private void RefreshCommandExecute()
		{
			// Filters are removed before the controller is replaced, so the DoFilter pass that
			// follows runs with an empty selection.
			RemoveFilters();
			SetManager(new AcquisitionController(UserSession.Instance.UserName));
			// Setting the field to null makes the Opportunities getter load the list again from
			// the new controller on next access.
			opportunities = null;
			// The backing field is set directly, so no change notification and no totals update
			// happen before the list is reloaded.
			currentOpportunity = null;
			OnPropertyChanged(() => Opportunities);
			// DoFilter reads Opportunities, which reloads the list and attaches the filter to the
			// new view.
			DoFilter();
		}

		/// <summary>
		/// Gets a value indicating whether the refresh command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the refresh command can be executed; otherwise, <c>false</c>.
		/// </value>
		private static bool RefreshCommandCanExecute => true;
		#endregion

		#region Add Command
		/// <summary>
		/// Adds new item.
		/// </summary>
		public ICommand AddOpportunityCommand { get; }

		/// <summary>
		/// Executes the add command.
		/// Adds a new opportunity to the data base and edit its values. 
		/// </summary>
		private void AddOpportunityCommandExecute()
		{
			using (OpportunityViewModel opportunityViewModel = new OpportunityViewModel())
			{
				// Only a confirmed dialog saves; cancelling reverts the changes made in the
				// dialog's own view model.
				if (ViewFactory.Instance.CreateView(opportunityViewModel, true).ShowDialog() == true)
				{
					opportunityViewModel.SaveChanges();
					// The saved opportunity is fetched again through this screen's controller so
					// the list holds an instance tracked by that controller and not the dialog's
					// copy.
					Opportunity opportunity = manager.GetOpportunity(opportunityViewModel.CurrentOpportunity.ID);
					if (opportunity != null)
					{
						manager.LoadOpportunityDetails(new List<Opportunity> { opportunity });
						// The new item is added only if its archive state matches the current
						// view, so it does not appear in the wrong list.
						if (opportunity.InArchive == ShowArchive)
							Opportunities.Add(opportunity);
						SetFilters();
						CurrentOpportunity = opportunity;
					}
				}
				else
					opportunityViewModel.RevertChanges();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the add command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the add command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool AddOpportunityCommandCanExecute => !IsBusy && CanEdit;
		#endregion

		#region Delete Command
		/// <summary>
		/// Deletes an item.
		/// </summary>
		public ICommand DeleteOpportunityCommand { get; }

		/// <summary>
		/// Executes the delete command.
		/// Remove an opportunity from the data base.
		/// </summary>
		private void DeleteOpportunityCommandExecute()
		{
			if (UserNotificationService.Instance.Notify(Resources.MessageDeleteOpportunitiesQuestion, MessageType.Question) == true)
			{
				// The selection is copied to a list because removing items from Opportunities can
				// change SelectedOpportunities while the loop runs.
				foreach (Opportunity opportunity in SelectedOpportunities.ToList())
				{
					manager.DeleteOpportunity(opportunity);
					// Saving after every delete commits each removal separately, so a failure
					// partway through leaves the earlier deletions saved.
					manager.SaveChanges();
					Opportunities.Remove(opportunity);
				}
				SetFilters();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the delete command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the delete command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool DeleteOpportunityCommandCanExecute => !IsBusy && CanEdit && SelectedOpportunities.Count > 0;
		#endregion

		#region Edit Command
		/// <summary>
		/// Modify an item.
		/// </summary>
		public ICommand EditOpportunityCommand { get; }

		/// <summary>
		/// Executes the edit command.
		/// Edit the values of the selected opportunities.
		/// </summary>
		private void EditOpportunityCommandExecute()
		{
			// With exactly one selected row, the single-item editor is used; with more than one,
			// the multi-edit dialog is used.
			if (SelectedOpportunities.Count == 1)
			{
				var collectionView = Opportunities.GetView();
				// The IDs of the filtered rows, in display order, are handed to the editor,
				// presumably so it can step through the visible rows.
				List<Opportunity> filteredOpportunities = collectionView.Cast<Opportunity>().ToList();
				using (OpportunityViewModel opportunityViewModel = new OpportunityViewModel(CurrentOpportunity.ID, filteredOpportunities.ConvertAll(x => x.ID)))
				{
					opportunityViewModel.ItemSaved += (sender, e) =>
					{
						// A saved item is refreshed on the UI thread, and the list is modified
						// from that thread as well.
						DispatcherWrapper.Default.InvokeIfRequired(() =>
						{
							Opportunity opportunity = Opportunities.FirstOrDefault(x => x.ID == e.Item);
							if (opportunity != null)
							{
								manager.RefreshOpportunity(opportunity);
								manager.LoadOpportunityDetails(new List<Opportunity> { opportunity });
								// If an edit changed the archive state, the item is taken out of
								// the list currently shown.
								if (opportunity.InArchive != ShowArchive && Opportunities.Contains(opportunity))
									Opportunities.Remove(opportunity);
							}
						}, DispatcherPriority.Normal);
					};
					if (ViewFactory.Instance.CreateView(opportunityViewModel, true).ShowDialog() == true)
					{
						opportunityViewModel.SaveChanges();
					}
				}
				// check if current opportunity should still be visible with current filter settings
				collectionView.Refresh();
			}
			else
			{
				// Only opportunities the controller allows to be edited are included in the
				// multi-edit; the rest of the selection is left unchanged.
				List<Opportunity> selectedOpportunities = new List<Opportunity>(this.SelectedOpportunities.Where(x => manager.CanEditItem(x.ID)));

				MultiEditOpportunitiesViewModel editItems = new MultiEditOpportunitiesViewModel(manager, selectedOpportunities);
				if (ViewFactory.Instance.CreateView(editItems, true).ShowDialog() == true)
				{
					editItems.ApplyMultiEditValues();
					SaveChanges();
					selectedOpportunities.ForEach(x => manager.RefreshOpportunityMainInfo(x));
				}
			}

			SetFilters();
			UpdateTotals();
		}

		/// <summary>
		/// Gets a value indicating whether the edit  command
		/// can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the edit command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool EditOpportunityCommandCanExecute => !IsBusy && SelectedOpportunities.Count > 0;
		#endregion

		#region Copy Command
		/// <summary>
		/// Copies the opportunity.
		/// </summary>
		public ICommand CopyOpportunityCommand { get; }

		/// <summary>
		/// Executes the copy command.
		/// Copy the selected opportunity.
		/// </summary>
		private void CopyOpportunityCommandExecute()
		{
			// A separate controller reads and copies the source, and the copy is then fetched
			// again through this screen's controller before it is added to the list.
			using (AcquisitionController acquisitionController = new AcquisitionController(UserSession.Instance.UserName))
			{
				Opportunity source = acquisitionController.GetOpportunity(CurrentOpportunity.ID);
				if (source != null)
				{
					acquisitionController.LoadOpportunityDetails(new List<Opportunity> { source });
					Opportunity copy = acquisitionController.CopyOpportunity(source);
					// Success requires both a copy and a successful save; every other path falls
					// through to the error message.
					if (copy != null && acquisitionController.SaveChanges())
					{
						Opportunity opportunity = manager.GetOpportunity(copy.ID);
						if (opportunity != null)
						{
							Opportunities.Add(opportunity);
							UserNotificationService.Instance.Notify(Resources.MessageOpportunityCopiedInfo, MessageType.Info);
							CurrentOpportunity = opportunity;
							return;
						}
					}
				}
				UserNotificationService.Instance.Notify(Resources.MessageOpportunityNotCopiedInfo, MessageType.Error);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the copy command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the copy command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool CopyOpportunityCommandCanExecute => !IsBusy && CanEdit && CurrentOpportunity != null;
		#endregion

		#region Edit Attachments Command
		/// <summary>
		/// Edits the attachments of the opportunity.
		/// </summary>
		public ICommand EditAttachmentsCommand { get; }

		/// <summary>
		/// Executes the edit attachments command.
		/// Add and remove attachments from the selected opportunity.
		/// </summary>
		private void EditAttachmentsCommandExecute()
		{
			// The attachments dialog gets its own controller, and changes are saved after the
			// dialog closes whatever its result.
			AcquisitionController controller = new AcquisitionController(UserSession.Instance.UserName);
			using (AttachmentsViewModel<Opportunity, OpportunityAttachment> attachmentViewModel = new AttachmentsViewModel<Opportunity, OpportunityAttachment>(controller.GetOpportunity(CurrentOpportunity.ID), controller))
			{
				ViewFactory.Instance.CreateView(attachmentViewModel, true).ShowDialog();
				attachmentViewModel.SaveChanges();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the edit attachments command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the edit attachments command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool EditAttachmentsCommandCanExecute => !IsBusy && CanEdit && CurrentOpportunity != null;
		#endregion

		#region Move opportunity command
		/// <summary>
		/// Moves the opportunity to project.
		/// </summary>
		public ICommand MoveOpportunityToProjectCommand { get; }

		/// <summary>
		/// Executes the move opportunity to project command.
		/// Change the selected opportunity into a project.
		/// </summary>
		private void MoveOpportunityToProjectCommandExecute()
		{
			// The conversion uses a separate controller so its save does not commit pending
			// changes held by this screen's controller.
			using (AcquisitionController acquisitionController = new AcquisitionController(UserSession.Instance.UserName))
			{
				// Open dialog, where user can set some necessary data for the project
				EnterProjectDataViewModel enterProjectDataViewModel = new EnterProjectDataViewModel(acquisitionController.GetContracts(), CurrentOpportunity.ProjectNumber, CurrentOpportunity.SolicitationNumber, CurrentOpportunity.Converted);
				if (ViewFactory.Instance.CreateView(enterProjectDataViewModel, true).ShowDialog() == true)
				{
					// Get fresh opportunity of the selected item
					Opportunity opportunity = acquisitionController.GetOpportunity(CurrentOpportunity.ID);
					if (opportunity != null)
					{
						LogBook.Instance.Add("Starting MoveOpportunityToProject.", LogDetail.Debug);

						// Move the opportunity into the project tables
						Project project = acquisitionController.MoveOpportunityToProject(opportunity, enterProjectDataViewModel.CostAccount, enterProjectDataViewModel.ProjectNumber, enterProjectDataViewModel.SolicitationNumber, enterProjectDataViewModel.SelectedContract);
						if (acquisitionController.SaveChanges() && project != null)
						{
							UserNotificationService.Instance.Notify(Resources.MessageOpportunityConvertedInfo, MessageType.Info);
							// Only the in-memory current item is marked as converted; the list is
							// not reloaded.
							CurrentOpportunity.Converted = true;
						}
						else
							UserNotificationService.Instance.Notify(Resources.MessageOpportunityNotConvertedInfo, MessageType.Error);
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the move opportunity to project command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the move opportunity to project command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool MoveOpportunityToProjectCommandCanExecute => !IsBusy && CanEdit && CurrentOpportunity != null;
		#endregion

		#region Show Archive Command
		/// <summary>
		/// Shows the archive.
		/// </summary>
		public ICommand ShowArchiveCommand { get; }

		/// <summary>
		/// Executes the show archive command.
		/// Toggle button for displaying the archive.
		/// </summary>
		private void ShowArchiveCommandExecute()
		{
			// The getter reloads the list using ShowArchive, which the ribbon toggle has already
			// set before this command runs.
			opportunities = null;
			OnPropertyChanged(() => Opportunities);
			DoFilter();
		}

		/// <summary>
		/// Gets a value indicating whether the show archive command can be executed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the show archive command can be executed; otherwise, <c>false</c>.
		/// </value>
		private bool ShowArchiveCommandCanExecute => !IsBusy;
		#endregion

		#region Search Filter
		/// <summary>
		/// Gets the collection of filter opportunitystatus.
		/// </summary>
		public ObservableCollection<OpportunityStatus> FilterStatus
		{
			get
			{
				return filterStatuscollection;
			}
			private set
			{
				filterStatuscollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter opportunitystatus.
		/// </summary>
		public ObservableCollection<OpportunityStatus> SelectedFilterStatus
		{
			get
			{
				return selectedFilterStatuscollection;
			}
			private set
			{
				selectedFilterStatuscollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter country.
		/// </summary>
		public ObservableCollection<Country> FilterCountries
		{
			get
			{
				return filterCountrycollection;
			}
			private set
			{
				filterCountrycollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter country.
		/// </summary>
		public ObservableCollection<Country> SelectedFilterCountries
		{
			get
			{
				return selectedFilterCountrycollection;
			}
			private set
			{
				selectedFilterCountrycollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter client.
		/// </summary>
		public ObservableCollection<string> FilterClients
		{
			get
			{
				return filterClientcollection;
			}
			private set
			{
				filterClientcollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter client.
		/// </summary>
		public ObservableCollection<string> SelectedFilterClients
		{
			get
			{
				return selectedFilterClientcollection;
			}
			private set
			{
				selectedFilterClientcollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter buildingtype.
		/// </summary>
		public ObservableCollection<BuildingType> FilterBuildingTypes
		{
			get
			{
				return filterBuildingTypeCollection;
			}
			private set
			{
				filterBuildingTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter buildingtype.
		/// </summary>
		public ObservableCollection<BuildingType> SelectedFilterBuildingTypes
		{
			get
			{
				return selectedFilterBuildingTypeCollection;
			}
			private set
			{
				selectedFilterBuildingTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter projectmanager.
		/// </summary>
		public ObservableCollection<Employee> FilterProjectManagers
		{
			get
			{
				return filterProjectManagerCollection;
			}
			private set
			{
				filterProjectManagerCollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter prjoectmanager.
		/// </summary>
		public ObservableCollection<Employee> SelectedFilterProjectManagers
		{
			get
			{
				return selectedFilterProjectManagerCollection;
			}
			private set
			{
				selectedFilterProjectManagerCollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter contract type.
		/// </summary>
		public ObservableCollection<ContractType> FilterContractTypes
		{
			get
			{
				return filterContractTypeCollection;
			}
			private set
			{
				filterContractTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter contract types.
		/// </summary>
		public ObservableCollection<ContractType> SelectedFilterContractTypes
		{
			get
			{
				return selectedFilterContractTypeCollection;
			}
			private set
			{
				selectedFilterContractTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter tender type.
		/// </summary>
		public ObservableCollection<TenderType> FilterTenderTypes
		{
			get
			{
				return filterTenderTypeCollection;
			}
			private set
			{
				filterTenderTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the selected filter tender types.
		/// </summary>
		public ObservableCollection<TenderType> SelectedFilterTenderTypes
		{
			get
			{
				return selectedFilterTenderTypeCollection;
			}
			private set
			{
				selectedFilterTenderTypeCollection = value;
			}
		}

		/// <summary>
		/// Gets the collection of filter regions.
		/// </summary>
		public ObservableCollection<Region> FilterRegions { get; private set; }

		/// <summary>
		/// Gets the selected filter regions.
		/// </summary>
		public ObservableCollection<Region> SelectedFilterRegions { get; private set; }

		/// <summary>
		/// Gets the collection of filter awardedcompanies.
		/// </summary>
		public ObservableCollection<string> FilterAwardedCompanies { get; private set; }

		/// <summary>
		/// Gets the selected filter awardedcompanies.
		/// </summary>
		public ObservableCollection<string> SelectedFilterAwardedCompanies { get; private set; }

		/// <summary>
		/// Gets or sets the filter text.
		/// </summary>
		public string TextFilter
		{
			get => textFilter;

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
		/// Applies the set filter.
		/// </summary>
		protected override void OnUIInitialized()
		{
			DoFilter();
		}

		private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Before the UI is initialized, selection changes are ignored, and OnUIInitialized
			// then applies the filter once.
			if (IsUIInitialized)
			{
				DoFilter();
			}
		}

		/// <summary>
		/// Sets the items of the filters to current items.
		/// </summary>
		public override void SetFilters()
		{
			// suspend the filter so that it does not run while the commands are executed
			suspendFilter = true;

			// remove entries of filters if nothing is selected
			if (SelectedFilterStatus.Count == 0)
			{
				FilterStatus.Clear();
			}
			if (SelectedFilterCountries.Count == 0)
			{
				FilterCountries.Clear();
			}
			if (SelectedFilterClients.Count == 0)
			{
				FilterClients.Clear();
			}
			if (SelectedFilterBuildingTypes.Count == 0)
			{
				FilterBuildingTypes.Clear();
			}
			if (SelectedFilterProjectManagers.Count == 0)
			{
				FilterProjectManagers.Clear();
			}
			if (SelectedFilterContractTypes.Count == 0)
			{
				FilterContractTypes.Clear();
			}
			if (SelectedFilterTenderTypes.Count == 0)
			{
				FilterTenderTypes.Clear();
			}
			if (SelectedFilterRegions.Count == 0)
			{
				FilterRegions.Clear();
			}
			if (SelectedFilterAwardedCompanies.Count == 0)
			{
				FilterAwardedCompanies.Clear();
			}

			CollectionView view = this.Opportunities.GetView();
			if (view != null)
			{
				// The view is copied to a list first because the option lists change inside the
				// loop, and the view must not be enumerated while other collections are being
				// modified.
				foreach (Opportunity oppo in view.OfType<Opportunity>().ToList())
				{
					if (SelectedFilterStatus.Count == 0 && oppo.Status != null && !FilterStatus.Contains(oppo.Status))
					{
						FilterStatus.Add(oppo.Status);
					}
					if (SelectedFilterCountries.Count == 0 && oppo.Country != null && !FilterCountries.Contains(oppo.Country))
					{
						FilterCountries.Add(oppo.Country);
					}
					if (SelectedFilterClients.Count == 0 && !string.IsNullOrEmpty(oppo.Client) && !FilterClients.Contains(oppo.Client))
					{
						FilterClients.Add(oppo.Client);
					}
					if (SelectedFilterBuildingTypes.Count == 0)
					{
						// An opportunity can have several building types, and each of them is
						// added as a separate option.
						foreach (BuildingType type in oppo.BuildingTypes)
						{
							if (!FilterBuildingTypes.Contains(type))
							{
								FilterBuildingTypes.Add(type);
							}
						}
					}
					if (SelectedFilterProjectManagers.Count == 0 && oppo.ProjectManager != null && !FilterProjectManagers.Contains(oppo.ProjectManager))
					{
						FilterProjectManagers.Add(oppo.ProjectManager);
					}
					if (SelectedFilterContractTypes.Count == 0 && oppo.ContractType != null && !FilterContractTypes.Contains(oppo.ContractType))
					{
						FilterContractTypes.Add(oppo.ContractType);
					}
					if (SelectedFilterTenderTypes.Count == 0 && oppo.TenderType != null && !FilterTenderTypes.Contains(oppo.TenderType))
					{
						FilterTenderTypes.Add(oppo.TenderType);
					}
					if (SelectedFilterRegions.Count == 0 && oppo.Region != null && !FilterRegions.Contains(oppo.Region))
					{
						FilterRegions.Add(oppo.Region);
					}
					if (SelectedFilterAwardedCompanies.Count == 0 && !string.IsNullOrWhiteSpace(oppo.AwardedCompany) && !FilterAwardedCompanies.Contains(oppo.AwardedCompany))
					{
						FilterAwardedCompanies.Add(oppo.AwardedCompany);
					}
				}
			}

			// enable the filter again
			suspendFilter = false;
		}

		/// <summary>
		/// Removes all applied filters
		/// </summary>
		public override void RemoveFilters()
		{
			// suspend the filter so that it does not run while the commands are executed
			suspendFilter = true;

			SelectedFilterStatus.Clear();
			SelectedFilterCountries.Clear();
			SelectedFilterClients.Clear();
			SelectedFilterBuildingTypes.Clear();
			SelectedFilterProjectManagers.Clear();
			SelectedFilterContractTypes.Clear();
			SelectedFilterTenderTypes.Clear();
			SelectedFilterRegions.Clear();
			SelectedFilterAwardedCompanies.Clear();

			// Setting TextFilter calls RequestFilter while the flag is still raised, and DoFilter
			// is then called once explicitly after the flag has been cleared.
			TextFilter = null;
			// The flag must be cleared before DoFilter, which otherwise returns at once because of
			// the suspend check.
			suspendFilter = false;

			DoFilter();
		}

		/// <summary>
		/// Filters the collection.
		/// </summary>
		protected override void DoFilter()
		{
			// The base filter logic runs before the suspend check, so it still executes while
			// SetFilters or RemoveFilters hold the flag.
			base.DoFilter();
			if (suspendFilter) return;
			// The flag is raised again here so that refreshing the view and reassigning the filter
			// cannot trigger a nested DoFilter through the selection handlers.
			suspendFilter = true;

			CollectionView view = this.Opportunities.GetView();
			if (view != null)
			{
				view.Filter = Filter;
				this.OnPropertyChanged(() => this.Opportunities);
			}
			this.suspendFilter = false;
			// Clearing the selection after filtering keeps items hidden by the new filter from
			// staying selected and counted in the totals or the print set.
			SelectedOpportunities.Clear();
			CurrentOpportunity = null;
			// The filter option lists are rebuilt from the visible rows only, so each list offers
			// just the values that still occur after filtering.
			SetFilters();
			UpdateTotals();
		}

		/// <summary>
		/// Checks if an object can be put into the filtered collection.
		/// </summary>
		/// <param name="obj">The object to check.</param>
		/// <returns></returns>
		private bool Filter(object obj)
		{
			Opportunity item = obj as Opportunity;
			if (item != null)
			{
				// Check if the text filter matches
				if (string.IsNullOrWhiteSpace(textFilter) || CompareText(item.Description, textFilter) || CompareText(item.Name, textFilter) || CompareText(item.ProjectNumber, textFilter) ||
					CompareText(item.SolicitationNumber, textFilter) || CompareText(item.CalculationNumber, textFilter))
				{
					// 1. Opportunity Status
					if (SelectedFilterStatus.Count <= 0 || SelectedFilterStatus.Contains(item.Status))
					{
						// 2. Opportunity Country
						if (SelectedFilterCountries.Count <= 0 || SelectedFilterCountries.Contains(item.Country))
						{
							// 3. Opportunity Client
							if (SelectedFilterClients.Count <= 0 || SelectedFilterClients.Contains(item.Client))
							{
								// 4. Opportunity Building Types
								if (SelectedFilterBuildingTypes.Count <= 0 || SelectedFilterBuildingTypes.Any(x => item.BuildingTypes.Contains(x)))
								{
									// 6. Opportunity ProjectManager
									if (SelectedFilterProjectManagers.Count <= 0 || SelectedFilterProjectManagers.Contains(item.ProjectManager))
									{
										// 7. Opportunity Contract Type
										if (SelectedFilterContractTypes.Count <= 0 || SelectedFilterContractTypes.Contains(item.ContractType))
										{
											// 8. Opportunity Tender Type
											if (SelectedFilterTenderTypes.Count <= 0 || SelectedFilterTenderTypes.Contains(item.TenderType))
											{
												// 9. Opportunity Awarded Company
												if (SelectedFilterAwardedCompanies.Count <= 0 || SelectedFilterAwardedCompanies.Contains(item.AwardedCompany))
												{
													// 10. Opportunity Region
													if (SelectedFilterRegions.Count <= 0 || SelectedFilterRegions.Contains(item.Region))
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
				}
			}
			// Objects that are not opportunities, and opportunities that fail any check, are
			// excluded.
			return false;
		}
		#endregion

		/// <summary>
		/// Gets the column.
		/// </summary>
		/// <param name="columnType">Type of the column.</param>
		/// <returns></returns>
		protected override DataGridBoundColumn GetColumn(ColumnType columnType)
		{
			DataGridBoundColumn column = null;
			switch (columnType)
			{
				case ColumnType.ID:
					column = new DataGridTextColumnEx() { Binding = new Binding("ID") };
					break;
				case ColumnType.ProjectNumber:
					column = new DataGridTextColumnEx() { Binding = new Binding("ProjectNumber") };
					break;
				case ColumnType.SolicitationNumber:
					column = new DataGridTextColumnEx() { Binding = new Binding("SolicitationNumber") };
					break;
				case ColumnType.CalculationNumber:
					column = new DataGridTextColumnEx() { Binding = new Binding("CalculationNumber") };
					break;
				case ColumnType.Name:
					column = new DataGridTextColumnEx() { Binding = new Binding("Name") };
					break;
				case ColumnType.Country:
					column = new DataGridTextColumnEx() { Binding = new Binding("Country") };
					break;
				case ColumnType.Town:
					column = new DataGridTextColumnEx() { Binding = new Binding("Town") };
					break;
				case ColumnType.ContractType:
					column = new DataGridTextColumnEx() { Binding = new Binding("ContractType") };
					break;
				case ColumnType.TenderType:
					column = new DataGridTextColumnEx() { Binding = new Binding("TenderType") };
					break;
				case ColumnType.SubmissionDate:
					column = new DataGridTextColumnEx() { Binding = new Binding("SubmissionDate") { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
				case ColumnType.SubmissionTime:
					column = new DataGridTextColumnEx() { Binding = new Binding("SubmissionTime") };
					break;
				case ColumnType.BidValidity:
					column = new DataGridTextColumnEx() { Binding = new Binding("BidValidity") { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
					break;
				case ColumnType.Status:
					column = new DataGridTextColumnEx() { Binding = new Binding("Status") };
					break;
				case ColumnType.Estimate:
					// A null estimate shows as an empty cell and not as a formatted value.
					column = new DataGridTextColumnEx() { Binding = new Binding("Estimate") { StringFormat = "{0:n} €", TargetNullValue = "" }, ElementStyle = new Style(typeof(TextBlock)) };
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				case ColumnType.Offer:
					column = new DataGridTextColumnEx() { Binding = new Binding("Offer") { StringFormat = "{0:n} €", TargetNullValue = "" }, ElementStyle = new Style(typeof(TextBlock)) };
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					// Of the columns built here, only the offer column sets its header explicitly.
					column.Header = Resources.Offer;
					break;
				case ColumnType.Region:
					column = new DataGridTextColumnEx() { Binding = new Binding("Region") };
					break;
				case ColumnType.ProjectManager:
					column = new DataGridTextColumnEx() { Binding = new Binding("ProjectManager") };
					break;
				case ColumnType.AwardedCompany:
					column = new DataGridTextColumnEx() { Binding = new Binding("AwardedCompany") };
					break;
				case ColumnType.AwardedAmount:
					column = new DataGridTextColumnEx() { Binding = new Binding("AwardedAmount") { StringFormat = "{0:n} €", TargetNullValue = "" }, ElementStyle = new Style(typeof(TextBlock)) };
					column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right));
					break;
				// Column types not listed here return null.
				default:
					break;
			}
			return column;
		}

		/// <summary>
		/// Gets the total of the current estimates.
		/// </summary>
		/// <value>The estimate total.</value>
		public decimal EstimatesTotal { get; private set; }

		/// <summary>
		/// Gets the total of the current offers.
		/// </summary>
		/// <value>The offers total.</value>
		public decimal OffersTotal { get; private set; }

		/// <summary>
		/// Updates the totals.
		/// </summary>
		private void UpdateTotals() => DispatcherWrapper.Default.InvokeIfRequired(() =>
		{
			this.CalculateTotals();
			OnPropertyChanged(() => EstimatesTotal);
			OnPropertyChanged(() => OffersTotal);
		}, DispatcherPriority.Normal);

		/// <summary>
		/// Calculates the totals.
		/// </summary>
		private void CalculateTotals()
		{
			IEnumerable<Opportunity> seq = Enumerable.Empty<Opportunity>();
			// The totals cover the selected rows if there are any, otherwise all rows visible
			// under the current filter; for example, selected estimates of 1000 and 2500 give an
			// estimate total of 3500.
			if (SelectedOpportunities.Count > 0)
			{
				seq = SelectedOpportunities.ToList();
			}
			else
			{
				CollectionView view = this.Opportunities.GetView();
				if (view != null)
				{
					seq = view.Cast<Opportunity>().ToList();
				}
			}

			EstimatesTotal = decimal.Zero;
			OffersTotal = decimal.Zero;
			foreach (Opportunity opportunity in seq)
			{
				// A missing estimate or offer adds nothing, so an opportunity without values adds
				// zero to the total.
				if (opportunity.Estimate.HasValue)
				{
					EstimatesTotal += opportunity.Estimate.Value;
				}
				if (opportunity.Offer.HasValue)
				{
					OffersTotal += opportunity.Offer.Value;
				}
			}
		}

		#region Print Command
		/// <summary>
		/// Gets the print command.
		/// </summary>
		public ICommand PrintCommand { get; }

		/// <summary>
		/// Executes the print command.
		/// </summary>
		private void PrintCommandExecute()
		{
			// Check if any opportunity is selected
			List<Opportunity> selectedOpportunities = null;

			// Get all selected items or the items shown in the data grid
			if (this.SelectedOpportunities != null && this.SelectedOpportunities.Count > 0)
				selectedOpportunities = new List<Opportunity>(this.SelectedOpportunities);
			else
			{
				CollectionView view = this.Opportunities.GetView();
				if (view != null)
				{
					selectedOpportunities = view.Cast<Opportunity>().ToList();
				}
			}

			// Open report dialog
			using (ReportsViewModel viewModel = new ReportsViewModel(this.Module, new AcquisitionReportController(manager,
				this.CurrentOpportunity, selectedOpportunities, new IUserControlFilter[] { new UserControlOpportunityFilter() })))
			{
				viewModel.StartProgress += (sender, args) => OnProgressStart();
				viewModel.EndProgress += (sender, args) => OnProgressEnd();
				viewModel.Progress += (sender, args) => OnProgress(Convert.ToInt32(args.Progress));
				ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			}
		}

		/// <summary>
		/// Checks whether the command can be executed.
		/// </summary>
		private bool PrintCommandCanExecute => !IsBusy && CanPrint && Opportunities.Count > 0;
		#endregion

		/// <summary>
		/// Gets a list of group definitions for the main tab item.
		/// </summary>
		/// <returns>A list of group definitions.</returns>
		public override IList<GroupDefinition> GetRibbonMainTabItems()
		{
			List<GroupDefinition> groupDefinitions = new List<GroupDefinition>();

			// Group 1
			groupDefinitions.Add(new GroupDefinition(Resources.Opportunities, "Acquisition", new RibbonItem[] {
				new ButtonDefinition(Resources.Add, AddOpportunityCommand, "Add", RibbonItemSize.Default, new TooltipDefinition(Resources.AddOpportunity,Resources.AddOpportunityTooltip)),
				new ButtonDefinition(Resources.Remove, DeleteOpportunityCommand,  "Delete", RibbonItemSize.Default, new TooltipDefinition(Resources.RemoveOpportunity, Resources.RemoveOpportunityTooltip)),
				new ButtonDefinition(Resources.Edit, EditOpportunityCommand, "Edit", RibbonItemSize.Default, new TooltipDefinition(Resources.EditOpportunity, Resources.EditOpportunityTooltip)),
				new ButtonDefinition(Resources.Copy, CopyOpportunityCommand, "Copy", RibbonItemSize.Default, new TooltipDefinition(Resources.CopyOpportunity, Resources.CopyOpportunityTooltip)),
				new ButtonDefinition(Resources.EditAttachments, EditAttachmentsCommand,  "Attachments", RibbonItemSize.Default, Resources.EditAttachmentsTooltip),
				new ButtonDefinition(Resources.ChangeOpportunityIntoProject, MoveOpportunityToProjectCommand, "MoveOpportunityToProject", RibbonItemSize.Default, Resources.ChangeOpportunityIntoProjectTooltip)
			}));

			// Group 2
			groupDefinitions.Add(new GroupDefinition(Resources.Data, "Database", new RibbonItem[] {
				new ToggleButtonDefinition(Resources.ShowArchive, ShowArchiveCommand, x => ShowArchive = x, ShowArchive, "Archive", RibbonItemSize.Default, Resources.ShowArchiveTooltip),
				new ButtonDefinition(Resources.EditVisibleColumns, EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, Resources.EditVisibleColumnsTooltip),
				new ButtonDefinition(Resources.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, Resources.ResetColumnWidthsTooltip),
				new ButtonDefinition(Resources.Refresh, RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, Resources.RefreshTooltip)
			}));

			// Group 3
			groupDefinitions.Add(new GroupDefinition(Resources.Print, "Printer", new RibbonItem[] {
				new ButtonDefinition(Resources.Reports, PrintCommand, "Printer", RibbonItemSize.Default, Resources.ReportsTooltip)
			}));

			// Group 4
			groupDefinitions.Add(new GroupDefinition(Resources.Filters, "Filter", new RibbonItem[] {
				new ButtonDefinition(Resources.Edit, EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(Resources.EditFilters,Resources.EditFiltersTooltip)),
				new ToggleButtonDefinition(Resources.Options, null, x => ShowFilterOptions = x, ShowFilterOptions, "FilterOptions", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(Resources.FilterOptions,Resources.FilterOptionsTooltip)),
				new ButtonDefinition(Resources.Remove, RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(Resources.RemoveFilters,Resources.RemoveFiltersTooltip))
			}));

			return groupDefinitions;
		}

	}
}

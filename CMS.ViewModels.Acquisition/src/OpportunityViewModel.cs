/*
 * Binds an opportunity editing window to its own AcquisitionController, which loads, changes and
 * saves the opportunity. The lists shown (items, points of contact, submission results and
 * building types) are built lazily from the opportunity and cached; LoadOpportunity clears them so
 * the next read rebuilds them. Add commands open a dialog and keep the new row only when it is
 * confirmed, edit commands rebuild the list after the dialog, and delete commands ask first, then
 * remove the row through the controller and from the lists. Next and previous save, load the
 * neighbouring ID of the filtered list, and tell the window that every property changed.
 */
using CMS.Controllers;
using CMS.Controllers.Acquisition;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Acquisition
{
    /// <summary>
    /// Edits one opportunity with its log items (activities), points of contact, building types and
    /// the submission results of other bidders, through its own acquisition controller. Without an
    /// ID a new opportunity is added; next and previous step through the filtered IDs given.
    /// </summary>
    public class OpportunityViewModel : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// Null for a new opportunity, and then next and previous stay disabled.
        /// </summary>
        private readonly List<int> filteredItemIDs;
        private Opportunity currentOpportunity;
        private OpportunityItem currentItem;
        private OpportunityContractingPointOfContact currentContractingPointOfContact;
        private OpportunityTechnicalPointOfContact currentTechnicalPointOfContact;
        private SubmissionResult currentSubmissionResult;
        private ObservableCollection<OpportunityItem> items;
        private ObservableCollection<OpportunityContractingPointOfContact> contractingPointsOfContact;
        private ObservableCollection<OpportunityTechnicalPointOfContact> technicalPointsOfContact;
        private ObservableCollection<SubmissionResult> submissionResults;
        private List<SelectableItem<BuildingType>> buildingTypes;
        private bool enableNextPreviousButtons = true;

        /// <summary>
        /// Raised after a save that wrote something, with the opportunity's ID.
        /// </summary>
        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        public OpportunityViewModel()
            : this(null, null)
        {
        }

        public OpportunityViewModel(int id, List<int> filteredItemIDs)
            : this((int?)id, filteredItemIDs)
        {
        }

        private OpportunityViewModel(int? id, List<int> filteredItemIDs)
            : base(new AcquisitionController(UserSession.Instance.UserName))
        {
            this.filteredItemIDs = filteredItemIDs;
            if (id.HasValue)
            {
                LoadOpportunity(id.Value);
            }
            else
            {
                // A new opportunity is identified now, by the user's employee.
                currentOpportunity = manager.AddOpportunity();
                currentOpportunity.DateIdentified = DateTime.Today;
                currentOpportunity.IdentifiedBy = manager.GetEmployee();
            }
            // currentOpportunity is null when no opportunity has the ID, so null is passed as the
            // region then. Goto repeats this after each move, since the next opportunity may be in
            // another region.
            CanEdit = manager.CanEdit(currentOpportunity?.Region);

            // The second lambda is the can-execute check: every change needs CanEditOpportunity,
            // and edit and delete also need a selected row.
            AddItemCommand = new ActionCommand(param => AddItemCommandExecute(), param => CanEditOpportunity);
            EditItemCommand = new ActionCommand(param => EditItemCommandExecute(), param => CanEditOpportunity && CurrentItem != null);
            DeleteItemCommand = new ActionCommand(param => DeleteItemCommandExecute(), param => CanEditOpportunity && CurrentItem != null);
            // CurrentOpportunity's collection is read when the command runs, so it belongs to the
            // opportunity shown at that moment, not the one at construction.
            AddContractingPointOfContactCommand = new ActionCommand(param => AddPointOfContact(new OpportunityContractingPointOfContact(), ContractingPointsOfContact, CurrentOpportunity.ContractingPointsOfContact), param => CanEditOpportunity);
            AddTechnicalPointOfContactCommand = new ActionCommand(param => AddPointOfContact(new OpportunityTechnicalPointOfContact(), TechnicalPointsOfContact, CurrentOpportunity.TechnicalPointsOfContact), param => CanEditOpportunity);
            EditContractingPointOfContactCommand = new ActionCommand(param => EditPointOfContact(CurrentContractingPointOfContact), param => CanEditOpportunity && CurrentContractingPointOfContact != null);
            EditTechnicalPointOfContactCommand = new ActionCommand(param => EditPointOfContact(CurrentTechnicalPointOfContact), param => CanEditOpportunity && CurrentTechnicalPointOfContact != null);
            DeleteContractingPointOfContactCommand = new ActionCommand(param => DeleteContractingPointOfContactCommandExecute(), param => CanEditOpportunity && CurrentContractingPointOfContact != null);
            DeleteTechnicalPointOfContactCommand = new ActionCommand(param => DeleteTechnicalPointOfContactCommandExecute(), param => CanEditOpportunity && CurrentTechnicalPointOfContact != null);
            AddSubmissionResultCommand = new ActionCommand(param => AddSubmissionResultCommandExecute(), param => CanEditOpportunity);
            EditSubmissionResultCommand = new ActionCommand(param => EditSubmissionResultCommandExecute(), param => CanEditOpportunity && CurrentSubmissionResult != null);
            DeleteSubmissionResultCommand = new ActionCommand(param => DeleteSubmissionResultCommandExecute(), param => CanEditOpportunity && CurrentSubmissionResult != null);
            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        /// <summary>
        /// Hides the base class's manager behind the controller's type; the cast holds because the
        /// constructor passes an AcquisitionController to the base.
        /// </summary>
        private new AcquisitionController manager => (AcquisitionController)base.manager;

        /// <summary>
        /// Whether the user may edit opportunities of the region the opportunity had when opened.
        /// </summary>
        public bool CanEdit { get; private set; }

        /// <summary>
        /// Also false when the given ID matched no opportunity, which keeps every change command
        /// disabled then.
        /// </summary>
        private bool CanEditOpportunity => CanEdit && CurrentOpportunity != null;

        public Opportunity CurrentOpportunity
        {
            get => currentOpportunity;
            private set
            {
                currentOpportunity = value;
                OnPropertyChanged(() => CurrentOpportunity);
            }
        }

        /// <summary>
        /// These lookup lists call the controller on each read; nothing here caches them.
        /// </summary>
        public List<Country> Countries => manager.GetCountries();

        public List<Region> Regions => manager.GetRegions();

        public List<ContractType> ContractTypes => manager.GetContractTypes();

        public List<TenderType> TenderTypes => manager.GetTenderTypes();

        public List<OpportunityStatus> Statuses => manager.GetOpportunityStatuses();

        public List<Employee> Employees => manager.GetEmployees();

        /// <summary>
        /// Every building type, ticked where the opportunity has it; ticking adds it to the
        /// opportunity, unticking removes it.
        /// </summary>
        public List<SelectableItem<BuildingType>> BuildingTypes
        {
            get
            {
                // Built once per opportunity and kept until LoadOpportunity clears it; it stays
                // null while there is no opportunity.
                if (buildingTypes == null && CurrentOpportunity != null)
                {
                    buildingTypes = manager.GetBuildingTypes().ConvertAll(x => new SelectableItem<BuildingType>(x) { IsSelected = CurrentOpportunity.BuildingTypes.Contains(x) });
                    // Each handler writes a tick straight into CurrentOpportunity.BuildingTypes as
                    // the tick happens, so the opportunity changes at once, with no separate apply
                    // step.
                    buildingTypes.ForEach(x => x.SelectionChanged += (sender, e) =>
                    {
                        if (x.IsSelected)
                            CurrentOpportunity.BuildingTypes.Add(x.Item);
                        else
                            CurrentOpportunity.BuildingTypes.Remove(x.Item);
                    });
                }
                return buildingTypes;
            }
        }

        /// <summary>
        /// A cached copy of the opportunity's items, sorted by Date, or an empty list when there is
        /// no opportunity. Changes to the opportunity's Items don't reach it, so the commands below
        /// update it themselves.
        /// </summary>
        public ObservableCollection<OpportunityItem> Items => items ??= new ObservableCollection<OpportunityItem>(CurrentOpportunity?.Items.OrderBy(x => x.Date) ?? Enumerable.Empty<OpportunityItem>());

        public ObservableCollection<OpportunityContractingPointOfContact> ContractingPointsOfContact => contractingPointsOfContact ??= new ObservableCollection<OpportunityContractingPointOfContact>(CurrentOpportunity?.ContractingPointsOfContact ?? Enumerable.Empty<OpportunityContractingPointOfContact>());

        public ObservableCollection<OpportunityTechnicalPointOfContact> TechnicalPointsOfContact => technicalPointsOfContact ??= new ObservableCollection<OpportunityTechnicalPointOfContact>(CurrentOpportunity?.TechnicalPointsOfContact ?? Enumerable.Empty<OpportunityTechnicalPointOfContact>());

        /// <summary>
        /// Read from the controller, not from a collection of the opportunity, so adding and
        /// deleting results touches only this list and the controller.
        /// </summary>
        public ObservableCollection<SubmissionResult> SubmissionResults => submissionResults ??= new ObservableCollection<SubmissionResult>(CurrentOpportunity == null ? new List<SubmissionResult>() : manager.GetSubmissionResults(CurrentOpportunity));

        public OpportunityItem CurrentItem
        {
            get => currentItem;
            set
            {
                // This setter and the ones below raise a change only when the value differs.
                if (currentItem != value)
                {
                    currentItem = value;
                    OnPropertyChanged(() => CurrentItem);
                }
            }
        }

        public OpportunityContractingPointOfContact CurrentContractingPointOfContact
        {
            get => currentContractingPointOfContact;
            set
            {
                if (currentContractingPointOfContact != value)
                {
                    currentContractingPointOfContact = value;
                    OnPropertyChanged(() => CurrentContractingPointOfContact);
                }
            }
        }

        public OpportunityTechnicalPointOfContact CurrentTechnicalPointOfContact
        {
            get => currentTechnicalPointOfContact;
            set
            {
                if (currentTechnicalPointOfContact != value)
                {
                    currentTechnicalPointOfContact = value;
                    OnPropertyChanged(() => CurrentTechnicalPointOfContact);
                }
            }
        }

        public SubmissionResult CurrentSubmissionResult
        {
            get => currentSubmissionResult;
            set
            {
                if (currentSubmissionResult != value)
                {
                    currentSubmissionResult = value;
                    OnPropertyChanged(() => CurrentSubmissionResult);
                }
            }
        }

        /// <summary>
        /// False while the window's edits don't pass its validation, so next and previous don't
        /// move away from them.
        /// </summary>
        public bool EnableNextPreviousButtons
        {
            get => enableNextPreviousButtons;
            set
            {
                if (enableNextPreviousButtons != value)
                {
                    enableNextPreviousButtons = value;
                    OnPropertyChanged(() => EnableNextPreviousButtons);
                }
            }
        }

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            // Nothing is written and ItemSaved isn't raised when the controller reports no
            // changes, for example when moving next without edits.
            if (manager.HasChanges())
            {
                base.SaveChanges();
                // The ID is read after the save, so listeners get the value it has once the
                // opportunity is written.
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentOpportunity.ID));
            }
        }

        private void LoadOpportunity(int id)
        {
            // Null when no opportunity has this ID; the details are then skipped, the item and
            // contact lists come out empty and BuildingTypes stays null.
            currentOpportunity = manager.GetOpportunity(id);
            if (currentOpportunity != null)
            {
                // LoadOpportunityDetails takes a list, here holding the one opportunity.
                manager.LoadOpportunityDetails(new List<Opportunity> { currentOpportunity });
            }
            // The lists are built anew for the opportunity.
            items = null;
            contractingPointsOfContact = null;
            technicalPointsOfContact = null;
            submissionResults = null;
            buildingTypes = null;
            // Clearing through the setters tells bindings about each selection that changes; the
            // cleared lists raise nothing here.
            CurrentItem = null;
            CurrentContractingPointOfContact = null;
            CurrentTechnicalPointOfContact = null;
            CurrentSubmissionResult = null;
        }

        #region Items
        public ICommand AddItemCommand { get; }

        public ICommand EditItemCommand { get; }

        public ICommand DeleteItemCommand { get; }

        /// <summary>
        /// The new item is dated now; cancelling its dialog drops it again.
        /// </summary>
        private void AddItemCommandExecute()
        {
            // The controller creates the item before the dialog, so the dialog edits an entity the
            // controller already has; the else branch undoes that.
            var item = manager.AddOpportunityItem(CurrentOpportunity);
            // ShowDialog returns bool?; only true keeps the item, and false and null both drop it.
            if (ViewFactory.Instance.CreateView(new OpportunityItemViewModel(manager, item), true).ShowDialog() == true)
            {
                // Only the shown list is added to here; the opportunity's Items is left as
                // AddOpportunityItem made it.
                Items.Add(item);
                CurrentItem = item;
            }
            else
            {
                // The cancelled item is removed from the opportunity's Items and deleted through
                // the controller.
                CurrentOpportunity.Items.Remove(item);
                manager.DeleteOpportunityItem(item);
            }
        }

        private void EditItemCommandExecute()
        {
            // The dialog changes CurrentItem in place, and the list is rebuilt whatever the dialog
            // returns.
            ViewFactory.Instance.CreateView(new OpportunityItemViewModel(manager, CurrentItem), true).ShowDialog();
            // A new list shows the edited values, as the items don't tell their changes.
            items = new ObservableCollection<OpportunityItem>(Items);
            // The copy keeps the present order, so an edited date doesn't re-sort the list until
            // the opportunity is loaded again.
            OnPropertyChanged(() => Items);
        }

        private void DeleteItemCommandExecute()
        {
            // Only a yes (true) deletes; false or null leaves everything as it was.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
            {
                // The selection is held in a local so that all three removals act on the same
                // item: the controller first, then the opportunity, then the shown list.
                var item = CurrentItem;
                manager.DeleteOpportunityItem(item);
                CurrentOpportunity.Items.Remove(item);
                Items.Remove(item);
            }
        }
        #endregion

        #region Points of contact
        public ICommand AddContractingPointOfContactCommand { get; }

        public ICommand AddTechnicalPointOfContactCommand { get; }

        public ICommand EditContractingPointOfContactCommand { get; }

        public ICommand EditTechnicalPointOfContactCommand { get; }

        public ICommand DeleteContractingPointOfContactCommand { get; }

        public ICommand DeleteTechnicalPointOfContactCommand { get; }

        /// <summary>
        /// The contact joins the opportunity only when its dialog is confirmed.
        /// </summary>
        private void AddPointOfContact<T>(T pointOfContact, ObservableCollection<T> list, ICollection<T> opportunityList) where T : IOpportunityPointOfContact
        {
            // The caller makes the contact with new, not through the controller, so a cancelled
            // dialog leaves nothing to delete. T lets one method serve both contact kinds through
            // IOpportunityPointOfContact.
            if (ViewFactory.Instance.CreateView(new POCViewModel(manager, pointOfContact), true).ShowDialog() == true)
            {
                opportunityList.Add(pointOfContact);
                list.Add(pointOfContact);
            }
        }

        private void EditPointOfContact(IOpportunityPointOfContact pointOfContact)
        {
            ViewFactory.Instance.CreateView(new POCViewModel(manager, pointOfContact), true).ShowDialog();
            // Both lists are rebuilt, since this method isn't told which kind it edited; the
            // copies keep their order.
            contractingPointsOfContact = new ObservableCollection<OpportunityContractingPointOfContact>(ContractingPointsOfContact);
            technicalPointsOfContact = new ObservableCollection<OpportunityTechnicalPointOfContact>(TechnicalPointsOfContact);
            OnPropertyChanged(() => ContractingPointsOfContact);
            OnPropertyChanged(() => TechnicalPointsOfContact);
        }

        private void DeleteContractingPointOfContactCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
            {
                var item = CurrentContractingPointOfContact;
                // Same order as for items: the controller, then the opportunity's collection, then
                // the shown list.
                manager.DeletePointOfContact(item);
                CurrentOpportunity.ContractingPointsOfContact.Remove(item);
                ContractingPointsOfContact.Remove(item);
            }
        }

        private void DeleteTechnicalPointOfContactCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
            {
                var item = CurrentTechnicalPointOfContact;
                manager.DeletePointOfContact(item);
                CurrentOpportunity.TechnicalPointsOfContact.Remove(item);
                TechnicalPointsOfContact.Remove(item);
            }
        }
        #endregion

        #region Submission results
        public ICommand AddSubmissionResultCommand { get; }

        public ICommand EditSubmissionResultCommand { get; }

        public ICommand DeleteSubmissionResultCommand { get; }

        private void AddSubmissionResultCommandExecute()
        {
            // Made through the controller like an item; a cancel only deletes it there, because
            // this class keeps results in no collection of the opportunity.
            var item = manager.AddSubmissionResult(CurrentOpportunity);
            if (ViewFactory.Instance.CreateView(new SubmissionResultViewModel(item), true).ShowDialog() == true)
            {
                SubmissionResults.Add(item);
                CurrentSubmissionResult = item;
            }
            else
            {
                manager.DeleteSubmissionResult(item);
            }
        }

        private void EditSubmissionResultCommandExecute()
        {
            ViewFactory.Instance.CreateView(new SubmissionResultViewModel(CurrentSubmissionResult), true).ShowDialog();
            // Rebuilt like the items, so the shown rows pick up the edited values.
            submissionResults = new ObservableCollection<SubmissionResult>(SubmissionResults);
            OnPropertyChanged(() => SubmissionResults);
        }

        private void DeleteSubmissionResultCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
            {
                var item = CurrentSubmissionResult;
                // Deleted through the controller and from the shown list only.
                manager.DeleteSubmissionResult(item);
                SubmissionResults.Remove(item);
            }
        }
        #endregion

        #region Next and previous
        public ICommand GotoNextCommand { get; }

        public ICommand GotoPreviousCommand { get; }

        private void GotoNextCommandExecute() => Goto(1);

        private void GotoPreviousCommandExecute() => Goto(-1);

        /// <summary>
        /// Saves the opportunity shown, then shows the one before or after it in the filtered list.
        /// </summary>
        private void Goto(int step)
        {
            // The can-execute checks don't read this flag, so it is checked here.
            if (!EnableNextPreviousButtons)
                return;

            // Saved before the load, because LoadOpportunity replaces the opportunity and the
            // lists shown; without changes nothing is written.
            SaveChanges();
            // Steps by position in the filtered list: with IDs [4, 9, 12] and 9 shown, next gives
            // index 1 + 1 = 2 and loads 12. The can-execute checks keep the index inside the list.
            LoadOpportunity(filteredItemIDs[filteredItemIDs.IndexOf(CurrentOpportunity.ID) + step]);
            CanEdit = manager.CanEdit(currentOpportunity?.Region);
            // An empty name tells bindings that every property changed. That covers
            // CurrentOpportunity, CanEdit and the rebuilt lists, none of which raised its own
            // notice during the load.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Next needs an index below the last one, and previous needs one above 0. An ID that isn't
        /// in the list gives -1, so previous is disabled and next loads the first ID, at index 0.
        /// </summary>
        private bool GotoNextCommandCanExecute => filteredItemIDs != null && CurrentOpportunity != null && filteredItemIDs.IndexOf(CurrentOpportunity.ID) < filteredItemIDs.Count - 1;

        private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentOpportunity != null && filteredItemIDs.IndexOf(CurrentOpportunity.ID) > 0;
        #endregion
    }
}

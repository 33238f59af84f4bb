/*
 * Edits one deficiency together with the companies that caused it, its status and its status
 * history, using a DeficienciesController created for the given project. All public constructors
 * end in the private one. It creates the controller, reads the rights, and then either loads the
 * deficiency by ID with its details or has the controller add a new one. Changing
 * CurrentDeficiency drops the cached causer list and the selection, so lists and commands follow
 * the deficiency shown. Status dialogs change the item in place and are undone on cancel, and
 * paging saves first, then loads the neighbouring ID.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Deficiencies
{
    /// <summary>
    /// Edits one deficiency of a project with its causing companies, their statuses and its own
    /// status, through its own controller. Without an ID a new deficiency gets the project's next
    /// number; next and previous step through the filtered IDs given.
    /// </summary>
    public class DeficiencyViewModel : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// The project whose companies may become causers and to which the to-dos are tied. When
        /// given explicitly it may differ from the session's current project.
        /// </summary>
        private readonly int projectID;
        private readonly List<int> filteredItemIDs;
        private Deficiency currentDeficiency;
        private DeficiencyCauser currentCauser;
        /// <summary>
        /// Cache of the shown causers. Causers rebuilds it lazily after it is set to null, and a
        /// status edit replaces it.
        /// </summary>
        private ObservableCollection<DeficiencyCauser> causers;

        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        /// <summary>
        /// Creates a new deficiency in the session's current project with no ID list, so paging
        /// stays disabled.
        /// </summary>
        public DeficiencyViewModel()
            : this(UserSession.Instance.CurrentProjectID.Value, null, null)
        {
        }

        public DeficiencyViewModel(int id, List<int> filteredItemIDs)
            : this(UserSession.Instance.CurrentProjectID.Value, (int?)id, filteredItemIDs)
        {
        }

        /// <summary>
        /// The cast to int? picks the private constructor; without it, this call would bind to
        /// itself.
        /// </summary>
        public DeficiencyViewModel(int projectID, int id, List<int> filteredItemIDs)
            : this(projectID, (int?)id, filteredItemIDs)
        {
        }

        private DeficiencyViewModel(int projectID, int? id, List<int> filteredItemIDs)
            : base(new DeficienciesController(projectID, UserSession.Instance.UserName))
        {
            this.projectID = projectID;
            this.filteredItemIDs = filteredItemIDs;
            CanEdit = manager.CanEdit();
            IsClient = manager.CanEditAsClient();
            if (id.HasValue)
            {
                LoadDeficiency(id.Value);
            }
            else
            {
                CurrentDeficiency = manager.AddDeficiency();
            }

            AddCauserCommand = new ActionCommand(param => AddCauserCommandExecute(), param => CanEditItem);
            DeleteCauserCommand = new ActionCommand(param => DeleteCauserCommandExecute(), param => CanEditItem && CurrentCauser != null);
            EditStatusCommand = new ActionCommand(param => EditStatus(CurrentDeficiency), param => CanEditItem);
            EditCauserStatusCommand = new ActionCommand(param => EditStatus(CurrentCauser), param => CanEditItem && CurrentCauser != null);
            // To-dos are tied to the deficiency's ID, so only a deficiency with an ID above zero
            // can have them.
            EditTodoItemsCommand = new ActionCommand(param => EditTodoItemsCommandExecute(), param => CanEditItem && CurrentDeficiency.ID > 0);
            GotoNextCommand = new ActionCommand(param => Goto(1), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => Goto(-1), param => GotoPreviousCommandCanExecute);
        }

        private new DeficienciesController manager => (DeficienciesController)base.manager;

        public bool CanEdit { get; }

        public bool IsClient { get; }

        /// <summary>
        /// Deficiencies entered by the client need the client right, the others the edit right.
        /// </summary>
        public bool CanEditItem => CurrentDeficiency != null && ((!CurrentDeficiency.EnteredByClient && CanEdit) || (CurrentDeficiency.EnteredByClient && IsClient));

        public Deficiency CurrentDeficiency
        {
            get => currentDeficiency;
            private set
            {
                currentDeficiency = value;
                // Clearing the cache makes the next read of Causers build it from the new
                // deficiency. The causer selected before belongs to the old deficiency, so it is
                // cleared too.
                causers = null;
                CurrentCauser = null;
                OnPropertyChanged(() => CurrentDeficiency);
                OnPropertyChanged(() => Causers);
                OnPropertyChanged(() => History);
                // CanEditItem depends on who entered the deficiency, so it is announced again. For
                // example, a client-entered deficiency shown to a user who has the edit right but
                // not the client right becomes read-only.
                OnPropertyChanged(() => CanEditItem);
            }
        }

        /// <summary>
        /// Each read asks the controller again, and nothing is cached.
        /// </summary>
        public List<DeficiencyType> DeficiencyTypes => manager.GetDeficiencyTypes();

        public List<DeficiencyOccasion> Occasions => manager.GetOccasions();

        public List<WBSItem> WBSItems => manager.GetAllWBSItems();

        public List<string> Locations => manager.GetLocations();

        /// <summary>
        /// A null deficiency, or one without causers, gives an empty collection.
        /// </summary>
        public ObservableCollection<DeficiencyCauser> Causers => causers ??= new ObservableCollection<DeficiencyCauser>(CurrentDeficiency?.Causers ?? Enumerable.Empty<DeficiencyCauser>());

        /// <summary>
        /// Sorted oldest first on every read. It is null when no deficiency is shown.
        /// </summary>
        public List<DeficiencyHistoryItem> History => CurrentDeficiency?.History.OrderBy(x => x.Date).ToList();

        public DeficiencyCauser CurrentCauser
        {
            get => currentCauser;
            set
            {
                // Setting the same causer again raises nothing.
                if (currentCauser != value)
                {
                    currentCauser = value;
                    OnPropertyChanged(() => CurrentCauser);
                }
            }
        }

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentDeficiency.ID));
            }
        }

        private void LoadDeficiency(int id)
        {
            var deficiency = manager.GetDeficiency(id);
            // A missing ID leaves the deficiency null. CanEditItem is then false, and every
            // command that needs the deficiency is disabled.
            if (deficiency != null)
            {
                manager.LoadDeficiencyDetails(new List<Deficiency> { deficiency });
            }
            CurrentDeficiency = deficiency;
        }

        #region Causers
        public ICommand AddCauserCommand { get; }

        public ICommand DeleteCauserCommand { get; }

        /// <summary>
        /// Adds each chosen company of the project that is not a causer yet.
        /// </summary>
        private void AddCauserCommandExecute()
        {
            var viewModel = new SelectCompaniesViewModel(manager.GetCompanies(projectID), true);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                // The Any check runs for each chosen company against the list as it grows. A
                // company that is already a causer, or is listed twice in the selection, therefore
                // gets only one causer.
                foreach (var company in viewModel.SelectedCompanies.Where(x => !Causers.Any(y => y.Company == x)))
                {
                    // The new causer goes into the cached list that the view binds to, as well as
                    // through the controller.
                    Causers.Add(manager.AddCauser(CurrentDeficiency, company));
                }
            }
        }

        private void DeleteCauserCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
            {
                // Kept in a local so the same causer is removed from the controller, the
                // deficiency and the shown list, even if removing it from the list changes the
                // selection.
                var causer = CurrentCauser;
                manager.DeleteCauser(causer);
                CurrentDeficiency.Causers.Remove(causer);
                Causers.Remove(causer);
            }
        }
        #endregion

        #region Status
        public ICommand EditStatusCommand { get; }

        public ICommand EditCauserStatusCommand { get; }

        /// <summary>
        /// Sets the status of the deficiency or of a causer in its dialog. A new status of the
        /// deficiency goes into its history; a cancelled dialog leaves the status as it was.
        /// </summary>
        private void EditStatus(IDeficiency item)
        {
            var deficiency = item as Deficiency;
            var causer = item as DeficiencyCauser;
            // The status, date, person and comment are kept before the dialog opens, because the
            // dialog changes the item in place and a cancel must put them back.
            var status = deficiency != null ? deficiency.Status : causer.Status;
            var (date, enteredBy, comment) = (item.StatusDate, item.StatusEnteredBy, deficiency?.StatusComment);
            var viewModel = new DeficiencyStatusViewModel(manager, item);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                if (deficiency != null)
                {
                    // A null status is recorded as cleared, and any other as the changed-to text
                    // followed by the status name. Every confirmed dialog adds an entry, including
                    // one that kept the same status.
                    string text = deficiency.Status == null ? ResX.CMS.StatusCleared : $"{ResX.CMS.StatusChangedTo} {deficiency.Status.Name}";
                    // The entry carries the deficiency's current deadline and status comment.
                    manager.AddDeficiencyHistoryItem(deficiency, text, deficiency.Deadline, deficiency.StatusComment);
                    OnPropertyChanged(() => History);
                }
            }
            else
            {
                (item.StatusDate, item.StatusEnteredBy) = (date, enteredBy);
                // Only a deficiency has a status comment, so only a deficiency gets one restored.
                if (deficiency != null)
                {
                    (deficiency.Status, deficiency.StatusComment) = (status, comment);
                }
                else
                {
                    causer.Status = status;
                }
            }
            // A new list shows the causers' new statuses, as they don't tell their changes.
            causers = new ObservableCollection<DeficiencyCauser>(Causers);
            OnPropertyChanged(() => CurrentDeficiency);
            OnPropertyChanged(() => Causers);
        }
        #endregion

        #region To-dos
        public ICommand EditTodoItemsCommand { get; }

        /// <summary>
        /// The to-dos of the deficiency, due at its deadline; its causers are companies, so a new
        /// to-do gets its responsible employee in its own dialog.
        /// </summary>
        private void EditTodoItemsCommandExecute()
        {
            // The using block disposes the to-do view model once its modal dialog closes.
            using (ViewModel viewModel = TodoViewModelFactory.Instance.CreateViewModel(ModuleType.Deficiencies, CurrentDeficiency.ID, projectID, CurrentDeficiency.Deadline, null, CurrentDeficiency.Description))
            {
                ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            }
        }
        #endregion

        #region Next and previous
        public ICommand GotoNextCommand { get; }

        public ICommand GotoPreviousCommand { get; }

        /// <summary>
        /// Saves the deficiency shown, then shows the one before or after it in the filtered list.
        /// </summary>
        private void Goto(int step)
        {
            // Saving first writes the edits of the deficiency being left. LoadDeficiency then
            // replaces it and clears the causer cache.
            SaveChanges();
            // With IDs [3, 8, 21], deficiency 8 shown and a step of -1, the index is 1 - 1 = 0, so
            // deficiency 3 is loaded.
            LoadDeficiency(filteredItemIDs[filteredItemIDs.IndexOf(CurrentDeficiency.ID) + step]);
        }

        /// <summary>
        /// A deficiency that is not in the list gives IndexOf -1. That enables next for any
        /// non-empty list, which then opens its first ID.
        /// </summary>
        private bool GotoNextCommandCanExecute => filteredItemIDs != null && CurrentDeficiency != null && filteredItemIDs.IndexOf(CurrentDeficiency.ID) < filteredItemIDs.Count - 1;

        /// <summary>
        /// Previous needs an index above zero, so it stays disabled for a deficiency that is not in
        /// the list.
        /// </summary>
        private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentDeficiency != null && filteredItemIDs.IndexOf(CurrentDeficiency.ID) > 0;
        #endregion
    }
}

/*
 * Edits a group of deficiencies at once. Each editable field pairs a value with an Edit flag, and
 * ApplyMultiEditValues copies only the flagged fields onto every deficiency in the list. The
 * choice lists for type, occasion, WBS item and status are built lazily from the controller. Each
 * starts with a MultiEditOriginalValue entry and a MultiEditClearValue entry, followed by the real
 * items. Toggling an Edit flag removes or reinserts that leading entry and moves the selection to
 * the new first item. Editing the status also sets the deadline, the entered-by name and the
 * comment, and records a history item for each deficiency through the controller.
 */
using System;
using System.Windows.Input;

namespace CMS.ViewModels.Deficiencies
{
    using CMS.Controllers.Deficiencies;
    using CMS.Model;
    using CMS.ViewModels.General;
    using ES.Tools.Core.MVVM;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class MultiEditDeficienciesViewModel : ViewModel
    {
        /// <summary>
        /// Supplies the project, the choice lists, companies, employees and the history writer, and
        /// provides the ProjectID used for the project, company and employee lookups.
        /// </summary>
        private readonly DeficienciesController manager;
        private ObservableCollection<IMultiEditItem> deficiencyTypes;
        private IMultiEditItem selectedDeficiencyType;
        private ObservableCollection<IMultiEditItem> occasions;
        private IMultiEditItem selectedOccasion;
        private ObservableCollection<IMultiEditItem> wbsItems;
        private IMultiEditItem selectedWBSItem;
        private ObservableCollection<string> locations;
        private string location;
        private string description;
        private bool safetyDeficiency;
        private ObservableCollection<IMultiEditItem> statuses;
        private IMultiEditItem selectedStatus;
        /// <summary>
        /// Written to StatusDate on every deficiency when the status is edited; it starts as
        /// today's date with no time part.
        /// </summary>
        private DateTime date = DateTime.Today;
        private DateTime? deadline;
        /// <summary>
        /// The employee picked through SelectEmployeeCommand. When it is null, StatusEnteredBy is
        /// written as null, whatever EnteredByName shows.
        /// </summary>
        private Employee enteredBy;
        private string enteredByName;
        private string comments;
        /// <summary>
        /// Each Edit flag decides whether ApplyMultiEditValues touches the matching field on the
        /// deficiencies.
        /// </summary>
        private bool editDeficiencyType;
        private bool editOccasion;
        private bool editWBSItem;
        private bool editLocation;
        private bool editDescription;
        private bool editSafetyDeficiency;
        private bool editStatus;
        private ICommand selectEmployeeCommand;
        private readonly Project project;

        /// <summary>
        /// The text fields start on the KeepValue caption. Deadline starts null and Date starts
        /// today, until EditStatus changes them.
        /// </summary>
        public MultiEditDeficienciesViewModel(DeficienciesController manager, List<Deficiency> deficiencies)
        {
            this.manager = manager;
            this.project = this.manager.GetProject(this.manager.ProjectID);
            // The list is held by reference, so ApplyMultiEditValues changes the caller's
            // deficiency objects in place.
            this.Deficiencies = deficiencies;
            this.location = CMS.ResX.CMS.KeepValue;
            this.description = CMS.ResX.CMS.KeepValue;
            this.enteredByName = CMS.ResX.CMS.KeepValue;
            this.comments = CMS.ResX.CMS.KeepValue;
        }

        public List<Deficiency>Deficiencies { get; private set; }
        /// <summary>
        /// Captions come from the project loaded in the constructor, so both reflect the project
        /// for the controller's ProjectID at construction time.
        /// </summary>
        public string WBSName => this.project.WBSName;
        public string LocationName => this.project.LocationName;


        /// <summary>
        /// The first read builds [MultiEditOriginalValue, MultiEditClearValue, types...] and
        /// selects index 0. Because that assignment happens inside this getter,
        /// SelectedDeficiencyType stays null until something reads DeficiencyTypes.
        /// </summary>
        public ObservableCollection<IMultiEditItem>DeficiencyTypes
        {
            get
            {
                if (this.deficiencyTypes == null)
                {
                    this.deficiencyTypes = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    // Each type is wrapped with its Name as the display text, in the order the
                    // controller returns them.
                    this.manager.GetDeficiencyTypes().ForEach(x => this.deficiencyTypes.Add(new MultiEditItem<DeficiencyType>(x, x.Name)));
                    this.SelectedDeficiencyType = this.deficiencyTypes[0];
                }
                return this.deficiencyTypes;
            }
        }

        public IMultiEditItem SelectedDeficiencyType
        {
            get
            {
                return this.selectedDeficiencyType;
            }
            set
            {
                if (this.selectedDeficiencyType != value)
                {
                    this.selectedDeficiencyType = value;
                    this.OnPropertyChanged<IMultiEditItem>(() => this.SelectedDeficiencyType);
                }
            }
        }

        public bool EditDeficiencyType
        {
            get
            {
                return this.editDeficiencyType;
            }
            set
            {
                // The inequality guard is required. Setting true twice would otherwise remove a
                // real type, and setting false twice would insert a second original entry.
                if (this.editDeficiencyType != value)
                {
                    this.editDeficiencyType = value;
                    // Example: [Original, Clear, A, B]. Turning editing on removes Original,
                    // giving [Clear, A, B] with Clear selected. Turning it off inserts a new
                    // MultiEditOriginalValue at index 0 and selects it. Reading DeficiencyTypes
                    // here builds the list first if it does not exist yet.
                    if (!this.editDeficiencyType)
                    {
                        this.DeficiencyTypes.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        this.DeficiencyTypes.RemoveAt(0);
                    }
                    // The selection always lands on the first entry: Clear when editing starts,
                    // the original entry when it stops. Any earlier choice is discarded.
                    this.SelectedDeficiencyType = this.DeficiencyTypes[0];
                    this.OnPropertyChanged<bool>(() => this.EditDeficiencyType);
                }
            }
        }

        /// <summary>
        /// Built the same way as DeficiencyTypes, from the controller's occasions shown by Name.
        /// </summary>
        public ObservableCollection<IMultiEditItem> Occasions
        {
            get
            {
                if (this.occasions == null)
                {
                    this.occasions = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    this.manager.GetOccasions().ForEach(x => this.occasions.Add(new MultiEditItem<DeficiencyOccasion>(x, x.Name)));
                    this.SelectedOccasion = this.occasions[0];
                }
                return this.occasions;
            }
        }

        public IMultiEditItem SelectedOccasion
        {
            get
            {
                return this.selectedOccasion;
            }
            set
            {
                if (this.selectedOccasion != value)
                {
                    this.selectedOccasion = value;
                    this.OnPropertyChanged<IMultiEditItem>(() => this.SelectedOccasion);
                }
            }
        }

        public bool EditOccasion
        {
            get
            {
                return this.editOccasion;
            }
            set
            {
                // Same remove-or-reinsert pattern as EditDeficiencyType, applied to Occasions. The
                // guard keeps a repeated value from removing a real occasion.
                if (this.editOccasion != value)
                {
                    this.editOccasion = value;
                    if (!this.editOccasion)
                    {
                        this.Occasions.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        this.Occasions.RemoveAt(0);
                    }
                    this.SelectedOccasion = this.Occasions[0];
                    this.OnPropertyChanged<bool>(() => this.EditOccasion);
                }
            }
        }

        public ObservableCollection<IMultiEditItem> WBSItems
        {
            get
            {
                if (this.wbsItems == null)
                {
                    this.wbsItems = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    // WBS items are shown by FullName rather than Name, and every WBS item from
                    // the controller is listed.
                    this.manager.GetAllWBSItems().ForEach(x => this.wbsItems.Add(new MultiEditItem<WBSItem>(x, x.FullName)));
                    this.SelectedWBSItem = this.wbsItems[0];
                }
                return this.wbsItems;
            }
        }

        public IMultiEditItem SelectedWBSItem
        {
            get
            {
                return this.selectedWBSItem;
            }
            set
            {
                if (this.selectedWBSItem != value)
                {
                    this.selectedWBSItem = value;
                    this.OnPropertyChanged<IMultiEditItem>(() => this.SelectedWBSItem);
                }
            }
        }

        public bool EditWBSItem
        {
            get
            {
                return this.editWBSItem;
            }
            set
            {
                // Same remove-or-reinsert pattern as the other choice lists, applied to WBSItems
                // and SelectedWBSItem.
                if (this.editWBSItem != value)
                {
                    this.editWBSItem = value;
                    if (!this.editWBSItem)
                    {
                        this.WBSItems.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        this.WBSItems.RemoveAt(0);
                    }
                    this.SelectedWBSItem = this.WBSItems[0];
                    this.OnPropertyChanged<bool>(() => this.EditWBSItem);
                }
            }
        }

        /// <summary>
        /// Unlike the other lists, this one holds plain strings with no keep or clear entry, and
        /// neither EditLocation nor ApplyMultiEditValues reads it.
        /// </summary>
        public ObservableCollection<string> Locations
        {
            get
            {
                if (this.locations == null)
                {
                    this.locations = new ObservableCollection<string>(this.manager.GetLocations());
                }
                return this.locations;
            }
        }

        public string Location
        {
            get
            {
                return this.location;
            }
            set
            {
                if (this.location != value)
                {
                    this.location = value;
                    this.OnPropertyChanged<string>(() => this.Location);
                }
            }
        }

        public bool EditLocation
        {
            get
            {
                return this.editLocation;
            }
            set
            {
                if (this.editLocation != value)
                {
                    this.editLocation = value;
                    // Turning editing on shows the clear caption as the starting text, and turning
                    // it off restores the keep caption. When values are applied that caption clears
                    // the location; any other text in Location is written as is.
                    this.Location = this.editLocation ? CMS.ResX.CMS.ClearValue : CMS.ResX.CMS.KeepValue;
                    this.OnPropertyChanged<bool>(() => this.EditLocation);
                }
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    this.OnPropertyChanged<string>(() => this.Description);
                }
            }
        }

        public bool EditDescription
        {
            get
            {
                return this.editDescription;
            }
            set
            {
                if (this.editDescription != value)
                {
                    this.editDescription = value;
                    // Turning editing on empties the text to null, and turning it off restores the
                    // KeepValue caption. If editing is on and nothing is typed, applying writes
                    // null to every description.
                    this.Description = this.editDescription ? null : CMS.ResX.CMS.KeepValue;
                    this.OnPropertyChanged<bool>(() => this.EditDescription);
                }
            }
        }

        public bool SafetyDeficiency
        {
            get
            {
                return this.safetyDeficiency;
            }
            set
            {
                if (this.safetyDeficiency != value)
                {
                    this.safetyDeficiency = value;
                    this.OnPropertyChanged<bool>(() => this.SafetyDeficiency);
                }
            }
        }

        public bool EditSafetyDeficiency
        {
            get
            {
                return this.editSafetyDeficiency;
            }
            set
            {
                if (this.editSafetyDeficiency != value)
                {
                    this.editSafetyDeficiency = value;
                    // Starting to edit resets the value to false, so applying without touching the
                    // checkbox marks every deficiency as not a safety issue. Turning editing off
                    // keeps the current value, but it is then no longer applied.
                    if (this.editSafetyDeficiency)
                    {
                        this.SafetyDeficiency = false;
                    }
                    this.OnPropertyChanged<bool>(() => this.EditSafetyDeficiency);
                }
            }
        }

        /// <summary>
        /// Built like the other choice lists, from the controller's statuses. EditStatus manages
        /// its leading entry.
        /// </summary>
        public ObservableCollection<IMultiEditItem> Statuses
        {
            get
            {
                if (this.statuses == null)
                {
                    this.statuses = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    this.manager.GetDeficiencyStatuses().ForEach(x => this.statuses.Add(new MultiEditItem<DeficiencyStatus>(x, x.Name)));
                    this.SelectedStatus = this.statuses[0];
                }
                return this.statuses;
            }
        }

        public IMultiEditItem SelectedStatus
        {
            get
            {
                return this.selectedStatus;
            }
            set
            {
                if (this.selectedStatus != value)
                {
                    this.selectedStatus = value;
                    this.OnPropertyChanged<IMultiEditItem>(() => this.SelectedStatus);
                }
            }
        }

        /// <summary>
        /// Only used when EditStatus is on, where it becomes StatusDate on each deficiency.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                if (this.date != value)
                {
                    this.date = value;
                    this.OnPropertyChanged<DateTime>(() => this.Date);
                }
            }
        }

        /// <summary>
        /// Null unless status editing is on. It is copied to every deficiency and passed to the
        /// history item.
        /// </summary>
        public DateTime? Deadline
        {
            get
            {
                return this.deadline;
            }
            set
            {
                if (this.deadline != value)
                {
                    this.deadline = value;
                    this.OnPropertyChanged<DateTime?>(() => this.Deadline);
                }
            }
        }

        public string EnteredByName
        {
            get
            {
                return this.enteredByName;
            }
            // Only EditStatus and the employee picker change this display text. The value actually
            // written to StatusEnteredBy depends on whether enteredBy is set.
            private set
            {
                if (this.enteredByName != value)
                {
                    this.enteredByName = value;
                    this.OnPropertyChanged<string>(() => this.EnteredByName);
                }
            }
        }

        public string Comments
        {
            get
            {
                return this.comments;
            }
            set
            {
                if (this.comments != value)
                {
                    this.comments = value;
                    this.OnPropertyChanged<string>(() => this.Comments);
                }
            }
        }

        public bool EditStatus
        {
            get
            {
                return this.editStatus;
            }
            set
            {
                if (this.editStatus != value)
                {
                    this.editStatus = value;
                    // Turning status editing off reinserts the original entry and restores the
                    // keep captions. It clears the deadline and the picked employee, so the view
                    // returns to its starting state.
                    if (!this.editStatus)
                    {
                        this.Statuses.Insert(0, new MultiEditOriginalValue());
                        this.Deadline = null;
                        this.enteredBy = null;
                        this.EnteredByName = CMS.ResX.CMS.KeepValue;
                        this.Comments = CMS.ResX.CMS.KeepValue;
                    }
                    else
                    {
                        // Turning it on removes the original entry, leaving Clear first. The
                        // deadline starts at DateTime.Now, which includes the time of day, unlike
                        // Date. The employee is cleared, the name shows the clear caption in
                        // parentheses, and the comment starts empty.
                        this.Statuses.RemoveAt(0);
                        this.Deadline = DateTime.Now;
                        this.enteredBy = null;
                        this.EnteredByName = $"({CMS.ResX.CMS.ClearValue})";
                        this.Comments = null;
                    }
                    // Runs after the insert or remove, so index 0 is the original entry when
                    // editing stops and Clear when it starts.
                    this.SelectedStatus = this.Statuses[0];
                    this.OnPropertyChanged<bool>(() => this.EditStatus);
                }
            }
        }

        /// <summary>
        /// Walks every deficiency and applies each flagged field. For the choice lists, a
        /// MultiEditClearValue selection writes null and a MultiEditItem of the matching type
        /// writes its Item. Any other selection, such as a MultiEditOriginalValue, leaves that
        /// property unchanged. An empty Deficiencies list makes this a no-op.
        /// </summary>
        public void ApplyMultiEditValues()
        {
            foreach (var deficiency in this.Deficiencies)
            {
                if (this.EditDeficiencyType)
                {
                    if (this.SelectedDeficiencyType is MultiEditClearValue)
                    {
                        deficiency.DeficiencyType = null;
                    }
                    else if (this.SelectedDeficiencyType is MultiEditItem<DeficiencyType>)
                    {
                        deficiency.DeficiencyType = (this.SelectedDeficiencyType as MultiEditItem<DeficiencyType>).Item;
                    }
                }
                if (this.EditOccasion)
                {
                    // Reads the backing fields for occasion and WBS item, which always hold the
                    // same value as their properties.
                    if (this.selectedOccasion is MultiEditClearValue)
                    {
                        deficiency.Occasion = null;
                    }
                    else if (this.selectedOccasion is MultiEditItem<DeficiencyOccasion>)
                    {
                        deficiency.Occasion = (this.selectedOccasion as MultiEditItem<DeficiencyOccasion>).Item;
                    }
                }
                if (this.EditWBSItem)
                {
                    if (this.selectedWBSItem is MultiEditClearValue)
                    {
                        deficiency.WBSItem = null;
                    }
                    else if (this.selectedWBSItem is MultiEditItem<WBSItem>)
                    {
                        deficiency.WBSItem = (this.selectedWBSItem as MultiEditItem<WBSItem>).Item;
                    }
                }
                if (this.EditLocation)
                {
                    // Only text exactly equal to the ClearValue caption becomes null. Any other
                    // text is stored as typed, including the KeepValue caption if someone types
                    // it.
                    deficiency.Location = this.Location == CMS.ResX.CMS.ClearValue ? null : this.Location;
                }
                if (this.EditDescription)
                {
                    // Written as is, so an untouched edit writes null.
                    deficiency.Description = this.Description;
                }
                if (this.EditSafetyDeficiency)
                {
                    // Applies the checkbox value to every deficiency alike, whether true or false.
                    deficiency.IsSafetyIssue = this.SafetyDeficiency;
                }
                if (this.EditStatus)
                {
                    if (this.SelectedStatus is MultiEditClearValue)
                    {
                        deficiency.Status = null;
                    }
                    else if (this.SelectedStatus is MultiEditItem<DeficiencyStatus>)
                    {
                        deficiency.Status = (this.SelectedStatus as MultiEditItem<DeficiencyStatus>).Item;
                    }
                    // These four are written whenever status editing is on, even when the status
                    // assignment above was skipped.
                    deficiency.Deadline = this.Deadline;
                    deficiency.StatusDate = this.date;
                    // The name is stored only when an employee was picked. Otherwise it is null,
                    // so the parenthesised clear caption shown in the view is never saved.
                    deficiency.StatusEnteredBy = this.enteredBy == null ? null : this.EnteredByName;
                    deficiency.StatusComment = this.Comments;

                    // Tests the deficiency's resulting status, not the selection. A null status
                    // records the StatusCleared caption; otherwise the history text is the
                    // StatusChangedTo caption followed by the status name. Both cases pass the
                    // deadline and the comment just written.
                    if (deficiency.Status == null)
                    {
                        this.manager.AddDeficiencyHistoryItem(deficiency, CMS.ResX.CMS.StatusCleared, this.deadline, deficiency.StatusComment);
                    }
                    else
                    {
                        this.manager.AddDeficiencyHistoryItem(deficiency, $"{CMS.ResX.CMS.StatusChangedTo} {deficiency.Status.Name}", this.deadline, deficiency.StatusComment);
                    }
                }
            }
        }

        public ICommand SelectEmployeeCommand
        {
            get
            {
                // Created once on first read and then reused. It can run only while EditStatus is
                // true.
                return this.selectEmployeeCommand ?? (this.selectEmployeeCommand = new ActionCommand(
                    param => this.SelectEmployeeCommandExecute(),
                    param => this.SelectEmployeeCommandCanExecute));
            }
        }

        private void SelectEmployeeCommandExecute()
        {
            // The dialog lists the companies and employees of the controller's current project.
            var viewModel = new SelectEmployeesViewModel(this.manager.GetCompanies(this.manager.ProjectID), this.manager.GetEmployees(this.manager.ProjectID));            
            // ShowDialog returns a nullable bool, so comparing with true treats both null and
            // false as a cancel. A confirmed dialog with no employee selected also falls to the
            // else branch.
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true && viewModel.SelectedEmployee != null)
            {
                this.enteredBy = viewModel.SelectedEmployee;
                this.EnteredByName = this.enteredBy.Name;
            }
            else
            {
                // A cancel or empty pick clears the chosen employee and shows the ClearValue
                // caption without parentheses. Applying then writes StatusEnteredBy as null.
                this.enteredBy = null;
                this.EnteredByName = CMS.ResX.CMS.ClearValue;
            }
        }

        /// <summary>
        /// Ties the picker to status editing, since the picked employee is only used when
        /// EditStatus is on.
        /// </summary>
        private bool SelectEmployeeCommandCanExecute => this.EditStatus;

    }
}

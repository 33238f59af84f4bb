/*
 * Collects one set of field values and writes them onto every project in a list at once. Each
 * editable field pairs a value with an Edit flag; while a flag is false the field shows a
 * keep-value placeholder and ApplyMultiEditValues leaves that field untouched on every project.
 * Status, country and contract options are built lazily from the controller as a keep entry, a
 * clear entry and one entry per item, and toggling a flag removes or restores the keep entry at
 * index 0. The project manager is picked through a dialog command enabled only while its flag is
 * on, and the pick is held privately until the apply step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
    /// <summary>
    /// Holds the shared values and per-field edit flags for a batch edit; nothing reaches the
    /// projects until ApplyMultiEditValues runs.
    /// </summary>
    public class MultiEditProjectsViewModel : ViewModel
    {
        /// <summary>
        /// Source of the lookup lists and of the companies and employees shown in the manager
        /// dialog.
        /// </summary>
        private readonly ProjectsController manager;

        public MultiEditProjectsViewModel(ProjectsController manager,
                                            List<Project> projects)
        {
            this.manager = manager;
            // The list reference is stored as given, so applying the values changes the caller's
            // project objects directly.
            Projects = projects;

            // Text fields start on the keep placeholder because every edit flag starts false.
            name = CMS.ResX.CMS.KeepValue;
            description = CMS.ResX.CMS.KeepValue;
            projectManagerName = CMS.ResX.CMS.KeepValue;
        }

        public List<Project> Projects { get; private set; }

        #region Name

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }

        private bool editName;
        public bool EditName
        {
            get { return editName; }
            set
            {
                if (editName != value)
                {
                    editName = value;
                    // Turning editing on empties the field to null so the user starts from blank;
                    // turning it off restores the placeholder. A Name left null while EditName is
                    // true is written as null to every project.
                    Name = (editName == false) ? CMS.ResX.CMS.KeepValue : null;
                    OnPropertyChanged(() => EditName);
                }
            }
        }

        #endregion

        #region Status

        private ObservableCollection<IMultiEditItem> statuses;
        public ObservableCollection<IMultiEditItem> Statuses
        {
            get
            {
                if (statuses == null)
                {
                    // Built on first read: index 0 is the keep entry, index 1 the clear entry,
                    // then one entry per status from the controller.
                    statuses = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };

                    manager.GetProjectStatuses().ForEach(x => statuses.Add(new MultiEditItem<ProjectStatus>(x, x.Name)));

                    // Set through the property so the change is announced. With three statuses the
                    // list holds five entries and starts on keep.
                    SelectedStatus = statuses[0];
                }

                return statuses;
            }
        }

        private IMultiEditItem selectedStatus;
        public IMultiEditItem SelectedStatus
        {
            get { return selectedStatus; }
            set
            {
                if (selectedStatus != value)
                {
                    selectedStatus = value;
                    OnPropertyChanged(() => SelectedStatus);
                }
            }
        }

        private bool editStatus;
        public bool EditStatus
        {
            get { return editStatus; }
            set
            {
                if (editStatus != value)
                {
                    editStatus = value;

                    // The keep entry exists only while editing is off: switching on removes index
                    // 0 so the clear entry moves to the front, and switching off inserts a new
                    // keep entry. Reading Statuses here builds the list first if it was never
                    // read.
                    if (editStatus == false)
                    {
                        Statuses.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        Statuses.RemoveAt(0);
                    }

                    // Resetting to index 0 drops any earlier choice, so after switching on the
                    // clear entry is selected.
                    SelectedStatus = Statuses[0];

                    OnPropertyChanged(() => EditStatus);
                }
            }
        }

        #endregion

        #region Countries

        private ObservableCollection<IMultiEditItem> countries;
        public ObservableCollection<IMultiEditItem> Countries
        {
            get
            {
                if (countries == null)
                {
                    countries = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };

                    // Same layout as Statuses: keep, clear, then one entry per country.
                    manager.GetCountries().ForEach(x => countries.Add(new MultiEditItem<Country>(x, x.Name)));

                    SelectedCountry = countries[0];
                }

                return countries;
            }
        }

        private IMultiEditItem selectedCountry;
        public IMultiEditItem SelectedCountry
        {
            get { return selectedCountry; }
            set
            {
                if (selectedCountry != value)
                {
                    selectedCountry = value;
                    OnPropertyChanged(() => SelectedCountry);
                }
            }
        }

        private bool editCountry;
        public bool EditCountry
        {
            get { return editCountry; }
            set
            {
                if (editCountry != value)
                {
                    editCountry = value;

                    if (editCountry == false)
                    {
                        // Same keep-entry handling as EditStatus, with the selection reset to
                        // index 0 afterwards.
                        Countries.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        Countries.RemoveAt(0);
                    }

                    SelectedCountry = Countries[0];

                    OnPropertyChanged(() => EditCountry);
                }
            }
        }

        #endregion

        #region ProjectManager

        /// <summary>
        /// Employee chosen in the dialog; while it is null and EditProjectManager is true, applying
        /// clears the manager on each project.
        /// </summary>
        private Employee projectManager;

        private string projectManagerName;
        public string ProjectManagerName
        {
            get { return projectManagerName; }
            // Only the edit flag and the selection dialog change the displayed name.
            private set
            {
                if (projectManagerName != value)
                {
                    projectManagerName = value;
                    OnPropertyChanged(() => ProjectManagerName);
                }
            }
        }

        private bool editProjectManager;
        public bool EditProjectManager
        {
            get { return editProjectManager; }
            set
            {
                if (editProjectManager != value)
                {
                    editProjectManager = value;

                    // Switching on shows the clear placeholder because no employee has been picked
                    // yet, which matches what applying would write.
                    if (editProjectManager == false)
                    {
                        ProjectManagerName = CMS.ResX.CMS.KeepValue;
                    }
                    else
                    {
                        ProjectManagerName = CMS.ResX.CMS.ClearValue;
                    }

                    // Any earlier pick is dropped on every toggle, in either direction.
                    projectManager = null;

                    OnPropertyChanged(() => EditProjectManager);
                }
            }
        }

        #endregion

        #region Contracts

        private ObservableCollection<IMultiEditItem> contracts;
        public ObservableCollection<IMultiEditItem> Contracts
        {
            get
            {
                if (contracts == null)
                {
                    contracts = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };

                    // Same layout as the other lookups: keep, clear, then one entry per contract.
                    manager.GetContracts().ForEach(x => contracts.Add(new MultiEditItem<Contract>(x, x.Name)));

                    SelectedContract = contracts[0];
                }

                return contracts;
            }
        }

        private IMultiEditItem selectedContract;
        public IMultiEditItem SelectedContract
        {
            get { return selectedContract; }
            set
            {
                if (selectedContract != value)
                {
                    selectedContract = value;
                    OnPropertyChanged(() => SelectedContract);
                }
            }
        }

        private bool editContract;
        public bool EditContract
        {
            get { return editContract; }
            set
            {
                if (editContract != value)
                {
                    editContract = value;

                    if (editContract == false)
                    {
                        // Same keep-entry handling as EditStatus, with the selection reset to
                        // index 0 afterwards.
                        Contracts.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        Contracts.RemoveAt(0);
                    }

                    SelectedContract = Contracts[0];

                    OnPropertyChanged(() => EditContract);
                }
            }
        }

        #endregion

        #region Description

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged(() => Description);
                }
            }
        }

        private bool editDescription;
        public bool EditDescription
        {
            get { return editDescription; }
            set
            {
                if (editDescription != value)
                {
                    editDescription = value;
                    // Same pattern as EditName: blank while editing, keep placeholder otherwise.
                    Description = (editDescription == false)
                                    ? CMS.ResX.CMS.KeepValue
                                    : null;

                    OnPropertyChanged(() => EditDescription);
                }
            }
        }

        #endregion

        #region Archived

        private bool archived;
        public bool Archived
        {
            get { return archived; }
            set
            {
                if (archived != value)
                {
                    archived = value;
                    OnPropertyChanged(() => Archived);
                }
            }
        }

        private bool editArchived;
        public bool EditArchived
        {
            get { return editArchived; }
            set
            {
                if (editArchived != value)
                {
                    editArchived = value;

                    // Switching on resets Archived to false, so the value written is not archived
                    // until the box is checked; switching off keeps the value, which apply then
                    // ignores.
                    if (editArchived)
                    {
                        Archived = false;
                    }

                    OnPropertyChanged(() => EditArchived);
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes each field whose Edit flag is true onto every project in Projects and leaves the
        /// other fields of each project unchanged.
        /// </summary>
        public void ApplyMultiEditValues()
        {
            // Iterations may run on several threads at once; each one writes only to its own
            // project and only reads the shared fields of this view model.
            Parallel.ForEach(Projects, item =>
                {
                    if (EditName)
                    {
                        item.Name = Name;
                    }

                    if (EditStatus)
                    {
                        // The clear entry writes null and a typed entry writes its wrapped status;
                        // any other selection matches neither branch and leaves the project's
                        // status as it was.
                        if (selectedStatus is MultiEditClearValue)
                            item.Status = null;
                        else if (selectedStatus is MultiEditItem<ProjectStatus>)
                            item.Status = (selectedStatus as MultiEditItem<ProjectStatus>).Item;
                    }

                    if (EditCountry)
                    {
                        if (selectedCountry is MultiEditClearValue)
                            item.Country = null;
                        else if (selectedCountry is MultiEditItem<Country>)
                            item.Country = (selectedCountry as MultiEditItem<Country>).Item;
                    }

                    if (EditProjectManager)
                    {
                        // Writes the dialog's pick, or null if the dialog was cancelled or nothing
                        // was picked.
                        item.ProjectManager = projectManager;
                    }

                    if (EditContract)
                    {
                        if (selectedContract is MultiEditClearValue)
                            item.Contract = null;
                        else if (selectedContract is MultiEditItem<Contract>)
                            item.Contract = (selectedContract as MultiEditItem<Contract>).Item;
                    }

                    if (EditDescription)
                    {
                        item.Description = Description;
                    }

                    if (EditArchived)
                    {
                        // Written as is, so an unchecked box with EditArchived on takes every
                        // project out of the archive.
                        item.InArchive = Archived;
                    }
                });
        }

        #region Commands

        #region SelectProjectManagerCommand

        private ICommand selectProjectManagerCommand;
        public ICommand SelectProjectManagerCommand
        {
            get
            {
                if (selectProjectManagerCommand == null)
                {
                    // Created once on first read. Its can-execute check reads EditProjectManager,
                    // so the dialog is offered only while the manager field is being edited.
                    selectProjectManagerCommand = new ActionCommand(param => SelectProjectManagerCommandExecute(),
                                                                    param => SelectProjectManagerCommandCanExecute);
                }

                return selectProjectManagerCommand;
            }
        }
        private void SelectProjectManagerCommandExecute()
        {
            // The dialog is filled with the controller's companies and employees.
            var viewModel = new SelectEmployeesViewModel(manager.GetCompanies(),
                                                         manager.GetEmployees())
                            {
                            };

            var dlgResult = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();

            // An employee is stored only when the dialog is accepted with a selection. A cancel,
            // or an accept with nothing chosen, falls back to the cleared state and discards any
            // earlier pick.
            if ((dlgResult == true) && (viewModel.SelectedEmployee != null))
            {
                projectManager     = viewModel.SelectedEmployee;
                ProjectManagerName = projectManager.Name;
            }
            else
            {
                projectManager = null;
                ProjectManagerName = CMS.ResX.CMS.ClearValue;
            }
        }
        /// <summary>
        /// Mirrors the edit flag, so selecting a manager is possible only while that field is being
        /// edited.
        /// </summary>
        private bool SelectProjectManagerCommandCanExecute
        {
            get { return EditProjectManager; }
        }

        #endregion

        #endregion
    }
}

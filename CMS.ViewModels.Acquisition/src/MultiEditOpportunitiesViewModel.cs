/*
 * Collects one pending value and one edit flag per opportunity field, then ApplyMultiEditValues
 * writes only the flagged fields onto every opportunity in the list. Text fields show the
 * KeepValue placeholder while their flag is off and become null when it is turned on. Each lookup
 * list is built from the controller on first read, with a keep-original entry and a clear entry
 * ahead of the real values. Turning a list's flag on or off removes or reinserts the keep-original
 * entry at index 0 and moves the selection back to index 0. Values and flags must be set before
 * ApplyMultiEditValues is called, which reads them without changing them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using CMS.Controllers.Acquisition;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Acquisition
{
    public class MultiEditOpportunitiesViewModel : ViewModel
    {
        /// <summary>
        /// Source of the status, country, contract type and tender type lookups; only the lazy
        /// collection getters read it.
        /// </summary>
        private readonly AcquisitionController manager;

        /// <summary>
        /// The opportunities that ApplyMultiEditValues overwrites; the constructor stores the
        /// caller's list reference, so changes land on the caller's objects.
        /// </summary>
        public List<Opportunity> Opportunities { get; private set; }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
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
            get
            {
                return editName;
            }
            set
            {
                if (editName != value)
                {
                    editName = value;
                    // Turning the flag on empties Name so the user starts from blank text; turning
                    // it off restores the KeepValue placeholder. Name raises its own notification
                    // before EditName does.
                    Name = editName ? null : CMS.ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditName);
                }
            }
        }

        private ObservableCollection<IMultiEditItem> statuses;
        public ObservableCollection<IMultiEditItem> Statuses
        {
            get
            {
                if (statuses == null)
                {
                    // Index 0 is the keep-original entry and index 1 the clear entry, followed by
                    // one item per status from the controller. Built only on first read, so later
                    // changes in the controller's data are not picked up.
                    statuses = new ObservableCollection<IMultiEditItem> { new MultiEditOriginalValue(), new MultiEditClearValue() };
                    manager.GetOpportunityStatuses().ForEach(x => statuses.Add(new MultiEditItem<OpportunityStatus>(x, x.Name)));
                    // Setting through the property raises the SelectedStatus notification; the
                    // starting choice is keep-original.
                    SelectedStatus = statuses[0];
                }
                return statuses;
            }
        }

        private IMultiEditItem selectedStatus;
        public IMultiEditItem SelectedStatus
        {
            get
            {
                return selectedStatus;
            }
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
            get
            {
                return editStatus;
            }
            set
            {
                if (editStatus != value)
                {
                    editStatus = value;
                    // Keeps the rule that the keep-original entry sits at index 0 exactly while
                    // the flag is off. With 3 statuses the list holds 5 entries when off and 4
                    // when on, leaving only clear or a real value to pick. Reading Statuses here
                    // also builds the list if it was never read.
                    if (!editStatus)
                        Statuses.Insert(0, new MultiEditOriginalValue());
                    else
                        Statuses.RemoveAt(0);

                    // Reselects index 0: the clear entry after enabling, a new keep-original entry
                    // after disabling, so an earlier selection never survives a toggle.
                    SelectedStatus = Statuses[0];
                    OnPropertyChanged(() => EditStatus);
                }
            }
        }

        private ObservableCollection<IMultiEditItem> countries;
        public ObservableCollection<IMultiEditItem> Countries
        {
            get
            {
                if (countries == null)
                {
                    countries = new ObservableCollection<IMultiEditItem> { new MultiEditOriginalValue(), new MultiEditClearValue() };
                    manager.GetCountries().ForEach(x => countries.Add(new MultiEditItem<Country>(x, x.Name)));
                    // Same layout as Statuses: keep-original, clear, then one entry per country,
                    // with keep-original selected.
                    SelectedCountry = countries[0];
                }
                return countries;
            }
        }

        private IMultiEditItem selectedCountry;
        public IMultiEditItem SelectedCountry
        {
            get
            {
                return selectedCountry;
            }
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
            get
            {
                return editCountry;
            }
            set
            {
                if (editCountry != value)
                {
                    editCountry = value;
                    // Same index-0 rule as EditStatus: the keep-original entry exists only while
                    // the flag is off.
                    if (!editCountry)
                        Countries.Insert(0, new MultiEditOriginalValue());
                    else
                        Countries.RemoveAt(0);

                    SelectedCountry = Countries[0];
                    OnPropertyChanged(() => EditCountry);
                }
            }
        }
        private string client;
        public string Client
        {
            get
            {
                return client;
            }
            set
            {
                if (client != value)
                {
                    client = value;
                    OnPropertyChanged(() => Client);
                }
            }
        }
        private bool editClient;
        public bool EditClient
        {
            get
            {
                return editClient;
            }
            set
            {
                if (editClient != value)
                {
                    editClient = value;
                    // Same as EditName: null while editing, KeepValue placeholder otherwise.
                    Client = editClient ? null : CMS.ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditClient);
                }
            }
        }

        private ObservableCollection<IMultiEditItem> contractTypes;
        public ObservableCollection<IMultiEditItem> ContractTypes
        {
            get
            {
                if (contractTypes == null)
                {
                    contractTypes = new ObservableCollection<IMultiEditItem> { new MultiEditOriginalValue(), new MultiEditClearValue() };
                    manager.GetContractTypes().ForEach(x => contractTypes.Add(new MultiEditItem<ContractType>(x, x.Name)));
                    // Starts on keep-original, with the same keep-original, clear, then values
                    // layout as the other lookup lists.
                    SelectedContractType = contractTypes[0];
                }
                return contractTypes;
            }
        }

        private IMultiEditItem selectedContractType;
        public IMultiEditItem SelectedContractType
        {
            get
            {
                return selectedContractType;
            }
            set
            {
                if (selectedContractType != value)
                {
                    selectedContractType = value;
                    OnPropertyChanged(() => SelectedContractType);
                }
            }
        }
        private bool editContractType;
        public bool EditContractType
        {
            get
            {
                return editContractType;
            }
            set
            {
                if (editContractType != value)
                {
                    editContractType = value;
                    // Removes or reinserts the keep-original entry, then the next line selects
                    // whatever is now at index 0.
                    if (!editContractType)
                        ContractTypes.Insert(0, new MultiEditOriginalValue());
                    else
                        ContractTypes.RemoveAt(0);

                    SelectedContractType = ContractTypes[0];
                    OnPropertyChanged(() => EditContractType);
                }
            }
        }

        private ObservableCollection<IMultiEditItem> tenderTypes;
        public ObservableCollection<IMultiEditItem> TenderTypes
        {
            get
            {
                if (tenderTypes == null)
                {
                    tenderTypes = new ObservableCollection<IMultiEditItem> { new MultiEditOriginalValue(), new MultiEditClearValue() };
                    manager.GetTenderTypes().ForEach(x => tenderTypes.Add(new MultiEditItem<TenderType>(x, x.Name)));
                    // Starts on keep-original, with the same list layout as the other lookup
                    // lists.
                    SelectedTenderType = tenderTypes[0];
                }
                return tenderTypes;
            }
        }

        private IMultiEditItem selectedTenderType;
        public IMultiEditItem SelectedTenderType
        {
            get
            {
                return selectedTenderType;
            }
            set
            {
                if (selectedTenderType != value)
                {
                    selectedTenderType = value;
                    OnPropertyChanged(() => SelectedTenderType);
                }
            }
        }
        private bool editTenderType;
        public bool EditTenderType
        {
            get
            {
                return editTenderType;
            }
            set
            {
                if (editTenderType != value)
                {
                    editTenderType = value;
                    // Same toggle as EditStatus; after it, TenderTypes[0] is clear when editing
                    // and keep-original when not.
                    if (!editTenderType)
                        TenderTypes.Insert(0, new MultiEditOriginalValue());
                    else
                        TenderTypes.RemoveAt(0);

                    SelectedTenderType = TenderTypes[0];
                    OnPropertyChanged(() => EditTenderType);
                }
            }
        }
        private string description;
        public string Description
        {
            get
            {
                return description;
            }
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
            get
            {
                return editDescription;
            }
            set
            {
                if (editDescription != value)
                {
                    editDescription = value;
                    // Same as EditName: null while editing, KeepValue placeholder otherwise.
                    Description = editDescription ? null : CMS.ResX.CMS.KeepValue;
                    OnPropertyChanged(() => EditDescription);
                }
            }
        }

        private bool archived;
        public bool Archived
        {
            get
            {
                return archived;
            }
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
            get
            {
                return editArchived;
            }
            set
            {
                if (editArchived != value)
                {
                    editArchived = value;
                    // Enabling resets Archived to false, not to a placeholder; disabling leaves
                    // Archived as it is, which ApplyMultiEditValues then ignores.
                    if (editArchived)
                        Archived = false;
                    OnPropertyChanged(() => EditArchived);
                }
            }
        }

        /// <summary>
        /// Backing fields are set directly, so no change notifications fire during construction.
        /// All edit flags start false and the lookup lists stay unbuilt until first read.
        /// </summary>
        public MultiEditOpportunitiesViewModel(AcquisitionController manager, List<Opportunity> opportunities)
        {
            this.manager = manager;
            Opportunities = opportunities;
            name = CMS.ResX.CMS.KeepValue;
            description = CMS.ResX.CMS.KeepValue;
            client = CMS.ResX.CMS.KeepValue;
        }

        /// <summary>
        /// Unflagged fields are left untouched on every opportunity. A flagged text field is copied
        /// as is, so enabling EditName and typing nothing sets each Name to null. A flagged list
        /// field becomes null for the clear entry, the wrapped value for a real entry, and stays
        /// unchanged for any other entry.
        /// </summary>
        public void ApplyMultiEditValues()
        {
            // Parallel.ForEach spreads the opportunities over thread-pool threads and returns only
            // after all have been processed. The body only reads view-model state, and each call
            // writes to its own opportunity.
            System.Threading.Tasks.Parallel.ForEach(Opportunities, item =>
            {
                if (EditName)
                    item.Name = Name;

                if (EditStatus)
                {
                    // Reads the backing field, not the property; the clear entry means the status
                    // is removed.
                    if (selectedStatus is MultiEditClearValue)
                        item.Status = null;
                    else
                    {
                        // The pattern match extracts the wrapped status; an entry of any other
                        // type leaves the status as it was.
                        if (selectedStatus is MultiEditItem<OpportunityStatus> val)
                            item.Status = val.Item;
                    }
                }

                if (EditCountry)
                {
                    if (selectedCountry is MultiEditClearValue)
                        item.Country = null;
                    else
                    {
                        // Only an entry wrapping a Country is written; other entry types change
                        // nothing.
                        if (selectedCountry is MultiEditItem<Country> val)
                            item.Country = val.Item;
                    }
                }

                if (EditClient)
                    item.Client = Client;

                if (EditContractType)
                {
                    if (selectedContractType is MultiEditClearValue)
                        item.ContractType = null;
                    else
                    {
                        // Only an entry wrapping a ContractType is written; other entry types
                        // change nothing.
                        if (selectedContractType is MultiEditItem<ContractType> val)
                            item.ContractType = val.Item;
                    }
                }

                if (EditTenderType)
                {
                    if (selectedTenderType is MultiEditClearValue)
                        item.TenderType = null;
                    else
                    {
                        // Only an entry wrapping a TenderType is written; other entry types change
                        // nothing.
                        if (selectedTenderType is MultiEditItem<TenderType> val)
                            item.TenderType = val.Item;
                    }
                }

                if (EditDescription)
                    item.Description = Description;

                // The Archived choice lands on the opportunity's InArchive property.
                if (EditArchived)
                    item.InArchive = Archived;
            });
        }
    }
}

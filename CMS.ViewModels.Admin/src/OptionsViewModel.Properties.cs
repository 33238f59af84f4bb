/*
 * Supplies the bindable state of an administration options screen: a visibility flag for each
 * section, and for each lookup table a collection plus a "current" selection. Each collection is
 * fetched from manager on its first read, cached in a backing field and returned as the same
 * instance on later reads. Most collections also get an ascending Order sort on the view returned
 * by GetView, so the displayed order does not depend on the order the manager returns. Selection
 * setters notify only when the new value differs under !=, and three of them also notify a
 * dependent property: CurrentLogo drives Logo, CurrentEmailList drives EmailListItems, and
 * CurrentMeetingTemplate drives MeetingTopicTemplates.
 */
using CMS.Controllers.Admin;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace CMS.ViewModels.Admin
{
    public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
    {
        #region General Properties

        /// <summary>
        /// Get-only auto-property, so the language allows it to be assigned only in a constructor
        /// or initializer, and it keeps that value for the life of the view model; none of the
        /// setters below read it before changing a value.
        /// </summary>
        public bool CanEdit { get; }

        /// <summary>
        /// The section visibility flags are plain auto-properties whose setters raise no
        /// OnPropertyChanged, so a binding picks up a value when it evaluates, but is not told
        /// about later assignments made through these setters.
        /// </summary>
        public bool GeneralVisible { get; set; }

        public bool LanguagesVisible { get; set; }

        public bool CountriesVisible { get; set; }

        public bool RegionsVisible { get; set; }

        public bool CompanyCategoriesVisible { get; set; }

        public bool CertificateTypesVisible { get; set; }

        public bool FieldsVisible { get; set; }

        public bool ContractTypesVisible { get; set; }

        public bool ProjectStatusesVisible { get; set; }

        public bool OpportunityStatusesVisible { get; set; }

        public bool TenderTypesVisible { get; set; }

        public bool DeficiencyTypesVisible { get; set; }

        public bool DeficiencyStatusesVisible { get; set; }

        public bool BuildingTypesVisible { get; set; }

        public bool TodoStatusesVisible { get; set; }

        public bool PrioritiesVisible { get; set; }

        public bool LettersVisible { get; set; }

        public bool MachinesVisible { get; set; }

        public bool ContractStatusesVisible { get; set; }

        public bool MeetingTemplatesVisible { get; set; }

        public bool DesignPhasesVisible { get; set; }

        public bool DesignStatesVisible { get; set; }

        public bool DrawingKindsVisible { get; set; }

        public bool DrawingTypesVisible { get; set; }

        public bool TimeCategoriesVisible { get; set; }

        public bool LogosVisible { get; set; }

        public bool EmailListsVisible { get; set; }

        public bool ChecksVisible { get; set; }

        public bool QCTradesVisible { get; set; }

        public bool QCPhasesVisible { get; set; }

        public bool ConcreteTypesVisible { get; set; }

        #endregion

        #region Properties
        /// <summary>
        /// Read-only and loaded on demand: the first read asks manager for the template and keeps
        /// it. Null doubles as the not-loaded marker, so if manager returns null the field stays
        /// null and every later read asks again.
        /// </summary>
        public ApplicationTemplate ApplicationTemplate
        {
            get
            {
                if (applicationTemplate == null)
                    applicationTemplate = manager.GetApplicationTemplate();

                return applicationTemplate;
            }
        }
        /// <summary>
        /// The letter footer
        /// </summary>
        public BitmapSource LetterFooter
        {
            // LetterFooter, LetterHeader and AddressImage hold whatever image is assigned to them,
            // with no loading logic of their own.
            get { return letterFooter; }
            set
            {
                // Skipping the notification when the value is unchanged means a no-op assignment
                // does not refresh bound controls; every setter in this class uses the same guard.
                if (letterFooter != value)
                {
                    letterFooter = value;
                    OnPropertyChanged(() => LetterFooter);
                }
            }
        }

        /// <summary>
        /// The letter header
        /// </summary>
        public BitmapSource LetterHeader
        {
            get { return letterHeader; }
            set
            {
                if (letterHeader != value)
                {
                    letterHeader = value;
                    OnPropertyChanged(() => LetterHeader);
                }
            }
        }

        /// <summary>
        /// The AddressImage
        /// </summary>
        public BitmapSource AddressImage
        {
            get
            {
                return addressImage;
            }
            set
            {
                if (addressImage != value)
                {
                    addressImage = value;
                    OnPropertyChanged(() => AddressImage);
                }
            }
        }

        /// <summary>
        /// The logos
        /// </summary>
        public ObservableCollection<Logo> Logos
        {
            get
            {
                // Filled once from GetLogos and never replaced, since there is no setter; later
                // reads return the same instance, so items added or removed through it persist for
                // the life of the view model. If GetLogos returned null, the ObservableCollection
                // constructor would throw ArgumentNullException, and the same holds for every
                // collection built this way below.
                if (logos == null)
                    logos = new ObservableCollection<Logo>(manager.GetLogos());
                return logos;
            }

        }
        /// <summary>
        /// The current logo
        /// </summary>
        public Logo CurrentLogo
        {
            get { return currentLogo; }
            set
            {
                if (currentLogo != value)
                {
                    currentLogo = value;
                    OnPropertyChanged(() => CurrentLogo);
                    // Logo is computed from currentLogo and has no setter that could notify, so it
                    // is raised here; without this line a bound image would keep showing the
                    // previously selected logo after the selection changes.
                    OnPropertyChanged(() => Logo);
                }
            }
        }

        /// <summary>
        /// The logo
        /// </summary>
        public BitmapSource Logo
        {

            get
            {
                // Decoded from the selected logo's Data on every read rather than cached, so each
                // Logo notification leads to a fresh LoadImage call. Returns null both when no
                // logo is selected and when the selected logo has no Data.
                if (currentLogo != null && currentLogo.Data != null)
                    return CMS.WPF.Drawing.Images.LoadImage(currentLogo.Data);
                else
                    return null;
            }
        }

        /// <summary>
        /// The URL
        /// </summary>
        public string URL
        {
            get
            {
                // If GetURL returns null, every read calls manager again. Assigning null through
                // the setter does not make the property read as null: the next read reloads the
                // value from manager.
                if (url == null)
                    url = manager.GetURL();
                return url;
            }
            set
            {
                if (url != value)
                {
                    url = value;
                    OnPropertyChanged(() => URL);
                }
            }
        }

        /// <summary>
        /// The email lists
        /// </summary>
        public ObservableCollection<EmailList> EmailLists
        {
            get
            {
                // Same load-once pattern as Logos, with no sort added, so the lists appear in the
                // order GetEmailLists returns them.
                if (emailLists == null)
                    emailLists = new ObservableCollection<EmailList>(manager.GetEmailLists());
                return emailLists;
            }

        }

        /// <summary>
        /// The current email list
        /// </summary>
        public EmailList CurrentEmailList
        {
            get { return currentEmailList; }
            set
            {
                if (currentEmailList != value)
                {
                    currentEmailList = value;
                    // The cached items belong to the previous list, so the field is cleared before
                    // the notifications; when EmailListItems is then raised, its getter rebuilds
                    // from the new list. If the notification came first, bindings would reread the
                    // old list's items. Example: switching from list A to list B drops A's
                    // collection, and the next read copies B.Items.
                    emailListItems = null;
                    OnPropertyChanged(() => CurrentEmailList);
                    OnPropertyChanged(() => EmailListItems);
                }
            }
        }


        /// <summary>
        /// The email list items
        /// </summary>
        public ObservableCollection<EmailListItem> EmailListItems
        {
            get
            {
                // With no list selected the property is null rather than an empty collection, so
                // anything bound to it or iterating it must handle null.
                if (CurrentEmailList == null)
                    return null;
                if (emailListItems == null)
                {
                    // The items are copied into a new collection, so adding or removing entries
                    // through it does not change CurrentEmailList.Items; the copy is kept until
                    // the selection changes. OrderBy fixes the order of the underlying list when
                    // it is built.
                    emailListItems = new ObservableCollection<EmailListItem>(CurrentEmailList.Items.OrderBy(x => x.Name));
                    // The Name sort on the view also places items that are added to the collection
                    // later, which OrderBy alone could not do, since it only ordered the initial
                    // copy.
                    emailListItems.GetView().SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                }

                return emailListItems;
            }

        }

        /// <summary>
        /// The current email list item
        /// </summary>
        public EmailListItem CurrentEmailListItem
        {
            get { return currentEmailListItem; }
            set
            {
                if (currentEmailListItem != value)
                {
                    currentEmailListItem = value;
                    OnPropertyChanged(() => CurrentEmailListItem);
                }
            }
        }

        /// <summary>
        /// The category of companies
        /// </summary>
        public ObservableCollection<CompanyCategory> CompanyCategories
        {
            get
            {
                if (companyCategories == null)
                {
                    companyCategories = new ObservableCollection<CompanyCategory>(manager.GetCompanyCategories());
                    // This and most lookup lists below share one pattern: a single manager call,
                    // then an ascending sort on Order attached to the view so bound controls
                    // display items by that property. The sort is added only inside the null
                    // branch, so it is attached once per collection instance and never stacked on
                    // repeated reads.
                    companyCategories.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return companyCategories;
            }

        }

        /// <summary>
        /// The current category of companies
        /// </summary>
        public CompanyCategory CurrentCompanyCategory
        {
            get { return currentCompanyCategory; }
            set
            {
                if (currentCompanyCategory != value)
                {
                    currentCompanyCategory = value;
                    OnPropertyChanged(() => CurrentCompanyCategory);
                }
            }
        }

        /// <summary>
        /// The languages
        /// </summary>
        public ObservableCollection<Language> Languages
        {
            // Sorted by Order like the company categories. CurrentLanguage is held in its own
            // field, and its setter does not check that the value belongs to Languages.
            get
            {
                if (languages == null)
                {
                    languages = new ObservableCollection<Language>(manager.GetLanguages());
                    languages.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return languages;
            }

        }

        /// <summary>
        /// The current language
        /// </summary>
        public Language CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (currentLanguage != value)
                {
                    currentLanguage = value;
                    OnPropertyChanged(() => CurrentLanguage);
                }
            }
        }

        /// <summary>
        /// The project statuses
        /// </summary>
        public ObservableCollection<ProjectStatus> ProjectStatuses
        {
            // Project, opportunity and tender statuses follow the same Order-sorted load-once
            // pattern. Each has its own Current property, and none of those setters notify any
            // property other than themselves.
            get
            {
                if (projectStatuses == null)
                {
                    projectStatuses = new ObservableCollection<ProjectStatus>(manager.GetProjectStatuses());
                    projectStatuses.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return projectStatuses;
            }

        }

        /// <summary>
        /// The current project status
        /// </summary>
        public ProjectStatus CurrentProjectStatus
        {
            get { return currentProjectStatus; }
            set
            {
                if (currentProjectStatus != value)
                {
                    currentProjectStatus = value;
                    OnPropertyChanged(() => CurrentProjectStatus);
                }
            }
        }

        /// <summary>
        /// The opportunity statuses
        /// </summary>
        public ObservableCollection<OpportunityStatus> OpportunityStatuses
        {
            // Loaded by its own call to GetOpportunityStatuses, separately from the project
            // statuses above.
            get
            {
                if (opportunityStatuses == null)
                {
                    opportunityStatuses = new ObservableCollection<OpportunityStatus>(manager.GetOpportunityStatuses());
                    opportunityStatuses.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return opportunityStatuses;
            }

        }

        /// <summary>
        /// The current opportunity status
        /// </summary>
        public OpportunityStatus CurrentOpportunityStatus
        {
            get { return currentOpportunityStatus; }
            set
            {
                if (currentOpportunityStatus != value)
                {
                    currentOpportunityStatus = value;
                    OnPropertyChanged(() => CurrentOpportunityStatus);
                }
            }
        }

        /// <summary>
        /// The tender types
        /// </summary>
        public ObservableCollection<TenderType> TenderTypes
        {
            // The collection is created once per view model instance, so changes to the manager's
            // data after the first read are not picked up by reading this property again.
            get
            {
                if (tenderTypes == null)
                {
                    tenderTypes = new ObservableCollection<TenderType>(manager.GetTenderTypes());
                    tenderTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return tenderTypes;
            }

        }

        /// <summary>
        /// The current tender type
        /// </summary>
        public TenderType CurrentTenderType
        {
            get { return currentTenderType; }
            set
            {
                if (currentTenderType != value)
                {
                    currentTenderType = value;
                    OnPropertyChanged(() => CurrentTenderType);
                }
            }
        }

        /// <summary>
        /// The countries
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            // Countries and regions come from separate manager calls and are not filtered against
            // each other: setting CurrentCountry leaves Regions and CurrentRegion unchanged.
            get
            {
                if (countries == null)
                {
                    countries = new ObservableCollection<Country>(manager.GetCountries());
                    countries.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return countries;
            }

        }

        /// <summary>
        /// The current country
        /// </summary>
        public Country CurrentCountry
        {
            get { return currentCountry; }
            set
            {
                if (currentCountry != value)
                {
                    currentCountry = value;
                    OnPropertyChanged(() => CurrentCountry);
                }
            }
        }

        /// <summary>
        /// The regions
        /// </summary>
        public ObservableCollection<Region> Regions
        {
            // Sorted by Order like the countries, and loaded whether or not a country is selected.
            get
            {
                if (regions == null)
                {
                    regions = new ObservableCollection<Region>(manager.GetRegions());
                    regions.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return regions;
            }

        }

        /// <summary>
        /// The current region
        /// </summary>
        public Region CurrentRegion
        {
            get { return currentRegion; }
            set
            {
                if (currentRegion != value)
                {
                    currentRegion = value;
                    OnPropertyChanged(() => CurrentRegion);
                }
            }
        }

        /// <summary>
        /// The certificate types
        /// </summary>
        public ObservableCollection<CertificateType> CertificateTypes
        {
            // Same load-once, Order-sorted pattern; the view is sorted, while the collection keeps
            // the order GetCertificateTypes returned.
            get
            {
                if (certificateTypes == null)
                {
                    certificateTypes = new ObservableCollection<CertificateType>(manager.GetCertificateTypes());
                    certificateTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return certificateTypes;
            }

        }

        /// <summary>
        /// The current certificate type
        /// </summary>
        public CertificateType CurrentCertificateType
        {
            get { return currentCertificateType; }
            set
            {
                if (currentCertificateType != value)
                {
                    currentCertificateType = value;
                    OnPropertyChanged(() => CurrentCertificateType);
                }
            }
        }

        /// <summary>
        /// The deficiency types
        /// </summary>
        public ObservableCollection<DeficiencyType> DeficiencyTypes
        {
            // Deficiency types and deficiency statuses are two independent lists, each with its
            // own selection and no link between them.
            get
            {
                if (deficiencyTypes == null)
                {
                    deficiencyTypes = new ObservableCollection<DeficiencyType>(manager.GetDeficiencyTypes());
                    deficiencyTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return deficiencyTypes;
            }

        }

        /// <summary>
        /// The current deficiency type
        /// </summary>
        public DeficiencyType CurrentDeficiencyType
        {
            get { return currentDeficiencyType; }
            set
            {
                if (currentDeficiencyType != value)
                {
                    currentDeficiencyType = value;
                    OnPropertyChanged(() => CurrentDeficiencyType);
                }
            }
        }

        /// <summary>
        /// The deficiency statuses
        /// </summary>
        public ObservableCollection<DeficiencyStatus> DeficiencyStatuses
        {
            // Its selection, CurrentDeficiencyStatus, notifies only itself, like the deficiency
            // type selection.
            get
            {
                if (deficiencyStatuses == null)
                {
                    deficiencyStatuses = new ObservableCollection<DeficiencyStatus>(manager.GetDeficiencyStatuses());
                    deficiencyStatuses.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return deficiencyStatuses;
            }

        }

        /// <summary>
        /// The current deficiency status
        /// </summary>
        public DeficiencyStatus CurrentDeficiencyStatus
        {
            get { return currentDeficiencyStatus; }
            set
            {
                if (currentDeficiencyStatus != value)
                {
                    currentDeficiencyStatus = value;
                    OnPropertyChanged(() => CurrentDeficiencyStatus);
                }
            }
        }

        /// <summary>
        /// The contract types
        /// </summary>
        public ObservableCollection<ContractType> ContractTypes
        {
            // Contract types are a separate list from the contract statuses further down, each
            // loaded by its own manager call.
            get
            {
                if (contractTypes == null)
                {
                    contractTypes = new ObservableCollection<ContractType>(manager.GetContractTypes());
                    contractTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return contractTypes;
            }

        }

        /// <summary>
        /// The current contract type
        /// </summary>
        public ContractType CurrentContractType
        {
            get { return currentContractType; }
            set
            {
                if (currentContractType != value)
                {
                    currentContractType = value;
                    OnPropertyChanged(() => CurrentContractType);
                }
            }
        }

        /// <summary>
        /// The building types
        /// </summary>
        public ObservableCollection<BuildingType> BuildingTypes
        {
            // Building types follow the same Order-sorted load-once pattern as the other lookup
            // lists.
            get
            {
                if (buildingTypes == null)
                {
                    buildingTypes = new ObservableCollection<BuildingType>(manager.GetBuildingTypes());
                    buildingTypes.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return buildingTypes;
            }

        }

        /// <summary>
        /// The current building type
        /// </summary>
        public BuildingType CurrentBuildingType
        {
            get { return currentBuildingType; }
            set
            {
                if (currentBuildingType != value)
                {
                    currentBuildingType = value;
                    OnPropertyChanged(() => CurrentBuildingType);
                }
            }
        }

        /// <summary>
        /// The todo statuses
        /// </summary>
        public ObservableCollection<TodoStatus> TodoStatuses
        {
            get
            {
                if (todoStatuses == null)
                {
                    todoStatuses = new ObservableCollection<TodoStatus>(manager.GetTodoStatuses());
                    todoStatuses.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return todoStatuses;
            }

        }

        /// <summary>
        /// The current todo status
        /// </summary>
        public TodoStatus CurrentTodoStatus
        {
            get { return currentTodoStatus; }
            set
            {
                if (currentTodoStatus != value)
                {
                    currentTodoStatus = value;
                    OnPropertyChanged(() => CurrentTodoStatus);
                }
            }
        }

        /// <summary>
        /// The todo priorities
        /// </summary>
        public ObservableCollection<TodoPriority> TodoPriorities
        {
            // Sorted by Order like the statuses; CurrentTodoPriority is independent of
            // CurrentTodoStatus.
            get
            {
                if (todoPriorities == null)
                {
                    todoPriorities = new ObservableCollection<TodoPriority>(manager.GetTodoPriorities());
                    todoPriorities.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return todoPriorities;
            }

        }

        /// <summary>
        /// The current todo priority
        /// </summary>
        public TodoPriority CurrentTodoPriority
        {
            get { return currentTodoPriority; }
            set
            {
                if (currentTodoPriority != value)
                {
                    currentTodoPriority = value;
                    OnPropertyChanged(() => CurrentTodoPriority);
                }
            }
        }

        /// <summary>
        /// The application letters
        /// </summary>
        public ObservableCollection<LetterTemplate> ApplicationLetters
        {
            // Filled from GetLetterTemplates. Unlike the Order-sorted lists, the view gets a
            // SortDescription created with its parameterless constructor.
            get
            {
                if (applicationLetters == null)
                {
                    applicationLetters = new ObservableCollection<LetterTemplate>(manager.GetLetterTemplates());
                    applicationLetters.GetView().SortDescriptions.Add(new SortDescription());
                }

                return applicationLetters;
            }

        }


        /// <summary>
        /// The current application letter
        /// </summary>
        public LetterTemplate CurrentApplicationLetter
        {
            get { return currentApplicationLetter; }
            set
            {
                if (currentApplicationLetter != value)
                {
                    currentApplicationLetter = value;
                    OnPropertyChanged(() => CurrentApplicationLetter);
                }
            }
        }

        /// <summary>
        /// The machines
        /// </summary>
        public ObservableCollection<Machine> Machines
        {
            // Loaded from GetMachines, with the same parameterless SortDescription on its view as
            // ApplicationLetters.
            get
            {
                if (machines == null)
                {
                    machines = new ObservableCollection<Machine>(manager.GetMachines());
                    machines.GetView().SortDescriptions.Add(new SortDescription());
                }

                return machines;
            }

        }

        /// <summary>
        /// The current machine
        /// </summary>
        public Machine CurrentMachine
        {
            get { return currentMachine; }
            set
            {
                if (currentMachine != value)
                {
                    currentMachine = value;
                    OnPropertyChanged(() => CurrentMachine);
                }
            }
        }

        /// <summary>
        /// The contract statuses
        /// </summary>
        public ObservableCollection<ContractStatus> ContractStatuses
        {
            // Contract statuses return to the Order-sorted pattern used by the earlier lookup
            // lists.
            get
            {
                if (contractStatuses == null)
                {
                    contractStatuses = new ObservableCollection<ContractStatus>(manager.GetContractStatuses());
                    contractStatuses.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                }

                return contractStatuses;
            }

        }

        /// <summary>
        /// The current contract status
        /// </summary>
        public ContractStatus CurrentContractStatus
        {
            get { return currentContractStatus; }
            set
            {
                if (currentContractStatus != value)
                {
                    currentContractStatus = value;
                    OnPropertyChanged(() => CurrentContractStatus);
                }
            }
        }

        /// <summary>
		/// The meeting templates
		/// </summary>
		public ObservableCollection<MeetingTemplate> MeetingTemplates
        {
            // No sort is added here, so templates appear in the order GetMeetingTemplates returns
            // them.
            get
            {
                if (meetingTemplates == null)
                {
                    meetingTemplates = new ObservableCollection<MeetingTemplate>(manager.GetMeetingTemplates());
                }

                return meetingTemplates;
            }
        }

        /// <summary>
        /// The current meeting template
        /// </summary>
        public MeetingTemplate CurrentMeetingTemplate
        {
            get { return currentMeetingTemplate; }
            set
            {
                if (currentMeetingTemplate != value)
                {
                    currentMeetingTemplate = value;

                    OnPropertyChanged(() => CurrentMeetingTemplate);
                    // MeetingTopicTemplates is derived from the selected template, so it is raised
                    // here to make bound lists read the new template's topics.
                    // CurrentMeetingTopicTemplate is left as it was, so it can still point to a
                    // topic of the previously selected template.
                    OnPropertyChanged(() => MeetingTopicTemplates);
                }
            }
        }

        /// <summary>
        /// The meeting topic templates
        /// </summary>
        public ObservableCollection<MeetingTopicTemplate> MeetingTopicTemplates
        {
            get
            {
                // Builds a new collection, ordered by Order, on every read instead of caching one.
                // Edits to a returned collection never reach Topics and are lost on the next read,
                // while changes to Topics show up only after MeetingTopicTemplates is raised
                // again. Returns null when no template is selected.
                if (CurrentMeetingTemplate != null)
                    return new ObservableCollection<MeetingTopicTemplate>(CurrentMeetingTemplate.Topics.OrderBy(x => x.Order)) ;
                return null;
            }
        }

        /// <summary>
        /// The current meeting topic template
        /// </summary>
        public MeetingTopicTemplate CurrentMeetingTopicTemplate
        {
            // The setter only stores and notifies; whether the value belongs to the current
            // template's topics is not checked here.
            get { return currentMeetingTopicTemplate; }
            set
            {
                if (currentMeetingTopicTemplate != value)
                {
                    currentMeetingTopicTemplate = value;
                    OnPropertyChanged(() => CurrentMeetingTopicTemplate);
                }
            }
        }

        /// <summary>
        /// The design phases
        /// </summary>
        public ObservableCollection<DesignPhaseTemplate> DesignPhases
        {
            // From design phases onward the template lists get no sort on their views, so they
            // appear in the order the manager returns them.
            get
            {
                if (designPhases == null)
                {
                    designPhases = new ObservableCollection<DesignPhaseTemplate>(manager.GetDesignPhases());
                }

                return designPhases;
            }

        }

        /// <summary>
        /// The current design phase
        /// </summary>
        public DesignPhaseTemplate CurrentDesignPhase
        {
            get { return currentDesignPhase; }
            set
            {
                if (currentDesignPhase != value)
                {
                    currentDesignPhase = value;
                    OnPropertyChanged(() => CurrentDesignPhase);
                }
            }
        }

        /// <summary>
        /// The design states
        /// </summary>
        public ObservableCollection<DesignStateTemplate> DesignStates
        {
            // Design states are loaded separately from design phases, and selecting a phase does
            // not change this list or CurrentDesignState.
            get
            {
                if (designStates == null)
                {
                    designStates = new ObservableCollection<DesignStateTemplate>(manager.GetDesignStates());
                }

                return designStates;
            }

        }

        /// <summary>
        /// The current design state
        /// </summary>
        public DesignStateTemplate CurrentDesignState
        {
            get { return currentDesignState; }
            set
            {
                if (currentDesignState != value)
                {
                    currentDesignState = value;
                    OnPropertyChanged(() => CurrentDesignState);
                }
            }
        }

        /// <summary>
        /// The Drawing Kinds
        /// </summary>
        public ObservableCollection<DrawingKindTemplate> DrawingKinds
        {
            // Drawing kinds follow the same unsorted load-once pattern as the design templates.
            get
            {
                if (drawingKinds == null)
                {
                    drawingKinds = new ObservableCollection<DrawingKindTemplate>(manager.GetDrawingKinds());
                }

                return drawingKinds;
            }

        }

        /// <summary>
        /// The current drawing Kind
        /// </summary>
        public DrawingKindTemplate CurrentDrawingKind
        {
            get { return currentDrawingKind; }
            set
            {
                if (currentDrawingKind != value)
                {
                    currentDrawingKind = value;
                    OnPropertyChanged(() => CurrentDrawingKind);
                }
            }
        }

        /// <summary>
        /// The Drawing Types
        /// </summary>
        public ObservableCollection<DrawingTypeTemplate> DrawingTypes
        {
            get
            {
                if (drawingTypes == null)
                {
                    // Loaded once from GetDrawingTypes with no sort and no setter, so the same
                    // instance is returned for the life of the view model.
                    drawingTypes = new ObservableCollection<DrawingTypeTemplate>(manager.GetDrawingTypes());
                }

                return drawingTypes;
            }

        }
        #endregion
    }
}

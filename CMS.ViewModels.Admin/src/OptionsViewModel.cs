/*
 * Holds the private backing state of the options view model. For most lookup types there is a pair
 * of fields: an ObservableCollection of that type and a single field of the same element type.
 * Beside these pairs are a URL string, three bitmap images, one ApplicationTemplate and an IView
 * reference.
 */
using CMS.Controllers.Admin;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using CMS.ViewModels.General;

namespace CMS.ViewModels.Admin
{
    /// <summary>
    /// View model for application options
    /// </summary>
    [Guid("BCC85645-22F9-4A65-9F7B-3858794DFAC3")]
    public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
    {
        private string url;
        /// <summary>
        /// The three images are held as WPF BitmapSource values, one field each, rather than in
        /// collections like the lookup data below.
        /// </summary>
        private BitmapSource letterHeader;
        private BitmapSource letterFooter;
        private BitmapSource addressImage;
        /// <summary>
        /// From here on, each ObservableCollection is followed by a single field of its element
        /// type. ObservableCollection raises change notifications when items are added or removed,
        /// so bound lists can react to those changes.
        /// </summary>
        private ObservableCollection<EmailList> emailLists;
        private EmailList currentEmailList;
        private ObservableCollection<EmailListItem> emailListItems;
        private EmailListItem currentEmailListItem;
        private ObservableCollection<CompanyCategory> companyCategories;
        private CompanyCategory currentCompanyCategory;
        private ObservableCollection<Language> languages;
        private Language currentLanguage;
        private ObservableCollection<ProjectStatus> projectStatuses;
        private ProjectStatus currentProjectStatus;
        private ObservableCollection<OpportunityStatus> opportunityStatuses;
        private OpportunityStatus currentOpportunityStatus;
        private ObservableCollection<TenderType> tenderTypes;
        private TenderType currentTenderType;
        private ObservableCollection<Country> countries;
        private Country currentCountry;
        private ObservableCollection<Region> regions;
        private Region currentRegion;
        private ObservableCollection<CertificateType> certificateTypes;
        private CertificateType currentCertificateType;
        private ObservableCollection<DeficiencyType> deficiencyTypes;
        private DeficiencyType currentDeficiencyType;
        private ObservableCollection<DeficiencyStatus> deficiencyStatuses;
        private DeficiencyStatus currentDeficiencyStatus;
        private ObservableCollection<ContractType> contractTypes;
        private ContractType currentContractType;
        private ObservableCollection<BuildingType> buildingTypes;
        private BuildingType currentBuildingType;
        private ObservableCollection<TodoStatus> todoStatuses;
        private TodoStatus currentTodoStatus;
        private ObservableCollection<TodoPriority> todoPriorities;
        private TodoPriority currentTodoPriority;
        private ObservableCollection<LetterTemplate> applicationLetters;
        private LetterTemplate currentApplicationLetter;
        private ObservableCollection<Machine> machines;
        private Machine currentMachine;
        private ObservableCollection<ContractStatus> contractStatuses;
        private ContractStatus currentContractStatus;
        private ObservableCollection<MeetingTemplate> meetingTemplates;
        private MeetingTemplate currentMeetingTemplate;
        /// <summary>
        /// MeetingTopicTemplate breaks the pattern: it has only a single field here and no
        /// collection field of its own element type.
        /// </summary>
        private MeetingTopicTemplate currentMeetingTopicTemplate;
        private ObservableCollection<DrawingKindTemplate> drawingKinds;
        private DrawingKindTemplate currentDrawingKind;
        private ObservableCollection<DrawingTypeTemplate> drawingTypes;
        private DrawingTypeTemplate currentDrawingType;
        private ObservableCollection<DesignPhaseTemplate> designPhases;
        private DesignPhaseTemplate currentDesignPhase;
        private ObservableCollection<DesignStateTemplate> designStates;
        private DesignStateTemplate currentDesignState;
        private ObservableCollection<QCPhase> qcPhases;
        private QCPhase currentQCPhase;
        private ObservableCollection<QCTrade> qcTrades;
        private QCTrade currentQCTrade;
        private ObservableCollection<QCTemplate> qcTemplates;
        private QCTemplate currentQCTemplate;
        /// <summary>
        /// The Logo pair is split: this collection and its single Logo field further down are
        /// separated by the TimeCategory pair and applicationTemplate.
        /// </summary>
        private ObservableCollection<Logo> logos;
        private ObservableCollection<TimeCategory> timeCategories;
        private TimeCategory currentTimeCategory;
        /// <summary>
        /// applicationTemplate is a lone ApplicationTemplate instance with no collection beside it.
        /// </summary>
        private ApplicationTemplate applicationTemplate;
        private Logo currentLogo;
        private ObservableCollection<Concrete> concreteTypes;
        private Concrete currentConcreteType;
        /// <summary>
        /// messagesView is typed as the IView interface rather than a concrete view class.
        /// </summary>
        private IView messagesView;
    }
}

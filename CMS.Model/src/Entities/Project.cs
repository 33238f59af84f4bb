/*
 * Maps a row of the projects table: the project's numbers, address, status, manager, contract,
 * amounts and dates, the captions it uses for its lists, and every collection that hangs off it,
 * from WBS items and companies to drawings, photos and attachments. The constructor fills each
 * collection with an empty one, so a new project can be filled before it is stored. Projects sort
 * by Name under the current culture through CompareTo, and ToString shows the same Name. Deleted
 * and InArchive are independent flags; nothing here keeps them apart or in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A construction project with everything that belongs to it.
    /// </summary>
    [Table("projects")]
    public class Project : IComparable
    {
        /// <summary>
        /// All collections are HashSets except WBSItems, an ObservableCollection, which tells bound
        /// views of each item added or removed; a HashSet also ignores an item it already holds.
        /// </summary>
        public Project()
        {
            Currencies = new HashSet<Currency>();
            WBSItems = new ObservableCollection<WBSItem>();
            ProjectCompanies = new HashSet<ProjectCompany>();
            ProjectEmployees = new HashSet<ProjectEmployee>();
            ContractingPointsOfContact = new HashSet<ProjectContractingPointOfContact>();
            TechnicalPointsOfContact = new HashSet<ProjectTechnicalPointOfContact>();
            Modifications = new HashSet<Modification>();
            Warranty = new HashSet<Warranty>();
            DailyReports = new HashSet<DailyReport>();
            Deficiencies = new HashSet<Deficiency>();
            Photos = new HashSet<Photo>();
            Drawings = new HashSet<Drawing>();
            DesignPhases = new HashSet<DesignPhase>();
            DesignStates = new HashSet<DesignState>();
            DrawingKinds = new HashSet<DrawingKind>();
            DrawingTypes = new HashSet<DrawingType>();
            DrawingCustomAttributes = new HashSet<DrawingCustomAttribute>();
            EmailLists = new HashSet<EmailList>();
            Letters = new HashSet<ProjectLetter>();
            ReportTemplates = new HashSet<ReportTemplate>();
            Machines = new HashSet<Machine>();
            MeetingTypes = new HashSet<MeetingType>();
            Attachments = new HashSet<ProjectAttachment>();
            ExecutingCompanies = new HashSet<Company>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CostAccount { get; set; }

        public string Description { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public virtual Country Country { get; set; }

        /// <summary>
        /// Nullable, so a project may have no region; Region is the matching navigation.
        /// </summary>
        public int? RegionID { get; set; }

        public virtual Region Region { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public virtual ProjectStatus Status { get; set; }

        public virtual Employee ProjectManager { get; set; }

        public virtual Contract Contract { get; set; }

        public virtual ICollection<Currency> Currencies { get; set; }

        /// <summary>
        /// Amount, ModificationsAmount and TotalAmount are stored as set; nothing here makes the
        /// total the sum of the other two.
        /// </summary>
        public decimal Amount { get; set; }

        public decimal ModificationsAmount { get; set; }

        public decimal TotalAmount { get; set; }

        /// <summary>
        /// A whole number with no range check here.
        /// </summary>
        public int PercentComplete { get; set; }

        public DateTime? AwardDate { get; set; }

        public DateTime? ContractualStartDate { get; set; }

        /// <summary>
        /// Unlike the start dates, the contractual and actual end dates aren't nullable, so they
        /// hold DateTime.MinValue until set.
        /// </summary>
        public DateTime ContractualEndDate { get; set; }

        public DateTime? ActualStartDate { get; set; }

        public DateTime ActualEndDate { get; set; }

        public DateTime? TotalEndDate { get; set; }

        /// <summary>
        /// Whether the project is in the recycle bin.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Why the project was put in the recycle bin.
        /// </summary>
        public string DeletionReason { get; set; }

        /// <summary>
        /// Separate from Deleted; nothing here stops a project from carrying both flags at once.
        /// </summary>
        public bool InArchive { get; set; }

        /// <summary>
        /// The caption of the work breakdown structure.
        /// </summary>
        public string WBSName { get; set; }

        /// <summary>
        /// The caption of the locations.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// How drawing numbers are made.
        /// </summary>
        public string DrawingNumberDefinition { get; set; }

        public string DesignPhasesName { get; set; }

        public string DesignStatesName { get; set; }

        public string DrawingKindsName { get; set; }

        public string DrawingTypesName { get; set; }

        public string DrawingCustomAttributesName { get; set; }

        public virtual ObservableCollection<WBSItem> WBSItems { get; set; }

        public virtual ICollection<ProjectCompany> ProjectCompanies { get; set; }

        public virtual ICollection<ProjectEmployee> ProjectEmployees { get; set; }

        public virtual ICollection<ProjectContractingPointOfContact> ContractingPointsOfContact { get; set; }

        public virtual ICollection<ProjectTechnicalPointOfContact> TechnicalPointsOfContact { get; set; }

        public virtual ICollection<Modification> Modifications { get; set; }

        public virtual ICollection<Warranty> Warranty { get; set; }

        public virtual ICollection<DailyReport> DailyReports { get; set; }

        public virtual ICollection<Deficiency> Deficiencies { get; set; }

        public virtual ICollection<Photo> Photos { get; set; }

        public virtual ICollection<Drawing> Drawings { get; set; }

        public virtual ICollection<DesignPhase> DesignPhases { get; set; }

        public virtual ICollection<DesignState> DesignStates { get; set; }

        public virtual ICollection<DrawingKind> DrawingKinds { get; set; }

        public virtual ICollection<DrawingType> DrawingTypes { get; set; }

        public virtual ICollection<DrawingCustomAttribute> DrawingCustomAttributes { get; set; }

        public virtual ICollection<EmailList> EmailLists { get; set; }

        public virtual ICollection<ProjectLetter> Letters { get; set; }

        public virtual ICollection<ReportTemplate> ReportTemplates { get; set; }

        public virtual ICollection<Machine> Machines { get; set; }

        public virtual ICollection<MeetingType> MeetingTypes { get; set; }

        public virtual ICollection<ProjectAttachment> Attachments { get; set; }

        /// <summary>
        /// The companies of the project that carry out the work.
        /// </summary>
        public virtual ICollection<Company> ExecutingCompanies { get; set; }

        /// <summary>
        /// Projects sort by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null argument, or one that isn't a Project, is compared as a null name.
            // string.Compare puts null before any string, so a project named "Bridge" compared
            // with null gives 1, and two projects with null names give 0. The current culture
            // decides the order, so the same projects can sort differently under another culture.
            return string.Compare(Name, (obj as Project)?.Name, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            // Returns the name as is, so a project without a name shows as null.
            return Name;
        }
    }
}

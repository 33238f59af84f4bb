/*
 * Entity Framework 6 context for the suite's data, run under the SQLite configuration named in the
 * attribute. The model is made of the types behind the DbSet properties plus the types listed in
 * OtherEntities, which OnModelCreating registers first. OnModelCreating then adds
 * SnakeCaseConvention, which renames every store table and column, and sets up the many-to-many
 * links and foreign key columns that the defaults would get wrong. UpdateEntityBeforeSaving
 * changes the current values of a tracked entry, so it only affects the database when it is called
 * on each pending entry before SaveChanges.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Text.RegularExpressions;
using CMS.DB;

namespace CMS.Model
{
    /// <summary>
    /// The database of the suite. Tables and columns are named in snake case: as the update steps
    /// of the configuration tool name them where they do (attributes), else by the property and
    /// class names (a convention).
    /// </summary>
    [DbConfigurationType(typeof(SQLiteDbConfiguration))]
    public class CMSContext : DbContext, IContextExtensions
    {
        /// <summary>
        /// The entities no DbSet names.
        /// </summary>
        private static readonly Type[] OtherEntities =
        {
            typeof(ApplicationTemplate), typeof(DeficiencyAttachment), typeof(DeficiencyCauser),
            typeof(DeficiencyOccasionAttendee), typeof(DeficiencyOccasionDistributionItem),
            typeof(DrawingAttachment), typeof(DrawingChange), typeof(DrawingFile),
            typeof(Email), typeof(EmailAttachment), typeof(IncomingSendingItem),
            typeof(MeetingTodoItem),
            typeof(OutgoingSendingItem),
            typeof(ProjectContractingPointOfContact),
            typeof(ProjectTechnicalPointOfContact), typeof(QCList), typeof(QCTemplate), typeof(Report), typeof(SendingDrawing),
            typeof(Warranty)
        };

        /// <summary>
        /// The context only takes a connection that already exists. When contextOwnsConnection is
        /// true, disposing the context also disposes that connection, so the caller must not use it
        /// afterwards. When it is false, the caller keeps ownership and must close the connection
        /// itself.
        /// </summary>
        public CMSContext(DbConnection existingConnection, bool contextOwnsConnection) : base(existingConnection, contextOwnsConnection)
        {
        }

        /// <summary>
        /// Unless a class has a Table attribute, its table name is EF's pluralised class name,
        /// which SnakeCaseConvention then rewrites. For example, BuildingType becomes BuildingTypes
        /// and then building_types. Names that are already in snake case, such as
        /// company_certificates, contain no capitals, so the conversion leaves them unchanged.
        /// </summary>
        public DbSet<ApplicationSetting> ApplicationSettings { get; set; }

        public DbSet<BuildingType> BuildingTypes { get; set; }

        public DbSet<CertificateAttachment> CertificateAttachments { get; set; }

        public DbSet<Certificate> Certificates { get; set; }

        public DbSet<CertificateType> CertificateTypes { get; set; }

        public DbSet<Company> Companies { get; set; }

        public DbSet<CompanyAttachment> CompanyAttachments { get; set; }

        public DbSet<CompanyCategory> CompanyCategories { get; set; }

        public DbSet<ConcreteAdditive> ConcreteAdditives { get; set; }

        public DbSet<ConcreteAdmixture> ConcreteAdmixtures { get; set; }

        public DbSet<ConcreteAggregate> ConcreteAggregates { get; set; }

        public DbSet<ConcreteCement> ConcreteCements { get; set; }

        public DbSet<ConcreteDeliverySlip> ConcreteDeliverySlips { get; set; }

        public DbSet<ConcretePlacementDeliverySlip> ConcretePlacementDeliverySlips { get; set; }

        public DbSet<ConcretePlacement> ConcretePlacements { get; set; }

        public DbSet<Concrete> Concretes { get; set; }

        public DbSet<ConcreteTest> ConcreteTests { get; set; }

        public DbSet<ConcreteWater> ConcreteWaters { get; set; }

        public DbSet<Contract> Contracts { get; set; }

        public DbSet<ContractStatus> ContractStatuses { get; set; }

        public DbSet<ContractType> ContractTypes { get; set; }

        public DbSet<Country> Countries { get; set; }

        public DbSet<Currency> Currencies { get; set; }

        public DbSet<DailyReportAttachment> DailyReportAttachments { get; set; }

        public DbSet<DailyReportMeeting> DailyReportMeetings { get; set; }

        public DbSet<DailyReport> DailyReports { get; set; }

        public DbSet<Deficiency> Deficiencies { get; set; }

        public DbSet<DeficiencyHistoryItem> DeficiencyHistoryItems { get; set; }

        public DbSet<DeficiencyOccasion> DeficiencyOccasions { get; set; }

        public DbSet<DeficiencyStatus> DeficiencyStatuses { get; set; }

        public DbSet<DeficiencyType> DeficiencyTypes { get; set; }

        public DbSet<Department> Departments { get; set; }

        public DbSet<Distortion> Distortions { get; set; }

        public DbSet<Designer> Designers { get; set; }

        public DbSet<DesignPhase> DesignPhases { get; set; }

        public DbSet<DesignPhaseTemplate> DesignPhaseTemplates { get; set; }

        public DbSet<DesignState> DesignStates { get; set; }

        public DbSet<DesignStateTemplate> DesignStateTemplates { get; set; }

        public DbSet<DrawingCustomAttribute> DrawingCustomAttributes { get; set; }

        public DbSet<DrawingHistoryItem> DrawingHistoryItems { get; set; }

        public DbSet<DrawingKind> DrawingKinds { get; set; }

        public DbSet<DrawingKindTemplate> DrawingKindTemplates { get; set; }

        public DbSet<DrawingType> DrawingTypes { get; set; }

        public DbSet<DrawingTypeTemplate> DrawingTypeTemplates { get; set; }

        public DbSet<DrawingVersion> DrawingVersions { get; set; }

        public DbSet<Drawing> Drawings { get; set; }

        public DbSet<EmailListItem> EmailListItems { get; set; }

        public DbSet<EmailList> EmailLists { get; set; }

        public DbSet<EmployeeCertificateAttachment> EmployeeCertificateAttachments { get; set; }

        public DbSet<EmployeeCertificate> EmployeeCertificates { get; set; }

        public DbSet<Employee> Employees { get; set; }

        public DbSet<Instruction> Instructions { get; set; }

        public DbSet<Language> Languages { get; set; }

        public DbSet<LetterTemplate> LetterTemplates { get; set; }

        public DbSet<Link> Links { get; set; }

        public DbSet<Logo> Logos { get; set; }

        public DbSet<MachineOperation> MachineOperations { get; set; }

        public DbSet<Machine> Machines { get; set; }

        public DbSet<MaterialDelivery> MaterialDeliveries { get; set; }

        public DbSet<MeetingAttachment> MeetingAttachments { get; set; }

        public DbSet<MeetingAttendee> MeetingAttendees { get; set; }

        public DbSet<MeetingDistributionItem> MeetingDistributionItems { get; set; }

        public DbSet<MeetingHistoryItem> MeetingHistoryItems { get; set; }

        /// <summary>
        /// The property name does not match the type name. The table name comes from the Table
        /// attribute on MeetingItemBase (meeting_items), not from this property.
        /// </summary>
        public DbSet<MeetingItemBase> MeetingItems { get; set; }

        public DbSet<Meeting> Meetings { get; set; }

        public DbSet<MeetingTemplate> MeetingTemplates { get; set; }

        public DbSet<MeetingTopicTemplate> MeetingTopicTemplates { get; set; }

        public DbSet<MeetingType> MeetingTypes { get; set; }

        public DbSet<Modification> Modifications { get; set; }

        public DbSet<ModificationAttachment> ModificationAttachments { get; set; }

        public DbSet<Module> Modules { get; set; }

        public DbSet<Opportunity> Opportunities { get; set; }

        public DbSet<OpportunityAttachment> OpportunityAttachments { get; set; }

        public DbSet<OpportunityContractingPointOfContact> OpportunityContractingPointsOfContact { get; set; }

        public DbSet<OpportunityItem> OpportunityItems { get; set; }

        public DbSet<OpportunityStatus> OpportunityStatuses { get; set; }

        public DbSet<OpportunityTechnicalPointOfContact> OpportunityTechnicalPointsOfContact { get; set; }

        public DbSet<PerformanceMonth> PerformanceMonths { get; set; }

        public DbSet<Performance> Performances { get; set; }

        public DbSet<PhotoResponsible> PhotoResponsibles { get; set; }

        public DbSet<Photo> Photos { get; set; }

        public DbSet<ProjectAttachment> ProjectAttachments { get; set; }

        public DbSet<ProjectCompany> ProjectCompanies { get; set; }

        public DbSet<ProjectEmployee> ProjectEmployees { get; set; }

        public DbSet<ProjectLetter> ProjectLetters { get; set; }

        public DbSet<Project> Projects { get; set; }

        public DbSet<ProjectStatus> ProjectStatuses { get; set; }

        public DbSet<QCItem> QCItems { get; set; }

        public DbSet<QCPhase> QCPhases { get; set; }

        public DbSet<QCTrade> QCTrades { get; set; }

        public DbSet<Region> Regions { get; set; }

        public DbSet<ReportTemplate> ReportTemplates { get; set; }

        public DbSet<Role> Roles { get; set; }

        public DbSet<SendingItem> SendingItems { get; set; }

        public DbSet<SpecialRight> SpecialRights { get; set; }

        public DbSet<Subcontract> Subcontracts { get; set; }

        public DbSet<SubmissionResult> SubmissionResults { get; set; }

        public DbSet<TenderType> TenderTypes { get; set; }

        public DbSet<TimeCategory> TimeCategories { get; set; }

        public DbSet<TimeDay> TimeDays { get; set; }

        public DbSet<TimePerformance> TimePerformances { get; set; }

        public DbSet<TimeStandard> TimeStandards { get; set; }

        public DbSet<TodoItem> TodoItems { get; set; }

        public DbSet<TodoPriority> TodoPriorities { get; set; }

        public DbSet<TodoStatus> TodoStatuses { get; set; }

        public DbSet<Topic> Topics { get; set; }

        public DbSet<UserLogin> UserLogins { get; set; }

        public DbSet<User> Users { get; set; }

        public DbSet<VisibleProject> VisibleProjects { get; set; }

        public DbSet<WBSItem> WBSItems { get; set; }

        public DbSet<WorkItem> WorkItems { get; set; }

        public DbSet<Worker> Workers { get; set; }

        /// <summary>
        /// Stamps an added or changed entity that has the properties: ModifiedOn (and CreatedOn
        /// when added) with the time, ModifiedBy with the user when one is given.
        /// </summary>
        public void UpdateEntityBeforeSaving(DbEntityEntry entry, string userName)
        {
            // Unchanged, Deleted and Detached entries are left alone, so loading an entity or
            // deleting one never touches its stamps.
            if (entry.State != EntityState.Added && entry.State != EntityState.Modified) return;
            // Properties are looked up by name, so an entity type without a given stamp column is
            // skipped rather than raising an error on the indexer.
            var names = entry.CurrentValues.PropertyNames;
            // The time is read once, so an added entity gets the same CreatedOn and ModifiedOn. It
            // is local time, not UTC.
            var now = DateTime.Now;
            // CreatedOn is only written when the entity is added. A modified entity keeps whatever
            // CreatedOn value it currently holds.
            if (entry.State == EntityState.Added && names.Contains("CreatedOn")) entry.CurrentValues["CreatedOn"] = now;
            // ModifiedOn is written for both added and modified entries, so a new row starts with
            // ModifiedOn equal to CreatedOn.
            if (names.Contains("ModifiedOn")) entry.CurrentValues["ModifiedOn"] = now;
            // A null userName leaves ModifiedBy as it is. An empty string is not null, so it would
            // still be written.
            if (userName != null && names.Contains("ModifiedBy")) entry.CurrentValues["ModifiedBy"] = userName;
        }

        /// <summary>
        /// The order of steps matters. The extra types are registered before the model is built, so
        /// the convention and the mappings below also cover their tables. Because the convention is
        /// a store-model convention, it also renames the join tables and key columns that these
        /// mappings create.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // RegisterEntityType puts each type into the model even when no DbSet names it and no
            // navigation property reaches it.
            foreach (var type in OtherEntities) modelBuilder.RegisterEntityType(type);
            // The convention is applied to the store model as a whole, so explicit names given
            // below in snake case pass through it unchanged.
            modelBuilder.Conventions.Add(new SnakeCaseConvention());

            // These many-to-many links have no inverse navigation. EF picks the join table name
            // and its key column names by its defaults, and the convention then turns them into
            // snake case.
            modelBuilder.Entity<User>().HasMany(x => x.GeneralRoles).WithMany();
            modelBuilder.Entity<VisibleProject>().HasMany(x => x.Roles).WithMany();
            modelBuilder.Entity<Role>().HasMany(x => x.Rights).WithMany();
            modelBuilder.Entity<Opportunity>().HasMany(x => x.BuildingTypes).WithMany();
            modelBuilder.Entity<Project>().HasMany(x => x.Currencies).WithMany();
            // Only the join table name is given here. Its two key columns still get default names,
            // which the convention converts.
            modelBuilder.Entity<Project>().HasMany(x => x.ExecutingCompanies).WithMany().Map(x => x.ToTable("project_executing_companies"));
            modelBuilder.Entity<MeetingItemBase>().HasMany(x => x.Responsibles).WithMany();
            modelBuilder.Entity<MeetingItemBase>().HasMany(x => x.Photos).WithMany();
            // Here the join table and both key columns are named in full, so none of these names
            // depends on EF's defaults.
            modelBuilder.Entity<QCItem>().HasMany(x => x.Photos).WithMany().Map(x => x.ToTable("qc_item_photos").MapLeftKey("qc_item_id").MapRightKey("photo_id"));
            // MapKey stores the link in a column named wbs_id. Without it, the default column
            // WBSItem_ID would become wbs_item_id. ConcretePlacement gets the same column name on
            // the next line.
            modelBuilder.Entity<MeetingItemBase>().HasOptional(x => x.WBSItem).WithMany().Map(x => x.MapKey("wbs_id"));
            modelBuilder.Entity<ConcretePlacement>().HasOptional(x => x.WBSItem).WithMany().Map(x => x.MapKey("wbs_id"));
            // Naming Drawing.Versions as the inverse makes both navigations share one foreign key.
            // Without it, EF would create two separate relationships, each with its own column.
            modelBuilder.Entity<DrawingVersion>().HasOptional(x => x.Drawing).WithMany(x => x.Versions);
            // Every DailyReportMeeting must belong to a daily report, and the key column is
            // dailyreport_id. The default, DailyReport_ID, would instead convert to
            // daily_report_id.
            modelBuilder.Entity<DailyReport>().HasMany(x => x.Meetings).WithRequired().Map(x => x.MapKey("dailyreport_id"));
        }

        /// <summary>
        /// Names tables and columns in snake case: "BuildingTypes" becomes building_types, "NameDE"
        /// name_de and the key column "WBSItem_ID" of a navigation wbs_item_id. Names given in
        /// snake case stay as they are.
        /// </summary>
        private class SnakeCaseConvention : IStoreModelConvention<EntitySet>, IStoreModelConvention<EdmProperty>
        {
            /// <summary>
            /// This runs once for each store table, including the join tables created by the
            /// many-to-many mappings.
            /// </summary>
            public void Apply(EntitySet item, DbModel model)
            {
                item.Table = ToSnakeCase(item.Table);
            }

            /// <summary>
            /// This runs for each store column, including the foreign key and join key columns that
            /// EF generates.
            /// </summary>
            public void Apply(EdmProperty item, DbModel model)
            {
                item.Name = ToSnakeCase(item.Name);
            }

            private static string ToSnakeCase(string name)
            {
                // The first alternative inserts an underscore between a lowercase letter or digit
                // and a following capital. The second inserts one before the last capital of a run
                // of capitals when a lowercase letter follows it. For example, WBSItem_ID becomes
                // WBS_Item_ID and then wbs_item_id, while Temperature2Max becomes
                // temperature2_max. An underscore already in the name does not match either
                // lookbehind, so no second underscore is added. ToLowerInvariant keeps the result
                // the same whatever the current culture is.
                return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", "_").ToLowerInvariant();
            }
        }
    }
}

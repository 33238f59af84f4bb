using CMS.Model;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CMS.Controllers.Admin {
	/// <summary>
	/// The global options: the option lists, the drawing, meeting, QC and letter templates,
	/// machines, logos, letter images, the intranet URL, the global e-mail lists and the
	/// company-wide concrete register; and the recycle bin. Nothing here saves: the view model
	/// calls SaveChanges (or deletes a new entry again when its dialog is cancelled).
	/// </summary>
	public class AdminController : GeneralController {
		public AdminController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName) {
		}

		public AdminController(string userName) : base(userName) {
		}

		public bool CanEdit() {
			return HasRight(Rights.Administration);
		}

		#region Option lists
		public CompanyCategory AddCompanyCategory(string defaultName) {
			return AddOption(context.CompanyCategories, defaultName);
		}

		/// <summary>
		/// Companies and project assignments of the category get the replacement (none for null).
		/// The same holds for every DeleteX(item, replacement) below.
		/// </summary>
		public void DeleteCompanyCategory(CompanyCategory item, CompanyCategory replacement) {
			MoveReferences(context.Companies, x => x.Category, item, replacement);
			MoveReferences(context.ProjectCompanies, x => x.Category, item, replacement);
			DeleteSorted(item, context.CompanyCategories);
		}

		public Language AddLanguage(string defaultName) {
			return AddOption(context.Languages, defaultName);
		}

		public void DeleteLanguage(Language item, Language replacement) {
			// No row refers to a language.
			DeleteSorted(item, context.Languages);
		}

		public ProjectStatus AddProjectStatus(string defaultName) {
			return AddOption(context.ProjectStatuses, defaultName);
		}

		public void DeleteProjectStatus(ProjectStatus item, ProjectStatus replacement) {
			MoveReferences(context.Projects, x => x.Status, item, replacement);
			DeleteSorted(item, context.ProjectStatuses);
		}

		public OpportunityStatus AddOpportunityStatus(string defaultName) {
			return AddOption(context.OpportunityStatuses, defaultName);
		}

		public void DeleteOpportunityStatus(OpportunityStatus item, OpportunityStatus replacement) {
			MoveReferences(context.Opportunities, x => x.Status, item, replacement);
			DeleteSorted(item, context.OpportunityStatuses);
		}

		public TenderType AddTenderType(string defaultName) {
			return AddOption(context.TenderTypes, defaultName);
		}

		public void DeleteTenderType(TenderType item, TenderType replacement) {
			MoveReferences(context.Opportunities, x => x.TenderType, item, replacement);
			DeleteSorted(item, context.TenderTypes);
		}

		public Country AddCountry(string defaultName) {
			return AddOption(context.Countries, defaultName);
		}

		public void DeleteCountry(Country item, Country replacement) {
			MoveReferences(context.Companies, x => x.Country, item, replacement);
			MoveReferences(context.Opportunities, x => x.Country, item, replacement);
			MoveReferences(context.Projects, x => x.Country, item, replacement);
			DeleteSorted(item, context.Countries);
		}

		public Region AddRegion(string defaultName) {
			return AddOption(context.Regions, defaultName);
		}

		/// <summary>
		/// Roles bound to the region are bound to the replacement (to no region for null).
		/// </summary>
		public void DeleteRegion(Region item, Region replacement) {
			MoveReferences(context.Opportunities, x => x.Region, item, replacement);
			MoveReferences(context.Projects, x => x.Region, item, replacement);
			int id = item.ID;
			foreach(Role role in Executor.GetList(context.Roles.Where(x => x.RegionID == id))) {
				role.RegionID = replacement?.ID;
			}
			DeleteSorted(item, context.Regions);
		}

		public CertificateType AddCertificateType(string defaultName) {
			return AddOption(context.CertificateTypes, defaultName);
		}

		public void DeleteCertificateType(CertificateType item, CertificateType replacement) {
			MoveReferences(context.Set<EmployeeCertificate>(), x => x.CertificateType, item, replacement);
			DeleteSorted(item, context.CertificateTypes);
		}

		public DeficiencyType AddDeficiencyType(string defaultName) {
			return AddOption(context.DeficiencyTypes, defaultName);
		}

		public void DeleteDeficiencyType(DeficiencyType item, DeficiencyType replacement) {
			MoveReferences(context.Deficiencies, x => x.DeficiencyType, item, replacement);
			DeleteSorted(item, context.DeficiencyTypes);
		}

		public DeficiencyStatus AddDeficiencyStatus(string defaultName) {
			return AddOption(context.DeficiencyStatuses, defaultName);
		}

		public void DeleteDeficiencyStatus(DeficiencyStatus item, DeficiencyStatus replacement) {
			MoveReferences(context.Deficiencies, x => x.Status, item, replacement);
			MoveReferences(context.Set<DeficiencyCauser>(), x => x.Status, item, replacement);
			DeleteSorted(item, context.DeficiencyStatuses);
		}

		public ContractType AddContractType(string defaultName) {
			return AddOption(context.ContractTypes, defaultName);
		}

		public void DeleteContractType(ContractType item, ContractType replacement) {
			MoveReferences(context.Opportunities, x => x.ContractType, item, replacement);
			DeleteSorted(item, context.ContractTypes);
		}

		public BuildingType AddBuildingType(string defaultName) {
			return AddOption(context.BuildingTypes, defaultName);
		}

		/// <summary>
		/// Opportunities of the building type get the replacement instead, once.
		/// </summary>
		public void DeleteBuildingType(BuildingType item, BuildingType replacement) {
			int id = item.ID;
			foreach(Opportunity opportunity in Executor.GetList(context.Opportunities.Where(x => x.BuildingTypes.Any(y => y.ID == id)))) {
				opportunity.BuildingTypes.Remove(item);
				if(replacement != null && !opportunity.BuildingTypes.Contains(replacement)) {
					opportunity.BuildingTypes.Add(replacement);
				}
			}
			DeleteSorted(item, context.BuildingTypes);
		}

		public TodoStatus AddTodoStatus(string defaultName) {
			return AddOption(context.TodoStatuses, defaultName);
		}

		public void DeleteTodoStatus(TodoStatus item, TodoStatus replacement) {
			MoveReferences(context.Set<TodoItem>(), x => x.Status, item, replacement);
			DeleteSorted(item, context.TodoStatuses);
		}

		public TodoPriority AddTodoPriority(string defaultName) {
			return AddOption(context.TodoPriorities, defaultName);
		}

		public void DeleteTodoPriority(TodoPriority item, TodoPriority replacement) {
			MoveReferences(context.Set<TodoItem>(), x => x.Priority, item, replacement);
			DeleteSorted(item, context.TodoPriorities);
		}

		public ContractStatus AddContractStatus(string defaultName) {
			return AddOption(context.ContractStatuses, defaultName);
		}

		public void DeleteContractStatus(ContractStatus item, ContractStatus replacement) {
			// No row refers to a contract status.
			DeleteSorted(item, context.ContractStatuses);
		}

		public TimeCategory AddTimeCategory(string defaultName) {
			return AddOption(context.TimeCategories, defaultName);
		}

		public void DeleteTimeCategory(TimeCategory item, TimeCategory replacement) {
			MoveReferences(context.Set<TimeDay>(), x => x.Category, item, replacement);
			DeleteSorted(item, context.TimeCategories);
		}

		public QCPhase AddQCPhase(string defaultName) {
			return AddOption(context.QCPhases, defaultName);
		}

		public void DeleteQCPhase(QCPhase item, QCPhase replacement) {
			MoveReferences(context.Set<QCList>(), x => x.QCPhase, item, replacement);
			MoveReferences(context.Set<QCTemplate>(), x => x.QCPhase, item, replacement);
			DeleteSorted(item, context.QCPhases);
		}

		public QCTrade AddQCTrade(string defaultName) {
			return AddOption(context.QCTrades, defaultName);
		}

		public void DeleteQCTrade(QCTrade item, QCTrade replacement) {
			MoveReferences(context.Set<QCList>(), x => x.QCTrade, item, replacement);
			MoveReferences(context.Set<QCTemplate>(), x => x.QCTrade, item, replacement);
			DeleteSorted(item, context.QCTrades);
		}

		/// <summary>
		/// A new entry at the end of the list, named defaultName in every language.
		/// </summary>
		private T AddOption<T>(DbSet<T> options, string defaultName) where T : OptionBase, new() {
			T item = new T { NameDE = defaultName, NameEN = defaultName, NameES = defaultName, NameFR = defaultName, NameIT = defaultName, Order = NextOrder(options) };
			options.Add(item);
			return item;
		}

		/// <summary>
		/// Sets the replacement (null: nothing) where a row of the query refers to the item.
		/// </summary>
		private void MoveReferences<T, U>(IQueryable<T> rows, Expression<Func<T, U>> reference, U item, U replacement) where T : class where U : class {
			// rows.Where(x => x.Reference.ID == item.ID), the reference loaded so that EF sees it change.
			Expression<Func<U>> itemValue = () => item;
			Expression id = Expression.Property(itemValue.Body, "ID");
			var refersToItem = Expression.Lambda<Func<T, bool>>(Expression.Equal(Expression.Property(reference.Body, "ID"), id), reference.Parameters);
			PropertyInfo property = (PropertyInfo)((MemberExpression)reference.Body).Member;
			foreach(T row in Executor.GetList(rows.Include(reference).Where(refersToItem))) {
				property.SetValue(row, replacement);
			}
		}
		#endregion

		#region Sorted lists
		/// <summary>
		/// The next Order after the list's last entry, stored or added.
		/// </summary>
		private int NextOrder<T>(DbSet<T> items) where T : class, ISortableItem {
			// Loads the stored entries into Local, beside the added ones.
			Executor.GetList(items);
			return NextOrder(items.Local);
		}

		private int NextOrder<T>(IEnumerable<T> items) where T : class, ISortableItem {
			return items.Select(x => x.Order).DefaultIfEmpty(-1).Max() + 1;
		}

		/// <summary>
		/// Deletes the entry and numbers the others from 0 again, so the order has no gap (the
		/// options helper moves an entry by swapping it with Order - 1 or Order + 1).
		/// </summary>
		private void DeleteSorted<T>(T item, DbSet<T> items) where T : class, ISortableItem {
			DeleteItem(item, items);
			Executor.GetList(items);
			int order = 0;
			foreach(T other in items.Local.OrderBy(x => x.Order).ToList()) {
				other.Order = order++;
			}
		}
		#endregion

		#region Drawing templates
		/// <summary>
		/// The library's design phases, copied into projects; in their order.
		/// </summary>
		public List<DesignPhaseTemplate> GetDesignPhases() {
			return Executor.GetList(context.DesignPhaseTemplates.OrderBy(x => x.Order));
		}

		public DesignPhaseTemplate AddDesignPhase(string name, string symbol) {
			return AddDrawingOption(context.DesignPhaseTemplates, name, symbol);
		}

		public void DeleteDesignPhase(DesignPhaseTemplate item) {
			DeleteSorted(item, context.DesignPhaseTemplates);
		}

		public List<DesignStateTemplate> GetDesignStates() {
			return Executor.GetList(context.DesignStateTemplates.OrderBy(x => x.Order));
		}

		public DesignStateTemplate AddDesignState(string name, string symbol) {
			return AddDrawingOption(context.DesignStateTemplates, name, symbol);
		}

		public void DeleteDesignState(DesignStateTemplate item) {
			DeleteSorted(item, context.DesignStateTemplates);
		}

		public List<DrawingKindTemplate> GetDrawingKinds() {
			return Executor.GetList(context.DrawingKindTemplates.OrderBy(x => x.Order));
		}

		public DrawingKindTemplate AddDrawingKind(string name, string symbol) {
			return AddDrawingOption(context.DrawingKindTemplates, name, symbol);
		}

		public void DeleteDrawingKind(DrawingKindTemplate item) {
			DeleteSorted(item, context.DrawingKindTemplates);
		}

		/// <summary>
		/// All drawing types, whatever the kind.
		/// </summary>
		public List<DrawingTypeTemplate> GetDrawingTypes() {
			return Executor.GetList(context.DrawingTypeTemplates.OrderBy(x => x.Order));
		}

		public DrawingTypeTemplate AddDrawingType(string name, string symbol) {
			return AddDrawingOption(context.DrawingTypeTemplates, name, symbol);
		}

		public void DeleteDrawingType(DrawingTypeTemplate item) {
			DeleteSorted(item, context.DrawingTypeTemplates);
		}

		private T AddDrawingOption<T>(DbSet<T> options, string name, string symbol) where T : DrawingOption, new() {
			T item = new T { Name = name, Symbol = symbol, Order = NextOrder(options) };
			options.Add(item);
			return item;
		}
		#endregion

		#region Meeting templates
		public MeetingTemplate AddMeetingTemplate(string name) {
			MeetingTemplate item = new MeetingTemplate { Name = name };
			context.MeetingTemplates.Add(item);
			return item;
		}

		public void DeleteMeetingTemplate(MeetingTemplate item) {
			item.Topics.ToList().ForEach(x => DeleteItem(x, context.MeetingTopicTemplates));
			DeleteItem(item, context.MeetingTemplates);
		}

		/// <summary>
		/// A new topic after the template's last one.
		/// </summary>
		public MeetingTopicTemplate AddMeetingTopicTemplate(MeetingTemplate template, string name) {
			MeetingTopicTemplate item = new MeetingTopicTemplate { Name = name, Order = NextOrder(template.Topics) };
			template.Topics.Add(item);
			return item;
		}

		public void DeleteMeetingTopicTemplate(MeetingTopicTemplate item) {
			DeleteItem(item, context.MeetingTopicTemplates);
		}
		#endregion

		#region QC templates
		/// <summary>
		/// A new check of the library, approved (templates from the sites wait for approval).
		/// </summary>
		public QCTemplate AddQCTemplate() {
			QCTemplate item = new QCTemplate();
			context.Set<QCTemplate>().Add(item);
			return item;
		}

		public void DeleteQCTemplate(QCTemplate item) {
			DeleteItem(item, context.Set<QCTemplate>());
		}

		public void RefreshQCTemplate(QCTemplate item) {
			RefreshItem(item, context.Set<QCTemplate>());
		}
		#endregion

		#region Letter templates and machines
		public List<LetterTemplate> GetLetterTemplates() {
			return Executor.GetList(context.LetterTemplates.OrderBy(x => x.Name));
		}

		public LetterTemplate AddLetterTemplate(string defaultName) {
			LetterTemplate item = new LetterTemplate { Name = defaultName };
			context.LetterTemplates.Add(item);
			return item;
		}

		public void DeleteLetterTemplate(LetterTemplate item) {
			DeleteItem(item, context.LetterTemplates);
		}

		public void RefreshLetterTemplate(LetterTemplate item) {
			RefreshItem(item, context.LetterTemplates);
		}

		/// <summary>
		/// The machines of no project, by name (a project's machines are copies).
		/// </summary>
		public List<Machine> GetMachines() {
			IQueryable<Machine> query = context.Machines.Where(x => !context.Projects.Any(y => y.Machines.Any(z => z.ID == x.ID))).OrderBy(x => x.Name);
			return Executor.GetList(query);
		}

		public Machine AddMachine(string defaultName) {
			Machine item = new Machine { Name = defaultName };
			context.Machines.Add(item);
			return item;
		}

		/// <summary>
		/// Operations of daily reports with the machine keep no machine.
		/// </summary>
		public void DeleteMachine(Machine item) {
			MoveReferences(context.Set<MachineOperation>(), x => x.Machine, item, null);
			DeleteItem(item, context.Machines);
		}

		public void RefreshMachine(Machine item) {
			RefreshItem(item, context.Machines);
		}
		#endregion

		#region Logos and letter images
		/// <summary>
		/// All logos by name; the standard one is flagged IsStandard.
		/// </summary>
		public List<Logo> GetLogos() {
			return Executor.GetList(context.Logos.OrderBy(x => x.Name));
		}

		/// <summary>
		/// A new logo named after the image file, with its bitmap; null (and DataError) when the
		/// file can't be read.
		/// </summary>
		public Logo AddLogo(string fileName) {
			byte[] data = ReadImage(fileName);
			if(data == null) {
				return null;
			}
			Logo item = new Logo { Name = Path.GetFileNameWithoutExtension(fileName), Data = data };
			context.Logos.Add(item);
			return item;
		}

		public void DeleteLogo(Logo item) {
			DeleteItem(item, context.Logos);
		}

		/// <summary>
		/// The one row of the letter images; added (not saved) if the database has none yet.
		/// </summary>
		public ApplicationTemplate GetApplicationTemplate() {
			DbSet<ApplicationTemplate> templates = context.Set<ApplicationTemplate>();
			ApplicationTemplate template = templates.Local.FirstOrDefault() ?? Executor.GetFirstOrDefault(templates);
			if(template == null) {
				template = new ApplicationTemplate();
				templates.Add(template);
			}
			return template;
		}

		public byte[] GetLetterHeader() {
			return GetApplicationTemplate().LetterHeader;
		}

		public void SetLetterHeader(string fileName) {
			byte[] data = ReadImage(fileName);
			if(data != null) {
				GetApplicationTemplate().LetterHeader = data;
			}
		}

		public void ClearLetterHeader() {
			GetApplicationTemplate().LetterHeader = null;
		}

		public byte[] GetLetterFooter() {
			return GetApplicationTemplate().LetterFooter;
		}

		public void SetLetterFooter(string fileName) {
			byte[] data = ReadImage(fileName);
			if(data != null) {
				GetApplicationTemplate().LetterFooter = data;
			}
		}

		public void ClearLetterFooter() {
			GetApplicationTemplate().LetterFooter = null;
		}

		public byte[] GetAddressImage() {
			return GetApplicationTemplate().AddressImage;
		}

		public void SetAddressImage(string fileName) {
			byte[] data = ReadImage(fileName);
			if(data != null) {
				GetApplicationTemplate().AddressImage = data;
			}
		}

		public void ClearAddressImage() {
			GetApplicationTemplate().AddressImage = null;
		}

		/// <summary>
		/// The bitmap of the image file; null when it can't be read, reported through DataError.
		/// </summary>
		private byte[] ReadImage(string fileName) {
			try {
				return LoadFile(fileName);
			} catch(Exception ex) {
				OnDataError(ex);
				return null;
			}
		}
		#endregion

		#region Intranet URL
		/// <summary>
		/// The front page of the intranet; null without application settings.
		/// </summary>
		public string GetURL() {
			return Executor.GetFirstOrDefault(context.ApplicationSettings)?.FrontPageURL;
		}

		public void SetURL(string url) {
			ApplicationSetting settings = context.ApplicationSettings.Local.FirstOrDefault() ?? Executor.GetFirstOrDefault(context.ApplicationSettings);
			if(settings == null) {
				settings = new ApplicationSetting();
				context.ApplicationSettings.Add(settings);
			}
			settings.FrontPageURL = url;
		}
		#endregion

		#region Concrete register
		/// <summary>
		/// The company-wide concrete types (of no project), by number.
		/// </summary>
		public List<Concrete> GetConcretes() {
			return GetAllConcretes();
		}

		/// <summary>
		/// The company-wide concrete type with this number, null if none.
		/// </summary>
		public Concrete GetConcrete(string number) {
			return Executor.GetFirstOrDefault(context.Set<Concrete>().Include(x => x.Company).Where(x => x.ProjectID == null && x.Number == number));
		}

		public Concrete AddConcrete(Company supplier) {
			Concrete item = new Concrete { Company = supplier };
			context.Set<Concrete>().Add(item);
			return item;
		}
		#endregion

		#region Recycle bin
		public List<Project> GetDeletedProjects() {
			return Executor.GetList(context.Projects.Where(x => x.Deleted).OrderBy(x => x.Name));
		}

		public List<Company> GetDeletedCompanies() {
			return Executor.GetList(context.Companies.Include(x => x.Employees).Where(x => x.Deleted).OrderBy(x => x.Name));
		}

		public List<Employee> GetDeletedEmployees() {
			return Executor.GetList(context.Employees.Include(x => x.Company).Where(x => x.Deleted).OrderBy(x => x.LastName).ThenBy(x => x.FirstName));
		}

		/// <summary>
		/// The recycle bin calls the restores on the type: they change the entity, and the
		/// controller whose context tracks it saves.
		/// </summary>
		public static void AdminUndeleteProject(Project item) {
			item.Deleted = false;
		}

		public static void AdminUndeleteCompany(Company item) {
			item.Deleted = false;
		}

		public static void AdminUndeleteEmployee(Employee item) {
			item.Deleted = false;
		}
		#endregion
	}
}

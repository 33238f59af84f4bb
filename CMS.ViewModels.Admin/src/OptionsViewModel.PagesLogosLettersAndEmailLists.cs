/*
 * Keeps the admin options screen's reference lists, selected items, visible settings page and
 * command handlers, with the persistence work handed to the shared manager field. The QC,
 * time-category and concrete lists are loaded from the manager the first time they are read and
 * then kept. Each selected item is held in its own Current property. Choosing a tree view item
 * hides the previous settings page and shows the new one through its Visible flag. Most commands
 * change data through the manager, call SaveChanges, and then update the bound collection,
 * selection or image so the screen matches what was stored.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CMS.Controllers.Admin;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.Emails;
using CMS.ViewModels.General;
using CMS.WPF.Drawing;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System.Windows.Input;

namespace CMS.ViewModels.Admin
{
	public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
	{
		#region public properties

		#region templates and lists

		#region drawing
        /// <summary>
        /// The setter raises the change notification only when the new value differs by the !=
        /// test, so assigning the same template again does not refresh bindings.
        /// </summary>
        public DrawingTypeTemplate CurrentDrawingType
        {
            get
            {
                return currentDrawingType;
            }
            set
            {
                if (currentDrawingType != value)
                {
                    currentDrawingType = value;
                    OnPropertyChanged(() => CurrentDrawingType);
                }
            }
        }
		#endregion
		
		#region QC
		/// <summary>
		/// The manager is asked for QC trades only on the first read, and the same collection
		/// instance is returned after that.
		/// </summary>
		public ObservableCollection<QCTrade> QCTrades
		{
			get
			{
				if (this.qcTrades == null)
				{
					this.qcTrades = new ObservableCollection<QCTrade>(this.manager.GetQCTrades());
					// The ascending Order sort goes on the view returned by GetView, so bound
					// controls show the trades by Order while the collection keeps the manager's
					// order. It sits inside the null check so it is added only once; a second
					// identical sort description would only duplicate it.
					this.qcTrades.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
				}
				return this.qcTrades;
			}
		}

		public QCTrade CurrentQCTrade
		{
			get
			{
				return this.currentQCTrade;
			}
			set
			{
				if (currentQCTrade != value)
				{
					this.currentQCTrade = value;
					OnPropertyChanged(() => this.CurrentQCTrade);
				}
			}
		}

		/// <summary>
		/// Follows the same lazy-load pattern as QCTrades, with the same Order sort added once to
		/// the collection's view.
		/// </summary>
		public ObservableCollection<QCPhase> QCPhases
		{
			get
			{
				if (this.qcPhases == null)
				{
					this.qcPhases = new ObservableCollection<QCPhase>(this.manager.GetQCPhases());
					this.qcPhases.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
				}
				return this.qcPhases;
			}
		}

		public QCPhase CurrentQCPhase
		{
			get
			{
				return this.currentQCPhase;
			}
			set
			{
				if (currentQCPhase != value)
				{
					this.currentQCPhase = value;
					OnPropertyChanged(() => this.CurrentQCPhase);
				}
			}
		}

		/// <summary>
		/// No sort description is added here, so bound controls show the templates in the order the
		/// manager returns them.
		/// </summary>
		public ObservableCollection<QCTemplate> QCTemplates
		{
			get
			{
				if (this.qcTemplates == null)
				{
					this.qcTemplates = new ObservableCollection<QCTemplate>(this.manager.GetQCTemplates());
				}
				return this.qcTemplates;
			}
		}

		public QCTemplate CurrentQCTemplate
		{
			get
			{
				return this.currentQCTemplate;
			}
			set
			{
				if (currentQCTemplate != value)
				{
					this.currentQCTemplate = value;
					OnPropertyChanged(() => this.CurrentQCTemplate);
				}
			}
		}
		#endregion
		
		#region Work Times
		/// <summary>
		/// Time categories are loaded once from the manager, and their view is sorted ascending by
		/// Order like the QC trades and phases.
		/// </summary>
		public ObservableCollection<TimeCategory> TimeCategories
		{
			get
			{
				if (this.timeCategories == null)
				{
					this.timeCategories = new ObservableCollection<TimeCategory>(this.manager.GetTimeCategories());
					this.timeCategories.GetView().SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
				}
				return this.timeCategories;
			}
		}

		public TimeCategory CurrentTimeCategory
		{
			get
			{
				return this.currentTimeCategory;
			}
			set
			{
				if (currentTimeCategory != value)
				{
					this.currentTimeCategory = value;
					OnPropertyChanged(() => this.CurrentTimeCategory);
				}
			}
		}
		#endregion
		
		#region Concrete
		/// <summary>
		/// Like QCTemplates, this list gets no sort and keeps the manager's order.
		/// </summary>
		public ObservableCollection<Concrete> ConcreteTypes
		{
			get
			{
				if (this.concreteTypes == null)
				{
					this.concreteTypes = new ObservableCollection<Concrete>(this.manager.GetConcretes());
				}
				return this.concreteTypes;
			}
		}

		public Concrete CurrentConcreteType
		{
			get
			{
				return this.currentConcreteType;
			}
			set
			{
				if (currentConcreteType != value)
				{
					this.currentConcreteType = value;
					// Unlike the other setters, this one names the property with a string, so the
					// text must stay exactly "CurrentConcreteType" for bound controls to refresh.
					OnPropertyChanged("CurrentConcreteType");
				}
			}
		}
		#endregion
		
		#endregion

		#region collection

		public override ModuleType Module { get { return ModuleType.Admin; } }

		#endregion
		
		#endregion

		#region tree view

		public ICommand SelectTreeViewItemCommand { get; }

		/// <summary>
		/// Hides the page recorded in lastPage, shows the chosen page, and then records the choice.
		/// For example, going from "Logos" to "EmailLists" sets LogosVisible to false, then
		/// EmailListsVisible to true, and lastPage becomes "EmailLists".
		/// </summary>
		private void SelectTreeViewItemCommandExecute(string newPage)
		{
			// Selecting the page that is already shown returns at once, so that page is not hidden
			// and shown again.
			if (lastPage == newPage)
			{
				return;
			}

			RefreshPage(lastPage, false);
			RefreshPage(newPage, true);
			lastPage = newPage;
		}

		/// <summary>
		/// Maps a tree view item's page name to that page's Visible flag and raises the
		/// notification for the flag by hand. The names must match the tree items' command
		/// parameters exactly.
		/// </summary>
		private void RefreshPage(string name, bool value)
		{
			switch (name)
			{
				// A null name is handled like "StartMessage", so when lastPage is null, as it is
				// before any page has been recorded, the start message is the page that gets
				// hidden.
				case null:
				case "StartMessage":
					this.StartMessageVisible = value;
					this.OnPropertyChanged(() => this.StartMessageVisible);
					break;
				case "General":
					this.GeneralVisible = value;
					this.OnPropertyChanged(() => this.GeneralVisible);
					break;
				case "Languages":
					this.LanguagesVisible = value;
					this.OnPropertyChanged(() => this.LanguagesVisible);
					break;
				case "Countries":
					this.CountriesVisible = value;
					this.OnPropertyChanged(() => this.CountriesVisible);
					break;
				case "Regions":
					this.RegionsVisible = value;
					this.OnPropertyChanged(() => this.RegionsVisible);
					break;
				case "CompanyCategories":
					this.CompanyCategoriesVisible = value;
					this.OnPropertyChanged(() => this.CompanyCategoriesVisible);
					break;
				case "CertificateTypes":
					this.CertificateTypesVisible = value;
					this.OnPropertyChanged(() => this.CertificateTypesVisible);
					break;
				case "Fields":
					this.FieldsVisible = value;
					this.OnPropertyChanged(() => this.FieldsVisible);
					break;
				case "ContractTypes":
					this.ContractTypesVisible = value;
					this.OnPropertyChanged(() => this.ContractTypesVisible);
					break;
				case "ProjectStatuses":
					this.ProjectStatusesVisible = value;
					this.OnPropertyChanged(() => this.ProjectStatusesVisible);
					break;
				case "OpportunityStatuses":
					this.OpportunityStatusesVisible = value;
					this.OnPropertyChanged(() => this.OpportunityStatusesVisible);
					break;
				case "TenderTypes":
					this.TenderTypesVisible = value;
					this.OnPropertyChanged(() => this.TenderTypesVisible);
					break;
				case "DeficiencyTypes":
					this.DeficiencyTypesVisible = value;
					this.OnPropertyChanged(() => this.DeficiencyTypesVisible);
					break;
				case "DeficiencyStatuses":
					this.DeficiencyStatusesVisible = value;
					this.OnPropertyChanged(() => this.DeficiencyStatusesVisible);
					break;
				case "BuildingTypes":
					this.BuildingTypesVisible = value;
					this.OnPropertyChanged(() => this.BuildingTypesVisible);
					break;
				case "TodoStatuses":
					this.TodoStatusesVisible = value;
					this.OnPropertyChanged(() => this.TodoStatusesVisible);
					break;
				case "Priorities":
					this.PrioritiesVisible = value;
					this.OnPropertyChanged(() => this.PrioritiesVisible);
					break;
				case "Letters":
					this.LettersVisible = value;
					this.OnPropertyChanged(() => this.LettersVisible);
					break;
				case "Machines":
					this.MachinesVisible = value;
					this.OnPropertyChanged(() => this.MachinesVisible);
					break;
				case "ContractStatuses":
					this.ContractStatusesVisible = value;
					this.OnPropertyChanged(() => this.ContractStatusesVisible);
					break;
				case "MeetingTemplates":
					this.MeetingTemplatesVisible = value;
					this.OnPropertyChanged(() => this.MeetingTemplatesVisible);
					break;
				case "DesignPhases":
					this.DesignPhasesVisible = value;
					this.OnPropertyChanged(() => this.DesignPhasesVisible);
					break;
				case "DesignStates":
					this.DesignStatesVisible = value;
					this.OnPropertyChanged(() => this.DesignStatesVisible);
					break;
				case "DrawingKinds":
					this.DrawingKindsVisible = value;
					this.OnPropertyChanged(() => this.DrawingKindsVisible);
					break;
				case "DrawingTypes":
					this.DrawingTypesVisible = value;
					this.OnPropertyChanged(() => this.DrawingTypesVisible);
					break;
				case "TimeCategories":
					this.TimeCategoriesVisible = value;
					this.OnPropertyChanged(() => this.TimeCategoriesVisible);
					break;
				case "Logos":
					this.LogosVisible = value;
					this.OnPropertyChanged(() => this.LogosVisible);
					break;
				case "EmailLists":
					this.EmailListsVisible = value;
					this.OnPropertyChanged(() => this.EmailListsVisible);
					break;
				case "Checks":
					this.ChecksVisible = value;
					this.OnPropertyChanged(() => this.ChecksVisible);
					break;
				case "QCTrades":
					this.QCTradesVisible = value;
					this.OnPropertyChanged(() => this.QCTradesVisible);
					break;
				case "QCPhases":
					this.QCPhasesVisible = value;
					this.OnPropertyChanged(() => this.QCPhasesVisible);
					break;
				case "ConcreteTypes":
					this.ConcreteTypesVisible = value;
					this.OnPropertyChanged(() => this.ConcreteTypesVisible);
					break;
				// An unknown name throws. When the unknown name is the new page, the previous page
				// has already been hidden and lastPage is not updated, so no page is left visible.
				default:
					throw new Exception("TreeView Configuration Error");
			}
		}

		#endregion
		
		#region URL
		public ICommand SaveURLCommand { get; }

		/// <summary>
		/// Passes the bound URL to the manager and saves it at once.
		/// </summary>
		private void SaveURLCommandExecute()
		{
			manager.SetURL(URL);
			manager.SaveChanges();
		}

		private bool SaveURLCommandCanExecute { get { return true; } }
		#endregion
		
		#region Logos

		#region Add

		public ICommand AddLogoCommand { get; }

		/// <summary>
		/// Offers only jpg, bmp, png, emf and wmf files. If the dialog is cancelled or the manager
		/// returns no logo, nothing changes. Otherwise the logo is saved before it is added to
		/// Logos and selected.
		/// </summary>
		private void AddLogoCommandExecute()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.Title = CMS.ResX.CMS.PleaseSelectImage;
			openFileDialog.Filter = string.Format("{0}|*.jpg;*.bmp;*.png;*.emf;*.wmf", CMS.ResX.CMS.ImageFiles);
			bool? result = openFileDialog.ShowDialog();
			if (result == true)
			{
				Logo logo = manager.AddLogo(openFileDialog.FileName);
				if (logo != null)
				{
					// Logos is checked before the new logo is added, so a count of zero means this
					// logo is the first one, and it becomes the standard logo.
					if (Logos.Count == 0)
					{
						logo.IsStandard = true;
					}
					manager.SaveChanges();
					Logos.Add(logo);
					CurrentLogo = logo;
				}
			}
		}

		private bool AddLogoCommandCanExecute { get { return true; } }

		#endregion
		
		#region Edit

		public ICommand EditLogoCommand { get; }

		/// <summary>
		/// Opens a modal text dialog filled with the current logo's name and applies the entered
		/// text only when the dialog returns true.
		/// </summary>
		private void EditLogoCommandExecute()
		{
			var viewModel = new GetTextViewModel(CMS.ResX.CMS.Logo, CMS.ResX.CMS.Logo, this.CurrentLogo.Name);

			var window = ViewFactory.Instance.CreateView(viewModel, true);

			bool? result = window.ShowDialog();
			if (result == true)
			{
				// The rename is saved at once, as the other logo commands save theirs.
				this.CurrentLogo.Name = viewModel.Text;
				manager.SaveChanges();
			}
		}

		/// <summary>
		/// The standard logo cannot be renamed. The same condition also guards delete and
		/// set-as-standard.
		/// </summary>
		private bool EditLogoCommandCanExecute
		{
			get
			{
				return CanEdit && CurrentLogo != null && !CurrentLogo.IsStandard;
			}
		}
		#endregion

		#region Delete

		public ICommand DeleteLogoCommand { get; }

		/// <summary>
		/// Asks the user to confirm first. After confirmation the logo is deleted through the
		/// manager and saved before it is removed from the bound Logos list.
		/// </summary>
		private void DeleteLogoCommandExecute()
		{
			bool? result = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteLogoQuestion, MessageType.Question, false);
			if (result == true)
			{
				manager.DeleteLogo(CurrentLogo);
				manager.SaveChanges();
				Logos.Remove(CurrentLogo);
			}
		}

		/// <summary>
		/// Excluding the standard logo means that, once one logo is standard, it can only stop
		/// being standard when another logo is made standard.
		/// </summary>
		private bool DeleteLogoCommandCanExecute
		{
			get
			{
				return CanEdit && CurrentLogo != null && !CurrentLogo.IsStandard;
			}
		}

		#endregion

		#region Set as Standard

		public ICommand SetLogoAsStandardCommand { get; }

		/// <summary>
		/// Clears the flag on every logo in Logos and then sets it on the current logo, so
		/// afterwards exactly one listed logo is standard. A single SaveChanges stores all of these
		/// flag changes together.
		/// </summary>
		private void SetLogoAsStandardCommandExecute()
		{
			foreach (var logo in Logos)
			{
				logo.IsStandard = false;
			}
			CurrentLogo.IsStandard = true;
			manager.SaveChanges();

		}

		private bool SetLogoAsStandardCommandCanExecute
		{
			get
			{
				return CanEdit && CurrentLogo != null && !CurrentLogo.IsStandard;
			}
		}
		#endregion
		
		#endregion

		#region Letter
		public ICommand ChangeLetterHeaderCommand { get; }

		/// <summary>
		/// Stores the chosen image through the manager and saves it. LetterHeader is then reloaded
		/// from manager.GetLetterHeader(), so the shown image is the stored one and not the file
		/// that was read from disk.
		/// </summary>
		private void ChangeLetterHeaderCommandExecute()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.Title = CMS.ResX.CMS.PleaseSelectImage;
			openFileDialog.Filter = string.Format("{0}|*.jpg;*.bmp;*.png;*.emf;*.wmf", CMS.ResX.CMS.ImageFiles);
			bool? result = openFileDialog.ShowDialog();
			if (result == true)
			{
				manager.SetLetterHeader(openFileDialog.FileName);
				manager.SaveChanges();
				LetterHeader = Images.LoadImage(manager.GetLetterHeader());
			}
		}

		/// <summary>
		/// Changing the header is always allowed, but removing it is allowed only while an image is
		/// shown.
		/// </summary>
		private bool ChangeLetterHeaderCommandCanExecute { get { return true; } }

		public ICommand RemoveLetterHeaderCommand { get; }

		/// <summary>
		/// Clears and saves the header, then reloads LetterHeader from the manager the same way
		/// ChangeLetterHeader does. RemoveLetterHeaderCommandCanExecute depends on the result, so
		/// the remove command's state follows what the reload returns.
		/// </summary>
		private void RemoveLetterHeaderCommandExecute()
		{
			manager.ClearLetterHeader();
			manager.SaveChanges();
			LetterHeader = Images.LoadImage(manager.GetLetterHeader());
		}

		private bool RemoveLetterHeaderCommandCanExecute { get { return LetterHeader != null; } }

		public ICommand ChangeLetterFooterCommand { get; }

		/// <summary>
		/// Does for the letter footer what ChangeLetterHeaderCommandExecute does for the header:
		/// store the chosen image, save, then reload the image from the manager.
		/// </summary>
		private void ChangeLetterFooterCommandExecute()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.Title = CMS.ResX.CMS.PleaseSelectImage;
			openFileDialog.Filter = string.Format("{0}|*.jpg;*.bmp;*.png;*.emf;*.wmf", CMS.ResX.CMS.ImageFiles);
			bool? result = openFileDialog.ShowDialog();
			if (result == true)
			{
				manager.SetLetterFooter(openFileDialog.FileName);
				manager.SaveChanges();
				LetterFooter = Images.LoadImage(manager.GetLetterFooter());
			}
		}

		private bool ChangeLetterFooterCommandCanExecute { get { return true; } }

		public ICommand RemoveLetterFooterCommand { get; }

		private void RemoveLetterFooterCommandExecute()
		{
			manager.ClearLetterFooter();
			manager.SaveChanges();
			LetterFooter = Images.LoadImage(manager.GetLetterFooter());
		}

		private bool RemoveLetterFooterCommandCanExecute { get { return LetterFooter != null; } }

		public ICommand ChangeAddressImageCommand { get; }

		/// <summary>
		/// Follows the same store, save and reload sequence for the address image, and
		/// RemoveAddressImageCommandCanExecute checks the reloaded AddressImage.
		/// </summary>
		private void ChangeAddressImageCommandExecute()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.Title = CMS.ResX.CMS.PleaseSelectImage;
			openFileDialog.Filter = string.Format("{0}|*.jpg;*.bmp;*.png;*.emf;*.wmf", CMS.ResX.CMS.ImageFiles);
			bool? result = openFileDialog.ShowDialog();
			if (result == true)
			{
				manager.SetAddressImage(openFileDialog.FileName);
				manager.SaveChanges();
				AddressImage = Images.LoadImage(manager.GetAddressImage());
			}
		}

		private bool ChangeAddressImageCommandCanExecute { get { return true; } }

		public ICommand RemoveAddressImageCommand { get; }

		private void RemoveAddressImageCommandExecute()
		{
			manager.ClearAddressImage();
			manager.SaveChanges();
			AddressImage = Images.LoadImage(manager.GetAddressImage());
		}

		private bool RemoveAddressImageCommandCanExecute { get { return AddressImage != null; } }
		#endregion

		#region Email

		#region Lists
		public ICommand AddEmailListCommand { get; }

		/// <summary>
		/// The new list is added to EmailLists and selected before SaveChanges runs, so the
		/// selection already points at it when the save happens.
		/// </summary>
		private void AddEmailListCommandExecute()
		{
			var emailList = manager.AddEmailList();
			EmailLists.Add(emailList);
			CurrentEmailList = emailList;
			manager.SaveChanges();
		}

		private bool AddEmailListCommandCanExecute { get { return true; } }

		public ICommand RemoveEmailListCommand { get; }

		/// <summary>
		/// The selected list is copied into a local first, so the delete, the save and the removal
		/// all act on the same object even if the selection changes when that list leaves
		/// EmailLists.
		/// </summary>
		private void RemoveEmailListCommandExecute()
		{
			var emailList = CurrentEmailList;
			manager.DeleteEmailList(emailList);
			manager.SaveChanges();
			EmailLists.Remove(emailList);
		}

		private bool RemoveEmailListCommandCanExecute { get { return CurrentEmailList != null; } }

		public ICommand EditEmailListCommand { get; }

		/// <summary>
		/// Renames the selected list through the same modal text dialog used for logos and saves
		/// only when the dialog returns true.
		/// </summary>
		private void EditEmailListCommandExecute()
		{
			var emailList = this.CurrentEmailList;
			var viewModel = new GetTextViewModel(CMS.ResX.CMS.EmailLists, CMS.ResX.CMS.Name, emailList.Name);

			var window = ViewFactory.Instance.CreateView(viewModel, true);

			bool? result = window.ShowDialog();
			if (result == true)
			{
				emailList.Name = viewModel.Text;
				manager.SaveChanges();
			}
		}

		private bool EditEmailListCommandCanExecute { get { return CurrentEmailList != null; } }
		#endregion
		
		#region ListItems

		public ICommand AddEmailAddressCommand { get; }

		/// <summary>
		/// Creates the item through the manager first, then adds and selects it, so the dialog
		/// edits a real list entry. If the dialog is not confirmed, the item is deleted and removed
		/// from the list again. The class's own SaveChanges is called whatever the dialog returns.
		/// </summary>
		private void AddEmailAddressCommandExecute()
		{
			var emailListItem = manager.AddEmailListItem(CurrentEmailList);
			EmailListItems.Add(emailListItem);
			CurrentEmailListItem = emailListItem;
			var model = new EmailListItemViewModel(emailListItem);
			var window = ViewFactory.Instance.CreateView(model, true);
			bool? result = window.ShowDialog();
			if (result != true)
			{
				manager.DeleteEmailListItem(emailListItem);
				EmailListItems.Remove(emailListItem);
			}
			SaveChanges();
		}

		private bool AddEmailAddressCommandCanExecute { get { return CurrentEmailList != null; } }

		public ICommand DeleteEmailAddressCommand { get; }

		private void DeleteEmailAddressCommandExecute()
		{
			var emailListItem = CurrentEmailListItem;
			manager.DeleteEmailListItem(emailListItem);
			SaveChanges();
			EmailListItems.Remove(emailListItem);
		}

		private bool DeleteEmailAddressCommandCanExecute { get { return CurrentEmailListItem != null; } }

		public ICommand EditEmailAddressCommand { get; }

		/// <summary>
		/// The dialog edits the selected item directly. On confirmation the changes are saved.
		/// Otherwise manager.RefreshEmailListItem is called for the item and nothing is saved.
		/// </summary>
		private void EditEmailAddressCommandExecute()
		{
			var model = new EmailListItemViewModel(CurrentEmailListItem);
			var window = ViewFactory.Instance.CreateView(model, true);
			bool? result = window.ShowDialog();
			if (result != true)
			{
				manager.RefreshEmailListItem(CurrentEmailListItem);
			}
			else
			{
				SaveChanges();
			}
		}

		private bool EditEmailAddressCommandCanExecute { get { return CurrentEmailListItem != null; } }

		public ICommand AddEmailAddressFromEmployeeCommand { get; }

		/// <summary>
		/// If the dialog returns with no employee selected, one entry is made from the selected
		/// company's email. Otherwise one entry is made for each selected employee that has an
		/// address. For example, three selected employees, one with a blank Email, give two
		/// entries, and the second becomes current. One SaveChanges covers them all.
		/// </summary>
		private void AddEmailAddressFromEmployeeCommandExecute()
		{
			var companies = manager.GetCompanies();
			var employees = manager.GetEmployees();
			var viewModel = new SelectEmployeesViewModel(companies, employees, true, true);
			var window = ViewFactory.Instance.CreateView(viewModel, true);
			bool? result = window.ShowDialog();
			if (result == true)
			{
				if (viewModel.SelectedEmployee == null)
				{
					// Blank or whitespace addresses are skipped, so the company path may add no
					// entry at all.
					if (!string.IsNullOrWhiteSpace(viewModel.SelectedCompany.Email))
					{
						var emailListItem = manager.AddEmailListItem(CurrentEmailList);
						emailListItem.EmailAddress = viewModel.SelectedCompany.Email;
						emailListItem.Name = viewModel.SelectedCompany.Name;
						EmailListItems.Add(emailListItem);
						CurrentEmailListItem = emailListItem;
					}
				}
				else
				{
					foreach (var employee in viewModel.SelectedEmployees)
					{
						if (!string.IsNullOrWhiteSpace(employee.Email))
						{
							var emailListItem = manager.AddEmailListItem(CurrentEmailList);
							emailListItem.EmailAddress = employee.Email;
							emailListItem.Name = employee.Name;
							EmailListItems.Add(emailListItem);
							CurrentEmailListItem = emailListItem;
						}
					}
				}
				SaveChanges();
			}
		}

		private bool AddEmailAddressFromEmployeeCommandCanExecute { get { return CurrentEmailList != null; } }
		#endregion

		#endregion
		
		#region Company categories

		public ICommand AddCompanyCategoryCommand { get; }

		/// <summary>
		/// Creates the category with a default name and opens the option editor on it. It is saved
		/// and listed only if EditOption returns true; otherwise it is deleted through the manager
		/// without a save.
		/// </summary>
		private void AddCompanyCategoryCommandExecute()
		{
			var category = manager.AddCompanyCategory(CMS.ResX.CMS.CompanyCategory);
			if (EditOption(category))
			{
				manager.SaveChanges();
				CompanyCategories.Add(category);
			}
			else
			{
				manager.DeleteCompanyCategory(category, null);
			}
		}

		/// <summary>
		/// Unlike the URL and letter image commands, which are always enabled, adding a category
		/// requires CanEdit.
		/// </summary>
		private bool AddCompanyCategoryCommandCanExecute { get { return CanEdit; } }

		public ICommand DeleteCompanyCategoryCommand { get; }

		#endregion
	}
}

/*
 * Module screen that loads the email lists for one project, or calls GetEmailLists(null) when no
 * project ID is given, and shows the entries of the selected list. Lists can be added, renamed and
 * removed. Their addresses can be added, edited, deleted or imported from companies and employees,
 * all through an EmailController created for the session user. Every command requires
 * CanEditLists, read once at construction, and the EditLists toggle; some also need a selected
 * list or entry. Changing CurrentEmailList discards the cached item collection, so it is rebuilt
 * from the new list on the next read.
 */
using CMS.Controllers;
using CMS.Controllers.Emails;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using CMS.WPF;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Emails
{
    public class EmailListsViewModel : ModuleViewModelBase<EmailController>
    {
        #region --------------- Members ---------------

        /// <summary>
        /// Loaded on the first read of EmailLists and then kept in step by the add and remove list
        /// commands.
        /// </summary>
        private ObservableCollection<EmailList> emailLists;

        private EmailList currentEmailList;

        /// <summary>
        /// Items of CurrentEmailList, built on demand and set back to null whenever the selected
        /// list changes.
        /// </summary>
        private ObservableCollection<EmailListItem> emailListItems;

        private EmailListItem currentEmailListItem;

        /// <summary>
        /// Project scope; null leads to GetEmailLists(null) and the parameterless company and
        /// employee lookups.
        /// </summary>
        private readonly int? projectID;

        #endregion --------------- Members ---------------

        #region --------------- CTOR ---------------

        /// <summary>
        /// Creates a new instance of Email List view model.
        /// </summary>
        /// <param name="projectID">project ID for project specific email addresses or null for global addresses</param>
        public EmailListsViewModel(int? projectID) : base(new EmailController(UserSession.Instance.UserName))
        {
            // Checks that the base class exposes the controller handed to its constructor.
            Debug.Assert(manager != null);

            this.projectID = projectID;

            // Permission is read once here; its setter is private and nothing else in this class
            // assigns it.
            CanEditLists = manager.CanEditEmailLists();
        }

        #endregion --------------- CTOR ---------------

        #region --------------- Properties ---------------

        /// <summary>
        /// Identifies this view model to the module base as the email-lists module.
        /// </summary>
        public override ModuleType Module => ModuleType.EmailLists;

        #endregion --------------- Properties ---------------

        #region --------------- Properties: Email Lists ---------------

        /// <summary>
        /// Loaded once on first access; afterwards it changes only through this class's add and
        /// remove commands.
        /// </summary>
        public ObservableCollection<EmailList> EmailLists
        {
            get
            {
                if (emailLists == null)
                {
                    if (projectID.HasValue)
                        emailLists = new ObservableCollection<EmailList>(manager.GetEmailLists(projectID.Value));
                    else
                        emailLists = new ObservableCollection<EmailList>(manager.GetEmailLists(null));
                }
                return emailLists;
            }
        }

        /// <summary>
        /// Changing the list drops the cached items and raises EmailListItems too, so bindings read
        /// the getter again and get a collection built from the new list. CurrentEmailListItem is
        /// left unchanged.
        /// </summary>
        public EmailList CurrentEmailList
        {
            get => currentEmailList;
            set
            {
                if (currentEmailList != value)
                {
                    currentEmailList = value;
                    emailListItems = null;
                    OnPropertyChanged(() => CurrentEmailList);
                    OnPropertyChanged(() => EmailListItems);
                }
            }
        }

        #endregion --------------- Properties: Email Lists---------------

        #region --------------- Properties: Email List Items ---------------

        public ObservableCollection<EmailListItem> EmailListItems
        {
            get
            {
                // Returns null while no list is selected.
                if (CurrentEmailList == null)
                    return null;
                if (emailListItems == null)
                {
                    // Sorted by name; the view keeps entries added later in that order.
                    emailListItems = new ObservableCollection<EmailListItem>(CurrentEmailList.Items.OrderBy(x => x.Name));
                    emailListItems.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(EmailListItem.Name), System.ComponentModel.ListSortDirection.Ascending));
                }
                return emailListItems;
            }
        }

        /// <summary>
        /// Selected entry; delete and edit need it, and each add or import selects the new item.
        /// </summary>
        public EmailListItem CurrentEmailListItem
        {
            get => currentEmailListItem;
            set
            {
                if (currentEmailListItem != value)
                {
                    currentEmailListItem = value;
                    OnPropertyChanged(() => CurrentEmailListItem);
                }
            }
        }

        #endregion --------------- Properties: Email List Items ---------------

        #region --------------- Editability ---------------

        public bool CanEditLists { get; private set; }

        private bool editLists;

        /// <summary>
        /// Setting true is coerced to false when CanEditLists is false, so the flag can only be on
        /// for users with edit rights. Example: CanEditLists false, editLists false, value true
        /// becomes false, equals the stored value, and no change is raised.
        /// </summary>
        public bool EditLists
        {
            get => editLists;
            set
            {
                if (!CanEditLists)
                    value = false;

                if (editLists != value)
                {
                    editLists = value;
                    OnPropertyChanged(() => EditLists);
                }
            }
        }

        #endregion --------------- Editability ---------------

        #region --------------- Commands: Email Lists ---------------

        /// <summary>
        /// Created lazily on the first read of the property and reused afterwards; every command
        /// below follows the same pattern.
        /// </summary>
        private ICommand addEmailListCommand;

        public ICommand AddEmailListCommand
        {
            get
            {
                if (addEmailListCommand == null)
                {
                    addEmailListCommand = new ActionCommand(
                        param => AddEmailListCommandExecute(),
                        param => AddEmailListCommandCanExecute);
                }
                return addEmailListCommand;
            }
        }

        /// <summary>
        /// Adds a list for the project or through the parameterless overload. The controller may
        /// return null, in which case nothing is added, selected or saved. The new list is
        /// selected, which empties the item cache, before saving.
        /// </summary>
        private void AddEmailListCommandExecute()
        {
            EmailList emailList;
            if (projectID.HasValue)
                emailList = manager.AddEmailList(projectID.Value);
            else
                emailList = manager.AddEmailList();
            if (emailList != null)
            {
                EmailLists.Add(emailList);
                CurrentEmailList = emailList;
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Adding a list needs no selection, only edit rights and the toggle.
        /// </summary>
        private bool AddEmailListCommandCanExecute => CanEditLists && EditLists;

        private ICommand removeEmailListCommand;

        public ICommand RemoveEmailListCommand
        {
            get
            {
                if (removeEmailListCommand == null)
                {
                    removeEmailListCommand = new ActionCommand(
                        param => RemoveEmailListCommandExecute(),
                        param => RemoveEmailListCommandCanExecute);
                }
                return removeEmailListCommand;
            }
        }

        /// <summary>
        /// Captures the list first, deletes and saves it through the controller, and only then
        /// removes it from the bound collection.
        /// </summary>
        private void RemoveEmailListCommandExecute()
        {
            var emailList = CurrentEmailList;
            manager.DeleteEmailList(CurrentEmailList);
            manager.SaveChanges();
            EmailLists.Remove(emailList);
        }

        /// <summary>
        /// Removing and renaming need a selected list as well as rights and the toggle.
        /// </summary>
        private bool RemoveEmailListCommandCanExecute => CurrentEmailList != null && CanEditLists && EditLists;

        private ICommand editEmailListCommand;

        public ICommand EditEmailListCommand
        {
            get
            {
                if (editEmailListCommand == null)
                {
                    editEmailListCommand = new ActionCommand(
                        param => editEmailListCommandExecute(),
                        param => editEmailListCommandCanExecute);
                }
                return editEmailListCommand;
            }
        }

        /// <summary>
        /// Opens a text dialog built with two resource strings and prefilled with the list's
        /// current name. Only a true result assigns the entered text and saves; any other result
        /// leaves the name untouched.
        /// </summary>
        private void editEmailListCommandExecute()
        {
            var emailList = CurrentEmailList;
            var editVM = new GetTextViewModel(CMS.ResX.CMS.EmailLists, CMS.ResX.CMS.Name, emailList.Name);
            var result = ViewFactory.Instance.CreateView(editVM, true).ShowDialog();
            if (result == true)
            {
                emailList.Name = editVM.Text;
                manager.SaveChanges();
            }
        }

        private bool editEmailListCommandCanExecute => CurrentEmailList != null && CanEditLists && EditLists;

        #endregion --------------- Commands: Email Lists ---------------

        #region --------------- Commands: Email Addresses ---------------

        private ICommand addEmailAddressCommand;

        public ICommand AddEmailAddressCommand
        {
            get
            {
                if (addEmailAddressCommand == null)
                {
                    addEmailAddressCommand = new ActionCommand(
                        param => addEmailAddressCommandExecute(),
                        param => addEmailAddressCommandCanExecute);
                }
                return addEmailAddressCommand;
            }
        }

        /// <summary>
        /// Same flow as adding an entry in EmailListViewModel. The item is created and selected
        /// before the dialog and removed again unless the dialog returns true. It is saved either
        /// way, here through the inherited SaveChanges rather than the controller's.
        /// </summary>
        private void addEmailAddressCommandExecute()
        {

            var item = manager.AddEmailListItem(CurrentEmailList);
            EmailListItems.Add(item);
            CurrentEmailListItem = item;
            var itemVM = new EmailListItemViewModel(item);
            var result = ViewFactory.Instance.CreateView(itemVM, true).ShowDialog();
            if (result != true)
            {
                manager.DeleteEmailListItem(item);
                EmailListItems.Remove(item);
            }
            SaveChanges();
        }

        /// <summary>
        /// Needs a selected list plus edit rights and the EditLists toggle.
        /// </summary>
        private bool addEmailAddressCommandCanExecute => CurrentEmailList != null && CanEditLists && EditLists;

        private ICommand deleteEmailAddressCommand;

        public ICommand DeleteEmailAddressCommand
        {
            get
            {
                if (deleteEmailAddressCommand == null)
                {
                    deleteEmailAddressCommand = new ActionCommand(
                        param => deleteEmailAddressCommandExecute(),
                        param => deleteEmailAddressCommandCanExecute);
                }
                return deleteEmailAddressCommand;
            }
        }

        /// <summary>
        /// Deletes and saves before dropping the entry from the collection; the selection itself is
        /// not reset here.
        /// </summary>
        private void deleteEmailAddressCommandExecute()
        {
            var item = CurrentEmailListItem;
            manager.DeleteEmailListItem(item);
            SaveChanges();
            EmailListItems.Remove(item);
        }

        private bool deleteEmailAddressCommandCanExecute => CurrentEmailListItem != null && CanEditLists && EditLists;

        private ICommand editEmailAddressCommand;

        public ICommand EditEmailAddressCommand
        {
            get
            {
                if (editEmailAddressCommand == null)
                {
                    editEmailAddressCommand = new ActionCommand(
                        param => editEmailAddressCommandExecute(),
                        param => editEmailAddressCommandCanExecute);
                }
                return editEmailAddressCommand;
            }
        }

        /// <summary>
        /// The dialog is owned by the active window. A true result saves; any other result calls
        /// RefreshEmailListItem for the item.
        /// </summary>
        private void editEmailAddressCommandExecute()
        {
            var itemVM = new EmailListItemViewModel(CurrentEmailListItem);
            var result = ViewFactory.Instance.CreateView(itemVM, true);
            result.Owner = ApplicationHelper.ActiveWindow;
            if (result.ShowDialog() != true)
                manager.RefreshEmailListItem(CurrentEmailListItem);
            else
                SaveChanges();
        }

        private bool editEmailAddressCommandCanExecute => CurrentEmailListItem != null && CanEditLists && EditLists;

        private ICommand addEmailAddressFromEmployeeCommand;

        public ICommand AddEmailAddressFromEmployeeCommand
        {
            get
            {
                if (addEmailAddressFromEmployeeCommand == null)
                {
                    addEmailAddressFromEmployeeCommand = new ActionCommand(
                        param => addEmailAddressFromEmployeeCommandExecute(),
                        param => addEmailAddressFromEmployeeCommandCanExecute);
                }
                return addEmailAddressFromEmployeeCommand;
            }
        }

        /// <summary>
        /// Loads companies and employees for the project, or through the parameterless overloads,
        /// and shows a selection dialog. Only a true result adds anything.
        /// </summary>
        private void addEmailAddressFromEmployeeCommandExecute()
        {
            List<Company> companies;
            List<Employee> employees;

            if (projectID.HasValue)
            {
                companies = manager.GetCompanies(projectID.Value);
                employees = manager.GetEmployees(projectID.Value);
            }
            else
            {
                companies = manager.GetCompanies();
                employees = manager.GetEmployees();
            }

            var employeeSelectVM = new SelectEmployeesViewModel(companies, employees, true, true);

            var result = ViewFactory.Instance.CreateView(employeeSelectVM, true).ShowDialog();
            if (result == true)
            {
                // With no employee selected, the chosen company becomes one item if its email is
                // not null, empty or whitespace.
                if (employeeSelectVM.SelectedEmployee == null)
                {
                    if (!string.IsNullOrWhiteSpace(employeeSelectVM.SelectedCompany.Email))
                    {
                        var item = manager.AddEmailListItem(CurrentEmailList);
                        item.EmailAddress = employeeSelectVM.SelectedCompany.Email;
                        item.Name = employeeSelectVM.SelectedCompany.Name;
                        EmailListItems.Add(item);
                        CurrentEmailListItem = item;
                    }
                }
                else
                {
                    // Otherwise each selected employee with a non-blank email becomes an item, and
                    // the last one added ends up selected. Example: two selected employees, both
                    // with addresses, give two items and select the second.
                    foreach (var selectedEmployee in employeeSelectVM.SelectedEmployees)
                    {
                        if (!string.IsNullOrWhiteSpace(selectedEmployee.Email))
                        {
                            var item = manager.AddEmailListItem(CurrentEmailList);
                            item.EmailAddress = selectedEmployee.Email;
                            item.Name = selectedEmployee.Name;
                            EmailListItems.Add(item);
                            CurrentEmailListItem = item;
                        }
                    }
                }
                // One save covers all new items and runs even when every candidate was skipped for
                // a blank email.
                SaveChanges();
            }
        }

        /// <summary>
        /// Same conditions as adding a single address.
        /// </summary>
        private bool addEmailAddressFromEmployeeCommandCanExecute => CurrentEmailList != null && CanEditLists && EditLists;

        #endregion --------------- Commands: Email Addresses ---------------
    }
}

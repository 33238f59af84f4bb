/*
 * Shows the entries of one email list, fixed at construction, and lets the user add, edit and
 * delete addresses or import them from companies and employees. Each command goes through the
 * EmailController passed in, which creates, deletes and saves items. The local EmailListItems
 * collection is updated alongside, so bound views see each change. Editing happens in a modal
 * dialog that ViewFactory builds around an EmailListItemViewModel. The optional project ID chooses
 * between the per-project and the parameterless company and employee lookups.
 */
using CMS.Controllers.Emails;
using CMS.Model;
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
    public class EmailListViewModel : ViewModel
    {
        #region --------------- Members ---------------

        /// <summary>
        /// Controller that creates, deletes, refreshes and saves items and supplies companies and
        /// employees.
        /// </summary>
        private readonly EmailController manager;

        /// <summary>
        /// Built on first read from CurrentEmailList.Items; the commands add to it and remove from
        /// it in step with the controller.
        /// </summary>
        private ObservableCollection<EmailListItem> emailListItems;

        private EmailListItem currentEmailListItem;

        /// <summary>
        /// Passed to GetCompanies and GetEmployees by the import command; null selects their
        /// parameterless overloads.
        /// </summary>
        private readonly int? projectID;

        #endregion --------------- Members ---------------

        #region --------------- CTOR ---------------

        /// <summary>
        /// currentList may be null; then EmailListItems returns null and the add and import
        /// commands cannot execute.
        /// </summary>
        public EmailListViewModel(EmailController manager, EmailList currentList, int? projectID)
        {
            Debug.Assert(manager != null);

            this.manager = manager;
            this.projectID = projectID;
            CurrentEmailList = currentList;

            // Each command is created once here, and each CanExecute lambda reads the current
            // property value, so availability follows the selection.
            AddEmailAddressCommand = new ActionCommand(param => AddEmailAddressCommandExecute(), param => AddEmailAddressCommandCanExecute);
            DeleteEmailAddressCommand = new ActionCommand(param => DeleteEmailAddressCommandExecute(), param => DeleteEmailAddressCommandCanExecute);
            EditEmailAddressCommand = new ActionCommand(param => EditEmailAddressCommandExecute(), param => EditEmailAddressCommandCanExecute);
            AddEmailAddressFromEmployeeCommand = new ActionCommand(param => AddEmailAddressFromEmployeeCommandExecute(), param => AddEmailAddressFromEmployeeCommandCanExecute);
        }

        #endregion --------------- CTOR ---------------

        #region --------------- Properties ---------------

        public EmailList CurrentEmailList { get; }

        public ObservableCollection<EmailListItem> EmailListItems
        {
            get
            {
                // Bindings receive null while there is no list.
                if (CurrentEmailList == null)
                    return null;
                // Built once, because CurrentEmailList is fixed for this instance, and sorted by
                // name; the view keeps entries added later in that order.
                if (emailListItems == null)
                {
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

        #endregion --------------- Properties ---------------

        #region --------------- Commands ---------------
        public ICommand AddEmailAddressCommand { get; }

        /// <summary>
        /// Creates the item through the controller and shows and selects it before the dialog
        /// opens. On any result other than true the item is deleted again and removed from the
        /// collection. SaveChanges runs in both cases and comes after that deletion.
        /// </summary>
        private void AddEmailAddressCommandExecute()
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
            manager.SaveChanges();
        }

        private bool AddEmailAddressCommandCanExecute => CurrentEmailList != null;


        public ICommand DeleteEmailAddressCommand { get; }

        /// <summary>
        /// Deletes and saves through the controller first, then removes the entry from the bound
        /// collection.
        /// </summary>
        private void DeleteEmailAddressCommandExecute()
        {
            var item = CurrentEmailListItem;
            manager.DeleteEmailListItem(item);
            manager.SaveChanges();
            EmailListItems.Remove(item);
        }

        private bool DeleteEmailAddressCommandCanExecute => CurrentEmailListItem != null;

        public ICommand EditEmailAddressCommand { get; }

        /// <summary>
        /// The dialog is owned by the active window. A true result saves; any other result calls
        /// RefreshEmailListItem for the item instead of saving.
        /// </summary>
        private void EditEmailAddressCommandExecute()
        {
            var itemVM = new EmailListItemViewModel(CurrentEmailListItem);
            var result = ViewFactory.Instance.CreateView(itemVM, true);
            result.Owner = ApplicationHelper.ActiveWindow;
            if (result.ShowDialog() != true)
                manager.RefreshEmailListItem(CurrentEmailListItem);
            else
                manager.SaveChanges();
        }

        private bool EditEmailAddressCommandCanExecute => CurrentEmailListItem != null;

        public ICommand AddEmailAddressFromEmployeeCommand { get; }

        /// <summary>
        /// Loads companies and employees, per project when projectID has a value, then shows a
        /// selection dialog. Nothing is added or saved unless the dialog returns true.
        /// </summary>
        private void AddEmailAddressFromEmployeeCommandExecute()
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
                // With no single employee chosen, the selected company is used: it becomes one
                // item with the company's name and address, skipped when that address is null,
                // empty or whitespace.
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
                    // Otherwise every entry of SelectedEmployees with a non-blank email becomes
                    // one item, and the last one added ends up selected. Example: three selected
                    // employees, one without email, yield two items.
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
                // A single save covers all items added above and also runs when none was added.
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Needs only a current list; this view model makes no edit-rights check.
        /// </summary>
        private bool AddEmailAddressFromEmployeeCommandCanExecute => CurrentEmailList != null;

        #endregion --------------- Commands ---------------
    }
}

/*
 * Shows a project's currencies and lets the user add, edit and delete them through dialogs,
 * persisting each change through the projects controller. The list is read from the controller
 * once, on the first read of Currencies, and afterwards kept in step by hand as commands change
 * the data. CurrentCurrency holds the selection that the edit and delete commands act on. Adding
 * creates the currency through the controller before its dialog opens. If the dialog is not
 * confirmed, the new currency is deleted again, and the outcome is saved in both cases.
 */
using CMS.Controllers.Projects;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class CurrenciesViewModel : ViewModel
    {
        /// <summary>
        /// Loads, creates, deletes and saves currencies; every command here goes through it.
        /// </summary>
        private readonly ProjectsController manager;
        /// <summary>
        /// Project whose currencies are listed and to which new currencies are attached.
        /// </summary>
        private readonly Project currentProject;

        public CurrenciesViewModel(ProjectsController manager, Project project)
        {
            this.manager = manager;
            this.currentProject = project;
        }

        /// <summary>
        /// Stays null until Currencies is first read.
        /// </summary>
        private ObservableCollection<Currency> currencies;

        public ObservableCollection<Currency> Currencies
        {
            get
            {
                // Built lazily from the controller's result, so no query runs until something
                // binds to the list. Later adds and removes are applied to this collection
                // directly rather than reloaded.
                if (currencies == null) currencies = new ObservableCollection<Currency>(manager.GetProjectCurrencies(this.currentProject));
                return currencies;
            }
        }

        private Currency currentCurrency;

        /// <summary>
        /// The edit and delete commands are enabled only while this is non-null.
        /// </summary>
        public Currency CurrentCurrency
        {
            get { return currentCurrency; }
            set
            {
                // Notifies only on an actual change, so assigning the same instance again raises
                // nothing.
                if (currentCurrency != value)
                {
                    currentCurrency = value;
                    OnPropertyChanged(() => CurrentCurrency);
                }
            }
        }

        #region AddCurrencyCommand

        private ICommand addCurrencyCommand;

        public ICommand AddCurrencyCommand
        {
            get
            {
                if (addCurrencyCommand == null)
                {
                    // Created once and cached, so every binding gets the same command; it has no
                    // can-execute predicate and is therefore always enabled.
                    addCurrencyCommand = new ActionCommand(
                        param => { this.AddCurrencyCommandExecute(); });
                }
                return addCurrencyCommand;
            }
        }

        /// <summary>
        /// A null result from the controller means no currency was created, so no dialog is shown
        /// and nothing is saved. Only a ShowDialog result of exactly true counts as confirmation;
        /// false or null (window closed) takes the delete branch, which undoes the creation before
        /// SaveChanges runs.
        /// </summary>
        private void AddCurrencyCommandExecute()
        {
            var currency = this.manager.AddProjectCurrency(this.currentProject);
            if (currency != null)
            {
                var vm = new CurrencyViewModel(currency);
                if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
                {
                    // Added to the collection before it is selected, so the selection refers to an
                    // item already in the bound list.
                    this.Currencies.Add(currency);
                    this.CurrentCurrency = currency;
                }
                else
                {
                    this.manager.DeleteProjectCurrency(currency);
                }
                this.manager.SaveChanges();
            }
        }

        #endregion //AddCurrencyCommand

        #region DeleteCurrencyCommand

        private ICommand deleteCurrencyCommand;

        public ICommand DeleteCurrencyCommand
        {
            get
            {
                if (deleteCurrencyCommand == null)
                {
                    deleteCurrencyCommand = new ActionCommand(
                        param => { this.DeleteCurrencyCommandExecute(); },
                        param => { return this.DeleteCurrencyCommandCanExecute; });
                }
                return deleteCurrencyCommand;
            }
        }

        /// <summary>
        /// Deletes through the controller, updates the displayed list, then saves. A null selection
        /// never reaches this method because the can-execute guard blocks it.
        /// </summary>
        private void DeleteCurrencyCommandExecute()
        {
            var currency = CurrentCurrency;
            this.manager.DeleteProjectCurrency(currency);
            this.Currencies.Remove(currency);
            this.manager.SaveChanges();
        }

        private bool DeleteCurrencyCommandCanExecute
        {
            get
            {
                return CurrentCurrency != null;
            }
        }

        private ICommand editCurrencyCommand;

        public ICommand EditCurrencyCommand
        {
            get
            {
                if (editCurrencyCommand == null)
                {
                    editCurrencyCommand = new ActionCommand(
                        param => { this.EditCurrencyCommandExecute(); },
                        param => { return this.EditCurrencyCommandCanExecute; });
                }
                return editCurrencyCommand;
            }
        }

        /// <summary>
        /// The dialog edits CurrentCurrency in place, and SaveChanges runs whatever the dialog
        /// returns.
        /// </summary>
        private void EditCurrencyCommandExecute()
        {
            var vm = new CurrencyViewModel(CurrentCurrency);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
            this.manager.SaveChanges();
        }

        /// <summary>
        /// Same guard as delete: without a selection there is nothing to hand to the dialog.
        /// </summary>
        private bool EditCurrencyCommandCanExecute
        {
            get
            {
                return (this.CurrentCurrency != null);
            }
        }
        #endregion
    }
}

/*
 * Holds the state and commands of a window that lists the concrete mixes of the current project,
 * built on a controller created from the session's project and user name. The list is loaded once
 * in the constructor. Picking a supplier narrows the visible list through a collection view
 * filter. Add, edit, delete and import each go through the controller and end with SaveChanges; a
 * cancelled add or edit is undone with DeleteConcrete or RefreshConcrete. Import opens a second,
 * read-only, multi-select instance of this same view model and copies what the user picks into the
 * project.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ES.Tools.Core.MVVM;
using CMS.Controllers.ConcreteReports;
using CMS.Model;
using CMS.Controllers;
using System.Windows.Input;
using CMS.ViewModels.General;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// Class that represents a ConcreteRegisterWindow ViewModel
    /// </summary>
    public class ConcreteRegisterViewModel : ProjectViewModelBase<ConcreteRegisterController>
    {

		#region Constructor

		public ConcreteRegisterViewModel(bool canEdit, bool isSite = true, bool multiSelect = false)
            : base(new ConcreteRegisterController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
		{
            IsSite = isSite;
            // Editing needs both the controller's permission and the caller's flag; if either is
            // false, add, delete and import stay disabled.
            CanEdit = manager.CanEdit() && canEdit;
            SelectedConcreteTypes = new ObservableCollection<Concrete>();

            // IsSite chooses manager.GetConcretes, otherwise manager.GetAllConcretes; the import
            // dialog below passes false to get the second list.
            ConcreteTypes = new ObservableCollection<Concrete>(IsSite ? manager.GetConcretes() : manager.GetAllConcretes());
            MultiSelect = multiSelect;

            // Each command pairs an execute method with the matching can-execute property further
            // down.
            this.AddConcreteTypeCommand = new ActionCommand(p => this.AddConcreteTypeCommandExecute(), p => this.AddConcreteTypeCommandCanExecute);
            this.EditConcreteTypeCommand = new ActionCommand(p => this.EditConcreteTypeCommandExecute(), p => this.EditConcreteTypeCommandCanExecute);
            this.DeleteConcreteTypeCommand = new ActionCommand(p => this.DeleteConcreteTypeCommandExecute(), p => this.DeleteConcreteTypeCommandCanExecute);
            this.ImportConcreteTypeCommand = new ActionCommand(p => this.ImportConcreteTypeCommandExecute(), p => this.ImportConcreteTypeCommandCanExecute);
        }

        #endregion

        #region Properties

        public bool CanEdit { get; private set; }

        public bool IsSite { get; private set; }

        public bool MultiSelect { get; private set; }

        public ObservableCollection<Concrete> ConcreteTypes { get; }

        public ObservableCollection<Concrete> SelectedConcreteTypes { get; }

        private Concrete currentConcreteType;
        public Concrete CurrentConcreteType
        {
            get
            {
                return currentConcreteType;
            }
            set
            {
                // A change is raised only when the reference differs, so assigning the same item
                // again notifies nothing.
                if (currentConcreteType != value)
                {
                    currentConcreteType = value;
                    OnPropertyChanged();
                }
            }
        }

        private List<Company> suppliers;
        public List<Company> Suppliers
        {
            get
            {
                // The supplier list is fetched on first read and then cached for the life of this
                // view model, so later additions are not picked up.
                if (suppliers is null)
                {
                    suppliers = manager.GetAllSuppliers();
                }

                return suppliers;
            }
        }

        private Company selectedSupplier;
        public Company SelectedSupplier
        {
            get
            {
                return selectedSupplier;
            }
            set
            {
                if (selectedSupplier != value)
                {
                    selectedSupplier = value;
                    OnPropertyChanged();

                    // The filter is reapplied only when the supplier actually changes.
                    Filter();
                }
            }
        }

        protected void Filter()
        {
            var filter = ConcreteTypes.GetView();
            // If no view is returned for the collection, no filter is set and the full list stays
            // visible.
            if (filter != null)
            {
                // A null supplier clears the filter so every mix shows; otherwise only mixes whose
                // Company equals SelectedSupplier with == remain.
                filter.Filter = selectedSupplier is null ? null : (obj) => (obj is Concrete c) && c.Company == SelectedSupplier;
                OnPropertyChanged(() => ConcreteTypes);
            }
        }
        #endregion

        #region Command Properties

        #region AddConcreteTypeCommand
        public ICommand AddConcreteTypeCommand { get; }

        private void AddConcreteTypeCommandExecute()
        {
            // selecteer leverancier (bedrijf)
            SelectCompaniesViewModel sctvm = new SelectCompaniesViewModel(IsSite ? manager.GetCompanies(CurrentProjectID) : manager.GetCompanies(), false);
            var res = ViewFactory.Instance.CreateView(sctvm, true).ShowDialog();
            // ShowDialog returns a nullable bool, so a closed or cancelled dialog, or no chosen
            // company, stops before any mix is created.
            if (res == true && sctvm.SelectedCompany != null)
            {
                // voeg betontype toe 
                Concrete newconc = manager.AddConcrete(sctvm.SelectedCompany);
                ConcreteTypeViewModel viewmodel = new ConcreteTypeViewModel(this.manager, newconc, false, CanEdit);
                res = ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
                if (res == true)
                {
                    // Only a confirmed mix enters the list, becomes current and is saved.
                    ConcreteTypes.Add(newconc);
                    CurrentConcreteType = newconc;
                    manager.SaveChanges();
                }
                else
                {
                    // A cancelled detail dialog removes the mix again, so nothing is saved for it.
                    manager.DeleteConcrete(newconc);
                }
            }
        }

        private bool AddConcreteTypeCommandCanExecute
        {
            get { return this.CanEdit; }
        }
        #endregion

        #region EditConcreteTypeCommand
        public ICommand EditConcreteTypeCommand { get; }

        private void EditConcreteTypeCommandExecute()
        {
            // open dialog betontype
            ConcreteTypeViewModel viewmodel = new ConcreteTypeViewModel(this.manager, CurrentConcreteType, IsSite, CanEdit);
            var res = ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
            if (res == true)
            {
                manager.SaveChanges();
            }
            else
            {
                // On cancel the mix is reloaded through the controller, which throws away the
                // unsaved edits made in the dialog.
                manager.RefreshConcrete(CurrentConcreteType);
            }
        }

        private bool EditConcreteTypeCommandCanExecute
        {
            // Editing is allowed without CanEdit; the flag is passed to the dialog instead.
            get { return CurrentConcreteType != null; }
        }
        #endregion

        #region DeleteConcreteTypeCommand
        public ICommand DeleteConcreteTypeCommand { get; }

        private void DeleteConcreteTypeCommandExecute()
        {
            // The mix is deleted through the manager and saved before it leaves the visible list.
            manager.DeleteConcrete(CurrentConcreteType);
            manager.SaveChanges();
            ConcreteTypes.Remove(CurrentConcreteType);
        }

        private bool DeleteConcreteTypeCommandCanExecute
        {
            // Delete needs both edit rights and a current mix.
            get { return CanEdit && CurrentConcreteType != null; }
        }
        #endregion

        #region ImportConcreteTypeCommand
        public ICommand ImportConcreteTypeCommand { get; }

        private void ImportConcreteTypeCommandExecute()
        {
            // The nested register is opened with editing off, IsSite false and multi-select on.
            ConcreteRegisterViewModel viewmodel = new ConcreteRegisterViewModel(false, false, true);
            var res = ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
            if (res == true && viewmodel.SelectedConcreteTypes != null)
            {
                foreach (var concrete in viewmodel.SelectedConcreteTypes)
                {
                    // Each pick is copied by ID and saved on its own, so if a later copy fails,
                    // the earlier copies are already saved.
                    var newconc = manager.CopyConcreteToProject(concrete.ID);
                    manager.SaveChanges();
                    ConcreteTypes.Add(newconc);
                }
            }
        }

        private bool ImportConcreteTypeCommandCanExecute
        {
            get { return CanEdit; }
        }
        #endregion

        #endregion

        /// <summary>
        /// Reports the Concrete module to the base class.
        /// </summary>
        public override ModuleType Module
        {
            get
            {
                return ModuleType.Concrete;
            }
        }
    }
}

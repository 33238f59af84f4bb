/*
 * Lists a project's modifications and lets the user add, edit and delete them and manage their
 * attachments through dialogs. The list is fetched from the controller on its first read, and the
 * commands then update it directly. Adding creates the modification through the controller before
 * its dialog opens and deletes it again unless the dialog is confirmed. The attachments command
 * opens an attachments view model built on the selected modification and the same controller,
 * saves through it once the dialog closes, and then disposes it.
 */
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class ModificationsViewModel : ViewModel
    {
        /// <summary>
        /// Creates, loads and deletes modifications, and also serves as the data source for the
        /// attachments view model.
        /// </summary>
        private readonly ProjectsController manager;
        /// <summary>
        /// Project whose modifications are listed and to which new ones are attached.
        /// </summary>
        private readonly Project currentProject;

        public ModificationsViewModel(ProjectsController manager, Project project)
        {
            this.manager = manager;
            this.currentProject = project;
        }

        /// <summary>
        /// Null until Modifications is first read.
        /// </summary>
        private ObservableCollection<Modification> modifications;

        public ObservableCollection<Modification> Modifications
        {
            get
            {
                // Queries the controller once; later reads return this same collection.
                if (modifications == null) modifications = new ObservableCollection<Modification>(manager.GetModifications(this.currentProject));
                return modifications;
            }
        }

        private Modification currentModification;

        /// <summary>
        /// Edit, delete and attachments commands all require this to be non-null.
        /// </summary>
        public Modification CurrentModification
        {
            get { return currentModification; }
            set
            {
                // Notifies only on an actual change.
                if (currentModification != value)
                {
                    currentModification = value;
                    OnPropertyChanged(() => CurrentModification);
                }
            }
        }

        #region AddModificationCommand

        private ICommand addModificationCommand;

        public ICommand AddModificationCommand
        {
            get
            {
                if (addModificationCommand == null)
                {
                    addModificationCommand = new ActionCommand(
                        param => { this.AddModificationCommandExecute(); },
                        param => { return this.AddModificationCommandCanExecute; });
                }
                return addModificationCommand;
            }
        }

        /// <summary>
        /// A null from AddModification skips the dialog entirely. Only a result of exactly true
        /// keeps the new modification, adds it to the list and selects it; false or null deletes it
        /// through the controller again.
        /// </summary>
        private void AddModificationCommandExecute()
        {
            var modification = this.manager.AddModification(this.currentProject);
            if (modification != null)
            {
                var vm = new ModificationViewModel(modification);
                if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
                {
                    this.Modifications.Add(modification);
                    // Selected after it is added, so the selection points at an item in the bound
                    // list.
                    this.CurrentModification = modification;
                }
                else
                {
                    this.manager.DeleteModification(modification);
                }
            }
        }

        /// <summary>
        /// Always true, so adding is available even with nothing selected.
        /// </summary>
        private bool AddModificationCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        #endregion //AddModificationCommand

        #region DeleteModificationCommand

        private ICommand deleteModificationCommand;

        public ICommand DeleteModificationCommand
        {
            get
            {
                if (deleteModificationCommand == null)
                {
                    deleteModificationCommand = new ActionCommand(
                        param => { this.DeleteModificationCommandExecute(); },
                        param => { return this.DeleteModificationCommandCanExecute; });
                }
                return deleteModificationCommand;
            }
        }

        /// <summary>
        /// Deletes through the controller, then drops the item from the displayed list; the guard
        /// below ensures a selection exists.
        /// </summary>
        private void DeleteModificationCommandExecute()
        {
            var modification = CurrentModification;
            this.manager.DeleteModification(modification);
            this.Modifications.Remove(modification);
        }

        private bool DeleteModificationCommandCanExecute
        {
            get
            {
                return CurrentModification != null;
            }
        }

        #endregion //DeleteModificationCommand

        #region EditModificationCommand

        private ICommand editModificationCommand;

        public ICommand EditModificationCommand
        {
            get
            {
                if (editModificationCommand == null)
                {
                    editModificationCommand = new ActionCommand(
                        param => { this.EditModificationCommandExecute(); },
                        param => { return this.EditModificationCommandCanExecute; });
                }
                return editModificationCommand;
            }
        }

        /// <summary>
        /// The dialog works on the selected modification itself; its result is not checked here.
        /// </summary>
        private void EditModificationCommandExecute()
        {
            var vm = new ModificationViewModel(CurrentModification);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }

        /// <summary>
        /// Without a selection there is nothing to edit.
        /// </summary>
        private bool EditModificationCommandCanExecute
        {
            get
            {
                return (this.CurrentModification != null);
            }
        }

        #endregion

        #region EditModificationAttachmentsCommand

        private ICommand editModificationAttachmentsCommand;

        public ICommand EditModificationAttachmentsCommand
        {
            get
            {
                if (editModificationAttachmentsCommand == null)
                {
                    editModificationAttachmentsCommand = new ActionCommand(
                        param => { this.EditModificationAttachmentsCommandExecute(); },
                        param => { return this.EditModificationAttachmentsCommandCanExecute; });
                }
                return editModificationAttachmentsCommand;
            }
        }

        private void EditModificationAttachmentsCommandExecute()
        {
            // The using block disposes the attachments view model after the save, and also if the
            // dialog or the save throws.
            using (var vm = new AttachmentsViewModel<Modification, ModificationAttachment>(this.CurrentModification, this.manager))
            {
                ViewFactory.Instance.CreateView(vm).ShowDialog();
                // Runs whatever the dialog returns.
                vm.SaveChanges();
            }
        }

        /// <summary>
        /// Attachments belong to a modification, so one must be selected.
        /// </summary>
        private bool EditModificationAttachmentsCommandCanExecute
        {
            get
            {
                return this.CurrentModification != null;
            }
        }

        #endregion //EditModificationAttachmentsCommand
    }
}

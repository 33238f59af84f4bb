/*
 * Reports three setup flags for a project: whether it has company assignments, WBS items and
 * report templates. It offers two dialogs that can change them. Each flag is computed in the
 * constructor and recomputed only after its dialog is confirmed and saved. Because the flags have
 * private setters that do not notify, the commands raise the change notifications themselves.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class ProjectSetupViewModel : ViewModel
    {
        /// <summary>
        /// Only the ID is kept, and the assignments dialog is built from it.
        /// </summary>
        private readonly int projectID;

        public ProjectSetupViewModel(Project project)
        {
            this.projectID = project.ID;
            // Count() > 0 is true when there is at least one item. For example, 0 WBS items and 2
            // report templates give LevelsAdded false and LogosAdded true.
            this.AssignmentsAdded = project.ProjectCompanies.Count() > 0;
            this.LevelsAdded = project.WBSItems.Count() > 0;
            this.LogosAdded = project.ReportTemplates.Count() > 0;
        }

        public bool LevelsAdded { get; private set; }
        public bool AssignmentsAdded { get; private set; }
        public bool LogosAdded { get; private set; }

        private ICommand editProjectOptionsCommand;

        public ICommand EditProjectOptionsCommand
        {
            get
            {
                if (editProjectOptionsCommand == null)
                {
                    editProjectOptionsCommand = new ActionCommand(
                        param => { this.editProjectOptionsCommandExecute(); },
                        param => { return this.editProjectOptionsCommandCanExecute; });
                }
                return editProjectOptionsCommand;
            }
        }

        /// <summary>
        /// The options view model is constructed without this project, and the two flags are
        /// recomputed from its CurrentProject after saving. A result other than true leaves both
        /// flags untouched. The using block disposes the view model once the dialog closes.
        /// </summary>
        private void editProjectOptionsCommandExecute()
        {
            using (var vm = new ProjectOptionsViewModel())
            {
                if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
                {
                    vm.SaveChanges();
                    // Read after SaveChanges so the counts reflect the saved state;
                    // AssignmentsAdded is not touched by this dialog.
                    this.LevelsAdded = vm.CurrentProject.WBSItems.Count() > 0;
                    this.LogosAdded = vm.CurrentProject.ReportTemplates.Count() > 0;
                    this.OnPropertyChanged(() => LevelsAdded);
                    this.OnPropertyChanged(() => LogosAdded);
                }
            }

        }

        /// <summary>
        /// Always enabled.
        /// </summary>
        private bool editProjectOptionsCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand editAssignmentsCommand;

        public ICommand EditAssignmentsCommand
        {
            get
            {
                if (editAssignmentsCommand == null)
                {
                    editAssignmentsCommand = new ActionCommand(
                        param => { this.editAssignmentsCommandExecute(); },
                        param => { return this.editAssignmentsCommandCanExecute; });
                }
                return editAssignmentsCommand;
            }
        }

        /// <summary>
        /// Builds the dialog from the stored ID. Only on a result of exactly true is the data saved
        /// and AssignmentsAdded recomputed from the dialog's company list and announced.
        /// </summary>
        private void editAssignmentsCommandExecute()
        {
            var vm = new ProjectAssignmentsViewModel(this.projectID);
            if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
            {
                vm.SaveChanges();
                this.AssignmentsAdded = vm.ProjectCompanies.Count() > 0;
                this.OnPropertyChanged(() => AssignmentsAdded);
            }
        }

        /// <summary>
        /// Always enabled.
        /// </summary>
        private bool editAssignmentsCommandCanExecute
        {
            get
            {
                return true;
            }
        }
    }
}

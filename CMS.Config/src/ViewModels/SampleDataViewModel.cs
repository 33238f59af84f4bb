/*
 * Collects counts for sample data and hands them to a SampleController opened on the given
 * connection. Each command runs its work with Task.Run. The work sets ProgressVisible for as long
 * as the controller is busy, and both commands' can-execute checks return false while it is set.
 * The controller reports through OnProgress, which forwards the text and the percent to bindable
 * properties. General sample data can create projects, so that path reloads ProjectList
 * afterwards; the project path then adds daily reports and deficiencies to the one project chosen
 * in SelectedProject.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using CMS.Config.Controllers;
using CMS.DB;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.Config.ViewModels
{
    /// <summary>
    /// Adds sample data to a database: projects, opportunities, companies, employees and their
    /// assignments, or daily reports and deficiencies of one project. The work runs in the
    /// background and reports its progress.
    /// </summary>
    public class SampleDataViewModel : ViewModel
    {
        #region Members

        private readonly SampleController controller;
        private double progress;
        private string progressText;
        private bool progressVisible;
        private List<Project> projectList;

        #endregion Members

        #region Public Constructors

        public SampleDataViewModel(DatabaseConnection connection)
        {
            // The controller is built once and shared by the constructor, both commands and the
            // reload after adding data.
            controller = new SampleController(connection);
            projectList = controller.GetProjects();
            // Task.Run keeps the generation off the calling thread, so the property change
            // notifications raised during the work come from a worker thread.
            AddSampleDataCommand = new ActionCommand(() => Task.Run(AddSampleData), () => !ProgressVisible);
            // Project sample data also needs a chosen project, because the controller adds the
            // reports and deficiencies to SelectedProject.
            AddProjectSampleDataCommand = new ActionCommand(() => Task.Run(AddProjectSampleData), () => !ProgressVisible && SelectedProject != null);
        }

        #endregion Public Constructors

        #region Properties

        public int Projects { get; set; } = 10;
        public int Opportunities { get; set; } = 10;
        public int Companies { get; set; } = 20;
        public int Employees { get; set; } = 50;
        public int ProjectAssignments { get; set; } = 20;

        /// <summary>
        /// Gets the projects sample data can be added to.
        /// </summary>
        public List<Project> ProjectList
        {
            get => projectList;
            private set
            {
                projectList = value;
                OnPropertyChanged();
            }
        }

        public Project SelectedProject { get; set; }
        public int DailyReports { get; set; } = 20;
        public int Deficiencies { get; set; } = 20;

        /// <summary>
        /// Gets the progress in percent.
        /// </summary>
        public double Progress
        {
            get => progress;
            private set
            {
                progress = value;
                OnPropertyChanged();
            }
        }

        public string ProgressText
        {
            get => progressText;
            private set
            {
                progressText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets whether sample data is being added.
        /// </summary>
        public bool ProgressVisible
        {
            get => progressVisible;
            private set
            {
                progressVisible = value;
                OnPropertyChanged();
            }
        }

        public ICommand AddSampleDataCommand { get; }
        public ICommand AddProjectSampleDataCommand { get; }

        #endregion Properties

        #region Methods

        internal void AddSampleData()
        {
            ProgressVisible = true;
            controller.AddSampleData(Projects, Opportunities, Companies, Employees, ProjectAssignments, OnProgress);
            // General sample data can add projects, so the list is read again to offer them for
            // project sample data.
            ProjectList = controller.GetProjects();
            ProgressVisible = false;
        }

        internal void AddProjectSampleData()
        {
            ProgressVisible = true;
            controller.AddSampleData(SelectedProject, DailyReports, Deficiencies, OnProgress);
            ProgressVisible = false;
        }

        /// <summary>
        /// Passed to the controller as its progress callback: text is the current step and value
        /// the percent shown by Progress.
        /// </summary>
        private void OnProgress(string text, double value)
        {
            ProgressText = text;
            Progress = value;
        }

        #endregion Methods
    }
}

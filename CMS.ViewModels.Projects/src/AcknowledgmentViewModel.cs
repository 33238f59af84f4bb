/*
 * View model for reviewing the current user's performances in the latest performance month. The
 * constructor fetches that month once through the projects controller, and the month's lock state
 * decides through CanEdit whether the complete-all command is enabled. The performance list is
 * loaded lazily on first read and cached. Completing all marks every loaded performance as
 * verified in memory.
 */
using CMS.Controllers;
using CMS.Controllers.Projects;
using CMS.Infrastructure;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class AcknowledgmentViewModel : DBViewModelBase<CMSContext>
    {
        private ObservableCollection<Performance> performances;
        private Performance currentPerformance;        

        public AcknowledgmentViewModel() : base(new ProjectsController(UserSession.Instance.UserName))
        {
            // Read once here; the property has no setter, so CanEdit and the list stay tied to
            // this month for the view model's lifetime.
            CurrentPerformanceMonth = Manager.GetLastPerformanceMonth();
            CompleteAllCommand = new ActionCommand((object param) => this.CompleteAllCommandExecute(), (object param) => this.CompleteAllCommandCanExecute);
        }

        /// <summary>
        /// Casts the base class's controller back to the ProjectsController passed in the
        /// constructor, so projects-specific queries are reachable.
        /// </summary>
        protected ProjectsController Manager
        {
            get { return manager as ProjectsController; }
        }

        /// <summary>
        /// Gets the open current performance monht if any.
        /// </summary>
        #region -=[ CurrentPerformanceMonth ]=-


        public PerformanceMonth CurrentPerformanceMonth
        {
            get;
        }

        /// <summary>
        /// False when no month exists or the month is locked, which disables editing.
        /// </summary>
        public bool CanEdit => CurrentPerformanceMonth != null && !CurrentPerformanceMonth.Locked;

        #endregion


        /// <summary>
        /// Gets the performance for the CurrentPerformanceMonth
        /// </summary>
        #region -=[ Performances ]=-


        public ObservableCollection<Performance> Performances
        {
            get
            {
                // Stays null while there is no current month, and the controller is queried only
                // once; later reads reuse the cached collection.
                if (performances == null && CurrentPerformanceMonth != null)
                {
                    performances = new ObservableCollection<Performance>(Manager.GetMyPerformances());
                }
                return performances;
            } 
        }

        #endregion

		/// <summary>
		/// Gets or sets the selected current performance.
		/// </summary>
		#region -=[ CurrentPerformance ]=-

		public Performance CurrentPerformance
		{
			get
			{
                return currentPerformance;
			}
			set
			{
				if (currentPerformance != value)
				{
					currentPerformance = value;
					OnPropertyChanged(() => CurrentPerformance);					
				}
			}
		}
		
		#endregion


        public ICommand CompleteAllCommand { get; }

        private void CompleteAllCommandExecute()
        {
            // The command is enabled only when CanEdit holds, which requires a current month, so
            // the list has been loaded by this point.
            foreach (Performance performance in Performances)
            {
                performance.Verified = true;
            }
        }

        private bool CompleteAllCommandCanExecute => CanEdit;
    }
}

/*
 * Shows time performances with filters on project, employee and an inclusive from/to day range,
 * and keeps the total duration of the visible ones. Performances is loaded lazily from the
 * TimeController and filtered through its collection view. Each filter setter calls DoFilter,
 * which installs the predicate, clears the selection, rebuilds the project and employee choice
 * lists through SetFilters and recomputes TotalDuration. The suspendFilter flag is shared by
 * DoFilter, SetFilters and RemoveFilters, so changing several filter properties in a row does not
 * re-run filtering for each one.
 */
using CMS.Controllers;
using CMS.Controllers.Time;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace CMS.ViewModels.Time
{
    public class PerformanceControlViewModel : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// Holds every loaded performance; which ones appear is decided by the view's Filter.
        /// </summary>
        private ObservableCollection<TimePerformance> performances;
        private TimePerformance currentPerformance;
        /// <summary>
        /// While true, DoFilter returns immediately; it is raised around batches of filter-property
        /// changes.
        /// </summary>
        private bool suspendFilter;
        private ObservableCollection<string> filterProjects;
        private ObservableCollection<Employee> filterEmployees;
        private string selectedFilterProject;
        private Employee selectedFilterEmployee;
        private DateTime? filterFrom;
        private DateTime? filterTo;

        public PerformanceControlViewModel() : base(new TimeController(UserSession.Instance.UserName))
        {
        }

        /// <summary>
        /// Hides the base field so members here get it typed as TimeController; the cast yields it
        /// because the constructor hands the base a TimeController.
        /// </summary>
        protected new TimeController manager
        {
            get { return base.manager as TimeController; }
        }

        public ObservableCollection<TimePerformance> Performances
        {
            // The field is assigned before DoFilter runs because DoFilter reads Performances
            // again; the other order would re-enter this getter endlessly.
            get { if (performances == null) { performances = new ObservableCollection<TimePerformance>(manager.GetAllPerformances()); DoFilter(); } return performances; }
        }

        public TimePerformance CurrentPerformance
        {
            get { return currentPerformance; }
            set
            {
                if (currentPerformance != value)
                {
                    currentPerformance = value;
                    OnPropertyChanged(() => CurrentPerformance);
                }
            }
        }

        public ObservableCollection<string> FilterProjects
        {
            // Starts empty; SetFilters fills it with the distinct non-empty project names found in
            // Performances.
            get { if (filterProjects == null) { filterProjects = new ObservableCollection<string>(); filterProjects.GetView().SortDescriptions.Add(new SortDescription()); } return filterProjects; }
        }

        public string SelectedFilterProject
        {
            get { return selectedFilterProject; }
            set
            {
                if (selectedFilterProject != value)
                {
                    selectedFilterProject = value;
                    OnPropertyChanged(() => SelectedFilterProject);
                    DoFilter();
                }
            }
        }

        public ObservableCollection<Employee> FilterEmployees
        {
            get { if (filterEmployees == null) { filterEmployees = new ObservableCollection<Employee>(); filterEmployees.GetView().SortDescriptions.Add(new SortDescription()); } return filterEmployees; }
        }

        public Employee SelectedFilterEmployee
        {
            get { return selectedFilterEmployee; }
            set
            {
                if (selectedFilterEmployee != value)
                {
                    selectedFilterEmployee = value;
                    OnPropertyChanged(() => SelectedFilterEmployee);
                    DoFilter();
                }
            }
        }

        public DateTime? FilterFrom
        {
            get { return filterFrom; }
            set
            {
                if (filterFrom != value)
                {
                    filterFrom = value;
                    OnPropertyChanged(() => FilterFrom);
                    DoFilter();
                }
            }
        }

        public DateTime? FilterTo
        {
            get { return filterTo; }
            set
            {
                if (filterTo != value)
                {
                    filterTo = value;
                    OnPropertyChanged(() => FilterTo);
                    DoFilter();
                }
            }
        }

        public void SetFilters()
        {
            // Raised so that restoring the selections below does not start DoFilter, which itself
            // calls this method.
            suspendFilter = true;
            // The selections are saved before the lists are cleared so the same values can be
            // reassigned once the lists are rebuilt.
            var project = selectedFilterProject;
            var employee = selectedFilterEmployee;

            FilterProjects.Clear();
            FilterEmployees.Clear();
            // Walks the whole collection, not the filtered view, so the choices are not narrowed
            // by the current filter.
            foreach (var perf in Performances)
            {
                if (!string.IsNullOrEmpty(perf.Project) && !FilterProjects.Contains(perf.Project))
                {
                    FilterProjects.Add(perf.Project);
                }
                if (perf.Day != null && perf.Day.Employee != null && !FilterEmployees.Contains(perf.Day.Employee))
                {
                    FilterEmployees.Add(perf.Day.Employee);
                }
            }

            // These setters notify bindings but do not refilter, since suspendFilter is still
            // true.
            SelectedFilterEmployee = employee;
            SelectedFilterProject = project;
            suspendFilter = false;
        }

        public void RemoveFilters()
        {
            // Clearing four properties with the flag raised avoids four passes; the single
            // DoFilter call below then applies the empty filter.
            suspendFilter = true;
            SelectedFilterEmployee = null;
            SelectedFilterProject = null;
            FilterFrom = null;
            FilterTo = null;
            suspendFilter = false;
            DoFilter();
        }

        private void DoFilter()
        {
            // Returns at once while SetFilters or RemoveFilters holds the flag, which stops the
            // setters they call from refiltering.
            if (suspendFilter) { return; }
            suspendFilter = true;

            var view = Performances.GetView();
            if (view != null)
            {
                // Installs Filter as the view's predicate; the notification for Performances tells
                // bindings to read the collection again.
                view.Filter = Filter;
                OnPropertyChanged(() => Performances);
            }
            suspendFilter = false;

            // The selection is cleared because the previously selected performance may no longer
            // be visible.
            CurrentPerformance = null;
            SetFilters();
            // Runs last so the total is taken over the view once the new filter is in place.
            UpdateTotals();
        }

        /// <summary>
        /// A performance passes only if it matches every filter that is set; a filter left null is
        /// skipped, and anything that is not a TimePerformance is rejected. A performance without a
        /// Day passes the employee and date checks, so only the project filter can hide it. With
        /// FilterFrom and FilterTo both set to the same day, a performance on that day passes,
        /// since both bounds are inclusive.
        /// </summary>
        private bool Filter(object obj)
        {
            if (obj is TimePerformance perf)
            {
                if (SelectedFilterEmployee == null || perf.Day == null || SelectedFilterEmployee == perf.Day.Employee)
                {
                    if (SelectedFilterProject == null || SelectedFilterProject == perf.Project)
                    {
                        if (!FilterFrom.HasValue || perf.Day == null || perf.Day.Day >= FilterFrom.Value)
                        {
                            if (!FilterTo.HasValue || perf.Day == null || perf.Day.Day <= FilterTo.Value)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public TimeSpan TotalDuration { get; private set; }

        private void UpdateTotals()
        {
            var view = Performances.GetView();
            if (view != null)
            {
                // Reset to zero before summing so the previous filter's total does not carry over;
                // if GetView returns null, the old total is kept but still announced.
                TotalDuration = new TimeSpan(0);
                // Enumerates the filtered view, so only visible items count: durations of 1:30 and
                // 2:15 give a total of 3:45.
                foreach (TimePerformance perf in view)
                {
                    TotalDuration += perf.Duration;
                }
            }

            OnPropertyChanged(() => TotalDuration);
           
        }
    }
}

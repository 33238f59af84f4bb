/*
 * Lists working days with filters on month, category and employee, and a current day that defaults
 * to today. Days is loaded lazily from the TimeController and filtered through its collection
 * view. Each filter setter calls DoFilter, which installs the predicate, clears the current day
 * and rebuilds the category and employee choice lists with SetFilters. The month choices come from
 * the controller instead and are not rebuilt. A shared suspendFilter flag lets SetFilters and
 * RemoveFilters change several filter properties without each one refiltering.
 */
using CMS.Controllers;
using CMS.Controllers.Time;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace CMS.ViewModels.Time
{
    public class TimeControlViewModel : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// Holds every loaded day; which ones appear is decided by the view's Filter.
        /// </summary>
        private ObservableCollection<TimeDay> days;
        private TimeDay currentDay;
        private bool suspendFilter;
        private ObservableCollection<DateTime> filterMonths;
        private ObservableCollection<TimeCategory> filterCategories;
        private ObservableCollection<Employee> filterEmployees;
        private DateTime? selectedFilterMonth;
        private TimeCategory selectedFilterCategory;
        private Employee selectedFilterEmployee;
        private List<TimeCategory> categories;

        public TimeControlViewModel() : base(new TimeController(UserSession.Instance.UserName))
        {
        }

        /// <summary>
        /// Retypes the base manager as TimeController; the cast yields it because the constructor
        /// supplies one.
        /// </summary>
        protected new TimeController manager
        {
            get { return base.manager as TimeController; }
        }

        public ObservableCollection<TimeDay> Days
        {
            // Assigned before DoFilter because DoFilter reads Days again; the other order would
            // re-enter this getter endlessly.
            get { if (days == null) { days = new ObservableCollection<TimeDay>(manager.GetAllDays()); DoFilter(); } return days; }
        }

        public TimeDay CurrentDay
        {
            get
            {
                // Falls back only once days are loaded; a read before Days has been touched
                // returns null without loading anything.
                if (currentDay == null && days != null)
                {
                    // After DoFilter clears the selection, the next read picks today's entry again
                    // if the collection holds one, whether or not it passes the filter.
                    if (days.Any(x => x.Day == DateTime.Today))
                    {
                        currentDay = days.First(x => x.Day == DateTime.Today);
                    }
                }

                return currentDay;
            }
            set
            {
                if (currentDay != value)
                {
                    currentDay = value;
                    OnPropertyChanged(() => CurrentDay);
                }
            }
        }

        /// <summary>
        /// The categories a day can be given.
        /// </summary>
        public List<TimeCategory> Categories
        {
            get { if (categories == null) { categories = manager.GetTimeCategories(); } return categories; }
        }

        public ObservableCollection<DateTime> FilterMonths
        {
            // Unlike the other choice lists, this one is taken from the controller once, and
            // SetFilters leaves it alone.
            get { if (filterMonths == null) { filterMonths = new ObservableCollection<DateTime>(manager.GetAllMonths()); } return filterMonths; }
        }

        public DateTime? SelectedFilterMonth
        {
            get { return selectedFilterMonth; }
            set
            {
                if (selectedFilterMonth != value)
                {
                    selectedFilterMonth = value;
                    OnPropertyChanged(() => SelectedFilterMonth);
                    DoFilter();
                }
            }
        }

        public ObservableCollection<TimeCategory> FilterCategories
        {
            // Starts empty; SetFilters fills it with the distinct categories found on the loaded
            // days.
            get { if (filterCategories == null) { filterCategories = new ObservableCollection<TimeCategory>(); filterCategories.GetView().SortDescriptions.Add(new SortDescription()); } return filterCategories; }
        }

        public TimeCategory SelectedFilterCategory
        {
            get { return selectedFilterCategory; }
            set
            {
                if (selectedFilterCategory != value)
                {
                    selectedFilterCategory = value;
                    OnPropertyChanged(() => SelectedFilterCategory);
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

        public void SetFilters()
        {
            // Keeps the setters called below from starting DoFilter, which itself calls this
            // method.
            suspendFilter = true;
            // Saved before the lists are cleared so the same selections can be put back once they
            // are rebuilt.
            var employee = SelectedFilterEmployee;
            var month = SelectedFilterMonth;
            var category = SelectedFilterCategory;

            FilterEmployees.Clear();
            FilterCategories.Clear();
            // Iterates all loaded days rather than the filtered view, so the choices are not
            // narrowed by the current filter.
            foreach (var day in Days)
            {
                if (day.Category != null && !FilterCategories.Contains(day.Category))
                {
                    FilterCategories.Add(day.Category);
                }
                if (day.Employee != null && !FilterEmployees.Contains(day.Employee))
                {
                    FilterEmployees.Add(day.Employee);
                }
            }

            SelectedFilterCategory = category;
            SelectedFilterEmployee = employee;
            SelectedFilterMonth = month;
            suspendFilter = false;
        }

        public void RemoveFilters()
        {
            // All three filters are cleared with the flag raised, then one DoFilter call applies
            // the empty filter.
            suspendFilter = true;
            SelectedFilterEmployee = null;
            SelectedFilterCategory = null;
            SelectedFilterMonth = null;
            suspendFilter = false;
            DoFilter();
        }

        private void DoFilter()
        {
            // Returns at once while SetFilters or RemoveFilters holds the flag, which stops their
            // property setters from refiltering.
            if (suspendFilter) { return; }
            suspendFilter = true;

            var view = Days.GetView();
            if (view != null)
            {
                view.Filter = Filter;
                // Tells bindings to read Days again now that the predicate is installed.
                OnPropertyChanged(() => Days);
            }
            suspendFilter = false;

            // Cleared so the CurrentDay getter can choose today's entry afresh under the new
            // filter.
            CurrentDay = null;
            SetFilters();
        }

        /// <summary>
        /// A day passes only if it matches each filter that is set; unset filters are skipped, and
        /// anything that is not a TimeDay is rejected.
        /// </summary>
        private bool Filter(object obj)
        {
            if (obj is TimeDay day)
            {
                if (SelectedFilterEmployee == null || SelectedFilterEmployee == day.Employee)
                {
                    if (SelectedFilterCategory == null || SelectedFilterCategory == day.Category)
                    {
                        if (SelectedFilterMonth.HasValue)
                        {
                            // The range runs from the first to the last day of the selected month,
                            // both inclusive, with the end found as the 1st plus one month minus
                            // one day. For a selected February in a leap year, the bounds are the
                            // 1st and the 29th.
                            return day.Day >= new DateTime(SelectedFilterMonth.Value.Year, SelectedFilterMonth.Value.Month, 1) && day.Day <= new DateTime(SelectedFilterMonth.Value.Year, SelectedFilterMonth.Value.Month, 1).AddMonths(1).AddDays(-1);
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}

/*
 * View model for a monthly time-tracking screen. It holds one month of days loaded from the
 * controller, a selected day, and the performance entries of that day, with commands to change
 * month, edit a day, add, edit or delete performances, record coming and going, open the standards
 * and control dialogs, and print. Days and performances load lazily on first read, and setting a
 * new CurrentDay drops the cached performances so the next read reloads them for that day. Most
 * actions open a modal dialog through ViewFactory and then save through the controller. Edit and
 * admin rights are read once in the constructor and gate the commands from then on.
 */
using CMS.Controllers;
using CMS.Controllers.Reports;
using CMS.Controllers.Time;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


namespace CMS.ViewModels.Time
{
    public class TimeViewModel : CMS.ViewModels.General.ModuleViewModelBase<TimeController>
    {
        #region Fields

        /// <summary>
        /// Cached month of days; stays null until Days is read or a month command runs, and each
        /// month change replaces it with a new collection.
        /// </summary>
        private ObservableCollection<TimeDay> days;
        private TimeDay currentDay;

        /// <summary>
        /// Performances of currentDay; reset to null whenever CurrentDay changes so the
        /// Performances getter reloads them from the controller.
        /// </summary>
        private ObservableCollection<TimePerformance> performances;
        private TimePerformance currentPerformance;

        /// <summary>
        /// Print right taken once at construction; PrintCommandCanExecute also requires at least
        /// one loaded day.
        /// </summary>
        private readonly bool canPrint;
        #endregion

        #region Properties
        public TimeViewModel()
            : base(new TimeController(UserSession.Instance.UserName))
        {
            // The general edit right; the CanExecute of most editing commands (day, performances,
            // coming, standards) builds on this value, so without it the module is read-only apart
            // from month navigation and printing.
            this.GoingCommandCanExecute = this.manager.CanEdit();
            // Admin right; it gates the performance control dialog and, through
            // TimeControlCommandCanExecute, the time control dialog too.
            this.PerformanceControlCommandCanExecute = this.manager.CanEditAsAdmin();

            this.canPrint = this.manager.CanPrint();

            // Each command ignores its parameter, and the CanExecute lambda re-reads its property
            // on every query, so the null checks on CurrentDay and CurrentPerformance take effect
            // as the selection changes.
            this.NextMonthCommand = new ActionCommand((object param) => this.NextMonthCommandExecute(), (object param) => this.NextMonthCommandCanExecute);
            this.PreviousMonthCommand = new ActionCommand((object param) => this.PreviousMonthCommandExecute(), (object param) => this.PreviousMonthCommandCanExecute);
            this.EditDayCommand = new ActionCommand((object param) => this.EditDayCommandExecute(), (object param) => this.EditDayCommandCanExecute);
            this.AddPerformanceCommand = new ActionCommand((object param) => this.AddPerformanceCommandExecute(), (object param) => this.AddPerformanceCommandCanExecute);
            this.DeletePerformanceCommand = new ActionCommand((object param) => this.DeletePerformanceCommandExecute(), (object param) => this.DeletePerformanceCommandCanExecute);
            this.EditPerformanceCommand = new ActionCommand((object param) => this.EditPerformanceCommandExecute(), (object param) => this.EditPerformanceCommandCanExecute);

            this.ComingCommand = new ActionCommand((object param) => this.ComingCommandExecute(), (object param) => this.ComingCommandCanExecute);
            this.GoingCommand = new ActionCommand((object param) => this.GoingCommandExecute(), (object param) => this.GoingCommandCanExecute);
            this.StandardsCommand = new ActionCommand((object param) => this.StandardsCommandExecute(), (object param) => this.StandardsCommandCanExecute);
            this.PerformanceControlCommand = new ActionCommand((object param) => this.PerformanceControlCommandExecute(), (object param) => this.PerformanceControlCommandCanExecute);
            this.TimeControlCommand = new ActionCommand((object param) => this.TimeControlCommandExecute(), (object param) => this.TimeControlCommandCanExecute);
            this.PrintCommand = new ActionCommand((object param) => this.PrintCommandExecute(), (object param) => this.PrintCommandCanExecute);

        }


        public ObservableCollection<TimeDay> Days
        {
            get
            {
                // The first read loads the month of today's date; later months come only from the
                // navigation commands.
                if (this.days == null)
                {
                    this.days = new ObservableCollection<TimeDay>(this.manager.GetDays(DateTime.Today.Month, DateTime.Today.Year));
                }
                return this.days;
            }
        }

        public TimeDay CurrentDay
        {
            get
            {
                // Checks the field, not Days, so before the month is loaded this returns null
                // without loading it. Otherwise, with nothing selected, it picks today's entry
                // when today is in the loaded month; it writes the field directly, so only
                // Performances is announced, not CurrentDay.
                if (this.currentDay == null && this.days != null)
                {
                    if (this.days.Any(x => x.Day == DateTime.Today))
                    {
                        this.currentDay = this.days.First(x => x.Day == DateTime.Today);
                        this.OnPropertyChanged(() => this.Performances);
                    }
                }
                return this.currentDay;
            }
            set
            {
                if (this.currentDay != value)
                {
                    this.currentDay = value;
                    // Cleared before the notifications so bound views that re-read Performances
                    // get the new day's entries.
                    this.performances = null;
                    this.OnPropertyChanged(() => this.CurrentDay);
                    this.OnPropertyChanged(() => this.Performances);
                }
            }
        }

        public ObservableCollection<TimePerformance> Performances
        {
            get
            {
                // With no day selected there is nothing to load, so views bound here get null; the
                // add command's CanExecute also requires a selected day.
                if (this.CurrentDay == null)
                {
                    return null;
                }
                if (this.performances == null)
                {
                    this.performances = new ObservableCollection<TimePerformance>(this.manager.GetPerformances(this.CurrentDay));
                }
                return this.performances;
            }
        }

        public TimePerformance CurrentPerformance
        {
            get
            {
                return this.currentPerformance;
            }
            set
            {
                if (this.currentPerformance != value)
                {
                    this.currentPerformance = value;
                    this.OnPropertyChanged(() => this.CurrentPerformance);
                }
            }
        }

        public override ModuleType Module
        {
            get
            {
                // Also passed to ReportsViewModel when printing.
                return ModuleType.Time;
            }
        }

        #endregion

        #region Commands

        public ICommand NextMonthCommand { get; }

        private void NextMonthCommandExecute()
        {
            // Captured before the collection is replaced, so the same day number can be reselected
            // in the new month.
            DateTime? current = null;
            if (this.CurrentDay != null)
            {
                current = this.CurrentDay.Day;
            }
            // With nothing loaded it falls back to today's month instead of stepping, and current
            // is left as it is.
            if (this.days == null || this.days.Count == 0)
            {
                this.days = new ObservableCollection<TimeDay>(this.manager.GetDays(DateTime.Today.Month, DateTime.Today.Year));
            }
            else
            {
                // The target month is derived from the first loaded day; month 12 wraps to month 1
                // of the next year.
                int month = this.days.First().Day.Month;
                int year = this.days.First().Day.Year;
                month++;
                if (month > 12)
                {
                    month = 1;
                    year++;
                }
                this.days = new ObservableCollection<TimeDay>(this.manager.GetDays(month, year));

                if (current != null)
                {
                    // Keeps the day number and clamps to the month's end: day 31 of month 1 moving
                    // to a month 2 of 28 days gives day 28, while day 15 simply becomes day 15 of
                    // the next month.
                    current = DateTime.DaysInMonth(year, month) < current.Value.Day ? new DateTime(year, month, DateTime.DaysInMonth(year, month)) : current.Value.AddMonths(1);
                }
            }
            // Pending edits are saved before the new selection is applied.
            this.manager.SaveChanges();
            if (current != null)
            {
                // Going through the setter clears the cached performances and raises the
                // notifications; if no day matches, FirstOrDefault sets null, and the getter may
                // then fall back to today.
                this.CurrentDay = (from x in this.Days
                                   where x.Day == current
                                   select x).FirstOrDefault();
            }
            // Days returns the replaced field, so the view shows the new month only after this
            // notification.
            this.OnPropertyChanged(() => this.Days);
        }

        private bool NextMonthCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand PreviousMonthCommand { get; }

        /// <summary>
        /// Mirrors NextMonthCommandExecute one month back: month 0 wraps to 12 of the prior year,
        /// and day 31 of month 3 moving to a month 2 of 28 days is clamped to day 28.
        /// </summary>
        private void PreviousMonthCommandExecute()
        {
            DateTime? current = null;
            if (this.CurrentDay != null)
            {
                current = this.CurrentDay.Day;
            }

            if (this.days == null || this.days.Count == 0)
            {
                this.days = new ObservableCollection<TimeDay>(this.manager.GetDays(DateTime.Today.Month, DateTime.Today.Year));
            }
            else
            {
                int month = this.days.First().Day.Month;
                int year = this.days.First().Day.Year;
                month--;
                if (month <= 0)
                {
                    month = 12;
                    year--;
                }
                this.days = new ObservableCollection<TimeDay>(this.manager.GetDays(month, year));

                if (current != null)
                {
                    current = DateTime.DaysInMonth(year, month) < current.Value.Day ? new DateTime(year, month, DateTime.DaysInMonth(year, month)) : current.Value.AddMonths(-1);
                }
            }
            this.manager.SaveChanges();
            if (current != null)
            {
                this.CurrentDay = (from x in this.Days
                                   where x.Day == current
                                   select x).FirstOrDefault();
            }
            this.OnPropertyChanged(() => this.Days);
        }

        private bool PreviousMonthCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand EditDayCommand { get; }

        private void EditDayCommandExecute()
        {
            // Changes are saved whatever the dialog returns, then the Days view is refreshed so
            // rows whose values changed are redrawn.
            DayViewModel day = new DayViewModel(this.manager, this.CurrentDay);
            ViewFactory.Instance.CreateView(day, true).ShowDialog();
            this.manager.SaveChanges();
            this.Days.GetView().Refresh();
        }

        private bool EditDayCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute && this.CurrentDay != null;
            }
        }

        public ICommand AddPerformanceCommand { get; }

        private void AddPerformanceCommandExecute()
        {
            // A project must be chosen first; the performance is then created in the controller
            // before its detail dialog opens, so the dialog edits the real entry.
            SelectProjectViewModel selectViewModel = new SelectProjectViewModel(this.manager.GetProjects(), false, null);
            if (ViewFactory.Instance.CreateView(selectViewModel, true).ShowDialog() == true && selectViewModel.SelectedProject != null)
            {
                TimePerformance performance = this.manager.AddPerformance(this.CurrentDay, selectViewModel.SelectedProject);
                PerformanceViewModel performanceViewModel = new PerformanceViewModel(performance);
                if (ViewFactory.Instance.CreateView(performanceViewModel, true).ShowDialog() == true)
                {
                    bool timeIsCorrect = true;
                    foreach (TimePerformance p in this.Performances)
                    {
                        // Flags another entry that is running at the new start or at the new end.
                        // For example, an entry from 8:00 to 10:00 and a new one from 9:00 to
                        // 11:00 hit the first clause. Because the comparisons are strict, an end
                        // at 10:00 and a start at 10:00 do not count.
                        if (p != performance && ((p.Start < performance.Start && p.End > performance.Start) || (p.Start < performance.End && p.End > performance.End)))
                        {
                            timeIsCorrect = false;
                        }
                    }
                    if (!timeIsCorrect)
                    {
                        // An overlap only warns; the entry is still added, selected and saved.
                        UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageTimePerformanceError, MessageType.Warning, false);
                    }
                    // Added to the cached collection by hand, since the cache is not reloaded
                    // here.
                    this.Performances.Add(performance);
                    this.CurrentPerformance = performance;
                }
                else
                {
                    // A cancelled dialog removes the entry created above, and the SaveChanges
                    // below persists that removal.
                    this.manager.DeletePerformance(performance);
                }
                this.manager.SaveChanges();
            }
        }

        private bool AddPerformanceCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute && this.CurrentDay != null;
            }
        }

        public ICommand DeletePerformanceCommand { get; }

        private void DeletePerformanceCommandExecute()
        {
            // Deleted in the controller and saved before it is dropped from the cached list; no
            // confirmation is asked.
            TimePerformance performance = this.CurrentPerformance;
            this.manager.DeletePerformance(performance);
            this.manager.SaveChanges();
            this.Performances.Remove(performance);
        }

        private bool DeletePerformanceCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute && this.CurrentPerformance != null;
            }
        }

        public ICommand EditPerformanceCommand { get; }

        private void EditPerformanceCommandExecute()
        {
            TimePerformance performance = this.CurrentPerformance;
            // The same entry object is edited in place by the dialog, so the overlap check below
            // sees the new times.
            PerformanceViewModel performanceViewModel = new PerformanceViewModel(this.CurrentPerformance);
            if (ViewFactory.Instance.CreateView(performanceViewModel, true).ShowDialog() == true)
            {
                bool timeIsCorrect = true;
                foreach (TimePerformance p in this.Performances)
                {
                    if (p != performance && ((p.Start < performance.Start && p.End > performance.Start) || (p.Start < performance.End && p.End > performance.End)))
                    {
                        timeIsCorrect = false;
                    }
                }
                if (!timeIsCorrect)
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageTimePerformanceError, MessageType.Warning, false);
                }
                this.manager.SaveChanges();
            }
            else
            {
                // On cancel the entry is handed to RefreshPerformance instead of being saved.
                this.manager.RefreshPerformance(performance);
            }
        }

        private bool EditPerformanceCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute && this.CurrentPerformance != null;
            }
        }

        public ICommand ComingCommand { get; }

        private void ComingCommandExecute()
        {
            this.manager.SetComing();
            // Uses the view model's own SaveChanges rather than the controller's, like
            // GoingCommandExecute.
            this.SaveChanges();
        }

        private bool ComingCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute;
            }
        }

        public ICommand GoingCommand { get; }

        private void GoingCommandExecute()
        {
            this.manager.SetGoing();
            this.SaveChanges();
        }

        /// <summary>
        /// A get-only property set in the constructor; it is never re-evaluated while this view
        /// model lives.
        /// </summary>
        private bool GoingCommandCanExecute { get; }

        public ICommand StandardsCommand { get; }

        private void StandardsCommandExecute()
        {
            StandardsViewModel standards = new StandardsViewModel(this.manager);
            // Changes from the standards dialog are saved only when it returns true.
            if (ViewFactory.Instance.CreateView(standards, true).ShowDialog() == true)
            {
                this.manager.SaveChanges();
            }
        }

        private bool StandardsCommandCanExecute
        {
            get
            {
                return this.GoingCommandCanExecute;
            }
        }

        public ICommand PerformanceControlCommand { get; }

        private void PerformanceControlCommandExecute()
        {
            // The control dialog has its own view model and saves through it after closing,
            // whatever the dialog result.
            PerformanceControlViewModel control = new PerformanceControlViewModel();
            ViewFactory.Instance.CreateView(control, true).ShowDialog();
            control.SaveChanges();
        }

        private bool PerformanceControlCommandCanExecute { get; }

        public ICommand TimeControlCommand { get; }

        private void TimeControlCommandExecute()
        {
            TimeControlViewModel vm = new TimeControlViewModel();
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            vm.SaveChanges();
        }

        private bool TimeControlCommandCanExecute
        {
            get
            {
                // Time control shares the admin right of performance control.
                return this.PerformanceControlCommandCanExecute;
            }
        }

        public ICommand PrintCommand { get; }

        private void PrintCommandExecute()
        {
            // The report gets a copy of the loaded days and an empty filter array, and the
            // ReportsViewModel is disposed after its dialog closes. The days field is safe to copy
            // here because PrintCommandCanExecute reads Days, which loads it.
            using (ReportsViewModel vm = new ReportsViewModel(this.Module, new TimeReportController(this.manager, new List<TimeDay>(this.days), new IUserControlFilter[0])))
            {
                vm.StartProgress += (sender, args) => this.OnProgressStart();
                vm.EndProgress += (sender, args) => this.OnProgressEnd();
                // Report progress events are forwarded to this module's progress hooks, with the
                // progress value converted to int.
                vm.Progress += (sender, args) => this.OnProgress(Convert.ToInt32(args.Progress));
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Reading Days here can trigger the first load of the month.
                return this.canPrint && this.Days.Count > 0;
            }
        }
        #endregion

        #region Methods
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            // Builds four ribbon groups whose buttons reuse the command instances made in the
            // constructor, so each command's CanExecute controls whether its button is enabled.
            List<GroupDefinition> groupDefinitions = new List<GroupDefinition>();
            groupDefinitions.Add(new GroupDefinition(CMS.ResX.CMS.Time, "Time",
                new ButtonDefinition(CMS.ResX.CMS.PreviousMonth, this.PreviousMonthCommand, "ArrowLeft", RibbonItemSize.Default, CMS.ResX.CMS.PreviousMonthTooltip),
                new ButtonDefinition(CMS.ResX.CMS.NextMonth, this.NextMonthCommand, "ArrowRight", RibbonItemSize.Default, CMS.ResX.CMS.NextMonthTooltip),
                new ButtonDefinition(CMS.ResX.CMS.EditDay ,this.EditDayCommand, "Edit", RibbonItemSize.Default, CMS.ResX.CMS.EditDayTooltip),
                new ButtonDefinition(CMS.ResX.CMS.AddPerformance, this.AddPerformanceCommand,"Add", RibbonItemSize.Default, CMS.ResX.CMS.AddPerformanceTooltip),
                new ButtonDefinition(CMS.ResX.CMS.RemovePerformance, this.DeletePerformanceCommand, "Delete", RibbonItemSize.Default, CMS.ResX.CMS.RemovePerformanceTooltip),
                new ButtonDefinition(CMS.ResX.CMS.EditPerformance, this.EditPerformanceCommand, "Edit", RibbonItemSize.Default, CMS.ResX.CMS.EditPerformanceTooltip),
                new ButtonDefinition(CMS.ResX.CMS.Coming, this.ComingCommand, "Enter", RibbonItemSize.Default, CMS.ResX.CMS.ComingTooltip),
                new ButtonDefinition(CMS.ResX.CMS.Going, this.GoingCommand, "Exit", RibbonItemSize.Default, CMS.ResX.CMS.GoingTooltip)));
            groupDefinitions.Add(new GroupDefinition(CMS.ResX.CMS.Controlling, "Calendar",
                new ButtonDefinition(CMS.ResX.CMS.TimeControl, this.TimeControlCommand, "Calendar", RibbonItemSize.Default, CMS.ResX.CMS.TimeControlTooltip),
                new ButtonDefinition(CMS.ResX.CMS.PerformanceControl, this.PerformanceControlCommand, "Performance", RibbonItemSize.Default, CMS.ResX.CMS.PerformanceControlTooltip)));
            groupDefinitions.Add(new GroupDefinition(CMS.ResX.CMS.Data, "Database",
                new ButtonDefinition(CMS.ResX.CMS.Options, this.StandardsCommand, "Options", RibbonItemSize.Default, CMS.ResX.CMS.OptionsTooltip)));
            groupDefinitions.Add(new GroupDefinition(CMS.ResX.CMS.Print, "Printer",
                new ButtonDefinition(CMS.ResX.CMS.Reports, this.PrintCommand, "Printer", RibbonItemSize.Default, CMS.ResX.CMS.ReportsTooltip)
                ));
            return groupDefinitions;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.Time
{
    /// <summary>
    /// The time module: the days of the user's time sheet with coming and going and their
    /// categories, the hours booked on projects, the standard times a new day starts from, and the
    /// control of everybody's days and bookings.
    /// </summary>
    public class TimeController : GeneralController
    {
        public TimeController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public TimeController(string userName) : base(userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.TimeEdit);
        }

        public bool CanEditAsAdmin()
        {
            return HasRight(Rights.TimeEditAsAdmin);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.TimePrint);
        }
        #endregion

        #region Days
        /// <summary>
        /// The days of the month of the user's employee, one for each date: a missing day is added
        /// with the category, break and required work of the standard of its weekday, and saved
        /// with the caller's next save. None when the user has no employee.
        /// </summary>
        public List<TimeDay> GetDays(int month, int year)
        {
            var result = new List<TimeDay>();
            var employee = GetEmployee();
            if (employee == null)
            {
                return result;
            }
            var first = new DateTime(year, month, 1);
            var next = first.AddMonths(1);
            // The stored days join the context's local days, where days added before are too.
            Executor.GetList(from TimeDay x in context.TimeDays where x.Employee.ID == employee.ID && x.Day >= first && x.Day < next select x);
            var standards = GetTimeStandards();
            for (var date = first; date < next; date = date.AddDays(1))
            {
                result.Add(context.TimeDays.Local.FirstOrDefault(x => x.Employee == employee && x.Day == date) ?? AddDay(employee, date, standards));
            }
            return result;
        }

        private TimeDay AddDay(Employee employee, DateTime date, List<TimeStandard> standards)
        {
            var standard = standards.First(x => x.DayOfWeek == (int)date.DayOfWeek);
            var item = new TimeDay()
            {
                Employee = employee,
                Day = date,
                Category = standard.Category,
                BreakTicks = standard.BreakTicks,
                RequiredWork = standard.RequiredWork
            };
            context.TimeDays.Add(item);
            return item;
        }

        /// <summary>
        /// Stamps the time now as the user's arrival today.
        /// </summary>
        public void SetComing()
        {
            var day = GetToday();
            if (day != null)
            {
                day.Start = DateTime.Now;
            }
        }

        /// <summary>
        /// Stamps the time now as the user's departure today.
        /// </summary>
        public void SetGoing()
        {
            var day = GetToday();
            if (day != null)
            {
                day.End = DateTime.Now;
            }
        }

        private TimeDay GetToday()
        {
            var today = DateTime.Today;
            return GetDays(today.Month, today.Year).FirstOrDefault(x => x.Day == today);
        }
        #endregion

        #region Performances
        public List<TimePerformance> GetPerformances(TimeDay day)
        {
            var query = (from TimePerformance x in context.TimePerformances where x.Day.ID == day.ID orderby x.StartTicks select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// A booking of the day on the project; added, not saved.
        /// </summary>
        public TimePerformance AddPerformance(TimeDay day, Project project)
        {
            var item = new TimePerformance()
            {
                Day = day,
                Project = project.Name
            };
            context.TimePerformances.Add(item);
            return item;
        }

        public void DeletePerformance(TimePerformance item)
        {
            this.DeleteItem(item, context.TimePerformances);
        }

        public void RefreshPerformance(TimePerformance item)
        {
            this.RefreshItem(item, context.TimePerformances);
        }
        #endregion

        #region Standards
        /// <summary>
        /// The standard of the user's employee for each weekday, Monday first; a weekday without
        /// one gets an empty standard, saved with the caller's next save. None when the user has no
        /// employee.
        /// </summary>
        public List<TimeStandard> GetTimeStandards()
        {
            var result = new List<TimeStandard>();
            var employee = GetEmployee();
            if (employee == null)
            {
                return result;
            }
            Executor.GetList(from TimeStandard x in context.TimeStandards where x.Employee.ID == employee.ID select x);
            for (var i = 1; i <= 7; i++)
            {
                var dayOfWeek = i % 7;
                var item = context.TimeStandards.Local.FirstOrDefault(x => x.Employee == employee && x.DayOfWeek == dayOfWeek);
                if (item == null)
                {
                    item = new TimeStandard() { Employee = employee, DayOfWeek = dayOfWeek };
                    context.TimeStandards.Add(item);
                }
                result.Add(item);
            }
            return result;
        }
        #endregion

        #region Control
        /// <summary>
        /// The days of all employees by day.
        /// </summary>
        public List<TimeDay> GetAllDays()
        {
            var query = (from TimeDay x in context.TimeDays.Include(i => i.Employee).Include(i => i.Category) orderby x.Day select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The bookings of all employees by day and start.
        /// </summary>
        public List<TimePerformance> GetAllPerformances()
        {
            var query = (from TimePerformance x in context.TimePerformances.Include(i => i.Day.Employee) orderby x.Day.Day, x.StartTicks select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The first day of each month that has days, oldest first.
        /// </summary>
        public List<DateTime> GetAllMonths()
        {
            var days = Executor.GetList(from TimeDay x in context.TimeDays select x.Day);
            return days.Select(x => new DateTime(x.Year, x.Month, 1)).Distinct().OrderBy(x => x).ToList();
        }
        #endregion
    }
}

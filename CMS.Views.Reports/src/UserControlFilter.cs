using System;
using System.Collections.Generic;
using System.Windows.Controls;
using CMS.Controllers.Reports;
using CMS.Model;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Base of the filter controls shown with a report: the control lets the user narrow the
    /// report's items, for the module and report data types it lists.
    /// </summary>
    public abstract class UserControlFilter : UserControl, IUserControlFilter
    {
        /// <summary>
        /// Whether the item stays in the report.
        /// </summary>
        public abstract bool PassesFilter<T>(T item);

        /// <summary>
        /// The module and report data types the filter applies to.
        /// </summary>
        public abstract IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes { get; }

        /// <summary>
        /// Whether a date lies in the range a filter's date pickers give; a date the item lacks and
        /// a bound the user left empty don't narrow.
        /// </summary>
        protected static bool InRange(DateTime? date, DatePicker from, DatePicker to)
        {
            return !date.HasValue || ((!from.SelectedDate.HasValue || date.Value.Date >= from.SelectedDate.Value.Date) && (!to.SelectedDate.HasValue || date.Value.Date <= to.SelectedDate.Value.Date));
        }
    }
}

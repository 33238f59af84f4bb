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
    }
}

using System;
using System.Collections.Generic;
using CMS.Model;

namespace CMS.Controllers.Reports
{
    /// <summary>Filter interface for UserControlFilter</summary>
    public interface IUserControlFilter
    {
        /// <summary>Passeses the filter.</summary>
        bool PassesFilter<T>(T item);

        /// <summary>Gets the module data types.</summary>
        IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes { get; }
    }
}

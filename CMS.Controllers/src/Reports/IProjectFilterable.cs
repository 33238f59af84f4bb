using System;

namespace CMS.Controllers.Reports
{
    /// <summary> Filterable interface for filtering collections of projects</summary>
    public interface IProjectFilterable
    {
        /// <summary>
        /// Null leaves that date unfiltered.
        /// </summary>
        DateTime? AwardDate { get; set; }

        DateTime? ContractualStartDate { get; set; }
    }
}

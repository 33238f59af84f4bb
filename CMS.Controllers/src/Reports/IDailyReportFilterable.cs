using System;
namespace CMS.Controllers.Reports
{
    /// <summary>IDailyReportFilterable interface</summary>
    public interface IDailyReportFilterable
    {
        /// <summary>Gets or sets the day.</summary>
        DateTime Day { get; set; }
    }
}

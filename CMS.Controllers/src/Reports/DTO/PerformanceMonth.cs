using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// The performance of the projects in one month.
    /// </summary>
    public class PerformanceMonth
    {
        public string Month { get; set; }

        public List<Performance> Performances { get; set; }
    }
}

/*
 * One quality check list for the reports, with phase, trade, checker and dates as text. Items
 * nests its check items and IsMatrix flags the matrix form.
 */
using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A check list with its items.
    /// </summary>
    public class QCList
    {
        public string Name { get; set; }

        public string Phase { get; set; }

        public string Trade { get; set; }

        public string CheckedBy { get; set; }

        public bool IsMatrix { get; set; }

        public string CreatedOn { get; set; }

        public string ModifiedOn { get; set; }

        public List<QCItem> Items { get; set; }
    }
}

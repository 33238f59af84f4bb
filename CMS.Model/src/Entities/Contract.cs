/*
 * Entity for a project contract, stored in contracts by the naming convention. Date is not
 * nullable.
 */
using System;

namespace CMS.Model
{
    /// <summary>
    /// The contract of a project.
    /// </summary>
    public class Contract
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public DateTime Date { get; set; }

        public string CostAccount { get; set; }

        public bool IsFrameContract { get; set; }
    }
}

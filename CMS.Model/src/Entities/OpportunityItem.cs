using System;

namespace CMS.Model
{
    /// <summary>
    /// An entry of the log of an opportunity.
    /// </summary>
    public class OpportunityItem
    {
        public int ID { get; set; }

        public DateTime Date { get; set; }

        public virtual Employee Employee { get; set; }

        public string Location { get; set; }

        public string Description { get; set; }
    }
}

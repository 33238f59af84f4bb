using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// An inspection at which deficiencies are found.
    /// </summary>
    public class DeficiencyOccasion
    {
        public DeficiencyOccasion()
        {
            Attendees = new HashSet<DeficiencyOccasionAttendee>();
            DistributionItems = new HashSet<DeficiencyOccasionDistributionItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Name { get; set; }

        public bool EnteredByClient { get; set; }

        public ICollection<DeficiencyOccasionAttendee> Attendees { get; set; }

        public ICollection<DeficiencyOccasionDistributionItem> DistributionItems { get; set; }
    }
}

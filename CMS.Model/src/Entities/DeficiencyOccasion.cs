/*
 * Entity for an inspection at which deficiencies are found. It belongs to a project through
 * ProjectID and holds its attendees and distribution list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CMS.Model
{
    /// <summary>
    /// An inspection at which deficiencies are found.
    /// </summary>
    public class DeficiencyOccasion
    {
        public DeficiencyOccasion()
        {
            // Unlike the HashSet collections elsewhere, these keep their insertion order, allow
            // duplicate items and raise collection-changed events.
            Attendees = new ObservableCollection<DeficiencyOccasionAttendee>();
            DistributionItems = new ObservableCollection<DeficiencyOccasionDistributionItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Name { get; set; }

        public bool EnteredByClient { get; set; }

        public virtual ICollection<DeficiencyOccasionAttendee> Attendees { get; set; }

        public virtual ICollection<DeficiencyOccasionDistributionItem> DistributionItems { get; set; }

        /// <summary>
        /// Anything that shows the occasion through ToString displays its name, which is null until
        /// a name is set.
        /// </summary>
        public override string ToString() => Name;
    }
}

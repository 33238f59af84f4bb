using System;
using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A deficiency found on a project.
    /// </summary>
    public class Deficiency : IDeficiency
    {
        public Deficiency()
        {
            Causers = new HashSet<DeficiencyCauser>();
            Attachments = new HashSet<DeficiencyAttachment>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public int? Number { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public WBSItem WBSItem { get; set; }

        public DeficiencyType DeficiencyType { get; set; }

        public DeficiencyOccasion Occasion { get; set; }

        public DateTime DateEntered { get; set; }

        public DateTime? Deadline { get; set; }

        public bool EnteredByClient { get; set; }

        public bool IsSafetyIssue { get; set; }

        public DeficiencyStatus Status { get; set; }

        public DateTime? StatusDate { get; set; }

        public string StatusEnteredBy { get; set; }

        public string StatusComment { get; set; }

        public ICollection<DeficiencyCauser> Causers { get; set; }

        public ICollection<DeficiencyAttachment> Attachments { get; set; }
    }
}

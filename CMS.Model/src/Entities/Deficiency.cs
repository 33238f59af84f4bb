/*
 * Entity for a deficiency found on a project. It records the description, location, type and
 * occasion of the deficiency and its deadline. The current status is stored on the deficiency
 * itself, together with its date, author and comment. Causers, attachments and history entries sit
 * in collections that start empty.
 */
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
            History = new HashSet<DeficiencyHistoryItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        /// <summary>
        /// Number is nullable, so a deficiency can be saved before it is numbered.
        /// </summary>
        public int? Number { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public virtual DeficiencyType DeficiencyType { get; set; }

        public virtual DeficiencyOccasion Occasion { get; set; }

        /// <summary>
        /// DateEntered is not nullable, unlike Deadline and StatusDate, so it always holds a date;
        /// if it is never set, that is DateTime.MinValue.
        /// </summary>
        public DateTime DateEntered { get; set; }

        public DateTime? Deadline { get; set; }

        public bool EnteredByClient { get; set; }

        public bool IsSafetyIssue { get; set; }

        /// <summary>
        /// Only the latest status lives in these four fields. Earlier states are kept only if
        /// entries are added to History.
        /// </summary>
        public virtual DeficiencyStatus Status { get; set; }

        public DateTime? StatusDate { get; set; }

        public string StatusEnteredBy { get; set; }

        public string StatusComment { get; set; }

        public virtual ICollection<DeficiencyCauser> Causers { get; set; }

        public virtual ICollection<DeficiencyAttachment> Attachments { get; set; }

        public virtual ICollection<DeficiencyHistoryItem> History { get; set; }
    }
}

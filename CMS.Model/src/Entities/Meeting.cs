/*
 * Entity for a project meeting with its type, topics, attendees, distribution list and
 * attachments, all of whose collections start empty. Headline and Locked are written through the
 * base class's Set method, while Date and IsGeneral are plain auto-properties.
 */
using System;
using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A meeting of a project with its topics.
    /// </summary>
    public class Meeting : NotifyingEntity
    {
        private string headline;
        private bool locked;

        public Meeting()
        {
            Topics = new HashSet<Topic>();
            Attendees = new HashSet<MeetingAttendee>();
            DistributionItems = new HashSet<MeetingDistributionItem>();
            Attachments = new HashSet<MeetingAttachment>();
        }

        public int ID { get; set; }

        public virtual MeetingType MeetingType { get; set; }

        public DateTime? Date { get; set; }

        public string Headline
        {
            get => headline;
            set => Set(ref headline, value);
        }

        /// <summary>
        /// IsGeneral is stored separately from MeetingType.IsGeneral, and nothing here keeps the
        /// two in step.
        /// </summary>
        public bool IsGeneral { get; set; }

        /// <summary>
        /// Locked is only a stored flag. Nothing in this class checks it before other properties
        /// are changed.
        /// </summary>
        public bool Locked
        {
            get => locked;
            set => Set(ref locked, value);
        }

        public virtual ICollection<Topic> Topics { get; set; }

        public virtual ICollection<MeetingAttendee> Attendees { get; set; }

        public virtual ICollection<MeetingDistributionItem> DistributionItems { get; set; }

        public virtual ICollection<MeetingAttachment> Attachments { get; set; }
    }
}

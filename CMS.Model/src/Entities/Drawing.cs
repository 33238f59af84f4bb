using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CMS.Model
{
    /// <summary>
    /// A drawing of a project with its versions.
    /// </summary>
    public class Drawing
    {
        public Drawing()
        {
            Attachments = new HashSet<DrawingAttachment>();
            Versions = new HashSet<DrawingVersion>();
            History = new HashSet<DrawingHistoryItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Scale { get; set; }

        public string Size { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public virtual Designer Designer { get; set; }

        public virtual DesignPhase DesignPhase { get; set; }

        public virtual DesignState DesignState { get; set; }

        public virtual DrawingKind DrawingKind { get; set; }

        public virtual DrawingType DrawingType { get; set; }

        public virtual DrawingCustomAttribute CustomAttribute { get; set; }

        public virtual ICollection<DrawingVersion> Versions { get; set; }

        /// <summary>
        /// The newest version: the last one added, saved or not; null without one.
        /// </summary>
        [NotMapped]
        public DrawingVersion CurrentVersion => Versions.OrderBy(x => x.ID == 0).ThenBy(x => x.ID).LastOrDefault();

        public virtual ICollection<DrawingAttachment> Attachments { get; set; }

        public virtual ICollection<DrawingHistoryItem> History { get; set; }

        /// <summary>
        /// The files of the current version; null without one.
        /// </summary>
        [NotMapped]
        public ICollection<DrawingFile> Files => CurrentVersion?.Files;
    }
}

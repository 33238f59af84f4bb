using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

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
        }

        public int ID { get; set; }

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

        public virtual DrawingVersion CurrentVersion { get; set; }

        public virtual ICollection<DrawingAttachment> Attachments { get; set; }

        /// <summary>
        /// The files of the current version; null without one.
        /// </summary>
        [NotMapped]
        public ICollection<DrawingFile> Files => CurrentVersion?.Files;
    }
}

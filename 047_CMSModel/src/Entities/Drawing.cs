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

        public WBSItem WBSItem { get; set; }

        public Designer Designer { get; set; }

        public DesignPhase DesignPhase { get; set; }

        public DesignState DesignState { get; set; }

        public DrawingKind DrawingKind { get; set; }

        public DrawingType DrawingType { get; set; }

        public DrawingCustomAttribute CustomAttribute { get; set; }

        public DrawingVersion CurrentVersion { get; set; }

        public ICollection<DrawingAttachment> Attachments { get; set; }

        /// <summary>
        /// The files of the current version; null without one.
        /// </summary>
        [NotMapped]
        public ICollection<DrawingFile> Files => CurrentVersion?.Files;
    }
}

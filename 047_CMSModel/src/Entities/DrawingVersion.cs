using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A version (index) of a drawing with its files.
    /// </summary>
    public class DrawingVersion
    {
        public DrawingVersion()
        {
            Files = new HashSet<DrawingFile>();
            Changes = new HashSet<DrawingChange>();
        }

        public int ID { get; set; }

        public Drawing Drawing { get; set; }

        public string Index { get; set; }

        public string Name { get; set; }

        public string DrawnBy { get; set; }

        public string ApprovedBy { get; set; }

        public bool Locked { get; set; }

        public ICollection<DrawingFile> Files { get; set; }

        public ICollection<DrawingChange> Changes { get; set; }
    }
}

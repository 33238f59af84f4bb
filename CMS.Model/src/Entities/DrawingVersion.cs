using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CMS.Model
{
    /// <summary>
    /// A version (index) of a drawing with its files. Who drew and approved it notify, as the
    /// version dialog picks them.
    /// </summary>
    public class DrawingVersion : NotifyingEntity
    {
        private string drawnBy;
        private string approvedBy;

        public DrawingVersion()
        {
            // Observable, so the version dialog's list of files follows added and deleted files.
            Files = new ObservableCollection<DrawingFile>();
            Changes = new HashSet<DrawingChange>();
        }

        public int ID { get; set; }

        public virtual Drawing Drawing { get; set; }

        public string Index { get; set; }

        public string Name { get; set; }

        public string DrawnBy
        {
            get => drawnBy;
            set => Set(ref drawnBy, value);
        }

        public string ApprovedBy
        {
            get => approvedBy;
            set => Set(ref approvedBy, value);
        }

        public bool Locked { get; set; }

        public virtual ICollection<DrawingFile> Files { get; set; }

        public virtual ICollection<DrawingChange> Changes { get; set; }
    }
}

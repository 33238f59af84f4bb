/*
 * Entity for a kind of meeting within a project (through ProjectID). It holds its meetings, and
 * its name is written through the base class's Set method.
 */
using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A kind of meeting of a project.
    /// </summary>
    public class MeetingType : NotifyingEntity
    {
        private string name;

        public MeetingType()
        {
            Meetings = new HashSet<Meeting>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        public bool IsGeneral { get; set; }

        public virtual ICollection<Meeting> Meetings { get; set; }
    }
}

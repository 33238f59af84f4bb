using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A company-wide template of meetings with its topics.
    /// </summary>
    public class MeetingTemplate
    {
        public MeetingTemplate()
        {
            Topics = new HashSet<MeetingTopicTemplate>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public virtual ICollection<MeetingTopicTemplate> Topics { get; set; }
    }
}

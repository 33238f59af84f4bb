namespace CMS.Model
{
    /// <summary>
    /// A topic of a meeting template.
    /// </summary>
    public class MeetingTopicTemplate : ISortableItem
    {
        public int ID { get; set; }

        public virtual MeetingTemplate MeetingTemplate { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}

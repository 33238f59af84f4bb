namespace CMS.Model
{
    /// <summary>
    /// A topic of a meeting template.
    /// </summary>
    public class MeetingTopicTemplate
    {
        public int ID { get; set; }

        public MeetingTemplate MeetingTemplate { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}

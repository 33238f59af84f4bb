namespace CMS.Model
{
    /// <summary>
    /// An employee who attended a meeting.
    /// </summary>
    public class MeetingAttendee
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }
    }
}

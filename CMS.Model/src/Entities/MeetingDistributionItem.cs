namespace CMS.Model
{
    /// <summary>
    /// An employee who gets the minutes of a meeting.
    /// </summary>
    public class MeetingDistributionItem
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }
    }
}

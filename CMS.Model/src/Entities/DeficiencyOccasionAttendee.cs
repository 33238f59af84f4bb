namespace CMS.Model
{
    /// <summary>
    /// An employee who attended an inspection.
    /// </summary>
    public class DeficiencyOccasionAttendee
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }
    }
}

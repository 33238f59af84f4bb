namespace CMS.Model
{
    /// <summary>
    /// A disturbance of the work on the day of a daily report, and the company it concerns.
    /// </summary>
    public class Distortion
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public string Description { get; set; }
    }
}

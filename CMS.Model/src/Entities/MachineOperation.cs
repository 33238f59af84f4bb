namespace CMS.Model
{
    /// <summary>
    /// The use of a machine on the day of a daily report.
    /// </summary>
    public class MachineOperation
    {
        public int ID { get; set; }

        public virtual Machine Machine { get; set; }
    }
}

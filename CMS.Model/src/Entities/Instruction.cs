namespace CMS.Model
{
    /// <summary>
    /// An instruction given on the day of a daily report: who gave it, to which company, and what.
    /// </summary>
    public class Instruction
    {
        public int ID { get; set; }

        public string InstructedBy { get; set; }

        public virtual Company Company { get; set; }

        public string Description { get; set; }
    }
}

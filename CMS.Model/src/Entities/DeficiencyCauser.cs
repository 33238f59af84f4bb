using System;

namespace CMS.Model
{
    /// <summary>
    /// A company that caused a deficiency, with its own status.
    /// </summary>
    public class DeficiencyCauser : IDeficiency
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual DeficiencyStatus Status { get; set; }

        public DateTime? StatusDate { get; set; }

        public string StatusEnteredBy { get; set; }
    }
}

using System;

namespace CMS.Model
{
    /// <summary>
    /// A company that caused a deficiency, with its own status.
    /// </summary>
    public class DeficiencyCauser : IDeficiency
    {
        public int ID { get; set; }

        public Company Company { get; set; }

        public DeficiencyStatus Status { get; set; }

        public DateTime? StatusDate { get; set; }

        public string StatusEnteredBy { get; set; }
    }
}

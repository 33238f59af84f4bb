using System;

namespace CMS.Model
{
    /// <summary>
    /// An entry of a deficiency's history: a status change with its deadline and comment, when and
    /// by whom.
    /// </summary>
    public class DeficiencyHistoryItem
    {
        public int ID { get; set; }

        public virtual Deficiency Deficiency { get; set; }

        public DateTime Date { get; set; }

        public string InitiatedBy { get; set; }

        public string Text { get; set; }

        public DateTime? Deadline { get; set; }

        public string Comment { get; set; }
    }
}

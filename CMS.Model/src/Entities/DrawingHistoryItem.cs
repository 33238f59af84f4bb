using System;

namespace CMS.Model
{
    /// <summary>
    /// An entry of a drawing's history: what was done with it, when and by whom.
    /// </summary>
    public class DrawingHistoryItem
    {
        public int ID { get; set; }

        public virtual Drawing Drawing { get; set; }

        public DateTime Date { get; set; }

        public string InitiatedBy { get; set; }

        public string Text { get; set; }
    }
}

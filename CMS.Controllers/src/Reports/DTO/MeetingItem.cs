namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// An item of a meeting's topic, with those responsible.
    /// </summary>
    public class MeetingItem
    {
        public string Meeting { get; set; }

        public string Topic { get; set; }

        public int Structure { get; set; }

        public string Headline { get; set; }

        public string Description { get; set; }

        public string Date { get; set; }

        public string InitiatedBy { get; set; }

        /// <summary>
        /// Responsibles is one string, so several people arrive already joined into a single value.
        /// </summary>
        public string Responsibles { get; set; }

        public string WBSItem { get; set; }

        public string TodoUntil { get; set; }

        public bool IsDone { get; set; }

        /// <summary>
        /// DoneOn is kept apart from IsDone; nothing here ties the two together.
        /// </summary>
        public string DoneOn { get; set; }
    }
}

using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A meeting with its attendees and the items printed.
    /// </summary>
    public class Meeting
    {
        public string Headline { get; set; }

        public string MeetingType { get; set; }

        public string Date { get; set; }

        public string Attendees { get; set; }

        public string DistributionList { get; set; }

        public List<MeetingItem> Items { get; set; }
    }
}

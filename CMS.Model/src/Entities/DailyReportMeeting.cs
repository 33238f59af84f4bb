using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A meeting held on the day of a daily report; MeetingID names a meeting of the meetings
    /// module when it was one.
    /// </summary>
    [Table("dailyreport_meetings")]
    public class DailyReportMeeting
    {
        public int ID { get; set; }

        public string MeetingType { get; set; }

        public string Header { get; set; }

        public string Location { get; set; }

        public string Time { get; set; }

        public string Comments { get; set; }

        public int? MeetingID { get; set; }
    }
}

using System;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A photo with its picture; the day it was taken is the photo filter's.
    /// </summary>
    public class Photo : IPhotoFilterable
    {
        public int ID { get; set; }

        public string FileName { get; set; }

        public string Headline { get; set; }

        public string Description { get; set; }

        public string Keywords { get; set; }

        public string Location { get; set; }

        public string Occasion { get; set; }

        public string WBSItem { get; set; }

        public DateTime? PhotoTaken { get; set; }

        public string Date { get; set; }

        public string PhotoTakenBy { get; set; }

        public string Responsibles { get; set; }

        public byte[] Image { get; set; }
    }
}

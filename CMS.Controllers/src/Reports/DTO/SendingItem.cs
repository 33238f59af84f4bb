using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A sending of drawings, incoming or outgoing, with the drawings sent.
    /// </summary>
    public class SendingItem
    {
        public string SendingNumber { get; set; }

        public bool Outgoing { get; set; }

        public string SentBy { get; set; }

        public string SentTo { get; set; }

        public string ResponseReceivedBy { get; set; }

        public List<SendingDrawing> Drawings { get; set; }
    }
}

using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A sending of drawings; see <see cref="OutgoingSendingItem"/> and <see cref="IncomingSendingItem"/>.
    /// </summary>
    public class SendingItem
    {
        public SendingItem()
        {
            Drawings = new HashSet<SendingDrawing>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string SendingNumber { get; set; }

        public string SentBy { get; set; }

        public string SentTo { get; set; }

        public virtual ICollection<SendingDrawing> Drawings { get; set; }
    }
}

using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A sending of drawings; see <see cref="OutgoingSendingItem"/> and <see cref="IncomingSendingItem"/>.
    /// Who sent it and to whom notify, as the sending dialog picks them.
    /// </summary>
    public class SendingItem : NotifyingEntity
    {
        private string sentBy;
        private string sentTo;

        public SendingItem()
        {
            Drawings = new HashSet<SendingDrawing>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string SendingNumber { get; set; }

        public string SentBy
        {
            get => sentBy;
            set => Set(ref sentBy, value);
        }

        public string SentTo
        {
            get => sentTo;
            set => Set(ref sentTo, value);
        }

        public virtual ICollection<SendingDrawing> Drawings { get; set; }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace CMS.Model
{
    /// <summary>
    /// A list of e-mail addresses, of the company (no project) or of a project.
    /// </summary>
    public class EmailList
    {
        public EmailList()
        {
            Items = new HashSet<EmailListItem>();
        }

        public int ID { get; set; }

        public int? ProjectID { get; set; }

        public string Name { get; set; }

        public virtual ICollection<EmailListItem> Items { get; set; }

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public EmailList Clone()
        {
            return new EmailList
            {
                Name = Name,
                Items = new HashSet<EmailListItem>(Items.Select(x => x.Clone()))
            };
        }
    }
}

/*
 * Entity for a change order to a project's contract. It records the number, name, amount, dates,
 * time extension and whether it is disputed, and holds its attachments.
 */
using System;
using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A change order of the contract of a project.
    /// </summary>
    public class Modification
    {
        public Modification()
        {
            Attachments = new HashSet<ModificationAttachment>();
        }

        public int ID { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Amount is a whole-number int, and no currency is stored with it here.
        /// </summary>
        public int Amount { get; set; }

        public DateTime Announced { get; set; }

        public DateTime ModificationDate { get; set; }

        public int TimeExtension { get; set; }

        public bool IsDisputable { get; set; }

        public virtual ICollection<ModificationAttachment> Attachments { get; set; }
    }
}

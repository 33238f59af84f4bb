/*
 * Holds one entry of the link collection: its URL, description, area, category, usage and a date.
 */
using System;

namespace CMS.Model
{
    /// <summary>
    /// A link of the link collection.
    /// </summary>
    public class Link
    {
        public int ID { get; set; }

        public string URL { get; set; }

        public string Description { get; set; }

        public string Area { get; set; }

        public string Category { get; set; }

        public string Usage { get; set; }

        /// <summary>
        /// Not nullable, so a link whose date was never set holds DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }
    }
}

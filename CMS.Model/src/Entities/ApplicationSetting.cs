using System;

namespace CMS.Model
{
    /// <summary>
    /// The settings of the suite stored in the database: licence, intranet page and schema version.
    /// </summary>
    public class ApplicationSetting
    {
        public int ID { get; set; }

        public string Code { get; set; }

        public string CompanyName { get; set; }

        public string FrontPageURL { get; set; }

        public DateTime? LastServerConnection { get; set; }

        public DateTime? LastSync { get; set; }

        /// <summary>
        /// The licence, encrypted JSON of a <see cref="License"/>.
        /// </summary>
        public string License { get; set; }

        /// <summary>
        /// The schema version (three parts).
        /// </summary>
        public string Version { get; set; }
    }
}

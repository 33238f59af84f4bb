using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace CMS.Model
{
    /// <summary>
    /// A report layout with its translations.
    /// </summary>
    public class Report : NotifyingEntity
    {
        private string name;
        private string reportDataType;
        private string data;

        public int ID { get; set; }

        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        /// <summary>
        /// The data the report shows, a name of <see cref="Model.ReportDataType"/>.
        /// </summary>
        public string ReportDataType
        {
            get => reportDataType;
            set => Set(ref reportDataType, value);
        }

        public string Module { get; set; }

        /// <summary>
        /// The layout.
        /// </summary>
        public string Data
        {
            get => data;
            set => Set(ref data, value);
        }

        /// <summary>
        /// The two-letter ISO name of the language.
        /// </summary>
        public string Language { get; set; }

        public Guid? GUID { get; set; }

        public bool Locked { get; set; }

        [NotMapped]
        public CultureInfo CultureInfo { get => new CultureInfo(Language ?? "en"); set => Language = value.TwoLetterISOLanguageName; }

        /// <summary>
        /// Gets the data type the report shows; a name that is no <see cref="Model.ReportDataType"/> gives Unknown.
        /// </summary>
        public ReportDataType GetReportDataType() => Enum.TryParse(ReportDataType, out ReportDataType type) ? type : Model.ReportDataType.Unknown;

        public override string ToString() => Name;
    }
}

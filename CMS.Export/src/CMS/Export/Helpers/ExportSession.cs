/*
 * Holds the saved login and its expiry in a form XmlSerializer can store. ExpirationDate is not
 * serialized itself; ProxyDate carries it as an invariant short date, so only the day survives a
 * round trip.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CMS.Export.Helpers
{
    [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Serialisierung")]
    public class ExportSession
    {
        /// <summary>
        /// A new session expires one day from now. During deserialization, the value read through
        /// ProxyDate replaces this default.
        /// </summary>
        public ExportSession()
        {
            ExpirationDate = DateTime.Now.AddDays(1);
        }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime ExpirationDate { get; set; }

        [System.Xml.Serialization.XmlElement("ExpirationDate")]
        public string ProxyDate
        {
            // Invariant "d" gives month/day/year, and Parse reads it back with the same culture,
            // so the stored text does not depend on the user's locale.
            get => ExpirationDate.ToString("d", System.Globalization.CultureInfo.InvariantCulture);
            set => ExpirationDate = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

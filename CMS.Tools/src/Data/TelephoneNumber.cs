/*
 * A number and its kind, written by VCard as a TEL line.
 */
namespace CMS.Tools.Data
{
    public class TelephoneNumber
    {
        public string PhoneNumber { get; set; }

        public TelephoneNumberType PhoneNumberType { get; set; }
    }
}

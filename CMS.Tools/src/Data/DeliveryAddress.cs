/*
 * One address of a VCard, written with its parts escaped into a single ADR line.
 */
namespace CMS.Tools.Data
{
    public class DeliveryAddress
    {
        public AddressType DeliveryAddressType { get; set; }

        public string Street { get; set; }

        public string Locality { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }
    }
}

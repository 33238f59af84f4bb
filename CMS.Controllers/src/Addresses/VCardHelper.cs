/*
 * Exports one employee as a vCard file. ExportVCard asks the user for a path in a save dialog,
 * with the employee's last name as the default file name. CreateVCard copies the employee's name,
 * phone numbers, email and role onto a VCard, and the company's name and postal address as well.
 * GenerateVCard then writes the card to the chosen path. The result is false on cancel or a blank
 * path, and otherwise whatever GenerateVCard returns.
 */
using CMS.Model;
using CMS.Tools.Data;

using Microsoft.Win32;

using System.IO;

namespace CMS.Controllers.Addresses
{
    public static class VCardHelper
    {
        public static bool ExportVCard(Employee employee)
        {
            var dialog = new SaveFileDialog()
            {
                Title = CMS.ResX.CMS.ExportvCard,
                AddExtension = true,
                DefaultExt = "vcf",
                Filter = "vCards (*.vcf)|*.vcf",
                FileName = employee.LastName + ".vcf",
            };
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (dialog.ShowDialog() == true && false == string.IsNullOrWhiteSpace(dialog.FileName))
            {
                var card = CreateVCard(employee);
                // FileMode.Create means an existing file at that path is replaced rather than
                // appended to.
                return card.GenerateVCard(dialog.FileName, FileMode.Create);
            }

            return false;
        }

        private static VCard CreateVCard(Employee employee)
        {
            var card = new VCard
            {
                LastName = employee.LastName,
                FirstName = employee.FirstName
            };
            if (employee.Birthday.HasValue)
                card.BirthDate = employee.Birthday.Value;
            // Company must not be null, because its name and address fields are read here and
            // below without a check.
            card.Organization = employee.Company.Name;
            // Blank or whitespace numbers are skipped, and each kept number is tagged as work,
            // mobile or fax.
            if (false == string.IsNullOrWhiteSpace(employee.Phone))
                card.PhoneNumber.Add(new TelephoneNumber() { PhoneNumber = employee.Phone, PhoneNumberType = TelephoneNumberType.Work });
            if (false == string.IsNullOrWhiteSpace(employee.Mobile))
                card.PhoneNumber.Add(new TelephoneNumber() { PhoneNumber = employee.Mobile, PhoneNumberType = TelephoneNumberType.Mobile });
            if (false == string.IsNullOrWhiteSpace(employee.Fax))
                card.PhoneNumber.Add(new TelephoneNumber() { PhoneNumber = employee.Fax, PhoneNumberType = TelephoneNumberType.Fax });
            if (false == string.IsNullOrWhiteSpace(employee.Email))
                card.EmailAddresses.Add(employee.Email);
            card.FormattedName = employee.Name;
            card.Title = employee.Title;
            card.Role = employee.Position;
            // The single postal address comes from the employee's company, and its country is set
            // only when the company has one.
            var deliveryAadress = new DeliveryAddress()
            {
                DeliveryAddressType = AddressType.PostalAddress
            };
            if (employee.Company.Country != null)
                deliveryAadress.Country = employee.Company.Country.Name;
            deliveryAadress.Street = employee.Company.Street;
            deliveryAadress.PostalCode = employee.Company.Zip;
            deliveryAadress.Locality = employee.Company.Town;
            card.Addresses.Add(deliveryAadress);

            return card;
        }
    }
}

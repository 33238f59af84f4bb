/*
 * Fills a VCard object with a name, organisation, birth date, phones, an email and a postal
 * address, then checks the exact lines GenerateVCard writes to a temporary file.
 */
using System;
using System.IO;
using CMS.Tools.Data;
using Xunit;

namespace CMS.Tests.Tools
{
	public class VCardTests
	{
		[Fact]
		public void FilledContactIsWrittenAsVCard()
		{
			// Filled as VCardHelper fills it from an employee and the employee's company.
			var card = new VCard { LastName = "Meier", FirstName = "Anna" };
			card.BirthDate = new DateTime(1980, 5, 17);
			// The semicolon must appear escaped as a backslash and semicolon in ORG, because
			// semicolons separate vCard fields.
			card.Organization = "Bau GmbH; Nord";
			card.PhoneNumber.Add(new TelephoneNumber() { PhoneNumber = "+49 30 1234", PhoneNumberType = TelephoneNumberType.Work });
			card.PhoneNumber.Add(new TelephoneNumber() { PhoneNumber = "+49 170 5678", PhoneNumberType = TelephoneNumberType.Mobile });
			card.EmailAddresses.Add("anna.meier@example.com");
			card.FormattedName = "Anna Meier";
			card.Title = "Dr.";
			card.Role = "Site manager";
			card.Addresses.Add(new DeliveryAddress() { DeliveryAddressType = AddressType.PostalAddress, Street = "Hauptstr. 1", PostalCode = "10115", Locality = "Berlin", Country = "Germany" });
			var fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vcf");

			try
			{
				Assert.True(card.GenerateVCard(fileName, FileMode.Create));
				// N lists last then first name and three empty parts, a mobile number is written
				// as TYPE=CELL, and ADR leaves the PO box, extended and region parts empty. Lines
				// end with CRLF, so the split ends with an empty string.
				Assert.Equal(new[]
				{
					"BEGIN:VCARD", "VERSION:3.0", "N:Meier;Anna;;;", "FN:Anna Meier", "ORG:Bau GmbH\\; Nord", "TITLE:Dr.",
					"ROLE:Site manager", "BDAY:1980-05-17", "TEL;TYPE=WORK:+49 30 1234", "TEL;TYPE=CELL:+49 170 5678",
					"EMAIL;TYPE=INTERNET:anna.meier@example.com", "ADR;TYPE=POSTAL:;;Hauptstr. 1;Berlin;;10115;Germany", "END:VCARD", ""
				}, File.ReadAllText(fileName).Split("\r\n"));
			}
			finally
			{
				// The file is deleted in finally so a failed assertion doesn't leave it in the
				// temp folder.
				File.Delete(fileName);
			}
		}
	}
}

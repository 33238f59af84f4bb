/*
 * CreateText builds the card line by line from the properties, leaves out empty optional fields
 * and passes each value through Escape; GenerateVCard writes that text to a file. The three lists
 * are created with the card and can only be filled, not replaced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CMS.Tools.Data
{
    /// <summary>
    /// A contact written as a vCard 3.0 file (RFC 2426).
    /// </summary>
    public class VCard
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FormattedName { get; set; }

        public string Organization { get; set; }

        public string Title { get; set; }

        public string Role { get; set; }

        public DateTime? BirthDate { get; set; }

        public List<TelephoneNumber> PhoneNumber { get; } = new List<TelephoneNumber>();

        public List<string> EmailAddresses { get; } = new List<string>();

        public List<DeliveryAddress> Addresses { get; } = new List<DeliveryAddress>();

        /// <summary>
        /// Writes the card to the file, UTF-8; false when the file cannot be written.
        /// </summary>
        public bool GenerateVCard(string fileName, FileMode mode)
        {
            try
            {
                // UTF8Encoding(false) writes no byte order mark. The mode decides what happens to
                // an existing file; FileMode.CreateNew, for example, fails there, and the catch
                // turns that into false.
                using (var writer = new StreamWriter(new FileStream(fileName, mode, FileAccess.Write), new UTF8Encoding(false)))
                {
                    writer.Write(CreateText());
                }

                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Only IOException and UnauthorizedAccessException end here; anything else, such
                // as an ArgumentException for an empty file name, leaves the method.
                return false;
            }
        }

        string CreateText()
        {
            var text = new StringBuilder();
            // Every line ends in CRLF, the line break vCard uses.
            void Line(string line) => text.Append(line).Append("\r\n");

            Line("BEGIN:VCARD");
            Line("VERSION:3.0");
            // The name parts are family;given;additional;prefixes;suffixes, with the last three
            // empty: "Doe" and "Jane" give "N:Doe;Jane;;;". Escape turns null into empty text and
            // doubles backslashes first, so the backslash it adds before a comma or semicolon
            // isn't doubled again: "A;B" becomes "A\;B".
            Line("N:" + Escape(LastName) + ";" + Escape(FirstName) + ";;;");
            Line("FN:" + Escape(FormattedName));
            if (!string.IsNullOrEmpty(Organization))
                Line("ORG:" + Escape(Organization));
            if (!string.IsNullOrEmpty(Title))
                Line("TITLE:" + Escape(Title));
            if (!string.IsNullOrEmpty(Role))
                Line("ROLE:" + Escape(Role));
            if (BirthDate.HasValue)
                Line("BDAY:" + BirthDate.Value.ToString("yyyy-MM-dd"));
            foreach (var number in PhoneNumber)
            {
                // Any type other than Mobile or Fax, Work included, is written as WORK.
                var type = number.PhoneNumberType == TelephoneNumberType.Mobile ? "CELL" : number.PhoneNumberType == TelephoneNumberType.Fax ? "FAX" : "WORK";
                Line("TEL;TYPE=" + type + ":" + Escape(number.PhoneNumber));
            }

            foreach (var address in EmailAddresses)
                Line("EMAIL;TYPE=INTERNET:" + Escape(address));
            // Post office box, extended address and region stay empty, and DeliveryAddressType
            // isn't read, so each address is written as POSTAL.
            foreach (var address in Addresses)
                Line("ADR;TYPE=POSTAL:;;" + Escape(address.Street) + ";" + Escape(address.Locality) + ";;" + Escape(address.PostalCode) + ";" + Escape(address.Country));
            Line("END:VCARD");
            return text.ToString();
        }

        /// <summary>
        /// Escapes the characters that separate values in a vCard line.
        /// </summary>
        static string Escape(string value) => (value ?? string.Empty).Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r\n", "\\n").Replace("\n", "\\n");
    }
}

/*
 * Writes a list of companies to an XML catalog file with a Catalog root, a fixed Header and a Data
 * element that holds one CatElement per company. ExportCompanies builds the tree, writeCompany
 * maps each company's fields to short child element names, and appendTextChild adds a child only
 * when its value is not null. Any failure is reported as a false return instead of an exception.
 */
using CMS.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace CMS.Export.Helpers
{
    internal static class AddressExportHelper
    {
        /// <summary>
        /// Returns true only after the file is saved. A null list, an exception while mapping a
        /// company or an I/O error lands in the catch and yields false; if Save fails after the
        /// delete, the previous file is already gone.
        /// </summary>
        public static bool ExportCompanies(string fileName, List<Company> companies)
        {
            try
            {
                var xDoc = new XDocument();
                var root = new XElement(XName.Get("Catalog"));
                xDoc.Add(root);
                root.Add(new XElement(XName.Get("Header"),
                    new XElement(XName.Get("Name"), "AdressenKatalog"),
                    new XElement(XName.Get("Description"), ""),
                    new XElement(XName.Get("Version"), "1.0")));
                var data = new XElement(XName.Get("Data"));
                root.Add(data); // Daten zum Header hinzufügen
                foreach (var company in companies)
                    writeCompany(company, data);

                if (File.Exists(fileName))
                    File.Delete(fileName);

                xDoc.Save(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The call order here fixes the child order in each CatElement. IDOrigin is always the
        /// literal CMS, and LC is stamped with the day of the export rather than a stored value.
        /// </summary>
        static void writeCompany(Company c, XElement parent)
        {
            var root = new XElement(XName.Get("CatElement"));
            parent.Add(root);
            appendTextChild(root, "ID", c.ID);
            appendTextChild(root, "IDOrigin", "CMS");
            appendTextChild(root, "C1", c.Name);
            appendTextChild(root, "C2", c.Address1);
            appendTextChild(root, "C3", c.Address2);
            appendTextChild(root, "C4", c.Address3);
            appendTextChild(root, "Str", c.Street);
            // Country and Role are written only when the referenced object exists, so a company
            // without a country gets no Country element at all.
            if (c.Country != null)
                appendTextChild(root, "Country", c.Country.Name);
            appendTextChild(root, "Zip", c.Zip);
            appendTextChild(root, "City", c.Town);
            appendTextChild(root, "Phone", c.Phone);
            appendTextChild(root, "Fax", c.Fax);
            appendTextChild(root, "Mail", c.Email);
            appendTextChild(root, "Web", c.Homepage);
            if (c.Category != null)
                appendTextChild(root, "Role", c.Category.Name);
            appendTextChild(root, "Us5", c.Fields);
            appendTextChild(root, "LC", DateTime.Now);
        }

        /// <summary>
        /// A null value adds nothing, not even an empty element, while an empty string still
        /// produces an empty element. DateTime values are cut to the form yyyy-MM-dd, so the time
        /// of day is dropped.
        /// </summary>
        static void appendTextChild(XElement parentElement, string name, object obj)
        {
            var element = new XElement(XName.Get(name));
            if (obj != null)
            {
                if (obj is DateTime)
                    element.Add(((DateTime)obj).ToString("yyyy-MM-dd"));
                else
                    element.Add(obj);
                parentElement.Add(element);
            }
        }
    }
}

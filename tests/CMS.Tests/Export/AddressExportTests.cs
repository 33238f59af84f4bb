using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CMS.Controllers.Addresses;
using CMS.Export.Helpers;
using Xunit;

namespace CMS.Tests.Export
{
	/// <summary>
	/// The export tool's job: the companies of the database, as ExportManager.SaveCompaniesAsXml
	/// gets them, written as the address catalogue.
	/// </summary>
	public class AddressExportTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();
		readonly string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

		public void Dispose()
		{
			File.Delete(fileName);
			database.Dispose();
		}

		[SkippableFact]
		public void CompaniesAreWrittenAsCatalogElements()
		{
			using var controller = new AddressesController("admin");
			var companies = controller.GetCompanies();

			Assert.True(AddressExportHelper.ExportCompanies(fileName, companies));

			var elements = XDocument.Load(fileName).Root.Element("Data").Elements("CatElement").ToList();
			Assert.Equal(companies.Count, elements.Count);
			var company = elements.Single(x => (string)x.Element("C1") == "Testfirma");
			Assert.Equal("Testfirma GmbH", (string)company.Element("C2"));
			Assert.Equal("Musterstadt", (string)company.Element("City"));
			Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)company.Element("LC"));
			// Fields the company lacks are left out.
			Assert.Null(company.Element("Country"));
		}
	}
}

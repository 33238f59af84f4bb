using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CMS.Controllers.Configuration;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using FastReport.Export.Pdf;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Reports
{
    /// <summary>
    /// The report layouts of the modules: list, add, import, export, copy, delete, their
    /// translations, and the design, preview and PDF of a layout filled with the data of the report
    /// controller given to the constructor.
    /// </summary>
    /// <remarks>
    /// A translation is kept in the layout as a Translation element (Language attribute) with one
    /// Text element (Name, Value) per named layout object that shows a text; the layout handed to
    /// the report engine holds the texts of the chosen language and no Translation element.
    /// </remarks>
    public class ReportsController : GeneralController
    {
        private const string TranslationElement = "Translation";
        private const string TextElement = "Text";

        private readonly ReportControllerBase reportManager;

        public ReportsController(ReportControllerBase reportManager, string userName) : this(null, reportManager, userName)
        {
        }

        public ReportsController(ConnectionManager connectionManager, ReportControllerBase reportManager, string userName) : base(connectionManager, userName)
        {
            this.reportManager = reportManager;
        }

        public bool CanEdit()
        {
            return HasRight(Rights.EditReports);
        }

        public bool CanEditLockedReport()
        {
            return HasRight(Rights.EditLockedReports);
        }

        #region Reports
        public Report GetReport(int id)
        {
            return Executor.GetFirstOrDefault(context.Set<Report>().Where(x => x.ID == id));
        }

        /// <summary>
        /// Adds a report of the module with an empty layout.
        /// </summary>
        public Report AddReport(ModuleType module)
        {
            using (var fastReport = new FastReport.Report())
            {
                var item = new Report { Module = module.ToString(), GUID = Guid.NewGuid(), Data = fastReport.SaveToString() };
                context.Set<Report>().Add(item);
                return item;
            }
        }

        /// <summary>
        /// Reads the layout file into the module's report of the same name, or into a new one, as
        /// the configuration tool imports reports.
        /// </summary>
        public Report ImportReport(string fileName, ModuleType module)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string moduleName = module.ToString();
            var item = Executor.GetFirstOrDefault(context.Set<Report>().Where(x => x.Module == moduleName && x.Name == name));
            if (item == null)
            {
                item = new Report { Name = name, Module = moduleName, GUID = Guid.NewGuid() };
                context.Set<Report>().Add(item);
            }
            item.Data = File.ReadAllText(fileName);
            return item;
        }

        public void ExportReport(string fileName, Report report)
        {
            File.WriteAllText(fileName, report.Data);
        }

        public Report CopyReport(Report source)
        {
            var item = new Report
            {
                Name = source.Name + " (" + CMS.ResX.CMS.Copy + ")",
                Module = source.Module,
                ReportDataType = source.ReportDataType,
                Language = source.Language,
                Data = source.Data,
                GUID = Guid.NewGuid()
            };
            context.Set<Report>().Add(item);
            return item;
        }

        public void DeleteReport(Report item)
        {
            DeleteItem(item, context.Set<Report>());
        }
        #endregion

        #region Translations
        /// <summary>
        /// The languages of the report's translations, with its standard language first when
        /// includeDefault is set.
        /// </summary>
        public List<string> GetReportLanguages(Report report, bool includeDefault)
        {
            var languages = new List<string>();
            if (includeDefault && !string.IsNullOrEmpty(report.Language))
            {
                languages.Add(report.Language);
            }
            if (!string.IsNullOrEmpty(report.Data))
            {
                languages.AddRange(XDocument.Parse(report.Data).Root.Elements(TranslationElement).Select(x => (string)x.Attribute("Language")));
            }
            return languages;
        }

        /// <summary>
        /// Adds a translation that starts with the texts of the standard language.
        /// </summary>
        public void AddReportLanguage(Report report, CultureInfo culture)
        {
            var layout = XDocument.Parse(report.Data);
            var translation = new XElement(TranslationElement, new XAttribute("Language", culture.Name));
            foreach (var item in layout.Root.Descendants().Where(x => x.Attribute("Name") != null && x.Attribute("Text") != null))
            {
                translation.Add(new XElement(TextElement, new XAttribute("Name", item.Attribute("Name").Value), new XAttribute("Value", item.Attribute("Text").Value)));
            }
            layout.Root.Add(translation);
            report.Data = layout.ToString();
        }

        public void DeleteReportLanguage(Report report, CultureInfo culture)
        {
            var layout = XDocument.Parse(report.Data);
            layout.Root.Elements(TranslationElement).Where(x => (string)x.Attribute("Language") == culture.Name).Remove();
            report.Data = layout.ToString();
        }

        /// <summary>
        /// The texts of the culture's translation by the name of their layout object; with no
        /// culture, the texts of the standard layout.
        /// </summary>
        public Dictionary<string, string> GetReportTexts(Report report, CultureInfo culture)
        {
            var layout = XDocument.Parse(report.Data);
            if (culture == null)
            {
                return layout.Root.Descendants().Where(x => x.Attribute("Name") != null && x.Attribute("Text") != null)
                    .GroupBy(x => x.Attribute("Name").Value).ToDictionary(x => x.Key, x => x.First().Attribute("Text").Value);
            }
            return layout.Root.Elements(TranslationElement).Where(x => (string)x.Attribute("Language") == culture.Name).Elements(TextElement)
                .ToDictionary(x => (string)x.Attribute("Name"), x => (string)x.Attribute("Value"));
        }

        /// <summary>
        /// Replaces the texts of the culture's translation.
        /// </summary>
        public void SetReportTexts(Report report, CultureInfo culture, IDictionary<string, string> texts)
        {
            DeleteReportLanguage(report, culture);
            var layout = XDocument.Parse(report.Data);
            layout.Root.Add(new XElement(TranslationElement, new XAttribute("Language", culture.Name),
                texts.Select(x => new XElement(TextElement, new XAttribute("Name", x.Key), new XAttribute("Value", x.Value ?? string.Empty)))));
            report.Data = layout.ToString();
        }

        /// <summary>
        /// The layout for the report engine: the texts of the culture's translation, if it has
        /// one, and no translations.
        /// </summary>
        private static string GetLayout(Report report, CultureInfo culture)
        {
            var layout = XDocument.Parse(report.Data);
            var translations = layout.Root.Elements(TranslationElement).ToList();
            var translation = translations.FirstOrDefault(x => culture != null && (string)x.Attribute("Language") == culture.Name);
            translations.Remove();
            if (translation != null)
            {
                foreach (var text in translation.Elements(TextElement))
                {
                    var item = layout.Root.Descendants().FirstOrDefault(x => (string)x.Attribute("Name") == (string)text.Attribute("Name") && x.Attribute("Text") != null);
                    item?.SetAttributeValue("Text", (string)text.Attribute("Value"));
                }
            }
            return layout.ToString();
        }
        #endregion

        #region Design, preview and PDF
        /// <summary>
        /// Opens the designer on the standard layout with the report's data and keeps what it
        /// saves, translations included.
        /// </summary>
        public void EditReport(Report report, Logo logo, int? projectID)
        {
            try
            {
                using (var fastReport = new FastReport.Report())
                {
                    PrepareReport(report, null, logo, projectID, fastReport);
                    fastReport.Design();
                    var layout = XDocument.Parse(fastReport.SaveToString());
                    layout.Root.Add(XDocument.Parse(report.Data).Root.Elements(TranslationElement));
                    report.Data = layout.ToString();
                }
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
        }

        /// <summary>
        /// Previews the report in the culture (null: its standard language).
        /// </summary>
        public void ShowReport(Report report, CultureInfo culture, Logo logo, int? projectID)
        {
            try
            {
                using (var fastReport = new FastReport.Report())
                {
                    if (!PrepareReport(report, culture, logo, projectID, fastReport))
                    {
                        throw new InvalidOperationException(CMS.ResX.CMS.MessageReportPreparationError);
                    }
                    fastReport.Show();
                }
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
        }

        /// <summary>
        /// The report as PDF, in the culture (null: its standard language) and with the standard
        /// logo; throws when it can't be prepared.
        /// </summary>
        public byte[] GetReportAsPDF(Report report, CultureInfo culture, int? projectID)
        {
            var logo = Executor.GetFirstOrDefault(context.Logos.Where(x => x.IsStandard));
            using (var fastReport = new FastReport.Report())
            using (var export = new PDFExport { AllowOpenAfter = false })
            using (var stream = new MemoryStream())
            {
                if (!PrepareReport(report, culture, logo, projectID, fastReport))
                {
                    throw new InvalidOperationException(CMS.ResX.CMS.MessageReportPreparationError);
                }
                fastReport.Export(export, stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Loads the layout and registers the data: the project's template where the report's data
        /// type needs the project logo, else the application settings with the logo; then the data
        /// of the report controller, formatted in the culture.
        /// </summary>
        private bool PrepareReport(Report report, CultureInfo culture, Logo logo, int? projectID, FastReport.Report fastReport)
        {
            fastReport.LoadFromString(GetLayout(report, culture));
            if (reportManager != null)
            {
                if (reportManager.ProjectLogoRequired(report.GetReportDataType()))
                {
                    if (projectID != null)
                    {
                        using (var options = new ProjectOptionsController(projectID.Value, UserName))
                        {
                            fastReport.RegisterData(new List<DTO.ReportTemplate> { DummyHelper.GetDummy(options.GetReportTemplate()) }, "ReportTemplate");
                        }
                    }
                }
                else if (logo != null)
                {
                    var settings = Executor.GetFirstOrDefault(context.ApplicationSettings);
                    fastReport.RegisterData(new List<Settings> { new Settings { CompanyName = settings?.CompanyName, Logo = logo.Data, Version = Globals.ApplicationVersion.ToString(3) } }, "ApplicationSettings");
                }
                var data = culture == null ? report : new Report { ID = report.ID, Name = report.Name, Module = report.Module, ReportDataType = report.ReportDataType, Data = report.Data, CultureInfo = culture };
                reportManager.RegisterData(data, fastReport);
            }
            return fastReport.Prepare();
        }
        #endregion
    }
}

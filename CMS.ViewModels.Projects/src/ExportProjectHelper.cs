/*
 * Collects a project and the chosen modules step by step, then writes the gathered data in the
 * chosen formats into a folder for the project. Each step opens the module's controller, reads its
 * items, and turns them into rows of property values. While that controller is still open, the
 * step also writes the module's chosen reports as PDF files. All steps add their rows to one
 * shared section list, which WriteData turns into XML, JSON and HTML at the end. Status is raised
 * before each step and progress after it, so a handler can stop the loop between steps.
 */
using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Controllers.Deficiencies;
using CMS.Controllers.Drawings;
using CMS.Controllers.Meetings;
using CMS.Controllers.Photos;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.Tools.General;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Exports a project into a folder named after it under the chosen path: the data of the
  /// project and of the chosen modules as an HTML page (with the logo and the style sheet), as XML
  /// and as JSON, and each chosen report of the project and of those modules as a PDF file in its
  /// Reports folder. Each module is one step: its name is the status, and after it the progress
  /// is reported; a handler that sets Cancel stops the export there.
  /// </summary>
  public class ExportProjectHelper
  {
    /// <summary>
    /// Used by every controller and for the report PDFs; userName is passed to each controller as
    /// well.
    /// </summary>
    private readonly int projectID;
    private readonly string userName;

    public ExportProjectHelper(int projectID, string userName)
    {
      this.projectID = projectID;
      this.userName = userName;
    }

    public event EventHandler<MessageEventArgs> StatusChanged;

    public event EventHandler<ProgressEventArgs> Progress;

    public void StartExport(string path, bool exportHTML, bool exportXML, bool exportJSON,
      bool exportDailyReports, bool exportDeficiencies, bool exportDrawings, bool exportMeetings, bool exportPhotos,
      List<Report> projectReports, List<Report> dailyReportsReports, List<Report> deficienciesReports,
      List<Report> drawingsReports, List<Report> meetingsReports, List<Report> photosReports,
      Logo logo, string styleSheet)
    {
      // Stays open for the whole export, because the Projects step and its report controller use
      // it.
      using (var projects = new ProjectsController(userName))
      {
        var project = projects.GetProject(projectID);
        // CreateDirectory also succeeds when the folder already exists, so exporting twice to the
        // same path overwrites the earlier files.
        var folder = Directory.CreateDirectory(Path.Combine(path, GetFileName(project.Name))).FullName;
        // Sections keep the order of the steps, which becomes the order of headings in the HTML
        // and of elements in the XML.
        var sections = new List<KeyValuePair<ModuleType, List<Dictionary<string, object>>>>();

        // Each step loads the module's items of the project and writes its reports while its
        // controller is open.
        var steps = new List<KeyValuePair<ModuleType, Action>>
        {
          Step(ModuleType.Projects, () => Export(sections, ModuleType.Projects, new List<Project> { project }, projectReports, new ProjectsReportController(projects, project, new List<Project> { project }), folder))
        };
        if (exportDailyReports)
        {
          // The action runs only in the loop below, so each module's controller is opened and
          // disposed there, one module at a time.
          steps.Add(Step(ModuleType.DailyReports, () =>
          {
            using (var controller = new DailyReportsController(projectID, userName))
            {
              var items = controller.GetDailyReports(null);
              Export(sections, ModuleType.DailyReports, items, dailyReportsReports, new DailyReportsReportController(controller, null, items), folder);
            }
          }));
        }
        if (exportDeficiencies)
        {
          steps.Add(Step(ModuleType.Deficiencies, () =>
          {
            using (var controller = new DeficienciesController(projectID, userName))
            {
              var items = controller.GetDeficiencies();
              Export(sections, ModuleType.Deficiencies, items, deficienciesReports, new DeficienciesReportController(controller, null, null, items), folder);
            }
          }));
        }
        if (exportDrawings)
        {
          steps.Add(Step(ModuleType.Drawings, () =>
          {
            using (var controller = new DrawingsController(projectID, userName))
            {
              var items = controller.GetDrawings();
              Export(sections, ModuleType.Drawings, items, drawingsReports, new DrawingsReportController(project, controller, null, items), folder);
            }
          }));
        }
        if (exportMeetings)
        {
          steps.Add(Step(ModuleType.Meetings, () =>
          {
            using (var controller = new MeetingsController(projectID, userName))
            {
              var items = controller.GetMeetingItems();
              Export(sections, ModuleType.Meetings, items, meetingsReports, new MeetingsReportController(controller, null, items), folder);
            }
          }));
        }
        if (exportPhotos)
        {
          steps.Add(Step(ModuleType.Photos, () =>
          {
            using (var controller = new PhotosController(projectID, userName))
            {
              var items = controller.GetPhotos();
              // The report controller gets photo models built from the items, while the section
              // keeps the plain photo values.
              Export(sections, ModuleType.Photos, items, photosReports, new PhotosReportController(controller, null, items.ConvertAll(x => new PhotoModel(x, true))), folder);
            }
          }));
        }

        for (int index = 0; index < steps.Count; index++)
        {
          // The status is the module's display name, sent before its step runs.
          StatusChanged?.Invoke(this, new MessageEventArgs(ModuleTypeHelper.GetName(steps[index].Key)));
          steps[index].Value();
          // Progress counts finished steps: with three steps it reports 33.3, 66.7 and 100.
          var args = new ProgressEventArgs(100.0 * (index + 1) / steps.Count);
          Progress?.Invoke(this, args);
          // Cancel stops any further steps, but the data read so far is still written below.
          if (args.Cancel)
          {
            break;
          }
        }

        // Runs after the loop, including after a cancel, with the sections of the steps that
        // finished.
        WriteData(folder, project.Name, sections, exportHTML, exportXML, exportJSON, logo, styleSheet);
      }
    }

    /// <summary>
    /// Pairs a module with its step so the loop can report the module's name.
    /// </summary>
    private static KeyValuePair<ModuleType, Action> Step(ModuleType module, Action action) => new KeyValuePair<ModuleType, Action>(module, action);

    /// <summary>
    /// Keeps the values of the items as the module's section, read while its controller is open,
    /// and writes each report as Reports/&lt;name&gt;.pdf.
    /// </summary>
    private void Export<T>(List<KeyValuePair<ModuleType, List<Dictionary<string, object>>>> sections, ModuleType module, List<T> items, List<Report> reports, ReportControllerBase reportController, string folder)
    {
      // The section is added even when no reports are chosen; an empty item list gives an empty
      // section.
      sections.Add(new KeyValuePair<ModuleType, List<Dictionary<string, object>>>(module, items.ConvertAll(x => GetValues(x))));
      if (reports == null || reports.Count == 0)
      {
        return;
      }
      // The Reports folder is created only when there is a report to write, and all modules share
      // it.
      var reportsFolder = Directory.CreateDirectory(Path.Combine(folder, "Reports")).FullName;
      using (var controller = new ReportsController(reportController, userName))
      {
        foreach (var report in reports)
        {
          // The file name is the report's name with invalid characters replaced, and an existing
          // file of that name is overwritten.
          File.WriteAllBytes(Path.Combine(reportsFolder, GetFileName(report.Name) + ".pdf"), controller.GetReportAsPDF(report, null, projectID));
        }
      }
    }

    private static void WriteData(string folder, string title, List<KeyValuePair<ModuleType, List<Dictionary<string, object>>>> sections, bool exportHTML, bool exportXML, bool exportJSON, Logo logo, string styleSheet)
    {
      if (exportXML)
      {
        // The module's enum name and each property name become element names, and each item
        // becomes one Item element.
        new XDocument(new XElement("Project", sections.Select(section => new XElement(section.Key.ToString(),
          section.Value.Select(item => new XElement("Item", item.Select(value => new XElement(value.Key, value.Value)))))))).Save(Path.Combine(folder, "project.xml"));
      }
      if (exportJSON)
      {
        // Keys are the module enum names; each module is added only once, so ToDictionary meets no
        // duplicate key.
        File.WriteAllText(Path.Combine(folder, "project.json"), JsonConvert.SerializeObject(sections.ToDictionary(x => x.Key.ToString(), x => x.Value), Formatting.Indented));
      }
      if (exportHTML)
      {
        var html = new StringBuilder("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>" + WebUtility.HtmlEncode(title) + "</title>\n");
        // The style sheet is copied next to the page only when the file exists; otherwise the page
        // has no link to it.
        if (!string.IsNullOrWhiteSpace(styleSheet) && File.Exists(styleSheet))
        {
          File.Copy(styleSheet, Path.Combine(folder, "style.css"), true);
          html.Append("<link rel=\"stylesheet\" href=\"style.css\">\n");
        }
        html.Append("</head>\n<body>\n");
        // The logo bytes are written unchanged under the name logo.png.
        if (logo?.Data != null)
        {
          File.WriteAllBytes(Path.Combine(folder, "logo.png"), logo.Data);
          html.Append("<img class=\"logo\" src=\"logo.png\" alt=\"\">\n");
        }
        html.Append("<h1>" + WebUtility.HtmlEncode(title) + "</h1>\n");
        foreach (var section in sections)
        {
          var rows = section.Value;
          html.Append("<h2>" + WebUtility.HtmlEncode(ModuleTypeHelper.GetName(section.Key)) + "</h2>\n<table>\n");
          if (rows.Count > 0)
          {
            // The header row comes from the first row's keys; a module without items gets an empty
            // table.
            html.Append("<tr>" + string.Concat(rows[0].Keys.Select(x => "<th>" + WebUtility.HtmlEncode(x) + "</th>")) + "</tr>\n");
          }
          // Every value is converted to text and HTML-encoded; Convert.ToString turns a null into
          // an empty cell.
          rows.ForEach(row => html.Append("<tr>" + string.Concat(row.Values.Select(x => "<td>" + WebUtility.HtmlEncode(Convert.ToString(x)) + "</td>")) + "</tr>\n"));
          html.Append("</table>\n");
        }
        html.Append("</body>\n</html>\n");
        File.WriteAllText(Path.Combine(folder, "project.html"), html.ToString());
      }
    }

    /// <summary>
    /// The stored values of an item: numbers, texts, dates and flags as they are, the items it
    /// names (status, company, ...) by their text; lists are left out.
    /// </summary>
    private static Dictionary<string, object> GetValues(object item)
    {
      var values = new Dictionary<string, object>();
      // Only readable, writable, non-indexed properties count, so read-only computed values are
      // skipped.
      foreach (var property in item.GetType().GetProperties().Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0))
      {
        // A nullable type counts as its underlying type, so an int? value is kept as a number.
        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
        {
          values[property.Name] = property.GetValue(item);
        }
        else if (!typeof(IEnumerable).IsAssignableFrom(type) && type.IsClass && type.Namespace == typeof(Project).Namespace)
        {
          // Non-collection classes from the namespace of Project are stored as their ToString
          // text, or as null when unset.
          values[property.Name] = property.GetValue(item)?.ToString();
        }
      }
      return values;
    }

    private static string GetFileName(string name)
    {
      var invalid = Path.GetInvalidFileNameChars();
      // A null name becomes empty, each invalid character becomes an underscore, and outer spaces
      // are trimmed, so "A/B " becomes "A_B".
      return new string((name ?? string.Empty).Select(x => invalid.Contains(x) ? '_' : x).ToArray()).Trim();
    }
  }
}

/*
 * Gives the report engine project data in two shapes, chosen by the report's data type. A single
 * report copies the current project. A list report copies every project in the list whose region
 * the user may print. DummyHelper turns each project into a flat record in the report's culture.
 * Both paths load the project details before any copy is made.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Project = CMS.Model.Project;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Projects
{
    /// <summary>
    /// Feeds projects to the reports: the current project, with the project's letter header, or
    /// the list; projects of a region the user may not print are left out.
    /// </summary>
    public class ProjectsReportController : ReportControllerBase
    {
        private readonly ProjectsController manager;
        private readonly Project currentProject;
        private readonly List<Project> projects;

        public ProjectsReportController(ProjectsController manager, Project currentProject, List<Project> projects, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentProject = currentProject;
            this.projects = projects;
        }

        /// <summary>for FastReport designer support only</summary>
        public ProjectsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List, ReportDataType.Single }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return dataType == ReportDataType.Single;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // Both checks run on every call, and a report of any other data type registers
            // nothing.
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterProject(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterProjects(report, fastReport);
        }

        private void RegisterProject(Report report, FastReport.Report fastReport)
        {
            if (currentProject == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // A project the user may not print is skipped without a message, so the report gets no
            // data.
            if (!manager.CanPrint(currentProject.Region)) return;
            manager.LoadProjectDetails(new List<Project> { currentProject });
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentProject, report.CultureInfo));
        }

        private void RegisterProjects(Report report, FastReport.Report fastReport)
        {
            manager.LoadProjectDetails(projects);
            // Details are loaded for every project, printable or not, and the region check runs
            // only afterwards. The filters given to the constructor go on to the list.
            RegisterList(report, fastReport, projects.FindAll(x => manager.CanPrint(x.Region)), x => DummyHelper.GetDummy(x, report.CultureInfo), Filters);
        }
    }
}

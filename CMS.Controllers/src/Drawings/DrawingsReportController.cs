/*
 * Hands the reports either the current drawing (Single) or the given drawings (List). In both
 * cases the project is registered as its own item first and the drawings after it, so a report can
 * print the project next to the drawing data. Drawing details are loaded through the drawings
 * controller before anything is registered. A Single report with no current drawing raises the "no
 * item selected" message and registers nothing, not even the project.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Drawing = CMS.Model.Drawing;
using Project = CMS.Model.Project;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Drawings
{
    /// <summary>
    /// Feeds drawings to the reports: the current drawing or the chosen ones, each time with the
    /// project, whose names head the drawing options.
    /// </summary>
    public class DrawingsReportController : ReportControllerBase
    {
        private readonly Project project;
        private readonly DrawingsController manager;
        private readonly Drawing currentDrawing;
        private readonly List<Drawing> drawings;

        /// <summary>
        /// project is registered for every report; drawings is used only by the List report and
        /// currentDrawing only by the Single report.
        /// </summary>
        public DrawingsReportController(Project project, DrawingsController manager, Drawing currentDrawing, List<Drawing> drawings)
            : base(null)
        {
            this.project = project;
            this.manager = manager;
            this.currentDrawing = currentDrawing;
            this.drawings = drawings;
        }

        /// <summary>for FastReport designer support only</summary>
        public DrawingsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List, ReportDataType.Single }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // Only one branch can match a report; other data types register nothing.
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterDrawing(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterDrawings(report, fastReport);
        }

        private void RegisterDrawing(Report report, FastReport.Report fastReport)
        {
            // Returning here also skips the project, so the report gets no data at all.
            if (currentDrawing == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // The loader takes a list, so the one drawing is wrapped.
            manager.LoadDrawingDetails(new List<Drawing> { currentDrawing });
            RegisterItem(report, fastReport, DummyHelper.GetDummy(project, report.CultureInfo));
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentDrawing));
        }

        private void RegisterDrawings(Report report, FastReport.Report fastReport)
        {
            manager.LoadDrawingDetails(drawings);
            RegisterItem(report, fastReport, DummyHelper.GetDummy(project, report.CultureInfo));
            // The method group picks the GetDummy overload that takes a Drawing; no filters are
            // passed.
            RegisterList(report, fastReport, drawings, DummyHelper.GetDummy);
        }
    }
}

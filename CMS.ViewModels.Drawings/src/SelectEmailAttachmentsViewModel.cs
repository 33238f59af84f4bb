/*
 * Gathers the files of a sending item's drawings and the user-defined email reports that the user
 * can tick as attachments.
 */
using CMS.Controllers.Drawings;
using CMS.Controllers.Reports;
using CMS.Model;
using CMS.ViewModels.Reports;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.Drawings
{
    public class SelectEmailAttachmentsViewModel : ViewModel
    {
        /// <summary>
        /// Drawings with no drawing or no file list are skipped, and each file gets the label
        /// "drawing name (file name)".
        /// </summary>
        public SelectEmailAttachmentsViewModel(SendingItem item, DrawingsController manager)
        {
            Files = new List<SelectableItem<DrawingFile>>();
            
                foreach (SendingDrawing d in manager.GetSendingDrawings(item))
                {
                    if ((d.Drawing != null) && (d.Drawing.Files != null))
                    {
                        foreach (DrawingFile f in d.Drawing.Files)
                        {
                            Files.Add(new SelectableItem<DrawingFile>(f, $"{d.Drawing.Name} ({f.FileName})"));
                        }
                    }
                }

            Reports = new List<SelectableItem<Report>>();

            // The report view model is used only to list reports and is disposed once the list is
            // built.
            using (ReportsViewModel vm = new ReportsViewModel(ModuleType.Drawings, manager.ProjectID,
                                                              new SendingItemsReportController(manager, item, null)))
            {
                // Report types are compared as text, so only reports whose data type string equals
                // this enum name are kept, sorted by name.
                string textDataType = ReportDataType.UserDefinedEmail.ToString();

                Reports = new List<SelectableItem<Report>>();

                foreach (ReportModel r in vm.Reports.Where(x => x.ReportDataType == textDataType).OrderBy(x => x.Name))
                {
                    Reports.Add(new SelectableItem<Report>(r.Report, r.Name));
                }
            }
        }

        public List<SelectableItem<Report>> Reports { get; }

        public List<SelectableItem<DrawingFile>> Files { get; }
    }
}

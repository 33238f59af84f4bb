using CMS.Controllers.DailyReports;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Base of the dialogs of a daily report's rows: each edits its row in place through the
    /// report dialog's controller, which saves the report with its rows.
    /// </summary>
    public abstract class DailyReportRowViewModel : ViewModel
    {
        protected readonly DailyReportsController manager;
        private List<Company> companies;

        protected DailyReportRowViewModel(DailyReportsController manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// The companies of the project, loaded on first read.
        /// </summary>
        public List<Company> Companies
        {
            get
            {
                if (companies == null)
                {
                    companies = manager.GetCompanies(manager.ProjectID);
                }

                return companies;
            }
        }
    }
}

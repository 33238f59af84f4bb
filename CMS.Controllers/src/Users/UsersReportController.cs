/*
 * Feeds the list of users to the report engine, for list reports only. Each user is converted
 * through DummyHelper with ConvertAll, with no culture. The converted list is registered together
 * with the filters given to the constructor.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Report = CMS.Model.Report;
using User = CMS.Model.User;

namespace CMS.Controllers.Users
{
    /// <summary>
    /// Feeds the list of users, with their employees and roles, to the reports.
    /// </summary>
    public class UsersReportController : ReportControllerBase
    {
        private readonly List<User> users;

        public UsersReportController(List<User> users, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.users = users;
        }

        /// <summary>for FastReport designer support only</summary>
        public UsersReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List }; }
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // ConvertAll builds a new list on every call, so changes to the users show up in the
            // next report.
            if (report.GetReportDataType() == ReportDataType.List)
                RegisterItems(report, fastReport, users.ConvertAll(DummyHelper.GetDummy), Filters);
        }
    }
}

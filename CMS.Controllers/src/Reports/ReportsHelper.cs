using System;
using System.Text.RegularExpressions;
using CMS.Model;

namespace CMS.Controllers.Reports
{
    /// <summary>Data types of the reports: read from a report or its stored name, and shown by name.</summary>
    public static class ReportsHelper
    {
        /// <summary>Gets the data type a report shows.</summary>
        public static ReportDataType GetReportDataType(Report report)
        {
            return report.GetReportDataType();
        }

        /// <summary>Gets the data type of a stored name; an unknown or empty one gives Unknown.</summary>
        public static ReportDataType GetReportDataType(string name)
        {
            return Enum.TryParse(name, out ReportDataType type) ? type : ReportDataType.Unknown;
        }

        /// <summary>Gets the name shown for a data type: the words of its name, e.g. "Company Details".</summary>
        public static string GetName(ReportDataType type)
        {
            return Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}

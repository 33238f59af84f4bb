using System.Globalization;
using CMS.Model;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows the causers' dates as short dates, in the order of DeficiencyCauserConverter. The
    /// model keeps no deadline per causer; a causer's only date is the date of its status, so
    /// that date is shown.
    /// </summary>
    public class DeficiencyCauserDeadlineConverter : DeficiencyCauserConverter
    {
        protected override string GetText(DeficiencyCauser causer)
        {
            return causer.StatusDate?.ToString("d", CultureInfo.CurrentCulture);
        }
    }
}

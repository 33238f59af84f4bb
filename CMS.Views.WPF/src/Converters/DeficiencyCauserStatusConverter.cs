using CMS.Model;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows the statuses of a deficiency's causers, in the order of DeficiencyCauserConverter.
    /// </summary>
    public class DeficiencyCauserStatusConverter : DeficiencyCauserConverter
    {
        protected override string GetText(DeficiencyCauser causer)
        {
            return causer.Status?.Name;
        }
    }
}

using CMS.Model;

namespace CMS.WPF.Converters
{
    /// <summary>
    /// Shows the causers of a deficiency in one line: their companies. The status and deadline
    /// converters show the causers in the same order, so the three columns line up.
    /// </summary>
    public class DeficiencyCauserConverter : ListConverter<DeficiencyCauser>
    {
        protected override string GetText(DeficiencyCauser causer)
        {
            return causer.Company?.Name;
        }
    }
}

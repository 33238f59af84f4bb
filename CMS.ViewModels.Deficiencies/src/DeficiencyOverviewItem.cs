/*
 * Plain data row pairing a company name with its deficiency and safety issue counts.
 */
using CMS.Controllers.Deficiencies;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficiencyOverviewItem
    {
        public string Company { get; set; }
        public int Deficiencies { get; set; }
        public int SafetyIssues { get; set; }
    }
}

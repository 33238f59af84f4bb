/*
 * Holds one deficiency as printed text. DummyHelper fills Causers with every causer company,
 * joined by commas. Causer, CauserStatus and CauserStatusDate describe only the one company the
 * report is made for, and the status fields stay null when no company is given.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A deficiency with its state, and the state of the causer the report is for.
    /// </summary>
    public class Deficiency
    {
        public string Number { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public string WBSItem { get; set; }

        public string DeficiencyType { get; set; }

        public string Occasion { get; set; }

        public string DateEntered { get; set; }

        public string Deadline { get; set; }

        public bool IsSafetyIssue { get; set; }

        public string Status { get; set; }

        public string StatusDate { get; set; }

        public string StatusEnteredBy { get; set; }

        public string StatusComment { get; set; }

        public string Causers { get; set; }

        public string Causer { get; set; }

        public string CauserStatus { get; set; }

        public string CauserStatusDate { get; set; }
    }
}

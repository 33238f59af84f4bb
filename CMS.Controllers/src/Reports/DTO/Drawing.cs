/*
 * Holds one drawing as printed text, with linked options reduced to their names. DummyHelper takes
 * Index, VersionName, DrawnBy and ApprovedBy from the current version, and they stay null when the
 * drawing has none.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A drawing with its options and current version.
    /// </summary>
    public class Drawing
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Scale { get; set; }

        public string Size { get; set; }

        public string WBSItem { get; set; }

        public string Designer { get; set; }

        public string DesignPhase { get; set; }

        public string DesignState { get; set; }

        public string DrawingKind { get; set; }

        public string DrawingType { get; set; }

        public string CustomAttribute { get; set; }

        public string Index { get; set; }

        public string VersionName { get; set; }

        public string DrawnBy { get; set; }

        public string ApprovedBy { get; set; }
    }
}

namespace CMS.Model
{
    /// <summary>
    /// A category of time days: work, holiday, illness ...
    /// </summary>
    public class TimeCategory : OptionBase
    {
        public string Symbol { get; set; }

        /// <summary>
        /// Whether a day of this category counts as a work day.
        /// </summary>
        public bool WorkDay { get; set; }
    }
}

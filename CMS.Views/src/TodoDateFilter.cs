namespace CMS.Views
{
    /// <summary>
    /// The choices of the due-date filter of the to-do and meeting item lists.
    /// </summary>
    public enum TodoDateFilter
    {
        /// <summary>
        /// Items not finished yet.
        /// </summary>
        Pending,

        /// <summary>
        /// Finished items.
        /// </summary>
        Finished,

        /// <summary>
        /// Open items due within 30 days, or overdue.
        /// </summary>
        DueIn1Month,

        /// <summary>
        /// Open items due within 7 days, or overdue.
        /// </summary>
        DueIn1Week,

        /// <summary>
        /// Open items due today or before.
        /// </summary>
        Overdur
    }
}

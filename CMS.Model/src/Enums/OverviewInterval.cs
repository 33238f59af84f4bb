namespace CMS.Model
{
    /// <summary>
    /// The period of a line of the daily reports overview.
    /// </summary>
    public enum OverviewInterval
    {
        Daily,
        Weekly,
        Monthly
    }
}

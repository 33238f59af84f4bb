namespace CMS.Model
{
    /// <summary>
    /// An employee who gets the deficiencies of an inspection.
    /// </summary>
    public class DeficiencyOccasionDistributionItem
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }
    }
}

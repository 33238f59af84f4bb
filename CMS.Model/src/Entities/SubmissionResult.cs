namespace CMS.Model
{
    /// <summary>
    /// A bid of another company for an opportunity.
    /// </summary>
    public class SubmissionResult
    {
        public int ID { get; set; }

        public virtual Opportunity Opportunity { get; set; }

        public string Company { get; set; }

        public int Amount { get; set; }
    }
}

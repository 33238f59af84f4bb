namespace CMS.Model
{
    /// <summary>
    /// A currency of projects.
    /// </summary>
    public class Currency
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}

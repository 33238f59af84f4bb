namespace CMS.Model
{
    /// <summary>
    /// A department of a company.
    /// </summary>
    public class Department
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public virtual Company Company { get; set; }

        public override string ToString() => Name;
    }
}

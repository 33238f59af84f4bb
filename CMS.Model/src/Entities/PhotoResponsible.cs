namespace CMS.Model
{
    /// <summary>
    /// A company responsible for what a photo shows.
    /// </summary>
    public class PhotoResponsible
    {
        public int ID { get; set; }

        public virtual Photo Photo { get; set; }

        public int CompanyID { get; set; }

        public virtual Company Company { get; set; }
    }
}

namespace CMS.Model
{
    /// <summary>
    /// A change made in a version of a drawing. Who made it notifies, as the change dialog picks
    /// it.
    /// </summary>
    public class DrawingChange : NotifyingEntity
    {
        private string employee;

        public int ID { get; set; }

        public virtual DrawingVersion DrawingVersion { get; set; }

        public string Employee
        {
            get => employee;
            set => Set(ref employee, value);
        }
    }
}

namespace CMS.Model
{
    /// <summary>
    /// A machine of a project.
    /// </summary>
    public class Machine
    {
        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public Machine Clone()
        {
            return new Machine
            {
                Name = Name
            };
        }
    }
}

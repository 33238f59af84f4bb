using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// An entry of a list drawings are described with (a project's, or the library's template):
    /// a symbol and its meaning.
    /// </summary>
    public abstract class DrawingOption : ISortableItem
    {
        public int ID { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        [NotMapped]
        public string PrefixAndDescription => Symbol + " " + Name;

        [NotMapped]
        public string FullName => PrefixAndDescription;

        /// <summary>
        /// Copies the values into a new entry that belongs to no project yet.
        /// </summary>
        protected T Clone<T>() where T : DrawingOption, new()
        {
            return new T { Symbol = Symbol, Name = Name, Order = Order };
        }
    }
}

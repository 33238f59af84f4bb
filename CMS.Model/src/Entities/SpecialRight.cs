using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A right, named as its <see cref="Rights"/>, of a module or of none.
    /// </summary>
    [Table("users_rights")]
    public class SpecialRight
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public virtual Module Module { get; set; }
    }
}

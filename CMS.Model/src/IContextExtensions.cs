using System.Data.Entity.Infrastructure;

namespace CMS.Model
{
    /// <summary>
    /// What a context does besides Entity Framework's work.
    /// </summary>
    public interface IContextExtensions
    {
        /// <summary>
        /// Stamps an entry before it is saved.
        /// </summary>
        /// <param name="entry">the entry</param>
        /// <param name="userName">the user who saves, or null</param>
        void UpdateEntityBeforeSaving(DbEntityEntry entry, string userName);
    }
}

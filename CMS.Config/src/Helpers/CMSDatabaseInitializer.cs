/*
 * Implements the Entity Framework database initializer for CMSContext with an empty
 * InitializeDatabase, so wherever it is used the database is neither created, checked nor
 * migrated.
 */
#pragma warning disable CA1063 // Implement IDisposable Correctly
using CMS.Model;
using System.Data.Entity;

namespace CMS.Config.Helpers
{
    public class CMSDatabaseInitializer : IDatabaseInitializer<CMSContext>
    {
        public void InitializeDatabase(CMSContext context)
        {
            
        }
    }
}
#pragma warning restore CA1063 // Implement IDisposable Correctly

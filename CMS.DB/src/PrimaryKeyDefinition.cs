using System;

namespace CMS.DB
{
    /// <summary>
    /// A column of the primary key of a table added by <see cref="ISQLHelper.AddTable"/>.
    /// </summary>
    public class PrimaryKeyDefinition
    {
        public PrimaryKeyDefinition(string name, Type type, bool autoIncrement = true)
        {
            Name = name;
            Type = type;
            AutoIncrement = autoIncrement;
        }

        public string Name { get; }

        public Type Type { get; }

        /// <summary>
        /// Gets whether the database numbers new rows itself.
        /// </summary>
        public bool AutoIncrement { get; }
    }
}

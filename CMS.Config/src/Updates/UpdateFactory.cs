/*
 * Finds every non-abstract type implementing IUpdate in the assembly that declares IUpdate,
 * creates each one through its parameterless constructor, and keeps them sorted by ascending
 * Version. One instance is built lazily on the first read of Instance, so the reflection scan runs
 * once per process. CurrentVersion reports the highest update version and falls back to the entry
 * assembly's version when no updates were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CMS.Config.Updates
{
    public class UpdateFactory
    {
        private UpdateFactory()
        {
            DBUpdates = new List<IUpdate>();
            Type[] assemblyTypes;
            try
            {
                assemblyTypes = typeof(IUpdate).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Where WPF is missing (tests on Linux), the windows can't load; the updates
                // need none of it, so the types that loaded are searched.
                assemblyTypes = ex.Types;
            }
            // Null entries are types that failed to load. GetInterface matches the interface by
            // name, and abstract types are excluded because they cannot be instantiated.
            var types = from x in assemblyTypes.ToList()
                        where x != null && x.GetInterface("IUpdate") != null && !x.IsAbstract
                        select x;
            foreach (var type in types)
            {
                // Each update type needs a public parameterless constructor; otherwise
                // CreateInstance throws and the first read of Instance fails.
                var update = (IUpdate)Activator.CreateInstance(type);
                DBUpdates.Add(update);
            }
            var comparer = new Comparison<IUpdate>(CompareVersion);
            // Ascending order, for example 2.3.0, 2.3.2, 2.3.3, 2.3.98. List.Sort is not stable,
            // so two updates with equal versions have no fixed relative order.
            DBUpdates.Sort(comparer);
        }

        private static int CompareVersion(IUpdate a, IUpdate b)
        {
            // Version.CompareTo compares major, minor, build and then revision, so 2.3.98 sorts
            // after 2.3.3.
            return a.Version.CompareTo(b.Version);
        }

        /// <summary>
        /// Lazy with the default thread-safety mode runs the constructor only once, even when
        /// several threads read Instance at the same moment.
        /// </summary>
        private static readonly Lazy<UpdateFactory> instanceHolder = new Lazy<UpdateFactory>(() => new UpdateFactory());

        public static UpdateFactory Instance => instanceHolder.Value;

        /// <summary>
        /// Max over Version objects returns null for an empty list, and only that case uses the
        /// entry assembly's version.
        /// </summary>
        public Version CurrentVersion => DBUpdates.Max(x => x.Version) ?? System.Reflection.Assembly.GetEntryAssembly().GetName().Version;

        internal List<IUpdate> DBUpdates { get; }
    }
}

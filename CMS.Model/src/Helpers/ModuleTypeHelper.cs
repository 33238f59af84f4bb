using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CMS.Model.Helpers
{
    /// <summary>
    /// Names, icons and kinds of the modules.
    /// </summary>
    public static class ModuleTypeHelper
    {
        /// <summary>
        /// Gets the name shown for a module: the words of its type, e.g. "Daily Reports".
        /// </summary>
        public static string GetName(ModuleType type)
        {
            return Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }

        public static string GetDescription(ModuleType type)
        {
            return GetName(type);
        }

        /// <summary>
        /// Gets the pack URI of the module's icon among the images of CMS.ResX.
        /// </summary>
        public static string GetIconUri(ModuleType type)
        {
            return $"pack://application:,,,/CMS.ResX;component/Images/{type}.png";
        }

        /// <summary>
        /// Gets the module of a name given by <see cref="GetName"/> or of a type's name; an
        /// unknown or empty one gives null.
        /// </summary>
        public static ModuleType? GetModuleType(string name)
        {
            foreach (ModuleType type in Enum.GetValues(typeof(ModuleType)))
            {
                if (GetName(type) == name || type.ToString() == name) return type;
            }
            return null;
        }

        /// <summary>
        /// Gets the module a report belongs to.
        /// </summary>
        public static ModuleType? GetModuleType(Report report)
        {
            return GetModuleType(report.Module);
        }

        /// <summary>
        /// Gets the modules whose data belongs to a project; their rights go to project roles.
        /// </summary>
        public static List<ModuleType> GetProjectBasedModuleTypes()
        {
            return new List<ModuleType>
            {
                ModuleType.ConcreteReports, ModuleType.Concrete, ModuleType.DailyReports, ModuleType.Deficiencies, ModuleType.Drawings,
                ModuleType.DrawingOptions, ModuleType.Emails, ModuleType.Meetings, ModuleType.Photos, ModuleType.Performance,
                ModuleType.ProjectOptions, ModuleType.QC
            };
        }
    }
}

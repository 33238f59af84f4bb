using System;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.License
{
    /// <summary>
    /// The module licences a user holds, as flags in <see cref="User.Modules"/>.
    /// </summary>
    public static class LicenseHelper
    {
        [Flags]
        public enum ModuleFlag
        {
            Addresses = 1,
            Acquisition = 2,
            Projects = 4,
            ProjectPerformance = 8,
            Links = 16,
            DailyReports = 32,
            Deficiencies = 64,
            Photos = 128,
            Meetings = 256,
            Drawings = 512,
            Time = 1024,
            Todo = 2048,
            Schedules = 4096,
            QC = 8192,
            ConcreteReports = 16384
        }

        /// <summary>
        /// The number of users holding the module's licence.
        /// </summary>
        public static int CountLicenses(IQueryable<User> users, ModuleFlag flag)
        {
            return users.Count(x => (x.Modules & (int)flag) != 0);
        }

        public static ModuleFlag SetFlag(ModuleFlag modules, ModuleFlag flag, bool on)
        {
            return on ? modules | flag : modules & ~flag;
        }
    }
}

/*
 * Reads application-wide data from the database context: the settings row, the standard logo, the
 * projects visible to a user and the number of users online. Every query is built on the inherited
 * context and run through Executor, and only the version update changes data.
 */
using CMS.Controllers.Configuration;
using CMS.Model;
using CMS.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.Controllers.General
{
    /// <summary>
    /// Represents controller that manages application settings
    /// </summary>
    public class ApplicationSettingsController : CMSController
    {
        /// <summary>Creates a new instance of ApplicationSettingsController class</summary>
        public ApplicationSettingsController() : base()
        {
        }

        /// <summary>Creates a new instance of ApplicationSettingsController class</summary>
        /// <param name="connectionManager">ConnectionManager object that holds information about database connection settings</param>
        public ApplicationSettingsController(ConnectionManager connectionManager) : base(connectionManager)
        {
        }

        /// <summary>Gets a collection of application settings</summary>
        public ApplicationSetting GetApplicationSettings()
        {
            var query = context.ApplicationSettings.Select(i => i);
            // Returns the first settings row, whatever that row is; no filter is applied.
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>Updates the version number maintained on the server</summary>
        /// <param name="programVersion">Current version number</param>
        public void UpdateVersionNumber(string programVersion)
        {
            ApplicationSetting settings = GetApplicationSettings();
            // Only the loaded entity is changed; this method calls no save, and a missing settings
            // row causes a NullReferenceException here.
            settings.Version = programVersion;
        }

        /// <summary>Gets the standard logo</summary>
        public byte[] GetStandardLogo()
        {
            var query = context.Logos.Where(i => i.IsStandard);
            var logo = Executor.GetFirstOrDefault(query);

            if (logo == null)
                return null;

            return logo.Data;
        }

        /// <summary>Gets visible projects for the specified user</summary>
        /// <param name="userName">User name</param>
        public List<Project> GetVisibleProjects(string userName)
        {
            // Both sides are lowered, so the match ignores case, for example "Admin" matches
            // "admin"; a null userName throws.
            userName = userName.ToLower();
            var userQuery = context.Users.Where(i => i.UserName.ToLower() == userName);
            var user = Executor.GetFirstOrDefault(userQuery);

            if (user == null)
                return null;

            // Any general role flagged IsAdmin gives access to every project, without looking at
            // the visibility table.
            if (user.GeneralRoles.Any(x => x.IsAdmin))
            {
                var query = context.Projects.Select(x => x);
                return Executor.GetList(query);
            }

            // Users without an admin role see only the projects linked to them in VisibleProjects.
            var visibleProjects = context.VisibleProjects.Where(x => x.User.ID == user.ID).Select(x => x.Project);
            return Executor.GetList(visibleProjects);
        }

        /// <summary>Gets a number of users online</summary>
        public int GetUsersOnline()
        {
            // Counts users flagged Online directly on the context, not through Executor.
            return context.Users.Count(x => x.Online);
        }
    }
}

/*
 * Backs a login form. It loads the saved user name, database and language from
 * UserSettingsHelper.Settings, fills any gaps with defaults, and Save writes the edited choices
 * back. Assigning a new CurrentLanguage switches the current thread's culture and re-raises
 * notifications for the label properties, so captions re-read their resource text. Languages lists
 * the cultures that have their own resource set for ResX.CMS, and the databases come from the
 * configured connection names.
 */
using CMS.DB;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;

namespace CMS.ViewModels.General
{
    public class LoginViewModel : ViewModel, IPasswordViewModel
    {

        #region Fields

        private string currentUser;
        private string currentDatabase;
        private string currentLanguage;
        private string currentPassword;

        #endregion Fields

        #region Constructor

        public LoginViewModel() : base()
        {
            var userSettings = UserSettingsHelper.Settings;
            CurrentUser = userSettings.UserName;
            CurrentDatabase = userSettings.Database;
            // The language is assigned only when one was saved, because each assignment runs
            // UpdateLanguage and switches the thread culture.
            if (!string.IsNullOrWhiteSpace(userSettings.Language))
            {
                CurrentLanguage = userSettings.Language;
            }

            if (string.IsNullOrWhiteSpace(CurrentUser))
            {
                // Falls back to the operating system's logged-on user name when no name was saved.
                CurrentUser = Environment.UserName;
            }

            // language
            if (string.IsNullOrWhiteSpace(CurrentLanguage))
            {
                // Walks up the parent chain until a neutral culture is reached; for example, de-CH
                // becomes de. That culture's native name is then looked up in Languages.
                var culture = CultureInfo.CurrentCulture;
                while (culture.Parent != null && culture.IsNeutralCulture == false)
                {
                    culture = culture.Parent;
                }

                if (this.Languages.Contains(culture.NativeName))
                {
                    CurrentLanguage = culture.NativeName;
                }

                // If the system language has no resources, the first entry is used, which is
                // English because it is always added first.
                if (string.IsNullOrWhiteSpace(CurrentLanguage) && Languages.Any())
                {
                    CurrentLanguage = Languages.First();
                }
            }

            // database
            var databases = CMS.Controllers.Configuration.Definitions.Config.Connections.ConvertAll<string>(x => x.Name);
            // This list is built separately from the cached Databases property. The first
            // configured connection becomes the default when none was saved, and with no
            // connections CurrentDatabase stays as loaded.
            if (string.IsNullOrWhiteSpace(CurrentDatabase) && databases.Any())
                CurrentDatabase = databases.First();

        }

        #endregion Constructor

        #region Properties

        public string CurrentUser
        {
            get { return currentUser; }
            set
            {
                if (currentUser != value)
                {
                    currentUser = value;
                    OnPropertyChanged("CurrentUser");
                }
            }
        }


        public string CurrentDatabase
        {
            get { return currentDatabase; }
            set
            {
                if (currentDatabase != value)
                {
                    currentDatabase = value;
                    OnPropertyChanged("CurrentDatabase");
                }
            }
        }

        public string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (currentLanguage != value)
                {
                    currentLanguage = value;
                    OnPropertyChanged("CurrentLanguage");
                    // Runs only on an actual change, after the CurrentLanguage notification has
                    // been raised.
                    UpdateLanguage();
                }
            }
        }

        public string CurrentPassword
        {
            get { return currentPassword; }
            set
            {
                if (currentPassword != value)
                {
                    currentPassword = value;
                    OnPropertyChanged("CurrentPassword");
                }
            }
        }

        /// <summary>
        /// Filled on the first read of Databases and then reused, so later configuration changes
        /// are not reflected.
        /// </summary>
        private List<string> databases;

        public List<string> Databases
        {
            get
            {

                if (databases == null)
                {
                    databases = CMS.Controllers.Configuration.Definitions.Config.Connections.ConvertAll<string>(x => x.Name);
                }

                return databases;
            }
        }

        private List<string> languages;

        public List<string> Languages
        {
            get
            {
                if (languages == null)
                {
                    // English is added first, then each named neutral culture whose resource set
                    // exists. Resources are loaded with parent fallback turned off, so a culture
                    // is listed only if it has resources of its own.
                    languages = new List<string>();

                    ResourceManager rm = new ResourceManager(typeof(ResX.CMS));
                    CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);

                    // add hardcoded english culture as first entry
                    languages.Add((new CultureInfo("en")).NativeName);

                    foreach (CultureInfo culture in cultures)
                    {
                        // An empty Name marks the invariant culture, which is skipped.
                        if (culture.Name != "" && rm.GetResourceSet(culture, true, false) != null)
                        {
                            languages.Add(culture.NativeName); ;
                        }
                    }
                }

                return languages;
            }
        }

        public string Header
        {
            get
            {
                return "CMS " + Globals.ApplicationVersion.ToString(2);
            }
        }

        public string Version
        {
            get
            {
                return "Ver. " + Globals.ApplicationVersion.ToString(3);
            }
        }

        public string LabelUserName
        {
            // The label getters read ResX.CMS on every call, so after UpdateLanguage re-raises
            // their notifications, bindings fetch the text again.
            get { return ResX.CMS.UserName; }
        }

        public string LabelPassword
        {
            get { return ResX.CMS.Password; }
        }

        public string LabelDatabase
        {
            get { return ResX.CMS.Database; }
        }

        public string LabelLanguage
        {
            get { return ResX.CMS.Language; }
        }

        public string LabelOK
        {
            get { return ResX.CMS.OK; }
        }

        public string LabelCancel
        {
            get { return ResX.CMS.Cancel; }
        }

        #endregion Properties

        #region Methods

        private void UpdateLanguage()
        {
            if (string.IsNullOrWhiteSpace(CurrentLanguage) == false)
            {
                // An unrecognised native name yields null, which leaves the culture and the labels
                // unchanged. Only the calling thread's culture and UI culture are switched.
                CultureInfo culture = CMS.Tools.SystemTools.Cultures.GetCultureInfoFromNativeName(CurrentLanguage);
                if (culture != null)
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    OnPropertyChanged("LabelUserName");
                    OnPropertyChanged("LabelPassword");
                    OnPropertyChanged("LabelDatabase");
                    OnPropertyChanged("LabelLanguage");
                    OnPropertyChanged("LabelOK");
                    OnPropertyChanged("LabelCancel");
                }
            }
        }

        /// <summary>
        /// Copies the user, database and language into the shared settings object. CurrentPassword
        /// is not copied.
        /// </summary>
        public void Save()
        {
            var userSettings = UserSettingsHelper.Settings;
            userSettings.UserName = CurrentUser;
            userSettings.Database = CurrentDatabase;
            userSettings.Language = CurrentLanguage;
        }

        #endregion Methods
    }
}

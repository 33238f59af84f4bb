/*
 * Keeps the application's license in step with a remote license server and meters per-module seats
 * among users. The constructor builds a REST client for the configured server. SyncLicense,
 * ActivateLicense and RequestTrialLicense exchange DES-encrypted JSON with that server, keep the
 * encrypted license text and sync dates in the single ApplicationSettings row, and cache the
 * decoded license in a static field. GetLicenses reads only that cached license, so one of those
 * three calls must succeed first or every metered module reports zero seats. Seats are bit flags
 * in each User.Modules value; SwitchLicense sets and clears them and LicenseAvailable counts them.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Reflection;
using CMS.Model;
using CMS.Tools.Security;
using Newtonsoft.Json;
using RestSharp;

namespace CMS.Controllers.License
{
    using ResX = CMS.ResX.CMS;

    public class LicenseController : DBControllerBase<CMSContext>
    {
        /// <summary>
        /// The same key and IV encrypt every request and decrypt both the server replies and the
        /// stored settings.License text, so changing either makes licenses already stored
        /// unreadable.
        /// </summary>
        private const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        private const string EncryptionIV = "ENCRYPTION_IV_PLACEHOLDER";

        /// <summary>
        /// After the constructor runs, this base address always has a scheme and ends with a slash.
        /// </summary>
        readonly string licenseServer;

        /// <summary>
        /// Shared by every instance and by the static GetLicenses. Each sync, activation or trial
        /// request overwrites it, and failed calls set it to null, which makes every metered seat
        /// count 0.
        /// </summary>
        private static Model.License license;

        /// <summary>
        /// Created once per controller and released in Dispose.
        /// </summary>
        readonly RestClient client;

        public LicenseController()
        {
            var c = Configuration.Definitions.Config.GetCurrentConnection();

            licenseServer = c.LicenseServer;
            if (!licenseServer.StartsWith("http://", StringComparison.Ordinal) && !licenseServer.StartsWith("https://", StringComparison.Ordinal))
            {
                licenseServer = $"http://{licenseServer}";
            }
            // The slash is added only when it is missing, so an address that already ends in / is
            // not doubled.
            if (!licenseServer.EndsWith("/", StringComparison.Ordinal))
            {
                licenseServer += "/";
            }

            client = new RestClient(licenseServer);
        }

        /// <summary>
        /// Returns the current license and contacts the server at most once a day unless skipSync
        /// is set. It returns null when there is no settings row, license text or code, when the
        /// server answers 403, when the reply is blank, or when the offline grace period has run
        /// out.
        /// </summary>
        public Model.License SyncLicense(bool skipSync)
        {
            var settings = Executor.GetFirstOrDefault(context.ApplicationSettings);
            if (settings == null || string.IsNullOrWhiteSpace(settings.License) ||
                string.IsNullOrWhiteSpace(settings.Code))
            {
                return null;
            }

            var encryptor = new Encryption(EncryptionType.DES);

            // && binds tighter than ||, so the stored copy is used when skipSync is set or a sync
            // already happened today. An inactive stored license still falls through to a server
            // sync, even with skipSync set.
            if (skipSync || settings.LastSync.HasValue && settings.LastSync.Value.Date == DateTime.Today)
            {
                var result = encryptor.DecryptText(settings.License, EncryptionKey, EncryptionIV);
                // The cache is overwritten before the IsActive check, so it holds the stored
                // license even when that license is inactive and a server sync follows.
                license = JsonConvert.DeserializeObject<Model.License>(result);
                if (license.IsActive)
                {
                    return license;
                }

            }

            // Any exception from building, sending or decoding the request lands in the catch and
            // gets the same grace check as an unexpected status code.
            try
            {
                var request = new RestRequest("api/SyncAPI/Synchronize");

                // The request body is this DTO as JSON, encrypted and sent as one text parameter;
                // the reply is decoded the same way in reverse.
                var dto = new SyncLicenseDTO
                {
                    Company = settings.CompanyName,
                    Code = settings.Code,
                    Version = $"CMS {Globals.ApplicationVersion.ToString(3)}"
                };
                var content = JsonConvert.SerializeObject(dto);
                var encrypted = encryptor.EncryptText(content, EncryptionKey, EncryptionIV);
                request.AddParameter("text", encrypted);

                // Blocks the calling thread until the server answers.
                var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // A blank body returns null without raising an error and without changing the
                    // settings.
                    var cleanContent = CleanContent(response.Content);
                    if (cleanContent == null)
                    {
                        return null;
                    }

                    var decrypted = encryptor.DecryptText(cleanContent, EncryptionKey, EncryptionIV);
                    var limit = JsonConvert.DeserializeObject<Model.License>(decrypted);

                    // Code and company are taken from the server reply, so the next sync sends
                    // whatever the server returned. The encrypted text is stored as received, not
                    // re-encrypted.
                    settings.Code = limit.Code;
                    settings.CompanyName = limit.Company;
                    settings.License = cleanContent;
                    // Both dates are reset: LastSync stops further server calls today, and
                    // LastServerConnection restarts the offline grace period.
                    settings.LastServerConnection = DateTime.Now;
                    settings.LastSync = DateTime.Now;
                    SaveChanges();

                    license = limit;
                    return limit;
                }

                // A 403 ends the call at once without the grace period, so a refused license is
                // not served from the stored copy.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    OnDataError(new ApplicationException(ResX.MessageLicenseInternetConnectionRequiredError + Environment.NewLine + ExtractResponseMessage(response)));
                    return null;
                }

                // Any other status falls back to the stored license while the grace period lasts.
                if (!CheckLastSync(settings))
                {
                    return null;
                }
            }
            catch (Exception)
            {
                if (!CheckLastSync(settings))
                {
                    return null;
                }
            }

            // Reached only after CheckLastSync has passed. It decodes the stored license and
            // returns it whether or not that license is active.
            var result1 = encryptor.DecryptText(settings.License, EncryptionKey, EncryptionIV);
            license = JsonConvert.DeserializeObject<Model.License>(result1);
            return license;
        }

        /// <summary>
        /// Allows 15 whole days of offline use after the last successful server connection.
        /// Example: a last connection 10 days ago gives daysPassed 10, which passes, and the
        /// message reports 15 - 10 + 1 = 6 days; at 16 days the check fails. TimeSpan.Days
        /// truncates, so 15 days and 23 hours still counts as 15. With no recorded connection,
        /// daysPassed stays 0 and the check passes.
        /// </summary>
        private bool CheckLastSync(Model.ApplicationSetting settings)
        {
            const int limit = 15;
            int daysPassed = 0;
            if (settings.LastServerConnection.HasValue)
            {
                // Max clamps a negative span, such as one caused by a clock set back, to zero.
                daysPassed = Math.Max((DateTime.Now - settings.LastServerConnection.Value).Days, 0);
            }

            if (daysPassed > limit)
            {
                OnDataError(new ApplicationException(ResX.MessageLicenseInternetConnectionRequiredError));
                license = null;
                return false;
            }

            // Setting LastSync to now makes later calls today take the stored-license path in
            // SyncLicense without retrying the server, as long as that license is active.
            settings.LastSync = DateTime.Now;
            SaveChanges();
            // This is raised even when the check passes, as a warning; the caller still receives a
            // license.
            OnDataError(new ApplicationException(string.Format(ResX.MessageLicenseServerConnectError, limit - daysPassed + 1)));
            return true;
        }

        /// <summary>
        /// Sends the encrypted activation DTO and, on a 200 reply, stores and caches the returned
        /// license. Any failure is reported through OnDataError, clears the cache and returns null.
        /// </summary>
        public Model.License ActivateLicense(SyncLicenseDTO dto)
        {
            try
            {
                var settingsSet = context.ApplicationSettings;
                var settings = Executor.GetFirstOrDefault(settingsSet);
                // On first run this creates the single settings row, versioned from the calling
                // assembly, before contacting the server, so the row exists even if activation
                // fails.
                if (settings == null)
                {
                    var assembly = Assembly.GetCallingAssembly();
                    var name = assembly.GetName();
                    settings = new ApplicationSetting
                    {
                        CompanyName = dto.Company,
                        Version = name.Version.ToString(3)
                    };
                    context.ApplicationSettings.Add(settings);
                    SaveChanges();
                }

                var request = new RestRequest("api/LicenseAPI/Activate");
                var encryptor = new Encryption(EncryptionType.DES);
                var content = JsonConvert.SerializeObject(dto);
                var encrypted = encryptor.EncryptText(content, EncryptionKey, EncryptionIV);

                request.AddParameter("text", encrypted);
                var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // As in SyncLicense, a blank reply returns null without reporting an error and
                    // without touching the cache.
                    var cleanContent = CleanContent(response.Content);
                    if (cleanContent == null)
                    {
                        return null;
                    }
                    var decrypted = encryptor.DecryptText(cleanContent, EncryptionKey, EncryptionIV);
                    license = JsonConvert.DeserializeObject<Model.License>(decrypted);

                    settings.Code = license.Code;
                    settings.CompanyName = license.Company;
                    settings.License = cleanContent;
                    settings.LastServerConnection = DateTime.Now;
                    settings.LastSync = DateTime.Now;

                    context.SaveChanges();

                    return license;
                }

                OnDataError(new ApplicationException(ExtractResponseMessage(response)));
                license = null;
                return null;
            }
            catch (Exception ex)
            {
                OnDataError(ex);
                license = null;
                return null;
            }

        }

        /// <summary>
        /// Requests a trial with plain form parameters and no encryption. RestSharp deserializes
        /// the JSON reply directly.
        /// </summary>
        public Model.License RequestTrialLicense(RequestLicenseDTO dto)
        {

            try
            {
                var settingsSet = context.ApplicationSettings;
                var settings = Executor.GetFirstOrDefault(settingsSet);

                // A missing settings row is created first. An existing row has its company
                // replaced only when the DTO carries a non-blank one.
                if (settings == null)
                {
                    settings = new ApplicationSetting
                    {
                        CompanyName = dto.Company,
                        Version = Globals.ApplicationVersion?.ToString(3)
                    };
                    context.ApplicationSettings.Add(settings);
                    SaveChanges();
                }
                else if (!string.IsNullOrWhiteSpace(dto.Company))
                {
                    settings.CompanyName = dto.Company;
                    SaveChanges();
                }

                var request = new RestRequest("api/LicenseAPI/GetTrial");

                request.AddParameter("company", dto.Company);
                request.AddParameter("name", dto.Name);
                request.AddParameter("email", dto.EmailAddress);

                var response = client.ExecuteAsync(request).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    license = client.Deserialize<Model.License>(response).Data;

                    // Encrypts the trial license here so that settings.License has the same form
                    // SyncLicense decrypts.
                    var encryptor = new Encryption(EncryptionType.DES);
                    var content = JsonConvert.SerializeObject(license);
                    var encrypted = encryptor.EncryptText(content, EncryptionKey, EncryptionIV);

                    settings.License = encrypted;
                    settings.Code = license.Code;
                    // LastSync is not set here, so the next SyncLicense call without skipSync
                    // contacts the server.
                    settings.LastServerConnection = DateTime.Now;
                    settings.CompanyName = license.Company;

                    SaveChanges();

                    return license;
                }

                OnDataError(new ApplicationException(ExtractResponseMessage(response)));
                license = null;
                return null;
            }
            catch (Exception ex)
            {
                OnDataError(ex);
                license = null;
                return null;
            }
        }

        /// <summary>
        /// Strips the quotes the server puts around a string reply. Trim removes every leading and
        /// trailing quote mark, so abc wrapped in quotes becomes abc. Text quoted on one side only
        /// is returned unchanged, and blank input gives null.
        /// </summary>
        private static string CleanContent(string content)
        {
            if (!string.IsNullOrWhiteSpace(content))
            {
                if (content.StartsWith("\"", StringComparison.Ordinal) &&
                    content.EndsWith("\"", StringComparison.Ordinal))
                {
                    return content.Trim('"');
                }

                return content;
            }

            return null;
        }

        /// <summary>
        /// Tells whether one more user can take a seat for the module. The answer is true when the
        /// module is unmetered, and otherwise true only when the allowed count exceeds the users
        /// already flagged. Example: 5 allowed with 5 flagged gives false, and 5 allowed with 4
        /// flagged gives true.
        /// </summary>
        public bool LicenseAvailable(ModuleType type)
        {
            int users = 0;
            var allowed = GetLicenses(type);

            if (!allowed.HasValue)
            {
                return true;
            }

            // Several types share one flag: Estimation uses the Projects seats, OwnerDrawing and
            // TeamDrawing share the Drawings seats, and ModuleType.Drawings counts the Photos
            // flag.
            switch (type)
            {
                // With no valid license, GetLicenses returns 0 rather than null for these types,
                // so this case is what keeps them available.
                case ModuleType.Administration:
                case ModuleType.Configuration:
                case ModuleType.Historic:
                case ModuleType.Iot:
                case ModuleType.PermissionSetup:
                case ModuleType.Subscription:
                case ModuleType.WeightTicket:
                    return true;
                case ModuleType.Addresses:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Addresses);
                    break;
                case ModuleType.Acquisition:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Acquisition);
                    break;
                case ModuleType.Estimation:
                case ModuleType.Projects:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Projects);
                    break;
                case ModuleType.Performance:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.ProjectPerformance);
                    break;
                case ModuleType.Links:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Links);
                    break;
                case ModuleType.DailyReports:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.DailyReports);
                    break;
                case ModuleType.ConcreteReports:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.ConcreteReports);
                    break;
                case ModuleType.Deficiencies:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Deficiencies);
                    break;
                case ModuleType.Drawings:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Photos);
                    break;
                case ModuleType.Meetings:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Meetings);
                    break;
                case ModuleType.OwnerDrawing:
                case ModuleType.TeamDrawing:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Drawings);
                    break;
                case ModuleType.Time:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Time);
                    break;
                case ModuleType.Todo:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Todo);
                    break;
                case ModuleType.Schedule:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.Schedules);
                    break;
                case ModuleType.QC:
                    users = LicenseHelper.CountLicenses(context.Users, LicenseHelper.ModuleFlag.QC);
                    break;
            }

            // A type absent from both switches gets 0 allowed from GetLicenses, so the answer for
            // it is false.
            return allowed.Value > users;
        }

        /// <summary>
        /// Gives the seat count for a module from the cached license: null means unlimited and 0
        /// means none.
        /// </summary>
        public static int? GetLicenses(ModuleType type)
        {
            // No cached license, or one that is not valid, gives 0 for every type, including the
            // types that are otherwise unlimited.
            if (license == null || !license.IsValid)
            {
                return 0;
            }

            switch (type)
            {
                case ModuleType.Administration:
                case ModuleType.Configuration:
                case ModuleType.Historic:
                case ModuleType.Iot:
                case ModuleType.PermissionSetup:
                case ModuleType.Subscription:
                case ModuleType.WeightTicket:
                    return null;
                case ModuleType.Addresses:
                    return license.Addresses;
                case ModuleType.Acquisition:
                    return license.Acquisition;
                case ModuleType.Estimation:
                case ModuleType.Projects:
                    return license.Projects;
                case ModuleType.Performance:
                    return license.ProjectPerformance;
                case ModuleType.Links:
                    return license.Links;
                case ModuleType.DailyReports:
                    return license.DailyReports;
                case ModuleType.Deficiencies:
                    return license.Deficiencies;
                case ModuleType.Drawings:
                    return license.Photos;
                case ModuleType.Meetings:
                    return license.Meetings;
                case ModuleType.OwnerDrawing:
                case ModuleType.TeamDrawing:
                    return license.Drawings;
                case ModuleType.Time:
                    return license.Time;
                case ModuleType.Todo:
                    return license.Todo;
                case ModuleType.Schedule:
                    return license.Schedules;
                case ModuleType.QC:
                    return license.QC;
                case ModuleType.ConcreteReports:
                    return license.ConcreteReports;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// No seat count is checked when taking or releasing; LicenseAvailable is a separate check.
        /// </summary>
        public void TakeLicense(ModuleType type, string userName)
        {
            SwitchLicense(type, userName, true);
        }

        public void ReleaseLicense(ModuleType type, string userName)
        {
            SwitchLicense(type, userName, false);
        }

        /// <summary>
        /// Reads only the flags on the given user object, not the database or the cached license.
        /// Types with no case, including the unlimited modules, return false.
        /// </summary>
        public static bool UserHasLicense(ModuleType type, User user)
        {

            if (user == null)
            {
                return false;
            }

            var modules = (LicenseHelper.ModuleFlag)user.Modules;

            switch (type)
            {
                case ModuleType.Addresses:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Addresses);
                case ModuleType.Acquisition:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Acquisition);
                case ModuleType.Estimation:
                case ModuleType.Projects:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Projects);
                case ModuleType.Performance:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.ProjectPerformance);
                case ModuleType.Links:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Links);
                case ModuleType.DailyReports:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.DailyReports);
                case ModuleType.Deficiencies:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Deficiencies);
                case ModuleType.Drawings:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Photos);
                case ModuleType.Meetings:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Meetings);
                case ModuleType.OwnerDrawing:
                case ModuleType.TeamDrawing:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Drawings);
                case ModuleType.QC:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.QC);
                case ModuleType.Time:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Time);
                case ModuleType.Todo:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Todo);
                case ModuleType.Schedule:
                    return modules.HasFlag(LicenseHelper.ModuleFlag.Schedules);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loads the first user with that name, sets or clears the module's flag, and saves. An
        /// unknown name does nothing, and a type with no case leaves the flags unchanged but still
        /// saves.
        /// </summary>
        private void SwitchLicense(ModuleType type, string userName, bool takeIt)
        {
            var users = context.Users.Where(x => x.UserName == userName);
            var user = Executor.GetFirstOrDefault(users);

            if (user == null)
            {
                return;
            }

            // Modules holds a ModuleFlag bit set as an int and is cast back when written.
            var modules = (LicenseHelper.ModuleFlag)user.Modules;

            switch (type)
            {
                case ModuleType.Addresses:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Addresses, takeIt);
                    break;
                case ModuleType.Acquisition:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Acquisition, takeIt);
                    break;
                case ModuleType.Estimation:
                case ModuleType.Projects:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Projects, takeIt);
                    break;
                case ModuleType.Performance:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.ProjectPerformance, takeIt);
                    break;
                case ModuleType.Links:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Links, takeIt);
                    break;
                case ModuleType.DailyReports:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.DailyReports, takeIt);
                    break;
                case ModuleType.ConcreteReports:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.ConcreteReports, takeIt);
                    break;
                case ModuleType.Deficiencies:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Deficiencies, takeIt);
                    break;
                case ModuleType.Drawings:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Photos, takeIt);
                    break;
                case ModuleType.Meetings:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Meetings, takeIt);
                    break;
                case ModuleType.OwnerDrawing:
                case ModuleType.TeamDrawing:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Drawings, takeIt);
                    break;
                case ModuleType.QC:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.QC, takeIt);
                    break;
                case ModuleType.Time:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Time, takeIt);
                    break;
                case ModuleType.Todo:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Todo, takeIt);
                    break;
                case ModuleType.Schedule:
                    modules = LicenseHelper.SetFlag(modules, LicenseHelper.ModuleFlag.Schedules, takeIt);
                    break;
            }

            user.Modules = (int)modules;
            SaveChanges();
        }

        /// <summary>
        /// The names are loaded into a list first, so the query is finished before each release
        /// runs its own queries and saves on the same context.
        /// </summary>
        public void ReleaseAllLicenses()
        {
            var names = context.Users.Select(x => x.UserName).ToList();
            foreach (string name in names)
            {
                ReleaseUserLicenses(name);
            }
        }

        /// <summary>
        /// Reads the first settings row directly from the context and returns null when there is
        /// none.
        /// </summary>
        public string GetCompanyName()
        {
            var settings = context.ApplicationSettings.FirstOrDefault();
            return settings?.CompanyName;
        }

        /// <summary>
        /// Marks the user offline, clears the session, and releases every ModuleType value; each
        /// release re-queries the user and saves.
        /// </summary>
        public void ReleaseUserLicenses(string userName)
        {
            var users = context.Users.Where(x => x.UserName == userName);
            var user = Executor.GetFirstOrDefault(users);

            if (user == null)
            {
                return;
            }

            user.Online = false;
            user.Session = null;

            foreach (ModuleType module in Enum.GetValues(typeof(ModuleType)))
            {
                ReleaseLicense(module, userName);
            }
        }

        /// <summary>
        /// Builds an error text in this order of priority: RestSharp's transport error, then a
        /// Message field in a JSON object body, then the status description, then the status code
        /// name such as Forbidden.
        /// </summary>
        private static string ExtractResponseMessage(RestResponse response)
        {
            if (!string.IsNullOrWhiteSpace(response.ErrorMessage))
            {
                return response.ErrorMessage;
            }

            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                // A body that is not a JSON object with string values fails to parse, and the
                // catch moves on to the next fallback.
                try
                {
                    var messageParsed = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(response.Content);
                    if (messageParsed.ContainsKey("Message"))
                    {
                        return messageParsed["Message"];
                    }
                }
                catch (Exception)
                {
                    //Do nothing
                }
            }

            if (!string.IsNullOrWhiteSpace(response.StatusDescription))
            {
                return response.StatusDescription;
            }

            return response.StatusCode.ToString();
        }

        /// <summary>
        /// Releases the REST client only on an explicit Dispose, then lets the base class release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                client.Dispose();
            }

            base.Dispose(disposing);
        }
    }
} 

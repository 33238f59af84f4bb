using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using CMS.Config.Controllers;
using CMS.Config.Helpers;
using CMS.Config.Updates;
using CMS.Controllers.Configuration;
using CMS.Controllers.Emails;
using CMS.Controllers.Files;
using CMS.Controllers.General;
using CMS.DB;
using CMS.Model;
using CMS.Tools.Net;
using CMS.Tools.Security;
using ES.Tools.Core.MVVM;
using Definitions = CMS.Controllers.Configuration.Definitions;

namespace CMS.Config.ViewModels
{
    /// <summary>
    /// Main view model of the configuration tool: the connections, the state of the current one and
    /// the commands of the ribbon. Each command that asks the user something does so first and then
    /// hands on to a method that does the work without any window.
    /// </summary>
    public class ConfigViewModel : ViewModel
    {
        #region Members

        /// <summary>
        /// The keys FileManagerFactory reads the stored FTP password with.
        /// </summary>
        private const string hostPassphrase = "PASSPHRASE_PLACEHOLDER";
        private const string hostSaltvalue = "SALT_PLACEHOLDER";

        private DatabaseConnection currentConnection;
        private ConnectionStatus? currentStatus;
        private string status;

        #endregion Members

        #region Public Constructors

        /// <param name="connectionName">the connection to start with; null for the first one</param>
        public ConfigViewModel(string connectionName)
        {
            // The same connection objects as the controllers' list, so the current connection is theirs too.
            DatabaseConnections = new ObservableCollection<DatabaseConnection>(Definitions.Config.Connections);
            CurrentConnection = DatabaseConnections.FirstOrDefault(x => x.Name == connectionName) ?? DatabaseConnections.FirstOrDefault();

            AddDatabaseConnectionCommand = new ActionCommand(AddDatabaseConnectionExecute);
            EditDatabaseConnectionCommand = new ActionCommand(EditDatabaseConnectionExecute, () => CurrentConnection != null);
            DeleteDatabaseConnectionCommand = new ActionCommand(DeleteDatabaseConnectionExecute, () => CurrentConnection != null);
            CheckConnectionCommand = new ActionCommand(() => CheckConnection(), () => CurrentConnection != null);
            QuickHelpCommand = new ActionCommand(() => new QuickHelpWindow(this).Show());
            SelectDirectoryCommand = new ActionCommand(SelectDirectoryExecute, () => CurrentConnection != null);
            SendTestMailCommand = new ActionCommand(SendTestMailExecute, () => CurrentConnection?.UseSMTPServer == true);
            SaveToWebConfigCommand = new ActionCommand(SaveToWebConfigExecute, () => CurrentConnection != null);
            CreateDatabaseCommand = new ActionCommand(() => CreateDatabase(), () => CurrentStatus == ConnectionStatus.DatabaseMissing);
            DeleteDatabaseCommand = new ActionCommand(DeleteDatabaseExecute, () => CurrentStatus != null && CurrentStatus != ConnectionStatus.DatabaseMissing && CurrentStatus != ConnectionStatus.Failed);
            UpdateDatabaseCommand = new ActionCommand(UpdateDatabaseExecute, () => CurrentStatus == ConnectionStatus.DatabaseNotUpToDate);
            ProcessSQLFileCommand = new ActionCommand(ProcessSQLFileExecute, IsDatabaseUsable);
            AddSampleDataCommand = new ActionCommand(() => new WindowSampleData(new SampleDataViewModel(CurrentConnection)).ShowDialog(), () => CurrentStatus == ConnectionStatus.Success);
            EditCompanyDataCommand = new ActionCommand(EditCompanyDataExecute, () => CurrentStatus == ConnectionStatus.Success);
            CloseUserSessionsCommand = new ActionCommand(() => CloseUserSessions(), () => CurrentStatus == ConnectionStatus.Success);
            CleanupFilesCommand = new ActionCommand(CleanupFilesExecute, () => CurrentStatus == ConnectionStatus.Success && CurrentConnection.UseFileServer == true);
            ImportReportsCommand = new ActionCommand(ImportReportsExecute, () => CurrentStatus == ConnectionStatus.Success);
        }

        #endregion Public Constructors

        #region Events

        /// <summary>
        /// A status line for the log of the window; one without line break replaces the last line.
        /// </summary>
        internal event EventHandler<StatusChangedEventArgs> StatusChanged;

        #endregion Events

        #region Properties

        public ObservableCollection<DatabaseConnection> DatabaseConnections { get; }

        /// <summary>
        /// Gets or sets the connection the commands work on; it becomes the controllers' current
        /// connection, and its state is unknown until checked.
        /// </summary>
        public DatabaseConnection CurrentConnection
        {
            get => currentConnection;
            set
            {
                currentConnection = value;
                if (value != null)
                {
                    Definitions.Config.SetCurrentConnection(value.Name);
                }
                FileManagerFactory.Instance.Reset();
                CurrentStatus = null;
                Status = null;
                OnPropertyChanged();
                // The password boxes of the connection windows read these.
                OnPropertyChanged("CurrentPassword");
                OnPropertyChanged("CurrentFTPPassword");
                OnPropertyChanged("CurrentSMTPPassword");
            }
        }

        /// <summary>
        /// Gets the state of the current connection's database found by the last check; null before.
        /// </summary>
        public ConnectionStatus? CurrentStatus
        {
            get => currentStatus;
            private set
            {
                currentStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the text of the last check's outcome.
        /// </summary>
        public string Status
        {
            get => status;
            private set
            {
                status = value;
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get => CurrentConnection?.Password;
            set
            {
                if (CurrentConnection != null) CurrentConnection.Password = value;
            }
        }

        /// <summary>
        /// Gets or sets the FTP password in plain text; it is stored encrypted, as the file manager reads it.
        /// </summary>
        public string FTPPassword
        {
            get => string.IsNullOrEmpty(CurrentConnection?.FTPPassword) ? CurrentConnection?.FTPPassword : new Encryption(EncryptionType.TripleDES).DecryptText(CurrentConnection.FTPPassword, hostPassphrase, hostSaltvalue);
            set
            {
                if (CurrentConnection != null) CurrentConnection.FTPPassword = string.IsNullOrEmpty(value) ? value : new Encryption(EncryptionType.TripleDES).EncryptText(value, hostPassphrase, hostSaltvalue);
            }
        }

        /// <summary>
        /// Gets or sets the SMTP password in plain text; it is stored encoded, as the mail manager reads it.
        /// </summary>
        public string SMTPPassword
        {
            get => string.IsNullOrEmpty(CurrentConnection?.SMTPPassword) ? CurrentConnection?.SMTPPassword : new Encryption(EncryptionType.Base64).DecryptText(CurrentConnection.SMTPPassword, null, null);
            set
            {
                if (CurrentConnection != null) CurrentConnection.SMTPPassword = string.IsNullOrEmpty(value) ? value : new Encryption(EncryptionType.Base64).EncryptText(value, null, null);
            }
        }

        public Array FileServerTypes => Enum.GetValues(typeof(FileServerType));

        public Array MailEncryptionProtocols => Enum.GetValues(typeof(MailEncryptionProtocol));

        #endregion Properties

        #region Commands

        public ICommand AddDatabaseConnectionCommand { get; }
        public ICommand EditDatabaseConnectionCommand { get; }
        public ICommand DeleteDatabaseConnectionCommand { get; }
        public ICommand CheckConnectionCommand { get; }
        public ICommand QuickHelpCommand { get; }
        public ICommand SelectDirectoryCommand { get; }
        public ICommand SendTestMailCommand { get; }
        public ICommand SaveToWebConfigCommand { get; }
        public ICommand CreateDatabaseCommand { get; }
        public ICommand DeleteDatabaseCommand { get; }
        public ICommand UpdateDatabaseCommand { get; }
        public ICommand ProcessSQLFileCommand { get; }
        public ICommand AddSampleDataCommand { get; }
        public ICommand EditCompanyDataCommand { get; }
        public ICommand CloseUserSessionsCommand { get; }
        public ICommand CleanupFilesCommand { get; }
        public ICommand ImportReportsCommand { get; }

        #endregion Commands

        #region Connections

        /// <summary>
        /// The wizard fills a new connection, which stays only when it is finished.
        /// </summary>
        private void AddDatabaseConnectionExecute()
        {
            var previous = CurrentConnection;
            var connection = AddDatabaseConnection();
            if (new WindowServerConnectionWizard(this).ShowDialog() == true)
            {
                SaveConnections();
            }
            else
            {
                RemoveDatabaseConnection(connection);
                CurrentConnection = previous;
            }
        }

        /// <summary>
        /// Adds a new connection to a file database beside the program and makes it the current one.
        /// </summary>
        internal DatabaseConnection AddDatabaseConnection()
        {
            var name = ResX.Config.NewConnection;
            for (var i = 2; DatabaseConnections.Any(x => x.Name == name); i++)
            {
                name = ResX.Config.NewConnection + " " + i;
            }
            var definition = DBFactory.Instance.GetDefinitions().First();
            var connection = new DatabaseConnection
            {
                Name = name,
                DatabaseType = definition.DatabaseType,
                Database = definition.IsFileDB ? Path.Combine(Globals.CurrentPath, "CMS.db") : "cms",
                FileServerType = FileServerType.Directory,
                DirectoryPath = Path.Combine(Globals.CurrentPath, "Files")
            };
            DatabaseConnections.Add(connection);
            Definitions.Config.Connections.Add(connection);
            CurrentConnection = connection;
            return connection;
        }

        /// <summary>
        /// The connection is edited in place; cancelling puts its former values back.
        /// </summary>
        private void EditDatabaseConnectionExecute()
        {
            var connection = CurrentConnection;
            var copy = new DatabaseConnection();
            CopyConnection(connection, copy);
            if (new WindowServerConnection(this).ShowDialog() == true)
            {
                SaveConnections();
            }
            else
            {
                CopyConnection(copy, connection);
            }
            CurrentConnection = connection;
        }

        private static void CopyConnection(DatabaseConnection from, DatabaseConnection to)
        {
            foreach (var property in typeof(DatabaseConnection).GetProperties())
            {
                property.SetValue(to, property.GetValue(from));
            }
        }

        private void DeleteDatabaseConnectionExecute()
        {
            if (MessageBox.Show(string.Format(ResX.Config.DeleteConnectionQuestion, CurrentConnection.Name), ResX.Config.Warning, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            RemoveDatabaseConnection(CurrentConnection);
            SaveConnections();
            CurrentConnection = DatabaseConnections.FirstOrDefault();
        }

        internal void RemoveDatabaseConnection(DatabaseConnection connection)
        {
            DatabaseConnections.Remove(connection);
            Definitions.Config.Connections.Remove(connection);
        }

        /// <summary>
        /// Writes the connections to the settings, where the programs read them.
        /// </summary>
        internal void SaveConnections()
        {
            ConnectionSettingsHelper.Save(DatabaseConnections.ToList());
        }

        private void SelectDirectoryExecute()
        {
            var window = new WindowGetPath(CurrentConnection.DirectoryPath);
            if (window.ShowDialog() == true)
            {
                CurrentConnection.DirectoryPath = window.Path;
                OnPropertyChanged(nameof(CurrentConnection));
            }
        }

        /// <summary>
        /// Checks the database of the current connection, then its file and SMTP servers where it uses them.
        /// </summary>
        internal ConnectionStatus CheckConnection()
        {
            var connection = CurrentConnection;
            OnStatusChanged(ResX.CMS.CheckingServerConnections + ": " + connection.Name, true);
            var manager = new ConnectionManager(connection);
            string error = null;
            manager.Error += (o, e) => error = e.Message;
            ConnectionStatus result;
            string text;
            if (!manager.CheckIfDBExists())
            {
                // A file database that isn't there is missing; any other that can't be opened fails.
                var isFileDB = DBFactory.Instance.GetDefinitions().Any(x => x.DatabaseType == connection.DatabaseType && x.IsFileDB);
                result = isFileDB && !File.Exists(connection.Database) ? ConnectionStatus.DatabaseMissing : ConnectionStatus.Failed;
                text = result == ConnectionStatus.DatabaseMissing ? ResX.Config.DatabaseNotFound : ResX.Config.NoConnectionToDatabase + Environment.NewLine + error;
            }
            else
            {
                try
                {
                    result = GetDatabaseVersion() < UpdateFactory.Instance.CurrentVersion ? ConnectionStatus.DatabaseNotUpToDate : ConnectionStatus.Success;
                    text = result == ConnectionStatus.Success ? ResX.Config.DatabaseConnectedAndUpToDate : ResX.Config.DatabaseNotUpToDate;
                }
                catch (Exception ex)
                {
                    result = ConnectionStatus.WrongStructure;
                    text = ResX.Config.DatabaseStructureError + Environment.NewLine + (ex.InnerException ?? ex).Message;
                }
            }
            CurrentStatus = result;
            Status = text;
            OnStatusChanged(text, result != ConnectionStatus.Success);

            if (connection.UseFileServer == true)
            {
                var fileManager = FileManagerFactory.Instance.FileManager;
                OnStatusChanged(fileManager != null && fileManager.CheckConnection() ? ResX.Config.FileServerConnected : ResX.Config.NoConnectionToFileServer);
            }
            if (connection.UseSMTPServer == true)
            {
                var smtpManager = new SMTPManager(connection);
                smtpManager.Error += (o, e) => OnStatusChanged(e.GetException().Message);
                OnStatusChanged(smtpManager.CheckConnection() ? ResX.Config.SMTPServerConnected : ResX.Config.NoConnectionToSMTPServer);
            }
            return result;
        }

        /// <summary>
        /// Sends a mail through the current connection's SMTP server to an address the user gives.
        /// </summary>
        private void SendTestMailExecute()
        {
            var window = new WindowGetEmailAddress(CurrentConnection.SMTPUser);
            if (window.ShowDialog() != true)
            {
                return;
            }
            var smtpManager = new SMTPManager(CurrentConnection);
            smtpManager.Error += (o, e) => OnStatusChanged(e.GetException().Message, true);
            var config = new EmailConfig { From = CurrentConnection.SMTPUser, To = new[] { window.EmailAddress }, Subject = ResX.Config.TestMail, Body = ResX.Config.TestMail };
            if (smtpManager.SendMail(config))
            {
                OnStatusChanged(ResX.Config.TestMailSent);
            }
        }

        private void SaveToWebConfigExecute()
        {
            var dialog = new OpenFileDialog { FileName = "web.config", Filter = "web.config|web.config" };
            if (dialog.ShowDialog() == true)
            {
                SaveToWebConfig(dialog.FileName);
            }
        }

        /// <summary>
        /// Writes the current connection into a web service's web.config; the file path is the
        /// connection's file directory.
        /// </summary>
        internal void SaveToWebConfig(string fileName)
        {
            var connection = CurrentConnection;
            WebConfigHelper.SaveToWebConfig(fileName, connection.DatabaseType, connection.DirectoryPath, connection.Server, connection.Name,
                connection.User, connection.Password, new ConnectionManager(connection).GetPort(), connection.Database);
            OnStatusChanged(string.Format(ResX.Config.FileProcessed, fileName));
        }

        #endregion Connections

        #region Database

        /// <summary>
        /// Creates the current connection's database and checks it again.
        /// </summary>
        internal bool CreateDatabase()
        {
            var result = CreateDataHelper().CreateDatabase(CurrentConnection);
            CheckConnection();
            return result;
        }

        private void DeleteDatabaseExecute()
        {
            if (MessageBox.Show(string.Format(ResX.Config.DeleteDatabaseQuestion, CurrentConnection.Database), ResX.Config.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                DeleteDatabase();
            }
        }

        internal bool DeleteDatabase()
        {
            var result = CreateDataHelper().DeleteDatabase(CurrentConnection);
            CheckConnection();
            return result;
        }

        /// <summary>
        /// Warns first when a step imports the reports again, and imports them after the update.
        /// </summary>
        private void UpdateDatabaseExecute()
        {
            var importReports = GetPendingUpdates().Any(x => x.ImportReports);
            if (importReports && MessageBox.Show(ResX.Config.ReportsWillBeImported, ResX.Config.Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }
            if (UpdateDatabase() && importReports)
            {
                ImportReports(GetReports().Select(x => x.Report));
            }
        }

        /// <summary>
        /// Gets the update steps newer than the current connection's database.
        /// </summary>
        internal List<IUpdate> GetPendingUpdates()
        {
            var version = GetDatabaseVersion();
            return UpdateFactory.Instance.DBUpdates.Where(x => x.Version > version).ToList();
        }

        /// <summary>
        /// Runs the pending steps in version order; the database takes each step's version once it
        /// succeeded, so a failed update goes on from there.
        /// </summary>
        internal bool UpdateDatabase()
        {
            var result = true;
            foreach (var update in GetPendingUpdates())
            {
                OnStatusChanged(string.Format(ResX.Config.UpdatingToVersion, update.Version.ToString(3)), true);
                EventHandler<Tools.General.MessageEventArgs> message = (o, e) => OnStatusChanged(e.Message);
                EventHandler<Tools.General.ErrorEventArgs> error = (o, e) => OnStatusChanged(e.Message, true);
                update.Message += message;
                update.Error += error;
                update.SetConnection(CurrentConnection);
                result = update.Update();
                update.Message -= message;
                update.Error -= error;
                if (!result)
                {
                    break;
                }
                using (var context = new ConnectionManager(CurrentConnection).GetCMSContext())
                {
                    context.ApplicationSettings.First().Version = update.Version.ToString(3);
                    context.SaveChanges();
                }
            }
            CheckConnection();
            return result;
        }

        /// <summary>
        /// Gets the version the current connection's database has reached; throws where it has no
        /// application settings.
        /// </summary>
        private Version GetDatabaseVersion()
        {
            using (var context = new ConnectionManager(CurrentConnection).GetCMSContext())
            {
                return Version.Parse(context.ApplicationSettings.Select(x => x.Version).First());
            }
        }

        private void ProcessSQLFileExecute()
        {
            var dialog = new OpenFileDialog { Filter = "SQL|*.sql" };
            if (dialog.ShowDialog() == true)
            {
                CreateDataHelper().ProcessSQLFile(dialog.FileName, CurrentConnection);
            }
        }

        private bool IsDatabaseUsable()
        {
            return CurrentStatus == ConnectionStatus.Success || CurrentStatus == ConnectionStatus.DatabaseNotUpToDate;
        }

        private DataHelper CreateDataHelper()
        {
            var dataHelper = new DataHelper();
            dataHelper.Message += (o, e) => OnStatusChanged(e.Message);
            dataHelper.Error += (o, e) => OnStatusChanged(e.Message, true);
            dataHelper.Progress += (o, e) => OnStatusChanged(e.Message, false, false);
            return dataHelper;
        }

        /// <summary>
        /// Edits the licensee's company in the application settings.
        /// </summary>
        private void EditCompanyDataExecute()
        {
            using (var controller = new ApplicationSettingsController(new ConnectionManager(CurrentConnection)))
            {
                controller.DataError += (o, e) => OnStatusChanged(e.Message, true);
                var settings = controller.GetApplicationSettings();
                if (new WindowCompanyData(settings).ShowDialog() == true)
                {
                    controller.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Closes the sessions of the users still marked online, e.g. after a program ended without
        /// logging out.
        /// </summary>
        internal int CloseUserSessions()
        {
            List<string> users;
            using (var context = new ConnectionManager(CurrentConnection).GetCMSContext())
            {
                users = context.Users.Where(x => x.Online).Select(x => x.UserName).ToList();
            }
            foreach (var user in users)
            {
                ConfigController.CloseUserSession(user);
            }
            OnStatusChanged(string.Format(ResX.Config.UserSessionsClosed, users.Count));
            return users.Count;
        }

        #endregion Database

        #region Files

        private void CleanupFilesExecute()
        {
            var fileManager = FileManagerFactory.Instance.FileManager;
            using (var context = new ConnectionManager(CurrentConnection).GetCMSContext())
            {
                var list = GetCleanupList(context, fileManager);
                if (list.Count == 0 || MessageBox.Show(string.Format(ResX.Config.CleanupFilesQuestion, list.Count), ResX.Config.Warning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    CleanupFiles(context, fileManager, list);
                }
            }
        }

        /// <summary>
        /// Compares the files on the file server with the file IDs of the entities that hold files
        /// (those with a file name and a GUID): a file no entity names is deleted, and the file ID of
        /// an entity whose file is gone is cleared.
        /// </summary>
        internal static List<CleanupAttachmentInfo> GetCleanupList(CMSContext context, IFileManager fileManager)
        {
            var files = new HashSet<string>(fileManager.GetFileList(), StringComparer.OrdinalIgnoreCase);
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var list = new List<CleanupAttachmentInfo>();
            var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
            var items = (ObjectItemCollection)workspace.GetItemCollection(DataSpace.OSpace);
            var types = workspace.GetItems<EntityType>(DataSpace.OSpace).Select(items.GetClrType).ToList();
            // A set of a base type holds its derived ones, so only the bases are read.
            foreach (var type in types.Where(x => x.GetProperty("FileName") != null && x.GetProperty("GUID")?.PropertyType == typeof(Guid?) && !types.Contains(x.BaseType)))
            {
                var guid = type.GetProperty("GUID");
                foreach (var entity in context.Set(type))
                {
                    var id = (Guid?)guid.GetValue(entity);
                    if (id == null)
                    {
                        continue;
                    }
                    used.Add(id.ToString());
                    if (!files.Contains(id.ToString()))
                    {
                        list.Add(new ClearAttachmentInfo(() => guid.SetValue(entity, null)));
                    }
                }
            }
            list.AddRange(files.Where(x => !used.Contains(x)).Select(x => new DeleteAttachmentFileInfo(x)));
            return list;
        }

        internal void CleanupFiles(CMSContext context, IFileManager fileManager, List<CleanupAttachmentInfo> list)
        {
            var count = list.Count(x => x.Cleanup(fileManager));
            context.SaveChanges();
            OnStatusChanged(string.Format(ResX.Config.FilesCleanedUp, count));
        }

        #endregion Files

        #region Reports

        private void ImportReportsExecute()
        {
            var reports = GetReports();
            if (new WindowSelectReports(reports).ShowDialog() == true)
            {
                ImportReports(reports.Where(x => x.IsSelected).Select(x => x.Report));
            }
        }

        /// <summary>
        /// Gets the report files beside the program, as Reports/&lt;module&gt;/&lt;report data type&gt;/&lt;name&gt;.frx.
        /// </summary>
        internal static List<SelectableReport> GetReports()
        {
            var folder = new DirectoryInfo(Path.Combine(Globals.CurrentPath, "Reports"));
            if (!folder.Exists)
            {
                return new List<SelectableReport>();
            }
            return (from file in folder.GetFiles("*.frx", SearchOption.AllDirectories)
                    let module = file.Directory.Parent
                    where module.Parent.FullName == folder.FullName
                    select new SelectableReport(new Report
                    {
                        Name = Path.GetFileNameWithoutExtension(file.Name),
                        Module = module.Name,
                        ReportDataType = file.Directory.Name,
                        Data = File.ReadAllText(file.FullName)
                    })).ToList();
        }

        /// <summary>
        /// Puts the reports into the database: a report of the same module and name takes the new
        /// layout, others are added.
        /// </summary>
        internal void ImportReports(IEnumerable<Report> reports)
        {
            using (var context = new ConnectionManager(CurrentConnection).GetCMSContext())
            {
                var count = 0;
                foreach (var report in reports)
                {
                    var existing = context.Set<Report>().FirstOrDefault(x => x.Module == report.Module && x.Name == report.Name);
                    if (existing == null)
                    {
                        report.GUID = Guid.NewGuid();
                        context.Set<Report>().Add(report);
                    }
                    else
                    {
                        existing.ReportDataType = report.ReportDataType;
                        existing.Data = report.Data;
                    }
                    count++;
                }
                context.SaveChanges();
                OnStatusChanged(string.Format(ResX.Config.ReportsImported, count));
            }
        }

        #endregion Reports

        #region Private Methods

        private void OnStatusChanged(string text, bool bold = false, bool lineBreak = true)
        {
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(text, bold, lineBreak));
        }

        #endregion Private Methods
    }
}

/*
 * Creates, seeds and drops databases and runs SQL script files against them, reporting through
 * Message, Error and Progress events that the caller subscribes to. Engine-specific steps come
 * from an ISQLHelper chosen by the connection's database type, and the SQL it builds is run
 * through a ConnectionManager. CreateDatabase then uses an Entity Framework CMSContext to build
 * the schema and insert modules, rights, roles, sample records, an admin user and application
 * settings. The file overload of ProcessSQLFile opens the file and passes the reader to the stream
 * overload, which runs each statement through ProcessScript inside one transaction shared via
 * currentTransaction.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.IO;
using System.Linq;
using System.Windows;
using CMS.Config.Updates;
using CMS.Controllers.Configuration;
using CMS.DB;
using CMS.Log;
using CMS.Log.Providers;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.Tools.General;
using CMS.Tools.Security;

namespace CMS.Config.Helpers
{
    class DataHelper
    {
        #region Events
        /// <summary>
        /// Raised by OnMessage for each status text after it is logged; ConnectionManager messages
        /// are forwarded here as well.
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;
        /// <summary>
        /// Raised by OnError after the exception is logged, carrying it wrapped by
        /// ErrorEventArgs.Exception.
        /// </summary>
        public event EventHandler<CMS.Tools.General.ErrorEventArgs> Error;
        /// <summary>
        /// Raised by OnProgress with a formatted percentage text; unlike the other two events,
        /// progress texts are not logged.
        /// </summary>
        public event EventHandler<MessageEventArgs> Progress;
        #endregion

        /// <summary>
        /// Transaction opened by the stream overload of ProcessSQLFile; ProcessScript attaches its
        /// commands to it only when they run on the same DbConnection.
        /// </summary>
        private DbTransaction currentTransaction;

        #region Public Methods
        /// <summary>
        /// Creates the database.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>true, if successful, false otherwise.</returns>
        public bool CreateDatabase(DatabaseConnection connection)
        {
            string dbName = connection.Database;
            OnMessage(ResX.Config.CreatingDatabase + " '" + dbName + "'. " + ResX.Config.ThisMayTakeAWhile);
            // One manager serves both the raw SQL batches and the EF context, and the finally
            // block detaches its handlers on every exit, including the early false returns.
            ConnectionManager manager = new ConnectionManager(connection);
            try
            {
                // The fixed steps report 0, 3, 7, 10, 15 and 20 percent; after that the manager's
                // own progress is rescaled into the range from 20 to 100.
                OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "0"));
                ISQLHelper sqlHelper = DBFactory.Instance.GetSQLHelper(connection.DatabaseType);
                // Each engine-specific step signals failure by returning false, which ends
                // creation without throwing.
                if (!sqlHelper.CreateDatabasePreSteps(connection))
                {
                    return false;
                }
                OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "3"));
                // Builds the database creation SQL with a utf8 character set into sqlHelper.SQL;
                // nothing runs until ProcessSQL executes it.
                sqlHelper.CreateDB(connection, "utf8");
                if (!manager.ProcessSQL(sqlHelper.SQL))
                {
                    return false;
                }
                OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "7"));
                if (!sqlHelper.CreateDatabasePostSteps(connection))
                {
                    return false;
                }
                OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "10"));
                // Registering the initializer before the first context is created makes it the one
                // EF uses for CMSContext, including the CreateIfNotExists path below.
                Database.SetInitializer(new CMSDatabaseInitializer());
                using (CMSContext dataBase = manager.GetCMSContext())
                {
                    manager.Message += (o, e) => OnMessage(e.Message);
                    manager.Error += (o, e) => OnError(e.ErrorException);
                    // Maps the manager's 0 to 100 progress onto 20 to 100: for example, 50 becomes
                    // 50*0.8+20 = 60, and 100 stays 100.
                    manager.Progress += (sender, args) =>
                        OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete,
                            Math.Round((args.Progress*0.8) + 20)));
                    // The ObjectContext is needed because CreateDatabaseScript is available there
                    // and not on DbContext.
                    ObjectContext objectContext = ((IObjectContextAdapter) dataBase).ObjectContext;
                    OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "15"));
                    string script = null;
                    // If the provider cannot generate a DDL script, the exception is logged and
                    // script stays null, which selects the CreateIfNotExists path below.
                    try
                    {
                        script = objectContext.CreateDatabaseScript();
                    }
                    catch (ProviderIncompatibleException ex)
                    {
                        LogBook.Instance.Add(new ExceptionLogProvider(ex));
                        OnMessage("This will take a while. Your application might not be responsive in the meantime...");
                    }
                    OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete, "20"));
                    // Execute create script
                    sqlHelper.ClearSQL();
                    // A generated script is prepared for this database by the helper and run as
                    // one batch. Without one, EF creates the schema itself, and CreateIfNotExists
                    // returns false when the database already existed.
                    if (!string.IsNullOrWhiteSpace(script))
                    {
                        sqlHelper.ProcessSQLScript(script, connection.Database);
                        if (!manager.ProcessSQL(sqlHelper.SQL))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!dataBase.Database.CreateIfNotExists())
                        {
                            return false;
                        }
                        OnProgress(string.Format(ResX.Config.CreatingDatabase + ": " + ResX.Config.PercentComplete,
                            "100"));
                    }
                    OnMessage(ResX.Config.DataTablesCreated);
                    OnMessage(ResX.Config.ForeignKeysCreated);
                    // create modules
                    foreach (object val in Enum.GetValues(typeof(ModuleType)))
                    {
                        string moduleName = val.ToString();
                        // Adds one Module per ModuleType name not yet stored, so a rerun does not
                        // duplicate modules; IsProjectBased comes from the helper's list of
                        // project-based types.
                        if (!dataBase.Modules.Any(x => x.Name == moduleName))
                        {
                            dataBase.Modules.Add(new Module
                            {
                                Name = moduleName,
                                IsProjectBased =
                                    ModuleTypeHelper.GetProjectBasedModuleTypes().Contains((ModuleType) val)
                            });
                        }
                    }
                    // Modules are saved first because AddRight looks up each right's module with a
                    // database query, which does not see unsaved entities.
                    dataBase.SaveChanges();
                    OnMessage(ResX.Config.ModulesCreated);
                    // create rights
                    foreach (Rights right in Enum.GetValues(typeof(Rights)).Cast<Rights>())
                    {
                        AddRight(dataBase, right);
                    }
                    // Rights are saved before roles are built, since AddRightToRole finds each
                    // SpecialRight by querying the store.
                    dataBase.SaveChanges();
                    OnMessage(ResX.Config.RightsCreated);
                    // create roles
                    Role mainRole = new Role {Name = ResX.Config.Administrator, IsAdmin = true, IsProjectBased = false};
                    // The general Administrator role gets the Administrator profile rights;
                    // AddRightToRole drops those whose module is project based, because this role
                    // is not.
                    foreach (Rights rght in ProfileTypeHelper.GetProfileRights(ProfileType.Administrator))
                    {
                        AddRightToRole(dataBase, rght, mainRole);
                    }
                    // another admin role project based
                    Role adminProj = new Role()
                    {
                        Name = ResX.Config.SiteManager,
                        IsAdmin = false,
                        IsProjectBased = true
                    };
                    // The project-based Site Manager role keeps only rights with no module or with
                    // a project-based module.
                    foreach (Rights rght in ProfileTypeHelper.GetProfileRights(ProfileType.SiteManager))
                    {
                        AddRightToRole(dataBase, rght, adminProj);
                    }
                    dataBase.Roles.Add(adminProj);

                    // A second role with the Administrator name, but project based, holding the
                    // project-based share of the Administrator profile rights.
                    Role projectRole = new Role {Name = ResX.Config.Administrator, IsAdmin = false, IsProjectBased = true};
                    foreach (Rights rght in ProfileTypeHelper.GetProfileRights(ProfileType.Administrator))
                    {
                        AddRightToRole(dataBase, rght, projectRole);
                    }
                   dataBase.SaveChanges();
                    OnMessage(ResX.Config.RolesCreated);

                    // createUsers
                    Company company = dataBase.Companies.FirstOrDefault(x => x.Name == "Testfirma");
                    // The sample company and both sample employees are looked up first and created
                    // only if missing, so seeding an existing database reuses them.
                    if (company == null)
                    {
                        company = new Company
                        {
                            Name = "Testfirma",
                            Address1 = "Testfirma GmbH",
                            Address2 = "Bauarbeiten aller Art",
                            Street = "Musterstraße 3",
                            Zip = "12345",
                            Town = "Musterstadt"
                        };
                        dataBase.Companies.Add(company);
                    }
                    dataBase.SaveChanges();
                    Employee emp1 =
                        dataBase.Employees.FirstOrDefault(x => x.LastName == "Muster" && x.FirstName == "Max");
                    if (emp1 == null)
                    {
                        emp1 = new Employee
                        {
                            LastName = "Muster",
                            FirstName = "Max",
                            Company = company,
                            Email = "max.muster@testfirma.de"
                        };
                        dataBase.Employees.Add(emp1);
                    }
                    Employee emp2 =
                        dataBase.Employees.FirstOrDefault(x => x.LastName == "Test" && x.FirstName == "Tanja");
                    if (emp2 == null)
                    {
                        emp2 = new Employee
                        {
                            LastName = "Test",
                            FirstName = "Tanja",
                            Company = company,
                            Email = "tanja.test@testfirma.de"
                        };
                        dataBase.Employees.Add(emp2);
                    }
                    dataBase.SaveChanges();
                    // add initial users (admin)
                    if (!dataBase.Users.Any(x => x.UserName == "admin"))
                    {
                        // The admin user gets both Administrator roles and the first sample
                        // employee; only the hash from PasswordHelper is stored, not the password
                        // text.
                        User user = new User {UserName = "admin", FullName = ResX.Config.Administrator};
                        user.PasswordHash = PasswordHelper.GetPasswordHash("admin");
                        user.GeneralRoles.Add(mainRole);
                        user.GeneralRoles.Add(projectRole);
                        user.Employee = emp1;
                        dataBase.Users.Add(user);
                        if (dataBase.Projects.Any() &&
                            user.VisibleProjects.Any(x => x.Project == dataBase.Projects.First()))
                        {
                            user.Project = dataBase.Projects.First();
                        }
                    }
                    dataBase.SaveChanges();

                    // Template data is optional: any failure is reported as a message, and
                    // creation continues.
                    try
                    {
                        TemplateHelper.AddTemplateData(dataBase);
                    }
                    catch (Exception ex)
                    {
                        OnMessage(ex.Message);
                    }
                    dataBase.SaveChanges();
                    OnMessage(ResX.Config.SampleDataCreated);
                    // add application settings
                    ApplicationSetting setting = new ApplicationSetting
                    {
                        Version = UpdateFactory.Instance.CurrentVersion.ToString(3)
                    };
                    // ToString(3) keeps only the major, minor and build parts of the current
                    // update version.
                    dataBase.ApplicationSettings.Add(setting);
                    // A test project is made visible to admin with the first stored project-based
                    // role and set as admin's current project.
                    Project newProject = new Project {Name = ResX.Config.TestProject, CostAccount = "0000"};
                    dataBase.Projects.Add(newProject);
                    // Looked up by name because the admin user may have existed before this run
                    // and so was not created above.
                    User adminUser = dataBase.Users.FirstOrDefault(x => x.UserName == "admin");
                    VisibleProject vProj = new VisibleProject();
                    vProj.Project = newProject;
                    vProj.Roles.Add(dataBase.Roles.First(x => x.IsProjectBased));
                    adminUser.VisibleProjects.Add(vProj);
                    adminUser.Project = newProject;

                    dataBase.SaveChanges();
                    OnMessage(ResX.Config.ApplicationSettingsCreated);
                }
                OnMessage(ResX.Config.DatabaseCreated);
                return true;
            }
            catch (Exception ex)
            {
                // Errors from any step end here: the exception message and its first inner message
                // are combined into one message, and creation returns false.
                string message = ex.Message;
                if (ex.InnerException != null)
                {
                    message += Environment.NewLine+"Inner Exception: " + ex.InnerException.Message;
                }
                OnMessage(message);
                return false;
            }
            finally
            {
                manager.UnregisterEvents();
            }
        }


        /// <summary>
        /// Drops the database.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <returns>true, if successful, false otherwise.</returns>
        public bool DeleteDatabase(DatabaseConnection connection)
        {
            ConnectionManager manager = new ConnectionManager(connection);
            try
            {
                // Dropping runs in four stages: pre-steps, the statements needed before the drop,
                // the drop itself, then post-steps. The first stage that fails stops the rest and
                // returns false.
                ISQLHelper sqlHelper = DBFactory.Instance.GetSQLHelper(connection.DatabaseType);
                if (!sqlHelper.DeleteDatabasePreSteps(connection))
                {
                    return false;
                }
                // Clearing before each build limits every batch to the statements of its own
                // stage.
                sqlHelper.ClearSQL();
                sqlHelper.BeforeDeleteDB(connection);
                if (!manager.ProcessSQL(sqlHelper.SQL))
                {
                    return false;
                }
                sqlHelper.ClearSQL();
                sqlHelper.DeleteDB(connection);
                if (!manager.ProcessSQL(sqlHelper.SQL))
                {
                    return false;
                }

                if (!sqlHelper.DeleteDatabasePostSteps(connection))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions here are reported only as a message, not through the Error event.
                OnMessage(ex.Message);
                return false;
            }
            finally
            {
                manager.UnregisterEvents();
            }
        }

        /// <summary>
        /// Processes the SQL File.
        /// Lines beginning with "--" will be displayed as message.
        /// The following line will be processed as command.
        /// </summary>
        /// <param name="reader">Reader with data.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>true, if successful, false otherwise.</returns>
        /// <exception cref="System.Exception">Is thrown, if an error has occurred.</exception>
        public bool ProcessSQLFile(StreamReader reader, DatabaseConnection connection)
        {
            ConnectionManager manager = new ConnectionManager(connection);
            manager.Message += (o, e) => OnMessage(e.Message);
            manager.Error += (o, e) => OnError(e.ErrorException);
            using (DbConnection conn = manager.GetOpenConnection(false, true))
            {
                using (DbTransaction transaction = conn.BeginTransaction())
                {
                    // Published so that ProcessScript, which receives this same connection,
                    // enlists every command in this transaction.
                    currentTransaction = transaction;
                    string script = "";
                    string line;
                    // Statements are assembled line by line: trimmed lines are joined with a space
                    // until one ends with a semicolon. For example, the lines 'CREATE TABLE t ('
                    // and 'id INT);' run as 'CREATE TABLE t ( id INT); '.
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (string.IsNullOrWhiteSpace(line)) continue;
                        // A line starting with -- is never executed; the text after the dashes is
                        // shown as a message unless it is blank.
                        if (line.StartsWith("--", StringComparison.Ordinal))
                        {
                            // show messages
                            string logText = line.Substring(2);
                            if (!string.IsNullOrWhiteSpace(logText))
                            {
                                OnMessage(logText.Trim());
                            }
                            continue;
                        }
                        if (!line.EndsWith(";", StringComparison.Ordinal))
                        {
                            script += line + " ";
                            continue;
                        }
                        // script finished
                        script += line + " ";
                        try
                        {
                            ProcessScript(script, conn, connection);
                        }
                        catch (Exception ex)
                        {
                            // The first failing statement rolls back everything already run from
                            // this file and stops; the error names the statement and includes the
                            // database message.
                            OnError(new ApplicationException(string.Format(ResX.Config.ErrorProcessingStatement, script)
                                                             + Environment.NewLine + ex.Message));
                            transaction.Rollback();
                            return false;
                        }
                        script = "";
                    }
                    // Reached only when every statement in the file succeeded.
                    transaction.Commit();
                }
            }
            manager.UnregisterEvents();
            return true;
        }

        /// <summary>
        /// Processes the SQL file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="connection">The connection to the database.</param>
        public bool ProcessSQLFile(string fileName, DatabaseConnection connection)
        {
            // A missing file is reported through the Error event and returns false before any
            // connection is opened.
            if (!File.Exists(fileName))
            {
                OnError(new FileNotFoundException(string.Format(ResX.Config.FileNotFound, fileName)));
                return false;
            }
            OnMessage(string.Format(ResX.Config.ProcessingFile, fileName));
            using (StreamReader reader = File.OpenText(fileName))
            {
                bool returnValue = ProcessSQLFile(reader, connection);
                // The processed message is sent whatever the outcome; the return value carries
                // success or failure.
                OnMessage(string.Format(ResX.Config.FileProcessed, fileName));
                return returnValue;
            }
        }


        /// <summary>
        /// Processes the script.
        /// </summary>
        /// <param name="Script">Script to process.</param>
        /// <param name="conn">SQL connection.</param>
        /// <param name="connection">The connection to the database.</param>
        public void ProcessScript(string Script, DbConnection conn, DatabaseConnection connection)
        {
            ConnectionManager manager = new ConnectionManager(connection);
            manager.Message += (o, e) => OnMessage(e.Message);
            manager.Error += (o, e) => OnError(e.ErrorException);
            DbCommand cmnd = manager.GetCommand(conn, Script);
            // Checking the connection keeps a transaction that belongs to another connection off
            // this command, which ADO.NET would reject.
            if (currentTransaction != null && currentTransaction.Connection == conn)
            {
                cmnd.Transaction = currentTransaction;
            }
            // Execution errors are not caught here; the stream overload of ProcessSQLFile catches
            // them to roll back.
            cmnd.ExecuteNonQuery();
            manager.UnregisterEvents();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Adds a right to given role.
        /// </summary>
        /// <param name="context">Data base.</param>
        /// <param name="right">Right to add.</param>
        /// <param name="role">Role.</param>
        public static void AddRightToRole(CMSContext context, Rights right, Role role)
        {
            // Any exception during the lookup or the addition is discarded, leaving the role as it
            // was.
            try
            {
                string rghtName = right.ToString();
                // The right is matched to its SpecialRight row by enum name, and rights with no
                // stored row are skipped.
                SpecialRight spec = context.SpecialRights.FirstOrDefault(x => x.Name == rghtName);
                if (spec != null)
                {
                    // A right without a module fits any role, while a module right fits only a
                    // role with the same project-based flag; for example, a project-based module
                    // right is not added to the general Administrator role.
                    if (spec.Module == null || role.IsProjectBased == spec.Module.IsProjectBased)
                    {
                        // Prevents adding the same right twice when profiles overlap.
                        if (!role.Rights.Contains(spec))
                        {
                            role.Rights.Add(spec);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a right.
        /// </summary>
        /// <param name="context">Database.</param>
        /// <param name="right">Right to add.</param>
        public static void AddRight(CMSContext context, Rights right)
        {
            string type = "";
            // The module is the ModuleType whose name, ignoring case, starts the right's name;
            // when several match, the last one in enum order wins.
            foreach (ModuleType modType in Enum.GetValues(typeof(ModuleType)))
            {
                if (right.ToString().ToLower().StartsWith(modType.ToString().ToLower(), StringComparison.Ordinal))
                {
                    type = modType.ToString();
                }
            }
            string rghtName = right.ToString();
            Module mod = context.Modules.FirstOrDefault(x => x.Name == type);
            // An existing row with the same name is left unchanged, so the method can run on a
            // database that already has rights.
            if (!context.SpecialRights.Any(x => x.Name == rghtName))
            {
                context.SpecialRights.Add(new SpecialRight {Name = rghtName, Module = mod});
            }
        }

        #endregion

        #region private Methods

        protected void OnMessage(string message)
        {
            // Every message is logged at user detail level, even when nothing subscribes to
            // Message.
            LogBook.Instance.Add(message, LogDetail.User);
            // invoke message event
            if (Message != null)
            {
                Message(this, new MessageEventArgs(message));
            }
        }

        protected void OnError(Exception ex)
        {
            // The exception is logged before subscribers see it, so it is recorded even without an
            // Error handler.
            LogBook.Instance.Add(new ExceptionLogProvider(ex));
            if (Error != null)
            {
                Error(this, CMS.Tools.General.ErrorEventArgs.Exception(ex));
            }
        }

        protected void OnProgress(string message)
        {
            // Progress texts go only to subscribers and are never logged.
            if (Progress != null)
            {
                Progress(this, new MessageEventArgs(message));
            }
        }

        #endregion
    }
}

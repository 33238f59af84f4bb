using System;
using CMS.Controllers.Configuration;
using CMS.DB;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.Tools.General;

namespace CMS.Config.Updates
{
    /// <summary>
    /// Base of the update steps up to 2.4.7: a step writes its statements with <see cref="helper"/>
    /// and runs them through <see cref="manager"/> in <see cref="OnUpdate"/>.
    /// </summary>
    internal abstract class LegacyUpdateBase : IUpdate
    {
        /// <summary>
        /// The SQL helper of the connection's database type.
        /// </summary>
        protected ISQLHelper helper;

        /// <summary>
        /// Runs the statements against the connection's database.
        /// </summary>
        protected ConnectionManager manager;

        public event EventHandler<CancellableMessageEventArgs> Warning;
        public event EventHandler<MessageEventArgs> Message;
        public event EventHandler<Tools.General.ErrorEventArgs> Error;

        public abstract Version Version { get; }

        public virtual bool ImportReports => false;

        public void SetConnection(DatabaseConnection connection)
        {
            manager = new ConnectionManager(connection);
            manager.Message += (o, e) => Message?.Invoke(this, e);
            manager.Error += (o, e) => Error?.Invoke(this, e);
            helper = DBFactory.Instance.GetSQLHelper(connection.DatabaseType);
        }

        public bool Update()
        {
            return OnUpdate();
        }

        public int CompareTo(IUpdate other)
        {
            return Version.CompareTo(other.Version);
        }

        protected abstract bool OnUpdate();

        /// <summary>
        /// Gets the statement that adds a module, project based as the model's helper says.
        /// </summary>
        protected string GetAddModuleSQL(ModuleType module)
        {
            var projectBased = ModuleTypeHelper.GetProjectBasedModuleTypes().Contains(module) ? 1 : 0;
            return $"INSERT INTO modules (name, is_project_based) VALUES ('{module}', {projectBased});";
        }

        /// <summary>
        /// Gets the statement that adds a right of a module; statements can be joined.
        /// </summary>
        protected string GetAddRightSQL(Rights right, ModuleType module)
        {
            return $"INSERT INTO users_rights (name, module_id) SELECT '{right}', id FROM modules WHERE name = '{module}';";
        }
    }
}

/*
 * Generic base for data controllers over a DbContext that also implements IContextExtensions. It
 * keeps the connection settings, hands saves to a lazily created CommandExecutor, and reports
 * loading, saving and errors through events that are gated by eventsEnabled. SaveChanges checks
 * for a context and pending changes and lets the context stamp every tracked entry. It passes the
 * user name only when this is a GeneralController, and turns failures into DataError events and a
 * false result. DeleteItem and RefreshItem adjust the state of tracked items, and Dispose clears
 * subscribers and the connection manager's events and disposes the context field.
 */
using CMS.Controllers.Configuration;
using CMS.Log;
using CMS.Log.Providers;
using CMS.Model;
using CMS.Tools.General;
using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;

namespace CMS.Controllers
{
    public partial class DBControllerBase<T> : IDisposable, IDBControllerBase
        where T : DbContext, IContextExtensions
    {
        public event EventHandler Loading;

        public event EventHandler Loaded;

        public event EventHandler Saving;

        public event EventHandler Saved;

        public event EventHandler<ErrorEventArgs> DataError;

        public event EventHandler<CancellableMessageEventArgs> Question;

        /// <summary>
        /// Null when the parameterless constructor is used, including through CMSController().
        /// </summary>
        protected ConnectionManager connectionManager;

        private CommandExecutor _executor;

        /// <summary>
        /// While false, the On* helpers of this class raise no events; the relays in Executor do
        /// not check it.
        /// </summary>
        protected bool eventsEnabled = true;

        private T dbContext;

        public DBControllerBase()
        {
        }

        public DBControllerBase(ConnectionManager connectionManager)
        {
            this.connectionManager = connectionManager;
        }

        /// <summary>
        /// Requires connectionManager; with a null manager both checks throw
        /// NullReferenceException.
        /// </summary>
        public bool CanUseFileServer()
        {
            return connectionManager.UseFileServer;
        }

        public bool CanUseSMTPServer()
        {
            return connectionManager.UseSMTPServer;
        }

        /// <summary>
        /// Relays the executor's events to this controller's subscribers with the executor as
        /// sender, whatever eventsEnabled is.
        /// </summary>
        protected CommandExecutor Executor
        {
            get
            {
                if (_executor == null)
                {
                    _executor = new CommandExecutor();
                    _executor.Loading += (s, o) =>
                    {
                        if (Loading != null)
                        {
                            Loading.Invoke(s, o);
                        }
                    };
                    _executor.Loaded += (s, o) =>
                    {
                        if (Loaded != null)
                        {
                            Loaded.Invoke(s, o);
                        }
                    };
                    _executor.DataError += (s, o) =>
                    {
                        if (DataError != null)
                        {
                            DataError.Invoke(s, o);
                        }
                    };
                }
                return _executor;
            }
        }

        public virtual bool HasChanges()
        {
            return context.ChangeTracker.HasChanges();
        }

        public virtual void RevertChanges()
        {
            Extensions.RevertChanges(context);
        }

        public virtual void UnregisterEvents()
        {
            Loading = null;
            Loaded = null;
            Saving = null;
            Saved = null;
            DataError = null;
        }

        /// <summary>
        /// Throws only when context is null. With no pending changes it returns true without
        /// calling the executor. The loop visits every tracked entry, Unchanged ones included.
        /// </summary>
        public virtual bool SaveChanges()
        {
            if (context == null)
            {
                LogBook.Instance.Add("DBControllerBase: Context not initialized.", LogDetail.Error);
                throw new ApplicationException("Context not initialized");
            }
            if (!HasChanges())
            {
                LogBook.Instance.Add("DBControllerBase: No changes found.", LogDetail.Detailed);
                return true;
            }
            var entries = context.ChangeTracker.Entries();
            foreach (var e in entries)
            {
                context.UpdateEntityBeforeSaving(e, (this as GeneralController)?.UserName);
            }
            try
            {
                if (!Executor.SaveChanges(context))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OnDataError(ex);
                return false;
            }
            return true;
        }

        protected void RollBackEntity<U>(U item) where U : class
        {
            context.RevertChanges(item);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The context is disposed and the field set to null, so a second Dispose does not dispose
        /// it again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterEvents();
                if (connectionManager != null)
                {
                    connectionManager.UnregisterEvents();
                }
                if (dbContext != null)
                {
                    dbContext.Dispose();
                    dbContext = null;
                }
            }
        }

        protected void OnSaving()
        {
            LogBook.Instance.Add("DBController saving.", LogDetail.Detailed);
            if (eventsEnabled && Saving != null)
            {
                Saving.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnSaved()
        {
            LogBook.Instance.Add("DBController saved.", LogDetail.Detailed);
            if (eventsEnabled && Saved != null)
            {
                Saved.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnLoaded()
        {
            LogBook.Instance.Add("DBController loaded.", LogDetail.Detailed);
            if (eventsEnabled && Loaded != null)
            {
                Loaded.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnLoading()
        {
            LogBook.Instance.Add("DBController loading.", LogDetail.Detailed);
            if (eventsEnabled && Loading != null)
            {
                Loading.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnDataError(Exception ex)
        {
            LogBook.Instance.Add(new ExceptionLogProvider(ex));
            if (eventsEnabled && DataError != null)
            {
                DataError.Invoke(this, ErrorEventArgs.Exception(ex));
            }
        }

        /// <summary>
        /// Returns true when events are disabled; otherwise it returns the negation of Cancel as
        /// the handlers leave it.
        /// </summary>
        protected bool OnQuestion(string text)
        {
            if (eventsEnabled)
            {
                CancellableMessageEventArgs e = new CancellableMessageEventArgs(text);
                Question?.Invoke(this, e);
                return !e.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Null or detached items are ignored. An item that is still Added and present in Local is
        /// removed from the set, so no DELETE reaches the database. Any other tracked item is
        /// marked Deleted and removed at the next save.
        /// </summary>
        protected void DeleteItem<U>(U item, DbSet<U> collection) where U : class
        {
            if (item == null || context.Entry(item).State == EntityState.Detached)
            {
                return;
            }
            if (collection.Local.Contains(item) && context.Entry(item).State == EntityState.Added)
            {
                collection.Remove(item);
                return;
            }
            context.Entry(item).State = EntityState.Deleted;
        }

        /// <summary>
        /// Null or detached items are ignored, and an Added item is discarded through DeleteItem
        /// because it has no stored row. Otherwise Reload replaces the item's values with the
        /// stored ones and drops local edits.
        /// </summary>
        protected void RefreshItem<U>(U item, DbSet<U> collection) where U : class
        {
            if (item == null || context.Entry(item).State == EntityState.Detached)
            {
                return;
            }
            if (context.Entry(item).State == EntityState.Added)
            {
                DeleteItem(item, collection);
                return;
            }
            context.Entry(item).Reload();
        }
    }
}

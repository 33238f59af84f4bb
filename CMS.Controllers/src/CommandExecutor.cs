/*
 * Runs Entity Framework saves and queries against a caller-supplied DbContext. Exceptions become
 * DataError events instead of reaching the caller. Each query logs its SQL, raises Loading,
 * executes and then raises Loaded. On failure Loaded is skipped, the exception is logged, and the
 * caller receives default or a new empty list. SaveChanges restores an employee CompanyID that was
 * set to null, then saves and retries when it meets concurrency exceptions.
 */
using CMS.Tools.General;
using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace CMS.Controllers
{

    /// <summary>
    /// Holds no context of its own; every call works on the context or query it is given.
    /// </summary>
    public class CommandExecutor
    {
        public event EventHandler Loading;

        public event EventHandler Loaded;

        public event EventHandler<ErrorEventArgs> DataError;

        public bool SaveChanges(DbContext context)
        {
            // Counts DbUpdateConcurrencyException retries for the limit check at the end of the
            // loop.
            int c = 0;
            
            // fix case, where company of an employee is null
            var modifiedEntries = context.ChangeTracker.Entries().Where(x => x.State == EntityState.Modified);
            // Only Modified entries are examined; added employees keep whatever CompanyID they
            // have.
            foreach(var entry in modifiedEntries)
            {
                if (entry.Entity is CMS.Model.Employee)
                {
                    // Only restored when the original CompanyID is not null as well.
                    if(entry.CurrentValues["CompanyID"] == null && entry.OriginalValues["CompanyID"] != null)
                    {
                        (entry.Entity as CMS.Model.Employee).CompanyID = (int)entry.OriginalValues["CompanyID"];
                    }
                }
            }
            
            // Success breaks out and returns true. Each conflict of the second kind below goes
            // round again, and any other exception returns false.
            while (true)
            {
                try
                {
                    context.SaveChanges();
                    break;
                }
                catch (OptimisticConcurrencyException)
                {
                    // Reverts the context's pending changes and restarts the whole method,
                    // including the CompanyID step, on whatever the revert left; the result of
                    // that call is returned as is.
                    context.RevertChanges();
                    return SaveChanges(context);
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    c++;
                    // Single() expects exactly one conflicting entry; with none or several it
                    // throws InvalidOperationException, which leaves this method uncaught.
                    var entry = ex.Entries.Single(); 
                    // Replaces the entry's original values with the row as it is now stored, so
                    // the next attempt's concurrency check passes while the local current values
                    // are kept and written.
                    entry.OriginalValues.SetValues(entry.GetDatabaseValues());
                }
                catch (Exception ex)
                {
                    OnDataError(ex);
                    return false;
                }
                // Reached only after a conflict, when c is at least 1. For c from 1 to 99 the loop
                // retries; the 100th conflict ends the method with true.
                if (c <= 0 || c >= 100)
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// DbQuery.ToString yields the generated SQL, which is logged before the query runs.
        /// </summary>
        public T GetFirstOrDefault<T>(DbQuery<T> query)
        {
            try
            {
                OnLoading();
                string queryText = query.ToString();
                Log.LogBook.Instance.Add("SQL: " + queryText, Log.LogDetail.SQL);
                var result = query.FirstOrDefault();
                OnLoaded();
                return result;
            }
            catch (EntitySqlException ex)
            {
                OnDataError(ex);
            }
            catch (ArgumentException ex)
            {
                if (ex.Message.Contains("specified named connection is either not found"))
                {
                    OnDataError(ex);
                }
                else
                {
                    OnDataError(ex);
                }
            }
            catch (MetadataException ex)
            {
                OnDataError(ex);
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
            // default is null for reference types and zero-like for value types, so only DataError
            // tells a failure apart from an empty result.
            return default;
        }

        /// <summary>
        /// A query that is not a DbQuery fails this cast with InvalidCastException, which the
        /// general catch turns into a DataError and a default result.
        /// </summary>
        public T GetFirstOrDefault<T>(System.Linq.IQueryable<T> query)
        {
            try
            {
                OnLoading();
                string queryText = ((DbQuery<T>)query).ToString();
                Log.LogBook.Instance.Add("SQL: " + queryText, Log.LogDetail.SQL);
                var result = query.FirstOrDefault();
                OnLoaded();
                return result;
            }
            catch (EntitySqlException ex)
            {
                OnDataError(ex);
            }
            catch (ArgumentException ex)
            {
                if (ex.Message.Contains("specified named connection is either not found"))
                {
                    OnDataError(ex);
                }
                else
                {
                    OnDataError(ex);
                }
            }
            catch (MetadataException ex)
            {
                OnDataError(ex);
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
            return default;
        }

        /// <summary>
        /// Never returns null: a failure yields a new empty list, which looks the same as a query
        /// with no rows.
        /// </summary>
        public List<T> GetList<T>(DbQuery<T> query)
        {
            try
            {
                OnLoading();
                string queryText = query.ToString();
                Log.LogBook.Instance.Add("SQL: " + queryText, Log.LogDetail.SQL);
                var result = query.ToList();
                OnLoaded();
                return result;
            }
            catch (EntitySqlException ex)
            {
                OnDataError(ex);
            }
            catch (ArgumentException ex)
            {
                if (ex.Message.Contains("specified named connection is either not found"))
                {
                    OnDataError(ex);
                }
                else
                {
                    OnDataError(ex);
                }
            }
            catch (MetadataException ex)
            {
                OnDataError(ex);
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
            return new List<T>();
        }

        public List<T> GetList<T>(System.Linq.IQueryable<T> query)
        {
            try
            {
                OnLoading();
                string queryText = ((DbQuery<T>)query).ToString();
                // Also logs the LINQ expression tree ahead of the SQL, both at SQL detail level.
                Log.LogBook.Instance.Add("Expression: " + query.Expression?.ToString(), Log.LogDetail.SQL);
                Log.LogBook.Instance.Add("SQL: " + queryText, Log.LogDetail.SQL);
                var result = query.ToList();
                OnLoaded();
                return result;
            }
            catch (EntitySqlException ex)
            {
                OnDataError(ex);
            }
            catch (ArgumentException ex)
            {
                if (ex.Message.Contains("specified named connection is either not found"))
                {
                    OnDataError(ex);
                }
                else
                {
                    OnDataError(ex);
                }
            }
            catch (MetadataException ex)
            {
                OnDataError(ex);
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
            return new List<T>();
        }

        /// <summary>
        /// Logs every exception, whether or not anyone subscribes to DataError; this class has no
        /// flag to suppress events.
        /// </summary>
        protected void OnDataError(Exception ex)
        {
            Log.LogBook.Instance.Add(new Log.Providers.ExceptionLogProvider(ex));
            DataError?.Invoke(this, ErrorEventArgs.Exception(ex));
        }

        protected void OnLoading()
        {
            Loading?.Invoke(this, EventArgs.Empty);
        }

        protected void OnLoaded()
        {
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public void UnregisterEvents()
        {
            Loading = null;
            Loaded = null;
            DataError = null;
        }
    }

}

/*
 * Extension helpers around Entity Framework 6. One runs queries with logging and turns failures
 * into empty lists. Others revert tracked changes entry by entry, or load and refresh navigation
 * properties while skipping entries that are new, detached or marked deleted. Several helpers
 * reach the underlying ObjectContext through GetObjectContext, and AddAttachmentData fills
 * attachment metadata from a file on disk.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using CMS.Model;

namespace CMS.Controllers
{
    public static class Extensions
    {
        /// <summary>
        /// Runs the query like <see cref="CommandExecutor.GetList{T}"/>, without its events: the SQL
        /// is logged, and an error is logged and gives an empty list.
        /// </summary>
        public static List<T> GetList<T>(this IQueryable<T> query)
        {
            // The query's string form is logged as its SQL text. Any error from building or
            // running the query is logged and replaced by an empty list, so a caller cannot tell a
            // failure from a query with no rows.
            try
            {
                Log.LogBook.Instance.Add("SQL: " + query, Log.LogDetail.SQL);
                return query.ToList();
            }
            catch (Exception ex)
            {
                Log.LogBook.Instance.Add(new Log.Providers.ExceptionLogProvider(ex));
                return new List<T>();
            }
        }

        public static ObjectContext GetObjectContext(this DbContext context)
        {
            return ((IObjectContextAdapter) context).ObjectContext;
        }

        public static void RevertChanges(this DbContext context)
        {
            // DetectChanges runs first so that edits made directly on entity properties show up as
            // Modified before each entry's state is read.
            context.ChangeTracker.DetectChanges();
            foreach (var entry in context.ChangeTracker.Entries())
            {
                context.RevertChanges(entry.Entity);
            }
        }

        public static void RevertChanges<T>(this DbContext context, T entity) where T : class
        {
            var entry = (DbEntityEntry)context.Entry(entity);
            // Added entities are dropped by detaching them. Deleted ones are re-read from the
            // database by Reload. Modified ones get each original value copied back, and entries
            // in any other state are left as they are.
            if (entry.State == EntityState.Added)
            {
                entry.State = EntityState.Detached;
                return;
            }
            if (entry.State == EntityState.Deleted)
            {
                entry.Reload();
                return;
            }
            if (entry.State == EntityState.Modified)
            {
                foreach (var propertyName in entry.OriginalValues.PropertyNames)
                {
                    var member = entry.Property(propertyName);
                    member.CurrentValue = member.OriginalValue;
                }
            }
        }

        public static void AddAttachmentData(this IFileAttachment attachment, string fileName, Guid id, double? crc)
        {
            // Only the name part is stored, but the date and size come from the full path;
            // FileInfo.Length throws if the file does not exist.
            attachment.FileName = Path.GetFileName(fileName);
            FileInfo info = new FileInfo(fileName);
            attachment.FileDate = info.LastWriteTime;
            // Size is kept in whole KiB, truncated: a 1,500-byte file gives 1, and anything under
            // 1,024 bytes gives 0.
            attachment.FileSize = (int) (info.Length/1024L);
            attachment.GUID = id;
            attachment.CRC = crc;
        }

        public static void Detach<T>(this DbContext context, T item) where T : class
        {
            context.GetObjectContext().Detach(item);
        }

        public static void ReloadProperty<T>(this DbContext context, T item, Expression<Func<T, object>> selector) where T : class
        {
            // OverwriteChanges makes database values replace local edits on the loaded property.
            context.GetObjectContext().LoadProperty(item, selector, MergeOption.OverwriteChanges);
        }

        public static void LoadCollectionIfNotLoaded<T, U>(this DbEntityEntry<T> entry, Expression<Func<T, ICollection<U>>> navigationProperty) where T : class where U : class
        {
            // Entries that are new, detached or marked deleted are skipped, leaving the navigation
            // property untouched.
            if (entry.State == EntityState.Deleted || entry.State == EntityState.Detached || entry.State == EntityState.Added)
            {
                return;
            }
            var collection = entry.Collection(navigationProperty);
            if (!collection.IsLoaded)
            {
                collection.Load();
            }
        }

        public static void LoadReferenceIfNotLoaded<T, U>(this DbEntityEntry<T> entry, Expression<Func<T, U>> navigationProperty) where T : class where U : class
        {
            if (entry.State == EntityState.Deleted || entry.State == EntityState.Detached || entry.State == EntityState.Added)
            {
                return;
            }
            var reference = entry.Reference(navigationProperty);
            if (!reference.IsLoaded)
            {
                reference.Load();
            }
        }

        public static void ReloadCollection<T, U>(this DbContext context, T item, Expression<Func<T, ICollection<U>>> navigationProperty) where T : class where U : class
        {
            var entry = context.Entry(item);
            if (entry.State == EntityState.Deleted || entry.State == EntityState.Detached || entry.State == EntityState.Added)
            {
                return;
            }
            // The compiled selector reads the collection the entity holds now. StoreWins refreshes
            // those items with database values, and Load then brings in related rows not yet
            // tracked.
            ICollection<U>? itemCollection = navigationProperty.Compile()(item);
            context.GetObjectContext().Refresh(RefreshMode.StoreWins, itemCollection);
            context.Entry(item).Collection(navigationProperty).Load();
        }
    }
}

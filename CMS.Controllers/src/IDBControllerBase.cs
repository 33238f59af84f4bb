using System;
using CMS.Tools.General;

namespace CMS.Controllers
{
    /// <summary>
    /// IDBControllerBase interface
    /// </summary>
    public interface IDBControllerBase
    {
        /// <summary>Occurs when Data is loaded.</summary>
        event EventHandler Loaded;

        /// <summary>Occurs when data is loading.</summary>
        event EventHandler Loading;

        /// <summary>Occurs when data is saved.</summary>
        event EventHandler Saved;

        /// <summary>Occurs when data is saving.</summary>
        event EventHandler Saving;

        /// <summary>Occurs when data error occurs.</summary>
        event EventHandler<ErrorEventArgs> DataError;

        /// <summary>Occurs when a question is raised by manager</summary>
        event EventHandler<CancellableMessageEventArgs> Question;

        /// <summary>Determines whether this instance has changes.</summary>
        bool HasChanges();

        /// <summary>
        /// Saves the changes.
        /// </summary>
        bool SaveChanges();

        /// <summary>
        /// Reverts the changes.
        /// </summary>
        void RevertChanges();

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        void UnregisterEvents();

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        void Dispose();
    }
}

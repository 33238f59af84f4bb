/*
 * Wraps an IDBControllerBase and turns its loading, saving, error and question events into this
 * view model's own events and user notifications. SetManager attaches the relay handlers. When the
 * controller is a CMSController, SetManager also relays its file transfer and progress events and
 * wraps each transfer in StartProgress and EndProgress. SaveChanges and RevertChanges pass
 * straight through to the controller. Dispose first clears this view model's subscribers and then
 * unregisters and disposes the controller.
 */
using System;
using System.Data.Entity;
using CMS.Controllers;
using CMS.Infrastructure.UserNotifications;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels
{
    public abstract class DBViewModelBase<T> : ViewModel
        where T : DbContext
    {
        /// <summary>
        /// The controller whose events are relayed here. It is replaced only through SetManager and
        /// disposed in Dispose, and it may be null, in which case the save and revert calls do
        /// nothing.
        /// </summary>
        protected IDBControllerBase manager;

        /// <summary>
		/// The start progress
		/// </summary>
		public event EventHandler StartProgress;

        /// <summary>
        /// The end progress
        /// </summary>
        public event EventHandler EndProgress;

        /// <summary>
        /// The progress
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// The loading
        /// </summary>
        public event EventHandler Loading;

        /// <summary>
        /// The loaded
        /// </summary>
        public event EventHandler Loaded;

        /// <summary>
        /// The saving
        /// </summary>
        public event EventHandler Saving;

        /// <summary>
        /// The saved
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// The file uploading
        /// </summary>
        public event EventHandler FileUploading;

        /// <summary>
        /// The file uploaded
        /// </summary>
        public event EventHandler FileUploaded;

        /// <summary>
        /// The file downloading
        /// </summary>
        public event EventHandler FileDownloading;

        /// <summary>
        /// The file downloaded
        /// </summary>
        public event EventHandler FileDownloaded;

        /// <summary>
        /// The constructor goes through SetManager so that the relay handlers are attached from the
        /// start. A null controller is accepted.
        /// </summary>
        protected DBViewModelBase(IDBControllerBase manager)
        {
            SetManager(manager);
        }

        /// <summary>
        /// Sets the manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        protected void SetManager(IDBControllerBase manager)
        {
            // UnregisterEvents is called on the outgoing controller before the field is
            // overwritten, because after that this view model holds no reference to it.
            if (this.manager != null)
            {
                this.manager.UnregisterEvents();
            }

            // Both UnregisterEvents calls run before the assignment, so passing the same instance
            // again unregisters it twice and then subscribes it afresh below.
            if (manager != null)
            {
                manager.UnregisterEvents();
            }

            this.manager = manager;

            if (manager != null)
            {
                // The handlers are anonymous lambdas that are not stored, so they cannot be
                // removed with -=. Detaching them depends on the controller's UnregisterEvents.
                manager.Loading += (object sender, EventArgs e) => OnLoading();
                manager.Loaded += (object sender, EventArgs e) => OnLoaded();
                manager.Saved += (object sender, EventArgs e) => OnSaved();
                manager.Saving += (object sender, EventArgs e) => OnSaving();
                manager.DataError += (object sender, ErrorEventArgs e) => OnError(e);
                // The question is shown to the user. Only a result of true clears Cancel. False or
                // null leaves Cancel as the controller set it.
                manager.Question += (object sender, CancellableMessageEventArgs args) =>
                {
                    var result = UserNotificationService.Instance.Notify(args.Message, MessageType.Question, false);

                    if (result == true)
                    {
                        args.Cancel = false;
                    }
                };

                // Only a CMSController gets file relays. Any other controller gets only the load,
                // save, error and question forwarding.
                if (manager is CMSController)
                {
                    (manager as CMSController).FileDownloading += (object sender, EventArgs e) =>
                    {
                        // When a transfer starts, the file event fires before StartProgress. When
                        // it ends, EndProgress fires before the file event, so the progress events
                        // wrap around the file events. The file events keep the controller's
                        // sender, while the progress events use this.
                        FileDownloading?.Invoke(sender, e);

                        StartProgress?.Invoke(this, EventArgs.Empty);
                    };
                    (manager as CMSController).FileDownloaded += (object sender, EventArgs e) =>
                    {
                        EndProgress?.Invoke(this, EventArgs.Empty);

                        FileDownloaded?.Invoke(sender, e);
                    };

                    (manager as CMSController).FileUploading += (object sender, EventArgs e) =>
                    {
                        FileUploading?.Invoke(sender, e);

                        StartProgress?.Invoke(this, EventArgs.Empty);
                    };

                    (manager as CMSController).FileUploaded += (object sender, ItemEventArgs<Guid> e) =>
                    {
                        // e is an ItemEventArgs<Guid>, but FileUploaded is a plain EventHandler,
                        // so subscribers must cast e to read the Guid.
                        EndProgress?.Invoke(this, EventArgs.Empty);

                        FileUploaded?.Invoke(sender, e);
                    };

                    (manager as CMSController).FileProgress += (object sender, ProgressEventArgs e) => Progress?.Invoke(sender, e);
                }
            }
        }

        /// <summary>
        /// Unregisters the events
        /// </summary>
        public virtual void UnregisterEvents()
        {
            // Assigning null inside the class drops every subscriber to these events at once. The
            // handlers this object placed on the controller remain attached.
            StartProgress = null;
            EndProgress = null;
            Progress = null;
            Loading = null;
            Loaded = null;
            Saved = null;
            Saving = null;
            FileUploaded = null;
            FileUploading = null;
            FileDownloading = null;
            FileDownloaded = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only when disposing is true and a controller exists. The order is: own
            // subscribers are cleared, then the controller is unregistered, then it is disposed.
            // base.Dispose runs in every case, and the field itself is not set to null.
            if (manager != null && disposing)
            {
                UnregisterEvents();

                // Make sure to unregister from CMSController events!
                manager.UnregisterEvents();
                manager.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        public virtual void SaveChanges()
        {
            // The HasChanges check skips the save call when nothing has changed.
            if (manager != null && manager.HasChanges())
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Reverts the changes.
        /// </summary>
        public virtual void RevertChanges()
        {
            if (manager != null)
            {
                manager.RevertChanges();
            }
        }

        /// <summary>
        /// The controller handlers call these virtual methods instead of raising the events
        /// directly, so an override in a subclass can run code before the event, or suppress it.
        /// </summary>
        protected virtual void OnLoading()
        {
            Loading?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnLoaded()
        {
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSaving()
        {
            Saving?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSaved()
        {
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Events raised here use this as the sender, whereas FileProgress relayed from a
        /// CMSController keeps the controller's sender.
        /// </summary>
        protected virtual void OnProgress(double percent)
        {
            Progress?.Invoke(this, new ProgressEventArgs(percent));
        }

        /// <summary>
        /// Called when [progress start].
        /// </summary>
        protected virtual void OnProgressStart()
        {
            StartProgress?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [progress end].
        /// </summary>
        protected virtual void OnProgressEnd()
        {
            EndProgress?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when [error].
        /// </summary>
        /// <param name="e">The <see cref="ErrorEventArgs"/> instance containing the event data.</param>
        protected void OnError(ErrorEventArgs e)
        {
            // The message is the outer exception's text, then one "Inner Exception:" line for each
            // nested exception, then only the outermost stack trace. For example, A wrapping B
            // wrapping C gives A, Inner Exception: B, Inner Exception: C, Stack Trace:, then A's
            // trace.
            string text = e.ErrorException.Message;
            Exception inner = e.ErrorException;

            while (inner.InnerException != null)
            {
                text += Environment.NewLine + "Inner Exception: " + inner.InnerException.Message;
                inner = inner.InnerException;
            }

            text += Environment.NewLine + "Stack Trace:" + Environment.NewLine + e.ErrorException.StackTrace;

            // The return value of Notify is ignored here, unlike in the question handler.
            UserNotificationService.Instance.Notify(text, MessageType.Error, false);
        }
    }
}

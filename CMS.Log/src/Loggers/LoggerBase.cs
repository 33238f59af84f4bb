using System;
namespace CMS.Log.Loggers
{
    /// <summary>
    ///     Base implementation of <see cref="ILogger"/>.
    /// </summary>
    public abstract class LoggerBase : ILogger
    {
        private bool _disposed;
        /// <inheritdoc/>
        public abstract string ID { get; }
        protected abstract void ProtectedAdd(string message);
        public abstract void Clear();
        public void Add(string message)
        {
            ProtectedAdd(message);
        }
        public void Add(ILogProvider provider)
        {
            ProtectedAdd(provider.Message);
            // Each data entry becomes its own line, indented three spaces; a null value leaves
            // nothing after the colon.
            foreach (var item in provider.Data)
            {
                ProtectedAdd($"   {item.Key}: {item.Value?.ToString()}");
            }
        }
        public virtual void Flush()
        {
        }
        ///<inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ///<inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so Flush runs once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Flushing writes the entries still held; the log itself is kept.
                Flush();
            }
            _disposed = true;
        }
    }
}

/*
 * Wraps another ILogger and runs each plain message and each provider's main message through the
 * formatter before forwarding it; ID, Clear and Flush pass straight through, and disposing the
 * decorator disposes the wrapped logger once.
 */
using System;
namespace CMS.Log.Decorators
{
    /// <summary>
    /// Implementation of <see cref="ILogger"/> used to apply addition data to <see cref="ILogger"/> through <see cref="Func{T, TResult}"/>.
    /// </summary>
    public class DelegateBasedDecorator : ILogger
    {
        private readonly ILogger _logger;
        private readonly Func<string, string> _formatter;
        private bool _disposed;
        public DelegateBasedDecorator(ILogger logger, Func<string, string> formatter)
        {
            _logger = logger;
            _formatter = formatter;
        }
        /// <summary>
        ///  Returns the loggers ID.
        /// </summary>
        public string ID => _logger.ID;
        /// <inheritdoc/>
        public void Add(string message)
        {
            // For example, a formatter that prepends "[x] " turns "hi" into "[x] hi".
            _logger.Add(_formatter.Invoke(message));
        }
        ///<inheritdoc/>
        public void Add(ILogProvider provider)
        {
            _logger.Add(_formatter.Invoke(provider.Message));
            foreach (var item in provider.Data)
            {
                // Data lines skip the formatter and are written as two-space-indented "Key: Value"
                // lines; a null value leaves the text after the colon empty.
                _logger.Add($"  {item.Key}: {item.Value?.ToString()}");
            }
        }
        ///<inheritdoc/>
        public void Clear()
        {
            _logger.Clear();
        }
        ///<inheritdoc/>
        public void Flush()
        {
            _logger.Flush();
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
            // Repeat calls return here, so the wrapped logger is disposed at most once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _logger.Dispose();
            }
            _disposed = true;
        }
    }
}

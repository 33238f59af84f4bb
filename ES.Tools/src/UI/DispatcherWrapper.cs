using System;
using System.Windows;
using System.Windows.Threading;

namespace ES.Tools.UI
{
    /// <summary>
    /// Runs actions on the UI thread: at once when the caller is on it, else through its
    /// dispatcher.
    /// </summary>
    public class DispatcherWrapper
    {
        public static DispatcherWrapper Default { get; } = new DispatcherWrapper();

        /// <summary>
        /// The application's dispatcher; without an application (e.g. in a test), the calling
        /// thread's.
        /// </summary>
        static Dispatcher Dispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public void InvokeIfRequired(Action action, DispatcherPriority priority)
        {
            var dispatcher = Dispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action, priority);
            }
        }

        /// <summary>
        /// Runs the action on the UI thread; from another thread it is queued and not waited for.
        /// </summary>
        public void BeginInvokeIfRequired(Action action, DispatcherPriority priority)
        {
            var dispatcher = Dispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action, priority);
            }
        }
    }
}

using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace CMS.WPF
{
    /// <summary>
    /// Helpers for the running WPF application.
    /// </summary>
    public static class ApplicationHelper
    {
        /// <summary>
        /// The program's window that has the focus; null when none has.
        /// </summary>
        public static Window ActiveWindow
        {
            get
            {
                return Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            }
        }

        /// <summary>
        /// Runs the work queued on the calling thread's dispatcher down to background priority
        /// (layout, rendering, input), so the windows repaint while a long operation holds the UI
        /// thread.
        /// </summary>
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}

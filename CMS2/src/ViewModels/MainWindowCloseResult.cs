/*
 * Wraps a single settable Close flag, false until a caller sets it.
 */
namespace CMS2.ViewModels
{
    public class MainWindowCloseResult
    {
        public bool Close
        {
            get;
            set;
        }

        public MainWindowCloseResult()
        {
        }
    }
}

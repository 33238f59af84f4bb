/*
 * Two bindable flags choose what gets copied; attendees are copied by default and finished items
 * are not.
 */
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Meetings
{
    public class ContinueMeetingOptionsViewModel : ViewModel
    {
        public bool CopyFinishedItems { get; set; }

        public bool CopyAttendees { get; set; } = true;
    }
}

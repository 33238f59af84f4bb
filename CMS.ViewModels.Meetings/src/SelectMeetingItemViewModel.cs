/*
 * Holds the meetings offered for selection and takes back the chosen meeting and meeting item
 * through plain properties with no change notification.
 */
using System.Collections.Generic;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Meetings
{
  public class SelectMeetingItemViewModel : ViewModel
  {
    public SelectMeetingItemViewModel(List<Meeting> meetings)
    {
      this.Meetings = meetings;
    }

    public List<Meeting> Meetings { get; }

    public Meeting SelectedMeeting { get; set; }

    public MeetingItemBase SelectedMeetingItem { get; set; }
  }
}

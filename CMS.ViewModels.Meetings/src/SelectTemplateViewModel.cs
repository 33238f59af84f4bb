/*
 * Holds the templates offered for selection and takes back the chosen one through a plain property
 * without change notification.
 */
using System.Collections.Generic;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Meetings
{
  public class SelectTemplateViewModel : ViewModel
  {
    public SelectTemplateViewModel(List<MeetingTemplate> templates)
    {
      this.Templates = templates;
    }

    public List<MeetingTemplate> Templates { get; }

    public MeetingTemplate SelectedTemplate { get; set; }
  }
}

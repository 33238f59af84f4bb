using ES.Tools.Core.MVVM;
using System;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// What the project managers are asked for when their acknowledgment of the last month is
  /// requested: the text of their to-do, its due date and whether they are also mailed.
  /// </summary>
  public class RequestAcknowledgmentViewModel : ViewModel
  {
    private DateTime? selectedDate;
    private string selectedText;
    private bool sendMail;

    public DateTime? SelectedDate
    {
      get => selectedDate;
      set
      {
        if (selectedDate != value)
        {
          selectedDate = value;
          OnPropertyChanged(() => SelectedDate);
        }
      }
    }

    public string SelectedText
    {
      get => selectedText;
      set
      {
        if (selectedText != value)
        {
          selectedText = value;
          OnPropertyChanged(() => SelectedText);
        }
      }
    }

    public bool SendMail
    {
      get => sendMail;
      set
      {
        if (sendMail != value)
        {
          sendMail = value;
          OnPropertyChanged(() => SendMail);
        }
      }
    }
  }
}

/*
 * Backs the editing screen for one meeting. It loads the meeting through a MeetingsController for
 * the current project and user, and exposes the attendees, distribution list and topics as
 * observable collections with selection properties and add, delete, edit and reorder commands.
 * Each collection loads lazily on first read. Each command writes through the controller before it
 * updates the matching collection, so the bound lists show the change. Permission flags are read
 * once in the constructor and gate every command through its CanExecute property.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Meetings;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Meetings
{
  public class MeetingViewModel : ProjectViewModelBase<MeetingsController>
  {
    /// <summary>
    /// The meeting must be fetched before LoadMeetingDetails, which receives it. Both permission
    /// flags are fixed here for the life of the view model.
    /// </summary>
    public MeetingViewModel(int meetingID)
      : base(new MeetingsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
    {
      this.CanEdit = this.manager.CanEdit();
      this.canEditItems = this.manager.CanEditItems();
      this.CurrentMeeting = this.manager.GetMeeting(meetingID);
      this.manager.LoadMeetingDetails(this.CurrentMeeting);
    }

    private ObservableCollection<MeetingAttendee> attendees;
    private MeetingAttendee currentAttendee;
    private ObservableCollection<MeetingDistributionItem> distributions;
    private MeetingDistributionItem currentDistribution;
    private ObservableCollection<Topic> topics;
    private Topic selectedTopic;

    private ICommand addAttendeeCommand;
    private ICommand deleteAttendeeCommand;
    private ICommand addDistributionCommand;
    private ICommand deleteDistributionCommand;
    private ICommand addTopicCommand;
    private ICommand deleteTopicCommand;
    private ICommand editTopicCommand;
    private ICommand moveTopicUpCommand;
    private ICommand moveTopicDownCommand;

    /// <summary>
    /// This second permission flag only affects CanEditItem, not the topic commands.
    /// </summary>
    private readonly bool canEditItems;

    public bool CanEdit { get; }

    /// <summary>
    /// True only when the user may edit, may edit items, a meeting is loaded and that meeting is
    /// not locked. The attendee and distribution commands use this. The topic commands check
    /// CanEdit alone, so Locked does not block them.
    /// </summary>
    public bool CanEditItem
    {
      get { return this.CanEdit && this.canEditItems && this.CurrentMeeting != null && !this.CurrentMeeting.Locked; }
    }

    /// <summary>
    /// False both when no meeting is loaded and when the loaded meeting is general.
    /// </summary>
    public bool IsMeeting
    {
      get { return this.CurrentMeeting != null && !this.CurrentMeeting.IsGeneral; }
    }

    public Meeting CurrentMeeting { get; }

    public ObservableCollection<MeetingAttendee> Attendees
    {
      get
      {
        if (this.CurrentMeeting is null)
        {
          return null;
        }

        // Loaded once from the controller. Later adds and removes go through this same instance,
        // so the list is never reread.
        if (this.attendees is null)
        {
          this.attendees = new ObservableCollection<MeetingAttendee>(this.manager.GetMeetingAttendees(this.CurrentMeeting));

          CollectionView view = this.attendees.GetView();
          // Sorting is set on the view, not on the collection: first by the employee's company
          // name, then by last name. It is applied only when a sortable view is returned.
          if (view != null && view.CanSort)
          {
            view.SortDescriptions.Add(new SortDescription("Employee.Company.Name", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Employee.LastName", ListSortDirection.Ascending));
          }
        }
        return this.attendees;
      }
    }

    public MeetingAttendee CurrentAttendee
    {
      get { return this.currentAttendee; }
      set
      {
        if (this.currentAttendee != value)
        {
          this.currentAttendee = value;
          this.OnPropertyChanged(() => this.CurrentAttendee);
        }
      }
    }

    public ObservableCollection<MeetingDistributionItem> Distributions
    {
      get
      {
        if (this.CurrentMeeting is null)
        {
          return null;
        }

        if (this.distributions is null)
        {
          // Uses the same lazy load and the same company-then-last-name view sort as Attendees.
          this.distributions = new ObservableCollection<MeetingDistributionItem>(this.manager.GetMeetingDistributionItems(this.CurrentMeeting));

          CollectionView view = this.distributions.GetView();
          if (view != null && view.CanSort)
          {
            view.SortDescriptions.Add(new SortDescription("Employee.Company.Name", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Employee.LastName", ListSortDirection.Ascending));
          }
        }
        return this.distributions;
      }
    }

    public MeetingDistributionItem CurrentDistribution
    {
      get { return this.currentDistribution; }
      set
      {
        if (this.currentDistribution != value)
        {
          this.currentDistribution = value;
          this.OnPropertyChanged(() => this.CurrentDistribution);
        }
      }
    }

    public ObservableCollection<Topic> Topics
    {
      get
      {
        // Built once and ordered by Sort. It stays null while no meeting is loaded, and the move
        // commands reset it to force a fresh ordered read.
        if (this.topics is null && this.CurrentMeeting != null)
        {
          this.topics = new ObservableCollection<Topic>(CurrentMeeting.Topics.OrderBy(x => x.Sort));
        }

        return this.topics;
      }
    }

    public Topic SelectedTopic
    {
      get { return this.selectedTopic; }
      set
      {
        if (this.selectedTopic != value)
        {
          this.selectedTopic = value;
          this.OnPropertyChanged(() => this.SelectedTopic);
        }
      }
    }

    /// <summary>
    /// Identifies this screen as part of the Meetings module.
    /// </summary>
    public override ModuleType Module
    {
      get { return ModuleType.Meetings; }
    }

    #region Attendee Commands

    public ICommand AddAttendeeCommand
    {
      get
      {
        if (this.addAttendeeCommand == null)
        {
          this.addAttendeeCommand =
            new ActionCommand(
              param => this.AddAttendeeCommandExecute(),
              param => this.AddAttendeeCommandCanExecute);
        }
        return this.addAttendeeCommand;
      }
    }

    private void AddAttendeeCommandExecute()
    {
      SelectEmployeesViewModel selectEmployeesViewModel = new SelectEmployeesViewModel(this.manager.GetCompanies(this.CurrentProjectID), this.manager.GetEmployees(this.CurrentProjectID), true, false);
      // ShowDialog returns a nullable bool, so comparing with true treats a cancelled dialog and a
      // null result the same way.
      if (ViewFactory.Instance.CreateView(selectEmployeesViewModel).ShowDialog() == true)
      {
        // Each selected employee is added through the controller and then to the list. The last
        // one added ends up as CurrentAttendee.
        foreach (Employee employee in selectEmployeesViewModel.SelectedEmployees)
        {
          MeetingAttendee attendee = this.manager.AddMeetingAttendee(this.CurrentMeeting, employee);
          this.Attendees.Add(attendee);
          this.CurrentAttendee = attendee;
        }
      }
    }

    private bool AddAttendeeCommandCanExecute
    {
      get { return this.CanEditItem && this.CurrentMeeting != null; }
    }

    public ICommand DeleteAttendeeCommand
    {
      get
      {
        if (this.deleteAttendeeCommand == null)
        {
          this.deleteAttendeeCommand =
            new ActionCommand(
              param => this.DeleteAttendeeCommandExecute(),
              param => this.DeleteAttendeeCommandCanExecute);
        }
        return this.deleteAttendeeCommand;
      }
    }

    private void DeleteAttendeeCommandExecute()
    {
      // Relies on CanExecute having checked that an attendee is selected. The record is deleted
      // through the controller before it leaves the bound list.
      MeetingAttendee attendee = this.CurrentAttendee;
      this.manager.DeleteMeetingAttendee(attendee);
      this.Attendees.Remove(attendee);
    }

    private bool DeleteAttendeeCommandCanExecute
    {
      get { return this.CanEditItem && this.CurrentAttendee != null; }
    }

    #endregion

    #region Distribution Commands

    public ICommand AddDistributionCommand
    {
      get
      {
        if (this.addDistributionCommand == null)
        {
          this.addDistributionCommand =
            new ActionCommand(
              param => this.AddDistributionCommandExecute(),
              param => this.AddDistributionCommandCanExecute);
        }
        return this.addDistributionCommand;
      }
    }

    private void AddDistributionCommandExecute()
    {
      SelectEmployeesViewModel selectEmployeesViewModel = new SelectEmployeesViewModel(this.manager.GetCompanies(this.CurrentProjectID), this.manager.GetEmployees(this.CurrentProjectID), true, false);
      if (ViewFactory.Instance.CreateView(selectEmployeesViewModel).ShowDialog() == true)
      {
        // Same flow as adding attendees. The last entry added becomes CurrentDistribution.
        foreach (Employee employee in selectEmployeesViewModel.SelectedEmployees)
        {
          MeetingDistributionItem attendee = this.manager.AddMeetingDistributionItem(this.CurrentMeeting, employee);
          this.Distributions.Add(attendee);
          this.CurrentDistribution = attendee;
        }
      }
    }

    private bool AddDistributionCommandCanExecute
    {
      get { return this.CanEditItem && this.CurrentMeeting != null; }
    }

    public ICommand DeleteDistributionCommand
    {
      get
      {
        if (this.deleteDistributionCommand == null)
        {
          this.deleteDistributionCommand =
            new ActionCommand(
              param => this.DeleteDistributionCommandExecute(),
              param => this.DeleteDistributionCommandCanExecute);
        }
        return this.deleteDistributionCommand;
      }
    }

    private void DeleteDistributionCommandExecute()
    {
      MeetingDistributionItem selectedDistribution = this.CurrentDistribution;
      this.manager.DeleteMeetingDistributionItem(selectedDistribution);
      this.Distributions.Remove(selectedDistribution);
    }

    private bool DeleteDistributionCommandCanExecute
    {
      get { return this.CanEditItem && this.CurrentDistribution != null; }
    }

    #endregion

    #region Topic Commands

    public ICommand AddTopicCommand
    {
      get
      {
        if (this.addTopicCommand == null)
        {
          this.addTopicCommand =
            new ActionCommand(
              param => this.AddTopicCommandExecute(),
              param => this.AddTopicCommandCanExecute);
        }
        return this.addTopicCommand;
      }
    }

    private void AddTopicCommandExecute()
    {
      // Passes null where the edit command passes the current topic name, so the dialog opens
      // empty.
      GetTextViewModel getTextViewModel = new GetTextViewModel(CMS.ResX.CMS.PleaseEnterTopicName, CMS.ResX.CMS.Topic, null);
      if (ViewFactory.Instance.CreateView(getTextViewModel).ShowDialog() == true)
      {
        Topic topic = null;

        // A topic is created only when the meeting has a type. If the controller returns null,
        // nothing is added or selected.
        if (this.CurrentMeeting != null && this.CurrentMeeting.MeetingType != null)
        {
          topic = this.manager.AddTopic(this.CurrentMeeting, getTextViewModel.Text);
        }
        if (topic != null)
        {
          // The new topic is appended to the end of the list without re-sorting.
          this.Topics.Add(topic);
          this.SelectedTopic = topic;
        }
      }
    }

    /// <summary>
    /// Requires a meeting type because AddTopicCommandExecute creates topics only for meetings that
    /// have one.
    /// </summary>
    private bool AddTopicCommandCanExecute
    {
      get { return this.CanEdit && this.CurrentMeeting != null && this.CurrentMeeting.MeetingType != null; }
    }

    public ICommand DeleteTopicCommand
    {
      get
      {
        if (this.deleteTopicCommand == null)
        {
          this.deleteTopicCommand =
            new ActionCommand(
              param => this.DeleteTopicCommandExecute(),
              param => this.DeleteTopicCommandCanExecute);
        }
        return this.deleteTopicCommand;
      }
    }

    private void DeleteTopicCommandExecute()
    {
      // The deletion goes ahead only when the question returns true.
      if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteTopicQuestion, MessageType.Question) == true)
      {
        Topic topic = this.SelectedTopic;
        this.manager.DeleteTopic(topic);
        this.Topics.Remove(topic);
      }
    }

    private bool DeleteTopicCommandCanExecute
    {
      get { return this.CanEdit && this.SelectedTopic != null; }
    }

    public ICommand EditTopicCommand
    {
      get
      {
        if (this.editTopicCommand == null)
        {
          this.editTopicCommand =
            new ActionCommand(
              param => this.EditTopicCommandExecute(),
              param => this.EditTopicCommandCanExecute);
        }
        return this.editTopicCommand;
      }
    }

    private void EditTopicCommandExecute()
    {
      // The dialog is prefilled with the selected topic's current name.
      GetTextViewModel getTextViewModel = new GetTextViewModel(CMS.ResX.CMS.PleaseEnterTopicName, CMS.ResX.CMS.Topic, this.SelectedTopic.Name);
      if (ViewFactory.Instance.CreateView(getTextViewModel).ShowDialog() == true)
      {
        // The new name is set directly on the entity. No SaveChanges call is made here, unlike in
        // the move commands.
        this.SelectedTopic.Name = getTextViewModel.Text;
      }
    }

    private bool EditTopicCommandCanExecute
    {
      get { return this.CanEdit && this.SelectedTopic != null; }
    }

    public ICommand MoveTopicUpCommand
    {
      get
      {
        if (this.moveTopicUpCommand == null)
        {
          this.moveTopicUpCommand =
            new ActionCommand(
              param => this.MoveTopicUpCommandExecute(),
              param => this.MoveTopicUpCommandCanExecute);
        }
        return this.moveTopicUpCommand;
      }
    }

    private void MoveTopicUpCommandExecute()
    {
      Topic topic = this.SelectedTopic;
      // The controller reorders and saves. Then the cached list is dropped and Topics is announced
      // again, so bindings read a freshly sorted collection. Reassigning the topic afterwards
      // keeps the moved item selected.
      this.manager.MoveTopicUp(topic);
      this.manager.SaveChanges();
      this.topics = null;
      this.OnPropertyChanged(() => this.Topics);
      this.SelectedTopic = topic;
    }

    private bool MoveTopicUpCommandCanExecute
    {
      // Sort values are treated as starting at 1, so the topic with Sort 1 is first and cannot
      // move up.
      get { return this.CanEdit && this.SelectedTopic != null && this.SelectedTopic.Sort > 1; }
    }

    public ICommand MoveTopicDownCommand
    {
      get
      {
        if (this.moveTopicDownCommand == null)
        {
          this.moveTopicDownCommand =
            new ActionCommand(
              param => this.MoveTopicDownCommandExecute(),
              param => this.MoveTopicDownCommandCanExecute);
        }
        return this.moveTopicDownCommand;
      }
    }

    private void MoveTopicDownCommandExecute()
    {
      Topic topic = this.SelectedTopic;
      // Uses the same save-and-refresh sequence as moving up.
      this.manager.MoveTopicDown(topic);
      this.manager.SaveChanges();
      this.topics = null;
      this.OnPropertyChanged(() => this.Topics);
      this.SelectedTopic = topic;
    }

    private bool MoveTopicDownCommandCanExecute
    {
      // Relies on Sort running from 1 to Count. With three topics, the one at Sort 3 cannot move
      // down, while the one at Sort 2 can.
      get { return this.CanEdit && this.SelectedTopic != null && this.Topics != null && this.SelectedTopic.Sort < this.Topics.Count; }
    }

    #endregion

    /// <summary>
    /// Returns false with a warning when the meeting type's name is blank or when no topics are
    /// loaded. The name check runs first, so only one warning appears. CurrentMeeting and its
    /// MeetingType must not be null.
    /// </summary>
    public bool ValidateMeetingType()
    {
      if (string.IsNullOrWhiteSpace(this.CurrentMeeting.MeetingType.Name))
      {
        UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNameCannotBeEmpty, MessageType.Warning);
        return false;
      }

      // This reads the backing field, not Topics. If Topics was never read, the field is still
      // null and validation fails with the one-topic warning.
      if (this.topics is null || this.topics.Count == 0)
      {
        UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageOneTopicRequired, MessageType.Warning);
        return false;
      }

      return true;
    }
  }
}

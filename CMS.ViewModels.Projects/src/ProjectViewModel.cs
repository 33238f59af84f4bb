/*
 * Loads one project and its details through a ProjectsController, works out whether the user may
 * edit it, and offers commands to change its points of contact and to open dialogs for its other
 * details, all sharing this controller and project. Contacts are kept both in the project's
 * collections and in observable lists shown by the view, so every add and delete updates both.
 * SaveChanges recomputes the totals from the modifications before writing. Goto saves, loads the
 * neighbouring ID from the filtered list and then raises a change for every property, because
 * LoadProject sets fields without notifying.
 */
using CMS.Controllers;
using CMS.Controllers.Projects;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Edits one project, loaded by ID through its own projects controller: its data, its points of
  /// contact, and through further dialogs its modifications, currencies, company evaluations,
  /// executing companies and warranties. Next and previous step through the filtered IDs given,
  /// saving the project shown first.
  /// </summary>
  public class ProjectViewModel : DBViewModelBase<CMSContext>
  {
    /// <summary>
    /// Null when the view model is built with only an ID; then next and previous both stay
    /// disabled, as their can-execute checks require the list.
    /// </summary>
    private readonly List<int> filteredItemIDs;
    private Project currentProject;
    private ProjectContractingPointOfContact currentContractingPointOfContact;
    private ProjectTechnicalPointOfContact currentTechnicalPointOfContact;
    private ObservableCollection<ProjectContractingPointOfContact> contractingPointsOfContact;
    private ObservableCollection<ProjectTechnicalPointOfContact> technicalPointsOfContact;
    /// <summary>
    /// Set from outside; Goto reads it before moving, while the next and previous can-execute
    /// checks don't.
    /// </summary>
    private bool enableNextPreviousButtons = true;

    /// <summary>
    /// Carries the ID of the project just written and is raised only from SaveChanges.
    /// </summary>
    public event EventHandler<ItemEventArgs<int>> ItemSaved;

    public ProjectViewModel(int id)
      : this(id, null)
    {
    }

    /// <summary>
    /// The project is loaded before the commands are made; the commands read CurrentProject when
    /// they run, so after Goto they act on the newly loaded project.
    /// </summary>
    public ProjectViewModel(int id, List<int> filteredItemIDs)
      : base(new ProjectsController(UserSession.Instance.UserName))
    {
      this.filteredItemIDs = filteredItemIDs;
      LoadProject(id);

      // The new contact object is passed along with both the shown list and the project's own
      // collection, so AddPointOfContact can add it to each.
      AddContractingPointOfContactCommand = new ActionCommand(param => AddPointOfContact(new ProjectContractingPointOfContact(), ContractingPointsOfContact, CurrentProject.ContractingPointsOfContact), param => CanEditProject);
      AddTechnicalPointOfContactCommand = new ActionCommand(param => AddPointOfContact(new ProjectTechnicalPointOfContact(), TechnicalPointsOfContact, CurrentProject.TechnicalPointsOfContact), param => CanEditProject);
      EditContractingPointOfContactCommand = new ActionCommand(param => EditContractingPointOfContactCommandExecute(), param => CanEditProject && CurrentContractingPointOfContact != null);
      EditTechnicalPointOfContactCommand = new ActionCommand(param => EditTechnicalPointOfContactCommandExecute(), param => CanEditProject && CurrentTechnicalPointOfContact != null);
      DeleteContractingPointOfContactCommand = new ActionCommand(param => DeleteContractingPointOfContactCommandExecute(), param => CanEditProject && CurrentContractingPointOfContact != null);
      DeleteTechnicalPointOfContactCommand = new ActionCommand(param => DeleteTechnicalPointOfContactCommandExecute(), param => CanEditProject && CurrentTechnicalPointOfContact != null);
      EditModificationsCommand = new ActionCommand(param => EditModificationsCommandExecute(), param => CanEditProject);
      // These dialogs get this view model's controller and the project object itself, so they work
      // on the same instances this view model saves.
      EditCurrenciesCommand = new ActionCommand(param => ShowDialog(new CurrenciesViewModel(manager, CurrentProject)), param => CanEditProject);
      EditEvaluationsCommand = new ActionCommand(param => ShowDialog(new EvaluationsViewModel(manager, CurrentProject)), param => CanEditProject);
      EditExecutingCompaniesCommand = new ActionCommand(param => ShowDialog(new ExecutingCompaniesViewModel(manager, CurrentProject)), param => CanEditProject);
      EditWarrantiesCommand = new ActionCommand(param => ShowDialog(new WarrantiesViewModel(manager, CurrentProject)), param => CanEditProject);
      // Goto gets the step: +1 for next, −1 for previous.
      GotoNextCommand = new ActionCommand(param => Goto(1), param => GotoNextCommandCanExecute);
      GotoPreviousCommand = new ActionCommand(param => Goto(-1), param => GotoPreviousCommandCanExecute);
    }

    /// <summary>
    /// Hides the base field with a typed view; the cast holds because the constructor passes a
    /// ProjectsController to the base.
    /// </summary>
    private new ProjectsController manager => (ProjectsController)base.manager;

    /// <summary>
    /// Whether the user may edit projects of the region the project had when it was shown.
    /// </summary>
    public bool CanEdit { get; private set; }

    /// <summary>
    /// Every editing command requires this, so nothing can be edited while no project is loaded.
    /// </summary>
    private bool CanEditProject => CanEdit && CurrentProject != null;

    /// <summary>
    /// The setter notifies even when the value is unchanged; LoadProject writes the field directly
    /// and leaves notification to its caller.
    /// </summary>
    public Project CurrentProject
    {
      get => currentProject;
      private set
      {
        currentProject = value;
        OnPropertyChanged(() => CurrentProject);
      }
    }

    /// <summary>
    /// These lists come from a new controller call on every read.
    /// </summary>
    public List<Country> Countries => manager.GetCountries();

    public List<Region> Regions => manager.GetRegions();

    public List<ProjectStatus> Statuses => manager.GetProjectStatuses();

    public List<Contract> Contracts => manager.GetContracts();

    public List<Employee> Employees => manager.GetEmployees();

    /// <summary>
    /// Built from the project's collection on first read and then kept until LoadProject clears the
    /// field, so it is a separate list and changes must go to both it and the project's collection.
    /// Without a project it starts empty.
    /// </summary>
    public ObservableCollection<ProjectContractingPointOfContact> ContractingPointsOfContact => contractingPointsOfContact ??= new ObservableCollection<ProjectContractingPointOfContact>(CurrentProject?.ContractingPointsOfContact ?? Enumerable.Empty<ProjectContractingPointOfContact>());

    public ObservableCollection<ProjectTechnicalPointOfContact> TechnicalPointsOfContact => technicalPointsOfContact ??= new ObservableCollection<ProjectTechnicalPointOfContact>(CurrentProject?.TechnicalPointsOfContact ?? Enumerable.Empty<ProjectTechnicalPointOfContact>());

    public ProjectContractingPointOfContact CurrentContractingPointOfContact
    {
      get => currentContractingPointOfContact;
      set
      {
        if (currentContractingPointOfContact != value)
        {
          currentContractingPointOfContact = value;
          OnPropertyChanged(() => CurrentContractingPointOfContact);
        }
      }
    }

    public ProjectTechnicalPointOfContact CurrentTechnicalPointOfContact
    {
      get => currentTechnicalPointOfContact;
      set
      {
        if (currentTechnicalPointOfContact != value)
        {
          currentTechnicalPointOfContact = value;
          OnPropertyChanged(() => CurrentTechnicalPointOfContact);
        }
      }
    }

    /// <summary>
    /// False while the window's edits don't pass its validation, so next and previous don't move
    /// away from them.
    /// </summary>
    public bool EnableNextPreviousButtons
    {
      get => enableNextPreviousButtons;
      set
      {
        if (enableNextPreviousButtons != value)
        {
          enableNextPreviousButtons = value;
          OnPropertyChanged(() => EnableNextPreviousButtons);
        }
      }
    }

    /// <summary>
    /// The amounts and the total end date follow the modifications before the project is saved;
    /// ItemSaved is raised only when something was written.
    /// </summary>
    public override void SaveChanges()
    {
      // Totals are computed only when a project is loaded; HasChanges then decides whether
      // anything is written.
      if (CurrentProject != null)
      {
        UpdateTotals();
      }
      if (manager.HasChanges())
      {
        base.SaveChanges();
        ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentProject.ID));
      }
    }

    /// <summary>
    /// The modifications add their amounts to the project's amount and their time extensions, in
    /// days, to its contractual end.
    /// </summary>
    private void UpdateTotals()
    {
      // With Amount 1000 and two modifications of 200 and 300 extending by 10 and 5 days,
      // ModificationsAmount is 500, TotalAmount 1500, and TotalEndDate lies 15 days after
      // ContractualEndDate; without modifications both sums are 0.
      var modifications = CurrentProject.Modifications;
      CurrentProject.ModificationsAmount = modifications.Sum(x => x.Amount);
      CurrentProject.TotalAmount = CurrentProject.Amount + CurrentProject.ModificationsAmount;
      CurrentProject.TotalEndDate = CurrentProject.ContractualEndDate.AddDays(modifications.Sum(x => x.TimeExtension));
      // Raising the change for CurrentProject itself has bindings on its members read the new
      // totals.
      OnPropertyChanged(() => CurrentProject);
    }

    private void LoadProject(int id)
    {
      // Written to the field, not the property, so no change is raised here; the constructor's
      // first load needs none, and Goto raises one for all properties.
      currentProject = manager.GetProject(id);
      if (currentProject != null)
      {
        // Details are loaded only for a project that exists; LoadProjectDetails takes a list, so
        // the single project is wrapped in one.
        manager.LoadProjectDetails(new List<Project> { currentProject });
      }
      // A missing project leaves CanEdit false.
      CanEdit = currentProject != null && manager.CanEdit(currentProject.Region);
      // Clearing the lists makes their getters rebuild them from the new project, and clearing the
      // selections drops contacts that belonged to the previous one.
      contractingPointsOfContact = null;
      technicalPointsOfContact = null;
      currentContractingPointOfContact = null;
      currentTechnicalPointOfContact = null;
    }

    private static void ShowDialog(ViewModel viewModel)
    {
      // Only waits for the dialog to close; its result is not read.
      ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
    }

    #region Points of contact
    public ICommand AddContractingPointOfContactCommand { get; }

    public ICommand AddTechnicalPointOfContactCommand { get; }

    public ICommand EditContractingPointOfContactCommand { get; }

    public ICommand EditTechnicalPointOfContactCommand { get; }

    public ICommand DeleteContractingPointOfContactCommand { get; }

    public ICommand DeleteTechnicalPointOfContactCommand { get; }

    /// <summary>
    /// The company and employee chosen, or null when the choice was cancelled.
    /// </summary>
    private SelectEmployeesViewModel SelectPointOfContact()
    {
      var viewModel = new SelectEmployeesViewModel(manager.GetCompanies(), manager.GetEmployees(), false, true);
      // ShowDialog returns a nullable bool and only true counts as a choice; false and null both
      // give null.
      return ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true ? viewModel : null;
    }

    /// <summary>
    /// The contact joins the project only when a company or employee was chosen for it.
    /// </summary>
    private void AddPointOfContact<T>(T pointOfContact, ObservableCollection<T> list, ICollection<T> projectList)
    {
      var selection = SelectPointOfContact();
      if (selection != null)
      {
        SetPointOfContact(pointOfContact, selection);
        // The contact goes into the project's collection and the shown list, so the two stay in
        // step.
        projectList.Add(pointOfContact);
        list.Add(pointOfContact);
      }
    }

    /// <summary>
    /// Takes object so that one method serves both contact types; any other object is left
    /// unchanged.
    /// </summary>
    private static void SetPointOfContact(object pointOfContact, SelectEmployeesViewModel selection)
    {
      if (pointOfContact is ProjectContractingPointOfContact contracting)
      {
        contracting.Company = selection.SelectedCompany;
        contracting.Employee = selection.SelectedEmployee;
      }
      else if (pointOfContact is ProjectTechnicalPointOfContact technical)
      {
        technical.Company = selection.SelectedCompany;
        technical.Employee = selection.SelectedEmployee;
      }
    }

    private void EditContractingPointOfContactCommandExecute()
    {
      var selection = SelectPointOfContact();
      if (selection != null)
      {
        // The selection can't be null here, since the command runs only while one is set.
        SetPointOfContact(CurrentContractingPointOfContact, selection);
        // A new list shows the edited values, as the contacts don't tell their changes.
        contractingPointsOfContact = new ObservableCollection<ProjectContractingPointOfContact>(ContractingPointsOfContact);
        OnPropertyChanged(() => ContractingPointsOfContact);
      }
    }

    private void EditTechnicalPointOfContactCommandExecute()
    {
      var selection = SelectPointOfContact();
      if (selection != null)
      {
        SetPointOfContact(CurrentTechnicalPointOfContact, selection);
        technicalPointsOfContact = new ObservableCollection<ProjectTechnicalPointOfContact>(TechnicalPointsOfContact);
        // Assigning the field before raising the change hands the view the rebuilt list.
        OnPropertyChanged(() => TechnicalPointsOfContact);
      }
    }

    private void DeleteContractingPointOfContactCommandExecute()
    {
      // Only a true answer deletes; the contact then leaves the controller, the project's
      // collection and the shown list, in that order.
      if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
      {
        var item = CurrentContractingPointOfContact;
        manager.DeletePointOfContact(item);
        CurrentProject.ContractingPointsOfContact.Remove(item);
        ContractingPointsOfContact.Remove(item);
      }
    }

    private void DeleteTechnicalPointOfContactCommandExecute()
    {
      if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
      {
        var item = CurrentTechnicalPointOfContact;
        manager.DeletePointOfContact(item);
        CurrentProject.TechnicalPointsOfContact.Remove(item);
        TechnicalPointsOfContact.Remove(item);
      }
    }
    #endregion

    #region Project details
    public ICommand EditModificationsCommand { get; }

    public ICommand EditCurrenciesCommand { get; }

    public ICommand EditEvaluationsCommand { get; }

    public ICommand EditExecutingCompaniesCommand { get; }

    public ICommand EditWarrantiesCommand { get; }

    /// <summary>
    /// The amounts shown follow the modifications as they are after the dialog.
    /// </summary>
    private void EditModificationsCommandExecute()
    {
      ShowDialog(new ModificationsViewModel(manager, CurrentProject));
      UpdateTotals();
    }
    #endregion

    #region Next and previous
    public ICommand GotoNextCommand { get; }

    public ICommand GotoPreviousCommand { get; }

    /// <summary>
    /// Saves the project shown, then shows the one before or after it in the filtered list.
    /// </summary>
    private void Goto(int step)
    {
      // The next and previous can-execute checks don't look at EnableNextPreviousButtons, so the
      // check is made here.
      if (!EnableNextPreviousButtons)
        return;

      // Saving first keeps the edits to the shown project, which LoadProject would otherwise drop
      // by replacing it.
      SaveChanges();
      // With filteredItemIDs 7, 12 and 30 and project 12 shown, a step of 1 loads 30 and a step of
      // −1 loads 7.
      LoadProject(filteredItemIDs[filteredItemIDs.IndexOf(CurrentProject.ID) + step]);
      // An empty property name tells bindings that every property may have changed, which covers
      // the fields LoadProject set without notifying.
      OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// With IDs 7, 12 and 30, next is enabled at 7 and 12, whose indexes 0 and 1 are below 2, and
    /// disabled at 30.
    /// </summary>
    private bool GotoNextCommandCanExecute => filteredItemIDs != null && CurrentProject != null && filteredItemIDs.IndexOf(CurrentProject.ID) < filteredItemIDs.Count - 1;

    /// <summary>
    /// Previous is enabled at every index above 0.
    /// </summary>
    private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentProject != null && filteredItemIDs.IndexOf(CurrentProject.ID) > 0;
    #endregion
  }
}

/*
 * Shows a project's warranties as a list sorted by name and runs the add, edit and delete commands
 * through the ProjectsController. Three things are kept in step: the controller, the project's
 * Warranty collection and the cached observable list behind Warranties. That list is built from
 * the project on first read, so later changes reach it only through these commands. Edit and
 * delete need a current warranty.
 */
using CMS.Controllers.Projects;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Lists a project's warranties and adds, edits and deletes them through the project dialog's
  /// controller, which saves them with the project.
  /// </summary>
  public class WarrantiesViewModel : ViewModel
  {
    private readonly ProjectsController manager;
    private readonly Project currentProject;
    private ObservableCollection<Warranty> warranties;
    private Warranty currentWarranty;

    public WarrantiesViewModel(ProjectsController manager, Project project)
    {
      this.manager = manager;
      currentProject = project;
      AddWarrantyCommand = new ActionCommand(param => AddWarrantyCommandExecute());
      // Both commands act on CurrentWarranty, so they are enabled only while one is selected.
      EditWarrantyCommand = new ActionCommand(param => EditWarrantyCommandExecute(), param => CurrentWarranty != null);
      DeleteWarrantyCommand = new ActionCommand(param => DeleteWarrantyCommandExecute(), param => CurrentWarranty != null);
    }

    /// <summary>
    /// The list is built and sorted once. An added warranty is appended at the end, not placed in
    /// name order.
    /// </summary>
    public ObservableCollection<Warranty> Warranties => warranties ??= new ObservableCollection<Warranty>(currentProject.Warranty.OrderBy(x => x.Name));

    public Warranty CurrentWarranty
    {
      get => currentWarranty;
      set
      {
        if (currentWarranty != value)
        {
          currentWarranty = value;
          OnPropertyChanged(() => CurrentWarranty);
        }
      }
    }

    public ICommand AddWarrantyCommand { get; }

    public ICommand EditWarrantyCommand { get; }

    public ICommand DeleteWarrantyCommand { get; }

    /// <summary>
    /// The warranty joins the list when its dialog is confirmed; cancelling drops it again.
    /// </summary>
    private void AddWarrantyCommandExecute()
    {
      var warranty = manager.AddWarranty(currentProject);
      if (ViewFactory.Instance.CreateView(new WarrantyViewModel(warranty), true).ShowDialog() == true)
      {
        Warranties.Add(warranty);
        CurrentWarranty = warranty;
      }
      else
      {
        currentProject.Warranty.Remove(warranty);
        manager.DeleteWarranty(warranty);
      }
    }

    private void EditWarrantyCommandExecute()
    {
      // The dialog's result is not checked, so the list is rebuilt after a cancel as well.
      ViewFactory.Instance.CreateView(new WarrantyViewModel(CurrentWarranty), true).ShowDialog();
      // A new list shows the edited name, as the warranties don't tell their changes.
      warranties = new ObservableCollection<Warranty>(Warranties);
      OnPropertyChanged(() => Warranties);
    }

    private void DeleteWarrantyCommandExecute()
    {
      if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteItemQuestion, MessageType.Question) == true)
      {
        // The warranty is read once so that all three removals below get the same reference.
        var warranty = CurrentWarranty;
        manager.DeleteWarranty(warranty);
        currentProject.Warranty.Remove(warranty);
        Warranties.Remove(warranty);
      }
    }
  }
}

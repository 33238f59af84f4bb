/*
 * Builds the project options view model: the base gets a ProjectOptionsController for the chosen
 * project and the session's user name, and each command is bound to its Execute method and, where
 * there is one, its CanExecute property. The logo, letter header, letter footer and address image
 * are then read from the controller into their fields. Without a projectID the session must have a
 * current project, as reading Value of an empty int? throws InvalidOperationException.
 */
using CMS.Controllers;
using CMS.Controllers.Projects;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Projects
{
  public partial class ProjectOptionsViewModel
  {
    /// <summary>
    /// The options of the given project, without one those of the session's current project. The
    /// logo and letter images are read once here; their commands read them again after a change.
    /// </summary>
    public ProjectOptionsViewModel(int? projectID)
      : base(new ProjectOptionsController(projectID ?? UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
    {
      // The can-execute lambdas read their properties on every call rather than once here, so they
      // follow state that changes later.
      AddWBSItemCommand = new ActionCommand(param => AddWBSItemCommandExecute(), param => AddWBSItemCommandCanExecute);
      DeleteWBSItemCommand = new ActionCommand(param => DeleteWBSItemCommandExecute(), param => DeleteWBSItemCommandCanExecute);
      EditWBSItemCommand = new ActionCommand(param => EditWBSItemCommandExecute(), param => EditWBSItemCommandCanExecute);

      AddProjectLetterCommand = new ActionCommand(param => AddProjectLetterCommandExecute());
      DeleteProjectLetterCommand = new ActionCommand(param => DeleteProjectLetterCommandExecute(), param => DeleteProjectLetterCommandCanExecute);
      CopyProjectLettersCommand = new ActionCommand(param => CopyProjectLettersCommandExecute());

      // Each image has a change command and a remove command, and only the remove commands carry a
      // can-execute condition.
      ChangeLogoCommand = new ActionCommand(param => ChangeLogoCommandExecute());
      RemoveLogoCommand = new ActionCommand(param => RemoveLogoCommandExecute(), param => RemoveLogoCommandCanExecute);
      ChangeLetterHeaderCommand = new ActionCommand(param => ChangeLetterHeaderCommandExecute());
      RemoveLetterHeaderCommand = new ActionCommand(param => RemoveLetterHeaderCommandExecute(), param => RemoveLetterHeaderCommandCanExecute);
      ChangeLetterFooterCommand = new ActionCommand(param => ChangeLetterFooterCommandExecute());
      RemoveLetterFooterCommand = new ActionCommand(param => RemoveLetterFooterCommandExecute(), param => RemoveLetterFooterCommandCanExecute);
      ChangeAddressImageCommand = new ActionCommand(param => ChangeAddressImageCommandExecute());
      RemoveAddressImageCommand = new ActionCommand(param => RemoveAddressImageCommandExecute(), param => RemoveAddressImageCommandCanExecute);

      AddEmailListCommand = new ActionCommand(param => AddEmailListCommandExecute());
      RemoveEmailListCommand = new ActionCommand(param => RemoveEmailListCommandExecute(), param => RemoveEmailListCommandCanExecute);
      EditEmailListCommand = new ActionCommand(param => EditEmailListCommandExecute(), param => EditEmailListCommandCanExecute);
      AddEmailAddressCommand = new ActionCommand(param => AddEmailAddressCommandExecute(), param => AddEmailAddressCommandCanExecute);
      DeleteEmailAddressCommand = new ActionCommand(param => DeleteEmailAddressCommandExecute(), param => DeleteEmailAddressCommandCanExecute);
      EditEmailAddressCommand = new ActionCommand(param => EditEmailAddressCommandExecute(), param => EditEmailAddressCommandCanExecute);
      AddEmailAddressFromEmployeeCommand = new ActionCommand(param => AddEmailAddressFromEmployeeCommandExecute(), param => AddEmailAddressFromEmployeeCommandCanExecute);

      CopyDataFromProjectCommand = new ActionCommand(param => CopyDataFromProjectCommandExecute());

      // Each image comes from its own controller call, made for the project the controller was
      // created with.
      logo = manager.GetLogo();
      letterHeader = manager.GetLetterHeader();
      letterFooter = manager.GetLetterFooter();
      addressImage = manager.GetAddressImage();
    }
  }
}

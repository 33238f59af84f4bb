/*
 * Code-behind for the users document panel: when the panel loses focus, it saves the role
 * assignments held by its UsersViewModel data context with three save calls.
 */
using System.Windows;

namespace CMS.Views.Users
{
  /// <summary>
  /// Interaction logic for WindowUsers.xaml
  /// </summary>
  public partial class WindowUsers : Controls.DocumentPanel
  {
    public WindowUsers()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Saving on focus loss commits role edits without a separate save action.
    /// </summary>
    protected override void OnLostFocus(RoutedEventArgs e)
    {
      base.OnLostFocus(e);

      (DataContext as ViewModels.Users.UsersViewModel).SaveGeneralRoles();
      (DataContext as ViewModels.Users.UsersViewModel).SaveGeneralProjectRoles();
      (DataContext as ViewModels.Users.UsersViewModel).SaveProjectRoles();
    }
  }
}

/*
 * Declares a view model contract that holds the current password as a read-write string.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.ResX;

namespace CMS.ViewModels.General
{
  public interface IPasswordViewModel
  {
    string CurrentPassword { get; set;  }
  }

}

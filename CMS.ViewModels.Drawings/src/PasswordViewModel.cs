/*
 * Holds a password string for binding, without change notification.
 */
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Drawings
{
    public class PasswordViewModel : ViewModel
	{
        public string Password { get; set; }
    }
}

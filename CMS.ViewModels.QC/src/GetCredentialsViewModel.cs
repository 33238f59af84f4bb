/*
 * Carries the user name and password typed into the credentials dialog.
 */
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.QC
{
    public class GetCredentialsViewModel : ViewModel
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}

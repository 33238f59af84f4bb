using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Users
{
    /// <summary>
    /// A role with a check box: whether the user holds it.
    /// </summary>
    public class RoleModel : NotifyObject
    {
        private bool isChecked;

        public Role Role { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged(() => IsChecked);
                }
            }
        }
    }
}

using CMS.Infrastructure.UserNotifications;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Drawings
{
    /// <summary>
    /// Prompt for a new drawing option (design phase, state, kind, type or custom attribute):
    /// its name and the symbol that drawing numbers are made of. The options dialog adds the
    /// option through its controller when this dialog returns true.
    /// </summary>
    public class GetOptionViewModel : ViewModel, IValidatingViewModel
    {
        public string Name { get; set; }

        public string Symbol { get; set; }

        /// <summary>
        /// A blank name keeps the dialog open. The symbol may stay empty; the options dialog checks
        /// that the symbols of a list are unique.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageNameCannotBeEmpty, MessageType.Error, false);
                return false;
            }

            return true;
        }
    }
}

/*
 * Wraps a Machine in a view model and exposes it through a read-only property that is set once by
 * the constructor.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using CMS.Infrastructure.UserNotifications;
using CMS.ResX;

namespace CMS.ViewModels.Admin {
    public class EditMachineViewModel : ViewModel {
        public EditMachineViewModel(Machine machine) {
            Machine = machine;
        }

        public Machine Machine { get; }

    }
}

/*
 * Holds an Option for editing; the reference is fixed at construction and never replaced.
 */
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Admin {
    public class EditOptionViewModel : ViewModel {
        public EditOptionViewModel(Option option) {
            Option = option;
        }

        public Option Option { get; }
    }
}

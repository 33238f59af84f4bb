/*
 * An edit view model that accepts only a DeficiencyStatusOption and hands it unchanged to
 * EditOptionViewModel.
 */
namespace CMS.ViewModels.Admin {
    public class EditDeficiencyStatusViewModel : EditOptionViewModel {
        public EditDeficiencyStatusViewModel(DeficiencyStatusOption status) : base(status) {
        }
    }
}
